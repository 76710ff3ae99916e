using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.TCF.Enum;

namespace Selbera.Comm.Devices.TCF.Data
{
    /// <summary>
    /// 定义校准数据类
    /// </summary>
    public class CalibrationData
    {
        /// <summary>
        /// 数据类型
        /// </summary>
        public TypeOfUse DataType { get; set; }         
        /// <summary>
        /// 块温模式
        /// </summary>
        public TempFieldBloakMode Mode { get; set; }
        /// <summary>
        /// 标准值列表
        /// </summary>
        public List<double> STDValueList { get; set; }  
        /// <summary>
        /// 校准值列表
        /// 1210数据中，如果是径向则是发热体1的数据
        /// 如果是轴向则是校准点发热体1的数据。
        /// </summary>
        public List<double> CalValueList { get; set; }  
        /// <summary>
        /// 校准日期
        /// </summary>
        public DateTime CalDate { get; set; }
    }
}
