using System;
using Selbera.Domain;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// Thermocouple type J (Iron / Copper-Nickel), ITS-90 reference function.
    /// Temperature unit: Celsius, -210 ℃ to 1200 ℃. Electrical unit: millivolt.
    /// </summary>
    public class TC_J_Converter : TCConverterBase
    {
        /// <summary>
        /// Coefficients c0..c8 of the reference function for -210 ℃ to 760 ℃.
        /// </summary>
        private static readonly double[] T1 = new double[]
        {
            0, 0.050381187815, 3.047583693e-05, -8.568106572e-08, 1.3228195295e-10, -1.7052958337e-13, 2.0948090697e-16, -1.2538395336e-19, 1.5631725697e-23
        };

        /// <summary>
        /// Coefficients c0..c5 of the reference function for 760 ℃ to 1200 ℃.
        /// </summary>
        private static readonly double[] T2 = new double[]
        {
            296.45625681, -1.4976127786, 0.0031787103924, -3.1847686701e-06, 1.5720819004e-09, -3.0691369056e-13
        };

        public override TemperatureRange Range
        {
            get { return new TemperatureRange(-210, 1200, Selbera.Domain.Thermology.TemperatureUnit.C); }
        }

        public TC_J_Converter() : base(CPrecisionLimit) { }

        public TC_J_Converter(double precisionLimit) : base(precisionLimit) { }

        public TC_J_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit
            , double tMin, double tMax, Unit temperatureUnit, bool isConvertible, double precisionLimit = CPrecisionLimit)
            : base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, isConvertible, precisionLimit) { }

        /// <summary>
        /// Inverts the reference function by searching -210 ℃ to 1200 ℃.
        /// </summary>
        public override double EtoT(double e)
        {
            return EtoT(e, -210, 1200);
        }

        /// <summary>
        /// The EMF in mV at t ℃; ERROR_VALUE outside -210 ℃ to 1200 ℃.
        /// </summary>
        public override double TtoE(double t)
        {
            if (double.IsNaN(t) || t < -210 || t > 1200)
                return ERROR_VALUE;
            double e;
            if (t <= 760)
                e = Polynomial(T1, t);
            else
            {
                e = Polynomial(T2, t);
            }
            return e;
        }
    }
}
