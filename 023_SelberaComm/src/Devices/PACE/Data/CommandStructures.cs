using Selbera.Comm.Data;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.PACE.Data
{
    /// <summary>
    /// Source of a pressure reading: current pressure, target pressure or front panel reading.
    /// </summary>
    public enum PressureDataSource
    {
        CurrentPressure,
        TargetPressure,
        FrontPanelReading
    }

    public enum OperationMode
    {
        Local,
        Remote
    }

    /// <summary>
    /// Regex fragments for parsing instrument replies; they carry no anchors, so callers must
    /// anchor or group them as needed.
    /// </summary>
    public static class Patterns
    {
        /// <summary>
        /// The regex for unsigned integers.
        /// </summary>
        public const string UInt = @"\d+";
        /// <summary>
        /// The regex for floats.
        /// </summary>
        public const string Float = @"(-?\d+)(\.\d+)?";
        /// <summary>
        /// The regex for floats that is allowed to have spaces/tabs at the beginning of the string.
        /// </summary>
        public const string FloatTrimLeft = @"\s*" + Float;
        /// <summary>
        /// The regex for a unit display. Allows the characters 0x00 to 0xff and the omega symbol, except comma and semicolon.
        /// </summary>
        public const string UnitDisplay = @"((?![,;])[\x00-\xff\u03A9])+";
        /// <summary>
        /// The regex for a unit display. Allows the characters 0x00 to 0xff and the omega symbol, except comma and semicolon, prepended by whitespaces.
        /// </summary>
        public const string UnitDisplayTrimLeft = @"\s*" + UnitDisplay;
        /// <summary>
        /// The regex for pressure types.
        /// </summary>
        public const string PressureType = @"\.?[GgAa]";
        /// <summary>
        /// The regex for operation modes.
        /// </summary>
        public const string OperationMode = @"LOC|REM";
        /// <summary>
        /// The regex for pressure control modes.
        /// </summary>
        public const string PressureControlMode = @"C0|C1";
    }
}
