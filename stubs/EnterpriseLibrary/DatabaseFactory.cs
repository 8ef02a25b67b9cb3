// Stand-in for Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory (Enterprise Library Data
// Access Application Block), which no registry here serves; it hands on to MySqlConnector.
using System.Configuration;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public static class DatabaseFactory
    {
        /// <summary>s names an entry of the config's connectionStrings, else it is the connection string itself.</summary>
        public static Database CreateDatabase(string name)
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[name];
            return new Database(settings != null ? settings.ConnectionString : name);
        }

        /// <summary>Takes the connection string itself.</summary>
        public static Database CreateDatabase(string connectionString, bool isConnectionString)
        {
            return new Database(connectionString);
        }
    }
}
