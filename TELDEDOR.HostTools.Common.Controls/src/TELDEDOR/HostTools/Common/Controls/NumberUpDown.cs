using TELDEDOR.HostTools.Common.EngineFrameworkClr;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TELDEDOR.HostTools.Common.Controls
{
  /// <summary>
  /// Provides data for the NumberValidationFailure event.
  /// </summary>
  public class NumberValidationFailureEventArgs : EventArgs
  {
    private readonly decimal mMinimum;
    private readonly decimal mMaximum;
    private readonly decimal mValue;
    /// <summary>
    /// Gets minimum value of the control's range at the time the 
    /// NumberValidationFailure event was raised.
    /// </summary>
    public decimal Minimum { get { return mMinimum; } }
    /// <summary>
    /// Gets maximum value of the control's range at the time the 
    /// NumberValidationFailure event was raised.
    /// </summary>
    public decimal Maximum { get { return mMaximum; } }
    /// <summary>
    /// Gets failed value at the time the NumberValidationFailure event was 
    /// raised.
    /// </summary>
    public decimal Value { get { return mValue; } }
    /// <summary>
    /// Overloaded constructor.
    /// </summary>
    /// <param name="minimum">Minimum value of the control's range.</param>
    /// <param name="maximum">Maximum value of the control's range.</param>
    /// <param name="value">The value that failed validation.</param>
    public NumberValidationFailureEventArgs(decimal minimum, decimal maximum, decimal value)
    {
      mMinimum = minimum;
      mMaximum = maximum;
      mValue = value;
    }
  }
  /// <summary>
  /// Represents a Windows spin box (also known as an up-down control) that 
  /// displays a numeric value to the user.
  /// </summary>
  public class NumberUpDown : NumberBox
  {
    private LeftRightAlignment mUpDownAlign;
    private UpDownSpinner upDownSpinner1;
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Raises this control's GotFocus when the spinner gets focus, so the spin box reports focus as
    /// a single control.
    /// </summary>
    private void upDownSpinner1_GotFocus(object sender, EventArgs e)
    {
      OnGotFocus(e);
    }

    /// <summary>
    /// Each press and each repeat tick of the spinner lands here. Increment is converted so it
    /// combines with the decimal Value.
    /// </summary>
    private void upDownSpinner1_DownClick(object sender, EventArgs e)
    {
      Value -= Convert.ToDecimal(Increment);
    }

    private void upDownSpinner1_UpClick(object sender, EventArgs e)
    {
      Value += Convert.ToDecimal(Increment);
    }

    /// <summary>
    /// Get/set alignment of up-down control.
    /// </summary>
    [Category("Appearance"),
    Description("Indicates how the up-down control will position the up and down buttons relative to its edit box."),
    DefaultValue(LeftRightAlignment.Right)]
    public LeftRightAlignment UpDownAlign
    {
      get { return mUpDownAlign; }
      set
      {
        mUpDownAlign = value;
        // The spinner sits 1 pixel inside the chosen edge and the edit box 2 pixels inside the
        // other edge. With Width 50 and the 16-pixel spinner, Right puts the spinner at 33 and the
        // edit box at 2, and Left puts the spinner at 1 and the edit box at 18.
        if (mUpDownAlign == LeftRightAlignment.Left)
        {
          upDownSpinner1.Left = 1;
          TextBoxEdit.Left = upDownSpinner1.Width + 2;
        }
        else
        {
          upDownSpinner1.Left = Width - upDownSpinner1.Width - 1;
          TextBoxEdit.Left = 2;
        }
        Invalidate();
      }
    }

    /// <summary>
    /// Overridden. Raises the SizeChanged event and lays out the edit box 
    /// and the spinner.
    /// </summary>
    /// <param name="e">An EventArgs that contains the event data.</param>
    protected override void OnSizeChanged(EventArgs e)
    {
      MessageHandler.DebugEntry();
      base.OnSizeChanged(e);
      // The edit box width is Width less 4 border pixels less the spinner width, e.g. 50 - 4 - 16
      // = 30.
      TextBoxEdit.Width = Width - 4;
      // The spinner is null until InitializeComponent has run, so room is reserved for it only
      // once it exists.
      if (upDownSpinner1 != null)
      {
        TextBoxEdit.Width -= upDownSpinner1.Width;
        // Reapplying the current alignment repositions both parts for the new Width.
        UpDownAlign = mUpDownAlign;
      }
      Invalidate();
      MessageHandler.DebugExit();
    }

    /// <summary>
    /// Determines the size of flat rectangular region that this control can be 
    /// fitted into. 
    /// </summary>
    /// <param name="proposedSize">Size of the proposed bounding rectangle.
    /// The calculation of the control's preferred size should honor settings 
    /// such as the Visible and Enabled properties by calculating with default 
    /// values assigned to these properties.
    /// </param>
    /// <returns>The preferred size of this control.</returns>
    public override Size GetPreferredSize(Size proposedSize)
    {
      MessageHandler.DebugEntry();
      MessageHandler.DebugEnhancedFormat("proposedSize={0}", proposedSize);
      Size size = base.GetPreferredSize(proposedSize);
      if (upDownSpinner1 != null)
      {
        size.Width += upDownSpinner1.Width;
      }
      MessageHandler.DebugExit(size);
      return size;
    }

    /// <summary>
    /// Overridden. Raises the ReadOnlyChanged event.
    /// </summary>
    /// <param name="e">An EventArgs that contains the event data.</param>
    protected override void OnReadOnlyChanged(EventArgs e)
    {
      MessageHandler.DebugEntry();
      // Disabling the spinner stops arrow clicks from changing a read-only value and paints the
      // arrows in their disabled state.
      upDownSpinner1.Enabled = !ReadOnly;
      base.OnReadOnlyChanged(e);
      MessageHandler.DebugExit();
    }

    /// <summary>
    /// Initializes a new instance of the NumberUpDown class.
    /// </summary>
    public NumberUpDown() : base()
    {
      MessageHandler.DebugEntry();
      InitializeComponent();
      upDownSpinner1.Cursor = Cursors.Default;
      // This must follow InitializeComponent, because the setter positions upDownSpinner1.
      UpDownAlign = LeftRightAlignment.Right;
      upDownSpinner1.UpClick += new EventHandler(this.upDownSpinner1_UpClick);
      upDownSpinner1.DownClick += new EventHandler(this.upDownSpinner1_DownClick);
      upDownSpinner1.GotFocus += new EventHandler(this.upDownSpinner1_GotFocus);
      MessageHandler.DebugExit();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      if (components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Private Methods

    private void InitializeComponent()
    {
      this.upDownSpinner1 = new UpDownSpinner();
      ((System.ComponentModel.ISupportInitialize)this).BeginInit();
      SuspendLayout();
      TextBoxEdit.Size = new System.Drawing.Size(29, 13);
      // upDownSpinner1
      this.upDownSpinner1.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
      | System.Windows.Forms.AnchorStyles.Right)); 
      this.upDownSpinner1.BackColor = System.Drawing.SystemColors.Window;
      this.upDownSpinner1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.upDownSpinner1.Location = new System.Drawing.Point(32, 1);
      this.upDownSpinner1.Name = "upDownSpinner1";
      this.upDownSpinner1.Size = new System.Drawing.Size(16, 18);
      this.upDownSpinner1.TabIndex = 1;
      this.upDownSpinner1.TabStop = false;
      this.upDownSpinner1.Text = "upDownSpinner1";
      this.Controls.Add(this.upDownSpinner1);
      // NumberUpDown
      this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Name = "NumberUpDown";
      this.Controls.SetChildIndex(this.TextBoxEdit, 0);
      this.Controls.SetChildIndex(this.upDownSpinner1, 0);
      ((System.ComponentModel.ISupportInitialize)this).EndInit();
      ResumeLayout(false);
      PerformLayout();

    }

    #endregion
  }
}
