using System;

namespace Selbera.Comm.Devices.AIR.Data.P24
{
    /// <summary>
    /// A plain data holder with no validation; any of its strings may be null.
    /// </summary>
    public class AIRDeviceInfo
    {
        /// <summary>
        /// 设备序列号
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// 设备版本
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 设备名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 设备类型
        /// </summary>
        public string Model { get; set; }      

        
    }
}
