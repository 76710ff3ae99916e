using System;
using Selbera.Domain;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// Thermocouple type B (Platinum-30% Rhodium / Platinum-6% Rhodium), ITS-90 reference function.
    /// Temperature unit: Celsius, 0 ℃ to 1820 ℃. Electrical unit: millivolt.
    /// </summary>
    public class TC_B_Converter : TCConverterBase
    {
        /// <summary>
        /// Coefficients c0..c6 of the reference function for 0 ℃ to 630.615 ℃.
        /// </summary>
        private static readonly double[] T1 = new double[]
        {
            0, -0.00024650818346, 5.9040421171e-06, -1.3257931636e-09, 1.5668291901e-12, -1.694452924e-15, 6.2990347094e-19
        };

        /// <summary>
        /// Coefficients c0..c8 of the reference function for 630.615 ℃ to 1820 ℃.
        /// </summary>
        private static readonly double[] T2 = new double[]
        {
            -3.8938168621, 0.02857174747, -8.4885104785e-05, 1.5785280164e-07, -1.6835344864e-10, 1.1109794013e-13, -4.4515431033e-17, 9.8975640821e-21, -9.3791330289e-25
        };

        public override TemperatureRange Range
        {
            get { return new TemperatureRange(0, 1820, Selbera.Domain.Thermology.TemperatureUnit.C); }
        }

        public TC_B_Converter() : base(CPrecisionLimit) { }

        public TC_B_Converter(double precisionLimit) : base(precisionLimit) { }

        public TC_B_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit
            , double tMin, double tMax, Unit temperatureUnit, bool isConvertible, double precisionLimit = CPrecisionLimit)
            : base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, isConvertible, precisionLimit) { }

        /// <summary>
        /// Inverts the reference function by searching 0 ℃ to 1820 ℃.
        /// </summary>
        public override double EtoT(double e)
        {
            return EtoT(e, 0, 1820);
        }

        /// <summary>
        /// The EMF in mV at t ℃; ERROR_VALUE outside 0 ℃ to 1820 ℃.
        /// </summary>
        public override double TtoE(double t)
        {
            if (double.IsNaN(t) || t < 0 || t > 1820)
                return ERROR_VALUE;
            double e;
            if (t <= 630.615)
                e = Polynomial(T1, t);
            else
            {
                e = Polynomial(T2, t);
            }
            return e;
        }
    }
}
