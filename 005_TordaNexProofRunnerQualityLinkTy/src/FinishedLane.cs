namespace TordaNex.ProofRunner.QualityLink.Types
{
    /// <summary>
    /// Holds information about finished lane.
    /// </summary>
    public class FinishedLane
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FinishedLane"/> class.
        /// </summary>
        public FinishedLane()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FinishedLane"/> class.
        /// </summary>
        /// <param name="laneSectionId">The ID of the lane section.</param>
        /// <param name="noOfItemsProduced">Number of items produced on the lane.</param>
        /// <param name="noOfGoodItems">Number of good items.</param>
        /// <param name="noOfBadItems">Number of bad items.</param>
        /// <param name="noOfNotInspected">Number of not inspected items.</param>
        public FinishedLane(long laneSectionId, long noOfItemsProduced, long noOfGoodItems, long noOfBadItems, long noOfNotInspected)
        {
            // Values are stored exactly as given; nothing checks that good, bad and not-inspected
            // counts add up to the produced count, or that any count is non-negative. The
            // parameterless constructor leaves every count at zero and the lane section id at
            // zero, since the getters have no setter.
            this.LaneSectionId = laneSectionId;
            this.NoOfItemsProduced = noOfItemsProduced;
            this.NoOfGoodItems = noOfGoodItems;
            this.NoOfBadItems = noOfBadItems;
            this.NoOfNotInspectedItems = noOfNotInspected;
        }

        /// <summary>
        /// Gets the ID of the lane section.
        /// </summary>
        public long LaneSectionId { get; }

        /// <summary>
        /// Gets the count of items produced.
        /// </summary>
        public long NoOfItemsProduced { get; }

        /// <summary>
        /// Gets the number of good items.
        /// </summary>
        public long NoOfGoodItems { get; }

        /// <summary>
        /// Gets the number of bad items.
        /// </summary>
        public long NoOfBadItems { get; }

        /// <summary>
        /// Gets the number of not inspected items.
        /// </summary>
        public long NoOfNotInspectedItems { get; }
    }
}
