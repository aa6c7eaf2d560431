/*
 * Edits an unsigned integer through a NumberUpDown control, with a "0x" label shown for
 * hexadecimal display. ParseMetadata chooses the radix and copies the metadata bounds into both
 * this editor and the control. SetValue converts mValue with ExtractUint64 and pushes it into the
 * control. Once ActivateEditor has run, control changes are written back into mValue as UInt64.
 * Setting FieldWidth replaces the bounds with the control's own. ValidateValue checks the format,
 * the bounds, and whether the control holds the same number as mValue.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using TELDEDOR.Hyd.ConfigurationTools;
using TELDEDOR.HostTools.Common.EngineFrameworkClr;
using TELDEDOR.HostTools.Common.Controls;

namespace TELDEDOR.HostTools.ConfigApp.Controls
{
    public class ElementEditorUInt
        : ElementEditorBase
    {
        #region Private Class Members
        /// <summary>
        /// Upper limit on the absolute FieldWidth. It is also the total bit count used to derive
        /// the largest allowed value in ValidateValue.
        /// </summary>
        private const int BiggestFieldWidthAllowed = 64;
        /// <summary>
        /// Permitted range. ParseMetadata sets it from metadata and the FieldWidth setter sets it
        /// from the control, so whichever ran last wins.
        /// </summary>
        private ulong mMinimumValue, mMaximumValue;

        internal System.Windows.Forms.Label labelHexPrefix;
        internal TELDEDOR.HostTools.Common.Controls.NumberUpDown numberUpDown1;
        private IContainer components;
        protected override Size EditControlInternalSize
        {
            get
            {
                // A fixed internal size of 18 by 2 is reported to the base editor.
                return new Size(18, 2);
            }
        }
        #endregion Private Class Members

        #region Public Properties

        //
        // The minimum permissible value.
        //
        public ulong MinimumValue
        {
            get
            {
                return this.mMinimumValue;
            }
        }


        //
        // The maximum permissible value.
        //
        protected internal ulong MaximumValue
        {
            get
            {
                return this.mMaximumValue;
            }
        }


        //
        // The size of the field, in bits, supported by this editor.
        // Positive numbers are unsigned, negative numbers are signed.
        //
        [RefreshProperties(RefreshProperties.All)]
        public int FieldWidth
        {
            get { return this.numberUpDown1.FieldWidth; }
            // Widths beyond ±64, such as 65 or -65, throw InvalidOperationException. Otherwise the
            // width goes to the control first, so the Minimum and Maximum read back afterwards
            // reflect the new width. Then the tooltip and size are refreshed.
            set
            {
                if (Math.Abs(value) > BiggestFieldWidthAllowed)
                {
                    throw new InvalidOperationException();
                }
                else
                {
                    this.numberUpDown1.FieldWidth = value;
                    this.mMinimumValue = (UInt64)this.numberUpDown1.Minimum;
                    this.mMaximumValue = (UInt64)this.numberUpDown1.Maximum;
                    SetToolTip();
                    this.Size = ResizeControls();
                }
            }
        }
        #endregion Public Properties
        #region MainEditControl
        public override Control EditControl
        {
            get
            {
                return numberUpDown1;
            }
        }
        #endregion
        #region Additional Information for Status Control
        public override string AdditionalInformation
        {
            get
            {
                string range;
                // The doubled braces survive the first format as placeholders. For example, 16
                // bits gives 16 / 4 = 4 digits and the pattern "0x{0:X4} .. 0x{1:X4}", so bounds 0
                // and 255 read "0x0000 .. 0x00FF".
                if (this.numberUpDown1.Radix == Radix.Hexadecimal)
                {
                    range = string.Format(CultureInfo.InvariantCulture,
                        "0x{{0:X{0}}} .. 0x{{1:X{0}}}", numberUpDown1.NumberOfBits / 4);
                }
                else
                {
                    range = "{0} .. {1}";
                }
                string minMaxValues = string.Format(
                    System.Globalization.CultureInfo.InvariantCulture, range, this.MinimumValue, this.MaximumValue);
                return String.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "Valid range for value is {0}", minMaxValues);
            }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Converts a value to UInt64 using the invariant culture, and a null value gives 0. An
        /// Object[] is replaced by the Value of the KeyValuePair in its first element. Only
        /// OverflowException is handled; other conversion exceptions propagate to the caller.
        /// </summary>
        protected internal UInt64 ExtractUint64(Object value)
        {
            MessageHandler.DebugEntry();

            UInt64 tmpValue = 0;

            try
            {
                if (value == null || typeof(Object[]) != value.GetType())
                {
                    tmpValue = Convert.ToUInt64(value, System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    // The pair's value replaces the array, so the overflow handler reads it too.
                    value = ((KeyValuePair<string, Object>)((Object[])value)[0]).Value;
                    tmpValue = Convert.ToUInt64(value, System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            catch (OverflowException)
            {
                //
                // Negative values are reinterpreted as unsigned values of the width
                // given by the metadata maximum.
                //
                if (Metadata.Max > UInt32.MaxValue)
                {
                    tmpValue = (UInt64)Convert.ToInt64(value, System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (Metadata.Max > UInt16.MaxValue)
                {
                    tmpValue = (UInt32)Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (Metadata.Max > Byte.MaxValue)
                {
                    tmpValue = (UInt16)Convert.ToInt16(value, System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    tmpValue = (Byte)Convert.ToSByte(value, System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            MessageHandler.DebugExit(tmpValue);
            return tmpValue;
        }

        /// <summary>
        /// Returns true only when the control holds exactly the converted value after the
        /// assignment.
        /// </summary>
        protected internal override bool SetValue()
        {
            MessageHandler.DebugEntry();

            UInt64 value = ExtractUint64(mValue);
            this.numberUpDown1.Value = value;

            bool result = (this.numberUpDown1.Value == value);
            MessageHandler.DebugExit(result);
            return result;
        }
        /// <summary>
        /// "UNSIGNED_DECIMAL" in any letter case selects decimal. Every other format, including an
        /// empty or null one, selects hexadecimal. Always returns true.
        /// </summary>
        protected internal override bool ParseMetadata(Metadata metadata)
        {
            MessageHandler.DebugEntry();
            if (!string.IsNullOrEmpty(metadata.Format))
            {
                switch (metadata.Format.ToUpperInvariant())
                {
                    case "UNSIGNED_DECIMAL":
                        this.numberUpDown1.Radix = Radix.Decimal;
                        break;

                    case "HEXADECIMAL":
                        this.numberUpDown1.Radix = Radix.Hexadecimal;
                        break;

                    default: // default to hex radix
                        this.numberUpDown1.Radix = Radix.Hexadecimal;
                        break;
                }
            }
            else
            {
                this.numberUpDown1.Radix = Radix.Hexadecimal;
            }
            // In hexadecimal mode, the control moves to the right edge of the visible "0x" label,
            // and that offset is recorded as extra space the editor needs.
            if (numberUpDown1.Radix == Radix.Hexadecimal)
            {
                labelHexPrefix.Visible = true;
                this.numberUpDown1.LeadingZeros = true;
                int cleft = labelHexPrefix.Width + labelHexPrefix.Left;
                this.numberUpDown1.Left = cleft;
                this.AdditionalSpaceRequired = new Size(cleft, 0);
            }
            // A negative minimum is clamped to 0, so a Min of -5 becomes 0. The maximum is cast
            // without a check.
            this.mMinimumValue = (metadata.Min < 0) ? 0 : (UInt64)metadata.Min;
            this.mMaximumValue = (UInt64)metadata.Max;
            this.numberUpDown1.Minimum = this.mMinimumValue;
            this.numberUpDown1.Maximum = this.mMaximumValue;

            MessageHandler.DebugExit(true);
            return true;
        }

        protected internal override bool ActivateEditor()
        {
            MessageHandler.DebugEntry();

            // Control changes reach mValue only after this subscription, and each call adds one
            // more handler.
            this.numberUpDown1.ValueChanged += new System.EventHandler(this.numberUpDown1_ValueChanged);

            MessageHandler.DebugExit(true);
            return true;
        }

        /// <summary>
        /// A missing metadata object or a null value stops at a single message. Otherwise every
        /// check below runs, and each failure appends a message ending in "\r". The value is valid
        /// only when ValidationErrors stays empty.
        /// </summary>
        protected internal override bool ValidateValue()
        {
            MessageHandler.DebugEntry();
            ValidationErrors = String.Empty;

            if (Metadata == null)
            {
                MessageHandler.DebugEnhancedFormat("Validation error: {0}", "Metadata contains no Uint format specification");
                ValidationErrors += "Metadata contains no Uint format specification\r";
            }
            else if (mValue == null)
            {
                MessageHandler.DebugEnhancedFormat("Validation error: {0}", "No value is currently defined");
                ValidationErrors += "No value is currently defined\r";
            }
            else
            {
                #region Check format
                // An empty format passes. "SIGNED_DECIMAL" and unknown formats are errors; for
                // example, a FieldWidth of -16 with "SIGNED_DECIMAL" reports "'SIGNED_DECIMAL'
                // format specified for UInt16.".
                if (!String.IsNullOrEmpty(Metadata.Format))
                {
                    string error = String.Empty;

                    switch (Metadata.Format.ToUpperInvariant())
                    {
                        case "UNSIGNED_DECIMAL":
                            break;

                        case "HEXADECIMAL":
                            break;
                        case "SIGNED_DECIMAL":
                            error = String.Format(System.Globalization.CultureInfo.InvariantCulture,
                                "'{0}' format specified for UInt{1}.",
                                Metadata.Format, Math.Abs(FieldWidth));

                            break;
                        default:
                            error = String.Format(System.Globalization.CultureInfo.InvariantCulture,
                                "Unknown format ('{0}') specified for UInt{1}.",
                                Metadata.Format, Math.Abs(FieldWidth));

                            break;
                    }

                    if (!String.IsNullOrEmpty(error))
                    {
                        MessageHandler.DebugEnhancedFormat("Validation error: {0}", error);
                        ValidationErrors = ValidationErrors + error + "\r";
                    }
                }
                #endregion Check format
                if (Metadata.Min < 0)
                {
                    String error = String.Format(System.Globalization.CultureInfo.InvariantCulture, "Minimum value ({0}) < minimum permissible value for UInt{1} ({2}).", Metadata.Min, Math.Abs(FieldWidth), 0);

                    MessageHandler.DebugEnhancedFormat("Validation error: {0}", error);
                    ValidationErrors = ValidationErrors + error + "\r";
                }

                // All ones in the low NumberOfBits bits. For example, 16 bits shifts right by 48,
                // giving 65535, and 64 bits shifts by 0, giving UInt64.MaxValue.
                UInt64 maximumAllowable = UInt64.MaxValue >> (BiggestFieldWidthAllowed - this.numberUpDown1.NumberOfBits);

                if ((UInt64)Metadata.Max > maximumAllowable)
                {
                    String error = String.Format(System.Globalization.CultureInfo.InvariantCulture, "Maximum value ({0}) > maximum permissible value for UInt{1} ({2}).", Metadata.Max, Math.Abs(FieldWidth), maximumAllowable);

                    MessageHandler.DebugEnhancedFormat("Validation error: {0}", error);
                    ValidationErrors = ValidationErrors + error + "\r";
                }

                // Equal bounds leave no value to choose, so they are reported even though nothing
                // else may be wrong.
                if (this.mMinimumValue == this.mMaximumValue)
                {
                    String error = String.Format(System.Globalization.CultureInfo.InvariantCulture, "Minimum value ({0}) = maximum value, can't change value.", this.mMinimumValue);

                    MessageHandler.DebugEnhancedFormat("Validation error: {0}", error);
                    ValidationErrors = ValidationErrors + error + "\r";
                }

                // The value is converted again from mValue. If it differs from what the control
                // holds, the control did not take it.
                UInt64 value = ExtractUint64(mValue);
                if (value != this.numberUpDown1.Value)
                {
                    // Unlike the other messages, this one is formatted with the current UI
                    // culture.
                    string error = String.Format(System.Globalization.CultureInfo.CurrentUICulture, "{0} is an invalid value", value);
                    MessageHandler.DebugEnhancedFormat("Validation error: {0}", error);
                    ValidationErrors = ValidationErrors + error + "\r";
                }
                if (value < this.mMinimumValue)
                {
                    string error = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} is < minimum value ({1}).", value, this.mMinimumValue);

                    MessageHandler.DebugEnhancedFormat("Validation error: {0}", error);
                    ValidationErrors = ValidationErrors + error + "\r";
                }

                if (value > this.mMaximumValue)
                {
                    string error = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} is > maximum value ({1}).", value, this.mMaximumValue);

                    MessageHandler.DebugEnhancedFormat("Validation error: {0}", error);
                    ValidationErrors = ValidationErrors + error + "\r";
                }
            }

            bool valid = String.IsNullOrEmpty(ValidationErrors);
            MessageHandler.DebugExit(valid);
            return valid;
        }

        #endregion Protected Methods
        #region Event Handlers
        /// <summary>
        /// A click on the "0x" label moves focus to this editor.
        /// </summary>
        private void labelHexPrefix_Click(object sender, EventArgs e)
        {
            MessageHandler.DebugEntry();
            this.Focus();
            MessageHandler.DebugExit();
        }

        private void numberUpDown1_ValueChanged(object sender, EventArgs e)
        {
            MessageHandler.DebugEntry();
            // mValue becomes a boxed UInt64 whatever type it held before.
            this.mValue = (UInt64)this.numberUpDown1.Value;
            OnValueChanged();
            MessageHandler.DebugExit();
        }
        #endregion Event Handlers

        #region Public Methods
        public ElementEditorUInt()
        {
            MessageHandler.DebugEntry();
            InitializeComponent();
            MessageHandler.DebugExit();
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container is released only on an explicit dispose, before the base
            // class cleans up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.numberUpDown1 = new TELDEDOR.HostTools.Common.Controls.NumberUpDown();
            this.labelHexPrefix = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numberUpDown1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // numberUpDown1
            // 
            this.numberUpDown1.BackColor = System.Drawing.SystemColors.Window;
            this.numberUpDown1.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.numberUpDown1.FieldWidth = 16;
            this.numberUpDown1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.numberUpDown1.ForeColor = System.Drawing.SystemColors.WindowText;
            this.numberUpDown1.Increment = ((ulong)(1ul));
            this.numberUpDown1.Location = new System.Drawing.Point(3, 1);
            this.numberUpDown1.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.numberUpDown1.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.numberUpDown1.Name = "numberUpDown1";
            this.numberUpDown1.Separator = '\0';
            this.numberUpDown1.TabIndex = 4;
            this.numberUpDown1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numberUpDown1.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // labelHexPrefix
            // 
            this.labelHexPrefix.AutoSize = true;
            this.labelHexPrefix.Location = new System.Drawing.Point(3, 3);
            this.labelHexPrefix.Name = "labelHexPrefix";
            this.labelHexPrefix.Size = new System.Drawing.Size(18, 13);
            this.labelHexPrefix.TabIndex = 1;
            this.labelHexPrefix.Text = "0x";
            this.labelHexPrefix.Visible = false;
            this.labelHexPrefix.Click += new System.EventHandler(this.labelHexPrefix_Click);
            // 
            // ElementEditorUInt
            // 
            this.Controls.Add(this.numberUpDown1);
            this.Controls.Add(this.labelHexPrefix);
            this.Name = "ElementEditorUInt";
            this.Size = new System.Drawing.Size(139, 40);
            ((System.ComponentModel.ISupportInitialize)(this.numberUpDown1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion // Public Methods
    }
}
