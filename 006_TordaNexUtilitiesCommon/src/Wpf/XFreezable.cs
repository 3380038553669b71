using System.Windows;

namespace TordaNex.Utilities.Common.Wpf
{
    /// <summary>
    /// Contains useful extension method on <see cref="Freezable"/> type.
    /// </summary>
    public static class XFreezable
    {
        /// <summary>
        /// Tries to freeze the <see cref="Freezable"/> instance by calling the <see cref="Freezable.Freeze()"/> if the instance can be frozen.
        /// Unfortunatelly some of the generic Freeable objects can't be frozen, what would cause an exception.
        /// This method will check whether the <see cref="Freezable"/> can be frozen and only freeze the object if it can.
        /// This method is null safe.
        /// </summary>
        /// <param name="me">The freezable to freeze.</param>
        /// <returns>Whether the instance could have been frozen.</returns>
        public static bool TryFreeze(this Freezable me)
        {
            // This is a safety extension method, we should check the argument
            if (me == null || !me.CanFreeze)
                return false;

            // if we could (we should, since we already checked, but who knowns we live in a wild world) freeze
            if (!me.IsFrozen)
                me.Freeze();
            // True is returned both when this call froze the instance and when it was already
            // frozen.
            return true;
        }

        /// <summary>
        /// Returns the given instance frozen if possible. (The original object is frozen by this method)
        /// </summary>
        /// <param name="me">The freezable object to freeze.</param>
        /// <returns><param name="me"/> instance frozen if possible.</returns>
        public static T MeFrozenIfCan<T>(this T me) where T : Freezable
        {
            // Unlike TryFreeze this throws on a null instance; an instance that cannot be frozen
            // is returned unchanged and still mutable.
            if (me.CanFreeze)
                me.Freeze();
            return me;
        }

        /// <summary>
        /// Returns the given instance frozen. (The original object is frozen by this method)
        /// </summary>
        /// <param name="me">The freezable object to freeze.</param>
        /// <returns><param name="me"/> instance frozen if possible.</returns>
        public static T MeFrozen<T>(this T me) where T : Freezable
        {
            // Freeze throws InvalidOperationException when CanFreeze is false, so use this only
            // for objects known to be freezable.
            me.Freeze();
            return me;
        }

        /// <summary>
        /// Returns the given instance frozen if possible. (The original object is frozen by this method)
        /// </summary>
        /// <param name="me">The freezable object to freeze.</param>
        /// <returns><param name="me"/> instance frozen if possible.</returns>
        public static T MeFrozenSafe<T>(this T me) where T : Freezable
        {
            // The result of TryFreeze is ignored; the caller must check IsFrozen if it needs to
            // know.
            me.TryFreeze();
            return me;
        }
    }
}
