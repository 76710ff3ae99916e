/*
 * Device class with no members of its own; each constructor forwards its arguments unchanged to
 * FlukePG7000Base.
 */
using System;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using Selbera.Comm.Common;
using Selbera.Comm.Core;
using Selbera.Comm.Data.FlukePG7000;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices
{
  [Serializable]
  public class FlukePG7202 : FlukePG7000Base
  {
    public FlukePG7202(System.Net.IPAddress ipAddress, int port, bool isConnectionOriented)
      : base(ipAddress, port, isConnectionOriented)
    {
    }

    public FlukePG7202(System.Net.IPAddress ipAddress, int port)
      : base(ipAddress, port)
    {
    }

    public FlukePG7202(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
      : base(serialPortName, baudrate, databits, stopBits, parity)
    {
    }

    public FlukePG7202(string serialPortName)
      : base(serialPortName)
    {
    }

    public FlukePG7202(CommSettings settings)
      : base(settings)
    {
    }

    /// <summary>
    /// FlukePG7000.PG7202 calls this with the parent's CommInstance, so both objects send through
    /// the same client.
    /// </summary>
    public FlukePG7202(ICommClient commInstance)
      : base(commInstance)
    {
    }
  }
}
