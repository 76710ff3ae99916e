/*
 * Holds options for process temperature instruments: simulation mode, wiring, signal processing
 * and sub-type codes. Zero is FullRange or Unknow/Unknown in the first three, and only
 * Process_SubDUTType has no zero member.
 */
namespace Selbera.ACal.Dto.Instruments.TemperatureProcess
{
    public enum Process_SimulationType
    {
        FullRange = 0,

        Deviation = 1
    }

    public enum Process_WireType
    {
        Unknow = 0,

        Wire2 = 2,

        Wire3 = 3,

        Wire4 = 4,

        /// <summary>
        /// Wire2To4 is 24 here, while RTDWireType gives the same name the value 5. Casting between
        /// the two enums by number therefore does not map these members onto each other.
        /// </summary>
        Wire2To4 = 24
    }

    public enum Process_ElectricSignalProcessingType : byte
    {
        Unknown = 0,

        Linear = 10,

        NonLinear = 20
    }

    /// <summary>
    /// The eight-digit values group variants by shared leading digits: 4000xxxx for most kinds,
    /// with transmitter variants at 40002010–40002040, while switch variants use 2200xxxx. No
    /// member is 0, so default(Process_SubDUTType) is an unnamed value.
    /// </summary>
    public enum Process_SubDUTType
    {
        PROCESS_INSTRUMENT_UNKOWN = 40000000,
        PROCESS_DIGITALINDICATOR_GENERAL = 40001010,
        PROCESS_TRANSMITTER_GENERAL = 40002010,
        PROCESS_TRANSMITTER_HART = 40002020,
        PROCESS_TRANSMITTER_PROFIBUS = 40002030,
        PROCESS_TRANSMITTER_FF = 40002040,
        PROCESS_TEMPERATURE_SWITCH_DRY = 22000010,
        PROCESS_TEMPERATURE_SWITCH_NPN = 22000020,
        PROCESS_TEMPERATURE_SWITCH_PNP = 22000030,
        PROCESS_TEMPERATURE_SWITCH_WET = 22000040,
        PROCESS_MEASUREMENTRECORDER_DIGITAL = 40005010,
        PROCESS_MEASUREMENTRECORDER_ANALOG = 40005020,
        PROCESS_TMPERATURE_DISPLAY_DIGITAL = 40006010,
        PROCESS_TMPERATURE_DISPLAY_SIMULATION = 40006020,
        PRO_MOVINGCOIL_INDIATOR_DIRECT = 40007010,
        PRO_MOVINGCOIL_INDIATOR_ENLARGE = 40007020,
        PRO_ANALOGINDICATOR_FULLRANGE = 40008010,
        PRO_ANALOGINDICATOR_DEVIATION = 40008020
    }
}
