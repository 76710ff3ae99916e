/*
 * Defines the XDY-20-B controller, which reuses every command of TaiCoBase unchanged and replaces
 * only identity and policy defaults. Each constructor passes straight to the matching base
 * constructor. The base defaults are therefore applied first and then overwritten by this class's
 * own ConstructDefaultInfo.
 */
using System;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Mechanics;
using System.Net;
using System.Net.Sockets;
using System.IO.Ports;
using Selbera.Comm.Devices.Interface;

namespace Selbera.Comm.Devices.TAICO
{
    public class XDY20B : TaiCoBase
    {
         #region 构造函数

        public XDY20B(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }
        public XDY20B(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public XDY20B(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        public XDY20B(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public XDY20B(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        #endregion

        /// <summary>
        /// This private method hides rather than overrides the base one, so both run with the base
        /// first. CmdPostfixs is not touched and stays CR LF from the base.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 115200, 8, StopBits.One, Parity.None));
            // Only this value distinguishes the name from the base default "YKQ-20-B".
            this.Name = "XDY-20-B";
            this.SN = string.Empty;
            this.Tag = new Object();
            // Unlike the base policy, this one is built with an extra '\r' argument.
            this.Policy = new iPolicy(500, 50, 1, new [] { '\r' });
        }
    }
}
