using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// How many wires a resistance is measured with.
    /// </summary>
    [Serializable]
    public enum OhmWires
    {
        Two,
        Three,
        Four,
        /// <summary>Four wires (same as <see cref="Four"/>).</summary>
        FourWire = Four,
    }
}
