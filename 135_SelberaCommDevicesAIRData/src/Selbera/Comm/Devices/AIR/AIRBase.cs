/*
 * Sets up an echo-capable SCPI device for the AIR module. Every constructor runs its matching base
 * constructor first and then ConstructDefaultInfo. That method sets serial defaults, device
 * identity, a newline-terminated command policy with retries, UTF-8 encoding and buffer sizes.
 * Because it runs after the base constructor, its values replace any the base applied.
 */
using System;
using System.IO.Ports;
using System.Net;

using Selbera.Comm.Commander;
using Selbera.Comm.Devices.AIR.Data;

using Selbera.Comm.Core;

namespace Selbera.Comm.Devices.AIR
{
    public class AIRBase : SCPI_ECHO_BaseDevice
    {
        public AIRBase(IPAddress ipAddress, Int32 port, Boolean isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }
        public AIRBase(IPAddress ipAddress, Int32 port) : base(ipAddress, port) { ConstructDefaultInfo(); }
        public AIRBase(CommSettings settings) : base(settings) { ConstructDefaultInfo(); }
        public AIRBase(ICommClient commInstance) : base(commInstance) { ConstructDefaultInfo(); }

        private void ConstructDefaultInfo()
        {

            // Serial defaults: 9600 baud, 8 data bits, two stop bits, no parity.
            base.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.Two, Parity.None));

            //设备的基本信息
            Name = "AIR";
            SN = String.Empty;
            Tag = new Object();

            //命令校验和策略
            base.CmdPostfixs = new char[] { '\n' };
            // The policy gets the same one-character newline terminator array assigned to
            // CmdPostfixs.
            base.Policy = new iPolicy(1000, 200, 1, base.CmdPostfixs);
            base.RetryCount = 3;
            base.RetryTimeSpan = 300;

            //Client设置
            CommInstance.Settings.Encoding = System.Text.Encoding.UTF8;
            // 2 to the 16th gives 65536-byte read and write buffers.
            CommInstance.Settings.ReadBufferSize = (int)Math.Pow(2, 16);
            CommInstance.Settings.ReadTimeout = 200;
            CommInstance.Settings.WriteBufferSize = (int)Math.Pow(2, 16);
           
            
            // Passes the edited Settings object back to the client after all four changes above.
            CommInstance.SetCommSettings(CommInstance.Settings);

            //AIR智能读数模块支持命令回显。
            IsSupportECHO = true;
        }

    }
}
