/*
 * Converts between Celsius temperature and thermocouple voltage using two polynomial rows in each
 * direction, split at 0. Both methods use Horner's scheme, and both apply the same rule: the first
 * row serves values at and below 0, the second serves values above 0. TtoE's coefficients produce
 * microvolts, so the sum is divided by 1000 to return millivolts. EtoT takes millivolts directly
 * and returns Celsius.
 */
using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// Alloy: Copper - Copper/Nickel
    /// ANSI: T 
    /// NIST:  
    /// Mathematica: T 
    /// IEC: ANSI Type T. 
    /// DIN:  
    /// JIC: T

    /// TC

    /// Temperature unit: Celsius (C). 
    /// Tc ?[-200, 600] (C). 
    /// Electrical unit: Millivolt (mV). 
    /// E ?[-6.18, 20.871] (mV).
    /// </summary>

    public class TC_U_Converter : TCConverterBase
    {
        /// <summary>
        /// Row 0 covers t &lt;= 0 and row 1 covers t &gt; 0. Each row holds coefficients of t^0 to
        /// t^7 and yields microvolts.
        /// </summary>
        private static readonly double[,] CoeTtoE_U = new double[,] 
        {
            { 0,   39.01425961,     0.040617893,    -0.0000767300,        2.81054E-07,     -2.0133999999999997E-10,   -2.7360000000000003E-11,   -8.661899999999999E-14 },
            { 0,   39.05050554,     0.04491193,     -0.00022570,          0.00000167431,   -0.00000000531270,   7.44299E-12,   -3.8464E-15 }
        };

        /// <summary>
        /// Row 0 covers mV &lt;= 0 and row 1 covers mV &gt; 0. Each row holds coefficients of e^0
        /// to e^6 and yields Celsius.
        /// </summary>
        private static readonly double[,] CoeEtoT_U = new double[,] 
        {
            { 0,  2.5576443E+01, -6.3435822E-01, 0.10924012000000001, -1.9119260E-02, -5.65604E-03, -8.0136180E-04 },
            { 0,  2.5193282E+01, -3.6079726E-01, -1.135305E-02, 0.0013863039999999999, -4.1675E-05, 4.16403E-07 }
        };
#region TCConverterBase Members

        /// <summary>
        /// The range is fixed at -200 to 600 in Celsius, independent of the constructor's tMin and
        /// tMax.
        /// </summary>
        public override TemperatureRange Range
        {
            get
            {
                return new TemperatureRange(-200, 600, TemperatureUnit.C);
            }
        }

        public TC_U_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit
            , double tMin, double tMax, Unit temperatureUnit, bool isConvertible, double precisionLimit = CPrecisionLimit) :
            base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, isConvertible, precisionLimit) { }

		// Tc = d0 + d1 E + d2 E2 + k d3 E3 + +k d4 E4 + + kd5 E5 + + d6 E6 + d7 E7 + d8 E8 + + k d9 E9 
        public override double TtoE(double t)
        {
            // Horner evaluation starts at index 7, the highest power. Row 0 is always evaluated
            // first and is then replaced for positive t.
            int index = 7;

            double E = CoeTtoE_U[0, index];

            for (int i = index; i >= 1; i--) {
                E = t * E + CoeTtoE_U[0, i - 1];
            }

            // Example with t = 10 on row 1: 390.505 + 4.491 - 0.226 + 0.017 ≈ 394.79 µV, returned
            // as about 0.395 mV.
            if (t > 0) {
                index = 7;
                E = CoeTtoE_U[1, index];

                for (int i = index; i >= 1; i--) {
                    E = t * E + CoeTtoE_U[1, i - 1];
                }
            }

            // The division converts the microvolt sum to millivolts, the unit that EtoT expects as
            // input.
            return E / 1000.0;
        }

        public override double EtoT(double mv)
        {
            int index = 6;
            double x = mv;
            double T = CoeEtoT_U[0, index];

            for (int i = index; i >= 1; i--) {
                T = x * T + CoeEtoT_U[0, i - 1];
            }

            // As in TtoE, 0 itself stays on row 0. Both rows give 0 there, because their constant
            // terms are 0.
            if (x > 0.0) {
                index = 6;

                T = CoeEtoT_U[1, index];
                for (int i = index; i >= 1; i--) {
                    T = x * T + CoeEtoT_U[1, i - 1];
                }
            }

            return T;
        }

#endregion // TCConverterBase Members
    }
}
