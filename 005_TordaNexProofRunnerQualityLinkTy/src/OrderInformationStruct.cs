namespace TordaNex.ProofRunner.QualityLink.Types
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Represents information on an Order as retrieved from the ESQL interface.
    /// </summary>
    public struct OrderInformationStruct
    {
        /// <summary>
        /// Order identifier this is the same as the order_id in the job_order_log.
        /// </summary>
        public OrderIdentifier Order;

        /// <summary>
        /// A default struct leaves Article with an empty Guid and null texts.
        /// </summary>
        public ArticleInformation Article;

        /// <summary>
        /// The number of jobs on this order is the same as the number of jobs that where found since.
        /// </summary>
        public int NumberOfJobs;

        /// <summary>
        /// The order state is the same as order_state in the job_order_log.
        /// </summary>
        public StatusID OrderState;

        /// <summary>
        /// The start date is the same as order_start_time in the job_order_log.
        /// </summary>
        public DateTime? OrderStart;

        /// <summary>
        /// Produced items are the same as reject_item_roll_no_produced in the EC_JOB_LOG for all bilaterals.
        /// </summary>
        public StatisticData OrderStats;

        /// <summary>
        /// List of job identifiers with corresponding infos.
        /// </summary>
        public List<JobInformationStruct> Jobs;
    }
}
