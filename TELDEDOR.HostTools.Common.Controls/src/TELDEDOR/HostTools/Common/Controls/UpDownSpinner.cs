using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.VisualStyles;
using TELDEDOR.HostTools.Common.EngineFrameworkClr;

namespace TELDEDOR.HostTools.Common.Controls 
{
  /// <summary>
  /// Distinguishes Up and Down button parts from each other.
  /// </summary>
  internal enum ButtonId
  {
    /// <summary>
    /// No half of the spinner. Used when nothing is hovered, pushed or captured.
    /// </summary>
    None,
    Up,
    Down
  }

  internal class UpDownSpinnerDesigner : ControlDesigner
  {
    // Allow moving and vertical resizing only; the width is fixed.
    public override SelectionRules SelectionRules
    { get { return (SelectionRules.Moveable | SelectionRules.Visible | SelectionRules.TopSizeable | SelectionRules.BottomSizeable); } }

    public UpDownSpinnerDesigner()
    {
      AutoResizeHandles = true;
    }
  }

  /// <summary>
  /// Implements Up-Down spinner buttons that let a user advance through a 
  /// range of values by clicking the up or down arrow buttons.
  /// </summary>
  [Designer(typeof(UpDownSpinnerDesigner))]
  public sealed class UpDownSpinner : Control
  {
    #region Fields

    /// <summary>
    /// SetBoundsCore forces this width, and OnPaint draws both buttons this wide. NumberUpDown's
    /// layout sizes the edit box around it.
    /// </summary>
    private const int FIXED_WIDTH = 16;
    /// <summary>
    /// The half where the current left press began. It is kept until the button is released, even
    /// while the pointer is outside that half.
    /// </summary>
    private ButtonId mCaptured;
    /// <summary>
    /// The half under the pointer, drawn hot by the visual-style path.
    /// </summary>
    private ButtonId mouseOver;
    /// <summary>
    /// The half drawn pressed and repeated by the timer. It is cleared while the pointer is outside
    /// the captured half.
    /// </summary>
    private ButtonId mPushed;
    private Timer mTimer;
    /// <summary>
    /// The current repeat period in milliseconds. It is 500 at each start and shortened after every
    /// tick.
    /// </summary>
    private int timerInterval;

    #endregion

    #region Events

    /// <summary>
    /// Occurs when DownClick button is pressed.
    /// </summary>
    public event EventHandler DownClick;

    /// <summary>
    /// Raises the DownClick event.
    /// </summary>
    /// <param name="e">an EventArgs that contains event data</param>
    private void OnDownClick(EventArgs e)
    {
      // With no subscribers, a press does nothing.
      if (DownClick != null) DownClick(this, e);
    }

    /// <summary>
    /// Occurs when UpClick button is pressed.
    /// </summary>
    public event EventHandler UpClick;

    /// <summary>
    /// Raises the UpClick event.
    /// </summary>
    /// <param name="e">
    /// an EventArgs that contains event data
    /// </param>
    private void OnUpClick(EventArgs e)
    {
      if (UpClick != null) UpClick(this, e);
    }

    /// <summary>
    /// Occurs when the timer is starting.
    /// </summary>
    public event EventHandler TimerStarting;

    /// <summary>
    /// Raises the TimerStarting event.
    /// </summary>
    /// <param name="e">
    /// an EventArgs that contains event data
    /// </param>
    private void OnTimerStarting(EventArgs e)
    {
      if (TimerStarting != null) TimerStarting(this, e);
    }

    /// <summary>
    /// Occurs when the timer is started.
    /// </summary>
    public event EventHandler TimerStarted;

    /// <summary>
    /// Raises the TimerStarted event.
    /// </summary>
    /// <param name="e">
    /// an EventArgs that contains event data
    /// </param>
    private void OnTimerStarted(EventArgs e)
    {
      if (TimerStarted != null) TimerStarted(this, e);
    }

    /// <summary>
    /// Occurs when the timer is stopping.
    /// </summary>
    public event EventHandler TimerStopping;

    private void RaiseTimerStopping(EventArgs e)
    {
      if (TimerStopping != null) TimerStopping(this, e);
    }

    /// <summary>
    /// Occurs when the timer is stopped.
    /// </summary>
    public event EventHandler TimerStopped;

    private void RaiseTimerStopped(EventArgs e)
    {
      if (TimerStopped != null) TimerStopped(this, e);
    }

    #endregion

    #region Methods

