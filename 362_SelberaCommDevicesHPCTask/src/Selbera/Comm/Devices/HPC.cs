using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.HPC;
using Selbera.Comm.HartProtocal;
using Selbera.Comm.Devices.HPCTask;
using HartProcessItem = Selbera.Comm.HartProtocal.HartProcessItem;
using Selbera.IO.USB;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// The HPC hand-held pressure calibrator.
    /// </summary>
    public class HPC : HPCBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HPC"/> class on a network connection.
        /// </summary>
        public HPC(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HPC"/> class on a network connection.
        /// </summary>
        public HPC(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HPC"/> class on a serial port.
        /// </summary>
        public HPC(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HPC"/> class on a USB device (the task import
        /// opens the HPC by its USB location).
        /// </summary>
        public HPC(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HPC"/> class.
        /// </summary>
        public HPC(CommSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HPC"/> class on a client that is already made.
        /// </summary>
        public HPC(ICommClient commInstance)
            : base(commInstance)
        {
        }
    }
}
