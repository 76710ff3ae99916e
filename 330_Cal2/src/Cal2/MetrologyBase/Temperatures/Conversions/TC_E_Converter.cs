using System;
using Selbera.Domain;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// Thermocouple type E (Nickel-Chromium / Copper-Nickel), ITS-90 reference function.
    /// Temperature unit: Celsius, -270 ℃ to 1000 ℃. Electrical unit: millivolt.
    /// </summary>
    public class TC_E_Converter : TCConverterBase
    {
        /// <summary>
        /// Coefficients c0..c13 of the reference function for -270 ℃ to 0 ℃.
        /// </summary>
        private static readonly double[] T1 = new double[]
        {
            0, 0.058665508708, 4.5410977124e-05, -7.7998048686e-07, -2.5800160843e-08, -5.9452583057e-10, -9.3214058667e-12, -1.0287605534e-13, -8.0370123621e-16, -4.3979497391e-18, -1.6414776355e-20, -3.9673619516e-23, -5.5827328721e-26, -3.4657842013e-29
        };

        /// <summary>
        /// Coefficients c0..c10 of the reference function for 0 ℃ to 1000 ℃.
        /// </summary>
        private static readonly double[] T2 = new double[]
        {
            0, 0.05866550871, 4.5032275582e-05, 2.8908407212e-08, -3.3056896652e-10, 6.502440327e-13, -1.9197495504e-16, -1.2536600497e-18, 2.1489217569e-21, -1.4388041782e-24, 3.5960899481e-28
        };

        public override TemperatureRange Range
        {
            get { return new TemperatureRange(-270, 1000, Selbera.Domain.Thermology.TemperatureUnit.C); }
        }

        public TC_E_Converter() : base(CPrecisionLimit) { }

        public TC_E_Converter(double precisionLimit) : base(precisionLimit) { }

        public TC_E_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit
            , double tMin, double tMax, Unit temperatureUnit, bool isConvertible, double precisionLimit = CPrecisionLimit)
            : base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, isConvertible, precisionLimit) { }

        /// <summary>
        /// Inverts the reference function by searching -270 ℃ to 1000 ℃.
        /// </summary>
        public override double EtoT(double e)
        {
            return EtoT(e, -270, 1000);
        }

        /// <summary>
        /// The EMF in mV at t ℃; ERROR_VALUE outside -270 ℃ to 1000 ℃.
        /// </summary>
        public override double TtoE(double t)
        {
            if (double.IsNaN(t) || t < -270 || t > 1000)
                return ERROR_VALUE;
            double e;
            if (t <= 0)
                e = Polynomial(T1, t);
            else
            {
                e = Polynomial(T2, t);
            }
            return e;
        }
    }
}
