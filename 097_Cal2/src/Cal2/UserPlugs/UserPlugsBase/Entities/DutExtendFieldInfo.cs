/*
 * Describes one named extension field: its name, a description, and the type of its value, which
 * defaults to string. Three predefined fields are held in static properties with public setters,
 * so any caller can replace them for the whole process.
 */
using System;

namespace Cal2.UserPlugs.UserPlugsBase.Entities
{
    /// <summary>
    /// 受检设备信息扩展字段。
    /// </summary>
    public class DutExtendFieldInfo
    {
        /// <summary>
        /// 扩展字段名称
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// 扩展字段描述
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 扩展字段值的类型
        /// </summary>
        public Type ValueType { get; set; } = typeof(string);
        /// <summary>
        /// 初始化DutExtendFieldInfo类的新实例
        /// </summary>
        public DutExtendFieldInfo(string name)
        {
            // Name can be set only here, so a field keeps the name it was created with, while
            // Description and ValueType stay writable.
            Name = name;
        }
        /// <summary>
        /// 是否已生成证书
        /// </summary>
        public static DutExtendFieldInfo IsCertGenerated { get; set; } = new DutExtendFieldInfo("IsCertGenerated")
        {
            Description = "是否已生成证书"
        };
        /// <summary>
        /// 业务类型
        /// </summary>
        public static DutExtendFieldInfo BusinessType { get; set; } = new DutExtendFieldInfo("BusinessType")
        {
            Description = "业务类型"
        };
        /// <summary>
        /// 检校地点
        /// </summary>
        public static DutExtendFieldInfo CalPlace { get; set; } = new DutExtendFieldInfo("CalPlace")
        {
            Description = "检校地点"
        };
    }
}
