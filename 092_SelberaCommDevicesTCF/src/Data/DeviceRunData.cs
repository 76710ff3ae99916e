using Selbera.Domain;
using Selbera.Comm.Devices.TCF.Enum;

namespace Selbera.Comm.Devices.TCF.Data
{
    /// <summary>
    /// 定义设备运行数据
    /// </summary>
    public class DeviceRunData
    {
        /// <summary>
        /// 当前温度
        /// </summary>
        public double Reality { get; set; } 
        /// <summary>
        /// 目标温度
        /// </summary>
        public double TargetValue { get; set; }  
        /// <summary>
        /// 温度单位
        /// </summary>
        public Unit Unit { get; set; }    
        /// <summary>
        /// 控制状态
        /// </summary>
        public ControlState ControlState { get; set; } 
    }
}
