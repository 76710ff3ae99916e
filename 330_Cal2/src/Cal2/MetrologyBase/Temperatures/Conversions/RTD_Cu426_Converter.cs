/*
 * Converts between resistance and Celsius temperature for a copper RTD using the linear model R =
 * R0·(1 + A·t), with A fixed at 426e-5. EtoT solves that model exactly instead of searching, and
 * GetSensorDefaultArgs reports the sensor's range, unit and R0.
 */
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    public class RTD_Cu426_Converter : RTDConverterBase
    {
        private const double CU426_A = 426e-5;

        public RTD_Cu426_Converter()
        {
        }
        public RTD_Cu426_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit, double tMin, double tMax, Unit temperatureUnit,
            double r0, bool isConvertible, double precisionLimit = 0.0000001)
            : base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, r0, isConvertible, precisionLimit)
        {


        }

        /// <summary>
        /// 电阻值转温度
        /// </summary>
        /// <param name="r">输入的电阻值</param>
        /// <returns>输出的摄氏温度</returns>
        public override double EtoT(double r)
        {
            // Closed-form inverse of TtoE: with R0 = 50 and r = 60, (60 − 50) / (50 · 0.00426) ≈
            // 46.95 °C. An R0 of zero yields infinity or NaN rather than an exception.
            return (r - R0) / (R0 * CU426_A);
        }

        /// <summary>
        /// 温度转电阻值
        /// </summary>
        /// <param name="t">输入的摄氏温度</param>
        /// <returns>输出的电阻值, 单位为Ω</returns>
        public override double TtoE(double t)
        {
            return R0 * (1 + CU426_A * t);
        }
        /// <summary>
        /// True puts this type in the list built by
        /// TSensorConverterHelper.GetSupportCustomConversionArgsRTDTypeList.
        /// </summary>
        public override bool IsCustomArgs
        {
            get { return true; }
        }
        /// <summary>
        /// Only the range, temperature unit and R0 are filled in; a, b and c are not assigned
        /// because this model has one fixed coefficient.
        /// </summary>
        public override TSensorConversionArgs GetSensorDefaultArgs()
        {
            RTDConversionArgs args = new RTDConversionArgs();

            args.TMin = TMin;
            args.TMax = TMax;
            args.TUnit = TUnit;
            args.R0 = R0;

            return args;
        }
    }
}
