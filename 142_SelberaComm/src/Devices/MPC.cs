/*
 * Public pressure-controller type that adds only constructors. Each constructor passes its
 * arguments unchanged to the matching MPCBase constructor, so an instance is built over a network
 * endpoint, a serial port, a settings object or an existing ICommClient.
 */
namespace Selbera.Comm.Devices
{
   using System;
   using System.IO.Ports;
   using System.Net;
   using Selbera.Comm.Core;
   /// <summary>
   /// 压力控制器指令集类
   /// </summary>
   [Serializable]
   public class MPC : MPCBase
   {
      #region 构造方法
      public MPC(IPAddress ipAddress, int port, bool isConnectionOriented)
         : base(ipAddress, port, isConnectionOriented)
      {
      }
      public MPC(IPAddress ipAddress, int port)
         : base(ipAddress, port)
      {
      }
      public MPC(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
         : base(serialPortName, baudrate, databits, stopBits, parity)
      {
      }
      public MPC(string serialPortName)
         : base(serialPortName)
      {
      }

      public MPC(CommSettings settings)
         : base(settings)
      {
      }
      public MPC(ICommClient commInstance)
         : base(commInstance)
      {
      }
      #endregion
   }
}
