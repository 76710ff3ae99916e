/*
 * Paged variant of the brief report query. Its Valid applies the same date rule.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Selbera.ACal.Dto.Instruments;

namespace ACalAPIService.DataContracts.Templates
{
    [DataContract]
    public class BriefReportWithPagingQueryRequest : IRequest, IPaging
    {
        [DataMember]
        public List<InstrumentType> DUTTypeIDList { get; set; }

        [DataMember]
        public DateType DateType { get; set; } = DateType.None;

        [DataMember]
        public System.DateTime StartDate { get; set; }

        [DataMember]
        public System.DateTime EndDate { get; set; }

        /// <summary>
        /// Works like BriefReportQueryRequest: with DateType DueDate and StartDate left at
        /// DateTime.MinValue, this returns false.
        /// </summary>
        public bool Valid(ref string message)
        {
            if (DateType != DateType.None)
            {
                if (StartDate == System.DateTime.MinValue || EndDate == System.DateTime.MinValue)
                {
                    message = "The 'StartDate' or 'EndDate' is null or empty.";
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Starts at page 1 with 1000 items per page, unlike the other IPaging requests here, whose
        /// paging values start at 0.
        /// </summary>
        [DataMember]
        public int PageNumber { get; set; } = 1;

        [DataMember]
        public int PageSize { get; set; } = 1000;
    }
}
