using System;
using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// The control settings of a temperature controller.
    /// </summary>
    [Serializable]
    public class ControllingTemperatureSettings
    {
        /// <summary>
        /// The temperature unit the settings are in.
        /// </summary>
        public Unit Unit { get; set; }

        /// <summary>
        /// The band the temperature must stay in to count as stable.
        /// </summary>
        public Temperature Stability { get; set; } = Temperature.Empty;

        /// <summary>
        /// How long, in seconds, the temperature must stay in the band.
        /// </summary>
        public int StabilityDurationTime { get; set; }

        /// <summary>
        /// The allowed deviation from the set point.
        /// </summary>
        public Temperature ControlDeviation { get; set; } = Temperature.Empty;

        /// <summary>
        /// Whether the slew rate is a temperature rate or a percentage.
        /// </summary>
        public SlewrateValueType SlewrateType { get; set; }

        /// <summary>
        /// The slew rate as a temperature change per minute.
        /// </summary>
        public Temperature Slewrate { get; set; } = Temperature.Empty;

        /// <summary>
        /// The slew rate as a percentage of the output.
        /// </summary>
        public double PercentOfSlewrate { get; set; }

        /// <summary>
        /// True when the set point is limited to <see cref="SetPointRange"/>.
        /// </summary>
        public bool EnabledSetPointLimit { get; set; }

        /// <summary>
        /// The range the set point may take.
        /// </summary>
        public TemperatureRange SetPointRange { get; set; }

        /// <summary>
        /// Which sensor the controller controls on.
        /// </summary>
        public ControllingTemperatureMethod ControlMethod { get; set; }

        /// <summary>
        /// The state of the air valve.
        /// </summary>
        public OpenCloseState AirValueState { get; set; }
    }
}
