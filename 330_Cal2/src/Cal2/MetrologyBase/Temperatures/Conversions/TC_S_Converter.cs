using System;
using Selbera.Domain;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// Thermocouple type S (Platinum-10% Rhodium / Platinum), ITS-90 reference function.
    /// Temperature unit: Celsius, -50 ℃ to 1768.1 ℃. Electrical unit: millivolt.
    /// </summary>
    public class TC_S_Converter : TCConverterBase
    {
        /// <summary>
        /// Coefficients c0..c8 of the reference function for -50 ℃ to 1064.18 ℃.
        /// </summary>
        private static readonly double[] T1 = new double[]
        {
            0, 0.00540313308631, 1.2593428974e-05, -2.32477968689e-08, 3.22028823036e-11, -3.31465196389e-14, 2.55744251786e-17, -1.25068871393e-20, 2.71443176145e-24
        };

        /// <summary>
        /// Coefficients c0..c4 of the reference function for 1064.18 ℃ to 1664.5 ℃.
        /// </summary>
        private static readonly double[] T2 = new double[]
        {
            1.32900444085, 0.00334509311344, 6.54805192818e-06, -1.64856259209e-09, 1.29989605174e-14
        };

        /// <summary>
        /// Coefficients c0..c4 of the reference function for 1664.5 ℃ to 1768.1 ℃.
        /// </summary>
        private static readonly double[] T3 = new double[]
        {
            146.628232636, -0.258430516752, 0.000163693574641, -3.30439046987e-08, -9.43223690612e-15
        };

        public override TemperatureRange Range
        {
            get { return new TemperatureRange(-50, 1768.1, Selbera.Domain.Thermology.TemperatureUnit.C); }
        }

        public TC_S_Converter() : base(CPrecisionLimit) { }

        public TC_S_Converter(double precisionLimit) : base(precisionLimit) { }

        public TC_S_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit
            , double tMin, double tMax, Unit temperatureUnit, bool isConvertible, double precisionLimit = CPrecisionLimit)
            : base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, isConvertible, precisionLimit) { }

        /// <summary>
        /// Inverts the reference function by searching -50 ℃ to 1768.1 ℃.
        /// </summary>
        public override double EtoT(double e)
        {
            return EtoT(e, -50, 1768.1);
        }

        /// <summary>
        /// The EMF in mV at t ℃; ERROR_VALUE outside -50 ℃ to 1768.1 ℃.
        /// </summary>
        public override double TtoE(double t)
        {
            if (double.IsNaN(t) || t < -50 || t > 1768.1)
                return ERROR_VALUE;
            double e;
            if (t <= 1064.18)
                e = Polynomial(T1, t);
            else if (t <= 1664.5)
                e = Polynomial(T2, t);
            else
            {
                e = Polynomial(T3, t);
            }
            return e;
        }
    }
}
