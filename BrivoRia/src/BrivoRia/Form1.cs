/*
 * Main window of a tray program that keeps a list of terminals and sends them time, ping, version
 * and product-list commands, then logs their replies. The constructor links a WorkstationManager
 * to the list view and to its error and invoice events. Form1_Load then starts the invoice file
 * watcher, loads the terminals, applies stored settings and hooks the list and log events. Most
 * results reach lstLog through AddTextWindows, which moves the call onto the UI thread.
 * lvwComputers_ItemsChanged sets which buttons are enabled after each change, and
 * btnScan_ClickFindExternal locks them while a product list is sent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using BrivoRia.Class;
using BrivoRia.Forms;
using Configuration;
using ExcelImport;
using ProductFileImport;
using WorkstationManagement;
using WorkstationFileSync;
using Selvaren.Net;
using Selvaren.Model;
using Selvaren.Service.Common;
namespace BrivoRia
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Tray icon that stays after the window is hidden. Form1_Load sets its icon and text, and
        /// OnFormClosing disposes it when the program really exits.
        /// </summary>
        NotifyIcon NotifyIcon1 = new NotifyIcon();
        /// <summary>
        /// تابعی که تغییر در درایوهای جانبی را بررسی میکند
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            // Only WParam is tested, whatever the message code. Either of the two values starts a
            // new drive scan.
            IntPtr param = m.WParam;
            Int64 value = param.ToInt64();
            if (value == 0x8000 || value == 0x8004)
            {
                // Runs before base.WndProc, so the status icon is updated before the message gets
                // its default handling.
                DetectUSBDrive();
            }
            base.WndProc(ref m);
        }
        /// <summary>
        /// تابعی که در صورت وجود فلش پیام درج حافظه فلش را نمایش میدهد در غیر صورت خیر
        /// </summary>
        private void DetectUSBDrive()
        {
            // Stops at the first removable drive it finds and shows the icon. The line after the
            // loop hides the icon only when no drive is removable, including when there are no
            // drives at all.
            foreach (DriveInfo DInfo in DriveInfo.GetDrives())
            {
                if (DInfo.DriveType == DriveType.Removable)
                {
                    toolStripPictureBoxUsb.Visible = true;
                    return;
                }
            }
            toolStripPictureBoxUsb.Visible = false;
        }
        /// <summary>
        /// تعریف تابع بازنشاندن فرم
        /// </summary>
        /// <param name="hWnd"></param>
        /// <returns></returns>
        [DllImport("User32.dll")]
        public static extern int SetForegroundWindow(int hWnd);
        /// <summary>
        /// متغیر تقویم
        /// </summary>
        PersianCalendar pc = new PersianCalendar();
        /// <summary>
        /// Started in Form1_Load and stopped and disposed in OnFormClosing. Its log lines come back
        /// through watcher_LogMessage.
        /// </summary>
        InvoiceFileWatcher watcher = new InvoiceFileWatcher();
        /// <summary>
        /// Created only after InitializeComponent, because the constructor passes it lvwComputers,
        /// which must already exist.
        /// </summary>
        WorkstationManager manager;
        /// <summary>
        /// سازنده کلاس فرم
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            // After this call the manager fills and updates the terminal list view. Form1_Load
            // calls LoadWorkstations later to load the stored terminals into it.
            manager = new WorkstationManager();
            manager.SetWorkstationListView(this.lvwComputers);
            manager.AddErrorOccurred(new WorkstationManager.ErrorHandler(manager_ShowMessageEvent));
            manager.AddInvoiceReceived(new WorkstationManager.InvoiceReceivedHandler(manager_ShowInformationEvent));
        }

        /// <summary>
        /// Logs only the receipt number, and only while chkShowLog is ticked. The details and
        /// change arguments are not used here.
        /// </summary>
        void manager_ShowInformationEvent(Workstation workstation, Selvaren.Model.netReceiptHeader receipt, IList<Selvaren.Model.netReceiptDetail> itemdetail, int change)
        {
            if (chkShowLog.Checked)
            {
                string str = "" + receipt.Receipt_no.ToString();
                AddLogWindows(workstation, str);
            }
        }

        void manager_ShowMessageEvent(string message)
        {
            AddTextWindows(message);
        }

        void watcher_LogMessage(string message)
        {
            // Adds a fixed resource prefix so lines from the watcher can be told apart from
            // manager errors in the shared log.
            AddTextWindows(StringTable.ResourceStrings.Get(96) + message);
        }
        /// <summary>
        /// کلیک برروی دکمه بازنشاندن فرم
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NotifyIcon1_Click(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Normal;
            this.BringToFront();
        }

        private void ShowMessage(string msg)
        {
            // May be called from a worker task. Invoke blocks the caller and runs the same method
            // again on the UI thread, where the message box is shown.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    this.ShowMessage(msg);
                }));
                return;
            }
            MessageBox.Show(msg, StringTable.ResourceStrings.Get(40), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // When the user closes the window it is cancelled and the form only goes to the tray.
            // Other reasons, such as Application.Exit from the File menu, go on to the shutdown
            // below.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                ShowInTaskbar = false;
                this.Hide();
                return;
            }
            // Workstations are shut down before the watcher is stopped and disposed, then the
            // tray icon is removed. The form's own close runs last.
            manager.ShutdownWorkstations();
            watcher.Stop();
            watcher.Dispose();
            NotifyIcon1.Dispose();
            base.OnFormClosing(e);
        }

        /// <summary>
        /// بارگذاری اطلاعات در زمان لود فرم
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form1_Load(object sender, EventArgs e)
        {
            try
            {
                // Keeps the form hidden at start so the program opens in the tray. The tray icon
                // click later shows it.
                this.Visible = false;
                toolStripStatusLabel4.Text = "نسخه برنامه : " + Application.ProductVersion;
                DisplayData();
                // The watcher is started before its message handler is added, and before the
                // terminals are loaded.
                watcher.Start();
                watcher.AddMessageHandler(new InvoiceFileWatcher.LogMessageHandler(watcher_LogMessage));
                manager.LoadWorkstations();
                lvwComputers.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(lvwComputers_ItemSelectionChanged);
                lvwComputers.ItemChecked += new ItemCheckedEventHandler(lvwComputers_ItemChecked);
                lstLog.MouseDown += new MouseEventHandler(lstLog_MouseDown);
                lstLog.SelectionMode = SelectionMode.One;

                NotifyIcon1.Icon = this.Icon;
                NotifyIcon1.Visible = true;
                // The tray Click event is wired to NotifyIcon1_DoubleClick, which also turns
                // ShowInTaskbar back on after a user close has hidden the form.
                NotifyIcon1.Click += new EventHandler(NotifyIcon1_DoubleClick);
                NotifyIcon1.Text = this.Text + " - نسخه " + Application.ProductVersion;
                NotifyIcon1.Visible = true;
                // Loads the settings and fills GlobalData, as is done again after the settings
                // dialog returns OK.
                this.SettingCommand();
                // The task hands drive detection and the checkbox and button updates back to the
                // UI thread through Invoke, since DetectUSBDrive sets a status strip item.
                Task.Factory.StartNew(() =>
                {
                    this.Invoke(new Action(() =>
                    {
                        DetectUSBDrive();
                        // When terminals were loaded, chkAll starts ticked. Its CheckedChanged
                        // handler then locks the list and turns invoice reading on in the manager.
                        if (lvwComputers.Items.Count > 0)
                        {
                            chkAll.Checked = true;
                        }
                        else
                            chkAll.Checked = false;
                        // Called directly because when chkAll already has the value set above,
                        // CheckedChanged does not fire and the buttons would keep their designer
                        // state, which is disabled.
                        this.lvwComputers_ItemsChanged();
                    }));
                });

                this.BringToFront();
            }
            catch (Exception ex)
            {
                // Any failure during load is shown as a plain message box, and the steps after the
                // failing one are skipped.
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// نمایش تاریخ و ساعت در نوار پایین فرم
        /// </summary>
        private void DisplayData()
        {
            // Builds year/month/day from the Persian calendar with no zero padding, so months and
            // days below ten take one digit. The label is written only when the text differs.
            string tar = string.Format("{0}/{1}/{2}", pc.GetYear(DateTime.Now), pc.GetMonth(DateTime.Now), pc.GetDayOfMonth(DateTime.Now));
            if (toolStripStatusLabel3.Text != tar)
            {
                toolStripStatusLabel3.Text = tar;
            }
        }
        /// <summary>
        /// نمایش منوی راست کلیک از کنترل نمایش پیاما
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void lstLog_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Opens the log context menu at the click point, turned into screen coordinates.
                // Its one item clears the log.
                mnuLog.Show(lstLog.PointToScreen(e.Location));
            }
        }
        /// <summary>
        /// کلیک برروی دکمه بازنشاندن فرم
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NotifyIcon1_DoubleClick(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Normal;
            ShowInTaskbar = true;
            this.Show();
            this.BringToFront();
        }
        /// <summary>
        /// کلیک برروی دکمه بازنشاندن فرم
        /// </summary>
        private void VisibleForm()
        {
            WindowState = FormWindowState.Normal;
            ShowInTaskbar = true;
            this.Show();
            this.Focus();
            this.BringToFront();
        }
        /// <summary>
        /// عملکرد دکمه کامپیوتر ها
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void lvwComputers_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            lvwComputers_ItemsChanged();
        }
        /// <summary>
        /// عملکرد دکمه کامپیوتر ها
        /// </summary>
        private void lvwComputers_ItemsChanged()
        {
            // Can be reached from worker tasks in btnScan_Click, so it moves itself onto the UI
            // thread first.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    this.lvwComputers_ItemsChanged();
                }));
                return;
            }
            // Resets the wait cursor set by btnScan_Click, which is why the send task ends by
            // calling this method.
            this.Cursor = Cursors.Default;
            // With no terminals chkAll is disabled. btnRemoveTerminal is updated only when the
            // list has items, and then it is enabled only while one item is selected.
            if (lvwComputers.Items.Count == 0)
            {
                chkAll.Enabled = false;
            }
            else
            {
                chkAll.Enabled = true;
                btnRemoveTerminal.Enabled = lvwComputers.SelectedItems.Count > 0;
            }
            if (chkAll.Checked)
            {
                // While chkAll is ticked the list and every command button are locked and any
                // selection is cleared. Example: ticking chkAll with three terminals checked still
                // disables Scan, Ping, Time and Version.
                btnConnect.Enabled = false;
                lvwComputers.SelectedItems.Clear();
                btnScan.Enabled = btnConnect.Enabled = btnPing.Enabled = btnTime.Enabled = lvwComputers.Enabled = btnVersion.Enabled = false;
            }
            else
            {
                // With chkAll clear, Connect and the list are always enabled, while Scan, Ping,
                // Time and Version need at least one checked terminal. Example: zero checked
                // leaves them disabled, one checked enables all four.
                btnConnect.Enabled = lvwComputers.Enabled = true;
                btnScan.Enabled = btnPing.Enabled = btnTime.Enabled = btnVersion.Enabled = lvwComputers.CheckedItems.Count > 0;
            }
        }
        /// <summary>
        /// عملکرد برروی دکمه وصل شدن به سیستم
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConnectScale_Click(object sender, EventArgs e)
        {
            BrivoRia.Forms.frmScaleInfo frm = new BrivoRia.Forms.frmScaleInfo();
            if (frm.ShowDialog(this) == DialogResult.OK)
            {
                // The terminal list is saved only when the add returns OK. Any other
                // result is written to the log as the enum name and nothing is saved.
                CommandResult s = manager.AddWorkstation(frm.IPAddress, frm.Port, true);
                if (s == CommandResult.OK)
                {
                    // Saved right after a successful add, so the stored list includes the new
                    // terminal.
                    manager.SaveWorkstations();
                }
                else
                    AddTextWindows(s.ToString());
            }
        }
        /// <summary>
        /// افزودن پیام جدید به لیست پیام های سیستم
        /// </summary>
        /// <param name="text"></param>
        private void AddTextWindows(string text)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    this.AddTextWindows(text);
                }));
                return;
            }
            // Inserts at index 0, so the newest line is always at the top of the log.
            lstLog.Items.Insert(0, text);
        }
        /// <summary>
        /// افزودنم پیام جدید به لیست پیام های ارائه شده از جانب سیستم
        /// </summary>
        /// <param name="workstation"></param>
        /// <param name="message"></param>
        private void AddLogWindows(Workstation workstation, string message)
        {
            // Every per-terminal message starts with the terminal's IP address, followed by the
            // message text.
            this.AddTextWindows(string.Format(" {0} پیام {1} به ", workstation.IPAddress, message));
        }
        /// <summary>
        /// حذف ترمینال انتخاب شده
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRemoveTerminal_Click(object sender, EventArgs e)
        {
            // Reads the first selected item, so it depends on the rule in
            // lvwComputers_ItemsChanged that enables this button only while an item is selected.
            // The item text is passed as the key to remove.
            manager.RemoveWorkstation(lvwComputers.SelectedItems[0].Text);
        }
        /// <summary>
        /// عملکرد دکمه ارسال ساعت به سیستم مورد نظر
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTime_Click(object sender, EventArgs e)
        {
            ((Button)sender).Enabled = false;
            // The terminals are contacted on a worker task so the window keeps responding.
            // AddLogWindows moves each log line onto the UI thread.
            Task.Factory.StartNew(() =>
            {
                // A null list ends the task right away and skips the code that enables the button
                // again.
                IList<Workstation> list = manager.GetCheckedWorkstations();
                if (list == null)
                    return;
                foreach (Workstation item in list)
                {
                    CommandResult s = item.SendDateTime(DateTime.Now);
                    if (s == CommandResult.OK)
                        AddLogWindows(item, StringTable.ResourceStrings.Get(4506));
                    else
                        AddLogWindows(item, s.ToString());
                }
                // The clicked button is enabled again only after every checked terminal has been
                // tried.
                this.Invoke(new Action(() =>
                {
                    ((Button)sender).Enabled = true;
                }));
            });
        }
        /// <summary>
        /// عملکرد دکمه ارسال پینگ به سیستم مورد نظر
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPing_Click(object sender, EventArgs e)
        {
            // Ping runs on the UI thread and contacts each checked terminal in turn, so the form
            // does not respond until every terminal answers or fails. Each call resets its out
            // values first, so a terminal that fails reports its own -1 and empty values.
            string userName = string.Empty;
            // These hold the out values of the latest SendPing call, so each log line shows the
            // values for that terminal only.
            string userRole = string.Empty;
            int workstationNo = 0;
            // A null list ends the handler with nothing logged.
            IList<Workstation> list = manager.GetCheckedWorkstations();
            if (list == null)
                return;
            foreach (Workstation item in list)
            {
                CommandResult s = item.SendPing(out workstationNo, out userName, out userRole);
                if (s == CommandResult.OK)
                    AddLogWindows(item, string.Format("در زمان {0} ثانیه {1} و نسخه دیتابیس {2} و نسخه برنامه {3}", item.IPAddress, workstationNo, userName, userRole));
                else
                    AddLogWindows(item, s.ToString());
            }
        }
        /// <summary>
        /// عملکرد دکمه خروج از برنامه
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripMenuItem2_Click(object sender, EventArgs e)
        {
            // Raises FormClosing with a reason other than UserClosing, so OnFormClosing shuts down
            // the terminals and the watcher instead of hiding the form.
            Application.Exit();
        }
        /// <summary>
        /// نمایش فرم تنظیمات
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuSettings_Click(object sender, EventArgs e)
        {
            frmSettings frm = new frmSettings();
            if (frm.ShowDialog(this) == DialogResult.OK)
            {
                SettingCommand();
            }
        }
        private void SettingCommand()
        {

            // Settings are loaded again on each call, then copied into the shared GlobalData
            // fields that other code reads.
            SettingsStore.LoadSettings();
            GlobalData.DatabaseName = SettingsStore.DatabaseName;
            GlobalData.DataServer = SettingsStore.DatabaseServer;
            GlobalData.UserID = SettingsStore.UserId;
            GlobalData.Password = SettingsStore.Password;
            GlobalData.DirectConnectionString = SettingsStore.DirectConnectionString;
            GlobalData.IsDirectConnectionString = SettingsStore.IsDirectConnectionString;
            // A direct connection string is used as stored. Otherwise the string is built again
            // from the server, database and login fields set just above.
            if (!GlobalData.IsDirectConnectionString)
            {
                GlobalData.UpdateConnectionString();
            }

        }
        /// <summary>
        /// عملکرد دکمه ارسال نسخه نرم افزاری
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnVersion_Click(object sender, EventArgs e)
        {
            // Runs on the UI thread like Ping, so the window waits for each terminal in turn.
            int version = 0, build = 0;
            IList<Workstation> list = manager.GetCheckedWorkstations();
            if (list == null)
                return;
            foreach (Workstation item in list)
            {
                // Version and build come back as out values and are logged only when the result is
                // OK. Otherwise the enum name of the result is logged.
                CommandResult s = item.GetWorkstationSoftwareVersion(out version, out build);
                if (s == CommandResult.OK)
                    AddLogWindows(item, string.Format("پیام فعال سازی {0} نسخه دیتابیس {1}", version, build));
                else
                    AddLogWindows(item, s.ToString());
            }
        }

        void lvwComputers_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Checking or unchecking a terminal changes whether Scan, Ping, Time and Version may
            // be enabled.
            lvwComputers_ItemsChanged();
        }

        private void btnScan_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            // This list is read only to test for null. The task reads the checked terminals again
            // when it starts.
            IList<Workstation> list = manager.GetCheckedWorkstations();
            if (list == null)
            {
                ShowMessage("لیست پایانه توزین خالی است");
                return;
            }
            dlg.Filter = "Supportted|*.dbf;*.dbfx";

            dlg.Multiselect = false;
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                this.Cursor = Cursors.WaitCursor;
                // The file is read and sent on a worker task. UI changes go through methods that
                // move themselves onto the UI thread.
                Task.Factory.StartNew(() =>
                {
                    List<netPLU> m_Change_List;
                    IList<Workstation> m_List = manager.GetCheckedWorkstations();
                    int mem = 0;
                    // Locks the list and buttons for the whole send. The lvwComputers_ItemsChanged
                    // call at the end of the task, or in the catch, unlocks them.
                    this.btnScan_ClickFindExternal();

                        try
                        {
                            // A name ending in .sia is read as a product file. Any other file goes
                            // through ExcelReader, and its rows become PLU records.
                            if (dlg.FileName.ToLower().EndsWith(".sia"))
                            {
                                m_Change_List = ProductFileReader.ReadProductFile(dlg.FileName);
                            }
                            else
                            {
                                m_Change_List = new List<netPLU>();
                                foreach (DataRow r in ExcelReader.ReadSheetToTable(dlg.FileName).Rows)
                                {
                                    netPLU p = netPLU.EmptyPLU();
                                    // Rows with an empty ARTICLNUM are skipped and not counted.
                                    if (Utils.GetString(r["ARTICLNUM"],"")!="")
                                    {
                                        // mem keeps the memory number of the previous added row,
                                        // so mem+1 is passed as the second argument. Example:
                                        // after a row gets memory 5, the next row passes 6.
                                        mem = p.memory = Utils.GetInt(r["IDBARCOD"],mem+1);
                                        // A memory number of zero stops the whole read. The catch
                                        // below logs it and nothing is sent to any terminal.
                                        if (p.memory == 0)
                                            throw new Exception("کد محصول ضروری است");
                                        p.prod_id = Utils.GetInt(r[StringTable.ResourceStrings.Get(4646)],0);
                                        p.price = Utils.GetInt(r["PLU1"],0);
                                        p.name = Utils.GetString(r["ARTICLNUM"].ToString(), "");
                                        p.barcode = Utils.GetString(r["Barcode"],"");

                                        p.tax = Utils.GetByte(r["VAT"],0);
                                        p.purchase_price = Utils.GetInt(r["BUYPLU"],0);
                                        p.stock = Utils.GetInt(r["Stock"],0);
                                        p.point_order = Utils.GetInt(r["KGS"],0);
                                        // The KGS cell is used twice: as an integer for
                                        // point_order, and as a flag that is true only when its
                                        // text is "true" in any case.
                                        p.change_price = r["KGS"].ToString().ToLower().Equals("true");

                                        p.attrib = 78;
                                        string u = Utils.GetString(r[StringTable.ResourceStrings.Get(4778)],"");
                                        // The unit text chooses one of three fixed codes. Text
                                        // other than KG or PC gets the last one.
                                        if (u == "KG")
                                        {
                                            p.unit = 87;
                                        }
                                        else if (u == "PC")
                                        {
                                            p.unit = 81;
                                        }
                                        else
                                            p.unit = 65;
                                        m_Change_List.Add(p);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            this.AddTextWindows("خطا در باز کردن فایل " + ex.Message);
                            // Unlocks the controls and resets the cursor, because the task ends
                            // here without sending anything.
                            this.lvwComputers_ItemsChanged();
                            return;
                        }
                    int kala=0;
                    foreach (Workstation item in m_List)
                    {
                        // Unavailable terminals are skipped and get a log line instead of the
                        // product list.
                        if (item.WorkstationStatus != WorkstationStatus.Unavailable)
                        {
                            // kala receives the item count reported by this terminal and is logged
                            // only on success.
                            CommandResult s =  item.SendPLUAll(m_Change_List,out kala);
                            if (s == CommandResult.OK)
                            {
                                    this.AddLogWindows(item, string.Format("{0} کالا با موفقیت ارسال شد", kala));
                            }
                            else
                            {
                                this.AddLogWindows(item, string.Format(StringTable.ResourceStrings.Get(4858), s.ToString()));
                            }
                        }
                        else
                            this.AddLogWindows(item, StringTable.ResourceStrings.Get(4906));
                    }
                   
                    // Unlocks the controls and resets the cursor once every terminal has been
                    // tried.
                    this.lvwComputers_ItemsChanged();
                });
            }
        }
        private void btnScan_ClickFindExternal()
        {
            if (InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    btnScan_ClickFindExternal();
                }));
                return;
            }
            lvwComputers.SelectedItems.Clear();
            // Disables the list and every command button, including chkAll, so a second send
            // cannot start while one is running.
            btnScan.Enabled = btnConnect.Enabled = btnPing.Enabled = btnTime.Enabled = lvwComputers.Enabled = chkAll.Enabled = btnVersion.Enabled = false;
        }
        /// <summary>
        /// کلیک ماوس برروی لاگ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstLog_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            LogShow();
        }

        private void LogShow()
        {
            // Opens the full-text viewer only when a log line is selected. Otherwise a
            // double-click or the button does nothing.
            if (lstLog.SelectedIndex >= 0)
            {
                frmShowLog frm = new frmShowLog();
                frm.LogText = lstLog.SelectedItem.ToString(); 
                frm.ShowDialog();
            }
        }
        /// <summary>
        /// پاک کردن لیست پیام ها
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void togToolStripMenuItem_Click(object sender, EventArgs e)
        {
            lstLog.Items.Clear();
        }
        /// <summary>
        /// پاک کردن لیست پیام ها
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClearLog_Click(object sender, EventArgs e)
        {
            lstLog.Items.Clear();
        }

        /// <summary>
        /// کلیک برروی گزینه مشاهده اطلاعات پیام دریافتی سیستم
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnShowLog_Click(object sender, EventArgs e)
        {
            LogShow();
        }

        private void chkAll_CheckedChanged(object sender, EventArgs e)
        {
            lvwComputers_ItemsChanged();
            // The same tick both locks the list and turns invoice reading on or off in the
            // manager, so the two always change together.
            this.manager.SetInvoiceReading(chkAll.Checked);
        }
        protected override void Dispose(bool disposing)
        {
            // Frees the components container that InitializeComponent created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
