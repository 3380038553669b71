namespace TordaNex.ProofRunner.QualityLink.Dal
{
    /// <summary>
    /// Item counts for one lane section after printing, keyed by LaneSectionId.
    /// </summary>
    public class PrintedLane
    {
        public long LaneSectionId { get; set; }
        public long NoOfItemsProduced { get; set; }
        public long NoOfGoodItems { get; set; }
        public long NoOfBadItems { get; set; }
        public long NoOfNotInspectedItems { get; set; }

        public virtual LaneSection LaneSection { get; set; }
    }
}
