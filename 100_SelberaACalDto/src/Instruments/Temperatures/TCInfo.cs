/*
 * Holds the fields shared by the thermocouple records, namely the base-metal type and the
 * electrode diameter.
 */
using Selbera.ACal.Dto.Instruments.Temperatures.Data;

namespace Selbera.ACal.Dto.Instruments.Temperatures
{
    public abstract class TCInfo : TemperatureSensorInfo
    {
        /// <summary>
        /// 廉金属HEDL
        /// </summary>
        public CheapMetalType CheapMetalType { get; set; }

        /// <summary>
        /// 热电极直径
        /// </summary>
        public double TCDiameter { get; set; }

        /// <summary>
        /// Subclass constructors run after this one and overwrite Temperature_TC, so the value
        /// remains only if a subclass sets nothing.
        /// </summary>
        public TCInfo()
        {
            InstrumentType = InstrumentType.Temperature_TC;
        }


    }
}
