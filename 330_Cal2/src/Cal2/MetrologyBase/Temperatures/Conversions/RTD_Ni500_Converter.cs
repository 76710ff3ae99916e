/*
 * Converts between resistance and Celsius temperature for a nickel RTD with the fixed polynomial R
 * = R0·(1 + A·t + B·t² + …). TtoE reads the constants directly, so UserArgs has no effect on it,
 * and EtoT delegates to the base-class overload with bounds −51 and 151.
 */
using System;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    public class RTD_Ni500_Converter : RTDConverterBase
    {
        /// <summary>
        /// ABC 三套
        /// </summary>
        private const double NI1000_A = 4.427e-03;
        private const double NI1000_B = 5.172e-06;
        private const double NI1000_C = 5.585e-09;
        /// <summary>
        /// D, E and F are zero, so the t⁴ to t⁶ terms contribute nothing and the model is
        /// effectively cubic.
        /// </summary>
        private const double NI1000_D = 0.0;
        private const double NI1000_E = 0.0;
        private const double NI1000_F = 0.0;        

        public RTD_Ni500_Converter()
        {
        }
        public RTD_Ni500_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit, double tMin, double tMax, Unit temperatureUnit,
            double r0, bool isConvertible, double precisionLimit = 0.0000001)
            : base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, r0, isConvertible, precisionLimit)
        {

        }

        /// <summary>
        /// 电阻值转温度,默认测量范围是-51 ~ 151 度
        /// </summary>
        /// <param name="r">输入的电阻值</param>
        /// <returns>输出的摄氏温度</returns>
        public override double EtoT(double r)
        {
            return EtoT(r, -51, 151);
        }

        /// <summary>
        /// 温度转电阻值
        /// </summary>
        /// <param name="t">输入的摄氏温度</param>
        /// <returns>输出的电阻值, 单位为Ω</returns>
        public override double TtoE(double t)
        {
            // Example with R0 = 1000 and t = 100: 0.4427 + 0.05172 + 0.005585 added to 1 gives
            // 1.499705, so about 1499.7 Ω.
            double rt = R0 * (1 + NI1000_A * t + NI1000_B * Math.Pow(t, 2) + NI1000_C * Math.Pow(t, 3) +
                NI1000_D * Math.Pow(t, 4) + NI1000_E * Math.Pow(t, 5) + NI1000_F * Math.Pow(t, 6));
            return rt;
        }
    }
}
