namespace TordaNex.ProofRunner.QualityLink.Types
{
    using System;

    /// <summary>
    /// Represents general information on a job as retrieved from the ESQL interface.
    /// </summary>
    public class JobInformationStruct
    {
        /// <summary>
        /// Job/Section identifier this is the same as the start_job_job_id in the EC_JOB_LOG.
        /// </summary>
        public SectionIdentifier SectionIdentifier;

        /// <summary>
        /// The roll counter is the same as the start_job_roll_no in the EC_JOB_LOG.
        /// </summary>
        public int RollNumber;

        /// <summary>
        /// The job status is the same as the start_job_job_status in the EC_JOB_LOG.
        /// </summary>
        public StatusID JobStatus;

        /// <summary>
        /// The first Code is the same as start_job_data_string_1 or start_job_data_string_3 in the EC_JOB_LOG.
        /// </summary>
        public string[] FirstCodeOnLanes;

        /// <summary>
        /// The start date is the same as start_job_rt in the EC_JOB_LOG.
        /// </summary>
        public DateTime? StartDate;

        /// <summary>
        /// Produced items are the same as reject_item_roll_no_produced in the EC_JOB_LOG for all bilaterals.
        /// </summary>
        public StatisticData SectionStats;

        /// <summary>
        /// The filename of the ISR file.
        /// </summary>
        public string ISRFilename;

        /// <summary>
        /// Gets lane indexes that belong to the section.
        /// </summary>
        public LaneInformationStruct[] Lanes;

        /// <summary>
        /// Gets the section GUID.
        /// </summary>
        public Guid SectionGuid;

        /// <summary>
        /// Gets a value indicating whether job is archived.
        /// </summary>
        public bool IsArchived;
    }
}
