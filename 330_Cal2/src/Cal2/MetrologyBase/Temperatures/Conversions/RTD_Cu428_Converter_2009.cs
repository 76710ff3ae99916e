/*
 * Converts between resistance and Celsius temperature for a copper RTD whose resistance is linear
 * in t at and above 0 °C and gains quadratic and cubic correction terms below 0 °C. A, B and C
 * come from the assigned RTDConversionArgs when UserArgs is set, and otherwise from the built-in
 * constants. GetSensorDefaultArgs hands those constants out as a starting point for editing. EtoT
 * delegates to the base-class overload with bounds −60 and 160.
 */
using System;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Selbera.Domain.Electricity;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    public class RTD_Cu428_Converter_2009 : RTDConverterBase
    {        
        private const double CU428_2009_A = 4.28e-3;
        private const double CU428_2009_B = -6.2032e-7;
        private const double CU428_2009_C = 8.5154e-10;

        /// <summary>
        /// IsCustomArgs is always true in this class, so A, B and C switch to user values purely on
        /// whether UserArgs has been assigned, for example by the two-argument
        /// TSensorConverterHelper.GetRTDConversion.
        /// </summary>
        public double A
        {
            get
            {
                if (IsCustomArgs && UserArgs != null) return (UserArgs as RTDConversionArgs).a;
                return CU428_2009_A;
            }
        }
        public double B
        {
            get
            {
                if (IsCustomArgs && UserArgs != null) return (UserArgs as RTDConversionArgs).b;
                return CU428_2009_B;
            }
        }
        public double C
        {
            get
            {
                if (IsCustomArgs && UserArgs != null) return (UserArgs as RTDConversionArgs).c;
                return CU428_2009_C;
            }
        }
        public override bool IsCustomArgs
        {
            get { return true; }
        }

        public RTD_Cu428_Converter_2009() { }
        public RTD_Cu428_Converter_2009(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit, double tMin, double tMax, Unit temperatureUnit,
            double r0, bool isConvertible, double precisionLimit = 0.0000001)
            : base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, r0, isConvertible, precisionLimit)
        {



        }

        /// <summary>
        /// 电阻值转温度,默认测量范围是-60 ~ 160 度
        /// </summary>
        /// <param name="gEle">输入的电阻值</param>
        /// <returns>输出的摄氏温度</returns>
        public override double EtoT(double gEle)
        {
            return EtoT(gEle, -60, 160);
        }

        /// <summary>
        /// 温度转电阻值
        /// </summary>
        /// <param name="t">输入的摄氏温度</param>
        /// <returns>输出的电阻值, 单位为Ω</returns>
        public override double TtoE(double t)
        {
            double r = 0;

            if (t < 0)
            {
                // Example with the default coefficients, R0Value = 50 and t = −50: A·t = −0.214,
                // B·t·(t + 6.7) ≈ −0.001343 and C·t³ ≈ −0.000106, giving about 50 · 0.784551 ≈
                // 39.228 Ω.
                r = R0Value * (1 + A * t + B * t * (t + 6.7) + C * Math.Pow(t, 3));
            }
            else
            {

                // At 0 °C and above only A is used: R0Value = 50 and t = 100 give 50 · 1.428 =
                // 71.4 Ω.
                r = R0Value * (1 + A * t);
            }

            return r;
        }

        public override TSensorConversionArgs GetSensorDefaultArgs()
        {
            RTDConversionArgs args = new RTDConversionArgs();

            args.TMin = TMin;
            args.TMax = TMax;
            args.TUnit = TUnit;
            args.R0 = R0;

            // The defaults carry the built-in coefficients, so a user editing them starts from the
            // standard curve.
            args.a = CU428_2009_A;
            args.b = CU428_2009_B;
            args.c = CU428_2009_C;

            return args;
        }
    }
}
