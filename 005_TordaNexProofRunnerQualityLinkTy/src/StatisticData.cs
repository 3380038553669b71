namespace TordaNex.ProofRunner.QualityLink.Types
{
    using System;

    /// <summary>
    /// Holds information about produced, good and bad items.
    /// </summary>
    public readonly struct StatisticData : IEquatable<StatisticData>
    {
        /// <summary>
        /// Gets the number of items produced.
        /// </summary>
        public long NoOfProducedItems { get; }

        /// <summary>
        /// Gets the number of good items produced.
        /// </summary>
        public long NoOfGoodItems { get; }

        /// <summary>
        /// Gets the number of bad items produced.
        /// </summary>
        public long NoOfBadItems { get; }

        /// <summary>
        /// Gets the number of not inspected items.
        /// </summary>
        public long NoOfNotInspectedItems { get; }

        /// <summary>
        /// Gets the number of items removed in the cut-out station.
        /// </summary>
        public long CutoutItems { get; }

        /// <summary>
        /// Gets the number of items produced before cutting.
        /// </summary>
        public long NoProducedItemsBeforeCutting => this.NoOfProducedItems + this.CutoutItems;

        /// <summary>
        /// Gets the status.
        /// </summary>
        public StatusID StatusType { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="StatisticData"/> structure.
        /// </summary>
        /// <param name="noOfProducedItems">The number of items produced.</param>
        /// <param name="noOfGoodItems">The number of good items.</param>
        /// <param name="noOfBadItems">The number of bad items.</param>
        /// <param name="noOfNotInspectedItems">The number of not inspected items.</param>
        /// <param name="status">The status.</param>
        public StatisticData(
            long noOfProducedItems,
            long noOfGoodItems,
            long noOfBadItems,
            long noOfNotInspectedItems,
            StatusID status)
        {
            // Cut-out items default to zero here, so NoProducedItemsBeforeCutting equals the
            // produced count for values built by this constructor.
            this.NoOfProducedItems = noOfProducedItems;
            this.NoOfGoodItems = noOfGoodItems;
            this.NoOfBadItems = noOfBadItems;
            this.NoOfNotInspectedItems = noOfNotInspectedItems;
            this.StatusType = status;
            this.CutoutItems = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StatisticData"/> structure.
        /// </summary>
        /// <param name="noOfProducedItems">The number of items produced.</param>
        /// <param name="noOfGoodItems">The number of good items.</param>
        /// <param name="noOfBadItems">The number of bad items.</param>
        /// <param name="noOfNotInspectedItems">The number of not inspected items.</param>
        /// <param name="cutoutItems">The number of items in cut-out station.</param>
        /// <param name="status">The status.</param>
        public StatisticData(
            long noOfProducedItems,
            long noOfGoodItems,
            long noOfBadItems,
            long noOfNotInspectedItems,
            long cutoutItems,
            StatusID status)
        {
            // No check ties the counts together; for example 100 produced with 5 cut out gives 105
            // before cutting.
            this.NoOfProducedItems = noOfProducedItems;
            this.NoOfGoodItems = noOfGoodItems;
            this.NoOfBadItems = noOfBadItems;
            this.NoOfNotInspectedItems = noOfNotInspectedItems;
            this.StatusType = status;
            this.CutoutItems = cutoutItems;
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>True if the current object is equal to the <paramref name="other"/> parameter, otherwise false.</returns>
        public bool Equals(StatisticData other)
        {
            // Status and cut-out count take part, so two values with equal counts but different
            // status are not equal.
            return this.NoOfProducedItems == other.NoOfProducedItems
                   && this.NoOfGoodItems == other.NoOfGoodItems
                   && this.NoOfBadItems == other.NoOfBadItems
                   && this.NoOfNotInspectedItems == other.NoOfNotInspectedItems
                   && this.StatusType == other.StatusType
                   && this.CutoutItems == other.CutoutItems;
        }

        /// <summary>
        /// Implements the + operator.
        /// </summary>
        /// <param name="a">First value.</param>
        /// <param name="b">Second value.</param>
        /// <returns>The sum of all statistics.</returns>
        public static StatisticData operator +(StatisticData a, StatisticData b)
        {
            // Counts are added field by field without overflow checks, and the result takes the
            // lower numeric status. For example, PRINTED (2) plus FINISHED (4) gives PRINTED, and
            // any operand with REGISTERED gives REGISTERED.
            return new StatisticData(
                a.NoOfProducedItems + b.NoOfProducedItems,
                a.NoOfGoodItems + b.NoOfGoodItems,
                a.NoOfBadItems + b.NoOfBadItems,
                a.NoOfNotInspectedItems + b.NoOfNotInspectedItems,
                a.CutoutItems + b.CutoutItems,
                (StatusID)Math.Min((int)a.StatusType, (int)b.StatusType));
        }

        /// <summary>
        /// Implements the - operator.
        /// </summary>
        /// <param name="a">First value.</param>
        /// <param name="b">Second value.</param>
        /// <returns>The difference of all statistics.</returns>
        public static StatisticData operator -(StatisticData a, StatisticData b)
        {
            // Counts may go negative, for example 10 produced minus 12 gives -2. Status still
            // takes the lower value, just as addition does, so it is not reversible.
            return new StatisticData(
                a.NoOfProducedItems - b.NoOfProducedItems,
                a.NoOfGoodItems - b.NoOfGoodItems,
                a.NoOfBadItems - b.NoOfBadItems,
                a.NoOfNotInspectedItems - b.NoOfNotInspectedItems,
                a.CutoutItems - b.CutoutItems,
                (StatusID)Math.Min((int)a.StatusType, (int)b.StatusType));
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (obj is StatisticData other)
            {
                return this.Equals(other);
            }

            return false;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            unchecked
            {
                // StatusType is left out of the hash. Values differing only in status collide,
                // which is still consistent with Equals.
                var hashCode = this.NoOfProducedItems.GetHashCode();
                hashCode = (hashCode * 397) ^ this.NoOfGoodItems.GetHashCode();
                hashCode = (hashCode * 397) ^ this.NoOfBadItems.GetHashCode();
                hashCode = (hashCode * 397) ^ this.NoOfNotInspectedItems.GetHashCode();
                hashCode = (hashCode * 397) ^ this.CutoutItems.GetHashCode();
                return hashCode;
            }
        }
    }
}
