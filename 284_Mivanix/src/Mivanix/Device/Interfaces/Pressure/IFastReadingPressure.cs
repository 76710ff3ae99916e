/*
 * Fast pressure sampling: an integer Frequency, enabling or disabling with an optional unit, and
 * retrieving unread samples with or without timestamps.
 */
using System.Collections.Generic;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;

namespace Cal2.Device.Interfaces.Pressure
{
    public interface IFastReadingPressure
    {
        int Frequency { get; set; }

        bool SetFastReadingMode(bool enable);

        /// <summary>
        /// 设置快速采样模式并且指定一个快速采样压力的单位
        /// </summary>
        bool SetFastReadingMode(bool enable, Unit fastReadingPressureUnit);

        List<Cal2.MetrologyBase.Pressure> GetUnreadingPressureValue();

        /// <summary>
        /// isEnableTimeRandom defaults to true, so callers must pass false explicitly to turn it
        /// off.
        /// </summary>
        List<PressureWithTimestamp> GetUnreadingPressureWithTimestamp(bool isEnableTimeRandom = true);
    }
}
