/*
 * MAP settings: two terminal flags, plus a change-type code whose values are given in the summary
 * below. This type does not restrict ChangeType to those values.
 */
using System.Runtime.Serialization;

namespace ACalAPIService.DataContracts.References
{
    [DataContract]
    public class MAPSetting
    {
        [DataMember]
        public bool TerminalRequireLogin { get; set; }

        [DataMember]
        public bool TerminalAuditDefaultState { get; set; }
    }

    [DataContract]
    public class MAPServerConfigChangeType
    {
        /// <summary>
        /// 0: 不更改
        /// 1: 更改(以服务端数据库为主)
        /// 2: 更改(以客户端数据库为主)
        /// </summary>
        [DataMember]
        public int ChangeType { get; set; }
    }
}
