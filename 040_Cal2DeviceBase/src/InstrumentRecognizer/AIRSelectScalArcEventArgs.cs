/*
 * Same shape as the device-information payload but carrying a string. Data can be set only by the
 * constructor and stays null with the parameterless one.
 */
using System;

namespace Cal2.Device.Base.InstrumentRecognizer
{
    public class AIRSelectScalArcEventArgs : EventArgs
    {
        public string Data { get; private set; }

        /// <summary>
        /// 是否执行成功
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 返回数据
        /// </summary>
        public object ResultData { get; set; }


        public AIRSelectScalArcEventArgs()
        { }

        public AIRSelectScalArcEventArgs(string data)
        {
            Data = data;
        }
    }
}
