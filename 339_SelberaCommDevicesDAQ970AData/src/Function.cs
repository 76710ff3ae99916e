/*
 * Measurement functions, each with a Description text; two aliases share the RES and FRES values.
 */
using System.ComponentModel;

namespace Selbera.Comm.Devices.DAQ970A.Data
{
    public enum Function
    {
        /// <summary>
        /// Zero is the default enum value, so an unset Function reads as Unknown.
        /// </summary>
        [Description("Unknown")] Unknown = 0,
        [Description("CAPacitance")] CAP = 1,
        [Description("CURRent")] CURR = 2,
        [Description("FRESistance")] FRES = 3,
        [Description("RESistance")] RES = 4,
        [Description("TEMPerature")] TEMP = 5,
        [Description("VOLTage")] VOLT = 6,
        [Description("FREQuency")] FREQ = 7,
        /// <summary>Same as <see cref="RES"/>.</summary>
        ResistanceM2 = RES,
        /// <summary>Same as <see cref="FRES"/>.</summary>
        ResistanceM3 = FRES,
    }
}
