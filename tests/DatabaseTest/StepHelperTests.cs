using System.Data.SqlClient;
using TordaNex.DatabaseTest.Properties;
using TordaNex.DatabaseTest.Steps;
using Xunit;

namespace TordaNex.Tests.DatabaseTest
{
    public class StepHelperTests
    {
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
        public void WindowsLoginUsesIntegratedSecurityForTheDatabaseAndMaster()
        {
            var settings = NewSettings(true, false);

            var database = new SqlConnectionStringBuilder(StepHelper.GetSqlConnectionString(settings));
            var master = new SqlConnectionStringBuilder(StepHelper.GetMasterConnectionString(settings));

            Assert.Equal(@"PC1\SQLEXPRESS", database.DataSource);
            Assert.Equal("QualityLink", database.InitialCatalog);
            Assert.True(database.IntegratedSecurity);
            Assert.Equal("", database.UserID);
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
            Assert.NotEqual("ann", builder.UserID);
            Assert.NotEqual("secret", builder.Password);
        }
    }
}
