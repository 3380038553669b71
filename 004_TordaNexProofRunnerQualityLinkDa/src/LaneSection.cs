/*
 * Entity for one lane of a Section, holding its status type, nullable lane index and finishing
 * dates, a disabled flag and its sync marks. It also has optional links to the printed, qualified
 * and finished count rows for that lane.
 */
using System;
using System.Collections.Generic;

namespace TordaNex.ProofRunner.QualityLink.Dal
{
    public class LaneSection
    {
        /// <summary>
        /// SyncMarks starts empty, so marks can be added before the entity is saved.
        /// </summary>
        public LaneSection()
        {
            SyncMarks = new HashSet<SyncMark>();
        }

        public long Id { get; set; }
        public Guid SectionId { get; set; }
        public int? LaneIndex { get; set; }
        public int StatusTypeId { get; set; }

        public DateTime? FinishingStartDate { get; set; }

        public DateTime? FinishingEndDate { get; set; }

        public bool LaneDisabled { get; set; }

        public virtual Section Section { get; set; }
        public virtual StatusType StatusType { get; set; }
        public virtual ICollection<SyncMark> SyncMarks { get; set; }
        public virtual FinishedLane FinishedLane { get; set; }
        public virtual PrintedLane PrintedLane { get; set; }
        public virtual QualifiedLane QualifiedLane { get; set; }
    }
}
