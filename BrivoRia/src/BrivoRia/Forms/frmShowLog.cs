/*
 * Shows a block of text in a fixed tool window whose read-only, multi-line text box fills the
 * form. The caller sets LogText, and the Load handler copies it into the box.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace BrivoRia.Forms
{
    /// <summary>
    /// فرم نمایش متن لاگ
    /// </summary>
    public class frmShowLog : Form
    {
        private string _LogText;
        private System.ComponentModel.IContainer components = null;
        private TextBox txtLog;

        /// <summary>
        /// متن برای نمایش
        /// </summary>
        public string LogText
        {
            // Write-only and read only once, in Load, so it must be set before the form is shown.
            // Later changes never reach the box.
            set { _LogText = value; }
        }

        /// <summary>
        /// سازنده کلاس
        /// </summary>
        public frmShowLog()
        {
            InitializeComponent();
        }

        private void frmShowLog_Load(object sender, EventArgs e)
        {
            txtLog.Text = _LogText;
            txtLog.Select(0, 0);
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
            this.txtLog = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // txtLog
            // 
            this.txtLog.AcceptsReturn = true;
            this.txtLog.BackColor = System.Drawing.Color.White;
            this.txtLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtLog.ForeColor = System.Drawing.Color.Black;
            this.txtLog.Location = new System.Drawing.Point(0, 0);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.txtLog.Size = new System.Drawing.Size(666, 130);
            this.txtLog.TabIndex = 9;
            // 
            // frmShowLog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(666, 130);
            this.Controls.Add(this.txtLog);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.Name = "frmShowLog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "لاگ";
            this.Load += new System.EventHandler(this.frmShowLog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
