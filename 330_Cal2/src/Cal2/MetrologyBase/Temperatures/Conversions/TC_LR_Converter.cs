using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// Alloy: Nickel/Chromium - Nickel/Aluminum 
    /// ANSI: K 
    /// NIST: E 
    /// Mathematica: K 
    /// IEC:  
    /// DIN:  
    /// JIC:  E 
    /// TC

    /// Temperature unit: Celsius (C). 
    /// Tc ?[-200, 800] (C).
    /// Electrical unit: Millivolt (mV). 
    /// E ?[-6.48, 61.02] (mV).
    /// </summary>
    /// 
    /// e = f(x) = 
    /// { 
    /// -4.162693E-06 + 
    /// 0.06331088 * x + 
    /// 6.0118088E-05 * x^2 + 
    /// -7.9469796E-08 * x^3 + 
    /// 9.3101891E-11 * x^4 + 
    /// -2.429963E-14 * x^5 + 
    /// -2.6547176E-16 * x^6 + 
    /// 4.4332477E-19 * x^7 + 
    /// -2.1172626E-22 * x^8 
    /// }
    /// { -200 < x < 800}
    /// 
    /// x = f'(e)
    /// { 
    /// 0.031116085 +
    /// 15.632542 * e + 
    /// -0.228131 * e^2 + 
    /// 0.016061658 * e^3 + 
    /// -0.0012036818 * e^4 + 
    /// 5.760223E-05 * e^5 + 
    /// -1.6144584E-06 * e^6 + 
    /// 2.5988757E-08 * e^7 + 
    /// -2.2286755E-10 * e^8 + 
    /// 7.8910747E-13 * e^9 
    /// }

    public class TC_LR_Converter : TCConverterBase
    {
        /// <summary>
        /// There is one row of nine coefficients, ordered from x^0 to x^8. TtoE indexes this table
        /// from 8 down.
        /// </summary>
        private static readonly double[,] CoeTtoE_LR = new double[,] 
        {
            {-4.162693E-06,  0.06331088,      6.0118088E-05,  -7.9469796E-08,  9.3101891E-11,  -2.429963E-14,  -2.6547176E-16,  4.4332477E-19,  -2.1172626E-22 }
        };

        /// <summary>
        /// There is one row of ten coefficients, ordered from e^0 to e^9, used as a single fit over
        /// the whole range.
        /// </summary>
        private static readonly double[,] CoeEtoT_LR = new double[,] 
        {
            {0.031116085,    15.632542,         -0.228131,        0.016061658,   -0.0012036818,    5.760223E-05,   -1.6144584E-06,   2.5988757E-08,  -2.2286755E-10,    7.8910747E-13 }
        };
#region TCConverterBase Members

        /// <summary>
        /// A new instance is returned on every get. The range -200..800 C matches the fit limits in
        /// the summary.
        /// </summary>
        public override TemperatureRange Range
        {
            get
            {
                return new TemperatureRange(-200, 800, TemperatureUnit.C);
            }
        }

        public TC_LR_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit
            , double tMin, double tMax, Unit temperatureUnit, bool isConvertible, double precisionLimit = CPrecisionLimit) :
            base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, isConvertible, precisionLimit) { }

		// Tc = d0 + d1 E + d2 E2 + k d3 E3 + +k d4 E4 + + kd5 E5 + + d6 E6 + d7 E7 + d8 E8 + + k d9 E9 
        public override double TtoE(double t)
        {
            // Horner evaluation starts from the highest coefficient. Index 8 must match the last
            // column, or the top terms are dropped or read out of bounds.
            int index = 8;
            double E = CoeTtoE_LR[0, index];

            // Each step multiplies by t and adds the next lower coefficient. For example, with
            // coefficients c0..c2 the result is (c2*t + c1)*t + c0.
            for (int i = (index); i >= 1; i--) {
                E = t * E + CoeTtoE_LR[0, i - 1];
            }

            return E;
        }

        public override double EtoT(double mv)
        {
            // There are ten coefficients, so the loop starts at 9. The result is in C and is not
            // range-checked.
            int index = 9;
            double x = mv;
            double T = CoeEtoT_LR[0, index];

            for (int i = index; i >= 1; i--) {
                T = x * T + CoeEtoT_LR[0, i - 1];
            }

            return T;
        }
#endregion // TCConverterBase Members
    }
}
