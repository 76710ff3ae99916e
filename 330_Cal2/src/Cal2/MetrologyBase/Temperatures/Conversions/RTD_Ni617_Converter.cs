/*
 * Converts between resistance and Celsius temperature for a nickel RTD modelled in two pieces:
 * quadratic below 100 °C, with an extra C·(t − 100)·t² term from 100 °C up. A, B and C fall back
 * to the built-in constants unless UserArgs has been assigned, and GetSensorDefaultArgs hands
 * those constants out for editing. EtoT delegates to the base-class overload with bounds −101 and
 * 261.
 */
using System;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;


namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    public class RTD_Ni617_Converter : RTDConverterBase
    {
        private const double NI617_A = 5.4963e-3;
        private const double NI617_B = 6.7556e-6;
        private const double NI617_C = 9.2004e-9;

        /// <summary>
        /// IsCustomArgs is always true here, so these getters return user coefficients exactly when
        /// UserArgs is non-null.
        /// </summary>
        public double A
        {
            get
            {
                if (IsCustomArgs && UserArgs != null) return (UserArgs as RTDConversionArgs).a;
                return NI617_A;
            }
        }
        public double B
        {
            get
            {
                if (IsCustomArgs && UserArgs != null) return (UserArgs as RTDConversionArgs).b;
                return NI617_B;
            }
        }
        public double C
        {
            get
            {
                if (IsCustomArgs && UserArgs != null) return (UserArgs as RTDConversionArgs).c;
                return NI617_C;
            }
        }
        public override bool IsCustomArgs
        {
            get { return true; }
        }

        public RTD_Ni617_Converter()
        {
        }
        public RTD_Ni617_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit, double tMin, double tMax, Unit temperatureUnit,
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
            double rt = 0;

            // The extra term is zero at t = 100, so both branches give the same resistance there
            // and the curve has no jump at the switch.
            if (t < 100)
            {
                // Example with R0Value = 100 and t = 50: 1 + 0.274815 + 0.016889 gives about
                // 129.17 Ω.
                rt = R0Value * (1 + A * t + B * Math.Pow(t, 2));
            }
            else
            {
                // Example with R0Value = 100 and t = 150: 1 + 0.824445 + 0.152001 + 0.010350 gives
                // about 198.68 Ω.
                rt = R0Value * (1 + A * t + B * Math.Pow(t, 2) + C * (t - 100) * Math.Pow(t, 2));
            }
            return rt;
        }
        public override TSensorConversionArgs GetSensorDefaultArgs()
        {
            RTDConversionArgs args = new RTDConversionArgs();
            args.TMin = TMin;
            args.TMax = TMax;
            args.TUnit = TUnit;
            args.R0 = R0;
            args.a = NI617_A;
            args.b = NI617_B;
            args.c = NI617_C;
            return args;
        }
    }
}
