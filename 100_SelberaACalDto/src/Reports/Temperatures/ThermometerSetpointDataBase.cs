/*
 * Declares set point record types for pressure-filled and bimetal thermometers. Each of the two
 * round-trip types adds an ascending and a descending set point record to its base. The
 * pressure-filled set point and switch types add nothing to their bases and differ only by type.
 */
using Selbera.ACal.Dto.Instruments.Thermohygrometers.Data;

namespace Selbera.ACal.Dto.Reports.Temperatures
{
    public class PressureFilledThermometerSetPointData : ThermometerSetPointDataBase
    {
    }

    public class PressureFilledThermometerSwitchSetPointData : TemperatureSwitchSetPointDataBase
    {
    }

    public class PressureFilledThermometerRoundTripSetPointData : ThermometerRoundTripSetPointDataBase
    {
        public PressureFilledThermometerSetPointData AscSetPointData
        {
            get;
            set;
        }
        public PressureFilledThermometerSetPointData DescSetPointData
        {
            get;
            set;
        }
    }

    public class BimetalThermometerRoundTripSetPointData : ThermometerRoundTripSetPointDataBase
    {
        public BimetalThermometerSetPointData AscSetPointData
        {
            get;
            set;
        }
        public BimetalThermometerSetPointData DescSetPointData
        {
            get;
            set;
        }
    }
}
