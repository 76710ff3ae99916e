using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// Alloy: Tungsten 5% - Tungsten 26%NIST D Mathematica: C
    /// 
    /// TC
    /// Temperature unit: Celsius (C).
    /// Tc ?[0, 2315] (?C).
    /// Electrical unit: Microvolt (?V).
    /// E ?[0, 37037] (?V).
    /// 
    /// e = f(x) = 
    /// 0.00071564735 + 
    /// 0.011951905 * x + 
    /// 1.6672625E-05 * x^2 + 
    /// -2.8287807E-08 * x^3 + 
    /// 2.8397839E-11 * x^4 + 
    /// -1.8505007E-14 * x^5 + 
    /// 7.3632123E-18 * x^6 + 
    /// -1.6148878E-21 * x^7 + 
    /// 1.4901679E-25 * x^8
    ///
    ///x = f'(e) = 
    /// 0.9643027 + 
    /// 79.495086 * e + 
    /// -4.999031 * e^2 + 
    /// 0.6341776 * e^3 + 
    /// -0.047440967 * e^4 + 
    /// 0.0021811337 * e^5 + 
    /// -0.000058324228 * e^6 + 
    /// 0.00000082433725 * e^7 + 
    /// -0.0000000045928480 * e^8 
    /// </summary>
    public class TC_A_Converter : TCConverterBase
    {
        /// <summary>
        /// Nine coefficients, x^0 to x^8, for a single fit over the whole range. These arrays are
        /// static and not readonly, so any reassignment changes every instance.
        /// </summary>
        private static double[] T2EArgs = new double[] 
        {
            0.00071564735,
            0.011951905,
            1.66726250E-05,
            -2.8287807E-08,
            2.8397839E-11,
            -1.8505007E-14,
            7.3632123E-18,
            -1.6148878E-21,
            1.4901679E-25
        };

        /// <summary>
        /// A single degree-8 inverse. Its nonzero constant means 0 mV maps to about 0.96 C, not 0.
        /// </summary>
        private static double[] E2TArgs = new double[] 
        {
            0.9643027,
            79.495086,
            -4.999031,
            0.6341776,
            -0.047440967,
            0.0021811337,
            -0.000058324228,
            0.00000082433725,
            -0.0000000045928480
        };

#region TCConverterBase Members

        public override TemperatureRange Range
        {
            get
            {
                // Range extends to 2500, beyond the 2315 in the summary, so the fits are used past
                // their stated limit.
                return new TemperatureRange(0, 2500, TemperatureUnit.C);
            }
        }

        public TC_A_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit
            , double tMin, double tMax, Unit temperatureUnit, bool isConvertible, double precisionLimit = CPrecisionLimit) 
            : base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, isConvertible, precisionLimit) { }

		// x = d0 + d1e + d2e2 + kd3e3 + d4e4 + kd5e5 + + d6e6 + kd7e7 + d8e8 + + kd9e9 
        public override double EtoT(double e)
        {
            // Horner evaluation starts from E2TArgs[8]. The index must track the array length.
            double T = E2TArgs[8];
            double x = e;

            for (int i = 8; i >= 1; i--) {
                T = x * T + E2TArgs[i-1];
            }

            return T;
        }

        public override double TtoE(double gTMP)
        {
            double E = T2EArgs[8];
            for (int i = 8; i >= 1; i--) {
                E = (gTMP * E) + T2EArgs[i-1];
            }

            return E;
        }
#endregion // TCConverterBase Members
    }
}
