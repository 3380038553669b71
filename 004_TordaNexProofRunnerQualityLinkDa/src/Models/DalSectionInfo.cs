/*
 * Flat, mutable row describing one section, with article and order held as plain strings next to a
 * status value and a lane count. The internal constructor fills every field except Archived and
 * clears Modified.
 */
using System;

namespace TordaNex.ProofRunner.QualityLink.Dal.Models
{
    /// <summary>
    /// Class with the data for a section
    /// </summary>
    public class DalSectionInfo
    {
        public Guid Id { get; set; }
        public string SectionIdentifier { get; set; }
        public string ISRFilename { get; set; }
        public int SectionNumber { get; set; }
        public DateTime PrintStartDate { get; set; }
        public DateTime PrintEndDate { get; set; }
        public string Article { get; set; }
        public string Order { get; set; }
        public Types.StatusID Status { get; set; }
        public int Lanes { get; set; }
        public bool Modified { get; set; }

        /// <summary>
        /// The internal constructor does not set Archived, so it stays false until assigned.
        /// </summary>
        public bool Archived { get; set; }

        public DalSectionInfo()
        {

        }

        public override string ToString()
        {
            // Example: section "S1", order "O7", article "A3", a modified row prints as "S1, O7,
            // A3, <status name>*". The asterisk appears only when Modified is true.
            return $"{SectionIdentifier}, {Order}, {Article}, {Status}{(Modified ? "*" : "")}";
        }

        internal DalSectionInfo(Guid id, string section, string fileName, int number, DateTime startDate, DateTime endDate, string article, string order, Types.StatusID status, int lanes)
        {
            Id = id;
            SectionIdentifier = section;
            ISRFilename = fileName;
            SectionNumber = number;
            PrintStartDate = startDate;
            PrintEndDate = endDate;
            Article = article;
            Order = order;
            Status = status;
            Lanes = lanes;
            // A freshly built row starts unmodified, and only a later assignment to Modified marks
            // it as changed.
            Modified = false;
        }
    }
}
