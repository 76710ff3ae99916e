/*
 * Request bodies for the setting service. There is a Type/SubType/Tag query, a DB-code query that
 * omits Type, and a serial-number query keyed by SerialTypeID.
 */
using System.Runtime.Serialization;

namespace ACalAPIService.DataContracts.References
{
    [DataContract]
    public class SettingServiceQueryRequestByCondition
    {
        [DataMember]
        public string Type { get; set; }

        [DataMember]
        public string SubType { get; set; }

        [DataMember]
        public string Tag { get; set; }
    }

    [DataContract]
    public class QueryDBCodeRequestByCondition
    {
        [DataMember]
        public string SubType { get; set; }

        [DataMember]
        public string Tag { get; set; }
    }

    [DataContract]
    public class SerialNumberRequestByCondition
    {
        /// <summary>
        /// 序列号所属的类
        /// </summary>
        public string SerialTypeID { get; set; }
    }
}
