/*
 * Event payload for a device-information result. Data is fixed at construction and is null with
 * the parameterless constructor, while the success flag and result object stay writable for
 * whoever handles the event.
 */
using System;
using Cal2.Device.Base.AutoCamera;

namespace Cal2.Device.Base.InstrumentRecognizer
{
    public class AIRDUTInfoEventArgs : EventArgs
    {
        public AutoReaderDutInfo Data { get; private set; }

        /// <summary>
        /// 是否执行成功
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 返回数据
        /// </summary>
        public object ResultData { get; set; }


        public AIRDUTInfoEventArgs()
        { }

        public AIRDUTInfoEventArgs(AutoReaderDutInfo data)
        {
            Data = data;
        }
    }
}
