/*
 * Mutable record tying an order's Guid and identifier to a section's Guid and identifier, plus an
 * optional lane number. The parameterless constructor leaves every member at its default value.
 */
using System;

namespace TordaNex.ProofRunner.QualityLink.Dal.Models
{
    public class DalIdentityMap
    {
        public Guid OrderId { get; set; }
        public string OrderIdentfier { get; set; }
        public Guid SectionId { get; set; }
        public string SectionIdentifier { get; set; }
        /// <summary>
        /// Nullable, so a mapping can carry no lane value at all.
        /// </summary>
        public int? Lane { get; set; }

        public DalIdentityMap(Guid orderId, string orderIdentifier, Guid sectionId, string sectionIdentifier, int? lane)
        {
            OrderId = orderId;
            OrderIdentfier = orderIdentifier;
            SectionId = sectionId;
            SectionIdentifier = sectionIdentifier;
            Lane = lane;
        }

        public DalIdentityMap()
        {

        }
    }
}
