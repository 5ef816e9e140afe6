/*
 * Watches one send folder and, for each new file whose name ends in a known suffix, reads it on a
 * thread-pool thread and pushes the product or user records it holds to the workstations it lists.
 * A file's text has an *IP* section of workstation addresses, then a record section opened by a
 * *USER* line and closed by *END*. The addresses are parsed first and the records next. Once both
 * parse, the file is deleted and then sent. Each workstation that is reading invoices is paused
 * for its send and resumed after it. Progress and errors are reported as plain strings through the
 * message event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Threading;
using Selvaren.Model;
using Selvaren.Net;
using WorkstationManagement;

namespace WorkstationFileSync
{
    /// <summary>
    /// Watches the send folder and forwards product and user files to the workstations.
    /// </summary>
    internal class InvoiceFileWatcher : IDisposable
    {
        #region Fileds

        /// <summary>
        /// Raises Created events only for the send folder itself, not its subfolders, and only
        /// after Start turns raising on.
        /// </summary>
        FileSystemWatcher fileSystemWatcher;

        #endregion

        #region Events

        public delegate void LogMessageHandler(string msg);
        /// <summary>
        /// Handlers are called on thread-pool threads, one per file being processed, so several can
        /// run at once. A handler that updates a form must pass the work to that form's UI thread.
        /// </summary>
        private event LogMessageHandler MessageReceived;

        public void AddMessageHandler(LogMessageHandler handler)
        {
            MessageReceived += handler;
        }

        public void RemoveMessageHandler(LogMessageHandler handler)
        {
            MessageReceived -= handler;
        }
        #endregion

        #region Ctor

        /// <summary>
        /// Starts idle, so Start must be called before any file is noticed.
        /// </summary>
        public InvoiceFileWatcher()
        {
            fileSystemWatcher = new FileSystemWatcher();
            fileSystemWatcher.Created += new FileSystemEventHandler(FileSystemWatcher_Created);
            // The folder is made first because the watcher's Path setter rejects a folder that
            // does not exist.
            if (!Directory.Exists(Constants.DIR_SEND))
	        {
                Directory.CreateDirectory(Constants.DIR_SEND);
	        }
            fileSystemWatcher.Path = Constants.DIR_SEND;
        }

        #endregion

        #region Methods

        public void Start()
        {
            fileSystemWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Files created while stopped raise no event and are not picked up by a later Start.
        /// </summary>
        public void Stop()
        {
            fileSystemWatcher.EnableRaisingEvents = false;
        }

        /// <summary>
        /// Runs on the watcher's thread and only queues work. When the queued job runs, the file
        /// may still be held open by its writer, and GetFileText retries until it can read it.
        /// </summary>
        private void FileSystemWatcher_Created(object sender, FileSystemEventArgs e)
        {
            // The path is lowered so the suffix checks ignore case; the file is read and deleted
            // under its own name, since the folder's path may hold capitals on a file system that
            // tells case apart.
            string fileName = e.FullPath.ToLower();
            if (fileName.EndsWith(Constants.FILE_PLU_ALL))
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(ProcessPluAllFile), e.FullPath);
            }
            if (fileName.EndsWith (Constants.FILE_PLU_SINGLE))
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(ProcessPluSingleFile), e.FullPath);
            }
            else if (fileName.EndsWith(Constants.FILE_SETTING))
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(ProcessSettingFile), e.FullPath);
            }
            else if (fileName.EndsWith(Constants.FILE_USER))
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(ProcessUserFile), e.FullPath);
            }
        }

        /// <summary>
        /// A file with no address lines is left in place. A record that fails to parse throws
        /// before DeleteFile, so that file also stays and the error is reported. A file that parses
        /// is deleted even when it holds no users.
        /// </summary>
        private void ProcessUserFile(object obj)
        {
            try
            {
                string fileName = obj.ToString();
                string text = GetFileText(fileName);
                string[] ips = ParseIpList(text);
                if (ips.Count() > 0)
                {
                    netUser[] users = ParseUsers(text);
                    // Deleted before sending, so a failed send leaves no file behind to be picked
                    // up again.
                    DeleteFile(fileName);
                    if (users.Count() > 0)
                    {
                        SendUsers(ips, users);
                    }
                }
            }
            catch (Exception ex)
            {
                RaiseMessage(ex.Message);
            }
        }

        private void ProcessSettingFile(object obj)
        {
        }

        /// <summary>
        /// Follows the same steps as ProcessUserFile, but with product records, and sends the whole
        /// list in one command per workstation.
        /// </summary>
        private void ProcessPluAllFile(object obj)
        {
            try
            {
                string fileName = obj.ToString();
                string text = GetFileText(fileName);
                string[] ips = ParseIpList(text);
                if (ips.Count() > 0)
                {
                    netPLU[] plu = ParsePlus(text);
                    DeleteFile(fileName);
                    if (plu.Count() > 0)
                    {
                        SendPluAll(ips, plu);
                    }
                }
            }
            catch (Exception ex)
            {
                RaiseMessage(ex.Message);
            }
        }

        /// <summary>
        /// Follows the same steps as ProcessPluAllFile, except that each product goes out in its
        /// own command.
        /// </summary>
        private void ProcessPluSingleFile(object obj)
        {
            try
            {
                string fileName = obj.ToString();
                string text = GetFileText(fileName);
                string[] ips = ParseIpList(text);
                if (ips.Count() > 0)
                {
                    netPLU[] plu = ParsePlus(text);
                    DeleteFile(fileName);
                    if (plu.Count() > 0)
                    {
                        SendPluSingle(ips, plu);
                    }
                }
            }
            catch (Exception ex)
            {
                RaiseMessage(ex.Message);
            }
        }

        /// <summary>
        /// For each address, pauses invoice reading on an online workstation, sends the whole list,
        /// then resumes reading. A send that throws is reported, the device is resumed all the
        /// same, and the remaining addresses are still sent.
        /// </summary>
        private void SendPluAll(string[] ips, netPLU[] lst)
        {
            // Each send overwrites it with the count that workstation took.
            int count = 0;
            try
            {
                foreach (string ip in ips)
                {
                    // Addresses are matched by exact, case-sensitive string equality, so the file
                    // must write each address as the workstation list holds it. A blank line in
                    // the address section gives an empty address, which matches nothing.
                    Workstation work = WorkstationManager.WorkstationList.Find(w => w.IPAddress == ip);
                    if (work == null)
                    {
                        RaiseMessage(string.Format("دستگاه با ایپی {0} یافت نشد", ip));
                        continue;
                    }
                    SendWithReadingPaused(work, () =>
                    {
                        CommandResult cmdRes = work.SendPLUAll(lst.ToList<netPLU>(), out count);
                        if (cmdRes != CommandResult.OK)
                        {
                            if (cmdRes == CommandResult.ExceptionError)
                                RaiseMessage(work.LastError);
                            else
                                RaiseMessage(cmdRes.ToString());
                        }
                        else
                            RaiseMessage(string.Format("ارسال کالاها به آدرس {0} نتیجه {1}", ip, cmdRes.ToString()));
                    });
                }
            }
            catch (Exception ex)
            {
                RaiseMessage(ex.Message);
            }
        }

        /// <summary>
        /// Raises one message per product per workstation, and a result other than OK does not stop
        /// the remaining products. An exception thrown inside the send is caught by
        /// SendWithReadingPaused and ends that workstation's loop. The next address is then tried.
        /// </summary>
        private void SendPluSingle(string[] ips, netPLU[] lst)
        {
            try
            {
                foreach (string ip in ips)
                {
                    Workstation work = WorkstationManager.WorkstationList.Find(w => w.IPAddress == ip);
                    if (work == null)
                    {
                        RaiseMessage(string.Format("دستگاه با ایپی {0} یافت نشد", ip));
                        continue;
                    }
                    SendWithReadingPaused(work, () =>
                    {
                        foreach (netPLU p in lst)
                        {
                            CommandResult cmdRes = work.SendPLUSingle(p);
                            if (cmdRes != CommandResult.OK)
                            {
                                if (cmdRes == CommandResult.ExceptionError)
                                    RaiseMessage(work.LastError);
                                else
                                    RaiseMessage(cmdRes.ToString());
                            }
                            else
                                RaiseMessage(string.Format("کالا {0} به آدرس {1} نتیجه ارسال {2}", p.memory, ip, cmdRes.ToString()));
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                RaiseMessage(ex.Message);
            }
        }

        /// <summary>
        /// An address with no matching workstation is skipped without a message, and the result is
        /// reported whatever it is.
        /// </summary>
        private void SendUsers(string[] ips, netUser[] users)
        {
            try
            {
                foreach (string ip in ips)
                {
                    Workstation work = WorkstationManager.WorkstationList.Find(w => w.IPAddress == ip);
                    if (work == null)
                    {
                        continue;
                    }
                    SendWithReadingPaused(work, () =>
                    {
                        CommandResult cmdRes = work.SendUserList(users.ToList<netUser>());
                        RaiseMessage(string.Format("آدرس {0} نتیجه ارسال {1}", ip, cmdRes.ToString()));
                    });
                }
            }
            catch (Exception ex)
            {
                RaiseMessage(ex.Message);
            }
        }

        /// <summary>
        /// Pauses invoice reading on a workstation that is reading, runs the send, reports a send
        /// that throws, and resumes reading whatever the send did.
        /// </summary>
        private void SendWithReadingPaused(Workstation work, Action send)
        {
            // The status is read once before the send, so a workstation that was not reading is
            // left not reading.
            bool isMustStart = false;
            if (work.WorkstationStatus == WorkstationStatus.ReadingInvoices)
            {
                isMustStart = true;
                work.StopReadingInvoice();
            }
            try
            {
                send();
            }
            catch (Exception ex)
            {
                RaiseMessage(ex.Message);
            }
            finally
            {
                if (isMustStart)
                {
                    work.StartReadingInvoice();
                }
            }
        }

        private void RaiseMessage(string msg)
        {
            // Read once, so a handler removed on another thread between the check and the call
            // cannot leave it null.
            LogMessageHandler handler = MessageReceived;
            if (handler != null)
                handler(msg);
        }

        private netUser[] ParseUsers(string msg)
        {
            bool canAdd = false;
            List<netUser> lst = new List<netUser>();
            // Splitting on '\n' alone leaves a '\r' at the end of Windows line ends, and the Trim
            // calls below remove it.
            string[] lines = msg.Split ('\n');
            for (int i = 0; i < lines.Count (); i++)
            {
                // Markers are compared trimmed and upper-cased, so any case and surrounding spaces
                // match. Lines before *USER*, such as the address section, are passed over.
                if (lines [i].ToUpper().Trim() == "*USER*")
                {
                    canAdd = true;
                    continue;
                }
                if (lines[i].ToUpper().Trim() == "*END*")
                {
                    break;
                }
                // Each line inside the section must be a full record; blank lines, such as the one
                // after a last newline with no *END*, are skipped.
                if (canAdd && lines[i].Trim() != "")
                {
                    lst.Add (ParseToUser(lines [i].Trim()));
                }
            }

            return lst.ToArray ();
        }

        /// <summary>
        /// Reads product records from the same *USER* … *END* section that ParseUsers reads, so a
        /// product file also opens its records with a *USER* line.
        /// </summary>
        private netPLU[] ParsePlus(string msg)
        {
            bool canAdd = false;
            List<netPLU> lst = new List<netPLU>();
            string[] lines = msg.Split('\n');
            for (int i = 0; i < lines.Count(); i++)
            {
                if (lines[i].ToUpper().Trim() == "*USER*")
                {
                    canAdd = true;
                    continue;
                }
                if (lines[i].ToUpper().Trim() == "*END*")
                {
                    break;
                }
                if (canAdd && lines[i].Trim() != "")
                {
                    lst.Add(ParseToPLU(lines[i].Trim()));
                }
            }

            return lst.ToArray();
        }

        /// <summary>
        /// Expects at least eleven comma-separated fields in a fixed order. A short line throws
        /// IndexOutOfRangeException, and a non-numeric field throws FormatException. The calling
        /// Process method catches and reports both. A field cannot itself hold a comma. For
        /// example, a line starting 12,500, gives memory 12 and prod_id 500.
        /// </summary>
        private netPLU ParseToPLU(string s)
        {
            netPLU plu = new netPLU();
            string[] members = s.Split(',');
            plu.memory = Convert.ToInt32(members[0]);
            plu.prod_id = Convert.ToInt32(members[1]);
            plu.name = members[2];
            plu.barcode = members[3];
            plu.price = Convert.ToInt32(members[4]);
            plu.purchase_price = Convert.ToInt32(members[5]);
            plu.tax = Convert.ToByte(members[6]);
            plu.stock = Convert.ToInt32(members[7]);
            plu.point_order = Convert.ToInt32(members[8]);
            // Only YES, in any case, turns price change on; anything else, blank included, leaves
            // it off.
            plu.change_price = members[9].ToUpper() == "YES";
            // The unit is the first character's code cut to a byte, so K gives 75. An empty field
            // throws.
            plu.unit = (byte)members[10][0];
            plu.attrib = 78;

            return plu;
        }

        /// <summary>
        /// Needs at least three comma-separated fields: name, password and admin flag. Any further
        /// fields are ignored.
        /// </summary>
        private netUser ParseToUser(string s)
        {
            netUser user = new netUser();
            string[] members = s.Split(',');
            user.UserName = members[0];
            user.Password = members[1];
            // For example, cashier,1234,yes gives an admin, and cashier,1234,no gives a normal
            // user.
            if (members[2].ToUpper().Equals("YES"))
            {
                user.Role = Selvaren.Model.ConstDefines.UserRole.AdminUser;
            }
            else
            {
                user.Role = Selvaren.Model.ConstDefines.UserRole.NormalUser;
            }

            return user;
        }

        /// <summary>
        /// Collects each trimmed line after the *IP* marker, up to the *USER* marker or the end of
        /// the text. With no *IP* line the result is empty, and the calling Process method then
        /// does nothing with the file.
        /// </summary>
        private string[] ParseIpList(string msg)
        {
            bool canAdd = false;
            List<string> lst = new List<string>();
            string[] lines = msg.Split('\n');
            for (int i = 0; i < lines.Count(); i++)
            {
                if (lines[i].ToUpper().Trim() == "*IP*")
                {
                    canAdd = true;
                    continue;
                }
                if (lines[i].ToUpper().Trim() == "*USER*")
                {
                    break;
                }
                if (canAdd)
                {
                    lst.Add(lines[i].Trim ());
                }
            }

            return lst.ToArray();
        }

        /// <summary>
        /// Retries every 100 ms while the file exists and is locked, which lasts as long as another
        /// process holds it. Returns false once the file is gone. Exceptions other than
        /// IOException, such as denied access, propagate to the caller.
        /// </summary>
        private bool DeleteFile(string path)
        {
            while (File.Exists(path))
            {
                try
                {
                    File.Delete(path);
                    return true;
                }
                catch (IOException)
                {
                    Thread.Sleep(100);
                    continue;
                }
            }
            return false;
        }

        /// <summary>
        /// Retries the same way as DeleteFile until a read succeeds. If the file vanishes first,
        /// the result is an empty string, which yields no addresses.
        /// </summary>
        private string GetFileText(string path)
        {
            string text = string.Empty;
            while (File.Exists(path))
            {
                try
                {
                    // Decoded with Windows code page 1256 whatever the file's own encoding, though
                    // ReadAllText still honours a byte-order mark.
                    text = File.ReadAllText(path, Encoding.GetEncoding(1256));
                }
                catch (IOException)
                {
                    Thread.Sleep(100);
                    continue;
                }
                break;
            }
            return text;
        }

        /// <summary>
        /// Sets the watcher to null, so calling Start or Stop after Dispose throws
        /// NullReferenceException. Jobs already queued carry on.
        /// </summary>
        public void Dispose()
        {
            fileSystemWatcher.Dispose();
            fileSystemWatcher = null;
        }

        #endregion
    }
}
