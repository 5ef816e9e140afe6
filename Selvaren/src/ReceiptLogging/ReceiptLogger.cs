/*
 * Writes receipt logs to three text files in the user's Personal folder: free-form messages,
 * receipt headers and receipt detail rows. Each instance queues formatted lines in its own lists
 * through the Queue methods. The matching Flush method later appends them through a writer shared
 * by all instances. Writers open lazily in append mode and stay open until CloseWriters or Dispose
 * closes them all. Every queue, flush and log method returns at once when Workstation.EnableLog is
 * false, and one static lock serializes queueing, flushing and closing across instances.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ReceiptLogging{
	internal class ReceiptLogger : IDisposable
	{
		/// <summary>
		/// Written as the first value of each queued header and detail row. It is read at queue
		/// time, so changing it later does not alter lines already queued.
		/// </summary>
		private string prefix;

		/// <summary>
		/// Resolved lazily by MessageLogPath; string.Empty here means the path has not been built
		/// yet.
		/// </summary>
		private static string messageLogPath;

		private static string headerLogPath;

		private static string detailLogPath;

		/// <summary>
		/// Per-instance queues of formatted lines. A Flush method clears its queue only after
		/// writing every line in it.
		/// </summary>
		private List<string> headerLines;

		private List<string> detailLines;

		private List<string> messageLines;

		/// <summary>
		/// Single lock taken by every queue, flush, log and close method, so a flush pass from one
		/// instance is never interleaved with another's writes.
		/// </summary>
		private static object syncRoot;

		private static StreamWriter messageWriter;

		private static StreamWriter headerWriter;

		private static StreamWriter detailWriter;

		public string Prefix
		{
			get
			{
				return this.prefix;
			}
			set
			{
				this.prefix = value;
			}
		}

		private static string MessageLogPath
		{
			get
			{
				// The first read combines the Personal folder with a file name from the string
				// table and caches it for the rest of the process. Every caller reads it inside
				// the syncRoot lock.
				if (ReceiptLogger.messageLogPath == string.Empty)
				{
					ReceiptLogger.messageLogPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), Localization.Strings.Get(130));
				}
				return ReceiptLogger.messageLogPath;
			}
		}

		private static string HeaderLogPath
		{
			get
			{
				if (ReceiptLogger.headerLogPath == string.Empty)
				{
					ReceiptLogger.headerLogPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), Localization.Strings.Get(160));
				}
				return ReceiptLogger.headerLogPath;
			}
		}

		private static string DetailLogPath
		{
			get
			{
				if (ReceiptLogger.detailLogPath == string.Empty)
				{
					ReceiptLogger.detailLogPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), Localization.Strings.Get(196));
				}
				return ReceiptLogger.detailLogPath;
			}
		}

		/// <summary>
		/// Closes every shared writer, not just this instance's; any other instance's next flush
		/// reopens the file in append mode. Takes the same lock as the flushes, so none is cut off
		/// halfway.
		/// </summary>
		internal static void CloseWriters()
		{
			lock (ReceiptLogger.syncRoot)
			{
				if (ReceiptLogger.detailWriter != null)
				{
					ReceiptLogger.detailWriter.Close();
					ReceiptLogger.detailWriter = null;
				}
				if (ReceiptLogger.headerWriter != null)
				{
					ReceiptLogger.headerWriter.Close();
					ReceiptLogger.headerWriter = null;
				}
				if (ReceiptLogger.messageWriter != null)
				{
					ReceiptLogger.messageWriter.Close();
					ReceiptLogger.messageWriter = null;
				}
			}
		}

		internal void FlushMessages()
		{
			if (!Selvaren.Net.Workstation.EnableLog)
			{
				return;
			}
			// Writes each queued message in order, opening the shared writer at the first line if
			// none is open, then clears the queue and flushes once. An empty queue returns before
			// any file is opened. Exceptions from opening or writing are not caught here.
			lock (ReceiptLogger.syncRoot)
			{
				if (this.messageLines.Count == 0)
				{
					return;
				}
				foreach (string text in this.messageLines)
				{
					if (ReceiptLogger.messageWriter == null)
					{
						ReceiptLogger.messageWriter = File.AppendText(ReceiptLogger.MessageLogPath);
					}
					ReceiptLogger.messageWriter.WriteLine(text);
				}
				this.messageLines.Clear();
				ReceiptLogger.messageWriter.Flush();
			}
		}

		internal void FlushHeaders()
		{
			if (!Selvaren.Net.Workstation.EnableLog)
			{
				return;
			}
			lock (ReceiptLogger.syncRoot)
			{
				if (this.headerLines.Count == 0)
				{
					return;
				}
				foreach (string text in this.headerLines)
				{
					if (ReceiptLogger.headerWriter == null)
					{
						// Existence is checked before AppendText, which creates the file. For a
						// new file, the first line is built from the same format string as the
						// queued rows, with fixed strings in place of values.
						bool fileExisted = File.Exists(ReceiptLogger.HeaderLogPath);
						ReceiptLogger.headerWriter = File.AppendText(ReceiptLogger.HeaderLogPath);
						if (!fileExisted)
						{
							ReceiptLogger.headerWriter.WriteLine(string.Format(Localization.Strings.Get(232), new object[]
							{
								Localization.Strings.Get(274),
								Localization.Strings.Get(282),
								Localization.Strings.Get(310),
								Localization.Strings.Get(332),
								Localization.Strings.Get(356)
							}));
						}
					}
					ReceiptLogger.headerWriter.WriteLine(text);
				}
				this.headerLines.Clear();
				ReceiptLogger.headerWriter.Flush();
			}
		}

		internal void FlushDetails()
		{
			if (!Selvaren.Net.Workstation.EnableLog)
			{
				return;
			}
			lock (ReceiptLogger.syncRoot)
			{
				if (this.detailLines.Count == 0)
				{
					return;
				}
				foreach (string text in this.detailLines)
				{
					if (ReceiptLogger.detailWriter == null)
					{
						// Same new-file check as FlushHeaders. This first line uses its own format
						// string with nine fixed values, while the queued rows use ten-value
						// formats.
						bool fileExisted = File.Exists(ReceiptLogger.DetailLogPath);
						ReceiptLogger.detailWriter = File.AppendText(ReceiptLogger.DetailLogPath);
						if (!fileExisted)
						{
							ReceiptLogger.detailWriter.WriteLine(string.Format(Localization.Strings.Get(390), new object[]
							{
								Localization.Strings.Get(274),
								Localization.Strings.Get(282),
								Localization.Strings.Get(310),
								Localization.Strings.Get(332),
								Localization.Strings.Get(464),
								Localization.Strings.Get(488),
								Localization.Strings.Get(500),
								Localization.Strings.Get(534),
								Localization.Strings.Get(548)
							}));
						}
					}
					ReceiptLogger.detailWriter.WriteLine(text);
				}
				this.detailLines.Clear();
				ReceiptLogger.detailWriter.Flush();
			}
		}

		internal void LogMessage(string message, int code)
		{
			if (!Selvaren.Net.Workstation.EnableLog)
			{
				return;
			}
			lock (ReceiptLogger.syncRoot)
			{
				// Unlike QueueMessage, this writes and flushes at once, bypassing messageLines.
				// Any exception, including failure to open the file, is swallowed so it does not
				// reach the caller.
				try
				{
					if (ReceiptLogger.messageWriter == null)
					{
						ReceiptLogger.messageWriter = File.AppendText(ReceiptLogger.MessageLogPath);
					}
					ReceiptLogger.messageWriter.WriteLine(string.Format(Localization.Strings.Get(616), message, System.DateTime.Now.ToString(), code));
					ReceiptLogger.messageWriter.Flush();
				}
				catch (Exception)
				{
				}
			}
		}

		internal void QueueMessage(string message, string detail)
		{
			if (!Selvaren.Net.Workstation.EnableLog)
			{
				return;
			}
			lock (ReceiptLogger.syncRoot)
			{
				// Uses the same format as LogMessage, with the detail string in the code's place.
				// The timestamp is taken now, not when FlushMessages writes the line.
				this.messageLines.Add(string.Format(Localization.Strings.Get(616), message, System.DateTime.Now.ToString(), detail));
			}
		}

		internal void QueueHeader(Selvaren.Model.netReceiptHeader header)
		{
			if (!Selvaren.Net.Workstation.EnableLog)
			{
				return;
			}
			lock (ReceiptLogger.syncRoot)
			{
				// One row per call. A null header throws here, inside the lock, and nothing is
				// queued.
				this.headerLines.Add(string.Format(Localization.Strings.Get(232), new object[]
				{
					this.Prefix,
					System.DateTime.Now.ToString(),
					header.Serial_no,
					header.Receipt_no,
					header.Receipt_time.ToString()
				}));
			}
		}

		internal void QueueDetails(List<Selvaren.Model.netReceiptDetail> details)
		{
			if (!Selvaren.Net.Workstation.EnableLog)
			{
				return;
			}
			lock (ReceiptLogger.syncRoot)
			{
				foreach (Selvaren.Model.netReceiptDetail detail in details)
				{
					// Rows whose Unit equals 87 use one format and scale Weight_quantity by
					// 1/1000, so 1500 becomes 1.5. Every other unit uses a second format with the
					// quantity unscaled, and each format gets its own fixed trailing string.
					if (detail.Unit == 87)
					{
						this.detailLines.Add(string.Format(Localization.Strings.Get(642), new object[]
						{
							this.Prefix,
							System.DateTime.Now.ToString(),
							detail.Serial_no,
							detail.Receipt_no,
							detail.Product_id,
							detail.Name,
							detail.Weight_quantity / 1000f,
							detail.Price,
							detail.Total_price,
							Localization.Strings.Get(730)
						}));
					}
					else
					{
						this.detailLines.Add(string.Format(Localization.Strings.Get(736), new object[]
						{
							this.Prefix,
							System.DateTime.Now.ToString(),
							detail.Serial_no,
							detail.Receipt_no,
							detail.Product_id,
							detail.Name,
							detail.Weight_quantity,
							detail.Price,
							detail.Total_price,
							Localization.Strings.Get(818)
						}));
					}
				}
			}
		}

		public void Dispose()
		{
			// Queued lines in this instance are not flushed first, so call the Flush methods
			// before disposing to keep them.
			ReceiptLogger.CloseWriters();
		}

		public ReceiptLogger()
		{
			this.headerLines = new List<string>();
			this.detailLines = new List<string>();
			this.messageLines = new List<string>();
		}

		/// <summary>
		/// Starts all paths as string.Empty so the path properties build them on first read, and
		/// creates the one lock shared by every instance.
		/// </summary>
		static ReceiptLogger()
		{
			ReceiptLogger.messageLogPath = string.Empty;
			ReceiptLogger.headerLogPath = string.Empty;
			ReceiptLogger.detailLogPath = string.Empty;
			ReceiptLogger.syncRoot = new object();
			ReceiptLogger.messageWriter = null;
			ReceiptLogger.headerWriter = null;
			ReceiptLogger.detailWriter = null;
		}
	}
}
