/*
 * Loads the first worksheet of a spreadsheet file into a DataTable of string columns.
 * ReadSheetToTable takes the column names from the first row, then fills one DataRow for each
 * later row. GetColumnIndex places each cell by its reference letters, and GetCellValue turns the
 * stored value or shared-string index into text. Cells that are absent from a row leave that
 * column as DBNull.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace ExcelImport
{
    internal class ExcelReader
    {
        private static int GetColumnIndex(Cell cell)
        {
            // Reads every letter of the reference, so "A1" gives 0, "C7" gives 2 and "AA3" gives
            // 26.
            int index = 0;
            for (int i = 0; i < cell.CellReference.Value.Length && char.IsLetter(cell.CellReference.Value[i]); i++)
            {
                // Letters are read as uppercase, with 'A' being 65, so each letter adds 1 to 26 in
                // base 26.
                index = index * 26 + cell.CellReference.Value[i] - 64;
            }
            return index - 1;
        }

        private static string GetCellValue(SpreadsheetDocument document, Cell cell)
        {
            SharedStringTablePart sharedStringTablePart = document.WorkbookPart.SharedStringTablePart;
            // A cell with only formatting has no value and reads as empty; an inline string holds
            // its text in the cell itself.
            string text = cell.CellValue == null ? (cell.InlineString == null ? "" : cell.InlineString.InnerText) : cell.CellValue.InnerXml;
            // For shared strings the cell holds an index into the workbook's shared string table,
            // so "3" yields the text of its fourth entry.
            if (cell.DataType != null && cell.DataType.Value == CellValues.SharedString)
            {
                text = sharedStringTablePart.SharedStringTable.ChildElements[int.Parse(text)].InnerText;
            }
            return text;
        }

        public static DataTable ReadSheetToTable(string path)
        {
            DataTable dataTable = new DataTable();
            int columnIndex;
            int columnCount;
            using (SpreadsheetDocument spreadsheetDocument = SpreadsheetDocument.Open(path, false))
            {
                WorkbookPart workbookPart = spreadsheetDocument.WorkbookPart;
                // The first sheet in the workbook's sheet list is resolved through its
                // relationship id to its worksheet part.
                string id = spreadsheetDocument.WorkbookPart.Workbook.GetFirstChild<Sheets>().Elements<Sheet>().First<Sheet>().Id.Value;
                IEnumerable<Row> rows = ((WorksheetPart)spreadsheetDocument.WorkbookPart.GetPartById(id)).Worksheet.GetFirstChild<SheetData>().Descendants<Row>();
                columnCount = 0;
                // The first row must exist. The header ends at the first cell whose text is empty,
                // and a repeated name makes Columns.Add throw.
                foreach (OpenXmlElement openXmlElement in rows.ElementAt(0))
                {
                    Cell cell = (Cell)openXmlElement;
                    string columnName = ExcelReader.GetCellValue(spreadsheetDocument, cell);
                    if (columnName == "")
                    {
                        break;
                    }
                    columnCount++;
                    dataTable.Columns.Add(columnName);
                }
                // Rows are taken in the order they appear in the sheet data, so a blank row that
                // is not stored in the file adds no DataRow.
                for (int i = 1; i < rows.Count<Row>(); i++)
                {
                    DataRow dataRow = dataTable.NewRow();
                    foreach (OpenXmlElement openXmlElement in rows.ElementAt(i))
                    {
                        Cell cell = (Cell)openXmlElement;
                        columnIndex = ExcelReader.GetColumnIndex(cell);
                        // Cells to the right of the last header column are dropped.
                        if (columnIndex < columnCount)
                        {
                            dataRow[columnIndex] = ExcelReader.GetCellValue(spreadsheetDocument, cell);
                        }
                    }
                    dataTable.Rows.Add(dataRow);
                }
            }
            return dataTable;
        }

    }
}
