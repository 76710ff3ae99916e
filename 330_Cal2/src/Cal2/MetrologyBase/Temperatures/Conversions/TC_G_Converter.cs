using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// Alloy: Tungsten - Tungsten/Rhenium 26% 
    /// NIST: C 
    /// Mathematica: G 

    /// TC
    /// Temperature unit: Celsius (C). 
    /// Tc ?[0, 2315] (?C).
    /// Electrical unit: Millivolt (mV). 
    /// E ?[0, 37.073] (mV).
    /// 
    /// e = f(x) = 
    /// { 
    /// 0.0012792201 * x + 
    /// 2.1634754E-05 * x^2 +
    /// -1.1393234000000001E-08 * x^3 + 
    /// 4.385002200000001E-12 * x^4 + 
    /// -1.7089202E-15 * x^5
    /// }
    /// { x:[0,630.615] }

    /// e = f(x)
    /// { 
    /// -1.1064412 + 
    /// 0.0094962455 * x + 
    /// -3.6467516E-06 * x^2 + 
    /// 3.114133E-08 * x^3 + 
    /// -3.8615222E-11 * x^4 + 
    /// 2.44550119999999994E-14 * x^5 + 
    /// -8.9888053E-18 * x^6 + 
    /// 1.8120237E-21 * x^7 +
    /// -1.5534590999999999E-25 * x^8 
    /// }
    /// { x:[630.615, 2315]}

    /// x = f'(e)
    /// { 
    /// 0 + 
    /// 670.59606016 * e + 
    /// -3280.8978819 * e^2 + 
    /// 14465.84572 * e^3 + 
    /// -41473.269426 * e^4 + 
    /// 77214.383649 * e^5 + 
    /// -95063.968167 * e^6 + 
    /// 77949.793009 * e^7 + 
    /// -42065.825209 * e^8 + 
    /// 14337.670237 * e^9 + 
    /// -2796.132683 * e^10 + 
    /// 237.68901683 * e^11
    /// }
    /// { 0 < e < 2.055 }
    /// 

    /// x = f'(e)
    ///{ 
    /// 86.64425199 + 
    /// 129.0908123 * e + 
    /// -15.86839697 * e^2 + 
    /// 2.131216354 * e^3 + 
    /// -0.1986846344 * e^4 + 
    /// 0.01261591085 * e^5 + 
    /// -0.0005394483372 * e^6 + 
    /// 1.5239315819999999E-05 * e^7 + 
    /// -2.7190455710000001E-07 * e^8 + 
    /// 2.769535582E-09 * e^9 + 
    /// -1.2240600770000002E-11 * e^10  
    /// }
    /// { 2.055 < e < 38.533863 }
    /// </summary>
    public class TC_G_Converter : TCConverterBase
    {
        /// <summary>
        /// Row 0 covers t &lt;= 630.615. Its trailing zeros only pad the row to the width of row 1,
        /// and TtoE never reads past index 5 there. Row 1 covers higher t up to degree 8.
        /// </summary>
        private static readonly double[,] CoeTtoE_G = new double[,] 
        {
            { 0, 0.0012792201, 2.1634754E-05, -1.1393234000000002E-08, 4.3850022E-12, -1.7089202E-15, 0, 0, 0 },
            { -1.10644120, 9.4962455E-03, -3.6467516E-06, 3.1141330E-08, -3.8615222E-11, 2.44550120E-14, -8.9888053E-18, 1.81202370E-21, -1.5534590999999998E-25 }
        };
        
        /// <summary>
        /// Row 0 is degree 11 for mV &lt;= 2.055. Row 1 is degree 10 and its last zero pads the
        /// row, so EtoT starts row 1 at index 10.
        /// </summary>
        private static readonly double[,] CoeEtoT_G = new double[,] 
        {
            { 0, 670.59606016, -3280.8978819, 14465.84572, -41473.269426, 77214.383649, -95063.968167, 77949.793009, -42065.825209, 14337.670237, -2796.132683, 237.68901683 },
            { 86.64425199, 129.0908123, -15.86839697, 2.131216354, -0.1986846344, 0.01261591085, -0.0005394483372, 1.5239315819999998E-05, -2.7190455710000003E-07, 2.769535582E-09, -1.2240600770000002E-11, 0 }
        };  

#region TCConverterBase Members

        public override TemperatureRange Range
        {
            get
            {
                return new TemperatureRange(0, 2315, TemperatureUnit.C);
            }
        }

        public TC_G_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit
            , double tMin, double tMax, Unit temperatureUnit, bool isConvertible, double precisionLimit = CPrecisionLimit) :
            base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, isConvertible, precisionLimit) { }

		// Tc = d0 + d1 E + d2 E2 + k d3 E3 + +k d4 E4 + + kd5 E5 + + d6 E6 + d7 E7 + d8 E8 + + k d9 E9 
        public override double TtoE(double t)
        {
            int index;
            double E;

            // The break at 630.615 is inclusive on the low side. Both branches must agree closely
            // there, or the output jumps.
            if (t <= 630.615) {
                // Only coefficients 0..5 of row 0 are non-padding.
                index = 5;
            
                E = CoeTtoE_G[0, index];

                for (int i = index; i >= 1; i--) {
                    E = t * E + CoeTtoE_G[0, i - 1];
                }
            }
            else {
                index = 8;
                E = CoeTtoE_G[1, index];

                for (int i = index; i >= 1; i--) {
                    E = t * E + CoeTtoE_G[1, i - 1];
                }
            }

            // Returned in mV with no division. These coefficients are already in mV, unlike the L
            // and U tables.
            return E;
        }

        public override double EtoT(double mv)
        {
            int index;
            double x = mv;
            double T;

            // The split at 2.055 mV mirrors the 630.615 C break in TtoE. Moving one without the
            // other makes round trips disagree.
            if (x <= 2.055) {
                index = 11;
                T = CoeEtoT_G[0, index];

                for (int i = index; i >= 1; i--) {
                    T = x * T + CoeEtoT_G[0, i - 1];
                }
            }
            else {
                // Starts at 10 because column 11 of row 1 is padding.
                index = 10;
                T = CoeEtoT_G[1, index];
                for (int i = index; i >= 1; i--) {
                    T = x * T + CoeEtoT_G[1, i - 1];
                }
            }

            return T;
        }
#endregion // TCConverterBase Members
    }
}
