using System;
using Selbera.Domain;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// Base of the thermocouple converters: the electrical signal is the thermo-EMF in mV, the
    /// temperature is in ℃ (cold junction at 0 ℃).
    /// </summary>
    public abstract class TCConverterBase : TSensorConverterBase
    {
        /// <summary>
        /// Default tolerance, in mV, of the search that turns an EMF into a temperature.
        /// </summary>
        protected const double CPrecisionLimit = DEFAULT_PRECISION_LIMIT;

        public TCConverterBase()
        {
        }

        public TCConverterBase(double precisionLimit)
            : base(precisionLimit)
        {
        }

        public TCConverterBase(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit,
            double tMin, double tMax, Unit temperatureUnit, bool isConvertible, double precisionLimit = CPrecisionLimit)
            : base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, isConvertible, precisionLimit)
        {
        }

        /// <summary>
        /// The temperatures the reference function of the thermocouple type covers.
        /// </summary>
        public abstract TemperatureRange Range { get; }

        /// <summary>
        /// The temperature, in the target unit, of a thermocouple whose cold junction is at
        /// <paramref name="cjc"/> (given in the target unit): the EMF of the cold junction is added
        /// to the measured one before the conversion.
        /// </summary>
        public Temperature EtoT(double e, double cjc, Unit targetUnit)
        {
            Temperature cjcT = new Temperature(cjc, targetUnit).ToUnit(Selbera.Domain.Thermology.TemperatureUnit.C);
            if (cjcT == null || cjcT.IsEmpty())
                return Temperature.Empty;
            double cjcE = TtoE(cjcT.Value);
            if (cjcE == ERROR_VALUE)
                return Temperature.Empty;
            return EtoT(e + cjcE, targetUnit);
        }

        /// <summary>
        /// Sum of c[i] * t^i.
        /// </summary>
        protected static double Polynomial(double[] c, double t)
        {
            double result = 0;
            for (int i = c.Length - 1; i >= 0; i--)
                result = result * t + c[i];
            return result;
        }
    }
}
