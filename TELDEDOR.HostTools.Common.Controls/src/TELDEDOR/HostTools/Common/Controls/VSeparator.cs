using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace TELDEDOR.HostTools.Common.Controls 
{
  /// <summary>
  /// Displays a themed, vertical separator.
  /// </summary>
  public class VSeparator : Control 
  {
    #region Properties

    /// <summary>
    /// This property is not relevant for this class.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override Image BackgroundImage
    {
      // As in HSeparator, the getter is fixed and the setter discards the value. The same holds
      // for the properties below.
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
    /// This member overrides Control.OnPaint().
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      // Only the group box's left border shows, as a vertical line at x 3. The top and bottom
      // edges lie at y -6 and y Height + 9, and the right edge at x Width + 2, all outside the
      // client area. With the pinned width of 8, the right edge lands at x 10.
      Rectangle bounds = new Rectangle(3, -6, Width, Height + 16);
      GroupBoxRenderer.DrawGroupBox(e.Graphics, bounds, GroupBoxState.Normal);
    }

    /// <summary>
    /// This member overrides Control.OnSizeChanged().
    /// </summary>
    protected override void OnSizeChanged(System.EventArgs e)
    {
      // Any resize keeps the height but resets the width to 8, so the line stays at x 3 of an
      // 8-pixel strip.
      base.OnSizeChanged(e);
      // reset our width
      Width = 8;
    }

    private void Init()
    {
      SetStyle(ControlStyles.FixedWidth, true);
      // Turning Selectable off keeps the separator from taking focus.
      SetStyle(ControlStyles.Selectable, false);
      // The width of 8 matches the width pinned in OnSizeChanged.
      Size = new Size(8, 100);
    }

    #endregion

    #region Constructor/Destructor

    /// <summary>
    /// Class constructor.
    /// </summary>
    public VSeparator() : base()
    {
      Init();
    }

    /// <summary>
    /// Constructs a new instance of the VSeparator class with the specified 
    /// text.
    /// </summary>
    /// <param name="text">Text associated with the control.</param>
    public VSeparator(string text) : base(text)
    {
      // The base control keeps the text, but it is never painted, since OnPaint draws the group
      // box without a caption.
      Init();
    }

    /// <summary>
    /// Constructs a new instance of the VSeparator class.
    /// </summary>
    /// <param name="text">Text associated with the control.</param>
    /// <param name="left">Left of the preferred initial size.</param>
    /// <param name="top">Top of the preferred initial size.</param>
    /// <param name="width">Width of the preferred initial size.</param>
    /// <param name="height">Height of the preferred initial size.</param>
    public VSeparator(string text, int left, int top, int width, int height) : base(text, left, top, width, height)
    {
      // Init runs after the base constructor and sets 8 x 100, so the passed height is set again.
      // The width stays 8.
      Init();
      Height = height;
    }

    /// <summary>
    /// Constructs a new instance of the VSeparator class and places it inside 
    /// the boundaries of another control.
    /// </summary>
    /// <param name="parent">Parent control.</param>
    /// <param name="text">Text associated with the control.</param>
    public VSeparator(Control parent, string text) : base(parent, text)
    {
      Init();
    }

    /// <summary>
    /// Constructs a new instance of the VSeparator class and places it inside 
    /// the boundaries of another control.
    /// </summary>
    /// <param name="parent">Parent control.</param>
    /// <param name="text">Text associated with the control.</param>
    /// <param name="left">Left of the preferred initial size.</param>
    /// <param name="top">Top of the preferred initial size.</param>
    /// <param name="width">Width of the preferred initial size.</param>
    /// <param name="height">Height of the preferred initial size.</param>
    public VSeparator(Control parent, string text, int left, int top, int width, int height) : base(parent, text, left, top, width, height)
    {
      Init();
      Height = height;
    }

    #endregion
  }
}
