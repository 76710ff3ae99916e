/*
 * Reference instrument identifier kinds, numbered 0 to 2 in declaration order.
 */
using System.Runtime.Serialization;

namespace ACalAPIService.DataContracts.References
{
    [DataContract]
    public enum ReferenceIdentityType
    {
        [EnumMember]
        ID,

        [EnumMember]
        DeviceNo,

        [EnumMember]
        AssetNo
    }
}
