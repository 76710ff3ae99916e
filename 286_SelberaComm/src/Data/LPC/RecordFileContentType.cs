using System;

namespace Selbera.Comm.Data.LPC
{
    /// <summary>
    /// 记录文件内容类型
    /// </summary>
    [Serializable()]
    public enum RecordFileContentType
    {
        /// <summary>
        /// 文件目录（只包含记录名称）
        /// </summary>
        Catalogue = 0,

        /// <summary>
        /// 所有记录数据（包含所有的记录属性和数据）
        /// </summary>
        AllData = 1,

        /// <summary>
        /// 单条数据
        /// </summary>
        SingleData = 2
    }
}
