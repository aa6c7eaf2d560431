using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using TELDEDOR.HostTools.Common.EngineFrameworkClr;

namespace TELDEDOR.HostTools.Common.Controls
{
    /// <summary>Represents a hex editor.</summary>
    [ToolboxBitmap(typeof(HextextBox), "HextextBox.bmp")]
    public class HextextBox : UserControl, ISupportInitialize
    {
        /// <summary>Occurs when the value of AddressOffset property has changed.</summary>
        [Description("Occurs when the value of AddressOffset property has changed.")]
        public event EventHandler AddressOffsetChanged;

        /// <summary>Raises the AddressOffsetChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnAddressOffsetChanged(EventArgs e)
        {
            // The null check skips the call when nothing is subscribed; most other On...Changed
            // methods in the class use the same pattern and differ only in which event they raise.
            if (AddressOffsetChanged != null)
            {
                AddressOffsetChanged(this, e);
            }
        }

        /// <summary>Gets or sets the offset of the first element's address.</summary>
        [Category("Appearance")]
        [Description("Gets or sets the offset of the first element's address.")]
        [DefaultValue(0.0f)]
        [CLSCompliant(false)]
        public ulong AddressOffset
        {
            // Read by PaintRowHeader, which adds it to each row's element index before formatting,
            // so the offset is in the same units as element indices.
            get { return this.mAddressOffset; }
            set
            {
                // Assigning the current value returns before AddressOffsetChanged is raised, so
                // handlers only see real changes; the same guard opens most setters below.
                if (this.mAddressOffset == value) { return; }
                this.mAddressOffset = value;
                this.OnAddressOffsetChanged(EventArgs.Empty);
                // A repaint is enough: the offset changes the row header text but not its width,
                // which CalculateRegions derives from RowHeaderWidth and RowHeaderSuffix.
                this.Invalidate();
            }
        }
        private ulong mAddressOffset = 0;

        /// <summary>Indicates the border style of the control.</summary>
        [Category("Appearance")]
        [Description("Indicates the border style of the control.")]
        [DefaultValue(BorderStyle.FixedSingle)]
        public BorderStyle BorderStyle
        {
            get { return mBorderStyle; }
            set
            {
                // CalculateRegions does not read the border style, so only a repaint follows;
                // OnPaint draws the same border for Fixed3D and FixedSingle and none for None.
                if (mBorderStyle != value)
                {
                    mBorderStyle = value;
                    this.Invalidate();
                }
            }
        }
        private BorderStyle mBorderStyle = BorderStyle.FixedSingle;

        /// <summary>Occurs when the value of ColHeaderVisible property has changed.</summary>
        [Description("Occurs when the value of ColHeaderVisible property has changed.")]
        public event EventHandler ColHeaderVisibleChanged;

        /// <summary>Raises the ColHeaderVisibleChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnColHeaderVisibleChanged(EventArgs e)
        {
            if (ColHeaderVisibleChanged != null)
            {
                ColHeaderVisibleChanged(this, e);
            }
        }

        /// <summary>Gets or sets the visibility of the column header area.</summary>
        [Category("Appearance")]
        [Description("Gets or sets the visibility of the column header area.")]
        [DefaultValue(true)]
        [RefreshProperties(RefreshProperties.All)]
        public bool ColHeaderVisible
        {
            get { return this.mColHeaderVisible; }
            set
            {
                if (this.mColHeaderVisible == value) { return; }
                this.mColHeaderVisible = value;
                this.OnColHeaderVisibleChanged(EventArgs.Empty);
                // Layout is recomputed because a visible column header takes one character height,
                // which pushes the hex and text views down and lowers the row count.
                this.CalculateRegions();
                this.Invalidate();
            }
        }
        private bool mColHeaderVisible = true;

        /// <summary>Occurs when the value of ColHeaderRadix property has changed.</summary>
        [Description("Occurs when the value of ColHeaderRadix property has changed.")]
        public event EventHandler ColHeaderRadixChanged;

        /// <summary>Raises the ColHeaderRadixChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnColHeaderRadixChanged(EventArgs e)
        {
            if (ColHeaderRadixChanged != null)
            {
                ColHeaderRadixChanged(this, e);
            }
        }

        /// <summary>Gets or sets the radix used to display column header offsets.</summary>
        [Category("Appearance")]
        [Description("Gets or sets the radix used to display column header offsets.")]
        [DefaultValue(ColHeaderRadix.Decimal)]
        [RefreshProperties(RefreshProperties.All)]
        public ColHeaderRadix ColHeaderRadix
        {
            get { return this.mColHeaderRadix; }
            set
            {
                if (this.mColHeaderRadix == value) { return; }
                this.mColHeaderRadix = value;
                this.OnColHeaderRadixChanged(EventArgs.Empty);
                // The radix only changes the digits PaintColumnHeader draws; column positions come
                // from ToScreenXYHex, so no layout pass is needed.
                this.Invalidate();
            }
        }
        private ColHeaderRadix mColHeaderRadix = ColHeaderRadix.Decimal;

        /// <summary>
        /// Standard numeric format string, "X" or "x", passed to ulong.ToString for element values,
        /// row addresses and hexadecimal column numbers; HexCasing has no field of its own and
        /// reads and writes this one.
        /// </summary>
        private string mHexStringFormat = "X";

        /// <summary>Occurs when the value of ColHeaderWidth property has changed.</summary>
        [Description("Occurs when the value of ColHeaderWidth property has changed.")]
        public event EventHandler ColHeaderWidthChanged;

        /// <summary>Raises the ColHeaderWidthChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnColHeaderWidthChanged(EventArgs e)
        {
            if (ColHeaderWidthChanged != null)
            {
                ColHeaderWidthChanged(this, e);
            }
        }

        /// <summary>Gets or sets the display width of the address in the column header.</summary>
        [Category("Appearance")]
        [Description("Gets or sets the display width of the address in the column header.")]
        [DefaultValue((short)2)]
        [RefreshProperties(RefreshProperties.All)]
        public short ColHeaderWidth
        {
            get { return this.mColHeaderWidth; }
            set
            {
                if (this.mColHeaderWidth == value) { return; }
                // Values above 2 throw before anything is stored, so a rejected value leaves the
                // old width and raises no event; the width is the PadLeft length used for each
                // column number.
                if (value > 2) { throw new ArgumentException("Invalid value", "value"); }
                this.mColHeaderWidth = value;
                this.OnColHeaderWidthChanged(EventArgs.Empty);
                this.CalculateRegions();
                this.Invalidate();
            }
        }
        private short mColHeaderWidth = 2;

        /// <summary>Occurs when the value of ElementsDisplayedPerLine property has changed.</summary>
        [Description("Occurs when the value of ElementsDisplayedPerLine property has changed.")]
        public event EventHandler ElementsDisplayedPerLineChanged;

        /// <summary>Raises the ElementsDisplayedPerLineChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnElementsDisplayedPerLineChanged(EventArgs e)
        {
            if (ElementsDisplayedPerLineChanged != null)
            {
                ElementsDisplayedPerLineChanged(this, e);
            }
        }

        /// <summary>Gets or sets the maximum number of elements in one line.</summary>
        [Category("Appearance")]
        [Description("Gets or sets the maximum number of elements in one line.")]
        [DefaultValue(BytesPerLine.Sixteen)]
        [RefreshProperties(RefreshProperties.All)]
        public BytesPerLine ElementsDisplayedPerLine
        {
            get { return this.mElementsDisplayedPerLine; }
            set
            {
                // There is no equality guard here: assigning the current value still raises
                // ElementsDisplayedPerLineChanged and recomputes the layout. CalculateRegions
                // casts the enum to int to get the column count, lowered to MaximumLength when
                // that is smaller.
                this.mElementsDisplayedPerLine = value;
                this.OnElementsDisplayedPerLineChanged(EventArgs.Empty);
                this.CalculateRegions();
                this.Invalidate();
            }
        }
        private BytesPerLine mElementsDisplayedPerLine = BytesPerLine.Sixteen;

        /// <summary>Occurs when the value of ElementFormat property has changed.</summary>
        [Description("Occurs when the value of ElementFormat property has changed.")]
        public event EventHandler ElementFormatChanged;

        /// <summary>Raises the ElementFormatChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnElementFormatChanged(EventArgs e)
        {
            if (ElementFormatChanged != null)
            {
                ElementFormatChanged(this, e);
            }
        }

        /// <summary>Gets or sets the element display format.</summary>
        [Category("Appearance")]
        [Description("Gets or sets the element display format.")]
        [DefaultValue(ElementFormat.Byte)]
        [RefreshProperties(RefreshProperties.All)]
        public ElementFormat ElementFormat
        {
            get { return this.mElementFormat; }
            set
            {
                if (this.mElementFormat == value) { return; }
                // The format sets ElementLength and so ElementCount, every hex width and the text
                // width, hence the layout pass. Caret and selection are kept as element indices
                // and are not rescaled, so after a change they address different bytes.
                this.mElementFormat = value;
                this.CalculateRegions();
                this.Invalidate();
                // Unlike most setters here, the event is raised after layout and the repaint
                // request, so handlers already see the new layout fields.
                this.OnElementFormatChanged(EventArgs.Empty);
            }
        }
        private ElementFormat mElementFormat = ElementFormat.Byte;

        /// <summary>Occurs when the value of ElementSeparator property has changed.</summary>
        [Description("Occurs when the value of ElementSeparator property has changed.")]
        public event EventHandler ElementSeparatorChanged;

        /// <summary>Raises the ElementSeparatorChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnElementSeparatorChanged(EventArgs e)
        {
            if (ElementSeparatorChanged != null)
            {
                ElementSeparatorChanged(this, e);
            }
        }

        /// <summary>Gets or sets the separator between data elements.</summary>
        [Category("Appearance")]
        [Description("Gets or sets the separator between data elements.")]
        [DefaultValue(" ")]
        [RefreshProperties(RefreshProperties.All)]
        public string ElementSeparator
        {
            get { return this.mElementSeparator; }
            set
            {
                if (this.mElementSeparator == value) { return; }
                // The separator's length is added after every element when CalculateRegions and
                // ToScreenXYHex compute widths, and its characters are also the split set
                // ElementsFromString uses when hex text is pasted.
                this.mElementSeparator = value;
                this.OnElementSeparatorChanged(EventArgs.Empty);
                this.CalculateRegions();
                this.Invalidate();
            }
        }
        private string mElementSeparator = " ";

        /// <summary>Occurs when the value of HexCasing property has changed.</summary>
        [Description("Occurs when the value of HexCasing property has changed.")]
        public event EventHandler HexCasingChanged;

        /// <summary>Raises the HexCasingChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnHexCasingChanged(EventArgs e)
        {
            if (HexCasingChanged != null)
            {
                HexCasingChanged(this, e);
            }
        }

        /// <summary>Gets or sets whether the HextextBox control displays hex characters in upper or
        /// lower case.</summary>
        [Category("Appearance")]
        [Description("Gets or sets whether the HextextBox control displays hex characters in upper or " +
                     "lower case.")]
        [DefaultValue(typeof(HexCasing), "Upper")]
        public HexCasing HexCasing
        {
            // The casing is derived from mHexStringFormat: Upper exactly when the format is "X".
            get { return (this.mHexStringFormat == "X" ? HexCasing.Upper : HexCasing.Lower); }
            set
            {
                // Lower maps to "x", so a value such as 0xAB renders as "ab"; ulong.Parse with
                // AllowHexSpecifier reads either case back when a digit is typed.
                var newHexStringFormat = (value == HexCasing.Upper ? "X" : "x");
                if (this.mHexStringFormat == newHexStringFormat) { return; }
                this.mHexStringFormat = newHexStringFormat;
                this.OnHexCasingChanged(EventArgs.Empty);
                this.Invalidate();
            }
        }

        /// <summary>Occurs when the value of PromptChar property has changed.</summary>
        [Description("Occurs when the value of PromptChar property has changed.")]
        public event EventHandler PromptCharChanged;

        /// <summary>Raises the PromptCharChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnPromptCharChanged(EventArgs e)
        {
            if (PromptCharChanged != null)
            {
                PromptCharChanged(this, e);
            }
        }
        
        /// <summary>Gets or sets the prompt character for 'empty' values.</summary>
        [Category("Appearance")]
        [Description("Gets or sets the prompt character for 'empty' values.")]
        [DefaultValue("_")]
        public char PromptChar
        {
            get { return this.mPromptChar; }
            set
            {
                if (mPromptChar == value) { return; }
                // PaintHex and PaintText draw this character for each position at or past the end
                // of the data but below MinimumLength; with MinimumLength 0 it is never shown.
                mPromptChar = value;
                OnPromptCharChanged(EventArgs.Empty);
                Invalidate();
            }
        }
        private char mPromptChar = '_';

        /// <summary>Occurs when the value of RowHeaderVisible property has changed.</summary>
        [Description("Occurs when the value of RowHeaderVisible property has changed.")]
        public event EventHandler RowHeaderVisibleChanged;

        /// <summary>Raises the RowHeaderVisibleChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnRowHeaderVisibleChanged(EventArgs e)
        {
            if (RowHeaderVisibleChanged != null)
            {
                RowHeaderVisibleChanged(this, e);
            }
        }

        /// <summary>Gets or sets the visibility of the row header area.</summary>
        [Category("Appearance")]
        [Description("Gets or sets the visibility of the row header area.")]
        [DefaultValue(true)]
        [RefreshProperties(RefreshProperties.All)]
        public bool RowHeaderVisible
        {
            get { return this.mRowHeaderVisible; }
            set
            {
                if (this.mRowHeaderVisible == value) { return; }
                // When hidden, CalculateRegions makes the row header rectangle empty, and its
                // width of 0 lets the column header and hex view start at the left edge of the
                // internal client rectangle.
                this.mRowHeaderVisible = value;
                this.OnRowHeaderVisibleChanged(EventArgs.Empty);
                this.CalculateRegions();
                this.Invalidate();
            }
        }
        private bool mRowHeaderVisible = true;

        /// <summary>Occurs when the value of RowHeaderWidth property has changed.</summary>
        [Description("Occurs when the value of RowHeaderWidth property has changed.")]
        public event EventHandler RowHeaderWidthChanged;

        /// <summary>Raises the RowHeaderWidthChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnRowHeaderWidthChanged(EventArgs e)
        {
            if (RowHeaderWidthChanged != null)
            {
                RowHeaderWidthChanged(this, e);
            }
        }

        /// <summary>Gets or sets the display width of the address in the row header.</summary>
        [Category("Appearance")]
        [Description("Gets or sets the display width of the address in the row header.")]
        [DefaultValue((short)4)]
        public short RowHeaderWidth
        {
            get { return this.mRowHeaderWidth; }
            set
            {
                if (this.mRowHeaderWidth == value) { return; }
                // The limit of 8 digits fits the modulus PaintRowHeader builds, 16 shifted left by
                // 4 bits per extra digit: 8 digits give 16 << 28, a 32-bit address range.
                if (value > 8) { throw new ArgumentException("Invalid value", "value"); }
                this.mRowHeaderWidth = value;
                this.OnRowHeaderWidthChanged(EventArgs.Empty);
                this.CalculateRegions();
                this.Invalidate();
            }
        }
        private short mRowHeaderWidth = 4;

        /// <summary>Occurs when the value of RowHeaderSuffix property has changed.</summary>
        [Description("Occurs when the value of RowHeaderSuffix property has changed.")]
        public event EventHandler RowHeaderSuffixChanged;

        /// <summary>Raises the RowHeaderSuffixChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnRowHeaderSuffixChanged(EventArgs e)
        {
            if (RowHeaderSuffixChanged != null)
            {
                RowHeaderSuffixChanged(this, e);
            }
        }

        /// <summary>Gets or sets the suffix in the row header.</summary>
        [Category("Appearance")]
        [Description("Gets or sets the suffix in the row header.")]
        [DefaultValue(": ")]
        [RefreshProperties(RefreshProperties.All)]
        public string RowHeaderSuffix
        {
            get { return this.mRowHeaderSuffix; }
            set
            {
                if (this.mRowHeaderSuffix == value) { return; }
                // The suffix length is added to RowHeaderWidth to size the row header in
                // characters; with the defaults that is 4 + 2 = 6 character widths.
                this.mRowHeaderSuffix = value;
                this.OnRowHeaderSuffixChanged(EventArgs.Empty);
                this.CalculateRegions();
                this.Invalidate();
            }
        }
        private string mRowHeaderSuffix = ": ";

        /// <summary>Occurs when the value of MirrorSelectionVisible property has changed.</summary>
        [Description("Occurs when the value of MirrorSelectionVisible property has changed.")]
        public event EventHandler MirrorSelectionVisibleChanged;

