/*
 * Tests QualityLinkDal against a fresh catalog per test. The tests cover orders and their
 * articles, sections and lanes, a lane's walk through its states with statistics, barcode sync
 * marks, and archiving. NewDal seeds the status rows and a version row through the entity context,
 * then opens the DAL on the same catalog. Every test therefore starts with no orders. Statistics
 * roll up from lanes to sections and orders, and several assertions check the summed numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TordaNex.ProofRunner.QualityLink.Dal;
using TordaNex.ProofRunner.QualityLink.Types;
using Xunit;
using SyncMark = TordaNex.ProofRunner.QualityLink.Types.SyncMark;

namespace TordaNex.Tests.QualityLink
{
    public class QualityLinkDalTests
    {
        private const string Server = "stand-in";

        /// <summary>A new catalog, seeded as QualityLinkDatabase.sql does, and the DAL on it.</summary>
        private static QualityLinkDal NewDal()
        {
            // A unique catalog name keeps each test's rows apart from every other test's.
            var catalog = "QualityLink" + Guid.NewGuid().ToString("N");
            using (var ctx = new QualityLinkDatabaseEntities(DalHelper.GetConnectionString(Server, catalog, "user", "pw")))
            {
                // Seeds status rows for ids 0, 1, 2, 3, 4 and 7, each named after its StatusID
                // member.
                foreach (var status in new[] { 0, 1, 2, 3, 4, 7 })
                    ctx.StatusTypes.Add(new StatusType { Id = status, State = ((StatusID)status).ToString() });
                ctx.DatabaseInfoes.Add(new DatabaseInfo { Version = "1.0" });
                ctx.SaveChanges();
            }
            return new QualityLinkDal(Server, catalog, "user", "pw");
        }

        [Fact]
        public void ConnectsAndReadsTheDatabaseVersion()
        {
            Assert.Equal("1.0", NewDal().DbVersion);
        }

        [Fact]
        public void CreatesAndFindsAnOrderWithItsArticle()
        {
            var dal = NewDal();

            // The article text is split at the bar. The number AB-1 loses its trailing space, and
            // Cup becomes the description.
            var orderId = dal.CreateOrder("O-2", "AB-1 |Cup", 500);
            dal.CreateOrder("O-1", "AB-1 |Mug", 10);

            Assert.Equal(orderId, dal.FindOrderGuid("O-2"));
            // An unknown identifier yields Guid.Empty rather than an exception.
            Assert.Equal(Guid.Empty, dal.FindOrderGuid("unknown"));
            var order = dal.GetOrder(orderId);
            Assert.Equal(500, order.NoOfItemsToProduce);
            Assert.Equal("AB-1", order.Article.ArticleNumber);
            Assert.Equal("Cup", dal.GetArticle(order.Article.Id).ArticleDescription);
            // O-1 comes first although it was created second.
            Assert.Equal(new[] { "O-1", "O-2" }, dal.GetAllOrderIdentifier().Select(o => o.OrderIdentifier));
        }

        [Fact]
        public void CreatesSectionsAndLanes()
        {
            var dal = NewDal();
            var orderId = dal.CreateOrder("O-1", "A", 100);

            var sectionId = dal.CreateSection(orderId, "S-1", "s1.isr");
            // A second section with the same identifier is refused with Guid.Empty.
            Assert.Equal(Guid.Empty, dal.CreateSection(orderId, "S-1", "again.isr"));
            // Section numbers count in creation order, so S-2 is number 2.
            Assert.Equal(2, dal.GetSection(dal.CreateSection(orderId, "S-2", "s2.isr")).SectionNumber);

            Assert.True(dal.CreateLaneSection(sectionId, 5));
            // Creating the same lane twice fails the second time.
            Assert.False(dal.CreateLaneSection(sectionId, 5));
            Assert.True(dal.AddLanesToSection(sectionId, new List<(int, StatisticData)> { (7, default(StatisticData)) }, StatusID.REGISTERED, null));
            // The lanes numbered 5 and 7 get the indices 0 and 1.
            Assert.True(dal.SetLaneSectionIndices(sectionId));

            Assert.Equal(new int?[] { 0, 1 }, dal.GetLanes(sectionId).Select(l => l.LaneIndex).OrderBy(i => i));
            // After renumbering, 1 finds a lane with the REGISTERED status that was given to lane
            // 7. A lookup with 9 matches no lane.
            Assert.Equal(StatusID.REGISTERED, dal.GetLaneSection(sectionId, 1, null).StatusType);
            Assert.Null(dal.GetLaneSection(sectionId, 9, null));
        }

        [Fact]
        public void WalksALaneThroughItsStatesWithItsStatistics()
        {
            var dal = NewDal();
            var orderId = dal.CreateOrder("O-1", "A", 100);
            var sectionId = dal.CreateSection(orderId, "S-1", "s1.isr");
            dal.CreateLaneSection(sectionId, 0);
            dal.CreateLaneSection(sectionId, 1);

            Assert.True(dal.SetLaneSectionStarted(sectionId, 0, DateTime.UtcNow));
            Assert.True(dal.SetLaneSectionPrinted(sectionId, 0, false, DateTime.UtcNow, new StatisticData(10, 8, 2, 0, StatusID.PRINTED)));
            Assert.True(dal.SetLaneSectionPrinted(sectionId, 1, false, DateTime.UtcNow, new StatisticData(5, 5, 0, 0, StatusID.PRINTED)));
            // The section sums its lanes field by field: 10 + 5, 8 + 5 and 2 + 0.
            Assert.Equal(new StatisticData(15, 13, 2, 0, StatusID.PRINTED), dal.GetSectionStatistic(sectionId));

            Assert.True(dal.SetLaneSectionQualified(sectionId, 0, new StatisticData(10, 7, 3, 0, StatusID.QUALIFIED)));
            // The update replaces the lane's numbers instead of adding to them, so 10, 6, 4 reads
            // back rather than 20, 13, 7.
            Assert.True(dal.UpdateLaneSectionStatistic(sectionId, 0, new StatisticData(10, 6, 4, 0, StatusID.QUALIFIED)));
            Assert.Equal(new StatisticData(10, 6, 4, 0, StatusID.QUALIFIED), dal.GetLaneStatistic(sectionId, 0));

            // Lane 0 ends at 9, 6, 3 FINISHED and lane 1 stays at 5, 5, 0 PRINTED. The order
            // totals are 9 + 5, 6 + 5 and 3 + 0, so the disabled lane 1 still counts.
            Assert.True(dal.SetLaneSectionFinished(sectionId, 0, DateTime.UtcNow, new StatisticData(9, 6, 3, 0, StatusID.FINISHED)));
            Assert.True(dal.SetLaneSectionState(sectionId, 1, true));

            var lane = dal.GetLaneSection(sectionId, 0, null);
            Assert.Equal(StatusID.FINISHED, lane.StatusType);
            Assert.Equal(9, lane.Statistic.NoOfProducedItems);
            Assert.True(dal.GetLaneSection(sectionId, 1, null).LaneDisabled);
            // The order takes the lower status of its lanes and the sum of their counts.
            Assert.Equal(new StatisticData(14, 11, 3, 0, StatusID.PRINTED), dal.GetOrderStatistic(orderId));
        }

        [Fact]
        public void FindsOrdersAndSectionsBySyncMark()
        {
            var dal = NewDal();
            var orderId = dal.CreateOrder("O-1", "A", 100);
            var sectionId = dal.CreateSection(orderId, "S-1", "s1.isr");
            dal.CreateLaneSection(sectionId, 0);
            dal.CreateLaneSection(sectionId, 1);

            Assert.True(dal.AddSyncMarks(sectionId, new[] { new SyncMark(0, "BC-0"), new SyncMark(1, "BC-1") }));
            Assert.False(dal.AddSyncMarks(Guid.NewGuid(), new[] { new SyncMark(0, "BC-X") }));
            // Lane 5 does not exist, so the whole batch fails. Lane 0 keeps BC-0, as the list
            // below shows.
            Assert.False(dal.AddSyncMarks(sectionId, new[] { new SyncMark(0, "BC-L"), new SyncMark(5, "BC-5") }));
            // Editing replaces lane 1's mark BC-1 with BC-9.
            Assert.True(dal.EditSyncMarks(sectionId, new[] { new SyncMark(1, "BC-9") }));

            Assert.Equal(new[] { "BC-0", "BC-9" }, dal.GetAllSyncMarks().OrderBy(c => c));
            var hit = Assert.Single(dal.GetOrdersAndSectionsByBarcode("BC-9"));
            Assert.Equal(orderId, hit.OrderId);
            Assert.Equal("S-1", hit.SectionIdentifier);
            Assert.Equal(1, hit.Lane);
            Assert.NotNull(dal.GetLaneSection(sectionId, 1, "BC-9"));
        }

        [Fact]
        public void ArchivesAndRecoversSectionsForTheArchiver()
        {
            var dal = NewDal();
            var orderId = dal.CreateOrder("O-77", "ART-5", 100);
            var sectionId = dal.CreateSection(orderId, "S-1", "s1.isr");
            dal.CreateLaneSection(sectionId, 0);
            dal.SetLaneSectionStarted(sectionId, 0, DateTime.UtcNow);
            // The finish call also works without statistics.
            dal.SetLaneSectionFinished(sectionId, 0, DateTime.UtcNow);

            Assert.True(dal.Archive(sectionId));
            // With these flags, an archived section drops out of GetAllSections.
            Assert.Empty(dal.GetAllSections(false, false));
            // The filters are wildcard patterns matched without regard to case: art-* matches
            // ART-5 and O-7? matches O-77.
            var found = Assert.Single(dal.GetSectionsForArchiver("art-*", "O-7?", DateTime.MinValue, DateTime.MaxValue, true, false, false));
            Assert.True(found.Archived);
            Assert.Equal(StatusID.FINISHED, found.Status);
            Assert.Empty(dal.GetSectionsForArchiver(null, null, DateTime.MinValue, DateTime.MaxValue, false, true, true));

            // After Recover, the section is listed again.
            Assert.True(dal.Recover(sectionId));
            Assert.Single(dal.GetAllSections(false, false));
        }
    }
}
