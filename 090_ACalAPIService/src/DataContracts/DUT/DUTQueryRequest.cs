/*
 * Condition-based DUT query with paging. The string properties carry the filter values, DateType
 * chooses which date StartDate and EndDate bound, and IsOverdue and IsNullDueDate add due-date
 * conditions. Valid inspects the date pair only when a date kind is chosen. The MQTT subclass adds
 * upper and lower range bounds with a unit, plus a list of DUT types.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Selbera.ACal.Dto.Instruments;

namespace ACalAPIService.DataContracts.DUT
{
    [DataContract]
    public class DUTQueryRequestByCondition : IPaging, IRequest
    {
        [DataMember]
        public InstrumentType DUTType { get; set; }

        [DataMember]
        public string Customer { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Model { get; set; }
        [DataMember]
        public string Manufacturer { get; set; }
        [DataMember]
        public string FactoryNo { get; set; }
        [DataMember]
        public string SampleNo { get; set; }
        [DataMember]
        public string OrderNo { get; set; }
        [DataMember]
        public string ReserveNoOne { get; set; }
        [DataMember]
        public string ReserveNoTwo { get; set; }
        [DataMember]
        public string DUTNo { get; set; }
        [DataMember]
        public string InstallLocation { get; set; }
        [DataMember]
        public string ConnectionType { get; set; }
        [DataMember]
        public string OtherInformation { get; set; }
        [DataMember]
        public DateType DateType { get; set; }
        [DataMember]
        public DateTime? StartDate { get; set; }
        [DataMember]
        public DateTime? EndDate { get; set; }
        [DataMember]
        public string Operator { get; set; }
        [DataMember]
        public bool IsOverdue { get; set; } = false;
        [DataMember]
        public bool IsNullDueDate { get; set; } = false;


        /// <summary>
        /// PageNumber and PageSize implement IPaging and have no initial values, so both are 0
        /// unless set.
        /// </summary>
        [DataMember]
        public int PageNumber { get; set; }

        [DataMember]
        public int PageSize { get; set; }


        /// <summary>
        /// When DateType is None, this returns true without checking anything. Otherwise StartDate
        /// and EndDate are each compared with DateTime.MinValue, and a match sets message and
        /// returns false.
        /// </summary>
        public bool Valid(ref string message)
        {
            if (DateType != DateType.None)
            {
                if (StartDate == DateTime.MinValue || EndDate == DateTime.MinValue)
                {
                    message = "The 'StartDate' or 'EndDate' is null or empty.";
                    return false;
                }
            }

            return true;
        }
    }

    [DataContract]
    public class MqttDUTQueryRequestByCondition : DUTQueryRequestByCondition
    {
        [DataMember]
        public string RangeUp { get; set; }

        [DataMember]
        public string RangeLow { get; set; }

        [DataMember]
        public string RangeUnit { get; set; }

        /// <summary>
        /// DUTTypes lets one query name several types, alongside the single DUTType inherited from
        /// the base.
        /// </summary>
        [DataMember]
        public List<InstrumentType> DUTTypes { get; set; }

        public string InstallMode { get; set; }
    }
}