        /// <summary>Raises the MirrorSelectionVisibleChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnMirrorSelectionVisibleChanged(EventArgs e)
        {
            if (MirrorSelectionVisibleChanged != null)
            {
                MirrorSelectionVisibleChanged(this, e);
            }
        }

        /// <summary>Gets or sets the visibility of a shadow selection.</summary>
        [Category("Appearance")]
        [Description("Gets or sets the visibility of a shadow selection.")]
        [DefaultValue(true)]
        public bool MirrorSelectionVisible
        {
            get { return this.mMirrorSelectionVisible; }
            set
            {
                if (this.mMirrorSelectionVisible == value) { return; }
                // Only a repaint is needed; the mirrored highlight is drawn only when the text
                // view is also visible and the control is focused, enabled and has a selection.
                this.mMirrorSelectionVisible = value;
                this.OnMirrorSelectionVisibleChanged(EventArgs.Empty);
                this.Invalidate();
            }
        }
        private bool mMirrorSelectionVisible = true;

        /// <summary>Occurs when the value of TextPrefix property has changed.</summary>
        [Description("Occurs when the value of TextPrefix property has changed.")]
        public event EventHandler TextPrefixChanged;

        /// <summary>Raises the TextPrefixChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnTextPrefixChanged(EventArgs e)
        {
            if (TextPrefixChanged != null)
            {
                TextPrefixChanged(this, e);
            }
        }

        /// <summary>Gets or sets the Text prefix.</summary>
        [Category("Appearance")]
        [Description("Gets or sets the Text prefix.")]
        [DefaultValue(" >")]
        [RefreshProperties(RefreshProperties.All)]
        public string TextPrefix
        {
            get { return this.mTextPrefix; }
            set
            {
                if (this.mTextPrefix == value) { return; }
                // The prefix length shifts every text cell right in ToScreenXYText, is subtracted
                // back in FromScreenXYText and is part of the text view width, so layout is
                // recomputed.
                this.mTextPrefix = value;
                this.OnTextPrefixChanged(EventArgs.Empty);
                this.CalculateRegions();
                this.Invalidate();
            }
        }
        private string mTextPrefix = " >";

        /// <summary>Occurs when the value of TextSuffix property has changed.</summary>
        [Description("Occurs when the value of TextSuffix property has changed.")]
        public event EventHandler TextSuffixChanged;

        /// <summary>Raises the TextSuffixChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnTextSuffixChanged(EventArgs e)
        {
            if (TextSuffixChanged != null)
            {
                TextSuffixChanged(this, e);
            }
        }

        /// <summary>Gets or sets the Text suffix.</summary>
        [Category("Appearance")]
        [Description("Gets or sets the Text suffix.")]
        [DefaultValue("<")]
        [RefreshProperties(RefreshProperties.All)]
        public string TextSuffix
        {
            get { return this.mTextSuffix; }
            set
            {
                if (this.mTextSuffix == value) { return; }
                // The suffix length widens the text view; PaintText draws it after the last column
                // of each row, or one character further after the element at MaximumLength - 1.
                this.mTextSuffix = value;
                this.OnTextSuffixChanged(EventArgs.Empty);
                this.CalculateRegions();
                this.Invalidate();
            }
        }
        private string mTextSuffix = "<";

        /// <summary>Occurs when the value of TextViewVisible property has changed.</summary>
        [Description("Occurs when the value of TextViewVisible property has changed.")]
        public event EventHandler TextViewVisibleChanged;

        /// <summary>Raises the TextViewVisibleChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnTextViewVisibleChanged(EventArgs e)
        {
            if (TextViewVisibleChanged != null)
            {
                TextViewVisibleChanged(this, e);
            }
        }

        /// <summary>Gets or sets the visibility of the Text view.</summary>
        [Category("Appearance")]
        [Description("Gets or sets the visibility of the Text view.")]
        [DefaultValue(false)]
        [RefreshProperties(RefreshProperties.All)]
        public bool TextViewVisible
        {
            get { return this.mTextViewVisible; }
            set
            {
                if (this.mTextViewVisible == value) { return; }
                // When hidden, the text view rectangle is empty, PaintText and the mirror
                // highlight are skipped, and HandleTabForwards returns false so Tab does not
                // switch views.
                this.mTextViewVisible = value;
                this.OnTextViewVisibleChanged(EventArgs.Empty);
                this.CalculateRegions();
                this.Invalidate();
            }
        }
        private bool mTextViewVisible = false;

        /// <summary>Occurs when the value of VScrollBarVisibility property has changed.</summary>
        [Description("Occurs when the value of VScrollBarVisibility property has changed.")]
        public event EventHandler VScrollBarVisibilityChanged;

        /// <summary>Raises the VScrollBarVisibilityChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnVScrollBarVisibilityChanged(EventArgs e)
        {
            if (VScrollBarVisibilityChanged != null)
            {
                VScrollBarVisibilityChanged(this, e);
            }
        }

        /// <summary>Gets or sets the visibility of the vertical scroll bar.</summary>
        [Category("Appearance")]
        [Description("Gets or sets the visibility of the vertical scroll bar.")]
        [DefaultValue(ScrollBarVisibility.Automatic)]
        [RefreshProperties(RefreshProperties.All)]
        public ScrollBarVisibility VScrollBarVisibility
        {
            get { return this.mVScrollBarVisibility; }
            set
            {
                if (this.mVScrollBarVisibility == value) { return; }
                this.mVScrollBarVisibility = value;
                // Never takes the scroll bar out of the child controls and any other value puts it
                // back. CalculateRegions reserves its width in both Always and Automatic mode,
                // while UpdateVScroll decides whether it is shown.
                if (this.mVScrollBarVisibility == ScrollBarVisibility.Never)
                {
                    this.Controls.Remove(this.mVScrollBar);
                }
                else
                {
                    this.Controls.Add(this.mVScrollBar);
                }
                this.CalculateRegions();
                this.Invalidate();
                this.OnVScrollBarVisibilityChanged(EventArgs.Empty);
            }
        }
        /// <summary>
        /// No initializer; the constructor assigns Automatic through the property.
        /// </summary>
        private ScrollBarVisibility mVScrollBarVisibility;

        /// <summary>Occurs when the value of BackColorDisabled property has changed.</summary>
        [Description("Occurs when the value of BackColorDisabled property has changed.")]
        public event EventHandler BackColorDisabledChanged;

        /// <summary>Raises the BackColorDisabledChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnBackColorDisabledChanged(EventArgs e)
        {
            if (BackColorDisabledChanged != null)
            {
                BackColorDisabledChanged(this, e);
            }
        }

        /// <summary>Gets or sets the background color for the control in the disabled state.</summary>
        [Category("Appearance")]
        [Description("Gets or sets the background color for the control in the disabled state.")]
        [DefaultValue(typeof(Color), "WhiteSmoke")]
        public Color BackColorDisabled
        {
            get { return this.mBackColorDisabled; }
            set { this.mBackColorDisabled = value; }
        }
        private Color mBackColorDisabled = Color.FromName("WhiteSmoke");

        /// <summary>Occurs when the value of BackColorSelection property has changed.</summary>
        [Description("Occurs when the value of BackColorSelection property has changed.")]
        public event EventHandler BackColorSelectionChanged;

        /// <summary>Raises the BackColorSelectionChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnBackColorSelectionChanged(EventArgs e)
        {
            if (BackColorSelectionChanged != null)
            {
                BackColorSelectionChanged(this, e);
            }
        }

        /// <summary>Gets or sets the background color for the selected data.</summary>
        [Category("Appearance")]
        [Description("Gets or sets the background color for the selected data.")]
        [DefaultValue(typeof(Color), "Blue")]
        public Color BackColorSelection
        {
            get { return this.mBackColorSelection; }
            set
            {
                if (this.mBackColorSelection == value) { return; }
                this.mBackColorSelection = value;
                this.OnBackColorSelectionChanged(EventArgs.Empty);
                this.Invalidate();
            }
        }
        /// <summary>
        /// Used by PaintHex and PaintText to fill the selected cells of the active view; the text
        /// in those cells is drawn with ForeColorSelection.
        /// </summary>
        private Color mBackColorSelection = Color.Blue;

        /// <summary>Occurs when the value of ForeColorSelection property has changed.</summary>
        [Description("Occurs when the value of ForeColorSelection property has changed.")]
        public event EventHandler ForeColorSelectionChanged;

        /// <summary>Raises the ForeColorSelectionChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnForeColorSelectionChanged(EventArgs e)
        {
            if (ForeColorSelectionChanged != null)
            {
                ForeColorSelectionChanged(this, e);
            }
        }

        /// <summary>Gets or sets the foreground color for the selected data.</summary>
        [Category("Appearance")]
        [Description("Gets or sets the foreground color for the selected data.")]
        [DefaultValue(typeof(Color), "White")]
        public Color ForeColorSelection
        {
            get { return this.mForeColorSelection; }
            set
            {
                if (this.mForeColorSelection == value) { return; }
                this.mForeColorSelection = value;
                this.OnForeColorSelectionChanged(EventArgs.Empty);
                this.Invalidate();
            }
        }
        private Color mForeColorSelection = Color.White;

        /// <summary>Occurs when the value of BackColorMirrorSelection property has changed.</summary>
        [Description("Occurs when the value of BackColorMirrorSelection property has changed.")]
        public event EventHandler BackColorMirrorSelectionChanged;

        /// <summary>Raises the BackColorMirrorSelectionChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnBackColorMirrorSelectionChanged(EventArgs e)
        {
            if (BackColorMirrorSelectionChanged != null)
            {
                BackColorMirrorSelectionChanged(this, e);
            }
        }

        /// <summary>Gets or sets the color of the shadow selection.</summary>
        [Category("Appearance")]
        [Description("Gets or sets the color of the shadow selection.")]
        public Color BackColorMirrorSelection
        {
            get { return this.mBackColorMirrorSelection; }
            set
            {
                if (this.mBackColorMirrorSelection == value) { return; }
                this.mBackColorMirrorSelection = value;
                this.OnBackColorMirrorSelectionChanged(EventArgs.Empty);
                this.Invalidate();
            }
        }
        /// <summary>
        /// Alpha 100 of 255 makes the mirror highlight translucent, so when PaintReflection draws
        /// it over the other view the characters underneath stay readable.
        /// </summary>
        private Color mBackColorMirrorSelection = Color.FromArgb(100, 60, 188, 255);

        /// <summary>Occurs when the value of BackColorRowHeader property has changed.</summary>
        [Description("Occurs when the value of BackColorRowHeader property has changed.")]
        public event EventHandler BackColorRowHeaderChanged;

        /// <summary>Raises the BackColorRowHeaderChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnBackColorRowHeaderChanged(EventArgs e)
        {
            if (BackColorRowHeaderChanged != null)
            {
                BackColorRowHeaderChanged(this, e);
            }
        }

        /// <summary>Gets or sets the row header background color. When this property is null, then
        /// BackColor property is used.</summary>
        [Category("Appearance")]
        [Description("Gets or sets the row header background color. When this property is null, then " +
                     "BackColor property is used.")]
        [DefaultValue(typeof(Color), "Empty")]
        public Color BackColorRowHeader
        {
            get { return this.mBackColorRowHeader; }
            set
            {
                if (this.mBackColorRowHeader == value) { return; }
                this.mBackColorRowHeader = value;
                this.OnBackColorRowHeaderChanged(EventArgs.Empty);
                this.Invalidate();
            }
        }
        /// <summary>
        /// Color.Empty stands for "not set": PaintRowHeader then skips its background fill and the
        /// control background shows. The fill is also skipped while ReadOnly, so the read-only
        /// background wins.
        /// </summary>
        private Color mBackColorRowHeader = Color.Empty;

        /// <summary>Occurs when the value of ForeColorRowHeader property has changed.</summary>
        [Description("Occurs when the value of ForeColorRowHeader property has changed.")]
        public event EventHandler ForeColorRowHeaderChanged;

        /// <summary>Raises the ForeColorRowHeaderChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnForeColorRowHeaderChanged(EventArgs e)
        {
            if (ForeColorRowHeaderChanged != null)
            {
                ForeColorRowHeaderChanged(this, e);
            }
        }

        /// <summary>Gets or sets the row header foreground color. When this property is null, then
        /// ForeColor property is used.</summary>
        [Category("Appearance")]
        [Description("Gets or sets the row header foreground color. When this property is null, then " +
                     "ForeColor property is used.")]
        [DefaultValue(typeof(Color), "Empty")]
        public Color ForeColorRowHeader
        {
            get { return this.mForeColorRowHeader; }
            set
            {
                if (this.mForeColorRowHeader == value) { return; }
                this.mForeColorRowHeader = value;
                this.OnForeColorRowHeaderChanged(EventArgs.Empty);
                this.Invalidate();
            }
        }
        /// <summary>
        /// Color.Empty makes PaintRowHeader fall back to GetDefaultForeColor, which is ForeColor,
        /// or gray when the control is disabled.
        /// </summary>
        private Color mForeColorRowHeader = Color.Empty;

        /// <summary>Occurs when the value of BackColorColHeader property has changed.</summary>
        [Description("Occurs when the value of BackColorColHeader property has changed.")]
        public event EventHandler BackColorColHeaderChanged;

        /// <summary>Raises the BackColorColHeaderChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnBackColorColHeaderChanged(EventArgs e)
        {
            if (BackColorColHeaderChanged != null)
            {
                BackColorColHeaderChanged(this, e);
            }
        }

        /// <summary>Gets or sets the column header background color. When this property is null,
        /// then BackColor property is used.</summary>
        [Category("Appearance")]
        [Description("Gets or sets the column header background color. When this property is null, " +
                     "then BackColor property is used.")]
        [DefaultValue(typeof(Color), "Empty")]
        public Color BackColorColHeader
        {
            get { return this.mBackColorColHeader; }
            set
            {
                if (this.mBackColorColHeader == value) { return; }
                this.mBackColorColHeader = value;
                this.OnBackColorColHeaderChanged(EventArgs.Empty);
                this.Invalidate();
            }
        }
        private Color mBackColorColHeader = Color.Empty;

        /// <summary>Occurs when the value of ForeColorColHeader property has changed.</summary>
        [Description("Occurs when the value of ForeColorColHeader property has changed.")]
        public event EventHandler ForeColorColHeaderChanged;

        /// <summary>Raises the ForeColorColHeaderChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnForeColorColHeaderChanged(EventArgs e)
        {
            if (ForeColorColHeaderChanged != null)
            {
                ForeColorColHeaderChanged(this, e);
            }
        }

        /// <summary>Gets or sets the column header foreground color. When this property is null,
        /// then ForeColor property is used.</summary>
        [Category("Appearance")]
        [Description("Gets or sets the column header foreground color. When this property is null, " +
                     "then ForeColor property is used.")]
        [DefaultValue(typeof(Color), "Empty")]
        public Color ForeColorColHeader
        {
            get { return this.mForeColorColHeader; }
            set
            {
                if (this.mForeColorColHeader == value) { return; }
                this.mForeColorColHeader = value;
                this.OnForeColorColHeaderChanged(EventArgs.Empty);
                this.Invalidate();
            }
        }
        private Color mForeColorColHeader = Color.Empty;

        /// <summary>Occurs when the value of BackColorHexView property has changed.</summary>
        [Description("Occurs when the value of BackColorHexView property has changed.")]
        public event EventHandler BackColorHexViewChanged;

        /// <summary>Raises the BackColorHexViewChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnBackColorHexViewChanged(EventArgs e)
        {
            if (BackColorHexViewChanged != null)
            {
                BackColorHexViewChanged(this, e);
            }
        }

        /// <summary>Gets or sets the hex background color. When this property is null, then
        /// BackColor property is used.</summary>
        [Category("Appearance")]
        [Description("Gets or sets the hex background color. When this property is null, then " +
                     "BackColor property is used.")]
        [DefaultValue(typeof(Color), "Empty")]
        public Color BackColorHexView
        {
            get { return this.mBackColorHexView; }
            set
            {
                if (this.mBackColorHexView == value) { return; }
                this.mBackColorHexView = value;
                this.OnBackColorHexViewChanged(EventArgs.Empty);
                this.Invalidate();
            }
        }
        /// <summary>
        /// Same Empty fallback as the header colors: PaintHex fills mHexViewRectangle with this
        /// color only when it is set and the control is not ReadOnly.
        /// </summary>
        private Color mBackColorHexView = Color.Empty;

        /// <summary>Occurs when the value of BackColorTextView property has changed.</summary>
        [Description("Occurs when the value of BackColorTextView property has changed.")]
        public event EventHandler BackColorTextViewChanged;

