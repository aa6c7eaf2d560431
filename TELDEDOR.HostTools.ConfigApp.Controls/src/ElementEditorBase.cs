using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TELDEDOR.Hyd.ConfigurationTools;
using TELDEDOR.HostTools.Common.EngineFrameworkClr;

namespace TELDEDOR.HostTools.ConfigApp.Controls
{
    /// <summary>
    /// Base of every element editor: edits one value, described by Metadata, in EditControl, with
    /// the ElementName label before it and the Units label after it.
    /// </summary>
    /// <remarks>
    /// Callers set Metadata between BeginInit and EndInit, then Value. ActivateEditor runs once,
    /// when the metadata is parsed and initialisation has ended.
    /// </remarks>
    public abstract class ElementEditorBase : UserControl, ISupportInitialize
    {
        #region Fields
        protected object mValue;
        private Metadata mMetadata;
        private bool mInitialising;
        private bool mMetadataParsed;
        private bool mActivated;
        /// <summary>
        /// How far the edit controls have been moved right to make room for the name label.
        /// </summary>
        private int mEditOffset;
        private readonly Label mLabelName = new Label { AutoSize = true, Location = new Point(0, 4) };
        private readonly Label mLabelUnits = new Label { AutoSize = true, Location = new Point(0, 4) };
        private readonly ToolTip mToolTip = new ToolTip();
        #endregion Fields

        #region Construction
        protected ElementEditorBase()
        {
            MessageHandler.DebugEntry();
            ValidationErrors = String.Empty;
            Controls.Add(mLabelName);
            Controls.Add(mLabelUnits);
            MessageHandler.DebugExit();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                mToolTip.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Construction

        #region Events
        /// <summary>
        /// Occurs when the user has changed the value.
        /// </summary>
        public event EventHandler ValueChanged;

        protected void OnValueChanged()
        {
            MessageHandler.DebugEntry();
            if (ValueChanged != null)
            {
                ValueChanged(this, EventArgs.Empty);
            }
            MessageHandler.DebugExit();
        }
        #endregion Events

        #region Abstract members
        /// <summary>
        /// The control that edits the value.
        /// </summary>
        public abstract Control EditControl { get; }

        /// <summary>
        /// Space the edit control needs beyond its own size.
        /// </summary>
        protected abstract Size EditControlInternalSize { get; }

        /// <summary>
        /// The tooltip text of the edit control, for example the valid range.
        /// </summary>
        public abstract string AdditionalInformation { get; }

        /// <summary>
        /// Checks the value against the metadata and fills ValidationErrors.
        /// </summary>
        protected internal abstract bool ValidateValue();

        /// <summary>
        /// Shows mValue in the edit control.
        /// </summary>
        protected internal abstract bool SetValue();

        /// <summary>
        /// Sets the edit control up for the metadata.
        /// </summary>
        protected internal abstract bool ParseMetadata(Metadata metadata);

        /// <summary>
        /// Starts editing, once the metadata is parsed and initialisation has ended.
        /// </summary>
        protected internal abstract bool ActivateEditor();
        #endregion Abstract members

        #region Properties
        /// <summary>
        /// The value being edited. Setting it shows the value through SetValue.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Value
        {
            get { return mValue; }
            set
            {
                MessageHandler.DebugEntry();
                mValue = value;
                SetValue();
                MessageHandler.DebugExit();
            }
        }

        /// <summary>
        /// The metadata of the value. It is stored before ParseMetadata runs, since
        /// implementations read this.Metadata.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Metadata Metadata
        {
            get { return mMetadata; }
            set
            {
                MessageHandler.DebugEntry();
                mMetadata = value;
                ParseMetadata(value);
                mMetadataParsed = true;
                Activate();
                MessageHandler.DebugExit();
            }
        }

        /// <summary>
        /// The errors found by the last ValidateValue, each ending in "\r".
        /// </summary>
        [Browsable(false)]
        public string ValidationErrors { get; protected set; }

        /// <summary>
        /// The label before the edit control.
        /// </summary>
        public string ElementName
        {
            get { return mLabelName.Text; }
            set
            {
                mLabelName.Text = value;
                Size = ResizeControls();
            }
        }

        /// <summary>
        /// The label after the edit control.
        /// </summary>
        public string Units
        {
            get { return mLabelUnits.Text; }
            set
            {
                mLabelUnits.Text = value;
                Size = ResizeControls();
            }
        }

        /// <summary>
        /// A read-only editor disables its edit control.
        /// </summary>
        protected internal virtual bool ReadOnly
        {
            set
            {
                if (EditControl != null)
                {
                    EditControl.Enabled = !value;
                }
            }
        }

        /// <summary>
        /// Space a derived editor adds beside its edit control, such as a prefix label.
        /// </summary>
        protected Size AdditionalSpaceRequired { get; set; }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Shows AdditionalInformation as the tooltip of the edit control.
        /// </summary>
        protected void SetToolTip()
        {
            MessageHandler.DebugEntry();
            if (EditControl != null)
            {
                mToolTip.SetToolTip(EditControl, AdditionalInformation);
            }
            MessageHandler.DebugExit();
        }

        /// <summary>
        /// Places the labels around the edit control and returns the size the editor needs: the
        /// name label, the edit control with EditControlInternalSize and AdditionalSpaceRequired,
        /// and the units label.
        /// </summary>
        protected virtual Size ResizeControls()
        {
            MessageHandler.DebugEntry();
            int nameWidth = mLabelName.Text.Length > 0 ? mLabelName.Width : 0;
            // Moves the edit controls so that they start after the name label.
            foreach (Control control in Controls)
            {
                if (control != mLabelName && control != mLabelUnits)
                {
                    control.Left += nameWidth - mEditOffset;
                }
            }
            mEditOffset = nameWidth;

            Size size = AdditionalSpaceRequired + EditControlInternalSize;
            if (EditControl != null)
            {
                size += EditControl.Size;
            }
            size.Width += nameWidth;
            mLabelUnits.Left = size.Width;
            if (mLabelUnits.Text.Length > 0)
            {
                size.Width += mLabelUnits.Width;
            }
            size.Height = Math.Max(size.Height, Math.Max(mLabelName.Bottom, mLabelUnits.Bottom));
            MessageHandler.DebugExit(size);
            return size;
        }

        /// <summary>
        /// A new font changes the size of the labels, so the editor is sized again.
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            MessageHandler.DebugEntry();
            base.OnFontChanged(e);
            Size = ResizeControls();
            MessageHandler.DebugExit();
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
            Activate();
            SetToolTip();
            Size = ResizeControls();
            MessageHandler.DebugExit();
        }

        private void Activate()
        {
            if (mMetadataParsed && !mInitialising && !mActivated)
            {
                mActivated = true;
                ActivateEditor();
            }
        }
        #endregion Methods
    }
}
