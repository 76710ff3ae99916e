using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Cal2.DomainModel.Common
{
    /// <summary>
    /// 平台服务信息实体类
    /// </summary>


    [DataContract]
    public class PlatformServiceInfo
    {
        /// <summary>
        /// 唯一编号
        /// </summary>
        [DataMember]
        public string Id { get; set; }

        /// <summary>
        /// 平台服务名称
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// 操作系统名称
        /// </summary>
        [DataMember]
        public string OSName { get; set; }
        /// <summary>
        /// 操作系统版本
        /// </summary>
        [DataMember]
        public string OSVersion { get; set; }

        /// <summary>
        /// 平台服务器版本
        /// </summary>
        [DataMember]
        public string Version { get; set; }

        /// <summary>
        /// 平台服务IP
        /// </summary>
        [DataMember]
        public string IP { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [DataMember]
        public string Remark { get; set; }
        /// <summary>
        /// 平台服务图标
        /// </summary>
        [DataMember]
        public string Icon { get; set; }

        /// <summary>
        /// 平台服务能力集(,分隔)
        /// </summary>
        [DataMember]
        public string Capacities { get; set; }

        /// <summary>
        /// 服务云端状态
        /// </summary>
        [DataMember]
        public int DefaultState { get; set; }

        /// <summary>
        /// 终端是否需要登录显示
        /// </summary>
        [DataMember]
        public bool TerminalRequireLogin { get; set; }

        /// <summary>
        /// 服务所有状态集(字典类型 Key 标记 Value 备注)
        /// </summary>
        [DataMember]
        public Dictionary<string, int> States { get; set; }
    }
}
