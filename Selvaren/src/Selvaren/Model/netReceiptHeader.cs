using System;
using System.Globalization;

namespace Selvaren.Model
{
    /// <summary>
    /// The head of a received invoice. Its record is "Serial_no,Receipt_no,Receipt_time".
    /// </summary>
    public class netReceiptHeader
    {
        public int Serial_no;
        public int Receipt_no;
        public DateTime Receipt_time;

        /// <summary>
        /// Fills header from the record; lastReceiptNo is the record's receipt number. False, with
        /// header left as it was, when the record can't be read.
        /// </summary>
        public static bool Parse(ref netReceiptHeader header, string record, out int lastReceiptNo)
        {
            lastReceiptNo = -1;
            string[] fields = record.Split(',');
            int serialNo, receiptNo;
            DateTime time;
            if (fields.Length != 3
                || !int.TryParse(fields[0], out serialNo)
                || !int.TryParse(fields[1], out receiptNo)
                || !DateTime.TryParse(fields[2], CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
            {
                return false;
            }
            header = new netReceiptHeader { Serial_no = serialNo, Receipt_no = receiptNo, Receipt_time = time };
            lastReceiptNo = receiptNo;
            return true;
        }
    }
}
