/*
 * Serializable enumeration of file format codes with explicit numeric values.
 */
using System.Runtime.Serialization;

namespace ACalAPIService.DataContracts
{
    [DataContract]
    public enum FileFormatType
    {
        [EnumMember]
        Excel = 1,

        [EnumMember]
        PDF = 1,

        [EnumMember]
        CSV = 2
    }
}
