/*
 * Keeps connection and client settings in static fields backed by one registry key under the
 * current user. The static constructor opens or creates that key before any member is used.
 * LoadSettings copies the stored values into the properties and falls back to built-in defaults
 * for missing names, and SaveSettings writes the properties back under the same value names. The
 * properties only hold values in memory, so a change reaches the registry only through
 * SaveSettings. Both methods report any exception as false instead of throwing.
 */
using System;
using Microsoft.Win32;

namespace Configuration
{
    internal static class SettingsStore
    {
        /// <summary>
        /// Opened writable by CreateSubKey, so all reads and writes go through this one key for the
        /// life of the process.
        /// </summary>
        private static RegistryKey registryKey;

        private static string password;

        private static string databaseServer;

        private static string databaseName;

        private static string workstationListXml;

        private static string userId;

        private static bool isDirectConnectionString;

        private static string directConnectionString;

        public static string Password
        {
            get
            {
                return SettingsStore.password;
            }
            set
            {
                SettingsStore.password = value;
            }
        }

        public static string DatabaseServer
        {
            get
            {
                return SettingsStore.databaseServer;
            }
            set
            {
                SettingsStore.databaseServer = value;
            }
        }

        public static string DatabaseName
        {
            get
            {
                return SettingsStore.databaseName;
            }
            set
            {
                SettingsStore.databaseName = value;
            }
        }

        public static string UserId
        {
            get
            {
                return SettingsStore.userId;
            }
            set
            {
                SettingsStore.userId = value;
            }
        }

        public static bool IsDirectConnectionString
        {
            get
            {
                return SettingsStore.isDirectConnectionString;
            }
            set
            {
                SettingsStore.isDirectConnectionString = value;
            }
        }

        public static string DirectConnectionString
        {
            get
            {
                return SettingsStore.directConnectionString;
            }
            set
            {
                SettingsStore.directConnectionString = value;
            }
        }

        private static RegistryKey GetRegistryKey()
        {
            return SettingsStore.registryKey;
        }

        private static void SetRegistryKey(RegistryKey value)
        {
            SettingsStore.registryKey = value;
        }

        static SettingsStore()
        {
            SettingsStore.SetRegistryKey(Registry.CurrentUser.CreateSubKey("Software\\Vista\\Client Manager"));
        }

        public static bool LoadSettings()
        {
            try
            {
                // GetValue returns the given default only when the name is absent, so a stored
                // empty string stays empty.
                Password = GetRegistryKey().GetValue("Password", "").ToString();
                DatabaseServer = GetRegistryKey().GetValue("DatabaseServer", "Alex-HP\\SQLEXPRESS").ToString();
                DatabaseName = GetRegistryKey().GetValue("DatabaseName", "DLVista").ToString();
                // The value stored as "UserName" holds the saved workstation list, and SaveSettings
                // writes it back under the same name.
                SetWorkstationListXml(GetRegistryKey().GetValue("UserName", "").ToString());
                UserId = GetRegistryKey().GetValue("UserID", "").ToString();
                // SaveSettings stores the bool as the text True or False, so it is converted back;
                // any other stored text throws and the method returns false.
                IsDirectConnectionString = Convert.ToBoolean(GetRegistryKey().GetValue("IsDirectConnectionString", false));
                DirectConnectionString = GetRegistryKey().GetValue("DirectConnectionString", "").ToString();
                return true;
            }
            catch (Exception)
            {
                // Properties assigned before the failing read keep their new values, and the later
                // ones keep whatever they held before.
                return false;
            }
        }

        public static bool SaveSettings()
        {
            try
            {
                // SetValue rejects a null value. Saving before LoadSettings, while the strings are
                // still null, therefore throws and returns false, and values already written
                // before that point stay in the registry.
                GetRegistryKey().SetValue("Password", Password);
                GetRegistryKey().SetValue("DatabaseServer", DatabaseServer);
                GetRegistryKey().SetValue("DatabaseName", DatabaseName);
                GetRegistryKey().SetValue("UserName", GetWorkstationListXml());
                GetRegistryKey().SetValue("UserID", UserId);
                GetRegistryKey().SetValue("IsDirectConnectionString", IsDirectConnectionString);
                GetRegistryKey().SetValue("DirectConnectionString", DirectConnectionString);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Held as plain text exactly as last loaded or set, without any parsing.
        /// </summary>
        public static string GetWorkstationListXml()
        {
            return SettingsStore.workstationListXml;
        }

        public static void SetWorkstationListXml(string value)
        {
            SettingsStore.workstationListXml = value;
        }
    }
}
