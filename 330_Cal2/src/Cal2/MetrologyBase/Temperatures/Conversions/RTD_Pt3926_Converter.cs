/*
 * Converts between resistance and temperature for a platinum sensor by sending R0Value and its
 * coefficients A, B and C to the base helpers Pt_TtoR and Pt_RtoT. IsCustomArgs is always true, so
 * each coefficient comes from UserArgs once it is set and from the built-in constants otherwise.
 * GetSensorDefaultArgs produces the built-in set with the sensor's range, unit and R0, which
 * callers can edit into custom arguments.
 */
using Selbera.Domain;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// Name: Pt 0.003926
    /// A: 0.0039848
    /// B: -5.87E-07
    /// C: -4.0E-12
    /// </summary>
    public class RTD_Pt3926_Converter : PtRTDConverterBase
    {
        private const double PT3926_A = 0.0039848;
        private const double PT3926_B = -5.87E-07;
        private const double PT3926_C = -4E-12;



        /// <summary>
        /// Returns the a field of UserArgs when it is present, otherwise the built-in constant. B
        /// and C follow suit.
        /// </summary>
        public double A
        {
            get
            {
                if (IsCustomArgs && UserArgs != null) {
                    return (UserArgs as RTDConversionArgs).a;
                }
                else {
                    return PT3926_A;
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
                    return PT3926_B;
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
                    return PT3926_C;
                }
            }
        }

        /// <summary>
        /// Always true, so the coefficient getters consult UserArgs whenever it is not null.
        /// </summary>
        public override bool IsCustomArgs
        {
            get
            {
                return true;
            }
        }

        public RTD_Pt3926_Converter() { }

        public RTD_Pt3926_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit
            , double tMin, double tMax, Unit temperatureUnit, double r0, bool isConvertible, double precisionLimit = CPrecisionLimit)
            : base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, r0, isConvertible, precisionLimit) { }

        /// <summary>
        /// TtoE and EtoT must keep passing identical arguments to stay inverses of each other.
        /// </summary>
        public override double TtoE(double t)
        {
            return Pt_TtoR(t, R0Value, A, B, C);
        }

        /// <summary>
        /// The inverse passes R0Value, like TtoE.
        /// </summary>
        public override double EtoT(double r)
        {
            return Pt_RtoT(r, R0Value, A, B, C);
        }

        #region TSensorConverterBase Members

        /// <summary>
        /// Fills in the built-in constants rather than the current A, B and C, so user coefficients
        /// do not appear here.
        /// </summary>
        public override TSensorConversionArgs GetSensorDefaultArgs()
        {
            RTDConversionArgs defaultArgs = new RTDConversionArgs();

            defaultArgs.TMin = this.TMin;
            defaultArgs.TMax = this.TMax;
            defaultArgs.TUnit = this.TUnit;
            defaultArgs.R0 = this.R0;
            defaultArgs.a = PT3926_A;
            defaultArgs.b = PT3926_B;
            defaultArgs.c = PT3926_C;

            return defaultArgs;
        }
        #endregion
    }
}
