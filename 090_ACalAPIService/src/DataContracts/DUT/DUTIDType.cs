/*
 * Identifier kinds for finding DUTs and reports. The members have no explicit values, so they are
 * numbered from 0 in declaration order (ID is 0, DUTNo is 6). Reordering them changes those
 * numbers.
 */
using System.Runtime.Serialization;

namespace ACalAPIService.DataContracts.DUT
{
    [DataContract]
    public enum DUTIdentityIDType
    {
        [EnumMember]
        ID,

        [EnumMember]
        FactoryNo,

        [EnumMember]
        SampleNo,

        [EnumMember]
        OrderNo,

        [EnumMember]
        ReserveNoOne,

        [EnumMember]
        ReserveNoTwo,

        [EnumMember]
        DUTNo
    }

    [DataContract]
    public enum ReportIdentityType
    {
        [EnumMember]
        ID,

        [EnumMember]
        DataNumber,

        [EnumMember]
        CertNo
    }
}
