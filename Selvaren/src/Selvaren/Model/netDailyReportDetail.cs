namespace Selvaren.Model
{
    /// <summary>
    /// One product's line of a workstation's daily sales report.
    /// </summary>
    public class netDailyReportDetail
    {
        public int Discount;
        public int Price;
        public int Product_id;
        public int Weight_quantity;
        public string Name;
        public byte Unit;
    }
}
