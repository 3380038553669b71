/*
 * Builds Entity Framework connection strings that load the QualityLinkDbModel csdl, ssdl and msl
 * resources and reach a SQL Server database through SqlClient, either with a SQL login or with
 * Windows integrated security.
 */
namespace TordaNex.ProofRunner.QualityLink.Dal
{
    public class DalHelper
    {
        /// <summary>
        /// Placeholders {0} to {3} take server, database, user and password in that order;
        /// MultipleActiveResultSets lets several readers stay open on one connection.
        /// </summary>
        private const string Connection = @"metadata=res://*/QualityLinkDbModel.csdl|res://*/QualityLinkDbModel.ssdl|res://*/QualityLinkDbModel.msl;provider=System.Data.SqlClient;provider connection string='data source={0};initial catalog={1};User ID={2};Password={3};MultipleActiveResultSets=True;App=EntityFramework;TransparentNetworkIPResolution=False'";
        private const string IntegratedConnection = @"metadata=res://*/QualityLinkDbModel.csdl|res://*/QualityLinkDbModel.ssdl|res://*/QualityLinkDbModel.msl;provider=System.Data.SqlClient;provider connection string='data source={0};initial catalog={1};Integrated Security=true;MultipleActiveResultSets=True;App=EntityFramework;TransparentNetworkIPResolution=False'";

        public static string GetConnectionString(string server, string database, string user, string password)
        {
            return string.Format(Connection, server, database, user, password);
        }

        /// <summary>
        /// Only {0} and {1} are filled: ("srv", "db") gives data source=srv;initial
        /// catalog=db;Integrated Security=true.
        /// </summary>
        public static string GetIntegratedSecurityConnectionString(string server, string database)
        {
            return string.Format(IntegratedConnection, server, database);
        }
    }
}
