/*
 * Converts between resistance and Celsius temperature for a nickel RTD with a fixed sixth-degree
 * polynomial. TtoE reads the constants directly, so user arguments cannot change it, and EtoT
 * delegates to the base-class overload with bounds −101 and 261.
 */
using System;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;


namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    public class RTD_Ni618_Converter : RTDConverterBase
    {
        // A B C D E F 六套
        private const double NI618_A = 5.485e-3;
        private const double NI618_B = 6.65e-6;
        /// <summary>
        /// C and E are zero, so only the t, t², t⁴ and t⁶ terms act, and the negative F term lowers
        /// the result slightly as t grows.
        /// </summary>
        private const double NI618_C = 0.0;
        private const double NI618_D = 2.805e-11;
        private const double NI618_E = 0;
        private const double NI618_F = -2e-17;

        public RTD_Ni618_Converter()
        {
        }
        public RTD_Ni618_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit, double tMin, double tMax, Unit temperatureUnit,
            double r0, bool isConvertible, double precisionLimit = 0.0000001)
            : base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, r0, isConvertible, precisionLimit)
        {

        }

        /// <summary>
        /// 电阻值转温度,默认测量范围是-101 ~ 261 度
        /// </summary>
        /// <param name="r">输入的电阻值</param>
        /// <returns>输出的摄氏温度</returns>
        public override double EtoT(double r)
        {
            return EtoT(r, -101, 261);
        }

        /// <summary>
        /// 温度转电阻值
        /// </summary>
        /// <param name="t">输入的摄氏温度</param>
        /// <returns>输出的电阻值, 单位为Ω</returns>
        public override double TtoE(double t)
        {
            // Example with R0 = 100 and t = 100: 1 + 0.5485 + 0.0665 + 0.002805 − 0.00002 =
            // 1.617785, about 161.78 Ω.
            double rt = R0 * (1 + NI618_A * t + NI618_B * Math.Pow(t, 2) + NI618_C * Math.Pow(t, 3) +
                NI618_D * Math.Pow(t, 4) + NI618_E * Math.Pow(t, 5) + NI618_F * Math.Pow(t, 6));
            return rt;
        }
    }
}