    /// <summary>
    /// This member overrides Control.SetBoundsCore.
    /// </summary>
    /// <param name="x">New left of the control.</param>
    /// <param name="y">New top of the control.</param>
    /// <param name="width">Requested width; replaced by the fixed width.</param>
    /// <param name="height">New height of the control.</param>
    /// <param name="specified">The bounds to use.</param>
    protected override void SetBoundsCore(
      int x, int y, int width, int height, BoundsSpecified specified)
    {
      // Ignore the width value.
      width = FIXED_WIDTH;
      // The width is replaced whatever flags are in specified, so anchoring, docking or the
      // designer cannot widen the control.
      base.SetBoundsCore(x, y, width, height, specified);
    }

    /// <summary>
    /// This member overrides Control.OnMouseDown.
    /// </summary>
    /// <param name="e">A MouseEventArgs that contains the event data.</param>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      // Raises GotFocus for every mouse button, but only the left button starts a press.
      OnGotFocus(e);
      if (e.Button == MouseButtons.Left)
      {
        BeginButtonPress(e);
      }
    }

    /// <summary>
    /// This member overrides Control.OnMouseLeave.
    /// </summary>
    /// <param name="e">
    /// an EventArgs that contains event data
    /// </param>
    protected override void OnMouseLeave(EventArgs e)
    {
      // No repaint is requested here, so the cleared hover shows at the next paint.
      mouseOver = ButtonId.None;
    }

    /// <summary>
    /// This member overrides Control.OnMouseMove.
    /// </summary>
    /// <param name="e">A MouseEventArgs that contains the event data.</param>
    protected override void OnMouseMove(MouseEventArgs e)
    {
      // If the mouse is captured, make sure the currently pushed buttons
      // are correct.
      if (Capture)
      {
        // This is the rectangle of the captured half: the top half, or the half below it for Down.
        // With height 18, Up covers y 0 to 8 and Down covers y 9 to 17.
        Rectangle bounds = this.ClientRectangle;
        bounds.Height /= 2;
        if (mCaptured == ButtonId.Down)
        {
          bounds.Y += bounds.Height;
        }
        if (bounds.Contains(e.X, e.Y))
        {
          if (mPushed != mCaptured)
          {
            // Re-entering the captured half restarts repetition from the slow 500 ms period.
            StartTimer();
            mPushed = mCaptured;
            this.Invalidate();
          }
        }
        else if (mPushed != ButtonId.None)
        {
          // Leaving the captured half stops repetition but keeps capture, so returning to the half
          // resumes it.
          StopTimer();
          mPushed = ButtonId.None;
          this.Invalidate();
        }
      }

      Rectangle upButton = this.ClientRectangle;
      upButton.Height /= 2;
      Rectangle downButton = this.ClientRectangle;
      // For an odd height such as 19, the bottom row 18 falls in neither half and counts as no
      // hover.
      downButton.Y += downButton.Height / 2;
      downButton.Height /= 2;

      if (upButton.Contains(e.X, e.Y))
      {
        mouseOver = ButtonId.Up;
      }
      else if (downButton.Contains(e.X, e.Y))
      {
        mouseOver = ButtonId.Down;
      }
      else
      {
        mouseOver = ButtonId.None;
      }
    }

    /// <summary>
    /// This member overrides Control.OnMouseUp.
    /// </summary>
    /// <param name="e">A MouseEventArgs that contains the event data.</param>
    protected override void OnMouseUp(MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
      {
        EndButtonPress();
      }
    }

