/*
 * Read-only copy of an article's id, number and description, filled only through the internal
 * constructor from an Article instance.
 */
using System;

namespace TordaNex.ProofRunner.QualityLink.Dal.Models
{
    public class DalArticle
    {
        public Guid Id { get; }
        public string ArticleNumber { get; }
        public string Description { get; }

        internal DalArticle(Article article)
        {
            Id = article.Id;
            ArticleNumber = article.ArticleNumber;
            Description = article.Description;
        }
    }
}
