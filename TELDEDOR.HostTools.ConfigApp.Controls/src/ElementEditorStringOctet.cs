/*
 * Edits an element that is a string of octets in a hex view, with the bytes held in a
 * DynamicByteProvider shared with the box. SetValue copies a byte array from mValue into the
 * provider, and the provider's Changed event copies edits back into mValue and raises
 * OnValueChanged. Lengths come either from metadata, applied to the box in ActivateEditor, or from
 * a constructor, which sets mIgnoreMetadataLengths so metadata does not override them.
 * ResizeControls fits the box to the space of a distant parent and picks a line length that fits,
 * while ValidateValue collects all length and type problems.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using TELDEDOR.Hyd.ConfigurationTools;
using TELDEDOR.HostTools.Common.Controls;
using TELDEDOR.HostTools.Common.EngineFrameworkClr;

namespace TELDEDOR.HostTools.ConfigApp.Controls
{
    public class ElementEditorStringOctet : ElementEditorString
    {
        #region Public types
        /// <summary>
        /// Flags may be combined: for example, RowHeader | Text shows the row header and the text
        /// view and hides the column header.
        /// </summary>
        [FlagsAttribute]
        public enum View : int
        {
            None = 0x00,
            RowHeader = 0x01,
            ColHeader = 0x02,
            Text = 0x04,
        }
        #endregion Public types
        #region Private fields
        /// <summary>
        /// Kept alongside the box so that the getter returns what was set, not what the box
        /// reports.
        /// </summary>
        private string mSeparator = null;
        private View mViews;
        private IContainer components;
        private HextextBox hextextBox1;
        #endregion Private fields
        #region Private properties

        internal string Separator
        {
            get { return mSeparator; }
            set { mSeparator = value; hextextBox1.ElementSeparator = value; }
        }

        /// <summary>
        /// Each flag switches one part of the box on or off; None hides all three.
        /// </summary>
        internal View Views
        {
            get
            {
                return mViews;
            }

            set
            {
                mViews = value;
                hextextBox1.RowHeaderVisible = ((mViews & View.RowHeader) != 0);
                hextextBox1.ColHeaderVisible = ((mViews & View.ColHeader) != 0);
                hextextBox1.TextViewVisible = ((mViews & View.Text) != 0);
            }
        }
        #endregion Private properties
        #region Protected properties
        /// <summary>
        /// Set-only: a maximum length of zero forces the box to read-only whatever value is given.
        /// </summary>
        protected internal override bool ReadOnly
        {
            set
            {
                hextextBox1.ReadOnly = (value || MaximumLength == 0);
            }
        }

#pragma warning disable 436
        public override Control EditControl
        {
            get { return hextextBox1; }
        }

        protected override Size EditControlInternalSize
        {
            get
            {
                return Size.Empty;
            }
        }
#pragma warning restore 436

        /// <summary>
        /// Lengths 4 and 4 give "Value must be exactly 4 octets", while 0 and 16 give "Value must
        /// be between 0 and 16 octets". The numbers are the metadata lengths, even when a
        /// constructor gave the box other limits.
        /// </summary>
        public override string AdditionalInformation
        {
            get
            {
                string length;
                if (MinimumLength == MaximumLength)
                {
                    length =
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "exactly {0}",
                            MinimumLength);
                }
                else
                {
                    length =
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "between {0} and {1}",
                            MinimumLength,
                            MaximumLength);
                }
                return
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "Value must be {0} octets",
                        length);
            }
        }
        #endregion Protected properties
        #region Protected methods

        /// <summary>
        /// Returns true only for a byte array. Null clears the box to no bytes but returns false,
        /// and any other type leaves the current bytes in place and returns false.
        /// </summary>
        protected internal override bool SetValue()
        {
            MessageHandler.DebugEntry();
            bool result = false;
            // The handler is detached while the data is replaced, so loading a value does not come
            // back through mDataProvider_Changed as an edit and raise OnValueChanged.
            mDataProvider.Changed -= mDataProvider_Changed;
            if (mValue == null)
            {
                mDataProvider.Data = new System.Collections.Generic.List<byte>(new byte[] { });
            }
            else
            {
                if (mValue.GetType() == typeof(byte[]))
                {
                    byte[] msgData = (byte[])mValue;
                    // A new list is built from the array, so the array held in mValue is not the
                    // list the provider works on.
                    mDataProvider.Data = new System.Collections.Generic.List<byte>(msgData);
                    result = true;
                }
            }
            mDataProvider.Changed += mDataProvider_Changed;
            MessageHandler.DebugExit(result);
            return result;
        }

        /// <summary>
        /// Applies the metadata lengths to the box only when no constructor supplied them, then
        /// starts passing edits back through the Changed handler.
        /// </summary>
        protected internal override bool ActivateEditor()
        {
            MessageHandler.DebugEntry();

            if (!mIgnoreMetadataLengths)
            {
                hextextBox1.MinimumLength = MinimumLength;
                hextextBox1.MaximumLength = MaximumLength;
            }
            mDataProvider.Changed += mDataProvider_Changed;

            MessageHandler.DebugExit(true);
            return true;
        }

        /// <summary>
        /// The line length decides only the box width; its height stays at the available height
        /// found below.
        /// </summary>
        protected override Size ResizeControls()
        {
            MessageHandler.DebugEntry();

            if (hextextBox1 != null)
            {
                if (Parent != null)
                {
                    Size preferredSize = Parent.ClientRectangle.Size;
                    // When four parent levels exist, the outermost one's client area is used
                    // instead, less a fixed 23 of height, but never lower than the box's minimum
                    // height.
                    if (Parent.Parent != null && Parent.Parent.Parent != null && Parent.Parent.Parent.Parent != null)
                    {
                        preferredSize = Parent.Parent.Parent.Parent.ClientRectangle.Size;
                        preferredSize.Height -= 23;
                        if (preferredSize.Height < hextextBox1.MinimumSize.Height)
                        {
                            preferredSize.Height = hextextBox1.MinimumSize.Height;
                        }
                    }

                    hextextBox1.Size = preferredSize;

                    Size requiredSize = preferredSize;

                    // Halve the bytes per line from ThirtyTwo down to Eight and keep the first count
                    // whose suggested width fits. If none fits, the box is left at Eight and wider
                    // than the space.
                    for (int bytesPerLine = (int)BytesPerLine.ThirtyTwo; bytesPerLine >= (int)BytesPerLine.Eight; bytesPerLine /= 2)
                    {
                        hextextBox1.ElementsDisplayedPerLine = (BytesPerLine)bytesPerLine;
                        requiredSize.Width = hextextBox1.SuggestedSize.Width;
                        if (requiredSize.Width <= preferredSize.Width)
                        {
                            break;
                        }
                    }
                    // The box keeps the chosen height and takes the width of the last line length
                    // tried.
                    hextextBox1.Size = requiredSize;
                }
            }

            var retVal = base.ResizeControls();
            MessageHandler.DebugExit(retVal);
            return retVal;
        }

        /// <summary>
        /// Follows the same pattern as the integer editor: each error adds one line ending in a
        /// carriage return. Missing metadata, a missing value or a value that is not a byte array
        /// each stop further checks, and true means nothing was appended.
        /// </summary>
        protected internal override bool ValidateValue()
        {
            MessageHandler.DebugEntry();
            ValidationErrors = string.Empty;
            if (Metadata == null)
            {
                MessageHandler.DebugEnhancedFormat("Validation error: {0}", "Metadata contains no string octet definition");
                ValidationErrors += "Metadata contains no string octet definition\r";
            }
            else if (mValue == null)
            {
                MessageHandler.DebugEnhancedFormat("Validation error: {0}", "No value is currently defined");
                ValidationErrors += "No value is currently defined\r";
            }
            else if (mValue.GetType() != typeof(byte[]))
            {
                string SpecificError = "Invalid Octet string type";
                MessageHandler.DebugEnhancedFormat("Validation error: {0}", SpecificError);
                ValidationErrors += SpecificError + "\r";
            }
            else
            {
                // These two checks look at the raw metadata, since ParseMetadata casts Min and Max
                // to uint without testing them.
                if (Metadata.Min < 0)
                {
                    string SpecificError = string.Format(
                        CultureInfo.InvariantCulture,
                        "Minimum length ({0}) < minimum permissible length for {1} ({2}).",
                        Metadata.Min,
                        Metadata.SimpleType,
                        0
                        );
                    MessageHandler.DebugEnhancedFormat("Validation error: {0}", SpecificError);
                    ValidationErrors += SpecificError + "\r";
                }

                if (Metadata.Max > uint.MaxValue)
                {
                    string SpecificError = string.Format(
                        CultureInfo.InvariantCulture,
                        "Maximum length ({0}) > maximum permissible length for {1} ({2}).",
                        Metadata.Max,
                        Metadata.SimpleType,
                        uint.MaxValue
                        );
                    MessageHandler.DebugEnhancedFormat("Validation error: {0}", SpecificError);
                    ValidationErrors += SpecificError + "\r";
                }

                // A zero maximum from metadata would allow no octets at all; this check is skipped
                // when a constructor set the lengths.
                if ((!mIgnoreMetadataLengths) && (MaximumLength == 0))
                {
                    MessageHandler.DebugEnhancedFormat("Validation error: {0}", "Maximum length = 0, can't change string.");
                    ValidationErrors += "Maximum length = 0, can't change string.\r";
                }

                byte[] val = (byte[])mValue;
                // The length limits come from metadata even when mIgnoreMetadataLengths is set.
                // For example, a 3-byte value with a minimum of 4 adds "Octet string is < minimum
                // length (4).", and these two failures go out through StatusErrorFormat rather
                // than DebugEnhancedFormat.
                if (val.Length < MinimumLength)
                {
                    string SpecificError = string.Format(
                        CultureInfo.InvariantCulture,
                        "Octet string is < minimum length ({0}).",
                        MinimumLength
                        );
                    MessageHandler.StatusErrorFormat("Validation error: {0}", SpecificError);
                    ValidationErrors += SpecificError + "\r";
                }

                if (val.Length > MaximumLength)
                {
                    string SpecificError = string.Format(
                        CultureInfo.InvariantCulture,
                        "Octet string is > maximum length ({0}).",
                        MaximumLength
                        );
                    MessageHandler.StatusErrorFormat("Validation error: {0}", SpecificError);
                    ValidationErrors += SpecificError + "\r";
                }
            }

            bool retVal = String.IsNullOrEmpty(ValidationErrors);
            MessageHandler.DebugExit(retVal);
            return retVal;
        }
        #endregion Protected methods
        #region Private methods
        /// <summary>
        /// Runs on each change to the provider once attached, storing the bytes as an array so that
        /// mValue keeps the byte[] type that SetValue and ValidateValue expect.
        /// </summary>
        private void mDataProvider_Changed(object sender, EventArgs e)
        {
            MessageHandler.DebugEntry();
            mValue = mDataProvider.Data.ToArray();
            OnValueChanged();
            MessageHandler.DebugExit();
        }
        #endregion Private methods
        #region Implementation
        /// <summary>
        /// Shared by all constructors. The box must first exist from InitializeComponent before the
        /// provider and view settings are applied, and EndInit is called on it after them. The box
        /// starts with the text view only and eight bytes per line.
        /// </summary>
        private void Init()
        {
            InitializeComponent();
            hextextBox1.DataProvider = mDataProvider;
            Views = View.Text;
            hextextBox1.Padding = new Padding(2);
            hextextBox1.ElementsDisplayedPerLine = BytesPerLine.Eight;
            hextextBox1.EndInit();
        }
        /// <summary>
        /// The field initializer runs before any constructor body, so the provider already exists,
        /// empty, when Init hands it to the box.
        /// </summary>
        readonly private IDataProvider mDataProvider = new DynamicByteProvider(new byte[] { });
        #endregion Implementation
        #region Construction
        public ElementEditorStringOctet()
        {
            MessageHandler.DebugEntry();
            Init();
            MessageHandler.DebugExit();
        }

        /// <summary>
        /// Fixes the maximum on the box and marks metadata lengths as ignored, so ActivateEditor
        /// leaves this limit in place; the box's minimum is not set here.
        /// </summary>
        public ElementEditorStringOctet(uint maximumLength)
        {
            MessageHandler.DebugEntry();
            Init();
            hextextBox1.MaximumLength = maximumLength;
            mIgnoreMetadataLengths = true;
            MessageHandler.DebugExit();
        }

        /// <summary>
        /// Works like the single-length constructor, but fixes both limits on the box.
        /// </summary>
        public ElementEditorStringOctet(uint minimumLength, uint maximumLength)
        {
            MessageHandler.DebugEntry();
            Init();
            hextextBox1.MinimumLength = minimumLength;
            hextextBox1.MaximumLength = maximumLength;
            mIgnoreMetadataLengths = true;
            MessageHandler.DebugExit();
        }
        #endregion Construction
        #region Component Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the hex box with a fixed-width font and a text view; Init then changes its
        /// view, padding and line settings.
        /// </summary>
        private void InitializeComponent()
        {
            this.hextextBox1 = new HextextBox();
            ((ISupportInitialize)(this.hextextBox1)).BeginInit();
            ((ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // hextextBox1
            // 
            this.hextextBox1.AddressOffset = 0UL;
            this.hextextBox1.BackColorColHeader = Color.Empty;
            this.hextextBox1.BackColorHexView = Color.Empty;
            this.hextextBox1.BackColorMirrorSelection = Color.FromArgb(100, 60, 188, 255);
            this.hextextBox1.BackColorRowHeader = Color.Empty;
            this.hextextBox1.BackColorTextView = SystemColors.MenuBar;
            this.hextextBox1.ColHeaderRadix = ColHeaderRadix.Decimal;
            this.hextextBox1.Font = new Font("Courier New", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.hextextBox1.ForeColorColHeader = Color.Empty;
            this.hextextBox1.ForeColorRowHeader = Color.Empty;
            this.hextextBox1.Location = new Point(3, 1);
            this.hextextBox1.Name = "hextextBox1";
            this.hextextBox1.PromptChar = '.';
            this.hextextBox1.Size = new Size(209, 137);
            this.hextextBox1.TabIndex = 7;
            this.hextextBox1.TextPrefix = " As Text--> ";
            this.hextextBox1.TextSuffix = " ";
            this.hextextBox1.TextViewVisible = true;
            // 
            // ElementEditorStringOctet
            // 
            this.Controls.Add(this.hextextBox1);
            this.Name = "ElementEditorStringOctet";
            this.Size = new Size(265, 159);
            ((ISupportInitialize)(this.hextextBox1)).EndInit();
            ((ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion Component Designer generated code
    }
}
