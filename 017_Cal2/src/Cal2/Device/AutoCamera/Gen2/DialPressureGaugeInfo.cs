using System;
using System.Windows.Controls;
using System.Windows.Documents;
using Cal2.Device.Interfaces;

namespace Cal2.Device.AutoCamera.Gen2
{
    /// <summary>
    /// 压力表量程的结构体
    /// 由于不同压力表的量程不一样，需要外部传入结构体
    /// 内部结构体用来表示指针式表
    /// </summary>
    public struct DialPressureGaugeInfo
    {
        /// <summary>
        /// 以压力表盘区间的跨度
        /// </summary>
        public double Span;

        /// <summary>
        /// 刻度
        /// </summary>
        public double Scale;

        /// <summary>
        /// 读数分辨率
        /// </summary>
        public double Resolution;
    }
}
