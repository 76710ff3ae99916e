using System;
using Selbera.Domain;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// Thermocouple type K (Nickel-Chromium / Nickel-Aluminium), ITS-90 reference function.
    /// Temperature unit: Celsius, -270 ℃ to 1372 ℃. Electrical unit: millivolt.
    /// </summary>
    public class TC_K_Converter : TCConverterBase
    {
        /// <summary>
        /// Coefficients c0..c10 of the reference function for -270 ℃ to 0 ℃.
        /// </summary>
        private static readonly double[] T1 = new double[]
        {
            0, 0.039450128025, 2.3622373598e-05, -3.2858906784e-07, -4.9904828777e-09, -6.7509059173e-11, -5.7410327428e-13, -3.1088872894e-15, -1.0451609365e-17, -1.9889266878e-20, -1.6322697486e-23
        };

        /// <summary>
        /// Coefficients c0..c9 of the reference function for 0 ℃ to 1372 ℃.
        /// </summary>
        private static readonly double[] T2 = new double[]
        {
            -0.017600413686, 0.038921204975, 1.8558770032e-05, -9.9457592874e-08, 3.1840945719e-10, -5.6072844889e-13, 5.6075059059e-16, -3.2020720003e-19, 9.7151147152e-23, -1.2104721275e-26
        };

        public override TemperatureRange Range
        {
            get { return new TemperatureRange(-270, 1372, Selbera.Domain.Thermology.TemperatureUnit.C); }
        }

        public TC_K_Converter() : base(CPrecisionLimit) { }

        public TC_K_Converter(double precisionLimit) : base(precisionLimit) { }

        public TC_K_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit
            , double tMin, double tMax, Unit temperatureUnit, bool isConvertible, double precisionLimit = CPrecisionLimit)
            : base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, isConvertible, precisionLimit) { }

        /// <summary>
        /// Inverts the reference function by searching -270 ℃ to 1372 ℃.
        /// </summary>
        public override double EtoT(double e)
        {
            return EtoT(e, -270, 1372);
        }

        /// <summary>
        /// The EMF in mV at t ℃; ERROR_VALUE outside -270 ℃ to 1372 ℃.
        /// </summary>
        public override double TtoE(double t)
        {
            if (double.IsNaN(t) || t < -270 || t > 1372)
                return ERROR_VALUE;
            double e;
            if (t <= 0)
                e = Polynomial(T1, t);
            else
            {
                e = Polynomial(T2, t);
                // Above 0 ℃ the type K function adds a0 * exp(a1 * (t - a2)²).
                e += 0.1185976 * Math.Exp(-1.183432E-04 * (t - 126.9686) * (t - 126.9686));
            }
            return e;
        }
    }
}
