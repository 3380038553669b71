namespace TordaNex.ProofRunner.QualityLink.Types
{
    /// <summary>
    /// Defines the job/order status.
    /// </summary>
    public enum StatusID
    {
        /// <summary>
        /// Job/Order is registered.
        /// </summary>
        REGISTERED = 0,

        /// <summary>
        /// Job/Order is started in preproduction.
        /// </summary>
        STARTED = 1,

        /// <summary>
        /// Production is finished.
        /// </summary>
        PRINTED = 2,

        /// <summary>
        /// Inspection is finished.
        /// </summary>
        QUALIFIED = 3,

        /// <summary>
        /// Job is finished.
        /// </summary>
        FINISHED = 4,

        /// <summary>
        /// Job/Order is trashed and has no production results.
        /// </summary>
        TRASHED = 7
    }
}
