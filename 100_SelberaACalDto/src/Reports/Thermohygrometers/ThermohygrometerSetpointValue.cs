/*
 * A single temperature, humidity and dew point triple, used for the readings, averages and
 * corrections of a thermohygrometer point. Each part is nullable, so any one of them can be
 * missing.
 */
using Selbera.ACal.Dto.Instruments.Thermohygrometers.Data;

namespace Selbera.ACal.Dto.Reports.Thermohygrometers
{
    public class ThermohygrometerSetpointValue
    {
        private  double? _TemperatureValue;
        private  double?  _HumidityValue;
        private  double?  _DewPointTemperature;

        /// <summary>
        /// Leaves all three values null. Newtonsoft.Json uses this public parameterless constructor
        /// when reading JSON.
        /// </summary>
        public ThermohygrometerSetpointValue()
        {

        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="tValue">温度值</param>
        /// <param name="hValue">湿度值</param>
        /// <param name="dValue">露点温度</param>
        public ThermohygrometerSetpointValue(double tValue, double hValue, double dValue)
        {
            // Assigns all three values at once, so none of them is null. For example, (20, 50,
            // 9.3) gives TemperatureValue 20, HumidityValue 50 and DewPointTemperature 9.3.
            _TemperatureValue = tValue;
            _HumidityValue = hValue;
            _DewPointTemperature = dValue;
        }
        /// <summary>
        /// 温度值点
        /// </summary>
        public double? TemperatureValue
        {
            get
            {
                return _TemperatureValue;
            }
            set
            {
                _TemperatureValue = value;
            }
        }

        /// <summary>
        /// 湿度值
        /// </summary>
        public double? HumidityValue
        {
            get
            {
                return _HumidityValue;
            }
            set
            {
                _HumidityValue = value;
            }
        }

        /// <summary>
        /// 露点温度
        /// </summary>
        public double? DewPointTemperature
        {
            get
            {
                return _DewPointTemperature;
            }
            set
            {
                _DewPointTemperature = value;
            }
        }
    }
}
