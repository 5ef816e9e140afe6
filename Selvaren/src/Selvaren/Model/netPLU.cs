/*
 * Data record for one product key, kept in public fields. EmptyPLU sets every number to zero and
 * sets name and barcode to empty strings instead of null. BlankPLU is the same record with only
 * the slot number set; the tests build their PLU inputs from it.
 */
namespace Selvaren.Model
{
    /// <summary>
    /// One product key (PLU) of a workstation; memory is its slot, counted from 1.
    /// </summary>
    public class netPLU
    {
        public int memory;
        public int prod_id;
        public int price;
        public int discount;
        public int purchase_price;
        public int stock;
        public int point_order;
        public string name;
        public string barcode;
        public byte unit;
        public byte attrib;
        public byte tax;
        public byte reserve;
        public bool change_price;

        public static netPLU EmptyPLU()
        {
            return new netPLU { name = string.Empty, barcode = string.Empty };
        }

        public static netPLU BlankPLU(int memory)
        {
            netPLU plu = EmptyPLU();
            plu.memory = memory;
            return plu;
        }
    }
}
