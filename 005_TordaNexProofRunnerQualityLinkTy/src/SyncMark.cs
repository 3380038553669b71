namespace TordaNex.ProofRunner.QualityLink.Types
{
    /// <summary>
    /// Holds information about sync mark.
    /// </summary>
    public class SyncMark
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SyncMark"/> class.
        /// </summary>
        public SyncMark()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SyncMark"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="laneSectionGuid">The identifier of section that sync mark belongs to.</param>
        /// <param name="content">The content.</param>
        /// <param name="laneIndex">The index of lane. Null if sync mark is generic.</param>
        public SyncMark(long id, long? laneSectionGuid, string content, int? laneIndex)
        {
            // Passing null for both lane fields marks a generic sync mark, one not tied to a lane.
            this.Id = id;
            this.LaneSectionGuid = laneSectionGuid;
            this.Content = content;
            this.LaneIndex = laneIndex;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="SyncMark"/> class.
        /// </summary>
        /// <param name="laneIndex">The index of lane.</param>
        /// <param name="content">The content.</param>
        public SyncMark(int laneIndex, string content)
        {
            // The Id stays zero and the lane section id stays null, so only the lane and content
            // are known for marks built this way.
            this.LaneIndex = laneIndex;
            this.Content = content;
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        public long Id { get; }

        /// <summary>
        /// Gets the lane section identifier that sync mark belongs to.
        /// Its value is null when sync mark is generic.
        /// </summary>
        public long? LaneSectionGuid { get; }

        /// <summary>
        /// Gets the content of sync mark.
        /// </summary>
        public string Content { get; }

        /// <summary>
        /// Gets the index of lane where sync mark is placed.
        /// Its value is null when sync mark is generic.
        /// </summary>
        public int? LaneIndex { get; }
    }
}