        /// <summary>Raises the BackColorTextViewChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnBackColorTextViewChanged(EventArgs e)
        {
            if (BackColorTextViewChanged != null)
            {
                BackColorTextViewChanged(this, e);
            }
        }

        /// <summary>Gets or sets the hex view background color. When this property is null, then
        /// BackColor property is used.</summary>
        [Category("Appearance")]
        [Description("Gets or sets the hex view background color. When this property is null, then " +
                     "BackColor property is used.")]
        [DefaultValue(typeof(Color), "Empty")]
        public Color BackColorTextView
        {
            get { return this.mBackColorTextView; }
            set
            {
                if (this.mBackColorTextView == value) { return; }
                this.mBackColorTextView = value;
                this.OnBackColorTextViewChanged(EventArgs.Empty);
                this.Invalidate();
            }
        }
        /// <summary>
        /// Filled over mTextViewRectangle by PaintText under the same conditions; with the text
        /// view hidden that rectangle is empty.
        /// </summary>
        private Color mBackColorTextView = Color.Empty;

        /// <summary>Occurs when the value of ReadOnly property has changed.</summary>
        [Description("Occurs when the value of ReadOnly property has changed.")]
        public event EventHandler ReadOnlyChanged;

        /// <summary>Raises the ReadOnlyChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnReadOnlyChanged(EventArgs e)
        {
            if (ReadOnlyChanged != null)
            {
                ReadOnlyChanged(this, e);
            }
        }

