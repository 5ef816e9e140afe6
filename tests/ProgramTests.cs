/*
 * Tests for program features. They cover reading a tab-separated product file in code page 1256,
 * reading an xlsx sheet into a DataTable, how InvoiceFileWatcher handles PLU files dropped in the
 * send folder, and how SettingsStore persists settings. They use the real send folder, the static
 * workstation lists and the saved settings, and clean up what they add.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Configuration;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using ExcelImport;
using ProductFileImport;
using Selvaren.Model;
using Selvaren.Net;
using WorkstationFileSync;
using WorkstationManagement;
using Xunit;

public class ProgramTests
{
    [Fact]
    public void SiaProductFileGivesOneRecordALineWithUnitsMapped()
    {
        string path = Path.GetTempFileName();
        // The first line is a header and is skipped, leaving three records. Empty barcode fields
        // between tabs still parse. The change column maps بله to true and خیر to false.
        File.WriteAllLines(path, new[]
        {
            "memory\tid\tname\tbarcode\tprice\tbuy\ttax\tstock\tpoint\tchange\tunit",
            "1\t101\tانار\t111\t5000\t4000\t9\t10\t2\tبله\tاصلي",
            "2\t102\tنان\t\t3000\t2500\t0\t5\t1\tخیر\tقسمت",
            "4\t104\tشیر\t\t7000\t6000\t0\t3\t1\tخیر\tلیتر"
        }, Encoding.GetEncoding(1256));

        List<netPLU> list = ProductFileReader.ReadProductFile(path);

        Assert.Equal(3, list.Count);
        Assert.Equal(new byte[] { 87, 81, 65 }, new[] { list[0].unit, list[1].unit, list[2].unit });
        Assert.Equal("انار", list[0].name);
        Assert.True(list[0].change_price);
        Assert.False(list[1].change_price);
        // Slot 3 is missing and no blank record is added for it; the third record keeps memory 4.
        Assert.Equal(4, list[2].memory);
    }

    [Fact]
    public void XlsxProductFileIsReadIntoHeaderNamesAndRows()
    {
        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xlsx");
        using (SpreadsheetDocument document = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook))
        {
            WorkbookPart workbook = document.AddWorkbookPart();
            workbook.Workbook = new Workbook();
            SharedStringTablePart strings = workbook.AddNewPart<SharedStringTablePart>();
            strings.SharedStringTable = new SharedStringTable(new SharedStringItem(new Text("ARTICLNUM")), new SharedStringItem(new Text("PLU1")));
            WorksheetPart sheet = workbook.AddNewPart<WorksheetPart>();
            // The sheet mixes shared-string, inline-string and plain-number cells, an empty header
            // cell, and a value in column AA far past the headers. A2 and B2 must still land under
            // ARTICLNUM and PLU1 by their cell references.
            sheet.Worksheet = new Worksheet(new SheetData(
                new Row(SharedCell("A1", 0), SharedCell("B1", 1), new Cell { CellReference = "C1" }),
                new Row(new Cell { CellReference = "A2", DataType = CellValues.InlineString, InlineString = new InlineString(new Text("Apple")) }, new Cell { CellReference = "B2", CellValue = new CellValue("1500") }, new Cell { CellReference = "AA2", CellValue = new CellValue("9") })));
            workbook.Workbook.AppendChild(new Sheets(new Sheet { Id = workbook.GetIdOfPart(sheet), SheetId = 1, Name = "Sheet1" }));
        }

        DataTable table = ExcelReader.ReadSheetToTable(path);

        Assert.Equal(new[] { "ARTICLNUM", "PLU1" }, new[] { table.Columns[0].ColumnName, table.Columns[1].ColumnName });
        // The first row becomes the column names, not data, so one data row is left.
        Assert.Single(table.Rows);
        Assert.Equal("Apple", table.Rows[0]["ARTICLNUM"]);
        Assert.Equal("1500", table.Rows[0]["PLU1"]);
    }

    [Fact]
    public void PluFileForAnUnknownAddressIsReportedAndRemoved()
    {
        List<string> messages = new List<string>();
        using (InvoiceFileWatcher watcher = new InvoiceFileWatcher())
        {
            watcher.AddMessageHandler(m => { lock (messages) messages.Add(m); });
            watcher.Start();
            // The random prefix keeps runs apart. The FILE_PLU_ALL ending in DIR_SEND is what the
            // watcher acts on.
            string file = Path.Combine(Constants.DIR_SEND, "t" + Path.GetRandomFileName().Replace(".", "") + Constants.FILE_PLU_ALL);
            // The *IP* section lists the target addresses, *USER* holds comma-separated PLU
            // records, and *END* closes the file.
            File.WriteAllText(file, "*IP*\n10.20.30.40\n*USER*\n1,101,Apple,111,5000,4000,9,10,2,YES,W\n*END*\n", Encoding.GetEncoding(1256));

            // Polls for up to 10 seconds, until a message has arrived and the file has been
            // removed.
            for (int i = 0; i < 100 && (messages.Count == 0 || File.Exists(file)); i++)
            {
                Thread.Sleep(100);
            }

            lock (messages)
            {
                Assert.Equal(new[] { "دستگاه با ایپی 10.20.30.40 یافت نشد" }, messages);
            }
            Assert.False(File.Exists(file));
        }
    }

    [Fact]
    public void PluFileSendThatThrowsResumesInvoiceReadingAndGoesOnToTheNextAddress()
    {
        Workstation ws;
        // Port 0 gives a workstation whose send is expected to throw. Adding it to WorkstationList
        // lets the watcher find it by address.
        Assert.Equal(CommandResult.OK, NetworkManager.AddWorkstation("127.0.0.1", 0, out ws));
        WorkstationManager.WorkstationList.Add(ws);
        List<string> messages = new List<string>();
        try
        {
            ws.StartReadingInvoice();
            using (InvoiceFileWatcher watcher = new InvoiceFileWatcher())
            {
                watcher.AddMessageHandler(m => { lock (messages) messages.Add(m); });
                watcher.Start();
                string file = Path.Combine(Constants.DIR_SEND, "t" + Path.GetRandomFileName().Replace(".", "") + Constants.FILE_PLU_ALL);
                // The file names the real workstation first and an unknown address second, so the
                // send failure must not stop the loop before the second address.
                File.WriteAllText(file, "*IP*\n" + ws.IPAddress + "\n10.20.30.41\n*USER*\n1,101,Apple,111,5000,4000,9,10,2,YES,W\n*END*\n", Encoding.GetEncoding(1256));

                for (int i = 0; i < 100 && messages.Count < 2; i++)
                {
                    Thread.Sleep(100);
                }
            }

            lock (messages)
            {
                // The last message names the second address, which shows processing went on after
                // the throwing send.
                Assert.Equal("دستگاه با ایپی 10.20.30.41 یافت نشد", messages.Last());
            }
            // The status is back to ReadingInvoices, so the failed send resumed invoice reading.
            Assert.Equal(WorkstationStatus.ReadingInvoices, ws.WorkstationStatus);
        }
        finally
        {
            // Removing it from both lists keeps it out of later tests that share the static state.
            WorkstationManager.WorkstationList.Remove(ws);
            NetworkManager.RemoveWorkstation(ws);
        }
    }

    [Fact]
    public void SavedDirectConnectionSettingsSurviveALoad()
    {
        // The saved values are loaded and kept so the finally block can write them back; this test
        // changes the real stored settings.
        SettingsStore.LoadSettings();
        string foundString = SettingsStore.DirectConnectionString;
        bool foundFlag = SettingsStore.IsDirectConnectionString;
        try
        {
            SettingsStore.DirectConnectionString = "Server=db;Database=sales";
            SettingsStore.IsDirectConnectionString = true;
            Assert.True(SettingsStore.SaveSettings());
            // The in-memory values are cleared so the reload below can only get them back from
            // storage.
            SettingsStore.DirectConnectionString = "";
            SettingsStore.IsDirectConnectionString = false;

            Assert.True(SettingsStore.LoadSettings());

            Assert.True(SettingsStore.IsDirectConnectionString);
            Assert.Equal("Server=db;Database=sales", SettingsStore.DirectConnectionString);
        }
        finally
        {
            SettingsStore.DirectConnectionString = foundString;
            SettingsStore.IsDirectConnectionString = foundFlag;
            SettingsStore.SaveSettings();
        }
    }

    static Cell SharedCell(string reference, int index)
    {
        // A shared-string cell holds an index into the string table; index 0 is ARTICLNUM and 1 is
        // PLU1.
        return new Cell { CellReference = reference, DataType = CellValues.SharedString, CellValue = new CellValue(index.ToString()) };
    }
}
