namespace Selvaren.Model
{
    /// <summary>
    /// A workstation's system settings: shop name, workstation number, tax and currency.
    /// </summary>
    public class netSystemSetting
    {
        public string GorfehName;
        public int WorkstationNumber;
        public int TaxAmount;
        public int Currency;

        /// <summary>
        /// The packet head and the fields in order, comma-separated.
        /// </summary>
        public string GetCommandString()
        {
            return "@#@" + string.Join(",", GorfehName, WorkstationNumber, TaxAmount, Currency);
        }
    }
}