        /// <summary>Gets or sets a value indicating whether this instance is read only.</summary>
        [Category("Behavior")]
        [Description("Gets or sets a value indicating whether this instance is read only.")]
        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return this.mReadOnly; }
            set
            {
                if (this.mReadOnly == value) { return; }
                // Read-only makes PreProcessWmChar swallow typed characters and makes CanCut and
                // CanPaste false, which also stops Delete, Backspace, cut and paste; copying,
                // navigation and selection still work. OnPaint fills the content area with
                // SystemColors.Control.
                this.mReadOnly = value;
                this.OnReadOnlyChanged(EventArgs.Empty);
                this.Invalidate();
            }
        }
        private bool mReadOnly = false;

        /// <summary>
        /// Source and sink of all bytes. Element indices become byte offsets by multiplying by
        /// ElementLength, and ElementCount divides its Length, so members that read ElementCount
        /// need a non-null provider.
        /// </summary>
        private IDataProvider mDataProvider;

        /// <summary>Occurs when the value of DataProvider property has changed.</summary>
        [Description("Occurs when the value of DataProvider property has changed.")]
        public event EventHandler DataProviderChanged;

        /// <summary>Raises the DataProviderChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnDataProviderChanged(EventArgs e)
        {
            if (DataProviderChanged != null)
            {
                DataProviderChanged(this, e);
            }
        }

        /// <summary>Gets or sets the data provider.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public IDataProvider DataProvider
        {
            get { return this.mDataProvider; }
            set
            {
                // The old provider's Changed handler is removed before replacing it, so a detached
                // provider no longer triggers scroll updates on this control.
                if (this.mDataProvider == value) { return; }
                if (this.mDataProvider != null)
                {
                    this.mDataProvider.Changed -= this.mDataProvider_Changed;
                }
                this.mDataProvider = value;
                this.OnDataProviderChanged(EventArgs.Empty);
                // The region is set before the caret is placed because CaretSetLocation picks the
                // hex or text element length from it and CaretUpdate does nothing while it is
                // None.
                this.EditRegion = (this.DataProvider == null ? EditRegion.None : EditRegion.Hex);
                // The fields are written directly, which skips SelectionChanged and the caret
                // handling in OnSelectionChanged for this reset.
                this.mSelectionStart = 0;
                this.mSelectionEnd = 0;
                if (value != null)
                {
                    // Only called with a provider, since CaretSetLocation reads ElementCount; it
                    // also runs SelectionClear, which moves the selection anchor to element 0.
                    CaretSetLocation(0, false);
                    // An existing caret on a focused control is just moved; otherwise CaretCreate
                    // is tried, and it returns without a caret unless the control has focus.
                    if (mCaretVisible && this.Focused)
                    {
                        CaretUpdate();
                    }
                    else
                    {
                        CaretCreate();
                    }
                    // Subscribed after the caret and selection are reset, so later provider
                    // changes update the scroll range and raise TextChanged.
                    this.mDataProvider.Changed += this.mDataProvider_Changed;
                }
                else
                {
                    // With no provider there is nothing to edit, so the caret is destroyed;
                    // CaretSetLocation is not called because it reads ElementCount from the
                    // provider.
                    CaretDestroy();
                }
                // These run in both branches; with a null provider a nonzero current row or column
                // is reset to 0 and its event raised.
                CheckCurrentRowChanged();
                CheckCurrentColumnChanged();
                // Setting the scroll bar to row 0 raises ValueChanged when the value differs,
                // which moves mFirstVisibleElement back to the first element.
                mVScrollBar.Value = 0;
                UpdateVisibleBytes();
                // Layout comes after the reset because the row count and scroll range depend on
                // the new provider's length.
                CalculateRegions();
                Invalidate();
            }
        }

        /// <summary>Occurs when the Selection has changed.</summary>
        [Description("Occurs when the Selection has changed.")]
        public event EventHandler SelectionChanged;

        /// <summary>Raises the SelectionChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnSelectionChanged(EventArgs e)
        {
            // The Win32 caret and a selection are not shown together: a non-empty selection
            // destroys the caret, collapsing it to empty recreates it, and an empty selection also
            // moves the caret to mCaretLocation before listeners run.
            if (SelectionLength > 0 && mCaretVisible)
            {
                CaretDestroy();
            }
            else if (SelectionLength == 0 && !mCaretVisible)
            {
                CaretCreate();
            }
            if (SelectionLength == 0)
            {
                CaretUpdate();
            }
            if (SelectionChanged != null)
            {
                SelectionChanged(this, e);
            }
        }

        /// <summary>Index of first selected element.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public long SelectionStart
        {
            get { return this.mSelectionStart; }
            set
            {
                // Values past the end are clamped to ElementCount, the position after the last
                // element, so this needs a provider. Negative values are not clamped, and neither
                // setter reorders start and end, so start above end gives a negative
                // SelectionLength. The caret and anchor are not moved.
                if (value >= ElementCount) value = ElementCount;

                if (this.mSelectionStart == value) { return; }
                this.mSelectionStart = value;
                OnSelectionChanged(EventArgs.Empty);
                Invalidate();
            }
        }

        /// <summary>Index after last selected element</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public long SelectionEnd
        {
            get { return this.mSelectionEnd; }

            set
            {
                // Clamped the same way as SelectionStart; the end is exclusive, so ElementCount
                // selects through the last element.
                if (value >= ElementCount) value = ElementCount;

                if (this.mSelectionEnd == value) { return; }
                this.mSelectionEnd = value;
                OnSelectionChanged(EventArgs.Empty);
                Invalidate();
            }
        }

        /// <summary>Length of selected elements.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public long SelectionLength
        {
            // End is exclusive: start 4 and end 10 give a length of 6, elements 4 through 9.
            get { return this.mSelectionEnd - this.mSelectionStart; }
        }

        private long mSelectionStart = 0;
        private long mSelectionEnd = 0;

        /// <summary>Occurs when the value of InsertModeActive property has changed.</summary>
        [Description("Occurs when the value of InsertModeActive property has changed.")]
        public event EventHandler InsertModeActiveChanged;

        /// <summary>Raises the InsertModeActiveChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnInsertModeActiveChanged(EventArgs e)
        {
            if (InsertModeActiveChanged != null)
            {
                InsertModeActiveChanged(this, e);
            }
        }

        bool mInsertModeActive;

        /// <summary>Indicates whether insert mode is active.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool InsertModeActive
        {
            get { return mInsertModeActive; }
            set
            {
                if (mInsertModeActive == value) { return; }
                // The caret is rebuilt because its width depends on the mode: CaretCreate uses 1
                // pixel in insert mode and one character width otherwise. No repaint is requested
                // since no cell changes.
                mInsertModeActive = value;
                CaretDestroy();
                CaretCreate();
                OnInsertModeActiveChanged(EventArgs.Empty);
            }
        }

        /// <summary>Occurs when the value of MinimumLength property has changed.</summary>
        [Description("Occurs when the value of MinimumLength property has changed.")]
        public event EventHandler MinimumLengthChanged;

        /// <summary>Raises the MinimumLengthChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnMinimumLengthChanged(EventArgs e)
        {
            if (MinimumLengthChanged != null)
            {
                MinimumLengthChanged(this, e);
            }
        }

        /// <summary>
        /// Only affects display: positions from the end of the data up to this count are painted
        /// with PromptChar. The data itself is not padded.
        /// </summary>
        private long mMinimumLength;

        /// <summary>Gets or sets the minimum length.</summary>
        [Category("Misc")]
        [Description("Gets or sets the minimum length.")]
        [DefaultValue(0L)]
        public long MinimumLength
        {
            get { return mMinimumLength; }
            set
            {
                if (mMinimumLength == value) { return; }
                mMinimumLength = value;
                OnMinimumLengthChanged(EventArgs.Empty);
                Invalidate();
            }
        }

        /// <summary>Occurs when the value of MaximumLength property has changed.</summary>
        [Description("Occurs when the value of MaximumLength property has changed.")]
        public event EventHandler MaximumLengthChanged;

        /// <summary>Raises the MaximumLengthChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnMaximumLengthChanged(EventArgs e)
        {
            if (MaximumLengthChanged != null)
            {
                MaximumLengthChanged(this, e);
            }
        }

        /// <summary>
        /// 0 means no limit. When set, it caps the column and row counts, the suggested height,
        /// caret movement, pasting and typing at this many elements.
        /// </summary>
        private long mMaximumLength;

        /// <summary>Gets or sets the maximum length.</summary>
        [Category("Misc")]
        [Description("Gets or sets the maximum length.")]
        [DefaultValue(0L)]
        public long MaximumLength
        {
            get { return mMaximumLength; }
            set
            {
                if (mMaximumLength == value) { return; }
                // Only a repaint follows, so the column and row caps in CalculateRegions take
                // effect at the next layout pass, such as a resize.
                mMaximumLength = value;
                OnMaximumLengthChanged(EventArgs.Empty);
                Invalidate();
            }
        }

        /// <summary>
        /// Created once in the constructor with this control passed in, and exposed without a
        /// setter.
        /// </summary>
        private readonly BuiltInContextMenu mBuiltInContextMenu;

        /// <summary>BuiltInContextMenu allows showing of the built-in context menu when the
        /// control's ContextMenuStrip is null.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BuiltInContextMenu BuiltInContextMenu
        {
            get { return mBuiltInContextMenu; }
        }

        private IByteCharConverter mByteCharConverter;

        /// <summary>Occurs when the value of ByteCharConverter property has changed.</summary>
        [Description("Occurs when the value of ByteCharConverter property has changed.")]
        public event EventHandler ByteCharConverterChanged;

        /// <summary>Raises the ByteCharConverterChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnByteCharConverterChanged(EventArgs e)
        {
            if (ByteCharConverterChanged != null)
            {
                ByteCharConverterChanged(this, e);
            }
        }

        /// <summary>Gets or sets the <see cref="IByteCharConverter"/>.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IByteCharConverter ByteCharConverter
        {
            get
            {
                // Created on first read, so the getter never returns null.
                if (mByteCharConverter == null)
                {
                    mByteCharConverter = new ByteCharConverterDefault();
                }
                return mByteCharConverter;
            }
            set
            {
                if (mByteCharConverter == value) { return; }
                // A null assignment is ignored and keeps the current converter without raising the
                // event.
                if (value != null)
                {
                    mByteCharConverter = value;
                    OnByteCharConverterChanged(EventArgs.Empty);
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Recomputed at the end of every CalculateRegions pass; GetPreferredSize returns it
        /// unchanged.
        /// </summary>
        private Size mSuggestedSize = new Size();
        /// <summary>The suggested size of the control. Use this value to adjust the control to the
        /// content in such a way that ContentVisible is set to true.</summary>
        public Size SuggestedSize { get { return mSuggestedSize; } }

        /// <summary>Gets or sets the background color for the control.</summary>
        [DefaultValue(typeof(Color), "White")]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set { base.BackColor = value; }
        }

        /// <summary>Gets or sets the font.</summary>
        public override Font Font
        {
            get { return base.Font; }
            set
            {
                // The base font is stored first so CalculateRegions measures the new font; while
                // mInitialising is set, as in the constructor, the layout pass returns at once.
                base.Font = value;
                this.CalculateRegions();
                this.Invalidate();
            }
        }

        /// <summary>Gets an empty string.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Bindable(false)]
        public override string Text
        {
            // The control has no text of its own: the getter always returns an empty string and
            // assignments are discarded.
            get { return string.Empty; }
            set { }
        }

        /// <summary>Gets or sets RightToLeft.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Bindable(false)]
        public override RightToLeft RightToLeft
        {
            get { return base.RightToLeft; }
            set { base.RightToLeft = value; }
        }

        /// <summary>Occurs when the value of CurrentRow property has changed.</summary>
        [Description("Occurs when the value of CurrentRow property has changed.")]
        public event EventHandler CurrentRowChanged;

        /// <summary>Raises the CurrentRowChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnCurrentRowChanged(EventArgs e)
        {
            if (CurrentRowChanged != null)
            {
                CurrentRowChanged(this, e);
            }
        }

        private void CheckCurrentRowChanged()
        {
            // Rows and columns are reported 1-based from the caret element. With 16 columns, caret
            // index 35 gives grid point (3, 2), so the current row is 3 and the current column 4.
            var gridPoint = ToGridXY(mCaretLocation.Index);
            var newCurrentRow = gridPoint.Y + 1;
            // With no provider, a nonzero row is reset to 0 with one event and the method stops
            // there.
            if (mDataProvider == null && mCurrentRow != 0)
            {
                mCurrentRow = 0;
                OnCurrentRowChanged(EventArgs.Empty);
                return;
            }
            // GoToStartOfLine and GoToEndOfLine compute from mCurrentRow, and CaretSetLocation
            // calls this after each caret move to keep it current.
            if (mCurrentRow != newCurrentRow)
            {
                mCurrentRow = newCurrentRow;
                OnCurrentRowChanged(EventArgs.Empty);
            }
        }

        /// <summary>Occurs when the value of CurrentColumn property has changed.</summary>
        [Description("Occurs when the value of CurrentColumn property has changed.")]
        public event EventHandler CurrentColumnChanged;

        /// <summary>Raises the CurrentColumnChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnCurrentColumnChanged(EventArgs e)
        {
            if (CurrentColumnChanged != null)
            {
                CurrentColumnChanged(this, e);
            }
        }

        private void CheckCurrentColumnChanged()
        {
            // Same scheme as the row: grid X plus one, or 0 with no provider.
            var gridPoint = ToGridXY(mCaretLocation.Index);
            var newCurrentColumn = gridPoint.X + 1;
            if (mDataProvider == null && mCurrentColumn != 0)
            {
                mCurrentColumn = 0;
                OnCurrentColumnChanged(EventArgs.Empty);
                return;
            }
            if (mCurrentColumn != newCurrentColumn)
            {
                mCurrentColumn = newCurrentColumn;
                OnCurrentColumnChanged(EventArgs.Empty);
            }
        }

        /// <summary>Occurs when Copy method was invoked and ClipBoardData changed.</summary>
        [Description("Occurs when Copy method was invoked and ClipBoardData changed.")]
        public event EventHandler Copied;

        /// <summary>Raises the Copied event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnCopied(EventArgs e)
        {
            if (Copied != null)
            {
                Copied(this, e);
            }
        }

        /// <summary>Occurs when CopyHex method was invoked and ClipBoardData changed.</summary>
        [Description("Occurs when CopyHex method was invoked and ClipBoardData changed.")]
        public event EventHandler CopiedHex;

        /// <summary>Raises the CopiedHex event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnCopiedHex(EventArgs e)
        {
            if (CopiedHex != null)
            {
                CopiedHex(this, e);
            }
        }

        private void SetFirstVisibleRow(int rowNumber)
        {
            // Negative rows are clamped to 0; there is no upper clamp here, the scroll bar range
            // limits the value.
            if (rowNumber < 0) rowNumber = 0;

            // The first visible element is the row times the column count: row 5 with 16 columns
            // starts at element 80.
            this.mFirstVisibleElement = rowNumber * this.mColumnCount;
            this.Invalidate();
        }

        private void mVScrollBar_ValueChanged(object sender, EventArgs e)
        {
            // The caret position is computed relative to mFirstVisibleElement, so it is moved
            // after every scroll.
            SetFirstVisibleRow(mVScrollBar.Value);
            CaretUpdate();
        }

        private void UpdateVScroll()
        {
            if (mVScrollBar != null)
            {
                if (mDataProvider != null)
                {
                    // The scroll maximum is the row holding the end position ElementCount. With
                    // 100 elements and 16 columns that is row 6; with LargeChange 4 the scroll bar
                    // can reach value 3, since a WinForms scroll bar stops at Maximum -
                    // LargeChange + 1.
                    int rowCount = ToGridXY(ElementCount).Y;
                    mVScrollBar.Minimum = 0;
                    mVScrollBar.Maximum = rowCount;
                    mVScrollBar.LargeChange = mRowCount;
                    mVScrollBar.Enabled = true;
                    // Automatic shows the bar once the data needs at least as many rows as fit; in
                    // the example 6 >= 4 shows it. Never leaves Visible untouched, as the bar is
                    // then not a child control.
                    if (mVScrollBarVisibility != ScrollBarVisibility.Never)
                    {
                        mVScrollBar.Visible = mVScrollBarVisibility == ScrollBarVisibility.Always ||
                            rowCount >= mRowCount;
                    }
                }
                else
                {
                    // Without a provider the bar is disabled and hidden whatever the visibility
                    // setting.
                    mVScrollBar.Enabled = false;
                    mVScrollBar.Visible = false;
                }
            }
        }

        /// <summary>
        /// Set by HandleKeyDown_ShiftKey and cleared on key-up; HextextBox_MouseDown uses it to
        /// turn a shift-click into a selection extension.
        /// </summary>
        private bool mShiftKeyDown = false;

        private void HextextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.ShiftKey) mShiftKeyDown = false;
        }

        /// <summary>
        /// True from a left-button press with a provider until the next mouse-up;
        /// HextextBox_MouseMove extends the selection only while it is set.
        /// </summary>
        bool mMouseButtonDown = false;

        private void HextextBox_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the left button edits, and without a provider there are no positions to map to.
            if (e.Button != MouseButtons.Left) return;
            if (mDataProvider == null) return;

            mMouseButtonDown = true;

            EditRegion newEditRegion = EditRegion.None;
            // The hit test picks the view under the pointer; outside both views the region becomes
            // None and the location is still mapped with FromScreenXYText.
            if (mHexViewRectangle.Contains(e.Location)) newEditRegion = EditRegion.Hex;
            else if (mTextViewRectangle.Contains(e.Location)) newEditRegion = EditRegion.Text;

            // A shift-click in the current view is handled like a drag: HextextBox_MouseMove
            // extends the selection from the anchor to the clicked element.
            if (mShiftKeyDown && newEditRegion == mEditRegion)
            {
                HextextBox_MouseMove(this, e);
            }
            else
            {
                CursorLocation newCaretLocation = (newEditRegion == EditRegion.Hex ?
                                                      FromScreenXYHex(e.Location) :
                                                      FromScreenXYText(e.Location));

                // The field is set directly, so EditRegionChanged is not raised for mouse clicks;
                // CaretSetLocation then reads the new region for its element length and clears the
                // selection.
                mEditRegion = newEditRegion;
                CaretSetLocation(newCaretLocation, false);
            }
        }

        private void HextextBox_MouseMove(object sender, MouseEventArgs e)
        {
            if (!mMouseButtonDown) return;

            EditRegion newEditRegion = EditRegion.None;
            if (mHexViewRectangle.Contains(e.Location)) newEditRegion = EditRegion.Hex;
            else if (mTextViewRectangle.Contains(e.Location)) newEditRegion = EditRegion.Text;

            // Dragging into the other view, or outside both, is ignored, so a selection stays
            // within one view.
            if (newEditRegion != mEditRegion) return;

            CursorLocation newCaretLocation = (mEditRegion == EditRegion.Hex ?
                                                  FromScreenXYHex(e.Location) :
                                                  FromScreenXYText(e.Location));

            // Extending mode keeps mSelectionAnchor where the press happened and moves the other
            // end.
            CaretSetLocation(newCaretLocation, true);
        }

        private void HextextBox_MouseUp(object sender, MouseEventArgs e)
        {
            mMouseButtonDown = false;
        }

        /// <summary>
        /// Each handler returns true when it consumed the key; PreprocessWMKeyDown passes the
        /// message to the base class when it returns false.
        /// </summary>
        private delegate bool KeyDownHandler();
        private Dictionary<Keys, KeyDownHandler> mKeyDownHandlers;

        /// <summary>
        /// Built on first use. Keys are matched as key code OR modifier flags.
        /// </summary>
        private Dictionary<Keys, KeyDownHandler> KeyDownHandlers
        {
            get
            {
                if (mKeyDownHandlers == null)
                {
                    // Lookup is exact, so a combination not listed here, such as Ctrl+Up, falls
                    // through to base processing; Ctrl+Shift+Left and Ctrl+Shift+Right share the
                    // Shift-only handlers.
                    mKeyDownHandlers = new Dictionary<Keys, KeyDownHandler>();
                    mKeyDownHandlers.Add(Keys.Home, GoToStartOfLine);
                    mKeyDownHandlers.Add(Keys.Home | Keys.Control, GoToStartOfData);
                    mKeyDownHandlers.Add(Keys.End, GoToEndOfLine);
                    mKeyDownHandlers.Add(Keys.End | Keys.Control, GoToEndOfData);
                    mKeyDownHandlers.Add(Keys.Left, GoToPreviousCharacter);
                    mKeyDownHandlers.Add(Keys.Left | Keys.Control, GoToPreviousElement);
                    mKeyDownHandlers.Add(Keys.Right, GoToNextCharacter);
                    mKeyDownHandlers.Add(Keys.Right | Keys.Control, GoToNextElement);
                    mKeyDownHandlers.Add(Keys.Up, GoToPreviousLine);
                    mKeyDownHandlers.Add(Keys.Down, GoToNextLine);
                    mKeyDownHandlers.Add(Keys.Prior, GoToPreviousPage);
                    mKeyDownHandlers.Add(Keys.Next, GoToNextPage);
                    mKeyDownHandlers.Add(Keys.Home | Keys.Shift, SelectToStartOfLine);
                    mKeyDownHandlers.Add(Keys.Home | Keys.Shift | Keys.Control, SelectToStartOfData);
                    mKeyDownHandlers.Add(Keys.End | Keys.Shift, SelectToEndOfLine);
                    mKeyDownHandlers.Add(Keys.End | Keys.Shift | Keys.Control, SelectToEndOfData);
                    mKeyDownHandlers.Add(Keys.Left | Keys.Shift, SelectToPreviousElement);
                    mKeyDownHandlers.Add(Keys.Left | Keys.Shift | Keys.Control, SelectToPreviousElement);
                    mKeyDownHandlers.Add(Keys.Right | Keys.Shift, SelectToNextElement);
                    mKeyDownHandlers.Add(Keys.Right | Keys.Shift | Keys.Control, SelectToNextElement);
                    mKeyDownHandlers.Add(Keys.Up | Keys.Shift, SelectToPreviousLine);
                    mKeyDownHandlers.Add(Keys.Down | Keys.Shift, SelectToNextLine);
                    mKeyDownHandlers.Add(Keys.Prior | Keys.Shift, SelectToPreviousPage);
                    mKeyDownHandlers.Add(Keys.Next | Keys.Shift, SelectToNextPage);
                    mKeyDownHandlers.Add(Keys.Back, HandleBackspace);
                    mKeyDownHandlers.Add(Keys.Delete, HandleDelete);
                    mKeyDownHandlers.Add(Keys.A | Keys.Control, HandleSelectAll);
                    mKeyDownHandlers.Add(Keys.X | Keys.Control, HandleCut);
                    // Shift+Delete cuts like Ctrl+X.
                    mKeyDownHandlers.Add(Keys.Delete | Keys.Shift, HandleCut);
                    mKeyDownHandlers.Add(Keys.C | Keys.Control, HandleCopy);
                    mKeyDownHandlers.Add(Keys.V | Keys.Control, HandlePaste);
                    // Shift+Insert pastes like Ctrl+V.
                    mKeyDownHandlers.Add(Keys.Insert | Keys.Shift, HandlePaste);
                    mKeyDownHandlers.Add(Keys.Tab, HandleTabForwards);
                    mKeyDownHandlers.Add(Keys.Tab | Keys.Shift, HandleTabBackwards);
                    mKeyDownHandlers.Add(Keys.Insert, HandleToggleInsertMode);
                    mKeyDownHandlers.Add(Keys.Escape, SelectionClear);
                    // When Shift itself is pressed, ModifierKeys already contains Shift, so the
                    // key arrives as ShiftKey | Shift.
                    mKeyDownHandlers.Add(Keys.ShiftKey | Keys.Shift, HandleKeyDown_ShiftKey);
                }
                return mKeyDownHandlers;
            }
        }

        private bool GoToPreviousCharacter()
        {
            // Steps one hex digit or one text character; CaretMoveLeft handles crossing into the
            // previous element.
            return CaretMoveLeft(false);
        }

        private bool GoToPreviousElement()
        {
            // Moves by whole elements from mCursorLocation, the element boundary, and resets the
            // sub-index to 0.
            return CaretSetLocation(mCursorLocation - 1, false);
        }

        private bool SelectToPreviousElement()
        {
            // CaretMoveLeft in extending mode moves by whole elements.
            return CaretMoveLeft(true);
        }

        private bool GoToNextCharacter()
        {
            return CaretMoveRight(false);
        }

        private bool GoToNextElement()
        {
            return CaretSetLocation(mCursorLocation + 1, false);
        }

        private bool SelectToNextElement()
        {
            return CaretMoveRight(true);
        }

        private bool GoToStartOfLine()
        {
            // mCurrentRow is 1-based, so row 3 with 16 columns starts at element 32.
            return CaretSetLocation(((mCurrentRow - 1) * mColumnCount), false);
        }

        private bool SelectToStartOfLine()
        {
            return CaretSetLocation(((mCurrentRow - 1) * mColumnCount), true);
        }

        private bool GoToStartOfData()
        {
            return CaretSetLocation(0, false);
        }

        private bool SelectToStartOfData()
        {
            return CaretSetLocation(0, true);
        }

        private bool GoToEndOfLine()
        {
            // Targets the first element of the next row with CursorLocation.EndOfLine as
            // sub-index; when that sub-index reaches the check near the end of CaretSetLocation,
            // the caret is put on the previous element after its last digit.
            return CaretSetLocation(mCurrentRow * mColumnCount, CursorLocation.EndOfLine, false);
        }

        private bool SelectToEndOfLine()
        {
            return CaretSetLocation(mCurrentRow * mColumnCount, CursorLocation.EndOfLine, true);
        }

        private bool GoToEndOfData()
        {
            // ElementCount is the append position after the last element; CaretSetLocation caps it
            // further when MaximumLength is set.
            return CaretSetLocation(ElementCount, false);
        }

        private bool SelectToEndOfData()
        {
            return CaretSetLocation(ElementCount, true);
        }

        private bool GoToPreviousLine()
        {
            // One row is the column count; a result below the start is clamped by
            // CaretSetLocation, and the sub-index becomes 0.
            return CaretSetLocation(mCaretLocation.Index - mColumnCount, false);
        }

        private bool SelectToPreviousLine()
        {
            return CaretSetLocation(mCaretLocation.Index - mColumnCount, true);
        }

        private bool GoToNextLine()
        {
            return CaretSetLocation(mCaretLocation.Index + mColumnCount, false);
        }

        private bool SelectToNextLine()
        {
            long targetLocation = mCaretLocation.Index;
            // A caret whose sub-index equals ElementLength is counted as one element further
            // before the row is added.
            if (mCaretLocation.SubIndex == ElementLength) targetLocation++;

            return CaretSetLocation(targetLocation + mColumnCount, true);
        }

        private bool GoToPreviousPage()
        {
            // mMaxBytesVisible holds visible rows times columns, so a page is one screen of
            // elements.
            return CaretSetLocation(mCaretLocation.Index - mMaxBytesVisible, false);
        }

        private bool SelectToPreviousPage()
        {
            return CaretSetLocation(mCaretLocation.Index - mMaxBytesVisible, true);
        }

        private bool GoToNextPage()
        {
            return CaretSetLocation(mCaretLocation.Index + mMaxBytesVisible, false);
        }

        private bool SelectToNextPage()
        {
            return CaretSetLocation(mCaretLocation.Index + mMaxBytesVisible, true);
        }

        private bool HandleBackspace()
        {
            // Backspace and Delete report handled even when EditDelete changes nothing, so the key
            // is not passed on.
            EditDelete(true);
            return true;
        }

        private bool HandleDelete()
        {
            EditDelete(false);
            return true;
        }

        private bool HandleKeyDown_ShiftKey()
        {
            // While a mouse button is down the flag is left unchanged, and key repeat on a held
            // Shift leaves it set. The key is always reported handled.
            if (mMouseButtonDown) return true;
            if (mShiftKeyDown) return true;
            mShiftKeyDown = true;
            return true;
        }

        private bool HandleSelectAll()
        {
            SelectAll();
            Invalidate();
            return true;
        }

        private bool HandleCopy()
        {
            EditCopy();
            return true;
        }

        private bool HandleCut()
        {
            EditCut();
            return true;
        }

        private bool HandlePaste()
        {
            EditPaste();
            return true;
        }

        private bool HandleTabForwards()
        {
            // Switching to the text view happens only from hex and only when the text view is
            // shown; otherwise false lets the base class handle Tab.
            if (mEditRegion == EditRegion.Hex && mTextViewVisible)
            {
                // The region is changed first so the CaretSetLocation below clamps with the text
                // element length.
                this.EditRegion = EditRegion.Text;
                // Clearing the lowest bit makes the digit sub-index even, for example 3 becomes 2;
                // CaretSetLocation then limits it to the text element length.
                CaretSetLocation(mCaretLocation.Index, mCaretLocation.SubIndex & (~0x00000001), false);
                return true;
            }
            return false;
        }

        private bool HandleTabBackwards()
        {
            // Switching back keeps mCaretLocation unchanged; the EditRegion setter calls
            // CaretUpdate so the caret moves to the hex cell.
            if (mEditRegion == EditRegion.Text)
            {
                this.EditRegion = EditRegion.Hex;
                return true;
            }
            return false;
        }

        private bool HandleToggleInsertMode()
        {
            this.InsertModeActive = !this.InsertModeActive;
            return true;
        }

        /// <summary>
        /// GenericTypographic with MeasureTrailingSpaces, created in the constructor and used both
        /// to measure and to draw characters.
        /// </summary>
        private readonly StringFormat mStringFormat;
        private Size mFixedPitchCharSize;                 // size for one character

        private void CalculateRegions()
        {
            // Skipped while mInitialising is set; EndInit clears the flag and runs this pass.
            if (mInitialising) return;

            SizeF sizef;
            using (Graphics graphics = this.CreateGraphics())
            {
                // All layout assumes a fixed-pitch font: one measured character gives the cell
                // size, rounded up, so a width of 7.2 becomes 8 pixels.
                sizef = graphics.MeasureString("A", this.Font, 100, mStringFormat);
            }
            this.mFixedPitchCharSize = new Size((int)Math.Ceiling(sizef.Width), (int)Math.Ceiling(sizef.Height));

            // The internal rectangle is the client area minus padding, and minus the scroll bar
            // width below when the bar is not Never.
            this.mInternalClientRectangle = this.ClientRectangle;
            this.mInternalClientRectangle.X += this.Padding.Left;
            this.mInternalClientRectangle.Y += this.Padding.Top;
            this.mInternalClientRectangle.Width -= this.Padding.Horizontal;
            this.mInternalClientRectangle.Height -= this.Padding.Vertical;

            // The scroll bar's width is reserved whenever its visibility is not Never, even while
            // Automatic mode has it hidden.
            if (this.mVScrollBarVisibility != ScrollBarVisibility.Never)
                this.mInternalClientRectangle.Width -= this.mVScrollBar.Width;

            int newColumnCount = (int)mElementsDisplayedPerLine;
            // A small MaximumLength lowers the column count: a per-line count of 16 with
            // MaximumLength 6 gives 6 columns.
            if (mMaximumLength != 0 && mMaximumLength < (int)mElementsDisplayedPerLine) newColumnCount = (int)mMaximumLength;
            SetColumnCount(newColumnCount);

            int separatorsWidth = mElementSeparator.Length * newColumnCount;
            // Widths here are in characters. For 4-byte elements, 16 columns and a one-character
            // separator: 8 * 16 + 16 = 144 characters; the separator is counted after every
            // column, including the last.
            int hexColumnWidth = ElementHexLength * newColumnCount + separatorsWidth;

            if (mRowHeaderVisible)
            {
                int localRowHeaderWidth = 0;
                localRowHeaderWidth += mRowHeaderWidth;
                localRowHeaderWidth += mRowHeaderSuffix.Length;
                // The row header spans the full internal height; its width is RowHeaderWidth plus
                // the suffix length, in character cells.
                this.mRowHeaderRectangle = new Rectangle(mInternalClientRectangle.X, mInternalClientRectangle.Y, this.mFixedPitchCharSize.Width * localRowHeaderWidth, mInternalClientRectangle.Height);
            }
            else
            {
                this.mRowHeaderRectangle = Rectangle.Empty;
            }

            if (mColHeaderVisible)
            {
                // The column header is one character tall and as wide as the hex view, starting
                // right of the row header.
                this.mColHeaderRectangle = new Rectangle(mInternalClientRectangle.X + this.mRowHeaderRectangle.Width, mInternalClientRectangle.Y, this.mFixedPitchCharSize.Width * hexColumnWidth, this.mFixedPitchCharSize.Height);
            }
            else
            {
                this.mColHeaderRectangle = Rectangle.Empty;
            }

            // The hex view fills the height left below the column header; an empty header
            // rectangle has height 0.
            this.mHexViewRectangle = new Rectangle(mInternalClientRectangle.X + this.mRowHeaderRectangle.Width, mInternalClientRectangle.Y + this.mColHeaderRectangle.Height, this.mFixedPitchCharSize.Width * hexColumnWidth, mInternalClientRectangle.Height - this.mColHeaderRectangle.Height);

            if (mTextViewVisible)
            {
                // One character per byte of each element plus prefix and suffix: with bytes, 16
                // columns and the defaults " >" and "<", 16 + 3 = 19 characters.
                int textColumnWidth = ElementLength * newColumnCount + (mTextPrefix.Length + mTextSuffix.Length);
                mTextViewRectangle = new Rectangle(this.mHexViewRectangle.X + this.mHexViewRectangle.Width, this.mHexViewRectangle.Y, this.mFixedPitchCharSize.Width * textColumnWidth, this.mHexViewRectangle.Height);
            }
            else
            {
                mTextViewRectangle = Rectangle.Empty;
            }

            // Rows are whole character heights: a 200 pixel view with 15 pixel characters holds 13
            // rows. With MaximumLength 40 and 16 columns the cap is ceil(2.5) = 3 rows.
            int newRowCount = (int)Math.Floor((double)this.mHexViewRectangle.Height / this.mFixedPitchCharSize.Height);
            if (mMaximumLength != 0) newRowCount = Math.Min(newRowCount, (int)Math.Ceiling((double)mMaximumLength / newColumnCount));
            // A negative count, from a client area smaller than the header, leaves the previous
            // row count and scroll settings as they were.
            if (newRowCount >= 0)
            {
                SetRowCount(newRowCount);
                // The page size used by PageUp and PageDown and the cap on painted cells.
                this.mMaxBytesVisible = this.mColumnCount * this.mRowCount;
                UpdateVScroll();
            }

            this.mSuggestedSize = new Size();
            this.mSuggestedSize.Height = mInternalClientRectangle.Height;
            // With a maximum length the suggested height fits the rows it needs plus the column
            // header row; without one it is the current internal height.
            if (this.mMaximumLength != 0)
            {
                int rowCount = (int)Math.Ceiling((double)this.mMaximumLength / newColumnCount);
                if (mColHeaderVisible) rowCount++;
                this.mSuggestedSize.Height = rowCount * this.mFixedPitchCharSize.Height;
                this.mSuggestedSize.Height += 2;    // there seems to be 2 rows missing somewhere
            }
            this.mSuggestedSize.Height += this.Padding.Vertical;
            // The suggested width adds the row header, hex and text widths, the scroll bar when it
            // is not Never, and the padding; the border is not added.
            this.mSuggestedSize.Width += this.mRowHeaderRectangle.Width;
            this.mSuggestedSize.Width += this.mHexViewRectangle.Width;
            this.mSuggestedSize.Width += this.mTextViewRectangle.Width;
            if (this.mVScrollBarVisibility != ScrollBarVisibility.Never)
                this.mSuggestedSize.Width += this.mVScrollBar.Width;
            this.mSuggestedSize.Width += this.Padding.Horizontal;
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            // The proposed size is ignored; callers get the size from the last layout pass.
            return mSuggestedSize;
        }

        public void ScrollRowIntoView()
        {
            ScrollRowIntoView(mCaretLocation.Index);
        }

        public void ScrollRowIntoView(long elementIndex)
        {
            // Nothing to scroll with no provider or no active view.
            if (mDataProvider == null || mEditRegion == EditRegion.None) return;

            long rowCount = ToGridXY(ElementCount).Y;
            long firstDisplayRow = ToGridXY(mFirstVisibleElement).Y;
            long elementRow = ToGridXY(elementIndex).Y;

            // When all rows fit, the view is pinned to row 0.
            if (rowCount < mRowCount)
            {
                if (mVScrollBar.Value != 0) ScrollToLine(0);
                return;
            }

            if (elementRow < firstDisplayRow)
            {
                ScrollToLine(elementRow);
            }

            if (elementRow >= firstDisplayRow + mRowCount)
            {
                ScrollToLine(elementRow - (mRowCount - 1));
            }
        }

        public bool SelectionClear()
        {
            // The event is raised only if a selection existed.
            bool notifySelectionChanged = !(mSelectionStart == mSelectionEnd);
            // The anchor moves to the cursor, so the next extending move starts here; Escape uses
            // this method and gets true as handled.
            mSelectionAnchor = mCursorLocation;
            mSelectionStart = mCursorLocation;
            mSelectionEnd = mCursorLocation;
            if (notifySelectionChanged) OnSelectionChanged(EventArgs.Empty);
            // Keeps the caret visible after the collapse; CaretCreate still needs focus.
            if (!mCaretVisible) CaretCreate();
            else CaretUpdate();
            return true;
        }

        public bool CanSelectAll { get { return this.Enabled && mDataProvider != null; } }

        public void SelectAll()
        {
            if (mDataProvider == null) return;
            // ElementCount as length selects from the first element through the last.
            Select(0, ElementCount);
        }

        public void Select(long startIndex, long length)
        {
            if (mDataProvider == null) return;
            if (!this.Enabled) return;
            // The first call anchors the selection at the start, the second extends it. Select(4,
            // 3) gives start 4 and end 7, with the end clamped to ElementCount or MaximumLength.
            CaretSetLocation(startIndex, false);
            CaretSetLocation(startIndex + length, true);
        }

        /// <summary>Occurs when the EditRegion has changed.</summary>
        [Description("Occurs when the EditRegion has changed.")]
        public event EventHandler EditRegionChanged;

        /// <summary>Raises the EditRegionChanged event.</summary>
        /// <param name="e">an EventArgs that contains the event data.</param>
        protected virtual void OnEditRegionChanged(EventArgs e)
        {
            if (EditRegionChanged != null)
            {
                EditRegionChanged(this, e);
            }
        }

        /// <summary>
        /// Which view owns the caret: Hex, Text or None. It decides the element length used for
        /// caret moves, where the selection is highlighted, what Copy puts on the clipboard and how
        /// typed characters are read.
        /// </summary>
        EditRegion mEditRegion;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public EditRegion EditRegion
        {
            get { return this.mEditRegion; }
            set
            {
                if (this.mEditRegion == value) { return; }
                this.mEditRegion = value;
                // Entering a view moves the caret there; switching to None leaves it where it is,
                // as CaretUpdate would return at once.
                if (this.mEditRegion != EditRegion.None) CaretUpdate();
                OnEditRegionChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// True while the Win32 caret made by CaretCreate exists; it keeps the caret from being
        /// created or destroyed twice.
        /// </summary>
        bool mCaretVisible = false;
        /// <summary>
        /// Element index plus sub-index: a hex digit in the hex view or a byte in the text view. A
        /// sub-index equal to the element length means just after the last digit.
        /// </summary>
        CursorLocation mCaretLocation;
        /// <summary>
        /// The element boundary used for selection: the caret's index, or index + 1 when the caret
        /// is after the last digit of its element.
        /// </summary>
        private long mCursorLocation;

        private void CaretCreate()
        {
            // A Win32 caret belongs to a focused window, so nothing is created without focus, a
            // provider, or an active view.
            if (mDataProvider == null || mEditRegion == EditRegion.None || mCaretVisible || !Focused) return;
            // A 1-pixel bar in insert mode, a block one character wide when overwriting.
            int caretWidth = mInsertModeActive ? 1 : mFixedPitchCharSize.Width;
            NativeMethods.CreateCaret(Handle, IntPtr.Zero, caretWidth, mFixedPitchCharSize.Height);
            // Positioned before ShowCaret so it does not appear at a stale position.
            CaretUpdate();
            NativeMethods.ShowCaret(Handle);
            mCaretVisible = true;
        }

        private void CaretDestroy()
        {
            if (!mCaretVisible) return;
            // DestroyCaret takes no window argument; the flag keeps it from running when this
            // control has no caret.
            NativeMethods.DestroyCaret();
            mCaretVisible = false;
        }

        private void CaretUpdate()
        {
            if (mDataProvider == null || mEditRegion == EditRegion.None) return;

            var cl = mCaretLocation;
            // Relative to the first visible element, so the same index moves on screen as the view
            // scrolls; an element above the view gives a negative index, which ToGridXY places on
            // a negative row.
            long firstDisplayElementIndex = cl.Index - mFirstVisibleElement;
            PointF caretXY = CaretGetScreenXY(firstDisplayElementIndex);
            // Each sub-index step is one character. Hex view, 4-byte elements, one-character
            // separator, 16 columns, first visible 16 and caret (18, 3): relative element 2 starts
            // at 2 * 9 = 18 characters, plus 3 gives 21 character widths from the hex view's left
            // edge.
            caretXY.X += cl.SubIndex * mFixedPitchCharSize.Width;

            NativeMethods.SetCaretPos((int)caretXY.X, (int)caretXY.Y);
            this.Invalidate();
        }

        private PointF CaretGetScreenXY(long elementIndex)
        {
            switch (mEditRegion)
            {
                case EditRegion.Hex:
                    return ToScreenXYHex(elementIndex);
                case EditRegion.Text:
                    return ToScreenXYText(elementIndex);
                default:
                    // With no active view there is no position; CaretUpdate has already returned
                    // in that case.
                    return PointF.Empty;
            }
        }

        private bool CaretMoveLeft(bool extendSelection)
        {
            // CursorLocation.Empty is the same lower bound CaretSetLocation clamps to, so there is
            // nothing further left.
            if (mCaretLocation == CursorLocation.Empty) return true;

            long newIndex = mCaretLocation.Index;
            int newSubIndex = mCaretLocation.SubIndex;
            int elementLength = (mEditRegion == EditRegion.Hex ? ElementHexLength : ElementLength);

            // A caret after the last digit is first rewritten as digit 0 of the next element, so
            // both forms move the same way.
            if (newSubIndex == elementLength)
            {
                newIndex++;
                newSubIndex = 0;
            }

            if (extendSelection)
            {
                // Extending moves whole elements: from inside an element to that element's start,
                // from a start back one element. The stored caret is replaced by the element-only
                // location so CaretSetLocation's forward test compares against it.
                if (newSubIndex > 0)
                {
                    mCaretLocation = new CursorLocation(newIndex);
                }
                else
                {
                    newIndex--;
                }
                newSubIndex = 0;
            }
            else
            {
                // Plain moves step one digit; from digit 0 the caret goes to the last digit of the
                // previous element. With 1-byte hex elements, caret (5, 2) normalises to (6, 0)
                // and ends at (5, 1).
                if (newSubIndex > 0)
                {
                    newSubIndex--;
                }
                else
                {
                    newIndex--;
                    newSubIndex = elementLength - 1;
                }
            }

            CaretSetLocation(newIndex, newSubIndex, extendSelection);
            return true;
        }

        private bool CaretMoveRight(bool extendSelection)
        {
            // At or past the end position there is nothing further right.
            if (mCaretLocation >= new CursorLocation(ElementCount)) return true;

            long newIndex = mCaretLocation.Index;
            int newSubIndex = mCaretLocation.SubIndex;
            int elementLength = (mEditRegion == EditRegion.Hex ? ElementHexLength : ElementLength);

            if (newSubIndex == elementLength)
            {
                // Under MaximumLength the last allowed element keeps its after-last-digit position
                // instead of moving past the limit.
                if (mMaximumLength <= 0 || newIndex < mMaximumLength - 1)
                {
                    newIndex++;
                    newSubIndex = 0;
                }
            }

            if (extendSelection)
            {
                // Extending moves to the start of the next element.
                newIndex++;
                newSubIndex = 0;
            }
            else
            {
                if (newSubIndex < elementLength - 1)
                {
                    // At the end position the sub-index is not advanced.
                    if (newIndex < ElementCount) newSubIndex++;
                }
                else
                {
                    // On the last digit the caret moves to the next element, except on the last
                    // allowed element under MaximumLength, where it parks after that digit. With
                    // 1-byte hex elements and MaximumLength 8, caret (7, 1) becomes (7, 2) and
                    // mCursorLocation becomes 8.
                    if (mMaximumLength > 0 && newIndex >= mMaximumLength - 1) newSubIndex = elementLength;
                    else
                    {
                        newIndex++;
                        newSubIndex = 0;
                    }
                }
            }

            CaretSetLocation(newIndex, newSubIndex, extendSelection);
            return true;
        }

        private bool CaretSetLocation(long elementIndex, bool extendSelection)
        {
            // Whole-element target with sub-index 0.
            return CaretSetLocation(new CursorLocation(elementIndex, 0), extendSelection);
        }

        private bool CaretSetLocation(long elementIndex, int elementSubIndex, bool extendSelection)
        {
            return CaretSetLocation(new CursorLocation(elementIndex, elementSubIndex), extendSelection);
        }

        private bool CaretSetLocation(CursorLocation newCaretLocation, bool extendSelection)
        {
            // Kept to tell forward from backward moves when extending.
            long oldCursorLocation = mCursorLocation;
            // Clamping order: below the start to CursorLocation.Empty, past the data to the end
            // position, at or past MaximumLength to after the last digit of element MaximumLength
            // - 1, and a sub-index past the element length to its last digit.
            if (newCaretLocation < CursorLocation.Empty) newCaretLocation = CursorLocation.Empty;
            int elementLength = (mEditRegion == EditRegion.Hex ? ElementHexLength : ElementLength);
            if (newCaretLocation.Index > this.ElementCount) newCaretLocation = new CursorLocation(ElementCount);
            if (mMaximumLength > 0 && newCaretLocation.Index >= mMaximumLength) newCaretLocation = new CursorLocation(mMaximumLength - 1, elementLength);
            if (newCaretLocation.SubIndex > elementLength) newCaretLocation = new CursorLocation(newCaretLocation.Index, elementLength - 1);

            // With 1-byte hex elements, caret (7, 2) is after the last digit, so the cursor
            // boundary is 8.
            if (newCaretLocation.SubIndex < elementLength) mCursorLocation = newCaretLocation.Index;
            else mCursorLocation = newCaretLocation.Index + 1;

            if (extendSelection)
            {
                // Both branches end with anchor and cursor in ascending order: anchor 10 and
                // cursor 4 give start 4 and end 10. A move to a higher sub-index on the same
                // boundary counts as forward.
                if (mCursorLocation > oldCursorLocation || (mCursorLocation == oldCursorLocation && newCaretLocation.SubIndex > mCaretLocation.SubIndex))
                {
                    if (mSelectionAnchor < mCursorLocation)
                    {
                        mSelectionStart = mSelectionAnchor;
                        mSelectionEnd = mCursorLocation;
                    }
                    else
                    {
                        mSelectionStart = mCursorLocation;
                        mSelectionEnd = mSelectionAnchor;
                    }
                }
                else
                {
                    if (mSelectionAnchor > mCursorLocation)
                    {
                        mSelectionStart = mCursorLocation;
                        mSelectionEnd = mSelectionAnchor;
                    }
                    else
                    {
                        mSelectionStart = mSelectionAnchor;
                        mSelectionEnd = mCursorLocation;
                    }
                }
                // Raised on every extending move, even when start and end did not change.
                OnSelectionChanged(EventArgs.Empty);
            }
            else
            {
                // A plain move collapses the selection onto the new cursor boundary and moves the
                // anchor there. It runs before mCaretLocation is updated; the CaretUpdate at the
                // end puts the caret in place.
                SelectionClear();
            }

            if (newCaretLocation.SubIndex == CursorLocation.EndOfLine)
            {
                // Turns the first-element-of-next-row target into the previous element with the
                // sub-index at its end, after its last digit.
                newCaretLocation = new CursorLocation(newCaretLocation.Index - 1, elementLength);
            }

            mCaretLocation = newCaretLocation;
            // Scrolling happens before CaretUpdate because a scroll changes mFirstVisibleElement,
            // which the caret position is computed from.
            ScrollRowIntoView();
            Invalidate();
            CheckCurrentRowChanged();
            CheckCurrentColumnChanged();
            CaretUpdate();
            // Always reports the key as handled.
            return true;
        }

        private int ElementLength
        {
            // The byte length of one element is the absolute integer value of the ElementFormat
            // member.
            get { return Math.Abs((int)mElementFormat); }
        }

        private int ElementHexLength
        {
            // Two hex digits per byte: a 2-byte element shows 4 digits.
            get { return Math.Abs((int)mElementFormat) * 2; }
        }

        private long ElementCount
        {
            // Integer division drops trailing bytes that do not fill an element: 10 bytes with
            // 4-byte elements give 2 elements, and the last 2 bytes are neither shown nor
            // reachable.
            get { return mDataProvider.Length / this.ElementLength; }
        }

        private void ElementsDelete(long index, long length)
        {
            // Element units to bytes: index 3 and length 2 with 2-byte elements delete 4 bytes
            // from offset 6.
            long numBytes = length * this.ElementLength;
            long dataIndex = index * this.ElementLength;
            mDataProvider.Delete(dataIndex, numBytes);
        }

        private void ElementsInsert(long index, ulong[] elements)
        {
            // Each element is inserted at the next index, so the array's order is kept in the
            // data.
            for (int i = 0; i < elements.Length; i++)
            {
                ElementSetValue(index + i, elements[i], true);
            }
        }

        private byte[] ElementGetData(long index)
        {
            long datIndex = index * this.ElementLength;

            // The provider is read in element-sized byte blocks at index * ElementLength.
            byte[] data = mDataProvider.Read(datIndex, this.ElementLength);

            // Bytes are reordered to host order so BitConverter reads the numeric value: BE16
            // bytes 12 34 on a little-endian host become 34 12 and read as 0x1234. The returned
            // array is in host order, which the text view and raw copy also show; Byte format is
            // returned as read.
            switch (mElementFormat)
            {
                case ElementFormat.LE16:
                case ElementFormat.LE32:
                case ElementFormat.LE64:
                    if (!BitConverter.IsLittleEndian) Array.Reverse(data);
                    break;

                case ElementFormat.BE16:
                case ElementFormat.BE32:
                case ElementFormat.BE64:
                    if (BitConverter.IsLittleEndian) Array.Reverse(data);
                    break;
            }
            return data;
        }

        private ulong ElementGetValue(long index)
        {
            var data = ElementGetData(index);
            ulong value = 0;

            switch (mElementFormat)
            {
                case ElementFormat.LE16:
                case ElementFormat.BE16:
                    // BitConverter reads the host-ordered bytes from index 0; a format not listed
                    // here gives 0.
                    value = BitConverter.ToUInt16(data, 0);
                    break;

                case ElementFormat.LE32:
                case ElementFormat.BE32:
                    value = BitConverter.ToUInt32(data, 0);
                    break;

                case ElementFormat.LE64:
                case ElementFormat.BE64:
                    value = BitConverter.ToUInt64(data, 0);
                    break;

                case ElementFormat.Byte:
                    value = data[0];
                    break;
            }
            return value;
        }

        private void ElementSetData(long index, byte[] data, bool insert)
        {
            // The reverse of ElementGetData's reordering, done in place, so the caller's array is
            // changed.
            switch (mElementFormat)
            {
                case ElementFormat.LE16:
                case ElementFormat.LE32:
                case ElementFormat.LE64:
                    if (!BitConverter.IsLittleEndian) Array.Reverse(data);
                    break;

                case ElementFormat.BE16:
                case ElementFormat.BE32:
                case ElementFormat.BE64:
                    if (BitConverter.IsLittleEndian) Array.Reverse(data);
                    break;
            }

            long datIndex = index * this.ElementLength;

            // Insert grows the data by one element; Write overwrites the bytes at the same offset.
            if (insert)
            {
                mDataProvider.Insert(datIndex, data);
            }
            else
            {
                mDataProvider.Write(datIndex, data);
            }
        }

        private void ElementSetValue(long index, ulong value, bool insert)
        {
            byte[] data = new byte[0];
            switch (mElementFormat)
            {
                case ElementFormat.LE16:
                case ElementFormat.BE16:
                    // Casts keep the low bits: 0x12345 stored as a 16-bit element becomes 0x2345,
                    // and as a byte 0x45.
                    data = BitConverter.GetBytes((ushort)value);
                    break;

                case ElementFormat.LE32:
                case ElementFormat.BE32:
                    data = BitConverter.GetBytes((uint)value);
                    break;

                case ElementFormat.LE64:
                case ElementFormat.BE64:
                    data = BitConverter.GetBytes(value);
                    break;

                case ElementFormat.Byte:
                    data = new byte[] { (byte)value };
                    break;
            }

            ElementSetData(index, data, insert);
        }

        private static bool ElementFromString(String hexString, out ulong value)
        {
            // HexNumber allows surrounding white space and hex digits only, with no 0x prefix;
            // anything beyond 64 bits fails. The value is not checked against the element width,
            // so "1FF" parses for a byte element and is cut to 0xFF when stored.
            return ulong.TryParse(hexString, System.Globalization.NumberStyles.HexNumber, System.Threading.Thread.CurrentThread.CurrentCulture, out value);
        }

        private ulong[] ElementsFromString(String hexString)
        {
            // Null or empty text gives null, which EditPaste and CanPasteHex treat as nothing to
            // paste.
            if (String.IsNullOrEmpty(hexString)) return null;
            hexString = hexString.Trim();

            // Any character of the separator splits, and empty pieces are dropped: with " ", "0A
            // 1B" gives two values. An empty separator gives an empty character array, for which
            // String.Split splits on white space.
            var elementStrings = hexString.Split(mElementSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            ulong[] elements = new ulong[elementStrings.Length];

            for (int i = 0; i < elementStrings.Length; i++)
            {
                ulong value;
                // One token that is not hex rejects the whole text.
                if (!ElementFromString(elementStrings[i], out value)) return null;
                elements[i] = value;
            }
            return elements;
        }

        private string ElementsToString(ulong[] elements)
        {
            StringBuilder sb = new StringBuilder();

            for (long i = 0; i < elements.Length; i++)
            {
                // Separator between values only; the final Trim removes separator white space at
                // the ends.
                if (i > 0) sb.Append(mElementSeparator);
                sb.Append(ElementToString(elements[i]));
            }

            return sb.ToString().Trim();
        }

        private string ElementToString(ulong elementValue)
        {
            // Formatted with the current casing and zero-padded to the element's digit count: 0xA
            // in a 2-byte element is "000A".
            return elementValue.ToString(mHexStringFormat, Thread.CurrentThread.CurrentCulture).PadLeft(ElementHexLength, '0');
        }

        private void ScrollLines(int lines)
        {
            long targetRow;

            // Scrolling down stops where the last row reaches the bottom of the view: Maximum 50
            // with 10 rows caps at 41. Scrolling up stops at Minimum; zero lines does nothing.
            if (lines > 0)
            {
                targetRow = Math.Min(mVScrollBar.Maximum - (mRowCount - 1), mVScrollBar.Value + lines);
            }
            else if (lines < 0)
            {
                targetRow = Math.Max(mVScrollBar.Minimum, mVScrollBar.Value + lines);
            }
            else return;

            ScrollToLine(targetRow);
        }

        private void ScrollToLine(long lineNumber)
        {
            // Clamped to the scroll bar's range; an unchanged value returns so ValueChanged is not
            // raised.
            if (lineNumber > mVScrollBar.Maximum) lineNumber = mVScrollBar.Maximum;
            if (lineNumber < mVScrollBar.Minimum) lineNumber = mVScrollBar.Minimum;
            if (lineNumber == mVScrollBar.Value) return;

            UpdateVisibleBytes();
            // Setting Value raises ValueChanged, which sets mFirstVisibleElement and moves the
            // caret.
            mVScrollBar.Value = (int)lineNumber;
        }

        public bool CanCopy
        {
            get
            {
                // Copy needs a provider and a non-empty selection; ReadOnly and Enabled are not
                // checked, so a read-only control can still copy.
                if (mDataProvider == null) return false;
                if (SelectionLength < 1) return false;
                return true;
            }
        }

        public bool CanCut
        {
            get
            {
                // Cut does not need a selection, since EditDelete removes one element or one digit
                // at the caret when nothing is selected; it does need delete support and a
                // writable, enabled control.
                if (mDataProvider == null) return false;
                if (mReadOnly || !this.Enabled) return false;
                if (!mDataProvider.SupportsDelete) return false;
                return true;
            }
        }

        public bool CanPaste
        {
            get
            {
                if (mReadOnly || !this.Enabled) return false;
                if (mDataProvider == null) return false;
                if (!mDataProvider.SupportsInsert) return false;
                // Pasting over a selection first deletes it, so a provider without delete support
                // can only paste with an empty selection.
                if (!mDataProvider.SupportsDelete && SelectionLength > 0) return false;
                IDataObject data = Clipboard.GetDataObject();
                // Mono gives no data object at all for an empty clipboard.
                if (data == null) return false;
                if (data.GetDataPresent("BinaryData")) return true;
                if (data.GetDataPresent(typeof(string))) return true;
                return false;
            }
        }

        public bool CanPasteHex
        {
            get
            {
                // Beyond CanPaste, the clipboard text must parse as separator-delimited hex; the
                // current view is not checked.
                if (!CanPaste) return false;
                IDataObject data = Clipboard.GetDataObject();
                if (data.GetDataPresent(typeof(string)))
                {
                    string hexString = (string)data.GetData(typeof(string));
                    var result = ElementsFromString(hexString);
                    return result != null;
                }
                return false;
            }
        }

        public void EditCut()
        {
            if (!CanCut) return;
            // With no selection EditCopy returns without touching the clipboard, and EditDelete
            // still removes at the caret.
            EditCopy();
            EditDelete(false);
        }

        public void EditDelete(bool backwards)
        {
            if (!CanCut) return;
            long selLength = SelectionLength;

            // if nothing is selected, select previous/next element
            if (selLength == 0)
            {
                if (backwards)
                {
                    // Backspace at the very start does nothing; otherwise it steps one digit or
                    // character left and then deletes forward.
                    if (mCaretLocation.Index == 0 && mCaretLocation.SubIndex == 0) return;
                    CaretMoveLeft(false);
                    backwards = false;
                }

                if (!backwards)
                {
                    long dataCount = ElementCount;
                    if (mEditRegion != EditRegion.Hex)
                    {
                        // In the text view the whole element at the cursor is removed by the
                        // shared selection code below; at the end position there is nothing after
                        // the caret.
                        if (mCursorLocation == dataCount) return;
                        mSelectionStart = mCursorLocation;
                        selLength = 1;
                    }
                    else
                    {
                        long newIndex = mCaretLocation.Index;
                        int newSubIndex = mCaretLocation.SubIndex;
                        int elementHexLength = ElementHexLength;

                        if (newIndex == dataCount) return;

                        // In the hex view one digit is removed by shifting every later digit one
                        // place left across the rest of the data. The mask covers the digits from
                        // the caret to the element's end, 4 bits each: 4-byte elements with
                        // sub-index 3 give 5 digits, mask 0xFFFFF.
                        int rotateRightBits = elementHexLength - newSubIndex;
                        ulong rotateRightMask = 0;
                        for (uint i = 0; i < rotateRightBits * 4; i++)
                        {
                            rotateRightMask = (rotateRightMask << 1) | 0x01;
                        }
                        ulong clearMask = ~rotateRightMask;

                        ulong valueToRotateRight = ElementGetValue(newIndex);
                        // The caret element keeps its digits before the caret and moves the masked
                        // ones left by one digit, dropping the caret digit.
                        ulong rotateResult = ((valueToRotateRight << (4)) & rotateRightMask) + (valueToRotateRight & clearMask);

                        // Each later element gives its top digit to the end of the previous one
                        // and is then shifted left itself; the cast in ElementSetValue drops bits
                        // pushed out. With bytes 12 34 56 and caret (0, 1), digits 123456 become
                        // 134560, stored as 13 45 60.
                        for (long i = newIndex; i < dataCount; i++)
                        {
                            ulong nextValueToRotateLeft = 0;
                            if (i + 1 < dataCount)
                            {
                                nextValueToRotateLeft = ElementGetValue(i + 1);
                                ulong nextValueRotateLeftBit1 = (nextValueToRotateLeft >> ((elementHexLength - 1) * 4));
                                rotateResult = rotateResult + nextValueRotateLeftBit1;
                                nextValueToRotateLeft = nextValueToRotateLeft << 4;
                            }

                            ElementSetValue(i, rotateResult, false);
                            rotateResult = nextValueToRotateLeft;
                        }
                        // A last element that became zero is then removed, unless the caret is in
                        // that element past its first digit.
                        if (dataCount > 0 && ElementGetValue(dataCount - 1) == 0)
                        {
                            if (newIndex != dataCount - 1 || newSubIndex <= 0)
                            {
                                ElementsDelete(dataCount - 1, 1);
                            }
                        }
                    }
                }
            }
            if (selLength > 0)
            {
                // The selection, or the single element picked in the text view, is removed, and
                // the caret returns to its start with the selection cleared.
                ElementsDelete(mSelectionStart, selLength);
                CaretSetLocation(mSelectionStart, false);
                SelectionClear();
            }
            ScrollRowIntoView();
            CaretUpdate();
            Invalidate();
        }

        public void EditCopy()
        {
            if (!CanCopy) return;
            // Both forms are built, hex values for the hex view and raw text for the text view;
            // only the one for the current view goes on the clipboard.
            ulong[] hexElements = new ulong[SelectionLength];
            string rawText = String.Empty;
            int hexIndex = -1;
            for (long index = mSelectionStart; index < mSelectionEnd; index++)
            {
                hexIndex++;
                hexElements[hexIndex] = ElementGetValue(index);

                byte[] rawBytes = ElementGetData(index);
                for (int rawIndex = 0; rawIndex < rawBytes.Length; rawIndex++)
                {
                    // Each byte becomes the char with the same code, 0x41 giving 'A', without
                    // ByteCharConverter or an Encoding; the bytes are in the host order from
                    // ElementGetData.
                    rawText += ((char)rawBytes[rawIndex]).ToString();
                }
            }

            string hexText = ElementsToString(hexElements);
            DataObject clipboardObj = new DataObject();

            // With no active view nothing is put on the clipboard and no event is raised.
            switch (mEditRegion)
            {
                case EditRegion.Hex:
                    clipboardObj.SetData(typeof(string), hexText);
                    // The true argument asks the clipboard to keep the data after the application
                    // exits.
                    Clipboard.SetDataObject(clipboardObj, true);
                    OnCopiedHex(EventArgs.Empty);
                    break;

                case EditRegion.Text:
                    clipboardObj.SetData(typeof(string), rawText);
                    Clipboard.SetDataObject(clipboardObj, true);
                    OnCopied(EventArgs.Empty);
                    break;
            }
        }

        public void EditPaste()
        {
            if (!CanPaste) return;
            IDataObject data = Clipboard.GetDataObject();
            // Only string data is read; invalid hex text in the hex view pastes nothing.
            if (data.GetDataPresent(typeof(string)))
            {
                string dataString = (string)data.GetData(typeof(string));
                switch (mEditRegion)
                {
                    case EditRegion.Hex:
                        ulong[] hexValues = ElementsFromString(dataString);
                        if (hexValues == null) return;
                        PasteOverwriteSelection(hexValues);
                        break;

                    case EditRegion.Text:
                        PasteOverwriteSelection(dataString);
                        break;
                }
            }
        }

        private void PasteOverwriteSelection(ulong[] elements)
        {
            // The selection is deleted first; mSelectionStart still marks where it began and
            // becomes the insert point.
            if (SelectionLength > 0)
            {
                ElementsDelete(mSelectionStart, SelectionLength);
            }
            // Under MaximumLength the values are cut to the room left: with 14 of 16 elements
            // used, pasting 5 keeps the first 2.
            if (this.mMaximumLength > 0 && (ElementCount + elements.Length) > this.mMaximumLength)
            {
                Array.Resize(ref elements, (int)Math.Max(mMaximumLength - ElementCount, 0));
            }
            ElementsInsert(mSelectionStart, elements);
            // The caret lands after the inserted elements.
            CaretSetLocation(mSelectionStart + elements.Length, false);
            SelectionClear();
            ScrollRowIntoView();
            CaretUpdate();
        }

        private void PasteOverwriteSelection(String text)
        {
            if (SelectionLength > 0)
            {
                ElementsDelete(mSelectionStart, SelectionLength);
            }
            // The same limit counted in characters: room for 2 more 4-byte elements keeps the
            // first 8 characters.
            if (this.mMaximumLength > 0 && (ElementCount + text.Length / ElementLength) > this.mMaximumLength)
            {
                text = text.Substring(0, (int)Math.Max((mMaximumLength - ElementCount) * ElementLength, 0));
            }
            // Characters become bytes through Encoding.Default, the system ANSI code page. The
            // element index is turned into a byte offset, and the byte count back into elements.
            mDataProvider.Insert(mSelectionStart * ElementLength, Encoding.Default.GetBytes(text));
            // The caret moves by whole elements of characters: 10 characters with 4-byte elements
            // move it 2 elements.
            CaretSetLocation(mSelectionStart + text.Length / ElementLength, false);
            SelectionClear();
            ScrollRowIntoView();
            CaretUpdate();
        }

        protected override void OnPaddingChanged(EventArgs e)
        {
            base.OnPaddingChanged(e);
            // Padding changes the internal client rectangle, so layout is recomputed.
            this.CalculateRegions();
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle borderRect = new Rectangle(this.ClientRectangle.Left, this.ClientRectangle.Top, this.ClientRectangle.Width - 1, this.ClientRectangle.Height - 1);
            Rectangle contentRect = this.ClientRectangle;
            // Fixed3D and FixedSingle draw the same border, visual-style when available and sunken
            // 3D otherwise; None draws none. The content rectangle is then inset by one pixel.
            switch (mBorderStyle)
            {
                case BorderStyle.Fixed3D:
                case BorderStyle.FixedSingle:
                    if (Application.RenderWithVisualStyles) ControlPaint.DrawVisualStyleBorder(e.Graphics, borderRect);
                    else ControlPaint.DrawBorder3D(e.Graphics, borderRect, Border3DStyle.Sunken);
                    contentRect = new Rectangle(this.ClientRectangle.Left + 1,
                                                this.ClientRectangle.Top + 1,
                                                this.ClientRectangle.Width - 2,
                                                this.ClientRectangle.Height - 2);
                    break;
            }

            // Read-only paints the content with the system control color; the Paint methods skip
            // their own background fills in this state.
            if (mReadOnly)
            {
                using (Brush readOnlyBrush = new SolidBrush(SystemColors.Control))
                {
                    e.Graphics.FillRectangle(readOnlyBrush, contentRect);
                }
            }
            // Without a provider only the border and background are drawn.
            if (mDataProvider == null) return;
            // Everything outside the internal client rectangle is removed from the clip, so cells
            // cannot paint over padding or the scroll bar strip.
            using (Region clipRegion = new Region(this.ClientRectangle))
            {
                clipRegion.Exclude(mInternalClientRectangle);
                e.Graphics.ExcludeClip(clipRegion);
            }
            // Refreshes mLastVisibleElement, which PaintReflection uses to limit its range.
            UpdateVisibleBytes();

            if (mRowHeaderVisible) PaintRowHeader(e.Graphics, mFirstVisibleElement);
            if (mColHeaderVisible) PaintColumnHeader(e.Graphics);
            PaintHex(e.Graphics, mFirstVisibleElement);
            if (mTextViewVisible)
            {
                PaintText(e.Graphics, mFirstVisibleElement);
                // The mirror highlight is drawn last so it lies over the cells of the other view.
                if (mMirrorSelectionVisible) PaintReflection(e.Graphics);
            }
        }

        [SecurityPermissionAttribute(SecurityAction.LinkDemand, UnmanagedCode = true)]
        [SecurityPermissionAttribute(SecurityAction.InheritanceDemand, UnmanagedCode = true)]
        public override bool PreProcessMessage(ref Message msg)
        {
            // Key-down and character messages are handled here before normal dispatch; returning
            // true marks a message as processed so it is not dispatched further.
            switch (msg.Msg)
            {
                case NativeMethods.WM_KEYDOWN: return PreprocessWMKeyDown(ref msg);
                case NativeMethods.WM_CHAR: return PreProcessWmChar(ref msg);
            }
            return base.PreProcessMessage(ref msg);
        }

        private bool PreProcessWmChar(ref Message message)
        {
            // Read-only swallows every typed character.
            if (mReadOnly) return true;

            // With Control alone held, characters produced by shortcuts such as Ctrl+C go to the
            // base class instead of being typed; other modifier combinations continue.
            if (Control.ModifierKeys == Keys.Control) return BasePreProcessMessage(ref message);
            // No active view: the character is swallowed.
            if (mEditRegion == EditRegion.None) return true;

            bool supportsWrite = mDataProvider.SupportsWrite;
            bool supportsInsert = mDataProvider.SupportsInsert;
            bool supportsDelete = mDataProvider.SupportsDelete;

            long newIndex = mCaretLocation.Index;
            int newSubIndex = mCaretLocation.SubIndex;
            int elementLength = (mEditRegion == EditRegion.Hex ? ElementHexLength : ElementLength);

            // A caret after the last digit is moved to digit 0 of the next element before typing.
            if (newSubIndex >= elementLength)
            {
                newIndex++;
                newSubIndex = 0;
                mCaretLocation = new CursorLocation(newIndex);
            }

            long selLength = SelectionLength;
            // With a selection, typing starts at its first element.
            if (selLength > 0) newIndex = mSelectionStart;

            // Overwriting inside the data needs write support and appending at the end needs
            // insert support; otherwise the character goes to the base class unconsumed.
            if ((!supportsWrite && newIndex != ElementCount) || (!supportsInsert && newIndex == ElementCount))
            {
                return BasePreProcessMessage(ref message);
            }

            bool insertData = (supportsInsert && mInsertModeActive);
            // Typing over a selection deletes it and then always inserts, whatever the insert
            // mode.
            if (supportsDelete && supportsInsert && selLength > 0)
            {
                ElementsDelete(newIndex, selLength);
                insertData = true;
                newSubIndex = 0;
                CaretSetLocation(newIndex, newSubIndex, false);
                SelectionClear();
            }

            // WM_CHAR carries the character code in WParam.
            char charPressed = (char)message.WParam.ToInt32();
            if (mEditRegion == EditRegion.Text)
            {
                // At the end position a text character always inserts; when inserting with
                // MaximumLength reached, it is swallowed.
                if (newIndex == ElementCount) insertData = true;
                if (!insertData || mMaximumLength <= 0 || ElementCount < mMaximumLength)
                {
                    // The element's bytes are read, the byte at the caret's sub-index is replaced
                    // with the converted character, and the block is written back or, when
                    // inserting, inserted as a new element before newIndex; with 1-byte elements
                    // that inserts just the typed byte.
                    byte[] data = ElementGetData(newIndex);
                    byte newByte = ByteCharConverter.ToByte(charPressed);
                    data[newSubIndex] = newByte;
                    ElementSetData(newIndex, data, insertData);
                }
                else
                {
                    return true;
                }
            }
            else
            {
                // Only hex digits are typed in the hex view; other characters go to the base
                // class.
                if (!Uri.IsHexDigit(charPressed)) return BasePreProcessMessage(ref message);

                ulong valueToUpdate = (newIndex < ElementCount ? ElementGetValue(newIndex) : 0);

                // At the end position a zero element is appended first, unless MaximumLength is
                // reached, and its digit is set below.
                if (newIndex == ElementCount)
                {
                    if (mMaximumLength > 0 && ElementCount >= mMaximumLength) return true;
                    ElementSetValue(newIndex, valueToUpdate, true);
                }
                else
                {
                    // Inserting one digit inside the data: a copy of the element is inserted, then
                    // elementLength - 1 single-digit deletes at the caret close the gap, so later
                    // digits shift right by one with a 0 appended. With bytes 12 34 and caret (0,
                    // 0), typing A gives A1 23 40.
                    if (insertData)
                    {
                        ElementSetValue(newIndex, valueToUpdate, true);
                        for (int i = 1; i < elementLength; i++)
                        {
                            EditDelete(false);
                        }
                        // If the insert pushed the count past MaximumLength, one more digit is
                        // deleted and the typed character is not written.
                        if (mMaximumLength > 0 && ElementCount > mMaximumLength)
                        {
                            EditDelete(false);
                            return true;
                        }
                        valueToUpdate = ElementGetValue(newIndex);
                    }
                }

                // The digit at the caret is replaced in the zero-padded text and parsed back:
                // 2-byte value 0x00AB, sub-index 1 and key F give "0FAB", 0x0FAB.
                char[] valueChars = ElementToString(valueToUpdate).ToCharArray();
                valueChars[newSubIndex] = charPressed;
                valueToUpdate = ulong.Parse(new string(valueChars), System.Globalization.NumberStyles.AllowHexSpecifier, Thread.CurrentThread.CurrentCulture);
                ElementSetValue(newIndex, valueToUpdate, false);
            }

            // Each accepted character advances the caret one digit or one byte.
            CaretMoveRight(false);
            this.Invalidate();
            return true;
        }

        public bool PreprocessWMKeyDown(ref Message message)
        {
            // The virtual key code from WParam is combined with the modifiers held now to form the
            // lookup key.
            var keyData = (Keys)message.WParam.ToInt32() | Control.ModifierKeys;
            if (KeyDownHandlers.ContainsKey(keyData))
            {
                var handled = KeyDownHandlers[keyData]();
                if (!handled)
                {
                    // A handler that declines, such as Tab with the text view hidden, leaves the
                    // message to the base class.
                    handled = base.PreProcessMessage(ref message);
                }
                return handled;
            }
            // Any other key first brings the caret row back into view.
            ScrollRowIntoView();
            return base.PreProcessMessage(ref message);
        }

        private bool BasePreProcessMessage(ref Message message)
        {
            // Gives PreProcessWmChar one call for falling back to Control's own message handling.
            return base.PreProcessMessage(ref message);
        }

        private bool IsElementSelected(long elementIndex)
        {
            // Half-open range: the end index itself is not selected.
            return (SelectionLength != 0 &&
                     elementIndex >= mSelectionStart &&
                     elementIndex < mSelectionEnd);
        }

        private long GetLastDisplayElementIndex()
        {
            // Index bound for painting: the larger of ElementCount and MaximumLength, capped at
            // the number of visible cells, minus one. With 20 elements, no maximum and 64 visible
            // cells it is 19.
            return Math.Min(Math.Max(ElementCount, mMaximumLength), mMaxBytesVisible) - 1;
        }

        private void PaintString(Graphics g, string s, Brush brush, PointF location)
        {
            float xOffset = 0;
            // Each character is drawn separately at a fixed cell width so columns line up whatever
            // the font's own advance: "0A" draws '0' at x and 'A' one cell further.
            for (int count = 0; count < s.Length; count++)
            {
                g.DrawString(s.Substring(count, 1), this.Font, brush, location.X + (xOffset * mFixedPitchCharSize.Width), location.Y, mStringFormat);
                xOffset += 1;
            }
        }

        private void PaintColumnHeader(Graphics graphics)
        {
            if (!mReadOnly && mBackColorColHeader != Color.Empty)
            {
                using (Brush backBrush = new SolidBrush(mBackColorColHeader))
                {
                    graphics.FillRectangle(backBrush, mColHeaderRectangle);
                }
            }
            // The foreground falls back to GetDefaultForeColor when ForeColorColHeader is Empty.
            using (Brush foreBrush = new SolidBrush(mForeColorColHeader != Color.Empty ? mForeColorColHeader : GetDefaultForeColor()))
            {
                for (int hexCount = 0; hexCount < mColumnCount; hexCount++)
                {
                    string colText = string.Empty;
                    // Column numbers start at 0; hexadecimal uses the current casing padded with
                    // zeros, decimal is padded with spaces, both to ColHeaderWidth.
                    if (mColHeaderRadix == ColHeaderRadix.Hexadecimal)
                    {
                        colText = hexCount.ToString(mHexStringFormat, Thread.CurrentThread.CurrentCulture);
                        colText = colText.PadLeft(mColHeaderWidth, '0');
                    }
                    else
                    {
                        colText = hexCount.ToString(Thread.CurrentThread.CurrentCulture);
                        colText = colText.PadLeft(mColHeaderWidth, ' ');
                    }
                    PointF colPoint = ToScreenXYHex(new Point(hexCount, 0));
                    // The number is shifted right by half the digit count less one cell: 4-byte
                    // elements (8 digits) move it 3 cells, bytes not at all.
                    colPoint.X += (((ElementHexLength / 2) - 1) * mFixedPitchCharSize.Width);
                    PaintString(graphics, colText, foreBrush, new PointF(colPoint.X, mColHeaderRectangle.Y));
                }
            }
        }

        private void PaintRowHeader(Graphics graphics, long firstDisplayElementIndex)
        {
            if (!mReadOnly && mBackColorRowHeader != Color.Empty)
            {
                using (Brush backBrush = new SolidBrush(mBackColorRowHeader))
                {
                    graphics.FillRectangle(backBrush, mRowHeaderRectangle);
                }
            }
            long lastDisplayElementIndex = GetLastDisplayElementIndex();
            using (Brush foreBrush = new SolidBrush(mForeColorRowHeader != Color.Empty ? mForeColorRowHeader : GetDefaultForeColor()))
            {
                // 16 shifted left by 4 bits per extra digit is 16 to the power RowHeaderWidth:
                // width 4 gives 0x10000. If the shift leaves 0, the modulo below is skipped.
                ulong maxAddressFactor = (ulong)16 << ((mRowHeaderWidth - 1) * 4);
                // The number of painted rows comes from the grid row just after the last painted
                // cell, plus one.
                Point lastRowPoint = ToGridXY((lastDisplayElementIndex - firstDisplayElementIndex) + 1);
                int lastRow = lastRowPoint.Y;
                lastRow++;
                for (int hexCount = 0; hexCount < lastRow; hexCount++)
                {
                    // Addresses count elements from the first visible one plus AddressOffset:
                    // offset 0x100, first visible 32, 16 columns and row 1 give 0x130, drawn as
                    // "0130: ".
                    ulong newAddress = mAddressOffset + (ulong)(mColumnCount * hexCount) + (ulong)firstDisplayElementIndex;
                    // The modulo keeps the address within the header width: 0x12345 with width 4
                    // shows 2345.
                    if (maxAddressFactor != 0) newAddress = newAddress % maxAddressFactor;
                    string rowText = newAddress.ToString(mHexStringFormat, Thread.CurrentThread.CurrentCulture);
                    rowText = rowText.PadLeft(mRowHeaderWidth, '0');
                    rowText = rowText + mRowHeaderSuffix;
                    PointF rowPoint = ToScreenXYHex(new Point(0, hexCount));
                    PaintString(graphics, rowText, foreBrush, new PointF(this.mRowHeaderRectangle.X, rowPoint.Y));
                }
            }
        }

        private void PaintHex(Graphics graphics, long firstDisplayElementIndex)
        {
            if (!mReadOnly && mBackColorHexView != Color.Empty)
            {
                using (Brush backBrush = new SolidBrush(mBackColorHexView))
                {
                    graphics.FillRectangle(backBrush, mHexViewRectangle);
                }
            }
            // Brushes are created once per paint and disposed after the loop.
            Brush foreBrush = new SolidBrush(GetDefaultForeColor());
            Brush foreBrushSelection = new SolidBrush(mForeColorSelection);
            Brush backBrushSelection = new SolidBrush(mBackColorSelection);

            {
                long lastDisplayElementIndex = GetLastDisplayElementIndex();
                for (long index = firstDisplayElementIndex; index <= firstDisplayElementIndex + lastDisplayElementIndex; index++)
                {
                    Point gridPoint = ToGridXY(index - firstDisplayElementIndex);
                    PointF viewPoint = ToScreenXYHex(gridPoint);
                    string hexText = string.Empty;
                    // Data cells show their value; cells past the data but below MinimumLength
                    // show PromptChar; others stay blank.
                    if (index < ElementCount)
                    {
                        ulong byteValue = ElementGetValue(index);
                        hexText = ElementToString(byteValue);
                    }
                    else if (mMinimumLength > 0 && index < mMinimumLength)
                    {
                        hexText = new String(mPromptChar, ElementHexLength);
                    }
                    // The selection is highlighted only in the view that owns the caret; the other
                    // view gets the mirror highlight.
                    if (IsElementSelected(index) && mEditRegion == EditRegion.Hex)
                    {
                        var width = mFixedPitchCharSize.Width * ElementHexLength;
                        graphics.FillRectangle(backBrushSelection, viewPoint.X, viewPoint.Y, width, mFixedPitchCharSize.Height);
                        PaintString(graphics, hexText, foreBrushSelection, viewPoint);
                    }
                    else
                    {
                        PaintString(graphics, hexText, foreBrush, viewPoint);
                    }

                    // A separator follows each cell except the last column of a row and the cell
                    // at lastDisplayElementIndex.
                    if (!String.IsNullOrEmpty(mElementSeparator))
                        if (gridPoint.X + 1 != mColumnCount && index != lastDisplayElementIndex)
                        {
                            viewPoint.X += ElementHexLength * mFixedPitchCharSize.Width;
                            PaintString(graphics, mElementSeparator, foreBrush, viewPoint);
                        }
                }
            }
            foreBrush.Dispose();
            foreBrushSelection.Dispose();
            backBrushSelection.Dispose();
        }

        private void PaintText(Graphics graphics, long firstDisplayElementIndex)
        {
            if (!mReadOnly && mBackColorTextView != Color.Empty)
            {
                using (Brush backBrush = new SolidBrush(mBackColorTextView))
                {
                    graphics.FillRectangle(backBrush, mTextViewRectangle);
                }
            }
            Brush foreBrush = new SolidBrush(GetDefaultForeColor());
            Brush foreBrushSelection = new SolidBrush(mForeColorSelection);
            Brush backBrushSelection = new SolidBrush(mBackColorSelection);

            {
                long lastDisplayElementIndex = GetLastDisplayElementIndex();
                for (long index = firstDisplayElementIndex; index <= firstDisplayElementIndex + lastDisplayElementIndex; index++)
                {
                    Point gridPoint = ToGridXY(index - firstDisplayElementIndex);
                    PointF viewPoint = ToScreenXYText(gridPoint);
                    string encodedText = string.Empty;
                    if (index < ElementCount)
                    {
                        byte[] rawBytes = ElementGetData(index);
                        for (int byteCount = 0; byteCount < ElementLength; byteCount++)
                        {
                            // Each byte, in host order from ElementGetData, is turned into a
                            // character by ByteCharConverter.
                            encodedText += ByteCharConverter.ToChar(rawBytes[byteCount]).ToString();
                        }
                    }
                    else if (mMinimumLength > 0 && index < mMinimumLength)
                    {
                        encodedText = new String(mPromptChar, ElementLength);
                    }

                    if (IsElementSelected(index) && mEditRegion == EditRegion.Text)
                    {
                        var width = mFixedPitchCharSize.Width * ElementLength;
                        graphics.FillRectangle(backBrushSelection, viewPoint.X, viewPoint.Y, width, mFixedPitchCharSize.Height);
                        PaintString(graphics, encodedText, foreBrushSelection, viewPoint);
                    }
                    else
                    {
                        PaintString(graphics, encodedText, foreBrush, viewPoint);
                    }

                    // The prefix is drawn left of the first column of each row, in the space
                    // ToScreenXYText leaves for it.
                    if (mTextPrefix.Length > 0 && gridPoint.X == 0)
                    {
                        viewPoint.X -= (mTextPrefix.Length * mFixedPitchCharSize.Width);
                        PaintString(graphics, mTextPrefix, foreBrush, viewPoint);
                    }

                    if (mTextSuffix.Length > 0)
                    {
                        // The suffix follows the last column, or, under MaximumLength, the last
                        // allowed element when that ends a row early.
                        if (gridPoint.X == mColumnCount - 1)
                        {
                            viewPoint.X += (mFixedPitchCharSize.Width * ElementLength);
                            PaintString(graphics, mTextSuffix, foreBrush, viewPoint);
                        }
                        else if (mMaximumLength > 0 && index == mMaximumLength - 1)
                        {
                            viewPoint.X += (mFixedPitchCharSize.Width * ElementLength); // go to last col
                            viewPoint.X += (mFixedPitchCharSize.Width); // go one further
                            PaintString(graphics, mTextSuffix, foreBrush, viewPoint);
                        }
                    }
                }
            }
            foreBrush.Dispose();
            foreBrushSelection.Dispose();
            backBrushSelection.Dispose();
        }

        private void PaintReflection(Graphics graphics)
        {
            // The mirror is shown only while focused and enabled with a selection; it marks the
            // same elements in the other view, using that view's cell width.
            if (mEditRegion != EditRegion.None && this.Focused && SelectionLength > 0 && Enabled)
            {
                if (mEditRegion == EditRegion.Hex)
                {
                    PaintReflection(graphics, ToScreenXYText, ElementLength);
                }
                else
                {
                    PaintReflection(graphics, ToScreenXYHex, ElementHexLength);
                }
            }
        }

        private delegate PointF ToScreenXY(long elementIndex);
        private void PaintReflection(Graphics graphics, ToScreenXY getViewPointF, int widthFactor)
        {
            // Limits the range to the visible elements; the indices are cast to int.
            int startIndex = (int)Math.Max(mSelectionStart, mFirstVisibleElement);
            int endIndex = (int)Math.Min(mSelectionEnd, mLastVisibleElement + this.mColumnCount + 1);

            // An empty range is widened by one cell, and by two when the selection starts at or
            // past the data end and there is data.
            if (startIndex == endIndex)
            {
                endIndex++;
                if (mSelectionStart >= ElementCount && ElementCount > 0) endIndex++;
            }

            for (int i = startIndex; i < endIndex; i++)
            {
                PointF viewPoint = getViewPointF(i - mFirstVisibleElement);
                Rectangle viewSelection = new Rectangle(0, 0,
                                                        (widthFactor * this.mFixedPitchCharSize.Width),
                                                        this.mFixedPitchCharSize.Height);
                // Each cell gets a bitmap filled with BackColorMirrorSelection and drawn with
                // DrawImage, so the translucent color blends with the characters beneath.
                using (Bitmap bmpReflectionSecond = new Bitmap(viewSelection.Width, viewSelection.Height))
                {
                    using (Graphics gr = Graphics.FromImage(bmpReflectionSecond))
                    {
                        using (SolidBrush brush = new SolidBrush(mBackColorMirrorSelection))
                        {
                            gr.FillRectangle(brush, viewSelection);
                        }
                    }

                    graphics.CompositingQuality = CompositingQuality.GammaCorrected;
                    graphics.DrawImage(bmpReflectionSecond, viewPoint);
                }
            }
        }

        private Color GetDefaultForeColor()
        {
            // A disabled control paints its text gray regardless of ForeColor.
            if (!Enabled) return Color.Gray;
            return this.ForeColor;
        }

        private void UpdateVisibleBytes()
        {
            // With no provider or no elements the previous value stays.
            if (mDataProvider == null || ElementCount == 0) return;
            // The last element index that can be on screen, capped at the last element.
            mLastVisibleElement = Math.Min(ElementCount - 1, mFirstVisibleElement + mMaxBytesVisible);
        }

        private Point ToGridXY(long elementIndex)
        {
            // Math.Floor keeps negative indices on negative rows: with 16 columns, -1 gives row -1
            // and column 15, and 35 gives row 2 and column 3.
            int rowIndex = (int)Math.Floor((double)elementIndex / mColumnCount);
            // X is the index minus the elements in rows before it, written as index + columns -
            // columns * (row + 1).
            return new Point((int)elementIndex + mColumnCount - (mColumnCount * (rowIndex + 1)), rowIndex);
        }

        private Point FromScreenXYRegion(Point screenXY, Rectangle regionRectangle)
        {
            // Converts a pixel position to a character cell relative to the region's origin; the
            // cast truncates toward zero.
            int locX = (int)((float)(screenXY.X - regionRectangle.X) / mFixedPitchCharSize.Width);
            int locY = (int)((float)(screenXY.Y - regionRectangle.Y) / mFixedPitchCharSize.Height);
            return new Point(locX, locY);
        }

        private PointF ToScreenXYHex(long elementIndex)
        {
            var gridPoint = ToGridXY(elementIndex);
            return ToScreenXYHex(gridPoint);
        }

        private PointF ToScreenXYHex(Point gridXY)
        {
            // Each column steps one element's digits plus the separator: bytes with " " put column
            // 3 at 9 characters.
            int stepWidth = gridXY.X * (ElementHexLength + mElementSeparator.Length);
            float viewX = mHexViewRectangle.X + stepWidth * mFixedPitchCharSize.Width;
            // Equals the row times the character height below the view's top.
            float viewY = mHexViewRectangle.Y + ((gridXY.Y + 1) * mFixedPitchCharSize.Height) - mFixedPitchCharSize.Height;
            return new PointF(viewX, viewY);
        }

        private CursorLocation FromScreenXYHex(Point screenXY)
        {
            Point relativePoint = FromScreenXYRegion(screenXY, mHexViewRectangle);
            int positionX = relativePoint.X;
            int stepWidth = ElementHexLength + mElementSeparator.Length;
            // Inverse of ToScreenXYHex: with bytes and " ", character 7 is element 2, digit 1. A
            // click on a separator, such as character 5, goes to digit 0 of the next element; past
            // the data the end position is used.
            long newIndex = positionX / stepWidth;
            newIndex = newIndex + (relativePoint.Y * mColumnCount) + mFirstVisibleElement;
            int newSubIndex = positionX % stepWidth;

            if (newIndex >= ElementCount)
            {
                newIndex = ElementCount;
                newSubIndex = 0;
            }
            else
            {
                if (newSubIndex >= ElementHexLength)
                {
                    newIndex++;
                    newSubIndex = 0;
                }
            }
            return new CursorLocation(newIndex, newSubIndex);
        }

        private PointF ToScreenXYText(long elementIndex)
        {
            var gridPoint = ToGridXY(elementIndex);
            return ToScreenXYText(gridPoint);
        }

        private PointF ToScreenXYText(Point gridXY)
        {
            int stepWidth = gridXY.X * ElementLength;
            // The prefix width is skipped before the first cell, and each cell is ElementLength
            // characters wide.
            float viewX = mTextViewRectangle.X + (stepWidth + mTextPrefix.Length) * mFixedPitchCharSize.Width;
            float viewY = mTextViewRectangle.Y + (gridXY.Y * mFixedPitchCharSize.Height);
            return new PointF(viewX, viewY);
        }

        private CursorLocation FromScreenXYText(Point screenXY)
        {
            Point relativePoint = FromScreenXYRegion(screenXY, mTextViewRectangle);
            // Text clicks pick whole elements only: with prefix length 2 and bytes, character 5
            // maps to element 3 of the row. Indices past the data become the end position, and
            // CaretSetLocation clamps anything below the start.
            long newIndex = ((relativePoint.X - mTextPrefix.Length) / ElementLength);
            newIndex = newIndex + (relativePoint.Y * mColumnCount) + mFirstVisibleElement;
            if (newIndex > ElementCount) newIndex = ElementCount;
            return new CursorLocation(newIndex);
        }

        [Description("Occurs when the value of ColumnCount property has changed.")]
        public event EventHandler ColumnCountChanged;

        protected virtual void OnColumnCountChanged(EventArgs e)
        {
            if (ColumnCountChanged != null)
            {
                ColumnCountChanged(this, e);
            }
        }

        private void SetColumnCount(int value)
        {
            // Called only from CalculateRegions; the event fires only on a real change.
            if (this.mColumnCount == value) { return; }
            this.mColumnCount = value;
            this.OnColumnCountChanged(EventArgs.Empty);
        }

        [Description("Occurs when the value of RowCount property has changed.")]
        public event EventHandler RowCountChanged;

        protected virtual void OnRowCountChanged(EventArgs e)
        {
            if (RowCountChanged != null)
            {
                RowCountChanged(this, e);
            }
        }

        private void SetRowCount(int value)
        {
            // Called only from CalculateRegions; the event fires only on a real change.
            if (this.mRowCount == value) { return; }
            this.mRowCount = value;
            this.OnRowCountChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Client area minus padding and, when the scroll bar is not Never, its width;
        /// OnSizeChanged places the scroll bar at its right edge.
        /// </summary>
        private Rectangle mInternalClientRectangle;
        private Rectangle mRowHeaderRectangle;
        private Rectangle mColHeaderRectangle;
        private Rectangle mHexViewRectangle;
        private Rectangle mTextViewRectangle;

        private int mRowCount;
        private int mColumnCount;
        /// <summary>
        /// 1-based caret row and column, 0 with no provider; updated by CheckCurrentRowChanged and
        /// CheckCurrentColumnChanged.
        /// </summary>
        private long mCurrentRow;
        private int mCurrentColumn;

        private readonly VScrollBar mVScrollBar;
        /// <summary>
        /// Index of the first element drawn, set only by SetFirstVisibleRow from a row number.
        /// </summary>
        private long mFirstVisibleElement;
        /// <summary>
        /// Set by UpdateVisibleBytes; PaintReflection limits its range with it.
        /// </summary>
        private long mLastVisibleElement;

        /// <summary>
        /// The fixed end of the selection while extending; SelectionClear moves it to the cursor.
        /// </summary>
        long mSelectionAnchor = 0;
        /// <summary>
        /// Visible rows times columns, counted in elements.
        /// </summary>
        private int mMaxBytesVisible;
        /// <summary>
        /// While true, CalculateRegions does nothing; set by the constructor and BeginInit, cleared
        /// only by EndInit.
        /// </summary>
        private bool mInitialising;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Focusing first makes OnGotFocus create the caret before the MouseDown handlers
            // position it.
            if (!this.Focused) this.Focus();
            base.OnMouseDown(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // One wheel notch is a delta of 120; with 3 lines per notch, a delta of +120 gives -3,
            // scrolling up three rows.
            int scrollLines = -(e.Delta * SystemInformation.MouseWheelScrollLines / 120);
            ScrollLines(scrollLines);
            base.OnMouseWheel(e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            MessageHandler.DebugEntry();
            base.OnSizeChanged(e);
            // Layout first, then the scroll bar is placed right of the internal rectangle at full
            // height.
            this.CalculateRegions();
            if (this.VScrollBarVisibility != ScrollBarVisibility.Never)
            {
                mVScrollBar.Left = this.mInternalClientRectangle.Left + this.mInternalClientRectangle.Width;
                mVScrollBar.Top = this.mInternalClientRectangle.Y;
                mVScrollBar.Height = this.mInternalClientRectangle.Height;
            }
            UpdateVScroll();
            // Re-applying the row recomputes mFirstVisibleElement for a column count that may have
            // changed.
            SetFirstVisibleRow(mVScrollBar.Value);
            CaretUpdate();
            MessageHandler.DebugExit();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // The caret exists only while the control has focus.
            CaretCreate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            CaretDestroy();
        }

        void mDataProvider_Changed(object sender, EventArgs e)
        {
            this.UpdateVScroll();
            // TextChanged is raised even though Text stays empty; no repaint is requested here.
            this.OnTextChanged(EventArgs.Empty);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // HextextBox
            // 
            this.MinimumSize = new Size(120, 60);
            this.Name = "HextextBox";
            this.Size = new Size(120, 60);
            this.ResumeLayout(false);
        }

        public HextextBox()
        {
            mInitialising = true;                                 // prevent positioning of elements
            mInsertModeActive = false;
            mBuiltInContextMenu = new BuiltInContextMenu(this);
            this.BackColor = Color.White;
            this.Font = new Font("Courier New", 9, FontStyle.Regular, GraphicsUnit.Point, 0);
            // The string format is created after Font is set; that works because CalculateRegions,
            // which uses it, returns early while mInitialising is set.
            this.mStringFormat = new StringFormat(StringFormat.GenericTypographic);
            mStringFormat.FormatFlags = mStringFormat.FormatFlags | StringFormatFlags.MeasureTrailingSpaces;
            // No view has the caret until a provider is assigned.
            this.EditRegion = EditRegion.None;
            // User painting with double buffering, all painting in WM_PAINT, and a repaint on
            // every resize.
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            mVScrollBar = new VScrollBar();
            // Assigned after mVScrollBar exists, since the setter passes it to Controls.
            this.VScrollBarVisibility = ScrollBarVisibility.Automatic;
            mVScrollBar.ValueChanged += mVScrollBar_ValueChanged;
            KeyUp += HextextBox_KeyUp;
            MouseDown += HextextBox_MouseDown;
            MouseMove += HextextBox_MouseMove;
            MouseUp += HextextBox_MouseUp;
        }

        public void BeginInit()
        {
            MessageHandler.DebugEntry();
            // Designer-generated code calls BeginInit and EndInit around property sets, so the
            // layout runs once at EndInit.
            mInitialising = true;
            MessageHandler.DebugExit();
        }

        public void EndInit()
        {
            MessageHandler.DebugEntry();
            mInitialising = false;
            // EndInit is the only place that clears the flag, so a control never given EndInit
            // keeps skipping layout.
            CalculateRegions();
            MessageHandler.DebugExit();
        }
    }

}
