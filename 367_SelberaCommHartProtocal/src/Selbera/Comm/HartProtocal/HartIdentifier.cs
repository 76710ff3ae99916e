using System;
using System.Collections.Generic;

namespace Selbera.Comm.HartProtocal
{
    /// <summary>
    /// The identity of a HART device, as its answer to a poll (HART command 0) gives it.
    /// </summary>
    public class HartIdentifier
    {
        /// <summary>
        /// Gets or sets the polling (short) address the device answered on.
        /// </summary>
        public int PollingAddress { get; set; }

        /// <summary>
        /// Gets or sets the manufacturer identification code (or, for HART 7, the high byte of the
        /// expanded device type).
        /// </summary>
        public byte ManufacturerId { get; set; }

        /// <summary>
        /// Gets or sets the device type code.
        /// </summary>
        public byte DeviceType { get; set; }

        /// <summary>
        /// Gets or sets the number of preambles the device asks for.
        /// </summary>
        public byte PreambleCount { get; set; }

        /// <summary>
        /// Gets or sets the HART universal command revision.
        /// </summary>
        public byte UniversalRevision { get; set; }

        /// <summary>
        /// Gets or sets the device revision.
        /// </summary>
        public byte DeviceRevision { get; set; }

        /// <summary>
        /// Gets or sets the software revision.
        /// </summary>
        public byte SoftwareRevision { get; set; }

        /// <summary>
        /// Gets or sets the hardware revision and physical signaling code.
        /// </summary>
        public byte HardwareRevision { get; set; }

        /// <summary>
        /// Gets or sets the device flags.
        /// </summary>
        public byte Flags { get; set; }

        /// <summary>
        /// Gets or sets the 24 bit device identification number.
        /// </summary>
        public uint Device_ID { get; set; }

        /// <summary>
        /// Gets or sets the manufacturer name; the parser sets the manufacturer code, in hexadecimal.
        /// </summary>
        public string ManufacturerName { get; set; }

        /// <summary>
        /// Gets or sets the device type name; the parser sets the device type code, in hexadecimal.
        /// </summary>
        public string DeviceTypeName { get; set; }
    }
}
