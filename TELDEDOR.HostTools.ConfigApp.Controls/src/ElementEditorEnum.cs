/*
 * Edits a setting whose value is one of the numbers in Metadata.Details.Enums by showing their
 * names in a drop-down list. ParseMetadata fills the list, and SetValue turns the current number
 * back into a name through NameOf and selects it. The SelectedIndexChanged handler writes the
 * chosen name's number into mValue and raises OnValueChanged, but only ActivateEditor attaches it,
 * so selections made before that call never reach mValue. ValidateValue reuses NameOf to reject
 * numbers that match no name.
 */
using TELDEDOR.Hyd.ConfigurationTools;
using TELDEDOR.HostTools.Common.EngineFrameworkClr;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace TELDEDOR.HostTools.ConfigApp.Controls
{
    /// <summary>
    /// Editor for an enumeration setting: a drop-down list of the names in Metadata.Details.Enums.
    /// The value is the number of the chosen name.
    /// </summary>
    public class ElementEditorEnum : ElementEditorBase
    {
        #region Private fields
        /// <summary>
        /// Created in InitializeComponent with the DropDownList style, so the user can only pick
        /// one of the names ParseMetadata added; that is what lets the handler cast SelectedItem to
        /// string.
        /// </summary>
        internal ComboBox comboBox1;
        #endregion Private fields
        #region Public properties
        public override Control EditControl
        {
            get { return comboBox1; }
        }

        protected override Size EditControlInternalSize
        {
            get { return Size.Empty; }
        }

        public override string AdditionalInformation
        {
            get
            {
                // For enums A = 0 and B = 1 this reads "Valid values are A, B".
                return string.Format(
                    CultureInfo.InvariantCulture,
                    "Valid values are {0}",
                    string.Join(", ", comboBox1.Items.Cast<object>()));
            }
        }
        #endregion Public properties
        #region Private methods
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            MessageHandler.DebugEntry();
            // Clearing the selection leaves the value as it is.
            if (comboBox1.SelectedIndex >= 0)
            {
                // The number is looked up by the selected name: for enums A = 0 and B = 1,
                // choosing B stores 1.
                mValue = Metadata.Details.Enums[(string)comboBox1.SelectedItem];
                OnValueChanged();
            }
            MessageHandler.DebugExit();
        }

        /// <summary>
        /// The name whose number equals the value, or null when there is none.
        /// </summary>
        private string NameOf(object value)
        {
            // Any numeric type becomes a long, so a boxed int, ushort or long compare alike; a
            // value Convert cannot turn into a number makes it throw.
            long number = Convert.ToInt64(value, CultureInfo.InvariantCulture);
            // Linear search: if two names share a number, the first one the dictionary enumerates
            // wins.
            foreach (KeyValuePair<string, int> item in Metadata.Details.Enums)
            {
                if (item.Value == number)
                {
                    return item.Key;
                }
            }
            return null;
        }
        #endregion Private methods
        #region Protected methods
        #region Overridden predecessors
        protected internal override bool SetValue()
        {
            MessageHandler.DebugEntry();

            // A null value or a number that is none of the enum's clears the selection and
            // returns false.
            string name = mValue == null ? null : NameOf(mValue);
            comboBox1.SelectedItem = name;
            // True only when a matching name was found and selected.
            bool result = name != null;
            MessageHandler.DebugExit(result);
            return result;
        }

        protected internal override bool ParseMetadata(Metadata metadata)
        {
            MessageHandler.DebugEntry();
            // Clearing first keeps old names from an earlier call; names are added in the
            // dictionary's enumeration order.
            comboBox1.Items.Clear();
            foreach (string name in metadata.Details.Enums.Keys)
            {
                comboBox1.Items.Add(name);
            }
            MessageHandler.DebugExit(true);
            return true;
        }

        protected internal override bool ActivateEditor()
        {
            MessageHandler.DebugEntry();
            comboBox1.SelectedIndexChanged += comboBox1_SelectedIndexChanged;
            MessageHandler.DebugExit(true);
            return true;
        }

        protected internal override bool ValidateValue()
        {
            MessageHandler.DebugEntry();
            // Reset on every call; at most one branch below adds a message, which ends with a
            // carriage return.
            ValidationErrors = string.Empty;

            // The checks run in this order so NameOf, which reads Metadata and converts mValue,
            // only runs when both are non-null.
            if (Metadata == null)
            {
                MessageHandler.DebugEnhancedFormat("Validation error: {0}", "Metadata contains no Enum definition");
                ValidationErrors += "Metadata contains no Enum definition\r";
            }
            else if (mValue == null)
            {
                MessageHandler.DebugEnhancedFormat("Validation error: {0}", "No value is currently defined");
                ValidationErrors += "No value is currently defined\r";
            }
            else if (NameOf(mValue) == null)
            {
                string SpecificError = string.Format(CultureInfo.CurrentUICulture, "{0} is an invalid value", mValue);
                MessageHandler.DebugEnhancedFormat("Validation error: {0}", SpecificError);
                ValidationErrors += SpecificError + "\r";
            }

            bool retVal = String.IsNullOrEmpty(ValidationErrors);
            MessageHandler.DebugExit(retVal);
            return retVal;
        }
        #endregion Overridden predecessors
        #endregion Protected methods
        #region Construction
        /// <summary>
        /// InitializeComponent must run here, because EditControl and every other member rely on
        /// comboBox1.
        /// </summary>
        public ElementEditorEnum()
        {
            MessageHandler.DebugEntry();
            InitializeComponent();
            MessageHandler.DebugExit();
        }
        #endregion Construction
        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.comboBox1 = new ComboBox();
            ((ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox1.Location = new Point(3, 1);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new Size(121, 21);
            this.comboBox1.TabIndex = 1;
            // 
            // ElementEditorEnum
            // 
            this.Controls.Add(this.comboBox1);
            this.Name = "ElementEditorEnum";
            ((ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion Component Designer generated code
    }
}
