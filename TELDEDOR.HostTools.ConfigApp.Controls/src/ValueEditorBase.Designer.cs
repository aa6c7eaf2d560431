using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

using TELDEDOR.Hyd.ConfigurationTools;
using DescriptionAttribute = System.ComponentModel.DescriptionAttribute;

namespace TELDEDOR.HostTools.ConfigApp.Controls
{
    public abstract partial class ValueEditorBase
    {
        #region Concrete class to enbale generics for use in .Net forms designer

        internal class ConcreteValueEditorBase : ValueEditorBase
        {
            protected internal override bool CreateElementEditor()
            {
                return (false);
            }
        }

        #endregion


        #region Component Designer generated code

        private IContainer components;
        private ErrorProvider errorProvider1;
        private Panel controlContainer;
        private Label labelErrorProviderHook;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.controlContainer = new System.Windows.Forms.Panel();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.labelErrorProviderHook = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // controlContainer
            // 
            this.controlContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.controlContainer.BackColor = System.Drawing.SystemColors.Control;
            this.controlContainer.Location = new System.Drawing.Point(3, 3);
            this.controlContainer.Name = "controlContainer";
            this.controlContainer.Size = new System.Drawing.Size(134, 109);
            this.controlContainer.TabIndex = 40;
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // labelErrorProviderHook
            // 
            this.labelErrorProviderHook.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelErrorProviderHook.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelErrorProviderHook.Location = new System.Drawing.Point(120, 3);
            this.labelErrorProviderHook.Name = "labelErrorProviderHook";
            this.labelErrorProviderHook.Size = new System.Drawing.Size(0, 16);
            this.labelErrorProviderHook.TabIndex = 42;
            // 
            // ValueEditorBase
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.labelErrorProviderHook);
            this.Controls.Add(this.controlContainer);
            this.Name = "ValueEditorBase";
            this.Size = new System.Drawing.Size(140, 115);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
