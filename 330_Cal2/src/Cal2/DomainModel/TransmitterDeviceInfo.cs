using System;

using Selbera.Domain.Mechanics;
using Cal2.DomainModel;

namespace Cal2.DomainModel
{
    /// <summary>
    /// 变送器的信息
    /// </summary>
    public class TransmitterDeviceInfo
    {
        /// <summary>
        /// 设备序列号
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// 设备名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 位号
        /// </summary>
        public string Tag { get; set; }

        /// <summary>
        /// 设备量程
        /// </summary>
        public MetrologyBase.PressureRange Range { get; set; }
        /// <summary>
        /// 被检设备量程
        /// </summary>
        public MetrologyBase.PhysicalQuantityRange DUTRange { get; set; }

        /// <summary>
        /// 模式
        /// </summary>
        public TransferFunction TransferFunction { get; set; }

        /// <summary>
        /// 分辨力
        /// </summary>
        public double Resolution { get; set; }

        /// <summary>
        /// 制造商
        /// </summary>
        public String Manufacturer { get; set; }

        /// <summary>
        /// 仪表的精度信息
        /// </summary>
        public MetrologyBase.PressureAccuracy Accuracy { get; set; }
    }
}
