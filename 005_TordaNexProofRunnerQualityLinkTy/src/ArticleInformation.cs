/*
 * Read-only value holding an article's identifier, number and description, each set once by the
 * constructor.
 */
namespace TordaNex.ProofRunner.QualityLink.Types
{
    using System;

    public struct ArticleInformation
    {
        /// <summary>
        /// Arguments are stored as given, with no trimming or null checks.
        /// </summary>
        public ArticleInformation(Guid id, string articleNumber, string articleDescription)
        {
            this.Id = id;
            this.ArticleNumber = articleNumber;
            this.ArticleDescription = articleDescription;
        }

        public Guid Id { get; }

        public string ArticleNumber { get; }

        public string ArticleDescription { get; }
    }
}
