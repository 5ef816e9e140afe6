using System.Collections.Generic;
using System.Linq;

namespace Selvaren.Model
{
    /// <summary>
    /// A workstation's receipt printer settings: header and footer lines, colour level and copies.
    /// </summary>
    public class netPrinterSetting
    {
        public List<string> HeaderTitle = new List<string>();
        public List<string> FooterTitle = new List<string>();
        public byte ColorLevel;
        public byte PrintCount;

        /// <summary>
        /// The packet head, the header lines, the footer lines, then colour level and copies,
        /// comma-separated.
        /// </summary>
        public string GetCommandString()
        {
            return "@#@" + string.Join(",", HeaderTitle.Concat(FooterTitle).Concat(new[] { ColorLevel.ToString(), PrintCount.ToString() }));
        }
    }
}
