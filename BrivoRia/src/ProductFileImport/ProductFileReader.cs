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
        /// <summary>
        /// Reads a tab-separated product file in code page 1256 and skips its header line. On any
        /// error it shows the message and returns null, not a partial list.
        /// </summary>
        internal static List<netPLU> ReadProductFile(string e)
        {
            List<netPLU> list = new List<netPLU>();
            try
            {
                string[] array = File.ReadAllLines(e, Encoding.GetEncoding(1256));
                for (int i = 1; i < array.Length; i++)
                {
                    // Each line needs at least eleven tab-separated fields; a shorter line throws
                    // and ends the whole import.
                    string[] array2 = array[i].Split('\t');
                    netPLU item = new netPLU
                    {
                        memory = Convert.ToInt32(array2[0]),
                        prod_id = Convert.ToInt32(array2[1]),
                        name = array2[2],
                        barcode = array2[3],
                        price = Convert.ToInt32(array2[4]),
                        purchase_price = Convert.ToInt32(array2[5]),
                        tax = Convert.ToByte(array2[6]),
                        stock = Convert.ToInt32(array2[7]),
                        point_order = Convert.ToInt32(array2[8]),
                        attrib = 78,
                        change_price = array2[9].ToLower().Equals("بله")
                    };
                    // The unit text is compared exactly, so any value that is not one of the two
                    // known words gets 65.
                    if (array2[10] == "اصلي")
                    {
                        item.unit = 87;
                    }
                    else if (array2[10] == "قسمت")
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
