using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using TELDEDOR.HostTools.Common.EngineFrameworkClr;

namespace TELDEDOR.HostTools.Common.Controls
{
  /// <summary>
  /// Shows and edits a number of a given bit width in a given radix. Value never leaves
  /// Minimum..Maximum: a value outside is refused and the current value stays.
  /// </summary>
  public class NumberBox : UserControl, ISupportInitialize
  {
    private const string Digits = "0123456789ABCDEF";
    private readonly TextBox mTextBoxEdit = new TextBox();
    private decimal mValue;
    private decimal mMinimum;
    private decimal mMaximum;
    private ulong mIncrement = 1;
    private int mFieldWidth;
    private Radix mRadix = Radix.Decimal;
    private bool mLeadingZeros;
    private char mSeparator;
    private bool mReadOnly;
    private bool mInitialising;

    /// <summary>
    /// Occurs when Value has changed.
    /// </summary>
    public event EventHandler ValueChanged;

    /// <summary>
    /// Occurs when ReadOnly has changed.
    /// </summary>
    public event EventHandler ReadOnlyChanged;

    /// <summary>
    /// Occurs when the typed number lies outside Minimum..Maximum. Value keeps its old value.
    /// </summary>
    public event EventHandler<NumberValidationFailureEventArgs> NumberValidationFailure;

    public NumberBox()
    {
      MessageHandler.DebugEntry();
      mTextBoxEdit.BorderStyle = BorderStyle.None;
      mTextBoxEdit.Location = new Point(2, 3);
      mTextBoxEdit.KeyDown += TextBoxEdit_KeyDown;
      mTextBoxEdit.Leave += TextBoxEdit_Leave;
      Controls.Add(mTextBoxEdit);
      BackColor = SystemColors.Window;
      Size = new Size(50, 20);
      FieldWidth = 32;
      MessageHandler.DebugExit();
    }

    /// <summary>
    /// The edit box inside the control.
    /// </summary>
    protected TextBox TextBoxEdit
    {
      get { return mTextBoxEdit; }
    }

    [Category("Data"), DefaultValue(typeof(decimal), "0")]
    public decimal Value
    {
      get { return mValue; }
      set
      {
        if (value < mMinimum || value > mMaximum || value == mValue) return;
        mValue = value;
        UpdateText();
        OnValueChanged(EventArgs.Empty);
      }
    }

    [Category("Data")]
    public decimal Minimum
    {
      get { return mMinimum; }
      set { SetRange(value, mMaximum); }
    }

    [Category("Data")]
    public decimal Maximum
    {
      get { return mMaximum; }
      set { SetRange(mMinimum, value); }
    }

    /// <summary>
    /// The step of the spinner buttons.
    /// </summary>
    [Category("Data"), DefaultValue(1UL)]
    public ulong Increment
    {
      get { return mIncrement; }
      set { mIncrement = value; }
    }

    /// <summary>
    /// The width of the number in bits, negative for a signed number. Setting it resets Minimum
    /// and Maximum to the full range of that width: -16 gives -32768..32767, 16 gives 0..65535.
    /// </summary>
    [Category("Data"), DefaultValue(32), RefreshProperties(RefreshProperties.All)]
    public int FieldWidth
    {
      get { return mFieldWidth; }
      set
      {
        mFieldWidth = value;
        if (value < 0) SetRange(-RangeSize / 2, RangeSize / 2 - 1);
        else SetRange(0, RangeSize - 1);
      }
    }

    [Browsable(false)]
    public int NumberOfBits
    {
      get { return Math.Abs(mFieldWidth); }
    }

    [Category("Appearance"), DefaultValue(Radix.Decimal)]
    public Radix Radix
    {
      get { return mRadix; }
      set
      {
        mRadix = value;
        UpdateText();
      }
    }

    /// <summary>
    /// Pads the number with zeros to the digit count of NumberOfBits in Radix.
    /// </summary>
    [Category("Appearance"), DefaultValue(false)]
    public bool LeadingZeros
    {
      get { return mLeadingZeros; }
      set
      {
        mLeadingZeros = value;
        UpdateText();
      }
    }

    /// <summary>
    /// Separates digit groups (three digits in decimal and octal, four in hex and binary); '\0'
    /// for none.
    /// </summary>
    [Category("Appearance"), DefaultValue('\0')]
    public char Separator
    {
      get { return mSeparator; }
      set
      {
        mSeparator = value;
        UpdateText();
      }
    }

    [Category("Appearance"), DefaultValue(HorizontalAlignment.Left)]
    public HorizontalAlignment TextAlign
    {
      get { return mTextBoxEdit.TextAlign; }
      set { mTextBoxEdit.TextAlign = value; }
    }

    [Category("Behavior"), DefaultValue(false)]
    public bool ReadOnly
    {
      get { return mReadOnly; }
      set
      {
        if (mReadOnly == value) return;
        mReadOnly = value;
        mTextBoxEdit.ReadOnly = value;
        OnReadOnlyChanged(EventArgs.Empty);
      }
    }

    protected virtual void OnValueChanged(EventArgs e)
    {
      if (ValueChanged != null) ValueChanged(this, e);
    }

