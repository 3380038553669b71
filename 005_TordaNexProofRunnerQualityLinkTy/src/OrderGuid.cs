namespace TordaNex.ProofRunner.QualityLink.Types
{
    using System;

    /// <summary>
    /// Represents information on an order as retrieved during the order creation event for guid log event.
    /// </summary>
    public class OrderGuid : IEquatable<OrderGuid>
    {
        /// <summary>
        /// Gets the order identifier.
        /// </summary>
        /// <value>
        /// The order identifier.
        /// </value>
        public OrderIdentifier OrderIdentifier { get; }

        /// <summary>
        /// Gets the order unique identifier.
        /// </summary>
        /// <value>
        /// The order unique identifier.
        /// </value>
        public Guid OrderGUID { get; }

        /// <summary>
        /// Both values are stored as given; equality and hashing below depend on them never
        /// changing afterwards.
        /// </summary>
        public OrderGuid(OrderIdentifier orderIdentifier, Guid orderGuid)
        {
            this.OrderIdentifier = orderIdentifier;
            this.OrderGUID = orderGuid;
        }

        public bool Equals(OrderGuid other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Two instances are equal only when both the order identifier (ordinal, after
            // trimming) and the Guid match.
            return this.OrderIdentifier.Equals(other.OrderIdentifier)
                   && this.OrderGUID.Equals(other.OrderGUID);
        }

        public override bool Equals(object obj)
        {
            // A null or a different type gives false; the reference check is only a shortcut.
            return obj is OrderGuid guid && (ReferenceEquals(this, obj) || this.Equals(guid));
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Hash mixes both fields so it agrees with Equals; 397 is an odd multiplier and
                // overflow wraps inside unchecked.
                return (this.OrderIdentifier.GetHashCode() * 397) ^ this.OrderGUID.GetHashCode();
            }
        }
    }
}
