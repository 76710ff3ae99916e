using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// Alloy: Tungsten/Rhenium 3% - Tungsten/Rhenium 25% 
    /// NIST C
    /// 
    /// TC
    /// Temperature unit: Celsius (C).
    /// Tc ?[0, 2315] (C).
    /// Electrical unit: Microvolt (?V).
    /// E ?[0, 37073] (?V).
    /// 
    /// e = f(x) 
    /// { 
    /// 0.009592192899999999 * x + 
    /// 2.0068370999999999E-05 * x^2 + 
    /// -1.3786120999999998E-08 * x^3 + 
    /// -1.162054200000000E-11 * x^4 + 
    /// 3.98753000000000E-14 * x^5 + 
    /// -4.2429756999999997E-17 * x^6 +  
    /// 1.6821225E-20 * x^7 
    /// }
    /// { if Tc < 783.206 }
    /// 
    ///  e = f(x) 
    /// { 
    ///  2.2097354 + 
    /// -0.0014500612 * x + 
    /// 4.2898234E-05 * x^2 + 
    /// -4.2816409E-08 * x^3 + 
    /// 2.4132609E-11 * x^4 +
    /// -8.1885541E-15 * x^5 + 
    /// 1.5873209E-18 * x^6 + 
    /// -1.4320974999999999E-22 * x^7 
    /// }
    /// { if 783.206 <= Tc < 2315 }
    /// 
    /// x = f'(e) 
    /// { 
    /// 0 + 
    /// 101.387193 * e + 
    /// -15.1768468 * e^2 + 
    /// 3.13787524 * e^3 + 
    /// -0.446716692 * e^4 + 
    /// 0.0427451436 * e^5 + 
    /// -0.002749759 * e^6 + 
    /// 0.000118845993 * e^7 + 
    /// -0.00000339703227 * e^8 + 
    /// 6.15028058E-08 * e^9 + 
    /// -6.38332695E-10 * e^10 + 
    /// 2.89238418E-12 * e^11 
    /// }
    /// { 0 < e < 37.06444 }
    /// </summary>
    public class TC_D_Converter : TCConverterBase
    {
        /// <summary>
        /// Row 0 is for t &lt;= 783 and row 1 is above that, both degree 7. Results are in mV even
        /// though the summary states µV.
        /// </summary>
        private static readonly double[,] CoeTtoE_D = new double[,] 
        {
            { 0, 
            0.009592192900000001, 
            2.0068371E-05, 
            -1.3786121E-08, 
            -1.1620542E-11,
            3.9875300000000003E-14,
            -4.2429756999999997E-17,
            1.6821225E-20 },

            {
            2.2097354,
            -0.0014500612, 
            4.2898234E-05,
            -4.2816409E-08,
            2.4132609000000002E-11,
            -8.1885541E-15,
            1.5873209E-18,
            -1.4320975E-22
            }
        };

        /// <summary>
        /// One degree-11 row covers the whole voltage range. There is no piecewise inverse to match
        /// the two-part forward fit.
        /// </summary>
        private static readonly double[,] CoeEtoT_D = new double[,] 
        {
            { 0, 
            101.387193, 
            -15.1768468, 
            3.13787524, 
            -0.446716692, 
            0.04274514360000001, 
            -0.002749759, 
            0.00011884599300000001, 
            -0.00000339703227, 
            6.15028058E-08, 
            -6.38332695E-10, 
            2.89238418E-12 
            }
        };

#region TCConverterBase Members

        public override TemperatureRange Range
        {
            get
            {
                // Range goes to 2320, which is wider than the 2315 in the summary.
                return new TemperatureRange(0, 2320, TemperatureUnit.C);
            }
        }

        public TC_D_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit
            , double tMin, double tMax, Unit temperatureUnit, bool isConvertible, double precisionLimit = CPrecisionLimit) :
            base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, isConvertible, precisionLimit) { }

		// Tc = d0 + d1 E + d2 E2 + k d3 E3 + +k d4 E4 + + kd5 E5 + + d6 E6 + d7 E7 + d8 E8 + + k d9 E9 
        public override double TtoE(double t)
        {
            int index;
            double E;

            // Splits at 783, not at the 783.206 in the summary, so inputs between 783 and 783.206
            // use the upper fit.
            if (t <= 783) {
                index = 7;

                E = CoeTtoE_D[0, index];

                for (int i = index; i >= 1; i--) {
                    E = t * E + CoeTtoE_D[0, i - 1];
                }
            }
            else {
                index = 7;
                E = CoeTtoE_D[1, index];

                for (int i = index; i >= 1; i--) {
                    E = t * E + CoeTtoE_D[1, i - 1];
                }
            }

            return E;
        }

        public override double EtoT(double mv)
        {
            // Uses twelve coefficients, e^0 to e^11. The index must equal the column count minus
            // one.
            int index = 11;
            double T = CoeEtoT_D[0, index];
            double x = mv;

            for (int i = index; i >= 1; i--) {
                T = x * T + CoeEtoT_D[0, i - 1];
            }

            return T;
        }
#endregion // TCConverterBase Members
    }
}
