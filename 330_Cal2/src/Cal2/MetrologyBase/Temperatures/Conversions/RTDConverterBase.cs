using System;
using Selbera.Domain;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// Base of the resistance thermometer converters: the electrical signal is the resistance in
    /// Ω, scaled by the nominal resistance R0 at 0 ℃.
    /// </summary>
    public abstract class RTDConverterBase : TSensorConverterBase
    {
        /// <summary>
        /// Default tolerance, in Ω, of the search that turns a resistance into a temperature.
        /// </summary>
        protected const double CPrecisionLimit = DEFAULT_PRECISION_LIMIT;

        private double _R0;

        public RTDConverterBase()
        {
        }

        public RTDConverterBase(double r0, double precisionLimit)
            : base(precisionLimit)
        {
            _R0 = r0;
        }

        public RTDConverterBase(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit,
            double tMin, double tMax, Unit temperatureUnit, double r0, bool isConvertible, double precisionLimit = CPrecisionLimit)
            : base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, isConvertible, precisionLimit)
        {
            _R0 = r0;
        }

        /// <summary>
        /// Nominal resistance at 0 ℃ of the sensor type.
        /// </summary>
        public double R0
        {
            get { return _R0; }
            set { _R0 = value; }
        }

        /// <summary>
        /// The R0 the conversions use: the user's when the type takes user coefficients and they
        /// are set, else <see cref="R0"/>.
        /// </summary>
        public double R0Value
        {
            get
            {
                RTDConversionArgs args = UserArgs as RTDConversionArgs;
                if (IsCustomArgs && args != null)
                    return args.R0;
                return _R0;
            }
        }

        /// <summary>
        /// The temperatures the sensor type covers.
        /// </summary>
        public virtual TemperatureRange Range
        {
            get { return new TemperatureRange(TMin, TMax, TUnit); }
        }
    }
}
