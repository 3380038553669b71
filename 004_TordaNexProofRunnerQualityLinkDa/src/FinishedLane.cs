/*
 * Item counts for one lane after finishing, tied to its LaneSection through LaneSectionId, with
 * the same four counts as PrintedLane and QualifiedLane.
 */
namespace TordaNex.ProofRunner.QualityLink.Dal
{
    public class FinishedLane
    {
        public long LaneSectionId { get; set; }
        public long NoOfItemsProduced { get; set; }
        public long NoOfGoodItems { get; set; }
        public long NoOfBadItems { get; set; }
        public long NoOfNotInspectedItems { get; set; }

        public virtual LaneSection LaneSection { get; set; }
    }
}
