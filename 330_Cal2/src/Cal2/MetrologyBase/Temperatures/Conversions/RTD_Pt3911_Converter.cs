/*
 * Converts Pt3911 platinum RTD resistance and temperature through the shared Callendar–Van Dusen
 * routines in PtRTDConverterBase. A, B and C come from UserArgs whenever it is set, and otherwise
 * from the built-in Pt3911 constants. GetSensorDefaultArgs packages those constants so they can be
 * edited and supplied back as custom arguments.
 */
using Selbera.Domain;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// Pt385与Pt3911同属JIS  参数与ITS90不同 Ptxx字母后数字-100等于电阻温度系数*100
    /// </summary>
    public class RTD_Pt3911_Converter : PtRTDConverterBase
    {
        //Pt385/Pt3911 385R关系式
        //乘冥公式–=常数乘冥系统 {Rt}= R0*（1+ A*t+ B*t^2）  （温度大于零）
        //           =  常数乘冥系统 {Rt}= R0*[1+ A*t+ B*t^2+ C*(t-100)*t^3]  (温度小于零)

        ///  Pt 3911 常数 Pt电阻温度系数
        private const double PT3911_A = 0.0039692;
        private const double PT3911_B = -5.8495E-7;
        private const double PT3911_C = -4.2325E-12;

        /// <summary>
        /// Pt3911值
        /// </summary>
        public double A
        {
            get
            {
                // IsCustomArgs is always true here, so the only switch is whether UserArgs is set.
                // UserArgs must be an RTDConversionArgs: any other type makes the as-cast yield
                // null and the member access throw NullReferenceException.
                if (IsCustomArgs && UserArgs != null)
                {
                    return (UserArgs as RTDConversionArgs).a;
                }
                else
                {
                    return PT3911_A;
                }
            }
        }
        public double B
        {
            get
            {
                if (IsCustomArgs && UserArgs != null)
                {
                    return (UserArgs as RTDConversionArgs).b;
                }
                else
                {
                    return PT3911_B;
                }
            }
        }
        public double C
        {
            get
            {
                if (IsCustomArgs && UserArgs != null)
                {
                    return (UserArgs as RTDConversionArgs).c;
                }
                else
                {
                    return PT3911_C;
                }
            }
        }
        public override bool IsCustomArgs
        {
            get
            {
                return true;
            }
        }
        public RTD_Pt3911_Converter()
        {
        }
        public RTD_Pt3911_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit, double tMin, double tMax, Unit temperatureUnit,
                              double r0, bool isConvertible, double precisionLimit = 0.0000001)
            : base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, r0 ,isConvertible, precisionLimit)
        {
        }
        /// <summary>
        /// T转换为R
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public override double TtoE(double t)
        {
            // Uses R0Value, not R0, together with the possibly user-supplied A, B and C.
            return Pt_TtoR(t, R0Value, A, B, C);
        }
        /// <summary>
        /// R转换为T
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        public override double EtoT(double r)
        {
            return Pt_RtoT(r, R0Value, A, B, C);
        }
        /// <summary>
        /// Always fills in the built-in constants, ignoring any current UserArgs, so callers get a
        /// fresh starting set.
        /// </summary>
        public override TSensorConversionArgs GetSensorDefaultArgs()
        {
            RTDConversionArgs args = new RTDConversionArgs();
            args.TMin = TMin;
            args.TMax = TMax;
            args.TUnit = TUnit;
            args.R0 = R0;
            args.a = PT3911_A;
            args.b = PT3911_B;
            args.c = PT3911_C;
            return args;
        }
    }
}
