using System.Data.SqlClient;

namespace Selvaren.Service.Common
{
    /// <summary>
    /// The database connection settings in use, and the connection string built from them.
    /// </summary>
    public static class GlobalData
    {
        public static string DatabaseName;
        public static string DataServer;
        public static string UserID;
        public static string Password;
        public static string DirectConnectionString;
        public static bool IsDirectConnectionString;
        public static string ConnectionString;

        /// <summary>
        /// Builds the SQL Server connection string from the server, database, user and password.
        /// </summary>
        public static void UpdateConnectionString()
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = DataServer;
            builder.InitialCatalog = DatabaseName;
            builder.UserID = UserID;
            builder.Password = Password;
            ConnectionString = builder.ConnectionString;
        }
    }
}
