using System;

namespace Cal2.Device.Base.InstrumentRecognizer
{
    /// <summary>
    /// Identity details reported by the recognizer device. All of them are null until they are set.
    /// </summary>
    public class RecognizerDeviceBasicInfo
    {
        /// <summary>
        /// 设备型号.
        /// </summary>
        public String Model { get; set; }

        /// <summary>
        /// 设备序列号.
        /// </summary>
        public String SN { get; set; }

        /// <summary>
        /// 软件版本.
        /// </summary>
        public String Version { get; set; }
    }
}
