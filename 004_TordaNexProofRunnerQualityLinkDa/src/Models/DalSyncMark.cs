/*
 * Mutable sync-mark record holding an id, a nullable lane-section reference, a nullable lane index
 * and text content.
 */
namespace TordaNex.ProofRunner.QualityLink.Dal.Models
{
    public class DalSyncMark
    {
        public DalSyncMark()
        {

        }
        public long Id { get; set; }
        public long? LaneSectionGuid { get; set; }

        public string Content { get; set; }

        public int? LaneIndex { get; set; }
    }
}
