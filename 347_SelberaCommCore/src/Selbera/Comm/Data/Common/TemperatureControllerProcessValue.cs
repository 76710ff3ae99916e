using System;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// One reading of a temperature controller: the measured temperature and what the controller
    /// is doing.
    /// </summary>
    [Serializable]
    public class TemperatureControllerProcessValue
    {
        /// <summary>
        /// The measured temperature.
        /// </summary>
        public Temperature MeasureTemperature { get; set; } = Temperature.Empty;

        /// <summary>
        /// The difference to the set point.
        /// </summary>
        public Temperature DiffTemperature { get; set; } = Temperature.Empty;

        /// <summary>
        /// What the controller is doing.
        /// </summary>
        public ControllingTemperatureState ControlState { get; set; }

        /// <summary>
        /// True when the temperature is stable.
        /// </summary>
        public bool IsStable { get; set; }

        /// <summary>
        /// True when the set point has been reached.
        /// </summary>
        public bool IsArrivedSetPoint { get; set; }

        /// <summary>
        /// The heating output in percent.
        /// </summary>
        public double HeatingPower { get; set; } = double.NaN;

        /// <summary>
        /// The fan output in percent.
        /// </summary>
        public double FanPower { get; set; } = double.NaN;

        /// <summary>
        /// Whether the compressor runs; null when the controller has none or does not say.
        /// </summary>
        public bool? IsCompressor { get; set; }

        /// <summary>
        /// The stirrer speed.
        /// </summary>
        public int StirSpeed { get; set; }
    }
}
