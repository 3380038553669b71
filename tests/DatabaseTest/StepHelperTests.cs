/*
 * Checks the SQL connection strings StepHelper builds from Settings for three logins: Windows
 * login, the user and password from the settings, and the default technical user. Each string is
 * parsed back through SqlConnectionStringBuilder so its parts can be checked one by one.
 */
using System.Data.SqlClient;
using TordaNex.DatabaseTest.Properties;
using TordaNex.DatabaseTest.Steps;
using Xunit;

namespace TordaNex.Tests.DatabaseTest
{
    public class StepHelperTests
    {
        /// <summary>
        /// The two switches pick the login mode. User and password are always set, so each test can
        /// see whether they are used.
        /// </summary>
        private static Settings NewSettings(bool integrated, bool technical) => new Settings
        {
            ServerInstance = @"PC1\SQLEXPRESS",
            DatabaseName = "QualityLink",
            IntegratedSecurity = integrated,
            DefaultTechnicalUser = technical,
            User = "ann",
            Password = "secret"
        };

        [Fact]
        public void WindowsLoginUsesIntegratedSecurityForTheServerAndMaster()
        {
            var settings = NewSettings(true, false);

            var server = new SqlConnectionStringBuilder(StepHelper.GetSqlConnectionString(settings));
            var master = new SqlConnectionStringBuilder(StepHelper.GetMasterConnectionString(settings));

            // The chosen database is not part of the server connection, so the database list of
            // another server does not depend on it.
            Assert.Equal(@"PC1\SQLEXPRESS", server.DataSource);
            Assert.Equal("", server.InitialCatalog);
            Assert.True(server.IntegratedSecurity);
            // Integrated security leaves the user out even though Settings holds one.
            Assert.Equal("", server.UserID);
            // The master connection differs from the server one by its catalog.
            Assert.Equal("master", master.InitialCatalog);
        }

        [Fact]
        public void UserAndPasswordAreTakenFromTheSettings()
        {
            var builder = new SqlConnectionStringBuilder(StepHelper.GetSqlConnectionString(NewSettings(false, false)));

            Assert.False(builder.IntegratedSecurity);
            Assert.Equal("ann", builder.UserID);
            Assert.Equal("secret", builder.Password);
        }

        [Fact]
        public void TheDefaultTechnicalUserComesFromTheConfigurationNotTheSettings()
        {
            var builder = new SqlConnectionStringBuilder(StepHelper.GetSqlConnectionString(NewSettings(false, true)));

            Assert.False(builder.IntegratedSecurity);
            // This only proves that the settings' own user and password are not used.
            Assert.NotEqual("ann", builder.UserID);
            Assert.NotEqual("secret", builder.Password);
        }
    }
}
