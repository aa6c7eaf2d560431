/*
 * Abstract base for editors of structures. It supplies no edit control of its own. The nested
 * concrete class gives inert implementations of every abstract member, and the attributes name it
 * as the concrete type for the type description provider. ResizeControls applies the base layout
 * size to the control but returns the size it had before.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TELDEDOR.Hyd.ConfigurationTools;
using TELDEDOR.HostTools.Common.EngineFrameworkClr;

// ReSharper disable once CheckNamespace
namespace TELDEDOR.HostTools.ConfigApp.Controls
{
    /// <summary>
    /// This implementation of the element editor allows the user to operate on
    /// structures as defined by the configuration meta data.
    /// </summary>
    [TypeDescriptionProvider(typeof(GeneralConcreteClassProvider))]
    [ConcreteClass(typeof(ConcreteStructEditorBase))]
    public abstract class StructEditorBase
        : ElementEditorBase
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Control and EditControlInternalSize are null and empty, and both strings are empty.
        /// Validation always passes, while SetValue, ParseMetadata and ActivateEditor always return
        /// false.
        /// </summary>
        internal class ConcreteStructEditorBase
            : StructEditorBase
        {
            public override Control EditControl => null;
            protected override Size EditControlInternalSize => Size.Empty;

            public override string AdditionalInformation => string.Empty;

            protected internal override bool ValidateValue() => true;

            protected internal override bool SetValue() => false;

            protected internal override bool ParseMetadata(Metadata metadata) => false;

            protected internal override bool ActivateEditor() => false;

            public override string EditorFor => string.Empty;
        }

        /// <summary>
        /// Each subclass supplies its own string.
        /// </summary>
        public abstract string EditorFor { get; }

        /// <summary>
        /// Does nothing to actually change the size of the content.
        /// </summary>
        /// <returns></returns>
        protected override Size ResizeControls()
        {
            MessageHandler.DebugEntry();
            // For example, if the control is 200 by 100 and the base returns 250 by 120, the
            // control grows to 250 by 120 but 200 by 100 is returned.
            var targetSize = this.Size;

            this.Size = base.ResizeControls();

            MessageHandler.DebugExit(targetSize);
            return targetSize;
        }

        protected StructEditorBase()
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

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // StructEditorBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "StructEditorBase";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
