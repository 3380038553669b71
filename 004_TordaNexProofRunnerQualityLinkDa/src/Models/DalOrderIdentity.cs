/*
 * Order key pairing a Guid with its text identifier. Equality compares both members, with ordinal
 * string comparison. Hashing and ordering use the Guid alone, and both operators route through
 * Equals, so two null references compare equal.
 */
using System;

namespace TordaNex.ProofRunner.QualityLink.Dal.Models
{
    public class DalOrderIdentity : IComparable<DalOrderIdentity>, IEquatable<DalOrderIdentity>
    {
        public Guid OrderId { get; set; }
        public string OrderIdentifier { get; set; }

        public DalOrderIdentity()
        {

        }

        public DalOrderIdentity(Guid orderId, string orderIdentifier)
        {
            OrderId = orderId;
            OrderIdentifier = orderIdentifier;
        }

        public static bool operator ==(DalOrderIdentity order1, DalOrderIdentity order2)
        {
            // When order1 is null, the result is whether order2 is also null. The cast to object
            // keeps that check from calling this operator again.
            return order1?.Equals(order2) ?? (object)order2 == null;
        }

        public static bool operator !=(DalOrderIdentity order1, DalOrderIdentity order2)
        {
            return !order1?.Equals(order2) ?? (object)order2 != null;
        }

        public override string ToString()
        {
            return OrderIdentifier;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DalOrderIdentity);
        }

        public override int GetHashCode()
        {
            // Hashing only OrderId stays consistent with Equals, since equal instances always
            // share the same Guid.
            return OrderId.GetHashCode();
        }

        public bool Equals(DalOrderIdentity other)
        {
            return (object)other != null && string.Equals(OrderIdentifier, other.OrderIdentifier, StringComparison.Ordinal) && OrderId.Equals(other.OrderId);
        }

        public int CompareTo(DalOrderIdentity other)
        {
            // A null argument is compared as if its OrderId were Guid.Empty.
            return OrderId.CompareTo(other?.OrderId ?? Guid.Empty);
        }
    }
}
