/*
 * Provides a concrete device type over FlukePPC4Base whose six constructors pass network,
 * serial-port, settings or existing-client arguments straight to the base and add no logic of
 * their own.
 */
using System;
using System.IO.Ports;
using System.Net;

namespace Selbera.Comm.Devices
{
  [Serializable]
  public class FlukePPC4 : FlukePPC4Base
  {
    public FlukePPC4(IPAddress ipAddress, int port, bool isConnectionOriented)
      : base(ipAddress, port, isConnectionOriented)
    {
    }

    public FlukePPC4(IPAddress ipAddress, int port)
      : base(ipAddress, port)
    {
    }

    public FlukePPC4(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
      : base(serialPortName, baudrate, databits, stopBits, parity)
    {
    }

    public FlukePPC4(string serialPortName)
      : base(serialPortName)
    {
    }

    public FlukePPC4(Core.CommSettings settings)
      : base(settings)
    {
    }

    public FlukePPC4(Core.ICommClient commInstance)
      : base(commInstance)
    {
    }

    /// <summary>
    /// Overrides Initialize with an empty body, so calling it on this type runs no setup steps and
    /// does not invoke the base implementation.
    /// </summary>
    public override void Initialize()
    {
    }
  }
}
