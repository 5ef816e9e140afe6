/*
 * Parses a tab-separated product file, read with code page 1256, into netPLU objects and skips the
 * first line. Any exception, such as a short line or a non-numeric field, shows its message and
 * returns null instead of a partial list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Selvaren.Model;
using System.Windows.Forms;

namespace ProductFileImport
{
    internal static class ProductFileReader
    {
        internal static List<netPLU> ReadProductFile(string path)
        {
            List<netPLU> list = new List<netPLU>();
            try
            {
                string[] lines = File.ReadAllLines(path, Encoding.GetEncoding(1256));
                for (int i = 1; i < lines.Length; i++)
                {
                    string[] fields = lines[i].Split('\t');
                    // Fields 0 to 10 are used by position. An empty line, including a trailing
                    // one, fails on fields[0] and aborts the whole import.
                    netPLU item = new netPLU
                    {
                        memory = Convert.ToInt32(fields[0]),
                        prod_id = Convert.ToInt32(fields[1]),
                        name = fields[2],
                        barcode = fields[3],
                        price = Convert.ToInt32(fields[4]),
                        purchase_price = Convert.ToInt32(fields[5]),
                        tax = Convert.ToByte(fields[6]),
                        stock = Convert.ToInt32(fields[7]),
                        point_order = Convert.ToInt32(fields[8]),
                        attrib = 78,
                        change_price = fields[9].ToLower().Equals("بله")
                    };
                    // Field 10 is matched exactly against two texts, and anything else, including
                    // an empty field, gets the third unit value.
                    if (fields[10] == "اصلي")
                    {
                        item.unit = 87;
                    }
                    else if (fields[10] == "قسمت")
                    {
                        item.unit = 81;
                    }
                    else
                    {
                        item.unit = 65;
                    }
                    list.Add(item);
                }
                return list;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return null;
            }
        }

    }
}
