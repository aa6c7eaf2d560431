/*
 * Edits one integer element through a NumberUpDown spin box and checks it against its metadata.
 * ParseMetadata loads the allowed minimum and maximum into both the fields and the control.
 * Setting FieldWidth instead takes whatever range the control then reports, so whichever of the
 * two runs last decides the range held here. ActivateEditor hooks the control's ValueChanged
 * event, after which each user change is copied into mValue as a long and announced through
 * OnValueChanged, while SetValue pushes mValue the other way. ValidateValue collects every problem
 * into ValidationErrors rather than stopping at the first.
 */
using TELDEDOR.Hyd.ConfigurationTools;
using TELDEDOR.HostTools.Common.Controls;
using TELDEDOR.HostTools.Common.EngineFrameworkClr;

using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace TELDEDOR.HostTools.ConfigApp.Controls
{
    public class ElementEditorInt : ElementEditorBase
    {

        #region Constants
        /// <summary>
        /// Upper bound on the absolute FieldWidth, and also the bit count from which ValidateValue
        /// shifts the allowable limits.
        /// </summary>
        private const int BiggestFieldWidthAllowed = 64;
        #endregion Constants
        #region Private fields
        /// <summary>
        /// Hold the current range as longs. Both ParseMetadata and the FieldWidth setter refresh
        /// them, and ValidateValue checks the value against these rather than against the raw
        /// metadata.
        /// </summary>
        private long mMinimumValue;
        private long mMaximumValue;
        private IContainer components;
        internal NumberUpDown numberUpDown1;
        #endregion Private fields
        #region Public properties
        public long MinimumValue
        {
            get { return mMinimumValue; }
        }

        public long MaximumValue
        {
            get { return mMaximumValue; }
        }

        /// <summary>
        /// Changing the width changes the range, tooltip and size, so a property grid is told to
        /// refresh every property.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        public int FieldWidth
        {
            get
            {
                return numberUpDown1.FieldWidth;
            }
            set
            {
                // Math.Abs lets a negative width pass the limit check, so -64 and 64 are both
                // accepted while 65 or -65 throws; validation messages also print the width
                // through Math.Abs.
                if (Math.Abs(value) > BiggestFieldWidthAllowed)
                {
                    throw new InvalidOperationException();
                }
                numberUpDown1.FieldWidth = value;
                // The range is read back from the control after the width is applied rather than
                // computed here, so it replaces any range loaded earlier by ParseMetadata.
                mMinimumValue = (long)numberUpDown1.Minimum;
                mMaximumValue = (long)numberUpDown1.Maximum;
                // Tooltip and size are refreshed last because both depend on the new range and
                // width.
                SetToolTip();
                Size = ResizeControls();
            }
        }

        public override Control EditControl
        {
            get { return numberUpDown1; }
        }

        protected override Size EditControlInternalSize
        {
            get
            {
                return new Size(18, 2);
            }
        }

        public override string AdditionalInformation
        {
            get
            {
                // With a range of -128 and 127 the result reads "Valid range for value is -128 ..
                // 127"; invariant culture keeps the digits and minus signs the same in every
                // locale.
                string values =
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "{0} .. {1}",
                        mMinimumValue,
                        mMaximumValue);
                return
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "Valid range for value is {0}",
                        values);
            }
        }
        #endregion Public properties
        #region Private methods
        private void numberUpDown1_ValueChanged(object sender, EventArgs e)
        {
            MessageHandler.DebugEntry();

            // The control holds a decimal, cast to long here so that mValue carries a long after
            // each user edit.
            mValue = (long)numberUpDown1.Value;
            OnValueChanged();

            MessageHandler.DebugExit();
        }
        #endregion Private methods
        #region Protected methods
        #region Overridden predecessors
        /// <summary>
        /// Converts whatever mValue holds to a long with invariant culture, so a string such as
        /// "42" works as well as a number. It reports success only when the control still holds
        /// exactly that value after the assignment.
        /// </summary>
        protected internal override bool SetValue()
        {
            MessageHandler.DebugEntry();

            long value = Convert.ToInt64(mValue, CultureInfo.InvariantCulture);
            numberUpDown1.Value = value;
            bool result = numberUpDown1.Value == value;
            MessageHandler.DebugExit(result);
            return result;
        }

        /// <summary>
        /// Always succeeds: metadata Min and Max go into both the fields and the control unchecked,
        /// and any range problems are left for ValidateValue to report.
        /// </summary>
        protected internal override bool ParseMetadata(Metadata metadata)
        {
            MessageHandler.DebugEntry();

            mMinimumValue = metadata.Min;
            mMaximumValue = metadata.Max;
            numberUpDown1.Minimum = mMinimumValue;
            numberUpDown1.Maximum = mMaximumValue;
            MessageHandler.DebugExit(true);
            return true;
        }

        /// <summary>
        /// User edits reach mValue only after this call, since ValueChanged is subscribed nowhere
        /// else in this class.
        /// </summary>
        protected internal override bool ActivateEditor()
        {
            MessageHandler.DebugEntry();
            numberUpDown1.ValueChanged += numberUpDown1_ValueChanged;
            MessageHandler.DebugExit(true);
            return true;
        }
        /// <summary>
        /// Clears earlier errors, then appends one line ending in a carriage return for each failed
        /// check. Missing metadata or a missing value stops further checks, but all the other
        /// checks run together, and true is returned only if nothing was appended.
        /// </summary>
        protected internal override bool ValidateValue()
        {
            MessageHandler.DebugEntry();

            ValidationErrors = string.Empty;

            if (Metadata == null)
            {
                MessageHandler.DebugEnhancedFormat("Validation error: {0}", "Metadata contains no Int format specification");
                ValidationErrors += "Metadata contains no Int format specification\r";
            }
            else if (mValue == null)
            {
                MessageHandler.DebugEnhancedFormat("Validation error: {0}", "No value is currently defined");
                ValidationErrors += "No value is currently defined\r";
            }
            else
            {
                // Check Format value.
                if (!String.IsNullOrEmpty(Metadata.Format))
                {
                    string SpecificError = string.Empty;

                    // Format is compared case-insensitively. Only SIGNED_DECIMAL is accepted; the
                    // unsigned and hexadecimal formats and any unknown text each add an error
                    // naming the field width.
                    switch (Metadata.Format.ToUpperInvariant())
                    {
                        case "SIGNED_DECIMAL":
                            break;

                        case "UNSIGNED_DECIMAL":
                        case "HEXADECIMAL":
                            SpecificError = string.Format(CultureInfo.InvariantCulture, "'{0}' format specified for Int{1}.", Metadata.Format, Math.Abs(FieldWidth));
                            break;

                        default:
                            SpecificError = string.Format(CultureInfo.InvariantCulture, "Unknown format ('{0}') specified for Int{1}.", Metadata.Format, Math.Abs(FieldWidth));
                            break;
                    }

                    if (!String.IsNullOrEmpty(SpecificError))
                    {
                        MessageHandler.DebugEnhancedFormat("Validation error: {0}", SpecificError);
                        ValidationErrors += SpecificError + "\r";
                    }
                }

                // An arithmetic right shift keeps the sign bit, so the limits are those of a
                // signed integer of NumberOfBits bits. With 16 bits the shift is 48, giving -32768
                // here and 32767 for the maximum below; with 64 bits there is no shift and the
                // full long range applies.
                long minimumAllowable = Int64.MinValue >> (BiggestFieldWidthAllowed - numberUpDown1.NumberOfBits);
                if (Metadata.Min < minimumAllowable)
                {
                    string SpecificError = string.Format(
                        CultureInfo.InvariantCulture,
                        "Minimum value ({0}) < minimum permissible value for Int{1} ({2}).",
                        Metadata.Min,
                        Math.Abs(FieldWidth),
                        minimumAllowable
                        );
                    MessageHandler.DebugEnhancedFormat("Validation error: {0}", SpecificError);
                    ValidationErrors += SpecificError + "\r";
                }

                long maximumAllowable = Int64.MaxValue >> (BiggestFieldWidthAllowed - numberUpDown1.NumberOfBits);
                if (Metadata.Max > maximumAllowable)
                {
                    string SpecificError = string.Format(
                        CultureInfo.InvariantCulture,
                        "Maximum value ({0}) > maximum permissible value for Int{1} ({2}).",
                        Metadata.Max,
                        Math.Abs(FieldWidth),
                        maximumAllowable
                        );
                    MessageHandler.DebugEnhancedFormat("Validation error: {0}", SpecificError);
                    ValidationErrors += SpecificError + "\r";
                }

                // Equal limits leave no value to choose, so this counts as an error even when the
                // value itself matches them.
                if (mMinimumValue == mMaximumValue)
                {
                    string SpecificError = string.Format(
                        CultureInfo.InvariantCulture,
                        "Minimum value ({0}) = maximum value, can't change value.",
                        mMinimumValue
                        );
                    MessageHandler.DebugEnhancedFormat("Validation error: {0}", SpecificError);
                    ValidationErrors += SpecificError + "\r";
                }

                // The range checks below use the fields, which can differ from Metadata.Min and
                // Metadata.Max if FieldWidth was set after ParseMetadata.
                long val = Convert.ToInt64(mValue);

                if (val < mMinimumValue)
                {
                    string SpecificError = string.Format(
                        CultureInfo.InvariantCulture,
                        "{0} is < minimum value ({1}).",
                        val,
                        mMinimumValue
                        );
                    MessageHandler.DebugEnhancedFormat("Validation error: {0}", SpecificError);
                    ValidationErrors += SpecificError + "\r";
                }

                if (val > mMaximumValue)
                {
                    string SpecificError = string.Format(
                        CultureInfo.InvariantCulture,
                        "{0} is > maximum value ({1}).",
                        val,
                        mMaximumValue
                        );
                    MessageHandler.DebugEnhancedFormat("Validation error: {0}", SpecificError);
                    ValidationErrors += SpecificError + "\r";
                }
            }

            bool retVal = String.IsNullOrEmpty(ValidationErrors);
            MessageHandler.DebugExit(retVal);
            return retVal;
        }
        #endregion Overriden predecessors
        #endregion Protected methods
        #region Construction
        public ElementEditorInt()
        {
            MessageHandler.DebugEntry();
            InitializeComponent();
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
        /// Starts the spin box at a signed 16-bit range, -32768 to 32767, with value 0 and step 1,
        /// until metadata or a field width replaces it.
        /// </summary>
        private void InitializeComponent()
        {
            this.numberUpDown1 = new NumberUpDown();
            ((ISupportInitialize)(this.numberUpDown1)).BeginInit();
            ((ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // numberUpDown1
            // 
            this.numberUpDown1.BackColor = SystemColors.Window;
            this.numberUpDown1.Cursor = Cursors.IBeam;
            this.numberUpDown1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.numberUpDown1.ForeColor = SystemColors.WindowText;
            this.numberUpDown1.Increment = 1UL;
            this.numberUpDown1.Location = new Point(3, 1);
            this.numberUpDown1.Maximum = new decimal(new int[] { 32767, 0, 0, 0 });
            this.numberUpDown1.Minimum = new decimal(new int[] { 32768, 0, 0, -2147483648 });
            this.numberUpDown1.Name = "numberUpDown1";
            this.numberUpDown1.Size = new Size(65, 20);
            this.numberUpDown1.TabIndex = 2;
            this.numberUpDown1.TextAlign = HorizontalAlignment.Right;
            this.numberUpDown1.Value = new decimal(new int[] { 0, 0, 0, 0 });
            // 
            // ElementEditorInt
            // 
            this.Controls.Add(this.numberUpDown1);
            this.Name = "ElementEditorInt";
            this.Size = new Size(139, 40);
            ((ISupportInitialize)(this.numberUpDown1)).EndInit();
            ((ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion Component Designer generated code
    }
}
