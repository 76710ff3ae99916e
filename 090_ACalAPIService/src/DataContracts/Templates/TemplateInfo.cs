using System;
using System.Runtime.Serialization;

namespace ACalAPIService.DataContracts.Templates
{
    /// <summary>
    /// Report template metadata. This class has no DataContract attribute, so its DataMember
    /// attributes are not used by DataContractSerializer.
    /// </summary>
    public class TemplateInfo
    {
        /// <summary>
        /// GUID
        /// </summary>
        [DataMember]
        public string ID { get; set; }

        /// <summary>
        /// 文件名
        /// </summary>
        [DataMember]
        public string FileName { get; set; }

        /// <summary>
        /// 描述信息
        /// </summary>
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// 类型(如何区分外校和自校)
        /// </summary>
        [DataMember]
        public string BusinessType { get; set; }

        /// <summary>
        /// 默认
        /// </summary>
        [DataMember]
        public bool Default { get; set; }

        /// <summary>
        /// 使能
        /// </summary>
        [DataMember]
        public bool Enable { get; set; }

        /// <summary>
        /// 创建者
        /// </summary>
        [DataMember]
        public string Operator { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [DataMember]
        public DateTime CreateDate { get; set; }

        ///<summary>
        /// 更新时间
        /// </summary>
        [DataMember]
        public DateTime UpdateDate { get; set; }
    }
}
