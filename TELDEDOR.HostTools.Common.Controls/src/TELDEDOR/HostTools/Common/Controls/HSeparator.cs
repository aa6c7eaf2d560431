using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace TELDEDOR.HostTools.Common.Controls 
{
	/// <summary>
	/// Displays a themed, horizontal separator with optional text.
	/// </summary>
	public class HSeparator : Control
  {
    #region Fields

    private int mHeight = 16; // this will be changed during onFontChanged()
    private string mText = String.Empty;

    #endregion
    #region Properties

    /// <summary>
    /// Gets or sets the text associated with this control.
    /// </summary>
    [Category("Appearance")]
    [Description("The text associated with the control")]
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public override string Text
    {
      get { return mText; }
      set
      {
        // Repaints only when the caption actually changes.
        if (mText != value)
        {
          mText = value;
          Invalidate();
        }
      }
    }

    /// <summary>
    /// This property is not relevant for this class.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override Image BackgroundImage
    {
      // The getter always returns null and the setter discards the value, so no background image
      // is ever painted. The same pattern pins BackgroundImageLayout and AllowDrop below.
      get { return null; }
      set { }
    }

    /// <summary>
    /// This property is not relevant for this class.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override ImageLayout BackgroundImageLayout
    {
      get { return ImageLayout.None; }
      set { }
    }

    /// <summary>
    /// This property is not relevant for this class.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override bool AllowDrop
    {
      get { return false; }
      set { }
    }

    /// <summary>
    /// This property is not relevant for this class.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static bool TabStop
    {
      get { return false; }
      set { }
    }

    #endregion

    #region Methods
    /// <summary>
    /// This member overrides Control.OnFontChanged().
    /// </summary>
    protected override void OnFontChanged(EventArgs e)
    {
      base.OnFontChanged(e);
      // The height follows one line of the caption in the current font, so a larger font makes the
      // separator taller. An empty caption measures as a space, since empty text measures 0 high.
      Size sizeText = TextRenderer.MeasureText(String.IsNullOrEmpty(mText) ? " " : mText, Font);
      mHeight = sizeText.Height;
      // Setting Height goes through OnSizeChanged, which pins it to mHeight, so mHeight must be
      // updated first.
      Height = mHeight;
      Invalidate();
    }

    /// <summary>
    /// This member overrides Control.OnPaint().
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      // The group box is drawn wider and taller than the control so that only its top edge and
      // caption show. The side borders fall at x -9 and x Width + 12, and the bottom edge at y
      // mHeight + 1, all outside the client area. With Width 100 the box spans x -9 to 112.
      Rectangle bounds = new Rectangle(-9, 1, Width + 22, mHeight + 1);
      GroupBoxRenderer.DrawGroupBox(e.Graphics, bounds, mText, Font, ForeColor, GroupBoxState.Normal);
    }

    /// <summary>
    /// This member overrides Control.OnSizeChanged().
    /// </summary>
    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      // Only the width follows layout and the designer. Any height request is reset to mHeight.
      Height = mHeight;
    }

    private void Init()
    {
      // Turning Selectable off keeps the separator out of focus.
      SetStyle(ControlStyles.FixedHeight, true);
      SetStyle(ControlStyles.Selectable, false);
      // The height of 16 matches the initial mHeight.
      Size = new Size(100, 16);
    }

		#endregion


    /// <summary>
    /// Constructs a new instance of separator.
    /// </summary>
    public HSeparator() : base()
    {
      Init();
    }

    /// <summary>
    /// Constructs a new instance of separator with the specified text.
    /// </summary>
    /// <param name="text">Text associated with the control.</param>
    public HSeparator(string text) : base(text)
    {
      Init();
    }

    /// <summary>
    /// Constructs a new instance of separator.
    /// </summary>
    /// <param name="text">Text associated with the control.</param>
    /// <param name="left">Left of the preferred initial size.</param>
    /// <param name="top">Top of the preferred initial size.</param>
    /// <param name="width">Width of the preferred initial size.</param>
    /// <param name="height">Height of the preferred initial size.</param>
    public HSeparator(string text, int left, int top, int width, int height) : base(text, left, top, width, height)
    {
      // Init runs after the base constructor and sets 100 x 16, so the passed width is set again.
      // The height stays mHeight.
      Init();
      Width = width;
    }

    /// <summary>
    /// Constructs a new instance of separator and places it inside the 
    /// boundaries of another control.
    /// </summary>
    /// <param name="parent">Parent control.</param>
    /// <param name="text">Text associated with the control.</param>
    public HSeparator(Control parent, string text) : base(parent, text)
    {
      Init();
    }

    /// <summary>
    /// Constructs a new instance of separator and places it inside the 
    /// boundaries of another control.
    /// </summary>
    /// <param name="parent">Parent control.</param>
    /// <param name="text">Text associated with the control.</param>
    /// <param name="left">Left of the preferred initial size.</param>
    /// <param name="top">Top of the preferred initial size.</param>
    /// <param name="width">Width of the preferred initial size.</param>
    /// <param name="height">Height of the preferred initial size.</param>
    public HSeparator(Control parent, string text, int left, int top, int width, int height) : base(parent, text, left, top, width, height)
    {
      Init();
      Width = width;
    }
	}
}
