/*
 * Holds the lower and upper temperature and humidity limits with their unit strings. Parse fills
 * them from six fields in the order temperature lower, upper and unit, then humidity lower, upper
 * and unit.
 */
using System;

namespace Selbera.Comm.Devices.CF610
{
    /// <summary>
    /// 本类包含了温湿度设置时的上下界.
    /// </summary>
    public class HumitureRange
    {
        public double TemperatureLower { get; set; }
        public double TemperatureUpper { get; set; }
        public string TemperatureUnit { get; set; }
        public double HumidityLower { get; set; }
        public double HumidityUpper { get; set; }
        public string HumidityUnit { get; set; }

        /// <summary>
        /// 匹配原先的写法.
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        public bool Parse(string[] block)
        {
            try
            {
                TemperatureLower = Convert.ToDouble(block[0]);
                TemperatureUpper = Convert.ToDouble(block[1]);
                TemperatureUnit = block[2];
                HumidityLower = Convert.ToDouble(block[3]);
                HumidityUpper = Convert.ToDouble(block[4]);
                HumidityUnit = block[5];
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
