using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// 
    /// TC
    /// Temperature unit: Celsius (C).
    /// Tc ?[0, 2315] (C).
    /// Electrical unit: Microvolt (µV).
    /// E ?[0, 32236] (µV).
    /// 
    /// e = f(x)
    /// { 
    /// 0.013406032 * x + 
    /// 1.1924992E-05 * x^2 + 
    /// -7.9806354E-09 * x^3 + 
    /// -5.0787515E-12 * x^4 + 
    /// 1.3164197E-14 * x^5 + 
    /// -7.9197332E-18 * x^6 
    /// }
    /// { if Tc < 630.615 }
    /// 
    /// e = f(x)
    /// { 
    /// 0.40528823 + 
    /// 0.011509354999999999  * x + 
    /// 1.5696453E-05 * x^2 + 
    /// -1.3704412E-08 * x^3 + 
    /// 5.2290873E-12 * x^4 + 
    /// -9.2082758E-16 * x^5 + 
    /// 4.5245112E-20 * x^6 
    /// }
    /// { if Tc >= 630.615 }
    /// 
    /// x = f'(e) 
    /// { 
    /// 0 + 
    /// 74.1247326 * e + 
    /// -4.28082813 * e^2 + 
    /// 0.52113892 * e^3 + 
    /// -0.0457487201 * e^4 + 
    /// 0.00280578284 * e^5 + 
    /// -0.000113145137 * e^6 + 
    /// 0.00000285489684 * e^7 + 
    /// -0.0000000407643828 * e^8 + 
    /// 0.000000000251358071 * e^9 
    /// }
    /// { 0 < e < 32.20436 }
    /// </summary>

    public class TC_C_Converter : TCConverterBase
    {
        /// <summary>
        /// Row 0 is for t &lt;= 630.615 and row 1 above it, both with seven coefficients from x^0
        /// to x^6. Output is in mV.
        /// </summary>
        private static readonly double[,] CoeTtoE_C = new double[,]
        {
            { 0, 0.013406032000000002,    1.1924992000000002E-05, -7.9806354E-09,  -5.0787515E-12,  1.3164197E-14,  -7.9197332E-18 },
            { 0.405288230, 0.011509354999999999,   1.5696453E-05,  -1.3704411999999999E-08,   5.2290873E-12,  -9.208275799999999E-16,  4.5245112E-20 }
        };
        
        /// <summary>
        /// A single degree-9 fit from mV to C. There is no split to match the two-part forward fit.
        /// </summary>
        private static readonly double[,] CoeEtoT_C = new double[,] 
        {
            { 0,  74.1247326,     -4.28082813,     0.5211389200000001, -0.0457487201, 0.00280578284, -0.000113145137, 0.00000285489684, -4.0764382799999997E-08, 0.000000000251358071 }
        };

#region TCConverterBase Members

        public override TemperatureRange Range
        {
            get
            {
                return new TemperatureRange(0, 2315, TemperatureUnit.C);
            }
        }

        public TC_C_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit
            , double tMin, double tMax, Unit temperatureUnit, bool isConvertible, double precisionLimit = CPrecisionLimit) :
            base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, isConvertible, precisionLimit) { }

		// Tc = d0 + d1 E + d2 E2 + k d3 E3 + +k d4 E4 + + kd5 E5 + + d6 E6 + d7 E7 + d8 E8 + + k d9 E9 
        public override double EtoT(double e)
        {
            // Index 9 is the last column. Horner evaluation runs from e^9 down to e^0.
            int index = 9;
            double T = CoeEtoT_C[0, index];
            double x = e;

            for (int i = index; i >= 1; i--) {
                T = x * T + CoeEtoT_C[0, i - 1];
            }
            return T;
        }

        public override double TtoE(double gTMP)
        {
            int index;
            double E;

            // The inclusive break at 630.615 selects row 0 at exactly that temperature.
            if (gTMP <= 630.615) {
                index = 6;
                E = CoeTtoE_C[0, index];

                for (int i = index; i >= 1; i--) {
                    E = gTMP * E + CoeTtoE_C[0, i - 1];
                }
            }
            else {
                index = 6;
                E = CoeTtoE_C[1, index];

                for (int i = index; i >= 1; i--) {
                    E = gTMP * E + CoeTtoE_C[1, i - 1];
                }
            }

            return E;
        }
#endregion // TCConverterBase Members
    }
}
