/*
 * Writes a list of netPLU entries to a binary file that the user picks. Entries are placed in
 * memory order and padded with blank entries. Each one is encoded with PacketCodec.PluToBytes, and
 * the encoded entries are written in groups of five, each group zero-padded to a 512-byte
 * boundary. Cancelling the dialog, a null list, an empty list and any exception each return their
 * own CommandResult. Exceptions are also shown in a message box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selvaren.Model;
using System.IO;
using System.Windows.Forms;
using Protocol;

namespace Selvaren.Net
{
    public class PLUWriter
    {
        static string lastError;
        public static CommandResult WriteBinary(List<netPLU> pluList)
        {
            int pCount = 0;
            

            try
            {
                SaveFileDialog sf = new SaveFileDialog();
                sf.FileName = "netPLU";
                sf.Filter = "Net PLU Files|*.netPLU";
                if (sf.ShowDialog() != DialogResult.OK)
                {
                    return CommandResult.CanceledByUser;
                }
                // Checked before the file is created, so a null or empty list leaves no file behind.
                if (pluList == null)
                {
                    return CommandResult.NullObject;
                }
                else if (pluList.Count == 0)
                {
                    return CommandResult.PLUListEmpty;
                }
                FileStream f = new FileStream(sf.FileName, FileMode.Create);
                BinaryWriter br = new BinaryWriter(f);
                List<byte> list = new List<byte>();

                List<netPLU> lst = new List<netPLU>();

                #region List Conversion

                // The list must be sorted by memory in ascending order, because each gap is filled
                // from the previous memory value. For example, memories 1 and 4 produce PLU, blank
                // 2, blank 3, PLU.
                foreach (netPLU p in pluList)
                {
                    for (int i = pCount; i < p.memory - 1; i++)
                    {
                        lst.Add(netPLU.BlankPLU(i + 1));
                    }
                    // Marks each supplied entry with 'N' in place, so the caller's objects are
                    // changed too.
                    p.attrib = (byte)'N';
                    lst.Add(p);
                    pCount = p.memory;
                }
                // Fills the slots after the last memory up to 35. For example, a last memory of 33
                // adds blanks for 34 and 35. A last memory of 35 or more adds nothing.
                for (int i = pCount; i < 35; i++)
                {
                    lst.Add(netPLU.BlankPLU(i + 1));
                }
                #endregion

                #region Creating Byte Array for PLU

                int count = 0;
                byte[] temp;
                while (count < lst.Count)
                {
                    // Each outer pass encodes five entries. If the list runs out partway through a
                    // group, positions up to 35 get blank entries and later ones get EmptyPLU
                    // entries.
                    for (int b = 0; b < 5; b++)
                    {
                        if (count < lst.Count)
                        {
                            temp = PacketCodec.PluToBytes(lst[count]);
                        }
                        else if (count > 34)
                        {
                            temp = PacketCodec.PluToBytes(netPLU.EmptyPLU());
                        }
                        else
                        {
                            temp = PacketCodec.PluToBytes(netPLU.BlankPLU(count + 1));
                        }

                        count++;
                        list.AddRange(temp);
                    }
                    // Pads to the next 512-byte boundary after each group. If a group already ends
                    // exactly on a boundary, i starts at 0 and a full 512 zero bytes are added.
                    for (int i = list.Count % 512; i < 512; i++)
                    {
                        list.Add(0);
                    }
                }
                #endregion

                // The whole buffer is written in one call. The writer is closed before the stream.
                br.Write(list.ToArray());
                br.Close();
                f.Close();
                MessageBox.Show(string.Format(Resource1.FileSaveSuccessful, sf.FileName));
                return CommandResult.OK;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
                return CommandResult.Failed;
            }
        }

        /// <summary>
        /// Orders entries by ascending memory, in the form List.Sort accepts as a Comparison.
        /// </summary>
        static int PluSort(netPLU x, netPLU y)
        {
            if (x.memory == y.memory)
            {
                return 0;
            }
            else if (x.memory < y.memory)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }

        public static string LastError
        {
            get { return lastError; }
            set { lastError = value; }
        }
    }
}
