using System.Xml.Serialization;
using Selbera.ACal.Dto.Instruments.Pressures.Data;

namespace Selbera.ACal.Dto.Instruments.Pressures
{
    /// <summary>
    /// 压力仪表基类
    /// </summary>
    public abstract class PressureGaugeBase:Instrument
    {
        /// <summary>
        /// 压力类型，既测量类型
        /// 菜单（绝压；表压；真空压力）
        /// </summary>
        public PressureType PressureType { get; set; }
    }
}
