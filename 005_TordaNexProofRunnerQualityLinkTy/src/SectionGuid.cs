namespace TordaNex.ProofRunner.QualityLink.Types
{
    using System;

    /// <summary>
    /// Represents information on section as retrieved during the section creation event for guid log event.
    /// </summary>
    public class SectionGuid
    {
        /// <summary>
        /// Gets the order guid.
        /// </summary>
        /// <value>
        /// The order guid.
        /// </value>
        public OrderGuid Order { get; }

        /// <summary>
        /// Gets the section unique identifier.
        /// </summary>
        /// <value>
        /// The section unique identifier.
        /// </value>
        public SectionIdentifier SectionIdentifier { get; }

        /// <summary>
        /// Gets the section unique identifier.
        /// </summary>
        /// <value>
        /// The section unique identifier.
        /// </value>
        public Guid SectionGUID { get; }

        /// <summary>
        /// Gets the lane identifier.
        /// Lane identifier represents numeric id of lane in section
        /// </summary>
        public int? LaneIdentifier { get; }

        /// <summary>
        /// No equality is defined here, so two instances with equal content compare by reference. A
        /// null order or a missing lane identifier is stored as passed.
        /// </summary>
        public SectionGuid(OrderGuid order, SectionIdentifier sectionIdentifier, Guid sectionGuid, int? laneIdentifier)
        {
            this.Order = order;
            this.SectionIdentifier = sectionIdentifier;
            this.SectionGUID = sectionGuid;
            this.LaneIdentifier = laneIdentifier;
        }
    }
}
