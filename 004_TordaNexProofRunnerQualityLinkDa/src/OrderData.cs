/*
 * Order entity tied to one Article through ArticleId, with a target item count and its Sections;
 * Sections starts as an empty HashSet.
 */
using System;
using System.Collections.Generic;

namespace TordaNex.ProofRunner.QualityLink.Dal
{
    public class OrderData
    {
        public OrderData()
        {
            Sections = new HashSet<Section>();
        }

        public Guid Id { get; set; }
        public string OrderIdentifier { get; set; }
        public DateTime CreationDate { get; set; }
        public long NoOfItemsToProduce { get; set; }
        public Guid ArticleId { get; set; }

        public virtual Article Article { get; set; }
        public virtual ICollection<Section> Sections { get; set; }
    }
}
