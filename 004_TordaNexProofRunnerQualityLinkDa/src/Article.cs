/*
 * Article entity; OrderDatas starts as an empty HashSet, so orders can be added to a new instance
 * without a null check.
 */
using System;
using System.Collections.Generic;

namespace TordaNex.ProofRunner.QualityLink.Dal
{
    public class Article
    {
        public Article()
        {
            OrderDatas = new HashSet<OrderData>();
        }

        public Guid Id { get; set; }
        public string ArticleNumber { get; set; }
        public string Description { get; set; }

        public virtual ICollection<OrderData> OrderDatas { get; set; }
    }
}
