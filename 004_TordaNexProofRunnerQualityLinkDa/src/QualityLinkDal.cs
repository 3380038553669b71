/*
 * Reads and writes the quality records of print orders through one Entity Framework context that
 * each instance owns. An order belongs to an article and holds numbered sections. Each section
 * holds lanes, and a lane carries a status, sync-mark barcodes and optional printed, qualified and
 * finished count rows. Lookups turn the entities into Dal and Types objects, and statistics roll
 * lane counts up into sections and sections up into orders. The update methods save at once and
 * then reload the touched section or lane, so values already cached in the shared context match
 * the database again.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Text.RegularExpressions;
using TordaNex.ProofRunner.QualityLink.Dal.Models;
using TordaNex.ProofRunner.QualityLink.Types;

namespace TordaNex.ProofRunner.QualityLink.Dal
{
    public class QualityLinkDal
    {
        /// <summary>
        /// The one context every method of this instance queries and saves through. Entities it has
        /// loaded stay tracked and cached between calls, which is why the update methods reload
        /// what they changed.
        /// </summary>
        internal readonly QualityLinkDatabaseEntities Ctx;
        public readonly string DbVersion;

        /// <summary>
        /// Opens a context with a connection string built from explicit credentials. It then reads
        /// the version from the first DatabaseInfoes row; First throws if that table is empty, so
        /// the constructor fails on a database without that row.
        /// </summary>
        public QualityLinkDal(string server, string database, string user, string password)
        {
            this.Ctx = new QualityLinkDatabaseEntities(DalHelper.GetConnectionString(server, database, user, password));
            this.DbVersion = this.Ctx.DatabaseInfoes.First().Version;
        }

        /// <summary>
        /// Same as the credential constructor, but connects with integrated security. An empty
        /// DatabaseInfoes table also makes it throw.
        /// </summary>
        public QualityLinkDal(string server, string database)
        {
            this.Ctx = new QualityLinkDatabaseEntities(DalHelper.GetIntegratedSecurityConnectionString(server, database));
            this.DbVersion = this.Ctx.DatabaseInfoes.First().Version;
        }

        /// <summary>
        /// Returns Guid.Empty, the default of the projected Id, when no order has this identifier.
        /// SingleOrDefault throws if two orders share it.
        /// </summary>
        public Guid FindOrderGuid(string orderIdentifier)
        {
            return this.Ctx.OrderDatas.Where(o => o.OrderIdentifier == orderIdentifier).Select(o => o.Id).SingleOrDefault();
        }

        /// <summary>
        /// Loads the order together with its article so DalOrder can be built from both without
        /// another query. Returns null when the identifier is unknown.
        /// </summary>
        public DalOrder FindOrder(string orderIdentifier)
        {
            var orderData = this.Ctx.OrderDatas.Include(o => o.Article).SingleOrDefault(o => o.OrderIdentifier == orderIdentifier);
            if (orderData == null)
            {
                return null;
            }

            return new DalOrder(orderData, orderData.Article);
        }

        /// <summary>
        /// Same as FindOrder but looks the order up by primary key.
        /// </summary>
        public DalOrder GetOrder(Guid orderId)
        {
            var orderData = this.Ctx.OrderDatas.Include(o => o.Article).SingleOrDefault(o => o.Id == orderId);
            if (orderData == null)
            {
                return null;
            }

            return new DalOrder(orderData, orderData.Article);
        }

        /// <summary>
        /// Returns Guid.Empty when the order has no section with this identifier, and throws if it
        /// has more than one.
        /// </summary>
        public Guid FindSectionGuid(Guid orderId, string sectionIdentifier)
        {
            return this.Ctx.Sections.Include(s => s.LaneSections).Where(j => j.OrderDataId == orderId && j.SectionIdentifier == sectionIdentifier).Select(j => j.Id).SingleOrDefault();
        }

        /// <summary>
        /// Returns null for an unknown id. Otherwise it wraps the section and its loaded lanes,
        /// passing true and false for the DalSection flags.
        /// </summary>
        public DalSection GetSection(Guid sectionId)
        {
            var section = this.Ctx.Sections.Include(s => s.LaneSections).SingleOrDefault(j => j.Id == sectionId);
            if (section == null)
            {
                return null;
            }

            return new DalSection(section, true, false);
        }

        /// <summary>
        /// With reload set, each section of the order is first refreshed from the database. Without
        /// that step, a query for entities the context already tracks would hand back the cached
        /// values and not the current rows.
        /// </summary>
        public IEnumerable<DalSection> GetSections(Guid orderId, bool reload)
        {
            if (reload)
            {
                foreach (var section in this.Ctx.Sections.Where(s => s.OrderDataId == orderId))
                {
                    this.Ctx.Entry(section).Reload();
                }
            }

            // ToList runs the SQL query first, so the DalSection conversion happens in memory. The
            // second ToList keeps the wrapped list from being rebuilt on each enumeration.
            return this.Ctx.Sections.Include(s => s.LaneSections).Where(s => s.OrderDataId == orderId).ToList().Select(s => new DalSection(s, true, false)).ToList();
        }

        /// <summary>
        /// Skips archived sections (see Archive and Recover). The rows are loaded once, but the
        /// Select that wraps them is deferred, so each enumeration of the result builds new
        /// DalSection objects.
        /// </summary>
        public IEnumerable<DalSection> GetAllSections(bool withLaneSections, bool withOrderIdentifier)
        {
            return this.Ctx.Sections.Where(s => s.Archived == false).ToList().Select(s => new DalSection(s, withLaneSections, withOrderIdentifier));
        }

        /// <summary>
        /// Converts a lane entity into the Types model, or returns null for null. The counts come
        /// from exactly one detail row, chosen by precedence: finished first, then qualified, then
        /// printed, whatever the lane's status says. With no detail row all four counts stay 0. The
        /// produced count of the chosen row is passed in the items-to-produce position.
        /// </summary>
        public static Types.LaneSection ToLaneSection(QualityLink.Dal.LaneSection lane)
        {
            if (lane == null)
            {
                return null;
            }

            long noOfItemsToProduce = 0;
            long noOfBadItems = 0;
            long noOfGoodItems = 0;
            long noOfNotInspectedItems = 0;
            // Example: a lane with both a qualified row and a finished row reports the finished
            // row's numbers, and the qualified row is ignored.
            if (lane.FinishedLane != null)
            {
                noOfItemsToProduce += lane.FinishedLane.NoOfItemsProduced;
                noOfBadItems += lane.FinishedLane.NoOfBadItems;
                noOfGoodItems += lane.FinishedLane.NoOfGoodItems;
                noOfNotInspectedItems += lane.FinishedLane.NoOfNotInspectedItems;
            }
            else if (lane.QualifiedLane != null)
            {
                noOfItemsToProduce += lane.QualifiedLane.NoOfItemsProduced;
                noOfBadItems += lane.QualifiedLane.NoOfBadItems;
                noOfGoodItems += lane.QualifiedLane.NoOfGoodItems;
                noOfNotInspectedItems += lane.QualifiedLane.NoOfNotInspectedItems;
            }
            else if (lane.PrintedLane != null) 
            {
                noOfItemsToProduce += lane.PrintedLane.NoOfItemsProduced;
                noOfBadItems += lane.PrintedLane.NoOfBadItems;
                noOfGoodItems += lane.PrintedLane.NoOfGoodItems;
                noOfNotInspectedItems += lane.PrintedLane.NoOfNotInspectedItems;
            }

            return new Types.LaneSection(
                lane.Id,
                lane.SectionId,
                lane.LaneIndex,
                (StatusID)lane.StatusTypeId,
                lane.FinishingStartDate,
                lane.FinishingEndDate,
                lane.LaneDisabled,
                noOfItemsToProduce,
                noOfGoodItems,
                noOfBadItems,
                noOfNotInspectedItems,
                lane.SyncMarks?.Select(
                    sm => new Types.SyncMark(sm.Id, sm.LaneSectionId, sm.Content, sm.LaneSection.LaneIndex)).ToList());
        }

        /// <summary>
        /// Finds the lane by index within the section. When barCode is given, the lane must also
        /// carry a sync mark with exactly that content. A missing section or lane gives null, and
        /// so does a null laneIndex, because null never equals an int index in this in-memory
        /// comparison.
        /// </summary>
        public Types.LaneSection GetLaneSection(Guid sectionId, int? laneIndex, string barCode)
        {
            var section = this.Ctx.Sections.Include(s => s.LaneSections)
                .SingleOrDefault(s => s.Id == sectionId);
            QualityLink.Dal.LaneSection lane;
            if (barCode == null)
            {
                lane = section?.LaneSections.SingleOrDefault(l => l.LaneIndex == laneIndex);
            }
            else
            {
                lane = section?.LaneSections.SingleOrDefault(l => l.LaneIndex == laneIndex &&
                                                                  l.SyncMarks.Any(s => s.Content == barCode));
            }

            return ToLaneSection(lane);
        }

        public IEnumerable<Types.LaneSection> GetLanes(Guid sectionId)
        {
            // SyncMarks are included so ToLaneSection can build each lane's mark list from the
            // same query.
            return this.Ctx.LaneSections.Include(l => l.SyncMarks).Where(l => l.SectionId == sectionId).ToList().Select(lane => ToLaneSection(lane)).ToList();
        }

        /// <summary>
        /// Rolls up the statistics of every section of the order in the same way
        /// GetSectionStatistic rolls up lanes. It returns null only for an unknown order. An order
        /// with no sections, or whose sections give no data, returns a default StatisticData.
        /// </summary>
        public StatisticData? GetOrderStatistic(Guid orderId)
        {
            var order = this.Ctx.OrderDatas.Include(s => s.Sections).FirstOrDefault(s => s.Id == orderId);
            if (order == null)
            {
                return null;
            }

            StatisticData statistic = new StatisticData();
            StatusID? statisticState = null;
            foreach (var section in order.Sections)
            {
                var sectionStatistic = this.GetSectionStatistic(section);
                if (sectionStatistic == null)
                {
                    continue;
                }

                // statisticState only records whether a first value has been taken. The first
                // section's statistic is copied whole, including its StatusType, and later ones
                // are combined with the StatisticData + operator.
                if (statisticState == null)
                {
                    statistic = sectionStatistic.Value;
                    statisticState = sectionStatistic.Value.StatusType;
                }
                else
                {
                    statistic += sectionStatistic.Value;
                }
            }

            return statistic;
        }

        /// <summary>
        /// Returns null if either the section or the lane at this index is missing; otherwise see
        /// the private overload.
        /// </summary>
        public StatisticData? GetLaneStatistic(Guid sectionId, int laneIndex)
        {
            var section = this.Ctx.Sections.Include(s => s.LaneSections)
                .SingleOrDefault(s => s.Id == sectionId);
            var lane = section?.LaneSections.SingleOrDefault(l => l.LaneIndex == laneIndex);
            return this.GetLaneStatistic(lane);

        }

        /// <summary>
        /// Picks the counts that match the lane's current status. A qualified or finished lane uses
        /// its qualified or finished row when that row exists. Every other case, including a
        /// qualified or finished lane missing its row, falls back to the printed row. That row's
        /// missing values read as 0, and the result is tagged with the lane's own status. Returns
        /// null only for a null lane.
        /// </summary>
        private StatisticData? GetLaneStatistic(LaneSection lane)
        {
            if (lane == null)
            {
                return null;
            }

            switch ((StatusID)lane.StatusTypeId)
            {
                case StatusID.QUALIFIED:
                    var qLane = lane.QualifiedLane;
                    if (qLane != null)
                    {
                        return new StatisticData(qLane.NoOfItemsProduced, qLane.NoOfGoodItems, qLane.NoOfBadItems, qLane.NoOfNotInspectedItems, StatusID.QUALIFIED);
                    }

                    break;
                case StatusID.FINISHED:
                    var fLane = lane.FinishedLane;
                    if (fLane != null)
                    {
                        return new StatisticData(fLane.NoOfItemsProduced, fLane.NoOfGoodItems, fLane.NoOfBadItems, fLane.NoOfNotInspectedItems, StatusID.FINISHED);
                    }

                    break;
            }

            var pLane = lane.PrintedLane;
            return new StatisticData(
                pLane?.NoOfItemsProduced ?? 0,
                pLane?.NoOfGoodItems ?? 0,
                pLane?.NoOfBadItems ?? 0,
                pLane?.NoOfNotInspectedItems ?? 0,
                 (StatusID)lane.StatusTypeId);
        }

        /// <summary>
        /// Loads the section with its lanes and delegates to the private overload; an unknown id
        /// gives null.
        /// </summary>
        public StatisticData? GetSectionStatistic(Guid sectionId)
        {
            var section = this.Ctx.Sections.Include(s => s.LaneSections).FirstOrDefault(s => s.Id == sectionId);

            return this.GetSectionStatistic(section);
        }

        /// <summary>
        /// Same folding as GetOrderStatistic, one level lower: the first lane's statistic is taken
        /// as it is, and the following ones are added with the + operator. A section without lanes
        /// returns a default StatisticData, not null.
        /// </summary>
        private StatisticData? GetSectionStatistic(Section section)
        {
            if (section == null)
            {
                return null;
            }
                        
            StatisticData statistic = new StatisticData();
            StatusID? statisticState = null;
            foreach (var lane in section.LaneSections)
            {
                var laneStatistic = this.GetLaneStatistic(lane);
                if (laneStatistic == null)
                {
                    continue;
                }

                if (statisticState == null)
                {
                    statistic = laneStatistic.Value;
                    statisticState = laneStatistic.Value.StatusType;
                }
                else
                {
                    statistic += laneStatistic.Value;
                }
            }

            return statistic;
        }

        /// <summary>
        /// Splits the incoming article text into number and description when it contains a bar,
        /// then finds the article by number or creates it. It adds a new order with a fresh id and
        /// the current UTC creation time. A single SaveChanges writes a new article and the order
        /// together. An articleNumber of two characters or fewer is used whole as both number and
        /// description, even with a bar in it.
        /// </summary>
        public Guid CreateOrder(string orderIdentifier, string articleNumber, long noOfItemsToProduce)
        {
            string articleNr;
            var indexOfBar = articleNumber.IndexOf('|');
            string description;
            if (indexOfBar != -1 && articleNumber.Length > 2)
            {
                // The article number is the text before the bar minus one more character, and the
                // description is everything after the bar. For "AB-1 |Cup" the number is "AB-1"
                // and the description is "Cup". A bar at index 0 or 1 gives an empty number.
                articleNr = articleNumber.Substring(0, Math.Max(indexOfBar - 1, 0));
                description = articleNumber.Substring(indexOfBar + 1,
                    articleNumber.Length - indexOfBar - 1);
            }
            else
            {
                articleNr = articleNumber;
                description = articleNumber;
            }

            // SingleOrDefault throws if more than one article already has this number.
            var article =
                this.Ctx.Articles.SingleOrDefault(a => a.ArticleNumber == articleNr);
            Guid articleId;
            if (article == null)
            {
                articleId = Guid.NewGuid();
                article = new Article
                    { Id = articleId, ArticleNumber = articleNr, Description = description };
                this.Ctx.Articles.Add(article);
            }
            else
            {
                articleId = article.Id;
            }

            var orderId = Guid.NewGuid();
            var order = new OrderData
            {
                Id = orderId,
                OrderIdentifier = orderIdentifier,
                ArticleId = articleId,
                CreationDate = DateTime.UtcNow,
                NoOfItemsToProduce = noOfItemsToProduce,
            };

            // Adding through the article's navigation collection attaches the order to the
            // context, so there is no separate OrderDatas.Add.
            article.OrderDatas.Add(order);
            this.Ctx.SaveChanges();

            return orderId;
        }

        /// <summary>
        /// Returns Guid.Empty when the order already has a section with this identifier, or when
        /// the save reports anything other than one written row. Otherwise it returns the new
        /// section's id.
        /// </summary>
        public Guid CreateSection(Guid orderId, string sectionIdentifier, string isrFilename)
        {
            var existingSection =
                this.Ctx.Sections.SingleOrDefault(s => s.OrderDataId == orderId && s.SectionIdentifier == sectionIdentifier);

            if (existingSection != null)
            {
                return Guid.Empty;
            }

            var sectionId = Guid.NewGuid();
            // Sections are numbered from 1 in order of creation: with two existing sections in the
            // order, the new one gets SectionNumber 3. The count is taken before the insert, so it
            // doesn't include the new section.
            var sectionNumber = this.Ctx.Sections.Count(s => s.OrderDataId == orderId);
            sectionNumber++;

            var section = new Section
            {
                Id = sectionId,
                OrderDataId = orderId,
                SectionIdentifier = sectionIdentifier,
                SectionNumber = sectionNumber,
                ISRFilename = isrFilename
            };

            this.Ctx.Sections.Add(section);
            if (this.Ctx.SaveChanges() != 1)
            {
                return Guid.Empty;
            }

            return sectionId;
        }

        public IEnumerable<DalOrderIdentity> GetAllOrderIdentifier()
        {
            return this.Ctx.OrderDatas.Select(o => new DalOrderIdentity() { OrderId = o.Id, OrderIdentifier = o.OrderIdentifier }).OrderBy(o => o.OrderIdentifier);
        }

        public IEnumerable<string> GetAllSyncMarks()
        {
            // Distinct barcode contents over all sections; the query is deferred and runs against
            // the context when enumerated.
            return this.Ctx.SyncMarks.Select(l => l.Content).Distinct();
        }

        /// <summary>
        /// Flattens the marks of every lane in the section and copies each lane's index onto its
        /// mark. The query is deferred, so it runs when the caller enumerates it.
        /// </summary>
        public IEnumerable<DalSyncMark> GetAllSyncMarks(Guid sectionId)
        {
            return this.Ctx.LaneSections.Where(l => l.SectionId == sectionId).SelectMany(ls => ls.SyncMarks).Select(sm => new DalSyncMark() { Id = sm.Id, LaneSectionGuid = sm.LaneSectionId, Content = sm.Content, LaneIndex = sm.LaneSection.LaneIndex });
        }

        /// <summary>
        /// Refreshes one tracked lane from the database after a save. Single throws if the lane
        /// does not exist, and otherwise the method always returns true.
        /// </summary>
        private bool ReloadLaneSection(long laneSectionId)
        {
            var laneSection = this.Ctx.LaneSections.Include(l => l.SyncMarks).Single(l => l.Id == laneSectionId);
            this.Ctx.Entry(laneSection).Reload();
            return true;
        }

        /// <summary>
        /// Refreshes one tracked section from the database after a save. Single throws if the
        /// section is missing, and otherwise the method always returns true.
        /// </summary>
        private bool ReloadSection(Guid sectionId)
        {
            var section = this.Ctx.Sections.Include(l => l.LaneSections).Single(s => s.Id == sectionId);
            this.Ctx.Entry(section).Reload();
            return true;
        }

        /// <summary>
        /// Adds a lane in REGISTERED status at the given index. It returns false for an unknown
        /// section or an index that is already taken, and true only when exactly one row is saved.
        /// </summary>
        public bool CreateLaneSection(Guid sectionId, int laneIndex)
        {
            var section = this.Ctx.Sections.Include(s => s.LaneSections).SingleOrDefault(s => s.Id == sectionId);
            if (section == null)
            {
                return false;
            }

            var existingLane = section.LaneSections.SingleOrDefault(l => l.LaneIndex == laneIndex);
            if (existingLane != null)
            {
                return false;
            }

            var laneSection = new LaneSection { SectionId = sectionId, LaneIndex = laneIndex, StatusTypeId = (int)StatusID.REGISTERED };
            section.LaneSections.Add(laneSection);
            return this.Ctx.SaveChanges() == 1;
        }

        /// <summary>
        /// Adds one lane per tuple, using the tuple's index, the given status and finishing end
        /// date. Count rows are then created to fit the status: PRINTED and TRASHED get a printed
        /// row, QUALIFIED adds a qualified row, and FINISHED adds all three. Every row gets the
        /// same statistics from the tuple. REGISTERED and STARTED lanes get no count rows. Returns
        /// false only for an unknown section.
        /// </summary>
        public bool AddLanesToSection(Guid sectionId, IList<(int, StatisticData)> lanes, StatusID state, DateTime? finishingEnd)
        {
            var section = this.Ctx.Sections.Include(s => s.LaneSections)
                .SingleOrDefault(s => s.Id == sectionId);
            if (section == null)
            {
                return false;
            }

            List<LaneSection> laneSections = new List<LaneSection>();
            foreach (var lane in lanes)
            {
                var laneSection = new LaneSection { SectionId = sectionId, LaneIndex = lane.Item1, FinishingEndDate = finishingEnd, StatusTypeId = (int)state };
                section.LaneSections.Add(laneSection);
                laneSections.Add(laneSection);
            }

            // The first save gives the new lanes their Ids, which are never assigned here. The
            // count rows copy those Ids into LaneSectionId, so they can only be built after this
            // save.
            this.Ctx.SaveChanges();

            // stateIndex pairs each new lane with its tuple. This works because laneSections was
            // filled in the same order as lanes.
            int stateIndex = 0;
            foreach (var lane in laneSections)
            {
                switch (state)
                {
                    case StatusID.REGISTERED:
                    case StatusID.STARTED:
                        // Returns straight away, since these states need no count rows and nothing
                        // is left to save.
                        return true;
                    case StatusID.PRINTED:
                        createPrintedLane(lane, lanes[stateIndex].Item2);
                        break;
                    case StatusID.QUALIFIED:
                        createPrintedLane(lane, lanes[stateIndex].Item2);
                        createQualifiedLane(lane, lanes[stateIndex].Item2);
                        break;
                    case StatusID.FINISHED:
                        createPrintedLane(lane, lanes[stateIndex].Item2);
                        createQualifiedLane(lane, lanes[stateIndex].Item2);
                        createFinishedLane(lane, lanes[stateIndex].Item2);
                        break;
                    case StatusID.TRASHED:
                        createPrintedLane(lane, lanes[stateIndex].Item2);
                        break;
                    default:
                        // An unknown state throws here, after the lanes themselves have already
                        // been saved by the first SaveChanges.
                        throw new ArgumentOutOfRangeException(nameof(state), state, null);
                }
                stateIndex++;
            }

            void createPrintedLane(LaneSection laneSection, StatisticData statisticData)
            {
                var printedLane = new PrintedLane()
                {
                    LaneSectionId = laneSection.Id,
                    NoOfItemsProduced = statisticData.NoOfProducedItems,
                    NoOfGoodItems = statisticData.NoOfGoodItems,
                    NoOfBadItems = statisticData.NoOfBadItems,
                    NoOfNotInspectedItems = statisticData.NoOfNotInspectedItems
                };
                this.Ctx.PrintedLanes.Add(printedLane);
            }

            void createQualifiedLane(LaneSection laneSection, StatisticData statisticData)
            {
                var qLane = new QualifiedLane()
                {
                    LaneSectionId = laneSection.Id,
                    NoOfItemsProduced = statisticData.NoOfProducedItems,
                    NoOfGoodItems = statisticData.NoOfGoodItems,
                    NoOfBadItems = statisticData.NoOfBadItems,
                    NoOfNotInspectedItems = statisticData.NoOfNotInspectedItems
                };
                this.Ctx.QualifiedLanes.Add(qLane);
            }

            void createFinishedLane(LaneSection laneSection, StatisticData statisticData)
            {
                var finishedLane = new FinishedLane()
                {
                    LaneSectionId = laneSection.Id,
                    NoOfItemsProduced = statisticData.NoOfProducedItems,
                    NoOfGoodItems = statisticData.NoOfGoodItems,
                    NoOfBadItems = statisticData.NoOfBadItems,
                    NoOfNotInspectedItems = statisticData.NoOfNotInspectedItems
                };
                this.Ctx.FinishedLanes.Add(finishedLane);
            }


            // Writes all count rows created in the loop in one save.
            this.Ctx.SaveChanges();

            return true;

        }

        /// <summary>
        /// Renumbers the section's lanes 0, 1, 2… in the order the collection holds them, and
        /// counts only the lanes whose index changed. Example: indices 0, 2, 3 become 0, 1, 2, with
        /// count 2. It returns true when the save reports that many rows, which includes the case
        /// of no changes, where 0 equals 0.
        /// </summary>
        public bool SetLaneSectionIndices(Guid sectionId)
        {
            var section = this.Ctx.Sections.Include(s => s.LaneSections).SingleOrDefault(s => s.Id == sectionId);
            if (section == null)
            {
                return false;
            }

            int index = 0;
            var count = 0;
            foreach (var lane in section.LaneSections)
            {
                if (lane.LaneIndex != index)
                {
                    lane.LaneIndex = index;
                    count++;
                }

                index++;
            }

            return this.Ctx.SaveChanges() == count;
        }

        /// <summary>
        /// Marks one lane as STARTED and stamps the section's print start time in the same save. It
        /// returns true only when the save reports two rows, one for the lane and one for the
        /// section. Both are then reloaded so the cached entities reflect the database.
        /// </summary>
        public bool SetLaneSectionStarted(Guid sectionId, int laneIndex, DateTime printStartDateUtc)
        {
            var section = this.Ctx.Sections.Include(s => s.LaneSections).SingleOrDefault(s => s.Id == sectionId);
            if (section == null)
            {
                return false;
            }

            var laneSection = section.LaneSections.SingleOrDefault(l => l.LaneIndex == laneIndex);
            if (laneSection == null)
            {
                return false;
            }

            laneSection.StatusTypeId = (int)StatusID.STARTED;
            section.PrintStartDate = printStartDateUtc;
            var ret = this.Ctx.SaveChanges();
            this.ReloadSection(sectionId);
            this.ReloadLaneSection(laneSection.Id);

            return ret == 2;
        }

        /// <summary>
        /// Sets the lane to TRASHED or PRINTED and stamps the section's print end time. The
        /// disabled flag changes only when a value is given and it differs. Given statistics update
        /// the lane's printed row, or create it if missing. One save writes everything, and any
        /// written row counts as success.
        /// </summary>
        public bool SetLaneSectionPrinted(Guid sectionId, int laneIndex, bool isTrash, DateTime printEndDateUtc, StatisticData? statistic = null, bool? disabled = null)
        {
            var section = this.Ctx.Sections.Include(s => s.LaneSections).SingleOrDefault(s => s.Id == sectionId);
            if (section == null)
            {
                return false;
            }

            var laneSection = section.LaneSections.SingleOrDefault(l => l.LaneIndex == laneIndex);
            if (laneSection == null)
            {
                return false;
            }

            laneSection.StatusTypeId = isTrash ? (int)StatusID.TRASHED : (int)StatusID.PRINTED;

            if (disabled.HasValue && laneSection.LaneDisabled != disabled.Value)
            {
                laneSection.LaneDisabled = disabled.Value;
            }

            section.PrintEndDate = printEndDateUtc;
            if (statistic != null)
            {
                var stats = statistic.Value;
                // SingleOrDefault throws if the lane somehow has more than one printed row.
                var printedLane = this.Ctx.PrintedLanes.SingleOrDefault(l => l.LaneSectionId == laneSection.Id);
                if (printedLane == null)
                {
                    printedLane = new PrintedLane()
                    {
                        LaneSectionId = laneSection.Id,
                        NoOfItemsProduced = stats.NoOfProducedItems,
                        NoOfGoodItems = stats.NoOfGoodItems,
                        NoOfBadItems = stats.NoOfBadItems,
                        NoOfNotInspectedItems = stats.NoOfNotInspectedItems
                    };
                    this.Ctx.PrintedLanes.Add(printedLane);
                }
                else
                {
                    printedLane.NoOfItemsProduced = stats.NoOfProducedItems;
                    printedLane.NoOfGoodItems = stats.NoOfGoodItems;
                    printedLane.NoOfBadItems = stats.NoOfBadItems;
                    printedLane.NoOfNotInspectedItems = stats.NoOfNotInspectedItems;
                }
            }

            var res = this.Ctx.SaveChanges();
            this.ReloadSection(section.Id);
            this.ReloadLaneSection(laneSection.Id);
            return res >= 1;
        }

        /// <summary>
        /// Unlike the printed step, this looks the lane up directly by section id and index without
        /// loading the section. It sets QUALIFIED, applies an optional disabled value, and updates
        /// or creates the qualified count row. It returns true when at least one row was written.
        /// </summary>
        public bool SetLaneSectionQualified(Guid sectionId, int laneIndex, StatisticData? statistic = null, bool? disabled = null)
        {
            var laneSection = this.Ctx.LaneSections.SingleOrDefault(l => l.SectionId == sectionId && l.LaneIndex == laneIndex);
            if (laneSection == null)
            {
                return false;
            }

            laneSection.StatusTypeId = (int)StatusID.QUALIFIED;
            if (disabled.HasValue && laneSection.LaneDisabled != disabled.Value)
            {
                laneSection.LaneDisabled = disabled.Value;
            }
            if (statistic != null)
            {
                var stats = statistic.Value;
                var qLane = this.Ctx.QualifiedLanes.SingleOrDefault(l => l.LaneSectionId == laneSection.Id);
                if (qLane == null)
                {
                    qLane = new QualifiedLane()
                    {
                        LaneSectionId = laneSection.Id,
                        NoOfItemsProduced = stats.NoOfProducedItems,
                        NoOfGoodItems = stats.NoOfGoodItems,
                        NoOfBadItems = stats.NoOfBadItems,
                        NoOfNotInspectedItems = stats.NoOfNotInspectedItems
                    };
                    this.Ctx.QualifiedLanes.Add(qLane);
                }
                else
                {
                    qLane.NoOfItemsProduced = stats.NoOfProducedItems;
                    qLane.NoOfGoodItems = stats.NoOfGoodItems;
                    qLane.NoOfBadItems = stats.NoOfBadItems;
                    qLane.NoOfNotInspectedItems = stats.NoOfNotInspectedItems;
                }

            }

            var res = this.Ctx.SaveChanges();
            this.ReloadLaneSection(laneSection.Id);
            return res >= 1;
        }

        /// <summary>
        /// Sets FINISHED and overwrites the finishing end date, with null clearing it. It applies
        /// an optional disabled value and updates or creates the finished count row. Only the lane
        /// is reloaded afterwards, since the section is not touched.
        /// </summary>
        public bool SetLaneSectionFinished(Guid sectionId, int laneIndex, DateTime? finishingEndDateUtc, StatisticData? statistic = null, bool? disabled = null)
        {
            var laneSection = this.Ctx.LaneSections.SingleOrDefault(l => l.SectionId == sectionId && l.LaneIndex == laneIndex);
            if (laneSection == null)
            {
                return false;
            }

            laneSection.StatusTypeId = (int)StatusID.FINISHED;
            laneSection.FinishingEndDate = finishingEndDateUtc;
            if (disabled.HasValue && laneSection.LaneDisabled != disabled.Value)
            {
                laneSection.LaneDisabled = disabled.Value;
            }

            if (statistic != null)
            {
                var stats = statistic.Value;
                var fLane = this.Ctx.FinishedLanes.SingleOrDefault(l => l.LaneSectionId == laneSection.Id);
                if (fLane != null)
                {
                    fLane.NoOfItemsProduced = stats.NoOfProducedItems;
                    fLane.NoOfGoodItems = stats.NoOfGoodItems;
                    fLane.NoOfBadItems = stats.NoOfBadItems;
                    fLane.NoOfNotInspectedItems = stats.NoOfNotInspectedItems;
                }
                else
                {
                    fLane = new FinishedLane()
                    {
                        LaneSectionId = laneSection.Id,
                        NoOfItemsProduced = stats.NoOfProducedItems,
                        NoOfGoodItems = stats.NoOfGoodItems,
                        NoOfBadItems = stats.NoOfBadItems,
                        NoOfNotInspectedItems = stats.NoOfNotInspectedItems
                    };
                    this.Ctx.FinishedLanes.Add(fLane);
                }
            }

            var res = this.Ctx.SaveChanges();
            this.ReloadLaneSection(laneSection.Id);
            return res >= 1;
        }

        /// <summary>
        /// Moves a lane back to PRINTED or to TRASHED and clears its finishing end date. If the
        /// lane already has the target status, it returns true without saving. Any qualified or
        /// finished count rows are left in place. ToLaneSection will still report their numbers,
        /// while GetLaneStatistic goes by the new status and uses the printed row.
        /// </summary>
        public bool ResetLaneSection(Guid sectionId, int laneIndex, bool setToTrashed)
        {
            var laneSection = this.Ctx.LaneSections.SingleOrDefault(l => l.SectionId == sectionId && l.LaneIndex == laneIndex);
            if (laneSection == null)
            {
                return false;
            }

            var newStatus = setToTrashed ? (int)StatusID.TRASHED : (int)StatusID.PRINTED;
            if (newStatus == laneSection.StatusTypeId)
            {
                return true;
            }

            laneSection.StatusTypeId = newStatus;
            laneSection.FinishingEndDate = null;
            var res = this.Ctx.SaveChanges();
            this.ReloadLaneSection(laneSection.Id);
            return res == 1;
        }

        /// <summary>
        /// Returns true without saving when the flag already has the requested value; otherwise it
        /// needs exactly one written row.
        /// </summary>
        public bool SetLaneSectionState(Guid sectionId, int laneIndex, bool disabled)
        {
            var laneSection = this.Ctx.LaneSections.SingleOrDefault(l => l.SectionId == sectionId && l.LaneIndex == laneIndex);
            if (laneSection == null)
            {
                return false;
            }
            if (laneSection.LaneDisabled == disabled)
            {
                return true;
            }

            laneSection.LaneDisabled = disabled;
            var res = this.Ctx.SaveChanges();
            this.ReloadLaneSection(laneSection.Id);
            return res == 1;
        }

        /// <summary>
        /// Archiving only sets the flag, so the rows stay in place. An already archived section
        /// returns true without saving, and an unknown id returns false.
        /// </summary>
        public bool Archive(Guid sectionId)
        {
            var section = this.Ctx.Sections.FirstOrDefault(s => s.Id == sectionId);
            if (section == null)
            {
                return false;
            }

            if (section.Archived)
            {
                return true;
            }

            section.Archived = true;
            return this.Ctx.SaveChanges() == 1;
        }

        /// <summary>
        /// Clears the archive flag, with the same no-op and unknown-id rules as Archive.
        /// </summary>
        public bool Recover(Guid sectionId)
        {
            var section = this.Ctx.Sections.FirstOrDefault(s => s.Id == sectionId);
            if (section == null)
            {
                return false;
            }

            if (!section.Archived)
            {
                return true;
            }

            section.Archived = false;
            return this.Ctx.SaveChanges() == 1;
        }

        /// <summary>
        /// Writes each mark through EditBarcode and keeps going after a failure, so the result is
        /// true only if every mark succeeded. A mark without a LaneIndex is applied to the lane
        /// whose index equals its position in the list.
        /// </summary>
        public bool EditSyncMarks(Guid sectionId, IList<Types.SyncMark> syncMarks)
        {
            bool allSuccess = true;
            for (int laneId = 0; laneId < syncMarks.Count; laneId++)
            {
                var syncMark = syncMarks[laneId];
                if (!this.EditBarcode(sectionId, syncMark.LaneIndex ?? laneId, syncMark.Content))
                {
                    allSuccess = false;
                }
            }

            return allSuccess;

        }

        /// <summary>
        /// Treats a lane as having at most one sync mark. It replaces the content of an existing
        /// mark or adds a first one, and a lane with several marks makes SingleOrDefault throw.
        /// When the content is unchanged it returns true without saving.
        /// </summary>
        private bool EditBarcode(Guid sectionId, int laneIndex, string barcode)
        {
            var laneSection = this.Ctx.LaneSections.SingleOrDefault(l => l.SectionId == sectionId && l.LaneIndex == laneIndex);
            if (laneSection == null)
            {
                return false;
            }

            var syncMark = laneSection.SyncMarks.SingleOrDefault();
            if (syncMark != null)
            {
                if (string.Equals(syncMark.Content, barcode))
                {
                    return true;
                }

                syncMark.Content = barcode;
            }
            else
            {
                syncMark = new QualityLink.Dal.SyncMark() { Content = barcode, LaneSectionId = laneSection.Id };
                laneSection.SyncMarks.Add(syncMark);
            }

            var ret = this.Ctx.SaveChanges();
            this.ReloadLaneSection(laneSection.Id);

            return ret == 1;
        }

        /// <summary>
        /// Adds new marks, never replacing existing ones, so a lane can end up with several. All
        /// marks go in one save, and the result is true only if every mark produced one written
        /// row. An empty list passes the check and saves nothing, giving 0 == 0 and true.
        /// </summary>
        public bool AddSyncMarks(Guid sectionId, IList<Types.SyncMark> syncMarks)
        {
            var section = this.Ctx.Sections.Include(s => s.LaneSections).SingleOrDefault(s => s.Id == sectionId);
            if (section == null)
            {
                return false;
            }

            // A mark for an unknown lane fails the whole list before any mark is added.
            if (syncMarks.Any(mark => section.LaneSections.All(l => l.LaneIndex != mark.LaneIndex)))
            {
                return false;
            }

            foreach (var mark in syncMarks)
            {
                var laneSection = section.LaneSections.Single(l => l.LaneIndex == mark.LaneIndex);
                var syncMark = new QualityLink.Dal.SyncMark() { LaneSectionId = laneSection.Id, Content = mark.Content };
                laneSection.SyncMarks.Add(syncMark);
            }

            var res = this.Ctx.SaveChanges();
            this.ReloadSection(sectionId);

            return res == syncMarks.Count;
        }

        /// <summary>
        /// Maps a barcode to every section whose lanes carry it, with the owning order. The whole
        /// chain is one query that ToList runs at the end. Lane is the index of the first matching
        /// mark's lane in that section. When a section has the barcode on several lanes, only that
        /// one lane is reported.
        /// </summary>
        public IEnumerable<DalIdentityMap> GetOrdersAndSectionsByBarcode(string barcode)
        {
            var syncMarks = this.Ctx.SyncMarks.Where(b => b.Content == barcode);
            var sections = syncMarks.Select(b => b.LaneSection).Distinct()
                .Select(l => l.Section).Distinct();
            return sections.Select(s => new DalIdentityMap
            {
                OrderId = s.OrderDataId,
                OrderIdentfier = s.OrderData.OrderIdentifier,
                SectionId = s.Id,
                SectionIdentifier = s.SectionIdentifier,
                Lane = syncMarks.FirstOrDefault(b => b.Content == barcode && b.LaneSection.SectionId == s.Id).LaneSection.LaneIndex
            }).ToList();
        }

        /// <summary>
        /// Writes the counts into the row that matches the lane's current status. QUALIFIED and
        /// FINISHED use their own rows, and every other status uses the printed row. The row is
        /// created when it is missing. A null laneIndex finds no lane and returns false.
        /// </summary>
        public bool UpdateLaneSectionStatistic(Guid sectionId, int? laneIndex, StatisticData statisticData)
        {
            var laneSection = this.Ctx.LaneSections.SingleOrDefault(s => s.SectionId == sectionId && s.LaneIndex == laneIndex);
            if (laneSection == null)
            {
                return false;
            }

            switch ((StatusID)laneSection.StatusTypeId)
            {
                case StatusID.QUALIFIED:
                    var ql = this.Ctx.QualifiedLanes.SingleOrDefault(l => l.LaneSectionId == laneSection.Id);
                    if (ql != null)
                    {
                        ql.NoOfItemsProduced = statisticData.NoOfProducedItems;
                        ql.NoOfGoodItems = statisticData.NoOfGoodItems;
                        ql.NoOfBadItems = statisticData.NoOfBadItems;
                        ql.NoOfNotInspectedItems = statisticData.NoOfNotInspectedItems;
                    }
                    else
                    {
                        ql = new QualifiedLane()
                        {
                            LaneSectionId = laneSection.Id,
                            NoOfItemsProduced = statisticData.NoOfProducedItems,
                            NoOfGoodItems = statisticData.NoOfGoodItems,
                            NoOfBadItems = statisticData.NoOfBadItems,
                            NoOfNotInspectedItems = statisticData.NoOfNotInspectedItems
                        };
                        this.Ctx.QualifiedLanes.Add(ql);
                    }
                    break;
                case StatusID.FINISHED:
                    var fl = this.Ctx.FinishedLanes.SingleOrDefault(l => l.LaneSectionId == laneSection.Id);
                    if (fl != null)
                    {
                        fl.NoOfItemsProduced = statisticData.NoOfProducedItems;
                        fl.NoOfGoodItems = statisticData.NoOfGoodItems;
                        fl.NoOfBadItems = statisticData.NoOfBadItems;
                        fl.NoOfNotInspectedItems = statisticData.NoOfNotInspectedItems;
                    }
                    else
                    {
                        fl = new FinishedLane()
                        {
                            LaneSectionId = laneSection.Id,
                            NoOfItemsProduced = statisticData.NoOfProducedItems,
                            NoOfGoodItems = statisticData.NoOfGoodItems,
                            NoOfBadItems = statisticData.NoOfBadItems,
                            NoOfNotInspectedItems = statisticData.NoOfNotInspectedItems
                        };
                        this.Ctx.FinishedLanes.Add(fl);
                    }
                    break;
                default:
                    var pl = this.Ctx.PrintedLanes.SingleOrDefault(l => l.LaneSectionId == laneSection.Id);
                    if (pl != null)
                    {
                        pl.NoOfItemsProduced = statisticData.NoOfProducedItems;
                        pl.NoOfGoodItems = statisticData.NoOfGoodItems;
                        pl.NoOfBadItems = statisticData.NoOfBadItems;
                        pl.NoOfNotInspectedItems = statisticData.NoOfNotInspectedItems;
                    }
                    else
                    {
                        pl = new PrintedLane()
                        {
                            LaneSectionId = laneSection.Id,
                            NoOfItemsProduced = statisticData.NoOfProducedItems,
                            NoOfGoodItems = statisticData.NoOfGoodItems,
                            NoOfBadItems = statisticData.NoOfBadItems,
                            NoOfNotInspectedItems = statisticData.NoOfNotInspectedItems
                        };
                        this.Ctx.PrintedLanes.Add(pl);
                    }
                    break;
            }
            return this.Ctx.SaveChanges() <= 1;
        }

        /// <summary>
        /// Single throws for an unknown article id, so callers must pass an existing one.
        /// </summary>
        public ArticleInformation GetArticle(Guid articleId)
        {
            var article = this.Ctx.Articles.Single(a => a.Id == articleId);
            return new ArticleInformation(article.Id, article.ArticleNumber, article.Description);
        }

        /// <summary>
        /// Returns the ids of orders whose identifier begins with the given prefix.
        /// </summary>
        public List<Guid> GetOrdersForUnittests(string startsWith)
        {
            return this.Ctx.OrderDatas.Where(o => o.OrderIdentifier.StartsWith(startsWith))
                .Select(i => i.Id).ToList();
        }

        public List<long> GetLaneSectionIdsForUnittests()
        {
            return this.Ctx.LaneSections.Select(l => l.Id).ToList();
        }

        /// <summary>
        /// Turns a wildcard pattern into an anchored regex. Regex.Escape makes every other
        /// character literal, and the escaped * and ? are then turned back into .* and a
        /// single-character dot. Example: "AB*" becomes "^AB.*$". A null pattern gives "^$", which
        /// only matches an empty string.
        /// </summary>
        private static string GetRegExString(string stringWithWildCards)
        {
            return
                "^" + Regex.Escape(stringWithWildCards ?? string.Empty)
                          .Replace(@"\*", ".*")
                          .Replace(@"\?", ".") + "$";
        }

        /// <summary>
        /// Lists sections for the archiver whose print start lies strictly between from and until;
        /// sections with no print start never match. The date filter and the projection run as SQL.
        /// Article and order wildcard patterns, matched ignoring case, and the status flags are
        /// then applied in memory.
        /// </summary>
        public List<DalSectionInfo> GetSectionsForArchiver(string article, string order, DateTime from, DateTime until, bool finished,
                        bool trash, bool other)
        {
            IQueryable<Section> sections = this.Ctx.Sections.Include(s => s.LaneSections).Include(s => s.OrderData).Include(s => s.OrderData.Article)
                .Where(s => s.PrintStartDate > from && s.PrintStartDate < until);

            // An empty or null pattern means no filter at all, not a match on empty text.
            var articlePattern = string.IsNullOrEmpty(article)
                                     ? null
                                     : new Regex(GetRegExString(article), RegexOptions.IgnoreCase | RegexOptions.Compiled);
            var orderPattern = string.IsNullOrEmpty(order)
                                   ? null
                                   : new Regex(GetRegExString(order), RegexOptions.IgnoreCase | RegexOptions.Compiled);

            // The anonymous projection keeps the query translatable to SQL. A missing end date
            // becomes DateTime.MaxValue, and the section status is the lowest numeric status id
            // among its lanes, or 0 when it has none. AsEnumerable then switches to in-memory work
            // for the enum cast and the regex checks.
            return sections.Select(sec => new
            {
                Id = sec.Id,
                Article = sec.OrderData.Article.ArticleNumber,
                ISRFilename = sec.ISRFilename,
                Lanes = sec.LaneSections.Count(),
                Order = sec.OrderData.OrderIdentifier,
                PrintStartDate = sec.PrintStartDate ?? DateTime.MinValue,
                PrintEndDate = sec.PrintEndDate ?? DateTime.MaxValue,
                SectionIdentifier = sec.SectionIdentifier,
                SectionNumber = sec.SectionNumber,
                Archived = sec.Archived,
                Status = sec.LaneSections.Any() ? sec.LaneSections.Min(l => l.StatusTypeId) : 0
            }).AsEnumerable().Select(sec => new DalSectionInfo
            {
                Id = sec.Id,
                Article = sec.Article,
                ISRFilename = sec.ISRFilename,
                Lanes = sec.Lanes,
                Order = sec.Order,
                PrintStartDate = sec.PrintStartDate,
                PrintEndDate = sec.PrintEndDate,
                SectionIdentifier = sec.SectionIdentifier,
                SectionNumber = sec.SectionNumber,
                Archived = sec.Archived,
                Status = (StatusID)sec.Status
            }).Where(r =>
            {
                if (articlePattern != null && !articlePattern.IsMatch(r.Article))
                {
                    return false;
                }
                if (orderPattern != null && !orderPattern.IsMatch(r.Order))
                {
                    return false;
                }
                // Each listed status is kept or dropped by its flag. Any other value, such as the
                // 0 given to a section without lanes if it is not one of these statuses, falls to
                // default and is always kept.
                switch (r.Status)
                {
                    case StatusID.TRASHED:
                        return trash;
                    case StatusID.FINISHED:
                        return finished;
                    case StatusID.REGISTERED:
                    case StatusID.STARTED:
                    case StatusID.PRINTED:
                    case StatusID.QUALIFIED:
                        return other;
                    default:
                        return true;
                }
            }).ToList();
        }
    }
}
