using System;
using Microsoft.Win32;
using System.Runtime.CompilerServices;

namespace Configuration
{
    /// <summary>
    /// Holds the database connection settings in memory and keeps them in the current user's
    /// registry.
    /// </summary>
    internal static class SettingsStore
    {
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
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return SettingsStore.password;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SettingsStore.password = value;
            }
        }

        public static string DatabaseServer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return SettingsStore.databaseServer;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SettingsStore.databaseServer = value;
            }
        }

        public static string DatabaseName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return SettingsStore.databaseName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SettingsStore.databaseName = value;
            }
        }

        public static string UserId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return SettingsStore.userId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SettingsStore.userId = value;
            }
        }

        public static bool IsDirectConnectionString
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return SettingsStore.isDirectConnectionString;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SettingsStore.isDirectConnectionString = value;
            }
        }

        public static string DirectConnectionString
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return SettingsStore.directConnectionString;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SettingsStore.directConnectionString = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static RegistryKey GetRegistryKey()
        {
            return SettingsStore.registryKey;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetRegistryKey(RegistryKey value)
        {
            SettingsStore.registryKey = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static SettingsStore()
        {
            // CreateSubKey opens the key if it exists or creates it, so the first load finds it
            // empty and falls back to the default values.
            SettingsStore.SetRegistryKey(Registry.CurrentUser.CreateSubKey("Software\\Vista\\Client Manager"));
        }

        /// <summary>
        /// Fills every setting from the registry, using a default for each missing value; returns
        /// false on any error, and settings read before the failure stay changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool LoadSettings()
        {
            try
            {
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
                return false;
            }
        }

        /// <summary>
        /// Writes every setting under the same names LoadSettings reads; returns false if any write
        /// fails, and values already written stay.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SaveSettings()
        {
            try
            {
                GetRegistryKey().SetValue("Password", Password);
                GetRegistryKey().SetValue("DatabaseServer", DatabaseServer);
                GetRegistryKey().SetValue("DatabaseName", DatabaseName);
                GetRegistryKey().SetValue("UserName", GetWorkstationListXml());
                GetRegistryKey().SetValue("UserID", UserId);
                // SetValue stores a bool as its text "True" or "False".
                GetRegistryKey().SetValue("IsDirectConnectionString", IsDirectConnectionString);
                GetRegistryKey().SetValue("DirectConnectionString", DirectConnectionString);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetWorkstationListXml()
        {
            return SettingsStore.workstationListXml;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetWorkstationListXml(string value)
        {
            SettingsStore.workstationListXml = value;
        }
    }
}
