// Stand-in for SQL Server, used only by the tests and tries on machines that have none.
// It hands Entity Framework's "System.Data.SqlClient" provider over to Effort's in-memory database:
// every data source + initial catalog of a SqlClient connection string is one persistent in-memory
// database, whose tables are created from the model's store schema when it is first used. The code
// under test keeps its SqlClient connection strings and knows nothing of this. Switch it on with
// <entityFramework codeConfigurationType="TordaNex.Stubs.SqlServer.SqlServerStandInConfiguration, TordaNex.Stubs.SqlServer"/>.
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Common.CommandTrees.ExpressionBuilder;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure.Interception;
using System.Data.Entity.SqlServer;
using System.Linq;
using Effort.Provider;

namespace TordaNex.Stubs.SqlServer
{
    public class SqlServerStandInConfiguration : DbConfiguration
    {
        public const string InvariantName = "System.Data.SqlClient";

        public SqlServerStandInConfiguration()
        {
            SetProviderFactory(InvariantName, SqlServerStandInFactory.Instance);
            SetProviderServices(InvariantName, SqlServerStandInServices.Instance);
            AddInterceptor(new SchemaCreator());
            AddInterceptor(new CaseBranchTypes());
        }
    }

    public sealed class SqlServerStandInFactory : DbProviderFactory
    {
        public static readonly SqlServerStandInFactory Instance = new SqlServerStandInFactory();

        public override DbConnection CreateConnection() => new SqlServerStandInConnection();
    }

    /// <summary>An Effort connection that takes a SqlClient connection string.</summary>
    public sealed class SqlServerStandInConnection : EffortConnection
    {
        public string InstanceId { get; private set; }

        public override string ConnectionString
        {
            get => base.ConnectionString;
            set
            {
                var sql = new DbConnectionStringBuilder { ConnectionString = value };
                sql.TryGetValue("data source", out var server);
                sql.TryGetValue("initial catalog", out var catalog);
                InstanceId = server + "/" + catalog;
                base.ConnectionString = new EffortConnectionStringBuilder { InstanceId = InstanceId, IsTransient = false }.ConnectionString;
            }
        }

        protected override DbProviderFactory DbProviderFactory => SqlServerStandInFactory.Instance;
    }

    /// <summary>Effort's provider services, answering with SQL Server's own provider manifest.</summary>
    public sealed class SqlServerStandInServices : EffortProviderServices
    {
        public static new readonly SqlServerStandInServices Instance = new SqlServerStandInServices();

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken) => SqlProviderServices.Instance.GetProviderManifest(manifestToken);

        protected override string GetDbProviderManifestToken(DbConnection connection) => "2012";
    }

    /// <summary>Creates a catalog's tables from the model's store schema before its first command.</summary>
    internal sealed class SchemaCreator : DbCommandInterceptor
    {
        private static readonly HashSet<string> s_created = new HashSet<string>();

        public override void ReaderExecuting(DbCommand command, DbCommandInterceptionContext<DbDataReader> interceptionContext) => EnsureSchema(command, interceptionContext);

        public override void NonQueryExecuting(DbCommand command, DbCommandInterceptionContext<int> interceptionContext) => EnsureSchema(command, interceptionContext);

        public override void ScalarExecuting(DbCommand command, DbCommandInterceptionContext<object> interceptionContext) => EnsureSchema(command, interceptionContext);

        private static void EnsureSchema(DbCommand command, DbInterceptionContext interceptionContext)
        {
            if (!(command.Connection is SqlServerStandInConnection connection))
                return;
            var context = interceptionContext.ObjectContexts.FirstOrDefault();
            if (context == null)
                return;
            lock (s_created)
            {
                if (s_created.Add(connection.InstanceId))
                    SqlServerStandInServices.Instance.CreateDatabase(connection, null, (StoreItemCollection)context.MetadataWorkspace.GetItemCollection(DataSpace.SSpace));
            }
        }
    }

    /// <summary>
    /// Casts the branches of each CASE to the CASE's own type: SQL Server widens them itself, Effort
    /// needs one type (e.g. "x ?? DateTime.MinValue" gives a nullable and a non-nullable branch).
    /// </summary>
    internal sealed class CaseBranchTypes : DefaultExpressionVisitor, IDbCommandTreeInterceptor
    {
        public void TreeCreated(DbCommandTreeInterceptionContext interceptionContext)
        {
            if (interceptionContext.OriginalResult is DbQueryCommandTree tree && tree.DataSpace == DataSpace.SSpace)
                interceptionContext.Result = new DbQueryCommandTree(tree.MetadataWorkspace, tree.DataSpace, VisitExpression(tree.Query));
        }

        public override DbExpression Visit(DbCaseExpression expression)
        {
            var type = expression.ResultType;
            DbExpression Cast(DbExpression e) => e.ExpressionKind == DbExpressionKind.Null ? e : VisitExpression(e).CastTo(type);
            return DbExpressionBuilder.Case(expression.When.Select(VisitExpression), expression.Then.Select(Cast), Cast(expression.Else));
        }
    }
}
