using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// Alloy: Iron-Constantan 
    /// ANSI: J 
    /// NIST:  
    /// Mathematica: J 
    /// IEC: ANSI Type J. 
    /// DIN: L (obsolete).
    /// JIC: J
    /// 
    /// TC
    /// Temperature unit: Celsius (C).
    /// Tc ?[-200, 900] (C)  
    /// Electrical unit: Millivolt (mV). 
    /// E ?[-8.095, 69.55] (mV).   
    /// </summary>

    public class TC_L_Converter : TCConverterBase
    {
        /// <summary>
        /// Row 0 is the fit for t &lt;= 0 and row 1 is for t &gt; 0. The values are in microvolts,
        /// which is why TtoE divides by 1000.
        /// </summary>
        private static readonly double[,] CoeTtoE_L = new double[,] 
        {
            { 0,  51.71695298, 2.7996778E-02, -0.00011062000000000001, 2.79121E-07, -2.02130E-10, 1.27534E-11, 9.03060E-14 },
            { 0,  51.15498827, 4.0273933E-02, -1.82160E-04,  4.75668E-07,  -7.12490E-10, 5.74996E-13, -1.87490E-16 }
        };

        /// <summary>
        /// Row 0 is for mV &lt;= 0 and row 1 is for mV &gt; 0. Each row has seven coefficients,
        /// from e^0 to e^6.
        /// </summary>
        private static readonly double[,] CoeEtoT_L = new double[,] 
        {
            { 0,  1.9411006E+01, -2.7947245E-01,  -1.439426E-02, 7.32357E-03, 4.176506E-03, 0.00029726300000000003 },
            { 0,  1.9215707E+01, -1.4775967E-01,  7.351109E-03, -1.7138E-04, 1.5196200E-06, -3.7519999999999995E-09 }
        };

#region TCConverterBase Members

        public override TemperatureRange Range
        {
            get
            {
                return new TemperatureRange(-200, 900, TemperatureUnit.C);
            }
        }

        public TC_L_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit
            , double tMin, double tMax, Unit temperatureUnit, bool isConvertible, double precisionLimit = CPrecisionLimit) :
            base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, isConvertible, precisionLimit) { }

		// Tc = d0 + d1 E + d2 E2 + k d3 E3 + +k d4 E4 + + kd5 E5 + + d6 E6 + d7 E7 + d8 E8 + + k d9 E9 
        public override double TtoE(double t)
        {
            // Row 0 is always evaluated first. It is then overwritten when t > 0, so only the
            // matching row affects the result.
            int index = 7;
            // coefficients multiplied by 1000
            double E = CoeTtoE_L[0, index];
            for (int i = index; i >= 1; i--) {
                E = t * E + CoeTtoE_L[0, i - 1];
            }

            if (t > 0.0) {
                index = 7;
                E = CoeTtoE_L[1, index];
                for (int i = index; i >= 1; i--) {
                    E = t * E + CoeTtoE_L[1, i - 1];
                }
            }

            // Converts microvolts to millivolts. For example, 51.7 µV/C near 1 C gives about
            // 0.0517 mV.
            return E / 1000.0;
        }

        /// <summary>
        /// Result is in C. At exactly 0 mV the negative-branch row gives 0, which agrees with the
        /// positive row's zero constant.
        /// </summary>
        public override double EtoT(double mv)
        {
            int index = 6;
            double x = mv;
            double T = CoeEtoT_L[0, index];

            for (int i = index; i >= 1; i--) {
                T = x * T + CoeEtoT_L[0, i - 1];
            }

            // The positive branch replaces the negative result entirely, so the order of the two
            // evaluations matters only for the cost.
            if (x > 0.0) {
                index = 6;

                T = CoeEtoT_L[1, index];
                for (int i = index; i >= 1; i--) {
                    T = x * T + CoeEtoT_L[1, i - 1];
                }
            }

            return T;
        }

#endregion // TCConverterBase Members
    }
}
