/*
 * Device class whose constructors each forward to FlukePG7000Base; it also lazily exposes PG7202
 * and PG7601 companion objects. Each companion is created once, on the first read of its property,
 * from this instance's CommInstance. The parent and both companions therefore send through the
 * same communication client.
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
  public class FlukePG7000 : FlukePG7000Base
  {
    #region Public Constructors

    public FlukePG7000(System.Net.IPAddress ipAddress, int port, bool isConnectionOriented)
      : base(ipAddress, port, isConnectionOriented)
    {
    }

    public FlukePG7000(System.Net.IPAddress ipAddress, int port)
      : base(ipAddress, port)
    {
    }

    public FlukePG7000(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
      : base(serialPortName, baudrate, databits, stopBits, parity)
    {
    }

    public FlukePG7000(string serialPortName)
      : base(serialPortName)
    {
    }

    public FlukePG7000(CommSettings settings)
      : base(settings)
    {
    }

    /// <summary>
    /// Accepts an existing client, the same route the companion properties use to share this
    /// device's connection.
    /// </summary>
    public FlukePG7000(ICommClient commInstance)
      : base(commInstance)
    {
    }

    #endregion Public Constructors

    #region Public Properties

    public FlukePG7202 PG7202
    {
      get
      {
        if (_PG7202 == null)
        {
          // Double-checked under _VerLock so concurrent first reads produce a single FlukePG7202.
          lock (_VerLock)
          {
            if (_PG7202 == null)
              _PG7202 = new FlukePG7202(this.CommInstance);
          }
        }

        return _PG7202;
      }
    }

    public FlukePG7601 PG7601
    {
      get
      {
        if (_PG7601 == null)
        {
          lock (_VerLock)
          {
            if (_PG7601 == null)
              _PG7601 = new FlukePG7601(this.CommInstance);
          }
        }

        return _PG7601;
      }
    }

    #endregion Public Properties

    #region Private Fields

    private FlukePG7202 _PG7202;
    private FlukePG7601 _PG7601;
    /// <summary>
    /// One lock guards both lazy companions, so while one is being built, the first read of the
    /// other waits.
    /// </summary>
    private object _VerLock = new object();

    #endregion Private Fields
  }
}