    protected virtual void OnReadOnlyChanged(EventArgs e)
    {
      if (ReadOnlyChanged != null) ReadOnlyChanged(this, e);
    }

    protected virtual void OnNumberValidationFailure(NumberValidationFailureEventArgs e)
    {
      if (NumberValidationFailure != null) NumberValidationFailure(this, e);
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      MessageHandler.DebugEntry();
      base.OnSizeChanged(e);
      mTextBoxEdit.Width = Width - 4;
      mTextBoxEdit.Top = (Height - mTextBoxEdit.Height) / 2;
      MessageHandler.DebugExit();
    }

    /// <summary>
    /// The width that shows the longest number of the range, at the current height.
    /// </summary>
    public override Size GetPreferredSize(Size proposedSize)
    {
      MessageHandler.DebugEntry();
      string minimum = FormatNumber(mMinimum);
      string maximum = FormatNumber(mMaximum);
      Size text = TextRenderer.MeasureText(minimum.Length > maximum.Length ? minimum : maximum, Font);
      var size = new Size(text.Width + 4, Height);
      MessageHandler.DebugExit(size);
      return size;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
    }

    public void BeginInit()
    {
      MessageHandler.DebugEntry();
      mInitialising = true;
      MessageHandler.DebugExit();
    }

    public void EndInit()
    {
      MessageHandler.DebugEntry();
      mInitialising = false;
      UpdateText();
      MessageHandler.DebugExit();
    }

    /// <summary>
    /// Moves Value into the new range, raising ValueChanged when that changes it.
    /// </summary>
    private void SetRange(decimal minimum, decimal maximum)
    {
      mMinimum = minimum;
      mMaximum = maximum;
      decimal value = Math.Min(Math.Max(mValue, mMinimum), mMaximum);
      if (value != mValue)
      {
        mValue = value;
        OnValueChanged(EventArgs.Empty);
      }
      UpdateText();
    }

    private void UpdateText()
    {
      if (!mInitialising) mTextBoxEdit.Text = FormatNumber(mValue);
    }

    /// <summary>
    /// The count of numbers that NumberOfBits can hold: 2 to the power of NumberOfBits.
    /// </summary>
    private decimal RangeSize
    {
      get
      {
        decimal size = 1;
        for (int i = 0; i < NumberOfBits; i++) size *= 2;
        return size;
      }
    }

    private int GroupSize
    {
      get { return (mRadix == Radix.Decimal || mRadix == Radix.Octal) ? 3 : 4; }
    }

    private string FormatNumber(decimal number)
    {
      var text = new StringBuilder(ToDigits(Math.Abs(number)));
      if (mLeadingZeros)
      {
        int digitCount = ToDigits(RangeSize - 1).Length;
        if (text.Length < digitCount) text.Insert(0, "0", digitCount - text.Length);
      }
      if (mSeparator != '\0')
      {
        for (int i = text.Length - GroupSize; i > 0; i -= GroupSize) text.Insert(i, mSeparator);
      }
      if (number < 0) text.Insert(0, '-');
      return text.ToString();
    }

    private string ToDigits(decimal magnitude)
    {
      int radix = (int)mRadix;
      var digits = new StringBuilder();
      do
      {
        digits.Insert(0, Digits[(int)(magnitude % radix)]);
        magnitude = decimal.Truncate(magnitude / radix);
      } while (magnitude > 0);
      return digits.ToString();
    }

    /// <summary>
    /// Reads text in Radix. Separators and surrounding blanks are ignored; a leading '-' negates.
    /// </summary>
    private bool TryParse(string text, out decimal number)
    {
      number = 0;
      if (mSeparator != '\0') text = text.Replace(mSeparator.ToString(), string.Empty);
      text = text.Trim();
      bool negative = text.StartsWith("-", StringComparison.Ordinal);
      if (negative) text = text.Substring(1);
      if (text.Length == 0) return false;
      try
      {
        foreach (char c in text)
        {
          int digit = Digits.IndexOf(char.ToUpperInvariant(c));
          if (digit < 0 || digit >= (int)mRadix) return false;
          number = number * (int)mRadix + digit;
        }
      }
      catch (OverflowException)
      {
        return false;
      }
      if (negative) number = -number;
      return true;
    }

    /// <summary>
    /// Takes the typed number as Value. A number outside Minimum..Maximum raises
    /// NumberValidationFailure instead. Either way the text then shows Value again.
    /// </summary>
    private void CommitText()
    {
      MessageHandler.DebugEntry();
      decimal number;
      if (TryParse(mTextBoxEdit.Text, out number))
      {
        if (number < mMinimum || number > mMaximum)
        {
          OnNumberValidationFailure(new NumberValidationFailureEventArgs(mMinimum, mMaximum, number));
        }
        else
        {
          Value = number;
        }
      }
      UpdateText();
      MessageHandler.DebugExit();
    }

    private void TextBoxEdit_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode != Keys.Enter) return;
      CommitText();
      e.SuppressKeyPress = true;
    }

    private void TextBoxEdit_Leave(object sender, EventArgs e)
    {
      CommitText();
    }
  }
}
