using System.Collections.Specialized;
using System.Configuration;

namespace Selvaren.Properties
{
    /// <summary>
    /// The library's user settings: the last invoice number read from each workstation.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        public StringCollection LastInvoiceNoList
        {
            get { return (StringCollection)this["LastInvoiceNoList"]; }
            set { this["LastInvoiceNoList"] = value; }
        }
    }
}
