/*
 * Modal dialog that asks for a terminal's IP address and port. OK and Cancel close it with the
 * matching DialogResult, and the caller then reads IPAddress and Port. Neither property checks the
 * values beyond what the controls enforce.
 */
using System.Windows.Forms;

namespace BrivoRia.Forms
{
    /// <summary>
    /// فرم دریافت آدرس و پورت پایانه
    /// </summary>
    public class frmScaleInfo : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label lblIP;
        private TextBox txtIP;
        private Label lblPort;
        private NumericUpDown numPort;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>
        /// آدرس آی‌پی پایانه
        /// </summary>
        public string IPAddress
        {
            // The text is returned as typed, less surrounding spaces, with no check that it is a
            // valid address.
            get { return txtIP.Text.Trim(); }
        }

        /// <summary>
        /// شماره پورت پایانه
        /// </summary>
        public int Port
        {
            // Minimum and Maximum hold the spinner between 1 and 65535, so the cast always fits in
            // an int.
            get { return (int)numPort.Value; }
        }

        public frmScaleInfo()
        {
            InitializeComponent();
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
            this.lblIP = new System.Windows.Forms.Label();
            this.txtIP = new System.Windows.Forms.TextBox();
            this.lblPort = new System.Windows.Forms.Label();
            this.numPort = new System.Windows.Forms.NumericUpDown();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblIP
            // 
            this.lblIP.Location = new System.Drawing.Point(180, 15);
            this.lblIP.Size = new System.Drawing.Size(70, 20);
            this.lblIP.Text = "آدرس آی‌پی";
            // 
            // txtIP
            // 
            this.txtIP.Location = new System.Drawing.Point(12, 12);
            this.txtIP.Size = new System.Drawing.Size(160, 20);
            this.txtIP.TabIndex = 0;
            // 
            // lblPort
            // 
            this.lblPort.Location = new System.Drawing.Point(180, 43);
            this.lblPort.Size = new System.Drawing.Size(70, 20);
            this.lblPort.Text = "پورت";
            // 
            // numPort
            // 
            this.numPort.Location = new System.Drawing.Point(12, 40);
            this.numPort.Maximum = 65535;
            this.numPort.Minimum = 1;
            this.numPort.Size = new System.Drawing.Size(160, 20);
            this.numPort.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(97, 72);
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "تایید";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(12, 72);
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "انصراف";
            // 
            // frmScaleInfo
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(262, 107);
            this.Controls.Add(this.lblIP);
            this.Controls.Add(this.txtIP);
            this.Controls.Add(this.lblPort);
            this.Controls.Add(this.numPort);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.Name = "frmScaleInfo";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "پایانه";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
