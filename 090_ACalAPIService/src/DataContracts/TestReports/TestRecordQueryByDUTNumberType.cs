/*
 * DUT number kinds for test record queries. FactoryNo is 0 here but 1 in DUTIdentityIDType, so
 * casting one enum to the other lands on a different member.
 */
using System.Runtime.Serialization;

namespace ACalAPIService.DataContracts.TestReports
{
    [DataContract]
    public enum TestRecordQueryByDUTNumberType
    {
        [EnumMember]
        FactoryNo,

        [EnumMember]
        SampleNo,

        [EnumMember]
        ReserveNoOne,

        [EnumMember]
        ReserveNoTwo
    }
}
