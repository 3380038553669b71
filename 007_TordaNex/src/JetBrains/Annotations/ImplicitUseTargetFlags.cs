using System;

namespace JetBrains.Annotations
{
    /// <summary>
    ///   Specify what is considered to be used implicitly when marked with
    ///   <see cref="ImplicitUseKindFlags" /> or <see cref="UsedImplicitlyAttribute" />.
    /// </summary>
    [Flags]
    internal enum ImplicitUseTargetFlags
    {
        /// <summary>Default value.</summary>
        Default = Itself,

        /// <summary>
        ///   Applying marked with the <see cref="UsedImplicitlyAttribute" /> means
        ///   the whole type and its default constructor is marked as used.
        ///   Keep in mind that the type instances could be also instantiated through a reflection.
        /// </summary>
        [UsedImplicitly]
        Itself = 1,

        /// <summary>Applying marked with the <see cref="UsedImplicitlyAttribute" /> means all the type's members (methods, properties etc.) are used.</summary>
        [UsedImplicitly]
        Members = 2,

        /// <summary>Applying marked with the <see cref="UsedImplicitlyAttribute" /> means the type and all its members are used.</summary>
        WithMembers = Itself | Members
    }
}
