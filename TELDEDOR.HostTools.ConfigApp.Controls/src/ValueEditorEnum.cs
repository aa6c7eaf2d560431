/*
 * Supplies the value editor for enumeration values: CreateElementEditor builds an
 * ElementEditorEnum and hands it to AddElementEditor, the constructor runs InitializeComponent to
 * set font and text colour, and Dispose frees the designer container before the base class cleans
 * up.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using TELDEDOR.Hyd.ConfigurationTools;
using TELDEDOR.HostTools.Common.EngineFrameworkClr;

namespace TELDEDOR.HostTools.ConfigApp.Controls
{
    /// <summary>
    /// Value editor for values with an Enumeration type
    /// </summary>
    public sealed class ValueEditorEnum : ValueEditorBase
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Factory method to create the element editor
        /// </summary>
        /// <returns>True if no errors were stored</returns>
        protected internal override Boolean CreateElementEditor()
        {
            MessageHandler.DebugEntry();
            ElementEditorBase editor = new ElementEditorEnum();
            AddElementEditor(editor);
            // A new expression never yields null, so success is true whenever AddElementEditor
            // returns without throwing.
            Boolean success = editor != null;
            MessageHandler.DebugExit();
            return success;
        }
        #region Construction and Destruction

        public /* construct */ ValueEditorEnum()
        {
            MessageHandler.DebugEntry();
            InitializeComponent();
            MessageHandler.DebugExit();
        }
        #endregion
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
        /// Layout is suspended while the font, colour and name are set, so the control is laid out
        /// once, at ResumeLayout.
        /// </summary>
        private void InitializeComponent()
        {
                this.SuspendLayout();
            // 
            // ValueEditorEnum
            // 
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Name = "ValueEditorEnum";
             this.ResumeLayout(false);

        }
        #endregion
    }
}
