/*
 * Entity Framework context over the QualityLink SQL Server database, exposing one DbSet per entity
 * and statistic type. It is built either from a metadata connection string, such as one from
 * DalHelper, or from the named config entry, and it refuses Code First model building.
 */
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.SqlServer;

namespace TordaNex.ProofRunner.QualityLink.Dal
{
    public class QualityLinkDatabaseEntities : DbContext
    {
        static QualityLinkDatabaseEntities()
        {
            // Reading SqlProviderServices.Instance references the SQL Server provider type before
            // any context exists; the value itself is discarded.
            var providerInstance = SqlProviderServices.Instance;
        }

        public QualityLinkDatabaseEntities(string connectionString)
            : base(connectionString)
        {
            // The value is in seconds, so commands may run up to two minutes before timing out.
            this.Database.CommandTimeout = 120;

            OrderStatistics = this.Set<OrderStatistic>();
            OrderDatas = this.Set<OrderData>();
            Sections = this.Set<Section>();
            SectionStatistics = this.Set<SectionStatistic>();
            DatabaseInfoes = this.Set<DatabaseInfo>();
            Articles = this.Set<Article>();
            LaneSections = this.Set<LaneSection>();
            SyncMarks = this.Set<SyncMark>();
            FinishedLanes = this.Set<FinishedLane>();
            PrintedLanes = this.Set<PrintedLane>();
            QualifiedLanes = this.Set<QualifiedLane>();
        }

        public QualityLinkDatabaseEntities()
            : base("name=QualityLinkDatabaseEntities")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // With a metadata connection string the model comes from the csdl, ssdl and msl
            // resources and this is not called; if it is called, building the context fails.
            throw new UnintentionalCodeFirstException();
        }

        public virtual DbSet<Article> Articles { get; set; }
        public virtual DbSet<LaneSection> LaneSections { get; set; }
        public virtual DbSet<OrderData> OrderDatas { get; set; }
        public virtual DbSet<Section> Sections { get; set; }
        public virtual DbSet<StatusType> StatusTypes { get; set; }
        public virtual DbSet<SyncMark> SyncMarks { get; set; }
        public virtual DbSet<DatabaseInfo> DatabaseInfoes { get; set; }
        public virtual DbSet<OrderStatistic> OrderStatistics { get; set; }
        public virtual DbSet<SectionStatistic> SectionStatistics { get; set; }
        public virtual DbSet<FinishedLane> FinishedLanes { get; set; }
        public virtual DbSet<PrintedLane> PrintedLanes { get; set; }
        public virtual DbSet<QualifiedLane> QualifiedLanes { get; set; }
    }
}
