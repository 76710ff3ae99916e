/*
 * Brief report query filtered by a list of DUT types and an optional date range. DateType defaults
 * to None.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Selbera.ACal.Dto.Instruments;

namespace ACalAPIService.DataContracts.Templates
{
    [DataContract]
    public class BriefReportQueryRequest : IRequest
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
        /// Dates are checked only when DateType is set. An unset DateTime equals DateTime.MinValue,
        /// so for example DateType CalDate with EndDate omitted fails with the message below.
        /// </summary>
        public bool Valid(ref string message)
        {
            if(DateType != DateType.None)
            {
                if (StartDate == System.DateTime.MinValue || EndDate == System.DateTime.MinValue)
                {
                    message = "The 'StartDate' or 'EndDate' is null or empty.";
                    return false;
                }
            }

            return true;
        }
    }
}
