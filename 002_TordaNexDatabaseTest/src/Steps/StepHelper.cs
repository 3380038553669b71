using System.Configuration;
using System.Data.SqlClient;
using TordaNex.DatabaseTest.Properties;

namespace TordaNex.DatabaseTest.Steps
{
    /// <summary>
    /// SqlClient connection strings for the chosen server instance and login: Windows login
    /// (IntegratedSecurity), the default technical user (its login from the program's configuration,
    /// appSettings DefaultTechnicalUser and DefaultTechnicalPassword), or the given user and password.
    /// </summary>
    public static class StepHelper
    {
        /// <summary>
        /// The server instance with the chosen login and no initial catalog.
        /// </summary>
        public static string GetSqlConnectionString(Settings settings) => GetConnectionString(settings, null);

        public static string GetMasterConnectionString(Settings settings) => GetConnectionString(settings, "master");

        private static string GetConnectionString(Settings settings, string database)
        {
            var builder = new SqlConnectionStringBuilder { DataSource = settings.ServerInstance ?? string.Empty };
            if (!string.IsNullOrEmpty(database))
                builder.InitialCatalog = database;
            if (settings.IntegratedSecurity)
            {
                builder.IntegratedSecurity = true;
            }
            else if (settings.DefaultTechnicalUser)
            {
                builder.UserID = ConfigurationManager.AppSettings["DefaultTechnicalUser"] ?? string.Empty;
                builder.Password = ConfigurationManager.AppSettings["DefaultTechnicalPassword"] ?? string.Empty;
            }
            else
            {
                builder.UserID = settings.User ?? string.Empty;
                builder.Password = settings.Password ?? string.Empty;
            }
            return builder.ConnectionString;
        }
    }
}
