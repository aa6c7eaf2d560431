/*
 * Base for string-like element editors that keeps a minimum and maximum length taken from
 * metadata. ParseMetadata stores Min and Max as unsigned lengths, and subclasses read them through
 * MinimumLength and MaximumLength. A subclass that sets mIgnoreMetadataLengths gets its lengths
 * from elsewhere and does not apply these.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using TELDEDOR.Hyd.ConfigurationTools;
using TELDEDOR.HostTools.Common.EngineFrameworkClr;

namespace TELDEDOR.HostTools.ConfigApp.Controls
{
    /// <summary>
    /// The attributes name the nested ConcreteElementEditorString as the type the provider uses in
    /// place of this abstract class.
    /// </summary>
    [TypeDescriptionProvider(typeof(GeneralConcreteClassProvider))]
    [ConcreteClass(typeof(ConcreteElementEditorString))]
    public abstract class ElementEditorString : ElementEditorBase
    {
        #region Concrete definition of abstract base class
        /// <summary>
        /// Overrides every abstract member with a do-nothing result: no edit control, an empty size
        /// and text, validation that always passes, and false from the other three.
        /// </summary>
        internal class ConcreteElementEditorString : ElementEditorString
        {
            public override Control EditControl
            {
                get { return null; }
            }

            protected override Size EditControlInternalSize
            {
                get { return Size.Empty; }
            }

            public override string AdditionalInformation
            {
                get { return string.Empty; }
            }

            protected internal override bool ValidateValue()
            {
                return true;
            }

            protected internal override bool SetValue()
            {
                return false;
            }

            protected internal override bool ParseMetadata(Metadata metadata)
            {
                return false;
            }

            protected internal override bool ActivateEditor()
            {
                return false;
            }
        }
        #endregion Concrete definition of abstract base class

        #region Protected fields
        /// <summary>
        /// Set to true by subclasses that receive their lengths from a constructor, telling them
        /// not to apply or enforce the metadata lengths.
        /// </summary>
        protected internal bool mIgnoreMetadataLengths = false;
        #endregion Protected fields
        #region Private fields
        private uint mMinimumLength = 0;
        private uint mMaximumLength = 0;
        private IContainer components;
        #endregion Private fields
        #region Protected properties
        protected internal uint MinimumLength { get { return mMinimumLength; } }
        protected internal uint MaximumLength { get { return mMaximumLength; } }
        #endregion Protected properties
        #region Protected methods

        protected internal override bool ParseMetadata(Metadata metadata)
        {
            MessageHandler.DebugEntry();
            // The metadata values are cast to uint without a range check here; the octet editor's
            // ValidateValue reports a negative Min or a Max above uint.MaxValue from the raw
            // metadata.
            mMinimumLength = (uint)metadata.Min;
            mMaximumLength = (uint)metadata.Max;
            MessageHandler.DebugExit(true);
            return true;
        }
        #endregion Protected methods
        #region Construction
        public ElementEditorString()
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

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ElementEditorString
            // 
            this.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = SystemColors.ControlText;
            this.Name = "ElementEditorString";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion Component Designer generated code
    }
}
