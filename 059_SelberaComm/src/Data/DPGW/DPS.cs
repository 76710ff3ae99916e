/*
 * Defines plain value types for the DPGW data layer: a display-state code, a measurement-rate
 * selector, and a ReceiveData pair that stamps a received string with a time. None of them parse
 * or validate anything.
 */
using System;

namespace Selbera.Comm.Data.DPGW
{
    /// <summary>
    /// 显示状态
    /// </summary>
    [Serializable]
    public enum KeyValues
    {
     /// <summary>
     /// UnKnown at -1 lies outside 0 to 255, where the other five members sit, so no byte value
     /// equals it.
     /// </summary>
     UnKnown=-1,//操作中显示
     NULL=0xff,//空显示
     Zero = 0x10,//显示ZERO
     Peak=0x20,//显示Peak
     Units=0x40,//显示Units
     Power = 0x80,//显示Power
    }
    /// <summary>
    /// 测量速率
    /// </summary>
    [Serializable]
    public enum MeasureSpeed
    { 
     Ratio8To1 = 0, //8次/秒
     Ratio3To1=1,//3次/秒
     Ratio1To1=2,//1次/秒
     Ratio1To15=3,//1次/15秒
     Ratio1To30=4,//1次/30秒
     Ratio1To60=5, //1次/60秒
    }

    [Serializable]
    public struct ReceiveData
    {
        private string _data;
      
        private DateTime _time;

        /// <summary>
        /// Both fields are taken exactly as passed, with no trimming or null check.
        /// </summary>
        public ReceiveData(string data, DateTime time)
        {
            _data = data;
            _time = time;
        }
        public string Data
        {
            get { return _data; }
            set { _data = value; }
        }

        public DateTime Time
        {
            get { return _time; }
            set { _time = value; }
        }
    }
}
