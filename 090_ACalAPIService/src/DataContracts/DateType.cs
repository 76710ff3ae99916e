/*
 * Date kinds with fixed values for queries. None (0) makes the Valid methods shown skip their date
 * checks.
 */
#pragma warning disable CS1591

using System.Runtime.Serialization;

namespace ACalAPIService.DataContracts
{
    [DataContract]
    public enum DateType
    {
        [EnumMember]
        None = 0,

        [EnumMember]
        CreateDate = 1,

        [EnumMember]
        UpdateDate = 2,

        [EnumMember]
        CalDate = 3,

        [EnumMember]
        DueDate = 4
    }
}
