/*
 * One temperature-field test point that pairs a temperature set point with a humidity set point,
 * each with its own collect flag and unit.
 */
namespace Selbera.ACal.Dto.Profiles.SpaceTemperatureFields.Data
{
    public class TempFieldTestSetPointInfo
    {
        public double TemperaturePoint { get; set; }

        /// <summary>
        /// 是否采集温度数据
        /// </summary>
        public bool IsCollectTemperatureData { get; set; }

        public Unit TemperatureUnit { get; set; }

        public double HumiditySetPoint { get; set; }

        /// <summary>
        /// 是否采集湿度数据
        /// </summary>
        public bool IsCollectHumidityData { get; set; }

        /// <summary>
        /// HumidityUnit is a plain string while TemperatureUnit is a Unit, so the humidity unit is
        /// free text.
        /// </summary>
        public string HumidityUnit { get; set; }
    }
}
