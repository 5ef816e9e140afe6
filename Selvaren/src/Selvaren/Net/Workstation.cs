/*
 * Connects to one point-of-sale device over TCP and exchanges framed, XOR-encoded commands with
 * it: product (PLU) keys, settings, users, the clock, messages, reports and sales invoices. A
 * background worker, or a caller using CheckInoice, repeatedly pings the device, updates
 * WorkstationStatus, and either sends a keep-alive byte or reads the next invoice. Every command
 * is built as its own packet by NewCommandSession and sent through SendPacket, which appends the
 * checksum and terminators, encodes, sends, and waits in ReceiveResponse for the framed reply.
 * Socket use is serialized on syncRoot. The last invoice serial number per device is kept in
 * application settings so that a repeated invoice raises no event. Start must be called first,
 * because it sets the address, port and connection mode that all later calls rely on.
 */
using System.Runtime.CompilerServices;

namespace Selvaren.Net
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Net;
    using System.Net.Sockets;
    using System.Net.NetworkInformation;
    using System.Reflection;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Windows.Forms;
    using Selvaren.Model;
    using Invoicing;
    using Localization;
    using Protocol;
    using ReceiptLogging;
    using Session;
    using Timing;
    using Validation;


    /// <summary>
    /// کلاس تجهیز پس (صندوق)
    /// به شما این امکان را می‌دهد تا با تجهیز دلخواه ارتباط برقرار نمائید
    /// </summary>
    public class Workstation : IDisposable
    {

        /// <summary>
        /// رخداد دریافت فاکتور
        /// </summary>
        /// <param name="ws">آدرس تجهیزپس بانک اطلاعات ارسال کننده</param>
        /// <param name="header">سرفاکتور دریافتی</param>
        /// <param name="receiptDetail">ردیفهای فاکتور دریافتی</param>
        /// <param name="lastReceiptNo">شماره فاکتور آخر فروش این تجهیز ثانویه</param>
        public delegate void InvoiceReceivedDelegate(Workstation ws, netReceiptHeader header, IList<netReceiptDetail> receiptDetail, int lastReceiptNo);
        /// <summary>
        /// Raised only by ParseInvoice, and only for an invoice whose serial number differs from
        /// the stored one. It runs on the thread that read the invoice, so usually the worker
        /// thread. The detail list passed to handlers is the same instance that the next parse
        /// clears and refills.
        /// </summary>
        public event InvoiceReceivedDelegate InvoiceReceived;

        /// <summary>
        /// در صورت تغییر وضعیت تجهیز پس باین رخداد ایجاد می گردد
        /// </summary>
        /// <param name="ws"></param>
        /// <param name="status"></param>
        public delegate void WorkstationStatusChangedDelegate(Workstation ws, WorkstationStatus status);
        /// <summary>
        /// Raised synchronously by the WorkstationStatus setter on whatever thread changed the
        /// status, and only when the value actually changes.
        /// </summary>
        public event WorkstationStatusChangedDelegate WorkstationStatusChanged;

        /// <summary>
        /// Number of slots in a memory map: GetEmptyMemoryMap builds exactly this many zeros, and
        /// SendMemoryMap rejects any list of a different length.
        /// </summary>
        private const int MemoryMapSize = 70;

        private WorkstationStatus workstationStatus;
        /// <summary>
        /// Shared exchange state: command methods reset it and set its channel state, while the
        /// bytes actually sent always live in a separate per-command packet.
        /// </summary>
        private InvoiceSession session;
        /// <summary>
        /// Replaced by Handshake or EnsureConnected when no usable connection exists, and set to
        /// null by Disconnect.
        /// </summary>
        private TcpClient client;
        /// <summary>
        /// Serializes socket sends and reads between the worker thread and public command calls;
        /// Monitor locks are re-entrant, so SendPacket can call ReceiveResponse while holding it.
        /// </summary>
        private readonly object syncRoot;
        /// <summary>
        /// Collects unsolicited bytes across several PollIncomingData calls until a complete
        /// terminated message has arrived.
        /// </summary>
        private StringBuilder receiveBuffer;
        /// <summary>
        /// Makes only the very first ReadInvoice of this instance use the initial-read command;
        /// every later normal read uses the follow-up command.
        /// </summary>
        private bool isFirstInvoiceRead;
        private bool isWorkerRunning;
        private ReceiptLogger receiptLogger;
        /// <summary>
        /// Remembered request to read invoices, so that whenever the status next becomes Ready the
        /// setter switches it straight to ReadingInvoices.
        /// </summary>
        private bool readingInvoicesRequested;
        /// <summary>
        /// Chooses both the ping and connect target (GetConnectAddress) and the source string used
        /// by ComputeCipherKey.
        /// </summary>
        private bool isDirectConnection;
        /// <summary>
        /// Local end of the TCP connection as text; it is the key source in non-direct mode and is
        /// filled lazily by Handshake or SendPacket.
        /// </summary>
        private string localIPAddress;
        private String ipAddress;
        private Int32 port;
        private Thread workerThread;
        private AutoResetEvent workerSignal;
        private AutoResetEvent responseSignal;
        private netReceiptHeader lastReceiptHeader;
        private List<netReceiptDetail> lastReceiptDetails;
        private List<netPLU> receivedPluList;
        /// <summary>
        /// Stays null until ComputeCipherKey runs; EncryptBuffer and DecryptBuffer read its Value,
        /// so a key must be computed before any encoded exchange.
        /// </summary>
        private byte? cipherKey;
        private bool isEncryptionEnabled;

        /// <summary>
        /// فهرست دکمه های پلو دریافتی
        /// </summary>
        public List<netPLU> ReceivedPLUList
        {
            get
            {
                // Returns the live list, which GetPLUList clears and refills, and which
                // ParsePluResponse appends to.
                return receivedPluList;
            }
        }

        /// <summary>
        /// آخرین سرفاکتور دریافتی
        /// </summary>
        public Selvaren.Model.netReceiptHeader LastReceiptHeader
        {
            get
            {
                return lastReceiptHeader;
            }
        }

        /// <summary>
        /// این متد برای زمانیست که تجهیز پس با خطا مواجه گردیده و شما دوباره
        /// قصد ارسال خواندن و یا ارسال داده به تجهیز پس را به تجهیز پس دارید
        /// در این حالت ابتدا باید وضعیت تجهیز ثانویه را بروز و سپس مجددا دستور
        /// دیگری ارسال گردد
        /// </summary>
        public void ResetWorkstationStatus()
        {
            // Going back to None first is required, because CheckAvailability promotes the status
            // to Available only from None or Unavailable; from Error or any other state a
            // successful ping would leave the status unchanged.
            WorkstationStatus = Selvaren.Net.WorkstationStatus.None;
            CheckAvailability();
        }

        /// <summary>
        /// آخرین جزئیات فاکتور دریافتی
        /// </summary>
        public List<netReceiptDetail> LastReceiptDetails
        {
            get
            {
                return lastReceiptDetails;
            }
        }

        /// <summary>
        /// زمان دریافت آخرین فاکتور
        /// </summary>
        public DateTime LastReceivedInvoiceTime
        {
            // Set by ParseInvoice from the receipt time in the parsed header, even when the
            // invoice turns out to be a repeat.
            get
            {
                return lastReceivedInvoiceTime;
            }
            set
            {
                lastReceivedInvoiceTime = value;
            }
        }

        /// <summary>
        /// شماره آخرین فاکتور تجهیز پس
        /// </summary>
        private Int32 GetLastInvoiceNo()
        {
            // Looks up this device's entry in the persisted list, where entries begin with
            // IPAddress followed by a separator. A null list is created on the spot and -1
            // returned; -1 also means that no entry matched.
            if (Properties.Settings.Default.LastInvoiceNoList == null)
            {
                Properties.Settings.Default.LastInvoiceNoList = new StringCollection();
                return -1;
            }

            foreach (String entry in Properties.Settings.Default.LastInvoiceNoList)
            {
                if (entry.StartsWith(
                    IPAddress + Strings.Get(3462)))
                {
                    // Parses the text between the first and the second '-' of the entry; a
                    // non-numeric value throws FormatException, which ParseInvoice's catch turns
                    // into a message box and a false return.
                    return Convert.ToInt32(entry.Split(new char[] { '-' })[1]);
                }
            }

            return -1;
        }

        private void SetLastInvoiceNo(Int32 value)
        {
            // Requires LastInvoiceNoList to be non-null. ParseInvoice always calls
            // GetLastInvoiceNo first, and that call creates the list when it is missing.
            for (int i = 0; i < Properties.Settings.Default.LastInvoiceNoList.Count; ++i)
            {
                if (Properties.Settings.Default.LastInvoiceNoList[i].StartsWith(
                    IPAddress + Strings.Get(3462)))
                {
                    Properties.Settings.Default.LastInvoiceNoList[i] =
                        IPAddress + Strings.Get(3462) + value.ToString();

                    // Settings are saved on every new invoice, so the stored serial number
                    // survives a restart and a resent invoice is still recognized as a repeat.
                    Properties.Settings.Default.Save();
                    return;
                }
            }
            // When no entry exists for this device yet, one is appended, so each address keeps at
            // most one entry.
            Properties.Settings.Default.LastInvoiceNoList.Add(IPAddress + Strings.Get(3462) + value.ToString());
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// وضعیت آمادگی تجهیز پس برای دریافت دستورات
        /// </summary>
        public Boolean IsReady
        {
            get
            {
                // None counts as ready, so commands are accepted right after Start, before the
                // first availability check has finished.
                return this.WorkstationStatus == Selvaren.Net.WorkstationStatus.Ready
                    || this.WorkstationStatus == Selvaren.Net.WorkstationStatus.Available
                    || this.WorkstationStatus == Selvaren.Net.WorkstationStatus.None;
            }
        }

        /// <summary>
        /// آدرس آی‌پی تجهیز ثانویه
        /// </summary>
        public string IPAddress
        {
            get
            {
                return ipAddress;
            }
        }

        /// <summary>
        /// در اتصال از طریق خودکار شماره ای را باز می گرداند که به عنوان اتصال دهنده دیگر تشخیص داده شود
        /// </summary>
        /// <returns></returns>
        private string GetConnectAddress()
        {
            // In direct mode the fixed localized target from Strings.Get(3468) is used for ping
            // and connect instead of the configured address; Handshake always connects to
            // ipAddress.
            return isDirectConnection ? Strings.Get(3468) : ipAddress;
        }

        /// <summary>
        /// شماره پورت تجهیز پس
        /// </summary>
        public Int32 Port
        {
            get
            {
                return port;
            }
        }

        public String FullAddress
        {
            get
            {
                // Combines IPAddress and Port through the localized format string
                // Strings.Get(3498).
                return string.Format(Strings.Get(3498), IPAddress, Port);
            }
        }

        /// <summary>
        /// Static, so it is shared by every Workstation instance; Start sets it to true, and
        /// nothing in this class clears it.
        /// </summary>
        private static Boolean isRunning;

        /// <summary>
        /// گزینه ای که نشاندهنده در حال اجرا بودن یا خیر است
        /// </summary>
        public static Boolean IsRunning
        {
            get
            {
                return isRunning;
            }
            set
            {
                isRunning = value;
            }
        }

        public WorkstationStatus WorkstationStatus
        {
            get
            {
                return workstationStatus;
            }
            private set
            {
                // Assigning the current value does nothing, so no duplicate event fires.
                if (value != workstationStatus)
                {
                    workstationStatus = value;

                    if (WorkstationStatusChanged != null)
                    {
                        WorkstationStatusChanged(this, workstationStatus);
                    }

                    // Example: with readingInvoicesRequested true, setting Ready raises the event
                    // with Ready, and the recursive set then raises it again with ReadingInvoices,
                    // which is the status left in place.
                    if (workstationStatus == WorkstationStatus.Ready)
                    {
                        if (readingInvoicesRequested)
                        {
                            WorkstationStatus = WorkstationStatus.ReadingInvoices;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// آخرین خطای گزارش شده
        /// </summary>
        public String LastError
        {
            get
            {
                return lastError;
            }
        }

        private String lastError;

        /// <summary>
        /// طول بارکد تجهیز پس
        /// </summary>
        public static Int32 BarcodeLength
        {
            get
            {
                // -1 is the "not set" marker: reading returns the default 19 and stores it, so
                // assigning -1 later restores the default on the next read.
                if (barcodeLength == -1)
                {
                    barcodeLength = 19;
                }
                return barcodeLength;
            }
            set
            {
                barcodeLength = value;
            }
        }

        private static Int32 barcodeLength = -1;

        /// <summary>
        /// در صورت فعال بودن شبکه کوچک
        /// </summary>
        public Boolean EnableSmallNetwork { get; internal set; }

        /// <summary>
        /// بررسی برقرار بودن اتصال با تجهیز پس
        /// </summary>
        private Boolean IsConnected()
        {
            // Reports whether the current socket is usable. It needs a client object, a connected
            // socket, and a socket that passes a write poll.
            if (client == null)
            {
                return false;
            }

            if (!client.Connected)
            {
                return false;
            }

            // Polls with a one-microsecond timeout for writability, so this check hardly blocks.
            if (!client.Client.Poll(1, SelectMode.SelectWrite))
            {
                return false;
            }

            // Side effect: a status of Available is promoted to Ready as soon as the connection
            // proves usable.
            if (WorkstationStatus == Selvaren.Net.WorkstationStatus.Available)
            {
                WorkstationStatus = Selvaren.Net.WorkstationStatus.Ready;
            }

            return true;
        }

        public Workstation()
        {
            // Port stays -1 and both addresses stay empty until Start supplies real values;
            // encryption is enabled from the outset.
            session = new InvoiceSession();
            syncRoot = new object();
            receiveBuffer = new StringBuilder();
            isFirstInvoiceRead = true;
            receiptLogger = new ReceiptLogger();
            isDirectConnection = true;
            localIPAddress = string.Empty;
            ipAddress = string.Empty;
            port = -1;
            workerSignal = new AutoResetEvent(false);
            responseSignal = new AutoResetEvent(false);
            lastReceiptHeader = new netReceiptHeader();
            lastReceiptDetails = new List<netReceiptDetail>();
            receivedPluList = new List<netPLU>();
            isEncryptionEnabled = true;
            lastCommandIndex = -1;
            EnableSmallNetwork = false;
            lastReadResult = CommandResult.OK;
            timeoutCount = 0;
        }

        /// <summary>
        /// شروع سرویس تجهیز پس به منظور ارتباط با تجهیز ثانویه با
        /// آی‌پی و شماره پورت در نظر گرفته شده
        /// </summary>
        /// <param name="workstation_ip">آی‌پی موردنظر</param>
        /// <param name="port">شماره پورت</param>
        /// <param name="is_direct_connection">در حالت ارتباط مستقیم</param>
        /// <returns>در صورت بروز خطای عدم ارتباط با تجهیز، خطا باز گردانده می شود</returns>
        public CommandResult Start(string workstation_ip, int port, Boolean is_direct_connection = false)
        {
            // Runs the codec once on a blank PLU before anything else; the result is not used.
            PacketCodec.Warmup(new netPLU());
            // An address that fails normalization sets the Error state, and ResetWorkstationStatus
            // is the only shown way back to None.
            if (!NormalizeIPAddress(ref workstation_ip))
            {
                WorkstationStatus = Selvaren.Net.WorkstationStatus.Error;
                return CommandResult.InvalidIPFormat;
            }

            ipAddress = workstation_ip;
            this.port = port;
            isDirectConnection = is_direct_connection;
            IsRunning = true;
            WorkstationStatus = Selvaren.Net.WorkstationStatus.None;

            // When NetworkManager.SmallNetwork is set, no worker thread runs, and the caller must
            // drive polling itself through CheckInoice.
            if (!NetworkManager.SmallNetwork)
            {
                StartWorker();
            }
            // EnableLog is static, so starting any instance turns logging on for all instances.
            EnableLog = true;
            receiptLogger.Prefix = IPAddress;
            return CommandResult.OK;
        }

        public void Dispose()
        {
            // Clearing the flag ends WorkerLoop after its current pass. Join can therefore wait
            // for up to a one-second ping, a 20-second receive, and one NetworkDelay sleep.
            isWorkerRunning = false;
            if (workerThread != null)
            {
                workerThread.Join();
            }

            Disconnect();
        }

        /// <summary>
        /// این متد برای ارتباط با تجهیز پس به منظور کسب اطلاعات تجهیز  و
        /// شماره پورت ارتباطی استفاده می گردد
        /// </summary>
        /// <returns></returns>
        private CommandResult Handshake()
        {
            // Connects to ipAddress and Port, records the local endpoint address, derives the
            // cipher key, sends the request text, decodes the reply, and checks whether the local
            // address ends with that reply. Any exception during connect, send or receive yields
            // ConnectionFailed.
            Byte[] buffer = new Byte[30];

            String request = string.Format(Strings.Get(3516), 'I');

            if (client == null)
            {
                client = new TcpClient();
            }

            try
            {
                client.Connect(new IPEndPoint(System.Net.IPAddress.Parse(ipAddress), Port));
                //سعی می کنیم آی‌پی لوکال را پیدا کنیم
                localIPAddress = ((IPEndPoint)client.Client.LocalEndPoint).Address.ToString();
                // The key has to be computed after localIPAddress is set, because in non-direct
                // mode it is derived from that address.
                ComputeCipherKey();

                client.Client.Send(Encoding.GetEncoding(1256).GetBytes(request));

                // A single Receive call into a 30-byte buffer, so only what arrives in one read,
                // at most 30 bytes, is treated as the reply.
                int length = client.Client.Receive(buffer);
                DecryptBuffer(buffer, length);
                String reply = Encoding.GetEncoding(1256).GetString(buffer, 0, length);

                if (localIPAddress.EndsWith(reply))
                {
                    return CommandResult.OK;
                }
            }
            catch (Exception)
            {
                return CommandResult.ConnectionFailed;
            }

            return CommandResult.OK;
        }

        /// <summary>
        /// ورژن کتابخانه نت را باز می گرداند
        /// </summary>
        /// <param name="modelDllName"></param>
        /// <param name="modelDllVersion"></param>
        /// <param name="netDllName"></param>
        /// <param name="netDllVersion"></param>
        public void GetDllVersion(out string modelDllName, out string modelDllVersion, out string netDllName, out string netDllVersion)
        {
            // Reports the model library's name and version from Global, plus the name and version
            // of the assembly that contains this class.
            modelDllName = Global.DllName;
            modelDllVersion = Global.DllVersion;

            netDllName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
            netDllVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// برای تعیین واحد وزنی که بعداً به عنوان مقدار پیش فرض استفاده می گردد
        /// </summary>
        /// <param name="unit"></param>
        public void SetWeightUnit(WeightUnit unit)
        {
            // Stored in static Global state, so the unit applies to every workstation in the
            // process.
            Global.ActiveWeightUnit = unit;
        }

        /// <summary>
        /// Accepts exactly four dot-separated parts that each parse as a byte (0 to 255) and
        /// rebuilds the address from the parsed values; for example a part "007" becomes "7". Any
        /// part that is not numeric, or is out of range, returns false, and the ref argument is
        /// then left partly rebuilt.
        /// </summary>
        private bool NormalizeIPAddress(ref string address)
        {
            String[] parts = address.Split(new char[] { '.' });
            if (parts.Length != 4)
            {
                return false;
            }

            address = string.Empty;
            foreach (String part in parts)
            {
                try
                {
                    byte value = Convert.ToByte(part);
                    if (value > 255)
                    {
                        return false;
                    }

                    if (address == string.Empty)
                    {
                        address = value.ToString();
                    }
                    else
                    {
                        address = address + Strings.Get(3536) + value.ToString();
                    }
                }
                catch (System.Exception)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Derives a one-byte XOR key from the digits of the source string: each non-dot character
        /// adds its index times its digit value. Example: for "1.2", index 0 adds 0*1 and index 2
        /// adds 2*2, giving a sum of 4 and a key of 4. The source is ipAddress in direct mode and
        /// localIPAddress otherwise.
        /// </summary>
        private void ComputeCipherKey()
        {
            int sum = 0;
            if (!isEncryptionEnabled) return;
            string source;
            if (isDirectConnection)
            {
                source = ipAddress;
            }
            else
            {
                source = localIPAddress;
            }
            for (int index = 0; index < source.Length; index++)
            {
                // Dots are skipped but still count toward the index, so the position of each digit
                // inside the full string affects the key.
                if (source[index] != '.')
                    sum += index * (source[index] - '0');
            }

            // Taking the sum modulo 255 keeps the key between 0 and 254.
            cipherKey = (byte?)(sum % 255);
        }


        private bool IsLocalAddress()
        {
            foreach (System.Net.IPAddress address in Dns.GetHostAddresses(System.Environment.MachineName))
            {
                if (address.ToString().Equals(localIPAddress))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The thread is a background thread, so it does not keep the process alive, and it
        /// receives workerSignal as its start state.
        /// </summary>
        private void StartWorker()
        {
            isWorkerRunning = true;
            workerThread = new Thread(WorkerLoop);
            workerThread.IsBackground = true;
            workerThread.Start(workerSignal);
        }

        /// <summary>
        /// Performs one polling pass on the caller's thread, for setups where Start did not create
        /// the worker thread. With readInvoice false it only checks availability and sends a
        /// keep-alive. With true it reads an invoice, but only while the status is ReadingInvoices.
        /// </summary>
        public void CheckInoice(bool readInvoice)
        {
            CheckAvailability();
            if (!readInvoice)
            {
                SendKeepAlive();
            }
            else
            {
                if (WorkstationStatus == WorkstationStatus.ReadingInvoices)
                {
                    if (lastReadResult == CommandResult.OK)
                    {
                        lastReadResult = ReadInvoice();
                    }
                    else
                    {
                        lastReadResult = ReadInvoice(true);
                    }
                }
            }
        }

        /// <summary>
        /// Each pass refreshes availability, then reads an invoice when reading is active, or
        /// otherwise sends a keep-alive when the device is ready, and then sleeps for
        /// NetworkSettings.NetworkDelay. The loop ends when Dispose clears isWorkerRunning.
        /// </summary>
        private void WorkerLoop(Object state)
        {
            while (isWorkerRunning)
            {
                CheckAvailability();

                if (WorkstationStatus == WorkstationStatus.ReadingInvoices)
                {
                    // Any result other than OK, NoIvoice included, makes the next pass use the
                    // retry form of ReadInvoice; one OK result switches it back to the normal
                    // form.
                    if (lastReadResult == CommandResult.OK)
                    {
                        lastReadResult = ReadInvoice();
                    }
                    else
                    {
                        lastReadResult = ReadInvoice(true);
                    }
                }
                else
                {
                    if (IsReady)
                    {
                        SendKeepAlive();
                    }
                }

                Thread.Sleep(NetworkSettings.NetworkDelay);
            }
        }
        /// <summary>
        /// Result of the previous invoice read; the constructor sets it to OK, so the first read is
        /// never a retry.
        /// </summary>
        CommandResult lastReadResult;
        DateTime lastReceivedInvoiceTime;

        /// <summary>
        /// Pings the connect address with a one-second timeout and moves the status: a success
        /// turns None or Unavailable into Available, and a failure turns any status into
        /// Unavailable, subject to the bypass counter. An Available status then becomes Ready when
        /// IsConnected succeeds. An exception from Ping also marks the device Unavailable.
        /// </summary>
        public void CheckAvailability()
        {
            Ping ping = new Ping();
            try
            {
                var reply = ping.Send(GetConnectAddress(), 1000);
                if (reply.Status != IPStatus.Success)
                {
                    // Tolerates short gaps when NetworkManager.TimeoutBypassCount is above 1.
                    // Example with 3: the first two failed pings only raise timeoutCount to 1 and
                    // then 2 and return; the third reaches 3, resets the count to 0, and marks the
                    // device Unavailable. With a value of 1 or less, every failure marks it at
                    // once.
                    if (NetworkManager.TimeoutBypassCount > 1)
                    {
                        ++timeoutCount;

                        if (timeoutCount >= NetworkManager.TimeoutBypassCount)
                        {
                            timeoutCount = 0;
                        }
                        else
                        {
                            return;
                        }
                    }

                    WorkstationStatus = Selvaren.Net.WorkstationStatus.Unavailable;
                }
                else
                {
                    // Any successful ping clears the run of tolerated failures.
                    timeoutCount = 0;

                    if (WorkstationStatus == WorkstationStatus.Unavailable ||
                       WorkstationStatus == WorkstationStatus.None)
                    {
                        WorkstationStatus = Selvaren.Net.WorkstationStatus.Available;
                    }
                }

                if (WorkstationStatus == WorkstationStatus.Available)
                {
                    if (IsConnected())
                    {
                        WorkstationStatus = Selvaren.Net.WorkstationStatus.Ready;
                    }
                }
            }
            catch (System.Exception)
            {
                WorkstationStatus = Selvaren.Net.WorkstationStatus.Unavailable;
            }
            finally
            {
                ping.Dispose();
            }
        }

        private void MarkTimeout()
        {
            session.SetResult(CommandResult.Timeout);
            session.MarkPending();
        }

        /// <summary>
        /// Sums every byte except the last modulo 256, maps the reserved sums 35, 0, 10 and 13 to
        /// 36, and compares the result with the final byte. Example: bytes summing to 266 give 10,
        /// which is reserved, so the final byte must be 36. Only the bytes are used; the checksum
        /// argument plays no part in the result.
        /// </summary>
        private Boolean VerifyChecksum(String record, char checksum)
        {
            Int32 sum = 0;
            Byte[] bytes =
                Encoding.GetEncoding(1256).GetBytes(record);
            for (int index = 0; index < bytes.Length - 1; index++)
            {
                sum += bytes[index];
            }

            sum %= 256;

            if (sum == 35 || sum == 0 || sum == 10
                || sum == 13)
            {
                sum = 36;
            }

            if (sum == bytes[bytes.Length - 1])
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sums the bytes after the three-byte head, starting with the command byte, modulo 256.
        /// Example: if those bytes add up to 300, the checksum is 44. A result equal to '#' becomes
        /// the next value, so a checksum never matches the terminator byte.
        /// </summary>
        private byte ComputeChecksum(List<byte> packet)
        {
            Int32 sum = 0;

            for (int index = 3; index < packet.Count; index++)
            {
                sum += packet[index];
            }
            sum = (byte)(sum % 256);
            if (sum == '#')
            {
                sum++;
            }

            return (Byte)sum;
        }

        /// <summary>
        /// Makes sure a connection exists and then sends a single '^' byte, with no head, checksum,
        /// terminator or XOR. A socket error returns false and does not change the status.
        /// </summary>
        private Boolean SendKeepAlive()
        {
            try
            {
                if (!EnsureConnected())
                {
                    return false;
                }

                lock (syncRoot)
                {
                    if (client != null)
                    {
                        client.Client.Send(new Byte[] { (Byte)'^' });
                    }
                }
            }
            catch (SocketException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shared send path for every command. It appends the checksum and the two '#' terminators,
        /// XOR-encodes the whole packet when asked, sends it, and waits for the reply through
        /// ReceiveResponse. The status is DataSyncing during the exchange and returns to Ready
        /// afterwards, unless invoices are being read. This method changes the packet's buffer, so
        /// each packet can be sent only once.
        /// </summary>
        private CommandResult SendPacket(InvoiceSession packetSession, bool encrypt, out string response)
        {
            response = "";
            CommandResult result = CommandResult.OK;

            // ReadingInvoices is left alone, so invoice polling stays active across its own
            // exchanges.
            if (WorkstationStatus != Selvaren.Net.WorkstationStatus.ReadingInvoices)
            {
                WorkstationStatus = Selvaren.Net.WorkstationStatus.DataSyncing;
            }

            try
            {
                lock (syncRoot)
                {
                    if (!EnsureConnected())
                    {
                        result = CommandResult.SendingDataFailed;
                    }
                    else
                    {
                        // A checksum is added only when there is payload beyond the head and
                        // command byte. A bare command of four bytes goes out without one.
                        if (packetSession.GetBuffer().Count > 4)
                        {
                            packetSession.GetBuffer().Add(ComputeChecksum(packetSession.GetBuffer()));
                        }


                        // The two '#' bytes mark the end of the packet; ComputeChecksum avoids '#'
                        // so the checksum can never look like them.
                        packetSession.GetBuffer().Add((Byte)'#');
                        packetSession.GetBuffer().Add((Byte)'#');

                        if (encrypt)
                        {
                            // localIPAddress may still be empty if no Handshake ran; it is read
                            // from the socket here because non-direct mode derives the key from
                            // it.
                            if (localIPAddress == string.Empty)
                            {
                                localIPAddress = ((IPEndPoint)client.Client.LocalEndPoint).Address.ToString();
                            }

                            ComputeCipherKey();
                            // The checksum and terminators are XOR-encoded too, since encoding
                            // happens after they have been appended.
                            EncryptBuffer(packetSession.GetBuffer());
                        }

                        client.GetStream().Flush();
                        client.Client.Send(packetSession.GetBuffer().ToArray(), SocketFlags.None);
                        // The reply is always decoded, matching the encoding of the outgoing
                        // packet.
                        result = ReceiveResponse(true, out response);
                    }
                }
            }
            catch (SocketException)
            {
                result = CommandResult.SendingDataFailed;
            }

            // This reset to Ready runs after failures too, and may make the setter switch to
            // ReadingInvoices when reading has been requested.
            if (WorkstationStatus != Selvaren.Net.WorkstationStatus.ReadingInvoices)
                WorkstationStatus = Selvaren.Net.WorkstationStatus.Ready;

            return result;
        }

        /// <summary>
        /// XORs every byte in place with the key; XOR with the same key also reverses it, which
        /// DecryptBuffer relies on.
        /// </summary>
        private void EncryptBuffer(List<byte> buffer)
        {
            if (!isEncryptionEnabled) return;
            for (Int32 index = 0; index < buffer.Count; index++)
            {
                buffer[index] ^= cipherKey.Value;
            }
        }

        /// <summary>
        /// Reads 1 KB chunks while data is available, decoding each chunk and appending it as
        /// Windows-1256 text, until the accumulated text ends with the terminator
        /// Strings.Get(3542). Any text before the first Strings.Get(3550) marker is dropped, and a
        /// reply without that marker is reported as BadFormatDataReceived. After 20 seconds without
        /// a complete reply the result is Timeout, and any exception gives ReceivingDataFailed.
        /// </summary>
        private CommandResult ReceiveResponse(Boolean decrypt, out string response)
        {
            ElapsedTimer timer = new ElapsedTimer();
            response = "";
            EnsureConnected();

            // EnsureConnected's result is ignored, and the connection is checked again here before
            // the stream is used.
            if (!IsConnected())
            {
                return CommandResult.SendingDataFailed;
            }

            Byte[] buffer = new Byte[1024];
            StringBuilder received = new StringBuilder();
            timer.Restart();
            NetworkStream stream = client.GetStream();

            try
            {
                // This usually runs while SendPacket already holds syncRoot; Monitor is re-entrant
                // for the same thread, so it does not block itself.
                lock (syncRoot)
                {
                    do
                    {
                        if (stream.CanRead)
                        {
                            while (stream.DataAvailable)
                            {
                                int length = stream.Read(buffer, 0, 1024);

                                // Each chunk is decoded on its own with the single-byte key, which
                                // works because XOR with one byte does not depend on position.
                                if (decrypt) DecryptBuffer(buffer, length);
                                received.Append(Encoding.GetEncoding(1256).GetString(buffer, 0, length));

                                // The complete accumulated text is tested each time, so a
                                // terminator that is split across two reads is still found.
                                if (received.ToString().EndsWith(Strings.Get(3542)))
                                {
                                    response = received.ToString();
                                    if (!response.StartsWith(Strings.Get(3550)))
                                    {
                                        Int32 start = response.IndexOf(Strings.Get(3550));
                                        if (start == -1)
                                        {
                                            response = string.Empty;
                                            return CommandResult.BadFormatDataReceived;
                                        }

                                        response = response.Substring(start);
                                    }
                                    return CommandResult.OK;
                                }
                            }

                        }
                    } while (timer.GetElapsedSeconds() <= 20);

                    // The timeout is also written into the shared session, so its result reflects
                    // the failed exchange.
                    session.SetResult(CommandResult.Timeout);
                    return CommandResult.Timeout;
                }
            }
            catch (System.Exception)
            {
                return CommandResult.ReceivingDataFailed;
            }
        }

        /// <summary>
        /// Expects 'D' as the third-from-last character, removes the last three characters, splits
        /// the rest into records with Strings.Get(3560), and parses the first record as the header.
        /// The header's serial number is compared with the stored one, and an equal serial returns
        /// true without raising the event. Otherwise the serial is stored, detail records are
        /// built, logged and announced. Any exception is shown in a message box and gives false.
        /// </summary>
        private Boolean ParseInvoice(String data)
        {
            try
            {
                // A string shorter than three characters throws here and ends in the catch below.
                if (data[data.Length - 3] != 'D')
                {
                    return false;
                }

                data = data.Substring(0, data.Length - 3);
                // Details are cleared before the header is checked, so a rejected or repeated
                // invoice leaves LastReceiptDetails empty.
                lastReceiptDetails.Clear();
                Int32 lastReceiptNo;

                String[] records =
                    data.Split(new string[] { Strings.Get(3560) }, StringSplitOptions.None);

                if (!netReceiptHeader.Parse(ref lastReceiptHeader, records[0], out lastReceiptNo))
                {
                    return false;
                }

                LastReceivedInvoiceTime = lastReceiptHeader.Receipt_time;

                // This read of the stored serial also creates the settings list when it is
                // missing, which SetLastInvoiceNo below requires.
                if (GetLastInvoiceNo() == lastReceiptHeader.Serial_no)
                {
                    return true;
                }

                SetLastInvoiceNo(lastReceiptHeader.Serial_no);

                // Details are built from the records after the header; a record for which Create
                // returns null is skipped without failing the invoice.
                for (int index = 1; index < records.Length; ++index)
                {
                    netReceiptDetail detail =
                        netReceiptDetail.Create(lastReceiptHeader.Receipt_no, records[index]);
                    if (detail != null)
                        lastReceiptDetails.Add(detail);
                }

                // Logging comes before the event, so the receipt is queued and flushed even if a
                // handler throws.
                LogReceipt();

                OnInvoiceReceived(lastReceiptNo);



                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Queues the header and then the details, and flushes both in the same order, so the
        /// logger receives each invoice as header followed by its rows.
        /// </summary>
        private void LogReceipt()
        {
            receiptLogger.QueueHeader(lastReceiptHeader);
            receiptLogger.QueueDetails(lastReceiptDetails);
            receiptLogger.FlushHeaders();
            receiptLogger.FlushDetails();
        }

        /// <summary>
        /// Parses a PLU reply with the pattern from Strings.Get(3568), checks the checksum, and
        /// appends one netPLU built from the named groups to ReceivedPLUList. A reply that does not
        /// match, or fails the checksum, is rejected and nothing is added.
        /// </summary>
        private Boolean ParsePluResponse(String response)
        {
            Match match =
                Regex.Match(response, Strings.Get(3568));

            if (!match.Success)
            {
                return false;
            }

            if (!VerifyChecksum(response, match.Groups[Strings.Get(3826)].Value[0]))
            {
                return false;
            }


            netPLU plu = new Selvaren.Model.netPLU();
            // The received memory value is increased by one, so a reply with 0 becomes memory 1.
            plu.memory = Convert.ToInt32(match.Groups[Strings.Get(1706)].Value) + 1;
            plu.prod_id = Convert.ToInt32(match.Groups[Strings.Get(3836)].Value);
            plu.name = match.Groups[Strings.Get(942)].Value;
            plu.price = Convert.ToInt32(match.Groups[Strings.Get(1728)].Value);
            plu.barcode = match.Groups[Strings.Get(1640)].Value;
            // Unit and attribute each take the first character of their group, cast to a byte.
            plu.unit = (byte)match.Groups[Strings.Get(1808)].Value[0];
            plu.attrib = (byte)match.Groups[Strings.Get(3854)].Value[0];

            receivedPluList.Add(plu);

            return true;
        }

        /// <summary>
        /// A packet of its own for one command, begun with the "@#@" head and the command byte.
        /// </summary>
        private static InvoiceSession NewCommandSession(byte command)
        {
            InvoiceSession commandSession = new InvoiceSession();
            commandSession.GetBuffer().Add((Byte)'@');
            commandSession.GetBuffer().Add((Byte)'#');
            commandSession.GetBuffer().Add((Byte)'@');
            commandSession.GetBuffer().Add(command);
            return commandSession;
        }

        /// <summary>
        /// Sends a command whose payload is text encoded in Windows-1256.
        /// </summary>
        private CommandResult SendTextCommand(byte command, String text, out String response)
        {
            response = string.Empty;
            session.ResetSession();
            // Each command builds its own packet, so a command on another thread cannot reset
            // or fill it while it is sent.
            InvoiceSession commandSession = NewCommandSession(command);
            commandSession.GetBuffer().AddRange(Encoding.GetEncoding(1256).GetBytes(text));
            // The shared session is put into the send state, while the bytes themselves travel in
            // commandSession.
            session.SetState(ChannelState.Send);

            return SendPacket(commandSession, true, out response);
        }

        /// <summary>
        /// Sends a command with no payload. The packet is four bytes long, so SendPacket adds no
        /// checksum to it.
        /// </summary>
        private CommandResult SendCommand(byte command, out String response)
        {
            response = string.Empty;
            session.ResetSession();
            InvoiceSession commandSession = NewCommandSession(command);
            session.SetState(ChannelState.Send);
            return SendPacket(commandSession, true, out response);
        }

        /// <summary>
        /// Sends a command followed by raw payload bytes, to which SendPacket adds a checksum.
        /// </summary>
        private CommandResult SendDataCommand(byte command, byte[] data, out String response)
        {
            response = string.Empty;
            session.ResetSession();
            InvoiceSession commandSession = NewCommandSession(command);
            commandSession.GetBuffer().AddRange(data);
            session.SetState(ChannelState.Send);
            return SendPacket(commandSession, true, out response);
        }

        /// <summary>
        /// Builds one block of a multi-part upload: the block index as text, then '\n', then the
        /// records. Unlike the other senders it does not reset the shared session, so consecutive
        /// blocks share one exchange state.
        /// </summary>
        private CommandResult SendBlockCommand(int blockIndex, Byte command, Byte[] data, out String response)
        {
            response = "";

            InvoiceSession blockSession = NewCommandSession(command);
            blockSession.GetBuffer().AddRange(PacketCodec.EncodeIntAsText(blockIndex));
            blockSession.GetBuffer().Add((Byte)'\n');
            blockSession.GetBuffer().AddRange(data);
            session.SetState(ChannelState.Send);
            return SendPacket(blockSession, true, out response);
        }

        /// <summary>
        /// Sends the given text without the "@#@" head or a command byte, so the text must bring
        /// its own framing. The checksum still skips the first three bytes of the text.
        /// </summary>
        private CommandResult SendRawCommand(String commandText, out String response)
        {
            Byte[] data =
                Encoding.GetEncoding(1256).GetBytes(commandText);

            InvoiceSession rawSession = new InvoiceSession();
            foreach (var value in data)
            {
                rawSession.GetBuffer().Add(value);
            }

            return SendPacket(rawSession, true, out response);
        }

        private void OnInvoiceReceived(int lastReceiptNo)
        {
            if (InvoiceReceived != null)
                InvoiceReceived(this, lastReceiptHeader, lastReceiptDetails, lastReceiptNo);
        }

        /// <summary>
        /// نقشه خالی حافظه
        /// </summary>
        public List<int> GetEmptyMemoryMap()
        {
            // Returns MemoryMapSize zeros, a list of the exact length that SendMemoryMap accepts.
            List<int> map = new List<int>();
            for (Int32 index = 0; index < MemoryMapSize; index++)
            {
                map.Add(0);
            }
            return map;
        }

        /// <summary>
        /// Orders by memory slot in ascending order; SendPLUAll uses it to walk the slots in order
        /// while filling gaps.
        /// </summary>
        private int CompareByMemory(netPLU first, netPLU second)
        {
            if (first.memory == second.memory)
            {
                return 0;
            }

            if (first.memory < second.memory)
            {
                return -1;
            }

            return 1;
        }

        /// <summary>
        /// Decodes only the first length bytes, leaving the rest of the reused buffer as it was.
        /// </summary>
        private void DecryptBuffer(Byte[] buffer, Int32 length)
        {
            if (!isEncryptionEnabled) return;
            for (int index = 0; index < length; index++)
            {
                buffer[index] ^= cipherKey.Value;
            }
        }

        /// <summary>
        /// دریافت داده هایی که تجهیز پس بدون درخواست ارسال کرده است
        /// </summary>
        private void PollIncomingData()
        {
            // Reads unsolicited data, but only while the shared session is in the receive state.
            // Bytes are appended as Windows-1256 text without XOR decoding and kept across calls
            // until the buffer ends with the terminator.
            if (!IsConnected() ||
                session.GetState() != ChannelState.Receive)
            {
                return;
            }

            Byte[] buffer = new Byte[1024];
            Monitor.Enter(syncRoot);

            if (client.Available > 0)
            {
                NetworkStream stream =
                    client.GetStream();

                if (stream.CanRead)
                {
                    while (stream.DataAvailable)
                    {
                        Int32 length =
                            stream.Read(buffer, 0, 1024);

                        receiveBuffer.Append(Encoding.GetEncoding(1256).GetString(buffer, 0, length));
                    }
                }
            }

            Monitor.Exit(syncRoot);

            // The full message is handed on and the buffer is emptied only once the terminator has
            // arrived; a partial message waits for the next call.
            if ((receiveBuffer.Length > 0) && receiveBuffer.ToString().EndsWith(Strings.Get(3542)))
            {
                HandleIncomingData(receiveBuffer.ToString());
                receiveBuffer.Length = 0;
            }
        }

        /// <summary>
        /// Stores the message as the session tag and marks the session pending for whatever reads
        /// it next.
        /// </summary>
        private void HandleIncomingData(String data)
        {
            session.SetTag(data);
            session.MarkPending();
        }

        /// <summary>
        /// Closes any stale client, opens a new connection to the connect address, and sets the
        /// status to Ready. Returns false on a failed connect, except that a Port of 0 makes it
        /// throw an exception with the Strings.Get(3870) message.
        /// </summary>
        private Boolean EnsureConnected()
        {
            try
            {
                if (!IsConnected())
                {
                    if (client != null)
                    {
                        Disconnect();
                    }

                    client = new TcpClient();
                    client.Connect(GetConnectAddress(), Port);
                    // Setting Ready here can immediately switch the status to ReadingInvoices when
                    // reading has been requested.
                    WorkstationStatus = Selvaren.Net.WorkstationStatus.Ready;
                }
            }
            catch (System.Exception)
            {
                if (Port == 0)
                {
                    throw new Exception(Strings.Get(3870));
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shuts down both directions and disconnects before closing. Setting client to null makes
        /// the next EnsureConnected or Handshake build a fresh TcpClient.
        /// </summary>
        private void Disconnect()
        {
            if (client != null)
            {
                if (client.Connected)
                {
                    client.Client.Shutdown(SocketShutdown.Both);
                    // Disconnect(true) leaves the socket reusable, although Close disposes it
                    // right after.
                    client.Client.Disconnect(true);
                }
                client.Close();
                client = null;
            }
        }

        /// <summary>
        /// ارسال پیام برای نمایش روی تجهیز پس
        /// </summary>
        /// <param name="message"></param>
        /// <param name="title"></param>
        /// <param name="duration"></param>
        /// <param name="close_by_key"></param>
        /// <param name="beep"></param>
        public CommandResult SendMessage(string message, string title, int duration, bool close_by_key, bool beep)
        {
            // The title is cut to 25 characters and the message to 84 before any check, so
            // overlong input is shortened without an error.
            if (title.Length > 25)
            {
                title = title.Substring(0, 25);
            }

            if (message.Length > 84)
            {
                message = message.Substring(0, 84);
            }

            if (WorkstationStatus == WorkstationStatus.Unavailable)
            {
                return CommandResult.WorkstationUnavailable;
            }

            if (!IsReady)
            {
                return CommandResult.Busy;
            }

            // An empty message returns MessageEmpty here, before any connection attempt.
            if (message.Length == 0)
                return CommandResult.MessageEmpty;

            if (WorkstationStatus == WorkstationStatus.Unavailable)
            {
                return CommandResult.WorkstationUnavailable;
            }

            if (!EnsureConnected())
            {
                return CommandResult.ConnectionFailed;
            }

            if (message.Length == 0 || title.Length == 0)
            {
                lastError = Strings.Get(3894);
                return CommandResult.ExceptionError;
            }

            // Refuses to send while the shared session is in a state other than idle or pending.
            if (!session.IsIdleOrPending())
            {
                return CommandResult.Busy;
            }

            // Duration must be between 1000 and 20000 inclusive; anything else sets LastError and
            // returns ExceptionError.
            if (duration < 1000 || duration > 20000)
            {
                lastError = Strings.Get(3964);
                return CommandResult.ExceptionError;
            }

            String response;


            // Every field is wrapped in the Strings.Get(4078) separator on both sides. The two
            // booleans are written with bool.ToString, so they appear as "True" or "False".
            String data = Strings.Get(4078) + message + Strings.Get(4078) + title +
                                      Strings.Get(4078) + duration + Strings.Get(4078) + close_by_key +
                                      Strings.Get(4078) + beep + Strings.Get(4078);

            CommandResult result = SendDataCommand(74, Encoding.GetEncoding(1256).GetBytes(data), out response);

            if (result != CommandResult.OK)
            {
                return result;
            }

            // The session is marked pending only after a successful exchange; on failure it keeps
            // whatever state SendPacket left behind.
            session.MarkPending();

            // Success requires the reply to equal exactly the Strings.Get(3516) format filled with
            // 'J'; any other reply gives Failed.
            if (response == string.Format(Strings.Get(3516), 'J'))
            {
                return CommandResult.OK;
            }

            return CommandResult.Failed;
        }

        /// <summary>
        /// این دستور برای جستجوی تجهیز ثانویه متصل به تجهیز پس به منظور جستجوی تجهیز ثانویه جاری مورد استفاده قرار می گیرد
        /// </summary>
        /// <param name="workstationNo">شماره تجهیز ثانویه جاری</param>
        /// <param name="activeUserName">نام کاربر فعال</param>
        /// <param name="activeUserRole">نام نقش کاربر فعال</param>
        /// <returns></returns>
        public CommandResult SendPing(out int workstationNo, out String activeUserName, out String activeUserRole)
        {
            // Outputs default to -1 and empty strings, so callers get known values on every early
            // return.
            activeUserName = activeUserRole = string.Empty;
            workstationNo = -1;

            if (WorkstationStatus == WorkstationStatus.Unavailable)
            {
                return CommandResult.WorkstationUnavailable;
            }

            if (!IsReady)
            {
                return CommandResult.Busy;
            }

            if (WorkstationStatus == WorkstationStatus.Unavailable)
            {
                return CommandResult.WorkstationUnavailable;
            }

            if (!EnsureConnected())
            {
                return CommandResult.ConnectionFailed;
            }

            if (!session.IsIdleOrPending())
            {
                return CommandResult.Busy;
            }

            String response;
            CommandResult result = SendCommand(113, out response);

            if (result != CommandResult.OK)
            {
                return result;
            }

            // The workstation number, user name and role all come from the codec's header parser;
            // a reply it cannot parse gives BadFormatDataReceived.
            if (!PacketCodec.TryParseHeader(response, out workstationNo, out activeUserName, out activeUserRole))
            {
                return CommandResult.BadFormatDataReceived;
            }

            session.MarkPending();

            return CommandResult.OK;
        }

        /// <summary>
        /// این دستور برای ارسال دکمه پلو به تجهیز پس مورد استفاده قرار می گیرد
        /// </summary>
        /// <param name="plu">دکمه پلو مورد نظر برای ارسال</param>
        /// <returns></returns>
        public CommandResult SendPLUSingle(netPLU plu)
        {
            // Sends one PLU record after validation. The command's own result is not checked; the
            // outcome depends only on whether the reply passes PacketCodec.IsTrimmedMatch.
            if (WorkstationStatus == WorkstationStatus.Unavailable)
            {
                return CommandResult.WorkstationUnavailable;
            }

            if (!IsReady)
            {
                return CommandResult.Busy;
            }

            if (WorkstationStatus == WorkstationStatus.Unavailable)
            {
                return CommandResult.WorkstationUnavailable;
            }

            // Validation failures write their text into lastError, which LastError then returns.
            if (SettingsValidator.ValidatePlu(plu, out lastError) != CommandResult.OK)
            {
                return CommandResult.ExceptionError;
            }

            String response;
            byte[] data = PacketCodec.FormatPluRecord(plu);

            SendDataCommand(100, data, out response);
            session.MarkPending();

            if (PacketCodec.IsTrimmedMatch(response))
            {
                return CommandResult.OK;
            }

            return CommandResult.Failed;
        }

        /// <summary>
        /// این دستور به منظور فعال یا غیر فعال کردن حافظه اضافی برای تجهیز پس استفاده می گردد
        /// </summary>
        /// <param name="enable">در صورت مقدار تروی یا صحیح حافظه اضافی فعال می گردد و در غیر این صورت حافظه اضافی غیر فعال خواهد شد</param>
        /// <returns></returns>
        public CommandResult SendEnableMemoryMap(bool enable = true)
        {
            if (WorkstationStatus == WorkstationStatus.Unavailable)
            {
                return CommandResult.WorkstationUnavailable;
            }

            if (!IsReady)
            {
                return CommandResult.Busy;
            }

            string response;
            // Sends one of two fixed localized texts, chosen by the flag.
            return SendTextCommand(110, Convert.ToInt32(enable) == 1
                         ? Strings.Get(4090)
                         : Strings.Get(4084), out response);
        }

        /// <summary>
        /// Requires a non-null list of exactly MemoryMapSize entries; the values are joined into
        /// one text with the Strings.Get(4096) separator.
        /// </summary>
        public CommandResult SendMemoryMap(List<int> listOfMemories)
        {
            if (listOfMemories == null)
            {
                return CommandResult.NullObject;
            }

            if (listOfMemories.Count != MemoryMapSize)
            {
                return CommandResult.InvalidNumberOfItems;
            }

            if (WorkstationStatus == WorkstationStatus.Unavailable)
            {
                return CommandResult.WorkstationUnavailable;
            }

            if (!IsReady)
            {
                return CommandResult.Busy;
            }

            string response;
            return SendTextCommand(109, string.Join(Strings.Get(4096), listOfMemories), out response);
        }

        /// <summary>
        /// این دستور برای ارسال فهرست دکمه های پلو به تجهیز پس استفاده می گردد
        /// </summary>
        /// <param name="pluList">فهرست دکمه های پلو</param>
        /// <param name="count">تعداد دکمه های ارسال شده به تجهیز پس</param>
        /// <returns></returns>
        public CommandResult SendPLUAll(List<netPLU> pluList, out Int32 count)
        {
            // Sorts and validates the list, then builds a full table from memory 1 onward in which
            // every unused slot up to 35 holds a blank PLU. The table is sent in blocks of five
            // records, and succeeds only if the final reply reports a count equal to the table
            // size. The caller's list is reordered, and its PLU objects are changed.
            count = 0;

            if (WorkstationStatus == WorkstationStatus.Unavailable)
            {
                return CommandResult.WorkstationUnavailable;
            }

            if (!IsReady)
            {
                return CommandResult.Busy;
            }

            CommandResult result;

            List<Byte> data = new List<Byte>();
            List<netPLU> fullList = new List<netPLU>();

            string response = "";
            byte[] record;

            Int32 position = 0;
            Int32 blockIndex = 0;
            Int32 nextMemory = 1;

            if (pluList == null)
            {
                return CommandResult.NullObject;
            }

            if (pluList.Count == 0)
            {
                return CommandResult.PLUListEmpty;
            }

            // Sorting happens in place on the caller's list before validation, so the validator
            // sees the entries ordered by memory.
            pluList.Sort(CompareByMemory);

            result = SettingsValidator.ValidatePluList(pluList, out lastError);
            if (result != CommandResult.OK)
            {
                return result;
            }

            // Gaps before each PLU are filled with blanks. Example: PLUs at memories 2 and 5 give
            // blank 1, PLU 2, blank 3, blank 4, PLU 5, and nextMemory becomes 6.
            foreach (netPLU plu in pluList)
            {
                for (Int32 memory = nextMemory; memory < plu.memory; memory++)
                {
                    fullList.Add(netPLU.BlankPLU(memory));
                }

                // Every sent PLU gets its attribute overwritten on the caller's object.
                plu.attrib = 0x4E;// N
                fullList.Add(plu);
                nextMemory = plu.memory + 1;
            }

            // Pads the table up to memory 35; if the last PLU was at 35 or higher, nothing is
            // added.
            for (int memory = nextMemory; memory <= 35; memory++)
            {
                fullList.Add(netPLU.BlankPLU(memory));
            }

            // Every block uses 'e' except the one in which the last table entry is written, which
            // switches the command to 'r'.
            byte command = (Byte)'e'; // e

            while (position < fullList.Count)
            {
                // Each block always holds five records, with padding after the end of the table.
                // Example: a 37-entry table gives 8 blocks, and the last one carries entries 36
                // and 37 followed by three EmptyPLU records.
                for (Int32 slot = 0; slot < 5; slot++)
                {
                    if (position < fullList.Count)
                    {
                        record = PacketCodec.FormatPluRecord(fullList[position]);
                    }
                    else
                    {
                        // Padding after position 34 uses EmptyPLU, while earlier padding uses a
                        // blank PLU for the next slot number.
                        if (position > 34)
                        {
                            record = PacketCodec.FormatPluRecord(netPLU.EmptyPLU());
                        }
                        else
                        {
                            record = PacketCodec.FormatPluRecord(netPLU.BlankPLU(position + 1));
                        }
                    }

                    position++;
                    // The switch to 'r' happens inside the block that holds the last entry.
                    // Example: with 35 entries, the seventh block goes out with 'r'.
                    if (position == fullList.Count)
                    {
                        command = (Byte)'r'; // r
                    }

                    data.AddRange(record);
                }

                // Only Timeout stops the upload; other failures move on to the next block, and the
                // final reply decides the result.
                result = SendBlockCommand(blockIndex++, command, data.ToArray(), out response);
                if (result == CommandResult.Timeout)
                {
                    return result;
                }

                data.Clear();
                Thread.Sleep(100);
            }

            // The count parsed from the last block's reply must equal the full table size, padding
            // included. Example: for 35 entries a reply of 35 gives OK.
            if (!PacketCodec.TryParseCount(response, out count))
            {
                return CommandResult.Failed;
            }

            if (count == fullList.Count)
            {
                return CommandResult.OK;
            }

            return CommandResult.Failed;
        }

        /// <summary>
        /// ارسال تنظیمات سیستمی به تجهیز پس
        /// </summary>
        /// <param name="setting">تنظیمات موردنظر</param>
        /// <returns></returns>
        public CommandResult SendSystemSetting(netSystemSetting setting)
        {
            // Validates the setting and sends its own command string as a raw packet, so the
            // setting object provides all the framing.
            String response;

            CommandResult result = CommandResult.OK;
            if (WorkstationStatus == WorkstationStatus.Unavailable)
            {
                return CommandResult.WorkstationUnavailable;
            }

            if (!IsReady)
            {
                return CommandResult.Busy;
            }

            if (WorkstationStatus == WorkstationStatus.Unavailable)
            {
                return CommandResult.WorkstationUnavailable;
            }

            result = SettingsValidator.ValidateSystemSetting(setting, out lastError);
            if (result != CommandResult.OK)
            {
                return result;
            }

            // The result of the exchange is returned as it is, without checking the reply text.
            return SendRawCommand(setting.GetCommandString(), out response);
        }

        /// <summary>
        /// ارسال تنظیمات پرینتر به تجهیز پس مرکزی
        /// </summary>
        /// <param name="setting">تنظیمات پشت برگه ای مورد نظر</param>
        /// <returns></returns>
        public CommandResult SendPrinterSetting(netPrinterSetting setting)
        {
            String response;

            CommandResult result = CommandResult.OK;
            if (WorkstationStatus == WorkstationStatus.Unavailable)
            {
                return CommandResult.WorkstationUnavailable;
            }

            if (!IsReady)
            {
                return CommandResult.Busy;
            }

            if (WorkstationStatus == WorkstationStatus.Unavailable)
            {
                return CommandResult.WorkstationUnavailable;
            }

            // Color level and print count are forced to 1 on the caller's object before
            // validation, so any values the caller set are replaced.
            setting.ColorLevel = 1;
            setting.PrintCount = 1;

            result = SettingsValidator.ValidatePrinterSetting(setting, out lastError);
            if (result != CommandResult.OK)
            {
                return result;
            }

            return SendRawCommand(setting.GetCommandString(), out response);
        }

        /// <summary>
        /// ریست شماره فاکتور تجهیز پس
        /// </summary>
        /// <returns></returns>
        public CommandResult ResetInvoiceNumber()
        {

            // Sends the reset command with no payload and returns the exchange result without
            // checking the reply.
            if (WorkstationStatus == WorkstationStatus.Unavailable)
            {
                return CommandResult.WorkstationUnavailable;
            }

            if (!IsReady)
            {
                return CommandResult.Busy;
            }

            if (WorkstationStatus == WorkstationStatus.Unavailable)
            {
                return CommandResult.WorkstationUnavailable;
            }

            String response;
            return SendCommand(49, out response);
        }

        /// <summary>
        /// ارسال تاریخ و زمان به تجهیز پس
        /// </summary>
        /// <param name="dateTime">تاریخ و زمان مورد نظر برای ارسال</param>
        /// <returns></returns>
        public CommandResult SendDateTime(DateTime dateTime)
        {

            if (WorkstationStatus == WorkstationStatus.Unavailable)
            {
                return CommandResult.WorkstationUnavailable;
            }

            if (!IsReady)
            {
                return CommandResult.Busy;
            }

            if (WorkstationStatus == WorkstationStatus.Unavailable)
            {
                return CommandResult.WorkstationUnavailable;
            }

            // Date parts are taken from the Persian calendar, while hour and minute come straight
            // from the DateTime, and all of them are formatted with Strings.Get(4102).
            PersianCalendar calendar = new PersianCalendar();

            String response;
            String dateText = string.Format(Strings.Get(4102),
                                                    calendar.GetYear(dateTime),
                                                    calendar.GetMonth(dateTime),
                                                    calendar.GetDayOfMonth(dateTime),
                                                    dateTime.Hour,
                                                    dateTime.Minute);

            // Encoded as ASCII, unlike the other text commands, which use Windows-1256.
            byte[] data = Encoding.ASCII.GetBytes(dateText);
            return SendDataCommand(118, data, out response);
        }


        /// <summary>
        /// ارسال فهرست کاربران به تجهیز پس
        /// </summary>
        /// <param name="userList">فهرست کاربران مورد نظر برای ارسال</param>
        /// <returns></returns>
        public CommandResult SendUserList(IList<netUser> userList)
        {

            // Validates the users and sends one formatted entry per user, as name, password and
            // role, all in a single Windows-1256 payload.
            if (WorkstationStatus == WorkstationStatus.Unavailable)
            {
                return CommandResult.WorkstationUnavailable;
            }

            if (!IsReady)
            {
                return CommandResult.Busy;
            }

            if (WorkstationStatus == WorkstationStatus.Unavailable)
            {
                return CommandResult.WorkstationUnavailable;
            }

            CommandResult result;

            StringBuilder builder = new StringBuilder();

            if (userList == null)
            {
                return CommandResult.NullObject;
            }

            result = SettingsValidator.ValidateUsers(userList, out lastError);
            if (result != CommandResult.OK)
            {
                return result;
            }

            foreach (netUser user in userList)
            {
                builder.AppendFormat(Strings.Get(4146),
                    user.UserName, user.Password, user.Role);
            }

            byte[] data =
                Encoding.GetEncoding(1256).GetBytes(builder.ToString());
            String response;
            result = SendDataCommand(105, data, out response);

            return result;
        }


        /// <summary>
        /// برای کسب نسخه فعلی تجهیز پس مورد استفاده قرار می گیرد
        /// </summary>
        /// <param name="version">نسخه اصلی تحیز پس</param>
        /// <param name="build">نسخه فرعی تجهیز پس</param>
        /// <returns></returns>
        public CommandResult GetWorkstationSoftwareVersion(out int version, out int build)
        {
            // Both outputs stay -1 unless the reply parses as two integers.
            version = build = -1;

            if (WorkstationStatus == WorkstationStatus.Unavailable)
            {
                return CommandResult.WorkstationUnavailable;
            }

            if (!IsReady)
            {
                return CommandResult.Busy;
            }

            if (WorkstationStatus == WorkstationStatus.Unavailable)
            {
                return CommandResult.WorkstationUnavailable;
            }

            CommandResult result;
            String response;

            result = SendCommand(68, out response);

            if (result != CommandResult.OK)
            {
                return result;
            }

            if (!PacketCodec.TryParseIntPair(response, out version, out build))
            {
                return CommandResult.Failed;
            }

            return CommandResult.OK;
        }

        /// <summary>
        /// برای کسب اطلاعات فهرست دکمه های پلو
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public CommandResult GetPLUList(out Int32 count)
        {
            // Downloads the PLU table one record at a time. An initial command returns the first
            // record, and each parsed record is followed by a request for the next one, until the
            // reply equals the end marker Strings.Get(4174). A record that cannot be parsed ends
            // the loop with Failed, and count reports how many records were collected.
            count = -1;

            if (WorkstationStatus == WorkstationStatus.Unavailable)
            {
                return CommandResult.WorkstationUnavailable;
            }

            if (!IsReady)
            {
                return CommandResult.Busy;
            }

            if (WorkstationStatus == WorkstationStatus.Unavailable)
            {
                return CommandResult.WorkstationUnavailable;
            }

            // The list is emptied before the first request, so after a failure it holds only the
            // records received up to that point.
            ReceivedPLUList.Clear();

            String response;
            CommandResult result = SendCommand(55, out response);
            if (result != CommandResult.OK)
            {
                return result;
            }

            while (true)
            {
                if (response.Equals(Strings.Get(4174)))
                {
                    result = CommandResult.OK;
                    break;
                }

                netPLU plu =
                    PacketCodec.ParsePluRecord(response);

                if (plu == null)
                {
                    result = CommandResult.Failed;
                    break;
                }

                ReceivedPLUList.Add(plu);

                // If the next-record request fails, a second command is tried once; only when that
                // also fails does the method return early.
                result = SendCommand(56, out response);
                if (result != CommandResult.OK)
                {
                    result = SendCommand(57, out response);

                    if (result != CommandResult.OK) return result;
                }

                Thread.Sleep(NetworkSettings.NetworkDelay);
            }

            count = ReceivedPLUList.Count;
            return result;
        }

        /// <summary>
        /// Chooses the request form: the very first read of this instance, a normal next read, or a
        /// retry of the previous one. A reply equal to Strings.Get(4190) means no invoice and
        /// returns NoIvoice; any other reply goes to ParseInvoice.
        /// </summary>
        private CommandResult ReadInvoice(Boolean retry = false)
        {
            if (WorkstationStatus == WorkstationStatus.Unavailable)
            {
                return CommandResult.WorkstationUnavailable;
            }

            string response; CommandResult result;
            if (!retry)
            {
                if (isFirstInvoiceRead)
                {
                    isFirstInvoiceRead = false;
                    result = SendCommand(60, out response);
                }
                else
                {
                    result = SendCommand(61, out response);
                }
            }
            else
            {
                result = SendCommand(62, out response);
            }

            // A failed exchange is returned as it is, so the worker's next pass uses the retry
            // form.
            if (result != CommandResult.OK)
                return result;

            if (response.Equals(Strings.Get(4190)))
                return CommandResult.NoIvoice;


            if (!ParseInvoice(response))
                return CommandResult.Failed;

            return CommandResult.OK;
        }

        /// <summary>
        /// این متد مقادیر جمع فروش روزانه ، جمع وزن فروش روزانه و تعداد قبض های فروش روزانه را باز می گرداند
        /// </summary>
        /// <param name="totalPrice">مجموع فروش روزانه</param>
        /// <param name="totalWeight">حمع وزن فروش روزانه</param>
        /// <param name="totalQuantity">جمع تعداد فاکتورهای روزانه</param>
        /// <returns></returns>
        public CommandResult GetDailyReportTotal(out Int64 totalPrice, out Int64 totalWeight, out Int64 totalQuantity)
        {
            // All three outputs stay -1 unless the reply parses as three 64-bit integers.
            totalPrice = totalQuantity = totalWeight = -1;

            if (WorkstationStatus == WorkstationStatus.Unavailable)
            {
                return CommandResult.WorkstationUnavailable;
            }

            if (!IsReady)
            {
                return CommandResult.Busy;
            }

            if (WorkstationStatus == WorkstationStatus.Unavailable)
            {
                return CommandResult.WorkstationUnavailable;
            }

            String response;
            CommandResult result = SendCommand(67, out response);

            if (result != CommandResult.OK)
            {
                return result;
            }

            if (PacketCodec.TryParseLongTriple(response, out totalPrice, out totalWeight, out totalQuantity))
                return result;

            return CommandResult.BadFormatDataReceived;
        }

        /// <summary>
        /// کسب اطلاعات گزارش روزانه فروش
        /// </summary>
        /// <param name="reportList">فهرست اطلاعات گزارش</param>
        /// <param name="isReportZ">ریست کردن گزارش فروش روزانه</param>
        /// <returns></returns>
        public CommandResult GetDailyReportAll(IList<netDailyReportDetail> reportList, Boolean isReportZ = false)
        {
            // Collects report rows page by page into the caller's list, using one pair of commands
            // for the normal report and another pair for the resetting report. The list is cleared
            // first, and rows from every page are appended to it.
            if (WorkstationStatus == WorkstationStatus.Unavailable)
            {
                return CommandResult.WorkstationUnavailable;
            }

            if (!IsReady)
            {
                return CommandResult.Busy;
            }

            if (WorkstationStatus == WorkstationStatus.Unavailable)
            {
                return CommandResult.WorkstationUnavailable;
            }

            reportList.Clear();

            String response;
            CommandResult result;

            if (isReportZ)
            {
                result = SendCommand(66, out response);
            }
            else
            {
                result = SendCommand(65, out response);
            }

            // The loop ends with OK once a page contains character code 71, with
            // BadFormatDataReceived when a page cannot be parsed, or with the exchange result when
            // a request fails. In that last case the rows from earlier pages stay in the list.
            while (true)
            {
                if (result != CommandResult.OK)
                {
                    break;
                }

                if (!PacketCodec.ParseDailyReport(response, reportList))
                {
                    return CommandResult.BadFormatDataReceived;
                }

                if (PacketCodec.ContainsChar(response, 71))
                {
                    return CommandResult.OK;
                }

                if (isReportZ)
                {
                    result = SendCommand(72, out response);
                }
                else
                {
                    result = SendCommand(69, out response);
                }
            }

            return result;

        }

        /// <summary>
        /// این متد به منظور دریافت خودکار فاکتور فروش بصورت پس زمینه می باشد
        /// به این ترتیب که برنامه به تازگی فاکتوری از تجهیز پس دریافت نموده است
        /// در صورت تمایل از طریق این متد می توانید دوباره واکشی فاکتور تجهیز پس را اعلام نمائید
        /// </summary>
        /// <returns></returns>
        public CommandResult StartReadingInvoice()
        {
            // Has no effect in direct mode. Otherwise it records the request, so every later
            // return to Ready switches straight to ReadingInvoices.
            if (isDirectConnection) return CommandResult.CommandDisabled;
            readingInvoicesRequested = true;
            // An Unavailable device is left alone; the request flag applies once the status comes
            // back to Ready.
            if (WorkstationStatus != WorkstationStatus.Unavailable)
                WorkstationStatus = Selvaren.Net.WorkstationStatus.ReadingInvoices;
            return CommandResult.OK;
        }

        /// <summary>
        /// این متد به منظور اعلام توقف دریافت خودکار فاکتور فروش تجهیز پس می باشد
        /// </summary>
        /// <returns></returns>
        public CommandResult StopReadingInvoice()
        {
            // Clears the request and, when reading is active, sets Ready, which raises the status
            // event; in direct mode it is disabled, as StartReadingInvoice is.
            if (isDirectConnection) return CommandResult.CommandDisabled;
            readingInvoicesRequested = false;
            if (WorkstationStatus == WorkstationStatus.ReadingInvoices)
                WorkstationStatus = Selvaren.Net.WorkstationStatus.Ready;
            return CommandResult.OK;
        }

        /// <summary>
        /// Static, so the setting is shared by every instance.
        /// </summary>
        private static Boolean enableLog;

        /// <summary>
        /// گزینه فعال کردن لاگ فعال یا غیر فعال می گردد
        /// </summary>
        public static Boolean EnableLog
        {
            get
            {
                return enableLog;
            }
            set
            {
                enableLog = value;
            }
        }

        /// <summary>
        /// Counts consecutive failed pings for the bypass rule in CheckAvailability; a successful
        /// ping or reaching the limit sets it back to zero.
        /// </summary>
        private int timeoutCount;
        private int lastCommandIndex;
    }
}
