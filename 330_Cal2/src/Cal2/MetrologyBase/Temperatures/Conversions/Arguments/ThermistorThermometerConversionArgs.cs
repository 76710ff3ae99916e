using System;
using Selbera.Domain;
using Cal2.MetrologyBase.Temperatures.Conversions;

namespace Cal2.MetrologyBase.Temperatures.Conversions.Arguments
{
    /// <summary>
    /// Thermistor(熱敏電阻) 轉換時的設定變數.
    /// </summary>
    [Serializable()]
    public class ThermistorThermometerConversionArgs : TSensorConversionArgs
    {
        
        /// <summary>
        /// Thermistor RT 電阻值.
        /// </summary>
        public double Rtn { get; set; }

        /// <summary>
        /// Thermistor 特性量測時的溫度.
        /// </summary>
        public double Tn { get; set; }

        /// <summary>
        /// Sensor 的特性常數.
        /// </summary>
        public double Bp { get; set; }

        /// <summary>
        /// Optional delegate from temperature to a B value. It is null unless a caller assigns one.
        /// </summary>
        public Func<double, double> TtoB = null;

        public ThermistorThermometerConversionArgs()
        {

        }
    }
}
