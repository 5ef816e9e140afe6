/*
 * Dialog that edits the database connection settings kept in the static SettingsStore. On Load it
 * reloads the store and copies each value into a field. OK copies the fields back, saves, and sets
 * DialogResult to OK, which closes the modal form. Cancel only closes it, so the store keeps its
 * values. The controls are built in code: AddField stacks the five labelled text boxes, and the
 * check box and buttons follow them.
 */
using System;
using System.Windows.Forms;
using Configuration;

namespace BrivoRia.Forms
{
    /// <summary>
    /// فرم تنظیمات اتصال به بانک اطلاعات
    /// </summary>
    public class frmSettings : Form
    {
        private System.ComponentModel.IContainer components = null;
        private TextBox txtServer;
        private TextBox txtDatabase;
        private TextBox txtUserId;
        private TextBox txtPassword;
        private TextBox txtConnectionString;
        private CheckBox chkDirect;
        private Button btnOK;
        private Button btnCancel;

        public frmSettings()
        {
            InitializeComponent();
        }

        private void frmSettings_Load(object sender, EventArgs e)
        {
            // Reloading before filling the fields makes them show the saved values rather than
            // whatever the static store held in memory.
            SettingsStore.LoadSettings();
            txtServer.Text = SettingsStore.DatabaseServer;
            txtDatabase.Text = SettingsStore.DatabaseName;
            txtUserId.Text = SettingsStore.UserId;
            txtPassword.Text = SettingsStore.Password;
            txtConnectionString.Text = SettingsStore.DirectConnectionString;
            chkDirect.Checked = SettingsStore.IsDirectConnectionString;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            SettingsStore.DatabaseServer = txtServer.Text;
            SettingsStore.DatabaseName = txtDatabase.Text;
            SettingsStore.UserId = txtUserId.Text;
            SettingsStore.Password = txtPassword.Text;
            SettingsStore.DirectConnectionString = txtConnectionString.Text;
            SettingsStore.IsDirectConnectionString = chkDirect.Checked;
            // Saving comes before DialogResult is set, because setting DialogResult on a modal
            // form closes it.
            SettingsStore.SaveSettings();
            this.DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// One labelled text box a row, right to left, from the top.
        /// </summary>
        private TextBox AddField(string label, int row)
        {
            Label lbl = new Label();
            // Each row sits 28 pixels below the one before; row 3, for example, puts the label at
            // y 15+84=99 and the box at 12+84=96. The label is 3 pixels lower so it lines up with
            // the box's text, and it is placed to the right of the box at x 262.
            lbl.Location = new System.Drawing.Point(262, 15 + row * 28);
            lbl.Size = new System.Drawing.Size(100, 20);
            lbl.Text = label;
            TextBox txt = new TextBox();
            txt.Location = new System.Drawing.Point(12, 12 + row * 28);
            txt.Size = new System.Drawing.Size(240, 20);
            // Tab order follows the rows, 0 to 4, so the check box (5) and the buttons (6, 7) come
            // after the text fields.
            txt.TabIndex = row;
            this.Controls.Add(lbl);
            this.Controls.Add(txt);
            return txt;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.txtServer = AddField("سرور", 0);
            this.txtDatabase = AddField("بانک اطلاعات", 1);
            this.txtUserId = AddField("نام کاربر", 2);
            this.txtPassword = AddField("رمز عبور", 3);
            this.txtPassword.PasswordChar = '*';
            this.txtConnectionString = AddField("رشته اتصال", 4);
            // 
            // chkDirect
            // 
            this.chkDirect = new System.Windows.Forms.CheckBox();
            this.chkDirect.Location = new System.Drawing.Point(12, 152);
            this.chkDirect.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.chkDirect.Size = new System.Drawing.Size(350, 20);
            this.chkDirect.TabIndex = 5;
            this.chkDirect.Text = "استفاده از رشته اتصال";
            // 
            // btnOK
            // 
            this.btnOK = new System.Windows.Forms.Button();
            this.btnOK.Location = new System.Drawing.Point(97, 184);
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "تایید";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(12, 184);
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "انصراف";
            // 
            // frmSettings
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(374, 219);
            this.Controls.Add(this.chkDirect);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.Name = "frmSettings";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "تنظیمات";
            this.Load += new System.EventHandler(this.frmSettings_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
