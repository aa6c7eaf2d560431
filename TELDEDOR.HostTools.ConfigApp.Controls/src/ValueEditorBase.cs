using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using TELDEDOR.Hyd.ConfigurationTools;
using TELDEDOR.HostTools.Common.EngineFrameworkClr;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace TELDEDOR.HostTools.ConfigApp.Controls
{
    [TypeDescriptionProvider(typeof(System.ComponentModel.GeneralConcreteClassProvider))]
    [ConcreteClass(typeof(ConcreteValueEditorBase))]
    public abstract partial class ValueEditorBase : UserControl
    {
        #region Fields

        /// <summary>
        /// The one editor hosted in controlContainer. It is null until a subclass calls
        /// AddElementEditor, so members that use it check for null first.
        /// </summary>
        private ElementEditorBase mElementEditor;
        private bool mIsEditTypeKnown;
        private Metadata mMetadata;

        #endregion


        #region Constructor

        protected ValueEditorBase()
        {
            MessageHandler.DebugEntry();
            
            InitializeComponent();
            
            MessageHandler.DebugExit();
        }

        #endregion


        #region Disposal

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            // The last element editor goes with the controls, but its font is the one that
            // AddElementEditor made for it.
            if (disposing && mElementEditor != null)
            {
                mElementEditor.Font.Dispose();
            }
        }

        #endregion


        #region Events

        /// <summary>
        /// Event generated when value changes
        /// </summary>
        [SuppressMessage(
            "Microsoft.Design", "CA1003:UseGenericEventHandlerInstances",
            Justification = "Don't want EventArgs for value editing")]
        [SuppressMessage(
            "Microsoft.Naming", "CA1713:EventsShouldNotHaveBeforeOrAfterSuffix",
            Justification = "ValueChanged is past tense of verb, ie it has occurred")]
        public event EventHandler ValueChanged;
        #endregion


        #region Methods and properties

        #region Abstract

        /// <summary>
        /// Create a <see cref="ElementEditorBase"/> to edit the value
        /// </summary>        
        /// <returns>True if successfully created editotr, else false</returns>
        protected internal abstract bool CreateElementEditor();

        #endregion


        /// <summary>
        /// Event handler for element editor value chanage
        /// </summary>        
        /// <param name="e">event Args</param>
        /// <remarks>
        /// Passes event down the chain
        /// </remarks>
        protected internal virtual void OnValueChanged(EventArgs e)
        {
            MessageHandler.DebugEntry();
            
            if (ValueChanged != null)
            {
                this.ValueChanged(this, e);
            }

            MessageHandler.DebugExit();
        }

        /// <summary>
        /// Is the edit type known.
        /// </summary>
        public bool IsEditTypeKnown
        {
            get
            {
                return mIsEditTypeKnown;
            }
        }

        /// <summary>
        /// Gets/Sets the metadata corresponding to the value being editied,
        /// </summary>
        /// <remarks>
        /// Must not change once set
        /// </remarks>
        public Metadata Metadata
        {
            get
            {
                return (mMetadata);
            }
            set
            {
                MessageHandler.DebugEntry();

                // Stored before CreateElementEditor runs, because implementations read
                // this.Metadata and AddElementEditor passes mMetadata on to the new editor. Each
                // set builds a new editor, which replaces and disposes the previous one.
                mMetadata = value;
                if (mMetadata != null)
                {
                    mIsEditTypeKnown = this.CreateElementEditor();

                    if (!mIsEditTypeKnown)
                    {
                        // The editor type is unknown, so the control shows an error icon instead
                        // of an editor.
                        SetError(String.Format(CultureInfo.InvariantCulture,
                                    "MetadataType '{0}.{1}' not yet supported", mMetadata.MetadataType, mMetadata.Name));
                    }
                }
                else
                {
                    SetError("No metadata provided.");
                }

                MessageHandler.DebugExit();
            }
        }

        /// <summary>
        /// Get the size required to display this value editor
        /// </summary>
        public Size RequiredSize
        {
            get
            {
                MessageHandler.DebugEntry();

                // Margin.Size holds the horizontal and vertical margin totals. With a margin of 3
                // on every side and a 100x20 editor, the result is 6x6 + 100x20 = 106x26.
                Size result = this.Margin.Size;

                if (mElementEditor != null)
                {
                    result += mElementEditor.Size;
                }

                MessageHandler.DebugExit(result);
                return result;
            }
        }


        /// <summary>
        /// Set Readonly state
        /// </summary>
        public bool ReadOnly
        {
            set
            {
                MessageHandler.DebugEntry();
                
                if (mElementEditor != null)
                {
                    mElementEditor.ReadOnly = value;
                }

                MessageHandler.DebugExit();
            }
        }


        /// <summary>
        /// Get/Set the value to display/editing.
        /// </summary>
        /// <remarks>
        /// The .Value field only contains the data i.e. does not contain a name
        /// </remarks>
        public KeyValuePair<string, object> Value
        {
            get
            {
                MessageHandler.DebugEntry();

                // Metadata must be set before reading this, because the key always comes from
                // mMetadata.Name.
                KeyValuePair<string, object> result = new KeyValuePair<string, object>(mMetadata.Name, mElementEditor != null ? mElementEditor.Value : null);

                MessageHandler.DebugExit(result);
                return (result);
            }
            set
            {
                MessageHandler.DebugEntry();

                if (mElementEditor != null)
                {
                    // remove events during update
                    mElementEditor.ValueChanged -= this.mElementEditor_ValueChanged;
                    // Only the data part is used. The key passed in is ignored, and the name stays
                    // Metadata.Name.
                    mElementEditor.Value = value.Value;
                    mElementEditor.ValueChanged += this.mElementEditor_ValueChanged;
                }
                
                MessageHandler.DebugExit();
            }
        }

        /// <summary>
        /// Set the name of the value
        /// </summary>
        public string ValueName
        {
            set
            {
                MessageHandler.DebugEntry();

                if (mElementEditor != null)
                {
                    mElementEditor.ElementName = value;
                    // Resized after the name is applied, so the control follows any size change in
                    // the editor.
                    this.Size = RequiredSize;
                }
               
                MessageHandler.DebugExit();
            }
        }


        /// <summary>
        /// Check the value being displayed i.e. perform all validation checks
        /// </summary>
        /// <returns>true if valid, false otherwise</returns>
        public bool ValidateValue()
        {
            // With no editor, for example an unsupported type, the value never validates.
            bool result = false;

            if (mElementEditor != null)
            {
                result = mElementEditor.ValidateValue();
            }

            return (result);
        }

        /// <summary>
        /// Validation error list
        /// </summary>
        /// <value>Validation result (list of errors) for the value validation check</value>
        public string ValidationErrors
        {
            get
            {
                if (mElementEditor != null)
                {
                    return (mElementEditor.ValidationErrors);
                }
                else
                {
                    // Empty even though ValidateValue returns false when there is no editor.
                    return (String.Empty);
                }
            }
        }

        protected internal void SetError(string text)
        {
            MessageHandler.DebugEntry();

            // Errors attach to the zero-width label anchored top-right, so the icon always sits at
            // the control's top-right corner whatever editor is hosted.
            this.errorProvider1.SetError(this.labelErrorProviderHook, text);
            this.errorProvider1.SetIconAlignment(this.labelErrorProviderHook, ErrorIconAlignment.TopRight);
            this.errorProvider1.BlinkStyle = ErrorBlinkStyle.NeverBlink;

            MessageHandler.DebugEnhanced(text);
            MessageHandler.DebugExit();
        }

        /// <summary>
        /// Add the supplied element editor
        /// </summary>
        /// <param name="elementEditor">Element editor to add to this control</param>
        internal void AddElementEditor(ElementEditorBase elementEditor)
        {
            MessageHandler.DebugEntry();

            // The old editor is detached before disposal so it cannot raise events into this
            // control. Disposing it also takes it out of controlContainer. The font set below is
            // its own, so it is disposed with it.
            if (mElementEditor != null)
            {
                mElementEditor.ValueChanged -= this.mElementEditor_ValueChanged;
                mElementEditor.Enter -= this.mElementEditor_Enter;
                Font oldFont = mElementEditor.Font;
                mElementEditor.Dispose();
                oldFont.Dispose();
            }
            mElementEditor = elementEditor;
            // For example "ElementEditorUInt:Value".
            mElementEditor.Name = string.Format(CultureInfo.InvariantCulture, "{0}:Value", mElementEditor.GetType().Name);

            MessageHandler.DebugEnhancedFormat("Adding {0} to {1}", mElementEditor.Name, this.Name);
            
            controlContainer.Controls.Add(mElementEditor);

            // Metadata and font are applied between BeginInit and EndInit, after the editor is in
            // the container.
            mElementEditor.BeginInit();
            mElementEditor.Metadata = mMetadata;
            mElementEditor.Font = new Font("Courier New", 9F, FontStyle.Regular, GraphicsUnit.Point);
            mElementEditor.EndInit();

            // Handlers are attached only after initialisation, so setting Metadata on the editor
            // raises no ValueChanged to listeners.
            mElementEditor.ValueChanged += this.mElementEditor_ValueChanged;
            mElementEditor.Enter += this.mElementEditor_Enter;

            MessageHandler.DebugExit();
        }


        /// <summary>
        /// Element editor enter
        /// </summary>        
        /// <param name="sender">sender</param>
        /// <param name="e">args</param>
        private void mElementEditor_Enter(object sender, EventArgs e)
        {
            MessageHandler.DebugEntry();

            // Pass event to next in chain
            OnEnter(e);

            MessageHandler.DebugExit();
        }

        /// <summary>
        /// Element editor value chanage
        /// </summary>        
        /// <param name="sender">sender</param>
        /// <param name="e">args</param>
        /// <remarks>
        ///  Used to create ValueChanged event
        /// </remarks>
        private void mElementEditor_ValueChanged(object sender, EventArgs e)
        {
            MessageHandler.DebugEntry();
            OnValueChanged(e);
            MessageHandler.DebugExit();
        }


        /// <summary>
        /// OnPaint override that uses the available area
        /// </summary>      
        /// <param name="e">Paint-event argument</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The dotted border is drawn only under a debugger, as a layout aid.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, SystemColors.WindowFrame, ButtonBorderStyle.Dotted);
            }
        }

        /// <summary>
        /// Ensures that the background and foreground properties are the same as the parent is.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"></see> that contains the event data.</param>
        /// <remarks>This is to enable simple transparent background inheritance.
        /// This has to be done otherwise the colours may persist if the user control is moved before the parent is then the inheritance would not be called.
        /// </remarks>
        protected override void OnParentChanged(EventArgs e)
        {
            MessageHandler.DebugEntry();

            base.OnParentChanged(e);

            // Parent is null when the control is removed, and the current colours and font are
            // kept.
            if (this.Parent != null)
            {
                this.BackColor = Parent.BackColor;
                this.ForeColor = Parent.ForeColor;
                this.Font = Parent.Font;
            }

            MessageHandler.DebugExit();
        }

        /// <summary>
        /// Overidden to update the background when the parent changes.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"></see> that contains the event data.</param>
        /// <remarks>This is to enable simple transparent background inheritance</remarks>
        protected override void OnParentBackColorChanged(EventArgs e)
        {
            MessageHandler.DebugEntry();

            base.OnParentBackColorChanged(e);
            this.BackColor = this.Parent.BackColor;

            MessageHandler.DebugExit();
        }

        /// <summary>
        /// Overidden to update the forground when the parent changes.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"></see> that contains the event data.</param>
        /// <remarks>This is to enable simple transparent foreground inheritance</remarks>
        protected override void OnParentForeColorChanged(EventArgs e)
        {
            MessageHandler.DebugEntry();

            base.OnParentForeColorChanged(e);
            this.ForeColor = this.Parent.ForeColor;

            MessageHandler.DebugExit();
        }

        #endregion        
    
    }
}
