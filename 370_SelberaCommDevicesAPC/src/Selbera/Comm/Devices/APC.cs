using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Commander.ConST;
using Selbera.Comm.Core;
using Selbera.Comm.Data.APC;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mechanics;
using PressureType = Selbera.Comm.Data.Common.PressureType;
using HartTransmitterProcessValue = Selbera.Comm.Data.DPC.HartTransmitterProcessValue;
using KeyValues = Selbera.Comm.Data.APC.KeyValues;
using MeasureItem = Selbera.Comm.Data.APC.MeasureItem;
using SourceItem = Selbera.Comm.Data.APC.SourceItem;
using Task = Selbera.Comm.Data.APC.Task;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// The APC pressure calibrator (sold as the 811 and the ADT761).
    /// </summary>
    public class APC : APCBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="APC"/> class on a network connection.
        /// </summary>
        public APC(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="APC"/> class on a network connection.
        /// </summary>
        public APC(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="APC"/> class on a serial port.
        /// </summary>
        public APC(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="APC"/> class on a serial port, with the serial
        /// settings of the maker\'s DPC calibrators (9600 baud, 8 data bits, two stop bits, no parity;
        /// the APC\'s own are not in the code base).
        /// </summary>
        public APC(string serialPortName)
            : base(serialPortName)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="APC"/> class on a USB device.
        /// </summary>
        public APC(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="APC"/> class.
        /// </summary>
        public APC(CommSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="APC"/> class on a client that is already made.
        /// </summary>
        public APC(ICommClient commInstance)
            : base(commInstance)
        {
        }
    }
}
