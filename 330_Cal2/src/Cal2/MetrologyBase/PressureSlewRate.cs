using Cal2.Core;
using System.Xml.Serialization;
using Cal2.Windows.Mvvm;

namespace Cal2.MetrologyBase
{
    /// <summary>
    /// 压力调节速率
    /// </summary>
    public class PressureSlewRate
    {
        /// <summary>
        /// 类型
        /// </summary>
        public SlewRateMode? Mode { get; set; }
        /// <summary>
        /// 值
        /// </summary>
        public ChangeRate<Pressure> ChangeRate { get; set; }
    }
}
