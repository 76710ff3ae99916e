using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// How many wires a resistance is measured with.
    /// </summary>
    [Serializable]
    public enum OhmWires
    {
        /// <summary>Two wires.</summary>
        Two,
        /// <summary>Three wires.</summary>
        Three,
        /// <summary>Four wires.</summary>
        Four,
        /// <summary>Same as <see cref="Four"/>.</summary>
        FourWire = Four,
        /// <summary>Same as <see cref="Two"/>.</summary>
        _2 = Two,
        /// <summary>Same as <see cref="Three"/>.</summary>
        _3 = Three,
        /// <summary>Same as <see cref="Four"/>.</summary>
        _4 = Four,
    }
}
