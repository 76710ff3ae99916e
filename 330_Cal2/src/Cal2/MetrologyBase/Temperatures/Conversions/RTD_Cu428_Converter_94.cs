/*
 * Converts between resistance and temperature for a copper sensor using R = R0Value * (1 + A t + B
 * t (t - 100) + C t^2 (t - 100)). IsCustomArgs is always true here, so A, B and C come from the
 * user's arguments once they are set, and from the built-in constants otherwise. TtoE evaluates
 * the formula directly, while EtoT hands the inversion to a base class overload with -50 and 150
 * as bounds. GetSensorDefaultArgs gives out the built-in constants as a starting point for custom
 * arguments.
 */
using Selbera.Domain;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// Name: Cu428
    /// A: 0.00428
    /// B: -9.31E-08
    /// C: 1.23E-09
    /// </summary>
    public class RTD_Cu428_Converter_94 : RTDConverterBase
    {
        private const double CU428_A = 0.00428;
        private const double CU428_B = -9.31E-08;
        private const double CU428_C = 1.23E-09;

        /// <summary>
        /// This reads the a field of UserArgs once it is set, and the built-in constant until then.
        /// B and C follow the same rule.
        /// </summary>
        public double A
        {
            get
            {
                if (IsCustomArgs && UserArgs != null) {
                    return (UserArgs as RTDConversionArgs).a;
                }
                else {
                    return CU428_A;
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
                    return CU428_B;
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
                    return CU428_C;
                }
            }
        }

        /// <summary>
        /// Always true, so the coefficient properties use UserArgs whenever it is present.
        /// </summary>
        public override bool IsCustomArgs
        {
            get
            {
                return true;
            }
        }

        public RTD_Cu428_Converter_94() { }

        public RTD_Cu428_Converter_94(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit
            , double tMin, double tMax, Unit temperatureUnit, double r0, bool isConvertible, double precisionLimit = CPrecisionLimit)
            : base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, r0, isConvertible, precisionLimit) { }

        /// <summary>
        /// Passes -50 and 150 as bounds to the base class overload.
        /// </summary>
        public override double EtoT(double gEle)
        {
            return EtoT(gEle, -50, 150);
        }

        public override double TtoE(double gTMP)
        {
            // The formula below relies on this order: index 0 is R0Value, and indices 1 to 3 are
            // A, B and C.
            double[] argus = { R0Value, A, B, C };
            double resis = 0;

            double[] resistance = argus;
            {
                resistance = argus;
                // At t = 0 the result is R0Value. At t = 100 the B and C terms vanish, so R0Value
                // = 100 with the defaults gives 100 * 1.428 = 142.8.
                resis = resistance[0] * (1 + resistance[1] * gTMP + resistance[2] * gTMP * (gTMP - 100) + resistance[3] * System.Math.Pow(gTMP, 2) * (gTMP - 100));
            }

            if (resistance.GetUpperBound(0) < 0) {
                resis = ERROR_VALUE;
            }

            return resis;
        }


#region TSensorConverterBase Members

        /// <summary>
        /// Returns the built-in coefficients, not any held in UserArgs, together with the sensor's
        /// range, temperature unit and R0.
        /// </summary>
        public override TSensorConversionArgs GetSensorDefaultArgs()
        {
            RTDConversionArgs defaultArgs = new RTDConversionArgs();

            defaultArgs.TMin = this.TMin;
            defaultArgs.TMax = this.TMax;
            defaultArgs.TUnit = this.TUnit;
            defaultArgs.R0 = this.R0;
            defaultArgs.a = CU428_A;
            defaultArgs.b = CU428_B;
            defaultArgs.c = CU428_C;

            return defaultArgs;
        }

#endregion
    }
}
