using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace ExcelImport
{
    /// <summary>
    /// Reads the first sheet of an Excel workbook into a DataTable of strings, with row one as the
    /// column names.
    /// </summary>
    internal class ExcelReader
    {
        private static int GetColumnIndex(Cell e)
        {
            // Reads every letter of the reference, so "A1" gives 0, "C7" gives 2 and "AA3" gives
            // 26.
            int index = 0;
            for (int i = 0; i < e.CellReference.Value.Length && char.IsLetter(e.CellReference.Value[i]); i++)
            {
                index = index * 26 + e.CellReference.Value[i] - 64;
            }
            return index - 1;
        }

        private static string GetCellValue(SpreadsheetDocument e, Cell m)
        {
            SharedStringTablePart sharedStringTablePart = e.WorkbookPart.SharedStringTablePart;
            // A cell with only formatting has no value and reads as empty; an inline string holds
            // its text in the cell itself.
            string text = m.CellValue == null ? (m.InlineString == null ? "" : m.InlineString.InnerText) : m.CellValue.InnerXml;
            // Shared-string cells hold an index into the workbook's string table instead of the
            // text itself.
            if (m.DataType != null && m.DataType.Value == CellValues.SharedString)
            {
                text = sharedStringTablePart.SharedStringTable.ChildElements[int.Parse(text)].InnerText;
            }
            return text;
        }

        public static DataTable ReadSheetToTable(string e)
        {
            DataTable dataTable = new DataTable();
            int num;
            int num2;
            using (SpreadsheetDocument spreadsheetDocument = SpreadsheetDocument.Open(e, false))
            {
                WorkbookPart workbookPart = spreadsheetDocument.WorkbookPart;
                // Only the first sheet in workbook order is read; any other sheets are ignored.
                string id = spreadsheetDocument.WorkbookPart.Workbook.GetFirstChild<Sheets>().Elements<Sheet>().First<Sheet>().Id.Value;
                IEnumerable<Row> enumerable = ((WorksheetPart)spreadsheetDocument.WorkbookPart.GetPartById(id)).Worksheet.GetFirstChild<SheetData>().Descendants<Row>();
                num2 = 0;
                // The header row ends at its first empty cell, and that count limits which columns
                // are kept in later rows.
                foreach (OpenXmlElement openXmlElement in enumerable.ElementAt(0))
                {
                    Cell cell = (Cell)openXmlElement;
                    string columnName = ExcelReader.GetCellValue(spreadsheetDocument, cell);
                    if (columnName == "")
                    {
                        break;
                    }
                    num2++;
                    dataTable.Columns.Add(columnName);
                }
                // Count and ElementAt walk the row sequence again on every pass, so the work grows
                // with the square of the row count.
                for (int i = 1; i < enumerable.Count<Row>(); i++)
                {
                    DataRow dataRow = dataTable.NewRow();
                    foreach (OpenXmlElement openXmlElement in enumerable.ElementAt(i))
                    {
                        Cell cell = (Cell)openXmlElement;
                        num = ExcelReader.GetColumnIndex(cell);
                        // Cells to the right of the last header column are dropped.
                        if (num < num2)
                        {
                            dataRow[num] = ExcelReader.GetCellValue(spreadsheetDocument, cell);
                        }
                    }
                    dataTable.Rows.Add(dataRow);
                }
            }
            return dataTable;
        }

    }
}
