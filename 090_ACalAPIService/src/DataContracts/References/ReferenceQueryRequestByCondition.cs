/*
 * Condition-based query for reference instruments, with paging through IPaging. Unlike the DUT
 * query, it has no Valid method, so nothing here checks the date pair against DateType. StartDate
 * and EndDate are non-nullable, so an unset date holds DateTime.MinValue rather than null.
 * IsCycleCal is the only nullable filter.
 */
using System;
using System.Runtime.Serialization;

namespace ACalAPIService.DataContracts.References
{
    [DataContract]
    public class ReferenceQueryRequestByCondition : IPaging
    {
        [DataMember]
        public string SystemDeviceID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Model { get; set; }

        [DataMember]
        public string DeviceNo { get; set; }

        [DataMember]
        public string AssetNo { get; set; }

        [DataMember]
        public string Manufacturer { get; set; }

        [DataMember]
        public string Operator { get; set; }

        [DataMember]
        public DateType DateType { get; set; }

        [DataMember]
        public DateTime StartDate { get; set; }

        [DataMember]
        public DateTime EndDate { get; set; }

        [DataMember]
        public string Department { get; set; }

        [DataMember]
        public string CertNo { get; set; }

        [DataMember]
        public bool IsOverdue { get; set; } = false;


        [DataMember]
        public bool IsNullDueDate { get; set; } = false;

        /// <summary>
        /// maybe null
        /// true : 周检设备
        /// false ： 送检设备
        /// 
        /// </summary>
        [DataMember]
        public bool? IsCycleCal { get; set; } 


        /// <summary>
        /// PageNumber and PageSize have no initial values, so both are 0 unless the caller sets
        /// them.
        /// </summary>
        [DataMember]
        public int PageNumber { get; set; }

        [DataMember]
        public int PageSize { get; set; }
    }
}
