using System;
namespace Cal2.DomainModel
{
    /// <summary>
    /// 系统数据字典
    /// </summary>
    public class SystemDictionary
    {
        /// <summary>
        /// 主键ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 字典字段名
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// 检定类型
        /// </summary>
        public Nullable<int> UUTTypeID { get; set; }

        /// <summary>
        /// 字典段值
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime? CreateDate { get; set; }

        /// <summary>
        /// 更新日期
        /// </summary>
        public DateTime? UpdateDate { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        public string Operator { get; set; }
    }
}
