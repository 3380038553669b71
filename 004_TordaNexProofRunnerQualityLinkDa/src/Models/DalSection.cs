/*
 * Snapshot of a section entity for callers outside the data layer, built by the internal
 * constructor from a Section row. Lane sections are converted through QualityLinkDal.ToLaneSection
 * only when createLanes is set. The order identifier is read only when withOrderIdentifier is set.
 * If either flag is off, LaneSections or OrderIdentifier stays null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TordaNex.ProofRunner.QualityLink.Dal.Models
{
    public class DalSection
    {
        public Guid Id { get; }
        public string SectionIdentifier { get; }
        public string ISRFilename { get; }
        public int SectionNumber { get; }
        public DateTime PrintStartDate { get; }
        public DateTime PrintEndDate { get; }
        public IList<Types.LaneSection> LaneSections { get; }
        public bool Archived { get; set; }
        public Guid OrderGuid { get; set; }
        public string OrderIdentifier { get; set; }

        public DalSection()
        {

        }

        internal DalSection(Section section, bool createLanes = true, bool withOrderIdentifier = false)
        {
            Id = section.Id;
            SectionIdentifier = section.SectionIdentifier;
            SectionNumber = section.SectionNumber;
            // A missing print start or end date becomes DateTime.MinValue, so MinValue stands for
            // "no date" in this model.
            PrintStartDate = section.PrintStartDate ?? DateTime.MinValue;
            PrintEndDate = section.PrintEndDate ?? DateTime.MinValue;
            ISRFilename = section.ISRFilename;
            if (createLanes)
            {
                LaneSections = CreateLanes(section.LaneSections);
            }
            Archived = section.Archived;
            OrderGuid = section.OrderDataId;
            if (withOrderIdentifier)
            {
                // The null-conditional read leaves OrderIdentifier null when OrderData is null
                // instead of throwing.
                OrderIdentifier = section.OrderData?.OrderIdentifier;
            }
        }

        private static IList<Types.LaneSection> CreateLanes(ICollection<Dal.LaneSection> laneSections)
        {
            // Each lane entity is mapped with QualityLinkDal.ToLaneSection and collected into a
            // new list. The input collection must not be null, because Select throws on a null
            // source.
            return laneSections.Select<Dal.LaneSection, Types.LaneSection>(QualityLinkDal.ToLaneSection).ToList();
        }
    }
}
