using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace TELDEDOR.HostTools.ConfigApp.Controls
{
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1309:FieldNamesMustNotBeginWithUnderscore", Justification = "TELDEDOR Coding Style")]
    public sealed partial class ValueEditorStruct
    {

        #region Designer code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;


        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ValueEditorStruct
            // 
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Name = "ValueEditorStruct";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
