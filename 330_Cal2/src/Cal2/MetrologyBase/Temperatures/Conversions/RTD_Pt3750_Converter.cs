using Selbera.Domain;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// Name: Pt 0.003750
    /// A: 0.00381
    /// B: -6.02E-07
    /// C: -6.0E-12
    /// </summary>
    public class RTD_Pt3750_Converter : PtRTDConverterBase
    {
        /// <summary>
        /// Default coefficients, returned by A, B and C while UserArgs is null.
        /// </summary>
        private const double PT3750_A = 0.00381;
        private const double PT3750_B = -6.02E-07;
        private const double PT3750_C = -6.0E-12;

        public double A
        {
            get
            {
                // IsCustomArgs is always true, so the user coefficients apply whenever UserArgs is
                // non-null.
                if (IsCustomArgs && UserArgs != null) {
                    return (UserArgs as RTDConversionArgs).a;
                }
                else {
                    return PT3750_A;
                }
            }
        }

        public double B
        {
            get
            {
                if (IsCustomArgs && UserArgs != null) {
                    return (UserArgs as RTDConversionArgs).b;
                }
                else {
                    return PT3750_B;
                }
            }
        }

        public double C
        {
            get
            {
                if (IsCustomArgs && UserArgs != null) {
                    return (UserArgs as RTDConversionArgs).c;
                }
                else {
                    return PT3750_C;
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

        public RTD_Pt3750_Converter() { }

        public RTD_Pt3750_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit
            , double tMin, double tMax, Unit temperatureUnit, double r0, bool isConvertible, double precisionLimit = CPrecisionLimit)
            : base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, r0, isConvertible, precisionLimit) { }

        /// <summary>
        /// Both directions use R0Value and the same A, B and C, so they stay inverse to each other.
        /// </summary>
        public override double TtoE(double t)
        {
            return Pt_TtoR(t, R0Value, A, B, C);
        }

        public override double EtoT(double r)
        {
            return Pt_RtoT(r, R0Value, A, B, C);
        }

        #region TSensorConverterBase Members

        /// <summary>
        /// Reports the factory coefficients along with the current range, unit and R0.
        /// </summary>
        public override TSensorConversionArgs GetSensorDefaultArgs()
        {
            RTDConversionArgs defaultArgs = new RTDConversionArgs();

            defaultArgs.TMin = this.TMin;
            defaultArgs.TMax = this.TMax;
            defaultArgs.TUnit = this.TUnit;
            defaultArgs.R0 = this.R0;
            defaultArgs.a = PT3750_A;
            defaultArgs.b = PT3750_B;
            defaultArgs.c = PT3750_C;

            return defaultArgs;
        }

        #endregion
    }
}
