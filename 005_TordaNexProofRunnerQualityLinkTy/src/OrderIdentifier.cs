namespace TordaNex.ProofRunner.QualityLink.Types
{
    using System;

    /// <summary>
    /// Represents unique production order identifier.
    /// </summary>
    public struct OrderIdentifier : IEquatable<OrderIdentifier>, IComparable<OrderIdentifier>
    {
        private readonly string m_orderIdentifier;

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderIdentifier"/> struct.
        /// </summary>
        /// <param name="val">string key identifier.</param>
        public OrderIdentifier(string val)
        {
            // Surrounding whitespace is removed so " A1 " and "A1" become the same identifier; a
            // null input stays null rather than becoming empty.
            this.m_orderIdentifier = val?.Trim();
        }

        /// <summary>
        /// Returns order ID as string.
        /// </summary>
        /// <returns>Order Identifier.</returns>
        public string GetOrderIDString()
        {
            return this.m_orderIdentifier;
        }

        /// <summary>
        /// Tells whether value is empty.
        /// </summary>
        /// <returns>True if order ID is not assigned, otherwise false.</returns>
        public bool IsNullOrEmpty()
        {
            return string.IsNullOrEmpty(this.m_orderIdentifier);
        }

        /// <summary>
        /// Implements the == operator.
        /// </summary>
        /// <param name="order1">First order.</param>
        /// <param name="order2">Second order.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator ==(OrderIdentifier order1, OrderIdentifier order2)
        {
            return order1.Equals(order2);
        }

        /// <summary>
        /// Implements the != operator.
        /// </summary>
        /// <param name="order1">First order.</param>
        /// <param name="order2">Second order.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator !=(OrderIdentifier order1, OrderIdentifier order2)
        {
            return !order1.Equals(order2);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return this.m_orderIdentifier;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (obj is OrderIdentifier identifier)
            {
                return this.Equals(identifier);
            }

            return false;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // A null value hashes to zero, which keeps default instances usable as keys.
            if (this.m_orderIdentifier == null)
            {
                return default(int);
            }

            return this.m_orderIdentifier.GetHashCode();
        }

        /// <inheritdoc />
        public bool Equals(OrderIdentifier other)
        {
            // Ordinal and case-sensitive on the trimmed value; null equals only null, not an empty
            // string.
            return string.Equals(this.m_orderIdentifier, other.m_orderIdentifier, StringComparison.Ordinal);
        }

        public int CompareTo(OrderIdentifier other)
        {
            // Ordinal ordering, in which null sorts before every string.
            return string.Compare(this.m_orderIdentifier, other.m_orderIdentifier, StringComparison.Ordinal);
        }
    }
}
