/*
 * Read-only view of an order, built internally from an OrderData row and its Article. The
 * article's id, number and description are copied into a new Types.ArticleInformation rather than
 * keeping the entity itself.
 */
using System;

namespace TordaNex.ProofRunner.QualityLink.Dal.Models
{
    public class DalOrder
    {
        public Guid Id { get; }
        public string OrderIdentifier { get; }
        public DateTime CreationDate { get; }
        public long NoOfItemsToProduce { get; }
        public Types.ArticleInformation Article { get; }

        internal DalOrder(OrderData order, Article article)
        {
            Id = order.Id;
            OrderIdentifier = order.OrderIdentifier;
            CreationDate = order.CreationDate;
            NoOfItemsToProduce = order.NoOfItemsToProduce;
            Article = new Types.ArticleInformation(article.Id, article.ArticleNumber, article.Description);
        }
    }
}
