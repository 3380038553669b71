/*
 * Weak reference used by the localizer as a dictionary and set key. Its hash code is taken from
 * the target when the reference is created and kept after the target is collected, so dead entries
 * can still be found and removed. Two references are equal when their stored hash codes match.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace TordaNex.Utilities.Localization
{
    [ComVisible(true)]
    [Serializable]
    [SecurityPermission(SecurityAction.InheritanceDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
    public class TargetHashWeakReference : WeakReference, IEquatable<TargetHashWeakReference>, IFormattable
    {
        protected int? HashCode;

        /// <summary>
        /// Random for each process, so a null target gets a hash that is unlikely to match a live
        /// object's.
        /// </summary>
        private static readonly int NullHashCode = Guid.NewGuid().GetHashCode();

        private static int GetTargetHashCode(object target)
        {
            return target != null ? target.GetHashCode() : NullHashCode;
        }

        public TargetHashWeakReference(object target)
            : base(target)
        {
            this.HashCode = GetTargetHashCode(target);
        }

        public TargetHashWeakReference(object target, bool trackResurrection)
            : base(target, trackResurrection)
        {
            this.HashCode = GetTargetHashCode(target);
        }

        protected TargetHashWeakReference(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.HashCode = GetTargetHashCode(this.Target);
        }

        public override object Target
        {
            get { return base.Target; }
            // Recomputes the stored hash, so a reference already used as a key should not be given
            // a new target.
            set { base.Target = value; this.HashCode = GetTargetHashCode(value); }
        }

        /// <summary>
        /// The default comparers of Dictionary and HashSet use this IEquatable implementation, so a
        /// new reference to the same object finds the existing key.
        /// </summary>
        public bool Equals(TargetHashWeakReference other)
        {
            return ReferenceEquals(this, other) ||
                (other != null && this.GetHashCode() == other.GetHashCode());
        }

        public override int GetHashCode()
        {
            return HashCode.HasValue ? HashCode.Value : base.GetHashCode();
        }
        
        public string ToString(string format, IFormatProvider formatProvider)
        {
            var asString = GetHashCode().ToString(format, formatProvider);
            return string.Format(formatProvider, "MyWeakReference(hash code: {0})", asString);
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "MyWeakReference(hash code: {0})", GetHashCode());
        }
    }
}
