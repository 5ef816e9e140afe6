namespace Selvaren.Model
{
    /// <summary>
    /// One row of a received invoice. Its record is
    /// "Serial_no,Product_id,Weight_quantity,Price,Total_price,Name,Unit", the unit a character.
    /// </summary>
    public class netReceiptDetail
    {
        public int Serial_no;
        public int Receipt_no;
        public int Product_id;
        public int Weight_quantity;
        public int Price;
        public int Total_price;
        public string Name;
        public byte Unit;

        /// <summary>
        /// A row of invoice receiptNo read from the record, or null when it can't be read.
        /// </summary>
        public static netReceiptDetail Create(int receiptNo, string record)
        {
            string[] fields = record.Split(',');
            netReceiptDetail detail = new netReceiptDetail { Receipt_no = receiptNo };
            if (fields.Length != 7
                || !int.TryParse(fields[0], out detail.Serial_no)
                || !int.TryParse(fields[1], out detail.Product_id)
                || !int.TryParse(fields[2], out detail.Weight_quantity)
                || !int.TryParse(fields[3], out detail.Price)
                || !int.TryParse(fields[4], out detail.Total_price)
                || fields[6].Length != 1)
            {
                return null;
            }
            detail.Name = fields[5];
            detail.Unit = (byte)fields[6][0];
            return detail;
        }
    }
}
