/*
 * Edits a string value in a single rich text box, moving data both ways between the box and the
 * inherited mValue. SetValue pushes mValue into the box. Each text change copies the box text back
 * into mValue and raises OnValueChanged. ActivateEditor caps typing at MaximumLength.
 * ResizeControls sizes the box so a string of that length fits. ValidateValue checks the metadata
 * and the current string against MinimumLength and MaximumLength, collecting every failure into
 * ValidationErrors.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.ComponentModel;
using TELDEDOR.Hyd.ConfigurationTools;
using TELDEDOR.HostTools.Common.EngineFrameworkClr;
using TELDEDOR.HostTools.Common.Controls;

namespace TELDEDOR.HostTools.ConfigApp.Controls
{
    public class ElementEditorStringUnicode
        : ElementEditorString
    {
        private System.ComponentModel.IContainer components;
        private RichTextBox textBox1;

        /// <summary>
        /// Returns true only when mValue is a string. Null clears the box and returns false. Any
        /// other type leaves the box as it was and returns false. Setting Text raises TextChanged,
        /// so the handler below writes the same text back into mValue.
        /// </summary>
        protected internal override bool SetValue()
        {
            MessageHandler.DebugEntry();
            bool result = false;

            if (mValue == null)
            {
                textBox1.Clear();
            }
            else if (mValue.GetType() == typeof(string))
            {
                textBox1.Text = Convert.ToString(mValue, CultureInfo.InvariantCulture);
                result = true;
            }

            MessageHandler.DebugExit(result);
            return result;
        }

        protected internal override bool ReadOnly
        {
            set
            {
                // A MaximumLength of 0 means no character may be entered, so the box is locked
                // even when the caller asks for an editable box.
                textBox1.ReadOnly = value || (MaximumLength == 0);
                // Enabled follows ReadOnly, so a read-only box is also greyed out and cannot take
                // focus.
                textBox1.Enabled = !textBox1.ReadOnly;
            }
        }

        public override Control EditControl
        {
            get
            {
                return textBox1;
            }
        }

        protected override Size EditControlInternalSize
        {
            get 
            {
                // No fixed internal size is reported; the box's size is computed in
                // ResizeControls.
                return Size.Empty;
            }
        }

        public override string AdditionalInformation
        {
            get
            {
                string minMaxChars;

                // For example, lengths 4 and 4 give "Value must be exactly 4 characters", while 1
                // and 32 give "Value must be between 1 and 32 characters".
                if (MinimumLength == MaximumLength)
                {
                    minMaxChars = String.Format(CultureInfo.InvariantCulture, "exactly {0}", MinimumLength);
                }
                else
                {
                    minMaxChars = String.Format(CultureInfo.InvariantCulture, "between {0} and {1}", MinimumLength, MaximumLength);
                }
                return String.Format(CultureInfo.InvariantCulture, "Value must be {0} characters", minMaxChars);
            }
        }

        protected internal override bool ActivateEditor()
        {
            MessageHandler.DebugEntry();
            // MaxLength stops the user from typing past the maximum, which ValidateValue would
            // otherwise reject.
            textBox1.MaxLength = (int)MaximumLength;
            MessageHandler.DebugExit(true);
            return true;
        }

        protected override Size ResizeControls()
        {
            MessageHandler.DebugEntry();
            // Without the box or a parent there is nothing to measure against, so only the base
            // resize runs.
            if (textBox1 != null && Parent != null)
            {
                //
                // First make a copy the parent's client space.  This will be
                // the destination allocation space.  MinumumLength and
                // MaximumLength contain the correct target char lengths.
                // 
                // Now we will determine the amount of space needed, in lines,
                // to display the requested number of chars.
                //
                Size allocation = Parent.ClientRectangle.Size;

                // When the control has four levels of ancestors, the fourth ancestor's client area
                // replaces the direct parent's as the space available.
                if ((Parent.Parent != null) && (Parent.Parent.Parent != null) && (Parent.Parent.Parent.Parent != null))
                {
                    //top-level dialog ()
                    allocation = Parent.Parent.Parent.Parent.ClientRectangle.Size;
                }
                //reduce size by taking into account padding/borders & label width 
                allocation.Width -= 40;
                // The Graphics is created from this control's window handle and disposed at the
                // end of the block.
                using (Graphics graphics = Graphics.FromHwnd(Handle))
                {
                    Size container = allocation;
                    Size measured;
                    int lines = 1;
                    // The sample is one character longer than the maximum. For example, a
                    // MaximumLength of 10 gives eleven '8' characters, measured in the box's own
                    // font.
                    string sampleText = String.Empty.PadRight((int)MaximumLength + 1, '8');

                    measured = TextRenderer.MeasureText(graphics, sampleText, textBox1.Font);
                    // If the text is wider than the space, it wraps. For example, 450 pixels
                    // measured into 200 available gives Math.Ceiling(2.25) = 3 lines. Otherwise
                    // the box narrows to the measured width and keeps one line.
                    if (container.Width < measured.Width)
                    {
                        // The number of lines is determined by ceiling because we need to reserve
                        // enough space to show the requested number of chars.
                        lines = (int)Math.Ceiling(((double)measured.Width / container.Width));
                    }
                    else
                    {
                        container.Width = measured.Width;
                    }

                    // For example, a line height of 13 over 3 lines with a vertical margin of 6
                    // needs 45 pixels. That result is then capped at the available height.
                    int requiredHeight = (measured.Height * lines) + textBox1.Margin.Vertical;

                    // Take the smaller of the container height or required height.
                    container.Height = Math.Min(container.Height, requiredHeight);

                    textBox1.Size = container;
                }
            }
            // The base resize runs in every case, and its size is the one returned.
            Size newSize = base.ResizeControls();

            MessageHandler.DebugExit(newSize);
            return newSize;
        }

        /// <summary>
        /// Starts from an empty ValidationErrors. A missing metadata object, a null value or a
        /// non-string value each stop at a single message. Otherwise every length rule is checked,
        /// and each failure appends its own message ending in "\r". The value is valid only when no
        /// message was added.
        /// </summary>
        protected internal override bool ValidateValue()
        {
            MessageHandler.DebugEntry();
            ValidationErrors = String.Empty;

            if (Metadata == null)
            {
                MessageHandler.DebugEnhancedFormat("Validation error: {0}", "Metadata contains no string definition");
                ValidationErrors += "Metadata contains no string definition\r";
            }
            else if (mValue == null)
            {
                MessageHandler.DebugEnhancedFormat("Validation error: {0}", "No value is currently defined");
                ValidationErrors += "No value is currently defined\r";
            }
            else if (mValue.GetType() != typeof(string))
            {
                string error = "Invalid Unicode string type.";

                MessageHandler.DebugEnhancedFormat("Validation error: {0}", error);
                ValidationErrors = ValidationErrors + error + "\r";
            }
            else
            {
                if (Metadata.Min < 0)
                {
                    string error = String.Format(CultureInfo.InvariantCulture, "Minimum length ({0}) < minimum permissible length for {1} ({2}).", Metadata.Min, Metadata.SimpleType, 0);

                    MessageHandler.DebugEnhancedFormat("Validation error: {0}", error);
                    ValidationErrors = ValidationErrors + error + "\r";
                }

                if (Metadata.Max > UInt32.MaxValue)
                {
                    string error = String.Format(CultureInfo.InvariantCulture, "Maximum length ({0}) > maximum permissible length for {1} ({2}).", Metadata.Max, Metadata.SimpleType, UInt32.MaxValue);

                    MessageHandler.DebugEnhancedFormat("Validation error: {0}", error);
                    ValidationErrors = ValidationErrors + error + "\r";
                }

                // A zero maximum is reported only when mIgnoreMetadataLengths is false. The length
                // checks below run either way.
                if (!mIgnoreMetadataLengths && MaximumLength == 0)
                {
                    MessageHandler.DebugEnhancedFormat("Validation error: {0}", "Maximum length = 0, can't change string.");
                    ValidationErrors += "Maximum length = 0, can't change string.\r";
                }

                string str = Convert.ToString(mValue, CultureInfo.InvariantCulture);

                // For example, "abc" against a MinimumLength of 5 adds the too-short message. Both
                // this check and the next can fire only if the minimum exceeds the maximum.
                if (str.Length < MinimumLength)
                {
                    string error = String.Format(CultureInfo.InvariantCulture, "Unicode string is < minimum length ({0}).", MinimumLength);

                    MessageHandler.DebugEnhancedFormat("Validation error: {0}", error);
                    ValidationErrors = ValidationErrors + error + "\r";
                }

                if (str.Length > MaximumLength)
                {
                    string error = String.Format(CultureInfo.InvariantCulture, "Unicode string is > maximum length ({0}).", MaximumLength);

                    MessageHandler.DebugEnhancedFormat("Validation error: {0}", error);
                    ValidationErrors = ValidationErrors + error + "\r";
                }
            }

            bool valid = String.IsNullOrEmpty(ValidationErrors);
            MessageHandler.DebugExit(valid);
            return valid;
        }

        /// <summary>
        /// Runs for user typing and for programmatic changes alike, so mValue always mirrors the
        /// box text.
        /// </summary>
        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            MessageHandler.DebugEntry();

            mValue = textBox1.Text;

            OnValueChanged();
            MessageHandler.DebugExit();
        }

        public ElementEditorStringUnicode()
        {
            MessageHandler.DebugEntry();
            InitializeComponent();
            MessageHandler.DebugExit();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the rich text box at (6, 0), sized 65 by 20, and wires its TextChanged handler.
        /// It then adds the box to this control while layout is suspended.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBox1 = new System.Windows.Forms.RichTextBox();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(6, 0);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(65, 20);
            this.textBox1.TabIndex = 1;
            this.textBox1.Text = "";
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            // 
            // ElementEditorStringUnicode
            // 
            this.Controls.Add(this.textBox1);
            this.Name = "ElementEditorStringUnicode";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
