/*
 * Entity holding a single Version string, read through the DatabaseInfoes set.
 */
namespace TordaNex.ProofRunner.QualityLink.Dal
{
    public class DatabaseInfo
    {
        public string Version { get; set; }
    }
}
