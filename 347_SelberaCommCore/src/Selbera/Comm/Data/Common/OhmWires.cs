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
        /// <summary>Same as <see cref="Two"/>.</summary>
        TwoWire = Two,
        /// <summary>Same as <see cref="Two"/>.</summary>
        TwoWires = Two,
        /// <summary>Same as <see cref="Two"/>.</summary>
        Twowire = Two,
        /// <summary>Same as <see cref="Two"/>.</summary>
        Wire2 = Two,
        /// <summary>Same as <see cref="Two"/>.</summary>
        Wire_2 = Two,
        /// <summary>Same as <see cref="Two"/>.</summary>
        WireA2 = Two,
        /// <summary>Same as <see cref="Two"/>.</summary>
        W2 = Two,
        /// <summary>Same as <see cref="Two"/>.</summary>
        Gear2w = Two,
        /// <summary>Same as <see cref="Three"/>.</summary>
        ThreeWire = Three,
        /// <summary>Same as <see cref="Three"/>.</summary>
        ThreeWires = Three,
        /// <summary>Same as <see cref="Three"/>.</summary>
        Threecore = Three,
        /// <summary>Same as <see cref="Three"/>.</summary>
        Wire3 = Three,
        /// <summary>Same as <see cref="Three"/>.</summary>
        Wire_3 = Three,
        /// <summary>Same as <see cref="Three"/>.</summary>
        WireA3 = Three,
        /// <summary>Same as <see cref="Three"/>.</summary>
        W3 = Three,
        /// <summary>Same as <see cref="Three"/>.</summary>
        Gear3w = Three,
        /// <summary>Same as <see cref="Four"/>.</summary>
        Fourwire = Four,
        /// <summary>Same as <see cref="Four"/>.</summary>
        Wire4 = Four,
        /// <summary>Same as <see cref="Four"/>.</summary>
        Wire_4 = Four,
        /// <summary>Same as <see cref="Four"/>.</summary>
        WireA4 = Four,
        /// <summary>Same as <see cref="Four"/>.</summary>
        Gear4w = Four,
    }
}
