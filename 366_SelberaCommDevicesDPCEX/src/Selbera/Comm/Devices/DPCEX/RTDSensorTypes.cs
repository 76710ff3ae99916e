using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// A resistance thermometer type.
    /// </summary>
    public enum RTDSensorTypes
    {
        /// <summary>
        /// Pt100 3911.
        /// </summary>
        Pt100_3911,
        /// <summary>
        /// Pt1000 3911.
        /// </summary>
        Pt1000_3911,
        /// <summary>
        /// Pt46 1905.
        /// </summary>
        Pt46_1905,
        /// <summary>
        /// Pt50x 3916.
        /// </summary>
        Pt50x_3916,
        /// <summary>
        /// Cu l100 4274.
        /// </summary>
        CuL100_4274,
        /// <summary>
        /// Cu l100 6732.
        /// </summary>
        CuL100_6732,
        /// <summary>
        /// Cu l10 1927.
        /// </summary>
        CuL10_1927,
        /// <summary>
        /// Cu l10 1928.
        /// </summary>
        CuL10_1928,
        /// <summary>
        /// Cu l10 4274.
        /// </summary>
        CuL10_4274,
        /// <summary>
        /// Cu l50 1928.
        /// </summary>
        CuL50_1928,
        /// <summary>
        /// Cu l50 6732.
        /// </summary>
        CuL50_6732,
        /// <summary>
        /// Cu l53 4274.
        /// </summary>
        CuL53_4274,
        /// <summary>
        /// Cu l9 1929.
        /// </summary>
        CuL9_1929,
        /// <summary>
        /// Ni12x.
        /// </summary>
        Ni12x,
        /// <summary>
        /// Ohm linear.
        /// </summary>
        OhmLinear
    }
}
