using System;

namespace JetBrains.Annotations
{
    /// <summary>
    /// Default combines Access, Assign and InstantiatedWithFixedConstructorSignature, giving 1 + 2
    /// + 4 = 7; InstantiatedNoFixedConstructorSignature (8) is not part of it.
    /// </summary>
    [Flags]
    internal enum ImplicitUseKindFlags
    {
        /// <summary>Default value.</summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        /// <summary>Elements marked with this <see cref="ImplicitUseKindFlags" />  as implicitly accessed from the code.</summary>
        [UsedImplicitly]
        Access = 1,

        /// <summary>Elements marked with this <see cref="ImplicitUseKindFlags" /> as assigned from the code.</summary>
        Assign = 2,

        /// <summary>
        ///   Elements marked with this <see cref="ImplicitUseKindFlags" />  type or constructor is
        ///   implicitly instantiated from the code, with constructor signature used from attributes
        ///   or constructor usage.
        /// </summary>
        [UsedImplicitly]
        InstantiatedWithFixedConstructorSignature = 4,

        /// <summary>Elements marked with this <see cref="ImplicitUseKindFlags" /> type is implicitly instantiated from the code.</summary>
        [UsedImplicitly]
        InstantiatedNoFixedConstructorSignature = 8
    }
}
