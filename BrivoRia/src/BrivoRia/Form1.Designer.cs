namespace BrivoRia
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.mnuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel4 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel3 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripPictureBoxUsb = new System.Windows.Forms.ToolStripStatusLabel();
            this.lvwComputers = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.lstLog = new System.Windows.Forms.ListBox();
            this.mnuLog = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.togToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.chkShowLog = new System.Windows.Forms.CheckBox();
            this.btnShowLog = new System.Windows.Forms.Button();
            this.btnClearLog = new System.Windows.Forms.Button();
            this.btnScan = new System.Windows.Forms.Button();
            this.btnVersion = new System.Windows.Forms.Button();
            this.btnTime = new System.Windows.Forms.Button();
            this.btnPing = new System.Windows.Forms.Button();
            this.btnRemoveTerminal = new System.Windows.Forms.Button();
            this.btnConnect = new System.Windows.Forms.Button();
            this.chkAll = new System.Windows.Forms.CheckBox();
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.mnuLog.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Font = new System.Drawing.Font(StringTable.ResourceStrings.Get(468), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFile});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = StringTable.ResourceStrings.Get(484);
            this.menuStrip1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.menuStrip1.Size = new System.Drawing.Size(666, 24);
            this.menuStrip1.TabIndex = 5;
            this.menuStrip1.Text = StringTable.ResourceStrings.Get(484);
            // 
            // mnuFile
            // 
            this.mnuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuSettings,
            this.toolStripSeparator1,
            this.toolStripMenuItem2});
            this.mnuFile.Name = StringTable.ResourceStrings.Get(508);
            this.mnuFile.Size = new System.Drawing.Size(40, 20);
            this.mnuFile.Text = StringTable.ResourceStrings.Get(554);
            // 
            // mnuSettings
            // 
            this.mnuSettings.Image = ((System.Drawing.Image)(BrivoRia.Properties.Resources.BitmapResource15()));
            this.mnuSettings.Name = StringTable.ResourceStrings.Get(566);
            this.mnuSettings.Size = new System.Drawing.Size(114, 22);
            this.mnuSettings.Text = StringTable.ResourceStrings.Get(600);
            this.mnuSettings.Click += new System.EventHandler(this.mnuSettings_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = StringTable.ResourceStrings.Get(618);
            this.toolStripSeparator1.Size = new System.Drawing.Size(111, 6);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Image = ((System.Drawing.Image)(BrivoRia.Properties.Resources.BitmapResource11()));
            this.toolStripMenuItem2.Name = StringTable.ResourceStrings.Get(658);
            this.toolStripMenuItem2.Size = new System.Drawing.Size(114, 22);
            this.toolStripMenuItem2.Text = StringTable.ResourceStrings.Get(686);
            this.toolStripMenuItem2.Click += new System.EventHandler(this.toolStripMenuItem2_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel4,
            this.toolStripStatusLabel1,
            this.toolStripStatusLabel3,
            this.toolStripPictureBoxUsb});
            this.statusStrip1.Location = new System.Drawing.Point(0, 412);
            this.statusStrip1.Name = StringTable.ResourceStrings.Get(698);
            this.statusStrip1.Size = new System.Drawing.Size(666, 26);
            this.statusStrip1.TabIndex = 6;
            this.statusStrip1.Text = StringTable.ResourceStrings.Get(698);
            // 
            // toolStripStatusLabel4
            // 
            this.toolStripStatusLabel4.Font = new System.Drawing.Font(StringTable.ResourceStrings.Get(726), 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripStatusLabel4.ForeColor = System.Drawing.Color.DimGray;
            this.toolStripStatusLabel4.Name = StringTable.ResourceStrings.Get(746);
            this.toolStripStatusLabel4.Padding = new System.Windows.Forms.Padding(3);
            this.toolStripStatusLabel4.Size = new System.Drawing.Size(97, 21);
            this.toolStripStatusLabel4.Text = StringTable.ResourceStrings.Get(782);
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = StringTable.ResourceStrings.Get(812);
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(532, 21);
            this.toolStripStatusLabel1.Spring = true;
            // 
            // toolStripStatusLabel3
            // 
            this.toolStripStatusLabel3.Font = new System.Drawing.Font(StringTable.ResourceStrings.Get(726), 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripStatusLabel3.ForeColor = System.Drawing.Color.DimGray;
            this.toolStripStatusLabel3.Name = StringTable.ResourceStrings.Get(858);
            this.toolStripStatusLabel3.Padding = new System.Windows.Forms.Padding(3);
            this.toolStripStatusLabel3.Size = new System.Drawing.Size(6, 21);
            // 
            // toolStripPictureBoxUsb
            // 
            this.toolStripPictureBoxUsb.Image = ((System.Drawing.Image)(BrivoRia.Properties.Resources.BitmapResource02()));
            this.toolStripPictureBoxUsb.Name = StringTable.ResourceStrings.Get(882);
            this.toolStripPictureBoxUsb.Size = new System.Drawing.Size(16, 21);
            // 
            // lvwComputers
            // 
            this.lvwComputers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvwComputers.CheckBoxes = true;
            this.lvwComputers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.lvwComputers.FullRowSelect = true;
            this.lvwComputers.HideSelection = false;
            this.lvwComputers.Location = new System.Drawing.Point(12, 36);
            this.lvwComputers.MultiSelect = false;
            this.lvwComputers.Name = StringTable.ResourceStrings.Get(928);
            this.lvwComputers.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lvwComputers.Size = new System.Drawing.Size(497, 200);
            this.lvwComputers.TabIndex = 8;
            this.lvwComputers.UseCompatibleStateImageBehavior = false;
            this.lvwComputers.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = StringTable.ResourceStrings.Get(954);
            this.columnHeader1.Width = 100;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = StringTable.ResourceStrings.Get(966);
            this.columnHeader2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = StringTable.ResourceStrings.Get(978);
            this.columnHeader3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeader3.Width = 150;
            // 
            // lstLog
            // 
            this.lstLog.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstLog.BackColor = System.Drawing.Color.Black;
            this.lstLog.ForeColor = System.Drawing.Color.White;
            this.lstLog.FormattingEnabled = true;
            this.lstLog.HorizontalScrollbar = true;
            this.lstLog.Location = new System.Drawing.Point(12, 246);
            this.lstLog.Name = StringTable.ResourceStrings.Get(992);
            this.lstLog.Size = new System.Drawing.Size(642, 134);
            this.lstLog.TabIndex = 15;
            this.lstLog.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lstLog_MouseDoubleClick);
            // 
            // mnuLog
            // 
            this.mnuLog.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.togToolStripMenuItem});
            this.mnuLog.Name = StringTable.ResourceStrings.Get(1006);
            this.mnuLog.Size = new System.Drawing.Size(157, 26);
            // 
            // togToolStripMenuItem
            // 
            this.togToolStripMenuItem.Font = new System.Drawing.Font(StringTable.ResourceStrings.Get(468), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.togToolStripMenuItem.Image = ((System.Drawing.Image)(BrivoRia.Properties.Resources.BitmapResource12()));
            this.togToolStripMenuItem.Name = StringTable.ResourceStrings.Get(1044);
            this.togToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.togToolStripMenuItem.Text = StringTable.ResourceStrings.Get(1074);
            this.togToolStripMenuItem.Click += new System.EventHandler(this.togToolStripMenuItem_Click);
            // 
            // chkShowLog
            // 
            this.chkShowLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkShowLog.AutoSize = true;
            this.chkShowLog.Checked = true;
            this.chkShowLog.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkShowLog.Location = new System.Drawing.Point(12, 387);
            this.chkShowLog.Name = StringTable.ResourceStrings.Get(1104);
            this.chkShowLog.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.chkShowLog.Size = new System.Drawing.Size(139, 17);
            this.chkShowLog.TabIndex = 18;
            this.chkShowLog.Text = StringTable.ResourceStrings.Get(1148);
            this.chkShowLog.UseVisualStyleBackColor = true;
            // 
            // btnShowLog
            // 
            this.btnShowLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnShowLog.Image = ((System.Drawing.Image)(BrivoRia.Properties.Resources.BitmapResource06()));
            this.btnShowLog.Location = new System.Drawing.Point(581, 383);
            this.btnShowLog.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.btnShowLog.Name = StringTable.ResourceStrings.Get(1194);
            this.btnShowLog.Size = new System.Drawing.Size(35, 26);
            this.btnShowLog.TabIndex = 20;
            this.btnShowLog.UseVisualStyleBackColor = true;
            this.btnShowLog.Click += new System.EventHandler(this.btnShowLog_Click);
            // 
            // btnClearLog
            // 
            this.btnClearLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClearLog.Image = ((System.Drawing.Image)(BrivoRia.Properties.Resources.BitmapResource12()));
            this.btnClearLog.Location = new System.Drawing.Point(619, 383);
            this.btnClearLog.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.btnClearLog.Name = StringTable.ResourceStrings.Get(1218);
            this.btnClearLog.Size = new System.Drawing.Size(35, 26);
            this.btnClearLog.TabIndex = 19;
            this.btnClearLog.UseVisualStyleBackColor = true;
            this.btnClearLog.Click += new System.EventHandler(this.btnClearLog_Click);
            // 
            // btnScan
            // 
            this.btnScan.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnScan.Enabled = false;
            this.btnScan.Image = ((System.Drawing.Image)(BrivoRia.Properties.Resources.BitmapResource17()));
            this.btnScan.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnScan.Location = new System.Drawing.Point(516, 210);
            this.btnScan.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.btnScan.Name = StringTable.ResourceStrings.Get(1238);
            this.btnScan.Size = new System.Drawing.Size(138, 26);
            this.btnScan.TabIndex = 17;
            this.btnScan.Text = StringTable.ResourceStrings.Get(1268);
            this.btnScan.UseVisualStyleBackColor = true;
            this.btnScan.Click += new System.EventHandler(this.btnScan_Click);
            // 
            // btnVersion
            // 
            this.btnVersion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnVersion.Enabled = false;
            this.btnVersion.Image = ((System.Drawing.Image)(BrivoRia.Properties.Resources.BitmapResource09()));
            this.btnVersion.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnVersion.Location = new System.Drawing.Point(516, 181);
            this.btnVersion.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.btnVersion.Name = StringTable.ResourceStrings.Get(1304);
            this.btnVersion.Size = new System.Drawing.Size(138, 26);
            this.btnVersion.TabIndex = 16;
            this.btnVersion.Text = StringTable.ResourceStrings.Get(1356);
            this.btnVersion.UseVisualStyleBackColor = true;
            this.btnVersion.Click += new System.EventHandler(this.btnVersion_Click);
            // 
            // btnTime
            // 
            this.btnTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTime.Enabled = false;
            this.btnTime.Image = ((System.Drawing.Image)(BrivoRia.Properties.Resources.BitmapResource16()));
            this.btnTime.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnTime.Location = new System.Drawing.Point(516, 152);
            this.btnTime.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.btnTime.Name = StringTable.ResourceStrings.Get(1400);
            this.btnTime.Size = new System.Drawing.Size(138, 26);
            this.btnTime.TabIndex = 13;
            this.btnTime.Text = StringTable.ResourceStrings.Get(1424);
            this.btnTime.UseVisualStyleBackColor = true;
            this.btnTime.Click += new System.EventHandler(this.btnTime_Click);
            // 
            // btnPing
            // 
            this.btnPing.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPing.Enabled = false;
            this.btnPing.Image = ((System.Drawing.Image)(BrivoRia.Properties.Resources.PingImage()));
            this.btnPing.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPing.Location = new System.Drawing.Point(516, 94);
            this.btnPing.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.btnPing.Name = StringTable.ResourceStrings.Get(1448);
            this.btnPing.Size = new System.Drawing.Size(138, 26);
            this.btnPing.TabIndex = 10;
            this.btnPing.Text = StringTable.ResourceStrings.Get(1480);
            this.btnPing.UseVisualStyleBackColor = true;
            this.btnPing.Click += new System.EventHandler(this.btnPing_Click);
            // 
            // btnRemoveTerminal
            // 
            this.btnRemoveTerminal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemoveTerminal.Enabled = false;
            this.btnRemoveTerminal.Image = ((System.Drawing.Image)(BrivoRia.Properties.Resources.BitmapResource10()));
            this.btnRemoveTerminal.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnRemoveTerminal.Location = new System.Drawing.Point(516, 65);
            this.btnRemoveTerminal.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.btnRemoveTerminal.Name = StringTable.ResourceStrings.Get(1500);
            this.btnRemoveTerminal.Size = new System.Drawing.Size(138, 26);
            this.btnRemoveTerminal.TabIndex = 9;
            this.btnRemoveTerminal.Text = StringTable.ResourceStrings.Get(1522);
            this.btnRemoveTerminal.UseVisualStyleBackColor = true;
            this.btnRemoveTerminal.Click += new System.EventHandler(this.btnRemoveTerminal_Click);
            // 
            // btnConnect
            // 
            this.btnConnect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnConnect.Enabled = false;
            this.btnConnect.Image = ((System.Drawing.Image)(BrivoRia.Properties.Resources.BitmapResource05()));
            this.btnConnect.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnConnect.Location = new System.Drawing.Point(516, 36);
            this.btnConnect.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.btnConnect.Name = StringTable.ResourceStrings.Get(1532);
            this.btnConnect.Size = new System.Drawing.Size(138, 26);
            this.btnConnect.TabIndex = 7;
            this.btnConnect.Text = StringTable.ResourceStrings.Get(1548);
            this.btnConnect.UseVisualStyleBackColor = true;
            this.btnConnect.Click += new System.EventHandler(this.btnConnectScale_Click);
            // 
            // chkAll
            // 
            this.chkAll.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkAll.Image = ((System.Drawing.Image)(BrivoRia.Properties.Resources.BitmapResource13()));
            this.chkAll.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.chkAll.Location = new System.Drawing.Point(516, 123);
            this.chkAll.Name = StringTable.ResourceStrings.Get(1560);
            this.chkAll.Size = new System.Drawing.Size(138, 26);
            this.chkAll.TabIndex = 21;
            this.chkAll.Text = StringTable.ResourceStrings.Get(1582);
            this.chkAll.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.chkAll.UseVisualStyleBackColor = true;
            this.chkAll.CheckedChanged += new System.EventHandler(this.chkAll_CheckedChanged);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(666, 438);
            this.Controls.Add(this.chkAll);
            this.Controls.Add(this.btnShowLog);
            this.Controls.Add(this.btnClearLog);
            this.Controls.Add(this.chkShowLog);
            this.Controls.Add(this.btnScan);
            this.Controls.Add(this.btnVersion);
            this.Controls.Add(this.lstLog);
            this.Controls.Add(this.btnTime);
            this.Controls.Add(this.btnPing);
            this.Controls.Add(this.btnRemoveTerminal);
            this.Controls.Add(this.lvwComputers);
            this.Controls.Add(this.btnConnect);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.Font = new System.Drawing.Font(StringTable.ResourceStrings.Get(468), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject(StringTable.ResourceStrings.Get(1612))));
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = StringTable.ResourceStrings.Get(1636);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = StringTable.ResourceStrings.Get(1650);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.mnuLog.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem mnuFile;
        private System.Windows.Forms.ToolStripMenuItem mnuSettings;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.Button btnPing;
        private System.Windows.Forms.Button btnRemoveTerminal;
        private System.Windows.Forms.ListView lvwComputers;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.Button btnConnect;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.Button btnTime;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel4;
        private System.Windows.Forms.ListBox lstLog;
        private System.Windows.Forms.ContextMenuStrip mnuLog;
        private System.Windows.Forms.ToolStripMenuItem togToolStripMenuItem;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel3;
        private System.Windows.Forms.Button btnVersion;
        private System.Windows.Forms.ToolStripStatusLabel toolStripPictureBoxUsb;
        private System.Windows.Forms.Button btnScan;
        private System.Windows.Forms.CheckBox chkShowLog;
        private System.Windows.Forms.Button btnClearLog;
        private System.Windows.Forms.Button btnShowLog;
        private System.Windows.Forms.CheckBox chkAll;
    }
}
