namespace TordaNex.ProofRunner.QualityLink.Types
{
    /// <summary>
    /// Information on a lane.
    /// </summary>
    public struct LaneInformationStruct
    {
        /// <summary>
        /// The position of the lane in the roll.
        /// </summary>
        public readonly int LaneIndex;

        /// <summary>
        /// Statistic on lane.
        /// </summary>
        public readonly StatisticData Statistic;

        /// <summary>
        /// Initializes a new instance of the <see cref="LaneInformationStruct"/> struct.
        /// </summary>
        /// <param name="laneIndex">The position of the lane in the roll.</param>
        /// <param name="statistic">The statistic on lane.</param>
        public LaneInformationStruct(int laneIndex, StatisticData statistic)
        {
            // Only the index and the statistic are kept; nothing ties the index to a range of
            // lanes.
            this.LaneIndex = laneIndex;
            this.Statistic = statistic;
        }
    }
}