    /// <summary>
    /// This member overrides Control.OnPaint.
    /// </summary>
    /// <param name="e">A PaintEventArgs that contains the event data.</param>
    protected override void OnPaint(PaintEventArgs e)
    {
      // Divide the height in two.
      // The part not drawn may be 1 pixel high.
      int controlHeight = this.ClientSize.Height / 2;

      // If the application supports visual styles, draw the spin buttons
      // with the visual style renderer. Otherwise, fall back to
      // ControlPaint scroll buttons.
      if (Application.RenderWithVisualStyles)
      {
        VisualStyleRenderer spinnerUp =
          new VisualStyleRenderer(mouseOver == ButtonId.Up ?
          VisualStyleElement.Spin.Up.Hot :
          VisualStyleElement.Spin.Up.Normal);
        // Disabled overrides pressed, and both override the hot state chosen above.
        if (!Enabled)
        {
          spinnerUp.SetParameters(
            VisualStyleElement.Spin.Up.Disabled);
        }
        else if (mPushed == ButtonId.Up)
        {
          spinnerUp.SetParameters(
            VisualStyleElement.Spin.Up.Pressed);
        }
        spinnerUp.DrawBackground(e.Graphics,
          new Rectangle(0, 0, FIXED_WIDTH, controlHeight));

        VisualStyleRenderer spinnerDown =
          new VisualStyleRenderer(mouseOver == ButtonId.Down ?
          VisualStyleElement.Spin.Down.Hot :
          VisualStyleElement.Spin.Down.Normal);
        if (!Enabled)
        {
          spinnerDown.SetParameters(
            VisualStyleElement.Spin.Down.Disabled);
        }
        else if (mPushed == ButtonId.Down)
        {
          spinnerDown.SetParameters(
            VisualStyleElement.Spin.Down.Pressed);
        }
        spinnerDown.DrawBackground(e.Graphics,
          new Rectangle(0, controlHeight, FIXED_WIDTH, controlHeight));
      }
      else
      {
        // Without visual styles there is no hot state, and pressed is checked before enabled.
        ControlPaint.DrawScrollButton(e.Graphics,
          new Rectangle(0, 0, FIXED_WIDTH, controlHeight),
          ScrollButton.Up,
          mPushed == ButtonId.Up ?
          ButtonState.Pushed :
          (Enabled ? ButtonState.Normal : ButtonState.Inactive));
        ControlPaint.DrawScrollButton(e.Graphics,
          new Rectangle(0, controlHeight, FIXED_WIDTH, controlHeight),
          ScrollButton.Down,
          mPushed == ButtonId.Down ?
          ButtonState.Pushed :
          (Enabled ? ButtonState.Normal : ButtonState.Inactive));
      }

      // If the control height is odd, there is an extra pixel.
      if (controlHeight != (this.ClientSize.Height + 1) / 2)
      {
        // This runs only for odd heights. With height 19, controlHeight is 9 against 10, and the
        // unpainted bottom row is filled with BackColor.
        using (Pen borderPen = new Pen(this.BackColor))
        {
          Rectangle rect = ClientRectangle;
          e.Graphics.DrawLine(borderPen, rect.Left, rect.Bottom - 1, rect.Right - 1, rect.Bottom - 1);
        }
      }

      // The base call raises Paint after the buttons are drawn, so handlers draw on top of them.
      base.OnPaint(e);
    }

    /// <summary>
    /// This member overrides Control.OnParentChanged().
    /// </summary>
    protected override void OnParentChanged(EventArgs e)
    {
      MessageHandler.DebugEntry();

      base.OnParentChanged(e);
      if (Parent != null)
      {
        // Takes the parent's color and font when attached. On removal Parent is null and the
        // current values stay.
        this.BackColor = Parent.BackColor;
        this.Font = Parent.Font;
      }

      MessageHandler.DebugExit();
    }

    /// <summary>
    /// This member overrides Control.OnParentBackColorChanged().
    /// </summary>
    protected override void OnParentBackColorChanged(EventArgs e)
    {
      MessageHandler.DebugEntry();

      this.BackColor = Parent.BackColor;
      base.OnParentBackColorChanged(e);

      MessageHandler.DebugExit();
    }

    /// <summary>
    /// This member overrides Control.OnParentFontChanged().
    /// </summary>
    protected override void OnParentFontChanged(EventArgs e)
    {
      MessageHandler.DebugEntry();

      base.OnParentFontChanged(e);
      this.Font = Parent.Font;

      MessageHandler.DebugExit();
    }

    /// <summary>
    /// This member overrides Control.OnSizeChanged().
    /// </summary>
    protected override void OnSizeChanged(EventArgs e)
    {
      MessageHandler.DebugEntry();

      base.OnSizeChanged(e);
      // Both halves scale with the height, so the whole control is repainted.
      Invalidate();

      MessageHandler.DebugExit();
    }


    #region Private Methods

    /// <summary>
    /// Starts the control's timer.
    /// </summary>
    private void StartTimer()
    {
      MessageHandler.DebugEntry();

      OnTimerStarting(EventArgs.Empty);

      // StopTimer disposes the timer, so a new one is created for each repeat run.
      if (mTimer == null)
      {
        mTimer = new Timer();
        mTimer.Tick += new EventHandler(TimerHandler);
      }
      // Every start resets the period to 500 ms, so the first repeat comes half a second after the
      // press.
      timerInterval = 500;
      mTimer.Interval = timerInterval;
      mTimer.Start();

      OnTimerStarted(EventArgs.Empty);

      MessageHandler.DebugExit();
    }

    /// <summary>
    /// Stops the control's timer.
    /// </summary>
    private void StopTimer()
    {
      MessageHandler.DebugEntry();

      RaiseTimerStopping(EventArgs.Empty);

      // The stopping and stopped events are raised even when no timer is running.
      if (mTimer != null)
      {
        mTimer.Stop();
        mTimer.Dispose();
        mTimer = null;
      }

      RaiseTimerStopped(EventArgs.Empty);

      MessageHandler.DebugExit();
    }

