using System.Runtime.Serialization;

namespace ACalAPIService.DataContracts
{
    /// <summary>
    /// Status codes returned in responses. 0 is success and 999 is the catch-all error.
    /// </summary>
    [DataContract]
    public enum ResponseStatusCode
    {
        [EnumMember]
        OK = 0,

        [EnumMember]
        InvalidAccount = 101,

        [EnumMember]
        AccountOrPasswordError = 102,

        [EnumMember]
        InvalidSession = 103,

        [EnumMember]
        PermissionDenied = 104,

        [EnumMember]
        NoSupportTaskType = 701,

        [EnumMember]
        UndefinedError = 999,

        [EnumMember]
        Code40001 = 40001
    }
}
