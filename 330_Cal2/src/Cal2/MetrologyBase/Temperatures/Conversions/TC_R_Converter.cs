using System;
using Selbera.Domain;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// Thermocouple type R (Platinum-13% Rhodium / Platinum), ITS-90 reference function.
    /// Temperature unit: Celsius, -50 ℃ to 1768.1 ℃. Electrical unit: millivolt.
    /// </summary>
    public class TC_R_Converter : TCConverterBase
    {
        /// <summary>
        /// Coefficients c0..c9 of the reference function for -50 ℃ to 1064.18 ℃.
        /// </summary>
        private static readonly double[] T1 = new double[]
        {
            0, 0.00528961729765, 1.39166589782e-05, -2.38855693017e-08, 3.56916001063e-11, -4.62347666298e-14, 5.00777441034e-17, -3.73105886191e-20, 1.57716482367e-23, -2.81038625251e-27
        };

        /// <summary>
        /// Coefficients c0..c5 of the reference function for 1064.18 ℃ to 1664.5 ℃.
        /// </summary>
        private static readonly double[] T2 = new double[]
        {
            2.95157925316, -0.00252061251332, 1.59564501865e-05, -7.64085947576e-09, 2.05305291024e-12, -2.93359668173e-16
        };

        /// <summary>
        /// Coefficients c0..c4 of the reference function for 1664.5 ℃ to 1768.1 ℃.
        /// </summary>
        private static readonly double[] T3 = new double[]
        {
            152.232118209, -0.268819888545, 0.000171280280471, -3.45895706453e-08, -9.34633971046e-15
        };

        public override TemperatureRange Range
        {
            get { return new TemperatureRange(-50, 1768.1, Selbera.Domain.Thermology.TemperatureUnit.C); }
        }

        public TC_R_Converter() : base(CPrecisionLimit) { }

        public TC_R_Converter(double precisionLimit) : base(precisionLimit) { }

        public TC_R_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit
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
