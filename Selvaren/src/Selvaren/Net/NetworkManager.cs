/*
 * Keeps a static list of Workstation objects and one foreground polling thread. AddWorkstation
 * starts a workstation and lists it only if Start returns OK. StartNetworkManager launches
 * ManageAllWorkstations, which calls CheckInoice on each listed workstation once every
 * NetworkDelay milliseconds, passing the current startInvoiceRec flag. ReadInvoice pauses that
 * polling while it switches invoice reading on or off. Both sides share the list under listLocker.
 * DisposeAll must run for the process to exit: it stops the loop, waits for the thread, then
 * disposes and clears every workstation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Threading;
using System.Windows.Forms;
using Selvaren.Model;
using System.Net.Sockets;

namespace Selvaren.Net
{
    public static class NetworkManager
    {
        static Thread pollingThread = null;
        static bool isRunning, startInvoiceRec, invoiceProcessed;
        static object listLocker = new object();
        static int networkDelay, timeoutBypassCount;
        static List<Workstation> workstationList;
        static bool smallNetwork;

        public static int NetworkDelay
        {
            get
            {
                // A stored 0, whether the default or set explicitly, becomes 100 on the first
                // read. Negative values are returned unchanged.
                if (networkDelay == 0)
                {
                    networkDelay = 100;
                }
                return networkDelay;
            }
            set
            {
                networkDelay = value;
            }
        }

        public static int TimeoutBypassCount
        {
            get { return NetworkManager.timeoutBypassCount; }
            set { NetworkManager.timeoutBypassCount = value; }
        }

        public static List<Workstation> WorkstationList
        {
            get { return NetworkManager.workstationList; }
            set { NetworkManager.workstationList = value; }
        }

        public static bool SmallNetwork
        {
            get { return NetworkManager.smallNetwork; }
            private set { NetworkManager.smallNetwork = value; }
        }



        static NetworkManager()
        {
            invoiceProcessed = startInvoiceRec = isRunning = false;
            SmallNetwork = false;
            workstationList = new List<Workstation>();
            pollingThread = null;
            TimeoutBypassCount = 1;
        }

        public static CommandResult AddWorkstation(string ip, int port, out Workstation workstation)
        {
            Workstation ws = new Workstation();
            // Set on every call, whether or not the start succeeds.
            SmallNetwork = true;
            CommandResult cr = ws.Start(ip, port, false);
            if (cr == CommandResult.OK)
            {
                workstation = ws;
                lock (listLocker)
                {
                    // Locked because the polling thread enumerates this list, and adding during
                    // its foreach would make the enumeration throw.
                    WorkstationList.Add(workstation);
                }
            }
            else
            {
                // A workstation that failed to start is disposed, and the caller gets a null out
                // value together with the failing result.
                ws.Dispose();
                ws = null;
                workstation = null;
            }
            return cr;
        }

        public static void StartNetworkManager()
        {
            // Only one polling thread is created; later calls do nothing until DisposeAll clears
            // pollingThread.
            if (pollingThread == null)
            {
                // Set before the thread starts, so a DisposeAll that comes first is not undone.
                isRunning = true;
                pollingThread = new Thread(new ThreadStart(ManageAllWorkstations));
                // Because this is a foreground thread, the process keeps running until DisposeAll
                // clears isRunning and the loop ends.
                pollingThread.IsBackground = false;
                pollingThread.Start();

            }
        }

        public static void ReadInvoice(bool start = true)
        {
            try
            {
                // Set first so the polling loop skips its rounds while workstations are being
                // switched.
                invoiceProcessed = true;
                lock (listLocker)
                {
                    foreach (var ws in WorkstationList)
                    {
                        if (start)
                        {
                            ws.StartReadingInvoice();
                        }
                        else
                        {
                            ws.StopReadingInvoice();
                        }
                    }
                }
                // Skipped if a workstation throws, so the flag passed to later polls keeps its
                // previous value.
                startInvoiceRec = start;
            }
            catch (Exception e)
            {
                // Errors are shown to the user and not rethrown.
                MessageBox.Show(e.Message);
            }
            finally
            {
                // Cleared even when a workstation throws, so the poll loop does not stay paused.
                invoiceProcessed = false;
            }
        }

        private static void ManageAllWorkstations()
        {
            while (isRunning)
            {
                if (!invoiceProcessed)
                {
                    lock (listLocker)
                    {
                        foreach (var ws in WorkstationList)
                        {
                            ws.CheckInoice(startInvoiceRec);
                        }
                    }
                }
                // Sleeps even on skipped rounds, so each workstation is checked at most about once
                // per NetworkDelay milliseconds.
                Thread.Sleep(NetworkDelay);
            }
        }

        public static void DisposeAll()
        {
            try
            {
                // With isRunning cleared, the loop exits after its current sleep, and Join waits
                // for that. Only then are the workstations disposed, so none is disposed while it
                // is being polled.
                isRunning = startInvoiceRec = false;
                if (pollingThread != null)
                {
                    pollingThread.Join();
                }

            }
            finally
            {
                pollingThread = null;
                // Runs without listLocker, because the Join above has already ended the polling
                // thread if one was running.
                for (int i = 0; i < WorkstationList.Count; i++)
                {
                    WorkstationList[i].Dispose();
                    WorkstationList[i] = null;
                }
                WorkstationList.Clear();
            }
        }

        public static void RemoveWorkstation(Workstation ws)
        {
            lock (listLocker)
            {
                // If the workstation is not in the list, Remove does nothing, but the object is
                // still disposed.
                WorkstationList.Remove(ws);
            }
            ws.Dispose();
            ws = null;
        }
    }
}
