namespace TordaNex.ProofRunner.QualityLink.Types
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Holds lane section.
    /// </summary>
    public class LaneSection
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LaneSection"/> class.
        /// </summary>
        /// <param name="id">The identifier of lane section.</param>
        /// <param name="sectionId">The identifier of section in which lane section is.</param>
        /// <param name="laneIndex">The index of lane.</param>
        /// <param name="statusType">The status of lane section.</param>
        /// <param name="finishingStartTime">Finishing start time.</param>
        /// <param name="finishingEndTime">Finishing end time.</param>
        /// <param name="laneDisabled">Lane is disabled.</param>
        /// <param name="noOfItemsProduced">No of items produced.</param>
        /// <param name="noOfGoodItems">No of good items.</param>
        /// <param name="noOfBadItems">No of bad items.</param>
        /// <param name="noOfNotInspectedItems">No of not inspected items.</param>
        /// <param name="syncMarks">The sync marks collection.</param>
        public LaneSection(
            long id,
            Guid sectionId,
            int? laneIndex,
            StatusID statusType,
            DateTime? finishingStartTime,
            DateTime? finishingEndTime,
            bool laneDisabled,
            long noOfItemsProduced,
            long noOfGoodItems,
            long noOfBadItems,
            long noOfNotInspectedItems,
            ICollection<SyncMark> syncMarks)
        {
            // Arguments are stored without validation, so a null sync-mark collection or a missing
            // lane index is kept as passed.
            this.Id = id;
            this.SectionGuid = sectionId;
            this.LaneIndex = laneIndex;
            this.StatusType = statusType;
            this.FinishingStartDate = finishingStartTime;
            this.FinishingEndDate = finishingEndTime;
            this.LaneDisabled = laneDisabled;
            // The section's status is copied into its statistic, so Statistic.StatusType always
            // matches StatusType for objects built here. The cut-out count starts at zero because
            // the five-argument StatisticData constructor is used.
            this.Statistic = new StatisticData(noOfItemsProduced, noOfGoodItems, noOfBadItems, noOfNotInspectedItems, statusType);
            // The collection is kept by reference, not copied, so later changes by the caller show
            // through SyncMarks.
            this.SyncMarks = syncMarks;
        }

        /// <summary>
        /// Gets the lane section id.
        /// </summary>
        public long Id { get; }

        /// <summary>
        /// Gets the section guid.
        /// </summary>
        public Guid SectionGuid { get; }

        /// <summary>
        /// Gets the numeric id of lane in section.
        /// </summary>
        public int? LaneIndex { get; }

        /// <summary>
        /// Gets the status.
        /// </summary>
        public StatusID StatusType { get; }

        /// <summary>
        /// Gets the finishing start date.
        /// </summary>
        public DateTime? FinishingStartDate { get; }

        /// <summary>
        /// Gets the finishing end date.
        /// </summary>
        public DateTime? FinishingEndDate { get; }

        /// <summary>
        /// Gets a value indicating whether lane is disabled.
        /// </summary>
        public bool LaneDisabled { get; }

        /// <summary>
        /// Gets the statistic data.
        /// </summary>
        public StatisticData Statistic { get; }

        /// <summary>
        /// Gets the sync marks placed in lane section.
        /// </summary>
        public ICollection<SyncMark> SyncMarks { get; }
    }
}
