/*
 * Summary row for one order: its identifier, article number, start date, MinStatus and MaxStatus,
 * and target count. It also carries produced, good, bad and not-inspected totals after the print,
 * qualify and finish stages, which match the counts in PrintedLane, QualifiedLane and
 * FinishedLane.
 */
using System;

namespace TordaNex.ProofRunner.QualityLink.Dal
{
    public class OrderStatistic
    {
        public Guid OrderId { get; set; }
        public string OrderIdentifier { get; set; }
        public string ArticleNumber { get; set; }
        public DateTime StartDate { get; set; }
        public int? MinStatus { get; set; }
        public int? MaxStatus { get; set; }

        public long NoOfItemsToProduce { get; set; }
        /// <summary>
        /// Every stage total is nullable and can be null, so check before summing or comparing;
        /// NoOfItemsToProduce is non-nullable and always has a value.
        /// </summary>
        public long? NoOfProducedItemsAfterPrint { get; set; }
        public long? NoOfGoodItemsAfterPrint { get; set; }
        public long? NoOfBadItemsAfterPrint { get; set; }
        public long? NoOfNotInspectedItemsAfterPrint { get; set; }
        public long? NoOfProducedItemsAfterQualify { get; set; }
        public long? NoOfGoodItemsAfterQualify { get; set; }
        public long? NoOfBadItemsAfterQualify { get; set; }
        public long? NoOfNotInspectedItemsAfterQualify { get; set; }
        public long? NoOfProducedItemsAfterFinish { get; set; }
        public long? NoOfGoodItemsAfterFinish { get; set; }
        public long? NoOfBadItemsAfterFinish { get; set; }
        public long? NoOfNotInspectedItemsAfterFinish { get; set; }
    }
}
