/*
 * Keeps a static list of Workstation connections, shows each one as a row in a WinForms ListView,
 * and stores their IP and port as XML text through SettingsStore. Adding a workstation subscribes
 * to its status and invoice events, starts it, adds its row and appends it to the list. Status
 * changes rewrite the row's status column. Received invoices go to subscribers and are then
 * inserted by DataAccess on a background task under a shared lock. SetWorkstationListView must be
 * called before any add, remove, load or status update, because every row change goes through that
 * control's Invoke.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Selvaren.Net;
using Selvaren.Service.Common;
using System.IO;
using Selvaren.Model;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Threading.Tasks;
using Configuration;

namespace WorkstationManagement
{
    class WorkstationManager
    {
        /// <summary>
        /// Static, so every WorkstationManager instance shares this list, while the four handler
        /// fields below belong to each instance.
        /// </summary>
        static List<Workstation> workstationList = new List<Workstation>();

        string GetWorkstationListPath()
        {
            return Path.Combine(Application.CommonAppDataPath, "Workstation_List.xml");
        }

        /// <summary>
        /// The private setter is used only by ShutdownWorkstations, which sets the list to null.
        /// </summary>
        public static List<Workstation> WorkstationList
        {
            get
            {
                return workstationList;
            }
            private set
            {
                workstationList = value;
            }
        }

        /// <summary>
        /// Delegate.Combine with a null field returns the new handler itself, and removing the last
        /// handler leaves null, which is why every raise method checks for null first.
        /// </summary>
        private WorkstationStatusHandler workstationStatusChanged;
        private InvoiceReceivedHandler invoiceReceived;
        private ListChangedHandler listChanged;
        private ErrorHandler errorOccurred;
        internal void AddWorkstationStatusChanged(WorkstationStatusHandler handler) { this.workstationStatusChanged = (WorkstationManager.WorkstationStatusHandler)Delegate.Combine(workstationStatusChanged, handler); }
        internal void RemoveWorkstationStatusChanged(WorkstationStatusHandler handler) { this.workstationStatusChanged = (WorkstationManager.WorkstationStatusHandler)Delegate.Remove(workstationStatusChanged, handler); }
        internal void AddInvoiceReceived(InvoiceReceivedHandler handler) { this.invoiceReceived = (WorkstationManager.InvoiceReceivedHandler)Delegate.Combine(invoiceReceived, handler); }
        internal void RemoveInvoiceReceived(InvoiceReceivedHandler handler) { this.invoiceReceived = (WorkstationManager.InvoiceReceivedHandler)Delegate.Remove(invoiceReceived, handler); }
        internal void AddListChanged(ListChangedHandler handler) { this.listChanged = (WorkstationManager.ListChangedHandler)Delegate.Combine(listChanged, handler); }
        internal void RemoveListChanged(ListChangedHandler handler) { this.listChanged = (WorkstationManager.ListChangedHandler)Delegate.Remove(listChanged, handler); }
        internal void AddErrorOccurred(ErrorHandler handler) { this.errorOccurred = (WorkstationManager.ErrorHandler)Delegate.Combine(errorOccurred, handler); }
        internal void RemoveErrorOccurred(ErrorHandler handler) { this.errorOccurred = (WorkstationManager.ErrorHandler)Delegate.Remove(errorOccurred, handler); }
        void OnListChanged()
        {
            if (listChanged != null)
            {
                listChanged();
            }
        }

        /// <summary>
        /// Maps each workstation to an IP and port node, serializes the whole list into a string,
        /// and saves it into the settings. An empty list still produces an XML document, not an
        /// empty string. Any exception is shown in a message box and the method returns false, in
        /// which case nothing new is saved.
        /// </summary>
        internal bool SaveWorkstations()
        {
            List<WorkstationNode> nodes = new List<WorkstationNode>();
            StringBuilder sb = new StringBuilder();
            try
            {
                TextWriter writer = new StringWriter(sb);
                foreach (Workstation item in workstationList)
                {
                    nodes.Add(new WorkstationNode() { IP = item.IPAddress, Port = item.Port });
                }
                XmlSerializer serializer = new XmlSerializer(typeof(List<WorkstationNode>));
                serializer.Serialize(writer, nodes);
                writer.Close();
                // LoadWorkstations reads the stored XML text back.
                SettingsStore.SetWorkstationListXml(sb.ToString());
                SettingsStore.SaveSettings();
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// A null or empty stored string clears the list without raising ListChanged. Otherwise
        /// every node goes through AddWorkstation, which starts each one and adds its row. An IP
        /// already in the list, or repeated in the XML, triggers AddWorkstation's duplicate message
        /// and is skipped. On an exception, workstations added before the failure stay in the list.
        /// </summary>
        internal bool LoadWorkstations()
        {
            try
            {
                SettingsStore.LoadSettings();
                if (string.IsNullOrEmpty(SettingsStore.GetWorkstationListXml()))
                {
                    workstationList.Clear();
                }
                else
                {
                    TextReader reader = new StringReader(SettingsStore.GetWorkstationListXml());
                    XmlSerializer serializer = new XmlSerializer(typeof(List<WorkstationNode>));
                    foreach (WorkstationNode item in (List<WorkstationNode>)serializer.Deserialize(reader))
                    {
                        // Passing false suppresses a notification for each item, so subscribers
                        // get a single ListChanged after the loop. For three stored nodes that
                        // means one event, not three.
                        AddWorkstation(item.IP, item.Port, false);
                    }
                    OnListChanged();
                    reader.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Clears the static Workstation.IsRunning flag before stopping and disposing each
        /// workstation, so the change applies to all Workstation instances at once.
        /// </summary>
        internal void ShutdownWorkstations()
        {
            Workstation.IsRunning = false;
            for (int i = 0; i < WorkstationList.Count; i++)
            {
                WorkstationList[i].StopReadingInvoice();
                WorkstationList[i].Dispose();
                WorkstationList[i] = null;
            }
            WorkstationList.Clear();
            WorkstationList = null;
        }

        /// <summary>
        /// Subscribers run first, on the thread that raised the event. The database insert is then
        /// queued as a task. The catch only covers the subscriber call and the scheduling of the
        /// task; an exception thrown inside the task body does not reach it.
        /// </summary>
        void Workstation_InvoiceReceived(Workstation ws, netReceiptHeader header, IList<netReceiptDetail> receiptDetail, int lastReceiptNo)
        {
            try
            {
                if (invoiceReceived != null)
                    invoiceReceived(ws, header, receiptDetail, lastReceiptNo);
                Task.Factory.StartNew(() =>
                    {
                        bool res;
                        string error;
                        // Taking the lock around both the insert and the read of LastError stops
                        // another insert from changing LastError between those two steps.
                        lock (DataAccess.DataAccessLocker)
                        {
                            res = DataAccess.InsertInvoice(ws.IPAddress, header, receiptDetail);
                            error = DataAccess.LastError;
                        }
                        // A false result from the insert is reported with the data layer's last
                        // error message, read under the lock, on the background thread.
                        if (!res)
                            OnErrorOccurred(error);
                    });
            }
            catch (Exception ex)
            {
                OnErrorOccurred(ex.Message);
            }
        }

        /// <summary>
        /// Duplicates are matched on the exact IP string only, so the same host with a different
        /// port is still rejected. Start's result is returned as-is, and the workstation gets its
        /// row and list entry even when Start does not succeed.
        /// </summary>
        internal CommandResult AddWorkstation(string ipAddress, int port, bool raiseListChanged = true)
        {
            if (FindWorkstation(ipAddress) == null)
            {
                Workstation workstation = new Workstation();
                workstation.WorkstationStatusChanged += Workstation_WorkstationStatusChanged;
                workstation.InvoiceReceived += Workstation_InvoiceReceived;
                CommandResult c = workstation.Start(ipAddress, port, false);
                // The row starts with the "Sleeping..." placeholder. It changes only when the
                // workstation raises a status change.
                AddListItem(workstation);
                workstationList.Add(workstation);
                if (raiseListChanged)
                    OnListChanged();
                return c;
            }
            MessageBox.Show("Workstation IP already exist.");
            return CommandResult.Failed;
        }

        /// <summary>
        /// The status argument is not passed on: subscribers get just the workstation, and the row
        /// reads ws.WorkstationStatus again.
        /// </summary>
        void Workstation_WorkstationStatusChanged(Workstation ws, WorkstationStatus status)
        {
            if (workstationStatusChanged != null)
                workstationStatusChanged(ws);
            UpdateListItemStatus(ws);
        }

        void OnErrorOccurred(string message)
        {
            if (errorOccurred != null)
                errorOccurred(message);
        }
        /// <summary>
        /// Saving and ListChanged happen even when no workstation matches the IP, so an unknown
        /// address still rewrites the stored settings.
        /// </summary>
        internal void RemoveWorkstation(string ipAddress)
        {
            Workstation workstation = FindWorkstation(ipAddress);
            if (workstation != null)
            {
                workstation.InvoiceReceived -= Workstation_InvoiceReceived;
                workstation.StopReadingInvoice();
                workstationList.Remove(workstation);
                workstation.Dispose();
                workstation = null;
                RemoveListItem(ipAddress);
            }
            SaveWorkstations();
            OnListChanged();
        }

        /// <summary>
        /// Applies to every listed workstation. The default argument of true starts reading.
        /// </summary>
        public void SetInvoiceReading(bool start = true)
        {
            foreach (Workstation item in workstationList)
            {
                if (start)
                    item.StartReadingInvoice();
                else
                    item.StopReadingInvoice();
            }
        }

        /// <summary>
        /// Linear, case-sensitive comparison that returns the first match, or null when nothing
        /// matches.
        /// </summary>
        Workstation FindWorkstation(string ipAddress)
        {
            foreach (Workstation item in workstationList)
            {
                if (item.IPAddress == ipAddress)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Invoke runs the delegate on the control's UI thread and waits for it to finish. Only the
        /// first row whose text equals the IP is removed.
        /// </summary>
        void RemoveListItem(string ip)
        {
            GetWorkstationListView().Invoke(new Action(() =>
                {
                    for (int i = 0; i < GetWorkstationListView().Items.Count; i++)
                    {
                        if (GetWorkstationListView().Items[i].Text == ip)
                        {
                            GetWorkstationListView().Items.RemoveAt(i);
                            break;
                        }
                    }
                }));
        }
        /// <summary>
        /// The columns are IP, port and status, in that order. UpdateListItemStatus depends on
        /// status being at index 2.
        /// </summary>
        void AddListItem(Workstation ws)
        {
            GetWorkstationListView().Invoke(new Action(() =>
                {
                    ListViewItem item = GetWorkstationListView().Items.Add(ws.IPAddress);
                    item.SubItems.Add(ws.Port.ToString());
                    item.SubItems.Add("Sleeping...");
                }));
        }

        void UpdateListItemStatus(Workstation ws)
        {
            GetWorkstationListView().Invoke(new Action(() =>
            {
                for (int a = 0; a < GetWorkstationListView().Items.Count; a++)
                {
                    if (GetWorkstationListView().Items[a].Text == ws.IPAddress)
                    {
                        GetWorkstationListView().Items[a].SubItems[2].Text = ws.WorkstationStatus.ToString();
                        break;
                    }
                }
            }));
        }

        /// <summary>
        /// Returns null, not an empty list, when no row is checked. An entry can be null if a
        /// checked row's text matches no workstation. Invoke blocks until the delegate finishes, so
        /// list is already assigned when it is returned.
        /// </summary>
        public IList<Workstation> GetCheckedWorkstations()
        {
            List<Workstation> list = null;
            GetWorkstationListView().Invoke(new Action(() =>
                {
                    if (GetWorkstationListView().CheckedItems.Count > 0)
                    {
                        list = new List<Workstation>();
                        foreach (ListViewItem item in GetWorkstationListView().CheckedItems)
                        {
                            list.Add(FindWorkstation(item.Text));
                        }
                    }
                }));
            return list;
        }

        internal delegate void WorkstationStatusHandler(Selvaren.Net.Workstation ws);
        internal delegate void InvoiceReceivedHandler(Selvaren.Net.Workstation ws, Selvaren.Model.netReceiptHeader header, System.Collections.Generic.IList<Selvaren.Model.netReceiptDetail> details, int lastReceiptNo);
        internal delegate void ListChangedHandler();
        internal delegate void ErrorHandler(string message);

        bool isEnabled;
        public bool GetIsEnabled()
        {
            return isEnabled;
        }
        public void SetIsEnabled(bool value)
        {
            isEnabled = value;
        }

        /// <summary>
        /// Each row helper calls this getter, so it must be set before the first AddWorkstation or
        /// LoadWorkstations.
        /// </summary>
        ListView workstationListView;
        public ListView GetWorkstationListView()
        {
            return workstationListView;
        }
        public void SetWorkstationListView(ListView listView)
        {
            workstationListView = listView;
        }
    }
}
