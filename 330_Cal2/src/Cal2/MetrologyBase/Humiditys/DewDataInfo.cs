using Cal2.MetrologyBase.Temperatures;

namespace Cal2.MetrologyBase.Humiditys
{
    /// <summary>
    /// 露點計算出來的三項資料.
    /// </summary>
    public class DewDataInfo
    {
        /// <summary>
        /// 露點的溫度.
        /// </summary>
        public Temperature DewPointTemperature { get; set; }
        
        /// <summary>
        /// 計算露點時的實際溫度.
        /// </summary>
        public Temperature CurrentTemperature { get; set; }
        
        /// <summary>
        /// 計算露點時的實際濕度.
        /// </summary>
        public Humidity RelativeHumidity { get; set; }


    }
}
