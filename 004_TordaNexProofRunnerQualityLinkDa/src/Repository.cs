/*
 * Entity classes for sections, per-section statistics, status types and sync marks. Section and
 * StatusType start with an empty HashSet of LaneSection, so their navigation collections are
 * non-null on a newly constructed object. SyncMark refers to exactly one LaneSection through its
 * LaneSectionId.
 */
using System;
using System.Collections.Generic;

namespace TordaNex.ProofRunner.QualityLink.Dal
{
    /// <summary>
    /// representation of a section in the database
    /// </summary>
    public class Section
    {
        public Section()
        {
            // Starting with an empty set lets DalSection's lane conversion enumerate LaneSections
            // on a new Section without a null check.
            LaneSections = new HashSet<LaneSection>();
        }

        public Guid Id { get; set; }
        public Guid OrderDataId { get; set; }
        public string SectionIdentifier { get; set; }
        public int SectionNumber { get; set; }
        /// <summary>
        /// Nullable dates: DalSection maps a null start or end date to DateTime.MinValue.
        /// </summary>
        public DateTime? PrintStartDate { get; set; }
        public DateTime? PrintEndDate { get; set; }
        public string ISRFilename { get; set; }
        public bool Archived { get; set; }

        public virtual ICollection<LaneSection> LaneSections { get; set; }
        /// <summary>
        /// DalSection reads the order identifier through this navigation with a null-conditional,
        /// so a null value is tolerated there.
        /// </summary>
        public virtual OrderData OrderData { get; set; }
    }

    public class SectionStatistic
    {
        public Guid SectionId { get; set; }
        public string SectionIdentifier { get; set; }
        public int SectionNumber { get; set; }
        /// <summary>
        /// Status bounds are kept as nullable ints rather than as StatusID values.
        /// </summary>
        public int? MinStatus { get; set; }
        public int? MaxStatus { get; set; }
        public DateTime? StartDate { get; set; }
        public Guid OrderDataId { get; set; }
        public string OrderIdentifier { get; set; }
        public long NoOfItemsToProduce { get; set; }
        /// <summary>
        /// Produced, good, bad and not-inspected counts are kept for three stages: after print,
        /// after qualify and after finish. Each count is nullable.
        /// </summary>
        public long? NoOfProducedItemsAfterPrint { get; set; }
        public long? NoOfGoodItemsAfterPrint { get; set; }
        public long? NoOfBadItemsAfterPrint { get; set; }
        public long? NoOfNotInspectedItemsAfterPrint { get; set; }
        public long? NoOfProducedItemsAfterQualify { get; set; }
        public long? NoOfGoodItemsAfterQualify { get; set; }
        public long? NoOfBadItemsAfterQualify { get; set; }
        public long? NoOfNotInspectedItemsAfterQualify { get; set; }
        public long? NoOfProducedItemsAfterFinish { get; set; }
        public long? NoOfGoodItemsAfterFinish { get; set; }
        public long? NoOfBadItemsAfterFinish { get; set; }
        public long? NoOfNotInspectedItemsAfterFinish { get; set; }
        public string ISRFilename { get; set; }
    }

    public class StatusType
    {
        public StatusType()
        {
            // Uses the same empty-set initialisation as Section, so LaneSections is non-null on a
            // new StatusType.
            LaneSections = new HashSet<LaneSection>();
        }

        public int Id { get; set; }
        public string State { get; set; }

        public virtual ICollection<LaneSection> LaneSections { get; set; }
    }

    public class SyncMark
    {
        public long Id { get; set; }
        /// <summary>
        /// Non-nullable here, whereas DalSyncMark carries the lane-section reference as a nullable
        /// long.
        /// </summary>
        public long LaneSectionId { get; set; }
        public string Content { get; set; }

        public virtual LaneSection LaneSection { get; set; }
    }
}
