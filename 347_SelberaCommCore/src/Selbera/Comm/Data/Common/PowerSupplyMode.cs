using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// How a loop is powered.
    /// </summary>
    [Serializable]
    public enum PowerSupplyMode
    {
        Inner,
        External,
        APPARENT = 2,
        SupplyTransmitterCircuit = 3,
        Fridge = 4,
        /// <summary>Same as <see cref="Inner"/>.</summary>
        InnerPower = Inner,
        /// <summary>Same as <see cref="Inner"/>.</summary>
        Internal = Inner,
        /// <summary>Same as <see cref="External"/>.</summary>
        ExternalPower = External,
        /// <summary>Same as <see cref="External"/>.</summary>
        Extern = External,
        /// <summary>Same as <see cref="Inner"/>: the DPC's own loop supply.</summary>
        DPCPowerSupply = Inner,
        /// <summary>Same as <see cref="External"/>.</summary>
        ExternalPowerSupply = External,
        /// <summary>The MPC picks the supply itself.</summary>
        Auto = 5,
        /// <summary>The supply is off.</summary>
        Close = 6,
        /// <summary>The MPC's ALC supply.</summary>
        ALC = 7,
        /// <summary>Not read, or a mode the instrument did not name.</summary>
        UnKnown = -1,
    }
}
