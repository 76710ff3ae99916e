using System;
using Selbera.Domain;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// Thermocouple type N (Nickel-Chromium-Silicon / Nickel-Silicon), ITS-90 reference function.
    /// Temperature unit: Celsius, -270 ℃ to 1300 ℃. Electrical unit: millivolt.
    /// </summary>
    public class TC_N_Converter : TCConverterBase
    {
        /// <summary>
        /// Coefficients c0..c8 of the reference function for -270 ℃ to 0 ℃.
        /// </summary>
        private static readonly double[] T1 = new double[]
        {
            0, 0.026159105962, 1.0957484228e-05, -9.3841111554e-08, -4.6412039759e-11, -2.6303357716e-12, -2.2653438003e-14, -7.6089300791e-17, -9.3419667835e-20
        };

        /// <summary>
        /// Coefficients c0..c10 of the reference function for 0 ℃ to 1300 ℃.
        /// </summary>
        private static readonly double[] T2 = new double[]
        {
            0, 0.025929394601, 1.571014188e-05, 4.3825627237e-08, -2.5261169794e-10, 6.4311819339e-13, -1.0063471519e-15, 9.9745338992e-19, -6.0863245607e-22, 2.0849229339e-25, -3.0682196151e-29
        };

        public override TemperatureRange Range
        {
            get { return new TemperatureRange(-270, 1300, Selbera.Domain.Thermology.TemperatureUnit.C); }
        }

        public TC_N_Converter() : base(CPrecisionLimit) { }

        public TC_N_Converter(double precisionLimit) : base(precisionLimit) { }

        public TC_N_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit
            , double tMin, double tMax, Unit temperatureUnit, bool isConvertible, double precisionLimit = CPrecisionLimit)
            : base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, isConvertible, precisionLimit) { }

        /// <summary>
        /// Inverts the reference function by searching -270 ℃ to 1300 ℃.
        /// </summary>
        public override double EtoT(double e)
        {
            return EtoT(e, -270, 1300);
        }

        /// <summary>
        /// The EMF in mV at t ℃; ERROR_VALUE outside -270 ℃ to 1300 ℃.
        /// </summary>
        public override double TtoE(double t)
        {
            if (double.IsNaN(t) || t < -270 || t > 1300)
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
