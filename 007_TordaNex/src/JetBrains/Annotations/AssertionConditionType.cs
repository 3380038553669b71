namespace JetBrains.Annotations
{
    /// <summary>
    ///   Specifies the condition type for a method used in a conditional
    ///   contract annotation. <seealso cref="AssertionConditionAttribute" />
    /// </summary>
    internal enum AssertionConditionType
    {
        /// <summary>
        ///   Specifies that the method checks if the parameter is true.
        ///   When the method returns <see langword="true" />, the caller code
        ///   should assume the parameter is <see langword="true" />.
        ///   Otherwise, the caller code should assume the parameter is
        ///   <see langword="false" />.
        /// </summary>
        IS_TRUE = 0,

        /// <summary>
        ///   Specifies that the method checks if the parameter is false.
        ///   When the method returns <see langword="false" />, the caller code
        ///   should assume the parameter is <see langword="true" />.
        ///   Otherwise, the caller code should assume the parameter is <see langword="false" />.
        /// </summary>
        IS_FALSE = 1,

        /// <summary>
        ///   Specifies that the method checks if the parameter is null.
        ///   When the method returns <see langword="true" />, the caller code
        ///   should assume the parameter value is <see langword="null" />.
        ///   Otherwise, the caller code should assume the parameter value is not null.
        /// </summary>
        IS_NULL = 2,

        /// <summary>
        ///   Specifies that the method checks if the parameter is not null.
        ///   When the method returns <see langword="true" />, the caller code
        ///   should assume the parameter value is not <see langword="null" />.
        ///   Otherwise, the caller code should assume the parameter value is <see langword="null" />.
        /// </summary>
        IS_NOT_NULL = 3
    }
}