    /// <summary>
    /// Handles the control's timer event.
    /// </summary>
    /// <param name="source">
    /// Message sender that originates the event notification.
    /// </param>
    /// <param name="args">An EventArgs that contains the event data.</param>
    private void TimerHandler(Object source, EventArgs args)
    {
      MessageHandler.DebugEntry();

      // If capture was lost without a mouse-up, the next tick ends the press.
      if (Capture)
      {
        if (mPushed == ButtonId.Down)
        {
          OnDownClick(EventArgs.Empty);
        }
        else
        {
          OnUpClick(EventArgs.Empty);
        }
        // thirty percent drop in interval each event
        timerInterval *= 7;
        // The periods run 500, 350, 245, 171, 119, 83, 58 and onward in integer milliseconds.
        timerInterval /= 10;
        // From a period of 1 the product gives 0, and Timer.Interval rejects values below 1, so
        // the floor holds the period at 1.
        if (timerInterval < 1) timerInterval = 1;
        mTimer.Interval = timerInterval;
      }
      else
      {
        EndButtonPress();
      }

      MessageHandler.DebugExit();
    }

    /// <summary>
    /// Begins a button press as a result of mouse down on the control.
    /// </summary>
    /// <param name="e">
    /// A MouseEventArgs that contains the event data.
    /// </param>
    private void BeginButtonPress(MouseEventArgs e)
    {
      MessageHandler.DebugEntry();

      Capture = true;
      // This uses the same split as the captured rectangles in OnMouseMove: y below Height / 2 is
      // Up, and anything lower is Down.
      if (e.Y < (Size.Height / 2))
      {
        mCaptured = mPushed = ButtonId.Up;
        this.Invalidate();
      }
      else
      {
        mCaptured = mPushed = ButtonId.Down;
        this.Invalidate();
      }

      // The first step fires at once on mouse down, and the timer only adds repeats.
      if (mPushed == ButtonId.Down)
      {
        OnDownClick(EventArgs.Empty);
      }
      else
      {
        OnUpClick(EventArgs.Empty);
      }
      StartTimer();

      MessageHandler.DebugExit();
    }

    /// <summary>
    /// Ends a button press as a result of mouse up on the control.
    /// </summary>
    private void EndButtonPress()
    {
      MessageHandler.DebugEntry();

      // State is cleared before the timer stops, so the repaint below draws both halves unpressed.
      mPushed = ButtonId.None;
      mCaptured = ButtonId.None;
      StopTimer();
      this.Invalidate();

      MessageHandler.DebugExit();
    }

    private void Init()
    {
      MessageHandler.DebugEntry();

      // This is the default until the control gets a parent, whose BackColor then replaces it.
      BackColor = SystemColors.Control;

      MessageHandler.DebugExit();
    }
    #endregion

    #endregion

    #region Constructor/Destructor

    /// <summary>
    /// Class constructors.
    /// </summary>
    public UpDownSpinner()
      : base()
    {
      MessageHandler.DebugEntry();
      Init();
      MessageHandler.DebugExit();
    }

    /// <summary>
    /// Class constructor with text parameter.
    /// </summary>
    /// <param name="text">Text associated with the control.</param>
    public UpDownSpinner(string text)
      : base(text) 
    {
      MessageHandler.DebugEntry();
      Init();
      MessageHandler.DebugExit();
    }

    /// <summary>
    /// Class constructor with text and size parameters.
    /// </summary>
    /// <param name="text">Text associated with the control.</param>
    /// <param name="left">Left of preferred initial size.</param>
    /// <param name="top">Top of preferred initial size.</param>
    /// <param name="width">Width of preferred initial size.</param>
    /// <param name="height">Height of preferred initial size.</param>
    public UpDownSpinner(string text, int left, int top, int width, int height)
      : base(text, left, top, width, height) 
    {
      MessageHandler.DebugEntry();
      Init();
      MessageHandler.DebugExit();
    }

    /// <summary>
    /// Class constructor with parent control and text parameters.
    /// </summary>
    /// <param name="parent">Parent of this UpDownSpinner control.</param>
    /// <param name="text">Text associated with the control.</param>
    public UpDownSpinner(Control parent, string text)
      : base(parent, text) 
    {
      MessageHandler.DebugEntry();
      Init();
      MessageHandler.DebugExit();
    }

    /// <summary>
    /// Class constructor with control parent, text, and size parameters.
    /// </summary>
    /// <param name="parent">Parent of this UpDownSpinner control.</param>
    /// <param name="text">Text associated with the control.</param>
    /// <param name="left">Left of preferred initial size.</param>
    /// <param name="top">Top of preferred initial size.</param>
    /// <param name="width">Width of preferred initial size.</param>
    /// <param name="height">Height of preferred initial size.</param>
    public UpDownSpinner(Control parent, string text, int left, int top, int width, int height)
      : base(parent, text, left, top, width, height) 
    {
      MessageHandler.DebugEntry();
      Init();
      MessageHandler.DebugExit();
    }
    #endregion
    
  }
}
