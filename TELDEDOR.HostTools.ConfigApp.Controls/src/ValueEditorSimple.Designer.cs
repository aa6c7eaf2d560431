using System.Drawing;

namespace TELDEDOR.HostTools.ConfigApp.Controls
{
    public sealed partial class ValueEditorSimple
    {
        #region Designer code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this.SuspendLayout();
                    
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Name = "ValueEditorSimple";
            
            this.ResumeLayout(false);
        }


        #endregion
    }
}
