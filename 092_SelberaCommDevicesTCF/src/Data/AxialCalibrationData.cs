using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.TCF.Enum;

namespace Selbera.Comm.Devices.TCF.Data
{
    /// <summary>
    /// 轴向校准数据
    /// </summary>
    public class AxialCalibrationData
    {
        /// <summary>
        /// 数据类型
        /// </summary>
        public TypeOfUse DataType { get; set; }
        /// <summary>
        /// 块温度模式
        /// </summary>
        public TempFieldBloakMode Mode { get; set; }
        /// <summary>
        /// 坐标列表
        /// </summary>
        public List<double> LocationList { get; set; }   
        /// <summary>
        /// 标准值列表
        /// </summary>
        public List<double> STDValueList { get; set; }   
        /// <summary>
        /// 发热体温度列表
        /// </summary>
        public List<double> PV2List { get; set; }
        /// <summary>
        /// 测试点1列表
        /// </summary>
        public List<double> TM1 { get; set; }
        /// <summary>
        /// 测试点2列表
        /// </summary>
        public List<double> TM2 { get; set; }
        /// <summary>
        /// 测试点3列表
        /// </summary>
        public List<double> TM3 { get; set; }
        /// <summary>
        /// 气温列表
        /// </summary>
        public List<double> TairList { get; set; }
        /// <summary>
        /// 校准日期
        /// </summary>
        public DateTime CalDate { get; set; }
    }
}
