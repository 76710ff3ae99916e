/*
 * Converts between resistance and temperature for a platinum sensor with its own A, B and C. Both
 * directions delegate to the base helpers Pt_TtoR and Pt_RtoT with R0Value. IsCustomArgs is always
 * true, so the coefficient properties switch to UserArgs as soon as it is set and fall back to the
 * built-in constants otherwise. GetSensorDefaultArgs returns those constants together with the
 * sensor's range, unit and R0.
 */
using Selbera.Domain;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// Name: Pt 0.003910
    /// A: 0.003969
    /// B: -5.841E-07
    /// C: -4.33E-12
    /// </summary>
    public class RTD_Pt3910_Converter : PtRTDConverterBase
    {
        private const double PT3910_A = 0.003969;
        private const double PT3910_B = -5.841E-07;
        private const double PT3910_C = -4.33E-12;

        /// <summary>
        /// Uses the a field of UserArgs when present, otherwise the constant. B and C repeat this
        /// pattern.
        /// </summary>
        public double A
        {
            get
            {
                if (IsCustomArgs && UserArgs != null) {
                    return (UserArgs as RTDConversionArgs).a;
                }
                else {
                    return PT3910_A;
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
                    return PT3910_B;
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
                    return PT3910_C;
                }
            }
        }

        /// <summary>
        /// Returns true unconditionally, which enables the UserArgs branch in A, B and C.
        /// </summary>
        public override bool IsCustomArgs
        {
            get
            {
                return true;
            }
        }

        public RTD_Pt3910_Converter() { }

        public RTD_Pt3910_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit
            , double tMin, double tMax, Unit temperatureUnit, double r0, bool isConvertible, double precisionLimit = CPrecisionLimit)
            : base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, r0, isConvertible, precisionLimit) { }

        /// <summary>
        /// TtoE and EtoT hand the same R0Value, A, B and C to the paired helpers, so a change to
        /// one set of arguments must be made in both.
        /// </summary>
        public override double TtoE(double t)
        {
            return Pt_TtoR(t, R0Value, A, B, C);
        }

        public override double EtoT(double r)
        {
            return Pt_RtoT(r, R0Value, A, B, C);
        }

        /// <summary>
        /// Copies the built-in coefficients rather than the current A, B and C, so any user values
        /// are not reflected.
        /// </summary>
        public override TSensorConversionArgs GetSensorDefaultArgs()
        {
            RTDConversionArgs defaultArgs = new RTDConversionArgs();

            defaultArgs.TMin = this.TMin;
            defaultArgs.TMax = this.TMax;
            defaultArgs.TUnit = this.TUnit;
            defaultArgs.R0 = this.R0;
            defaultArgs.a = PT3910_A;
            defaultArgs.b = PT3910_B;
            defaultArgs.c = PT3910_C;

            return defaultArgs;
        }
    }
}
