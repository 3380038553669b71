namespace TordaNex.ProofRunner.QualityLink.Types
{
    using System;

    /// <summary>
    /// Represents information on a job as this is a string it is the same for all bilaterals of the job.
    /// </summary>
    public struct SectionIdentifier : IEquatable<SectionIdentifier>, IComparable<SectionIdentifier>
    {
        /// <summary>
        /// Unlike OrderIdentifier, the value is not trimmed, so " A" and "A" are different
        /// identifiers. A default struct holds null.
        /// </summary>
        private readonly string m_sectionIdentifier;

        /// <summary>
        /// Initializes a new instance of the <see cref="SectionIdentifier"/> struct.
        /// </summary>
        /// <param name="val">The value.</param>
        public SectionIdentifier(string val)
        {
            this.m_sectionIdentifier = val;
        }

        /// <summary>
        /// Returns job ID as string
        /// </summary>
        /// <returns>Job Identifier</returns>
        public string GetJobIDString()
        {
            return this.m_sectionIdentifier;
        }

        /// <summary>
        /// Tells whether value is empty.
        /// </summary>
        public bool IsNullOrEmpty()
        {
            // Returns true both for a default instance holding null and for an empty string,
            // though those two are not equal to each other.
            return string.IsNullOrEmpty(this.m_sectionIdentifier);
        }

        /// <summary>
        /// Implements the == operator.
        /// </summary>
        /// <param name="job1">First job.</param>
        /// <param name="job2">Second job.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator ==(SectionIdentifier job1, SectionIdentifier job2)
        {
            return job1.Equals(job2);
        }

        /// <summary>
        /// Implements the != operator.
        /// </summary>
        /// <param name="job1">First job.</param>
        /// <param name="job2">Second job</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator !=(SectionIdentifier job1, SectionIdentifier job2)
        {
            return !job1.Equals(job2);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return this.m_sectionIdentifier;
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (!(obj is SectionIdentifier))
            {
                return false;
            }

            return this.Equals((SectionIdentifier)obj);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // A null value hashes to zero so a default instance can still serve as a dictionary
            // key.
            if (this.m_sectionIdentifier == null)
            {
                return default(int);
            }

            return this.m_sectionIdentifier.GetHashCode();
        }

        /// <inheritdoc/>
        public bool Equals(SectionIdentifier other)
        {
            // Comparison is ordinal and case-sensitive; two null values are equal, while null and
            // an empty string are not.
            return string.Equals(this.m_sectionIdentifier, other.m_sectionIdentifier, StringComparison.Ordinal);
        }

        /// <inheritdoc />
        public int CompareTo(SectionIdentifier other)
        {
            // Ordinal ordering; null sorts before any string, including the empty one.
            return string.Compare(this.m_sectionIdentifier, other.m_sectionIdentifier, StringComparison.Ordinal);
        }
    }
}
