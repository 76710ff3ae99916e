using System.ComponentModel;

namespace Selbera.Comm.Devices.DAQ970A.Data
{
    /// <summary>
    /// Texts are ranges in plain ohms, with no suffix: R1kΩ sends "1000" and R1GΩ sends
    /// "1000000000".
    /// </summary>
    public enum ResistanceGear
    {
        [Description("AUTO")] AUTO = 0,
        [Description("100")] R100Ω = 1,
        [Description("1000")] R1kΩ = 2,
        [Description("10000")] R10kΩ = 3,
        [Description("100000")] R100kΩ = 4,
        [Description("1000000")] R1MΩ = 5,
        [Description("10000000")] R10MΩ = 6,
        [Description("100000000")] R100MΩ = 7,
        [Description("1000000000")] R1GΩ = 8,
        /// <summary>Same as <see cref="AUTO"/>.</summary>
        Auto = AUTO,
        /// <summary>Same as <see cref="R100Ω"/>.</summary>
        R100ohm = R100Ω,
        /// <summary>Same as <see cref="R1kΩ"/>.</summary>
        R1Kohm = R1kΩ,
        /// <summary>Same as <see cref="R10kΩ"/>.</summary>
        R10Kohm = R10kΩ,
        /// <summary>Same as <see cref="R100kΩ"/>.</summary>
        R100Kohm = R100kΩ,
        /// <summary>Same as <see cref="R1MΩ"/>.</summary>
        R1Mohm = R1MΩ,
        /// <summary>Same as <see cref="R10MΩ"/>.</summary>
        R10Mohm = R10MΩ,
        /// <summary>Same as <see cref="R100MΩ"/>.</summary>
        R100Mohm = R100MΩ,
    }
}
