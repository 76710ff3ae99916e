/*
 * Configures the 9144 dry well. It inherits the high-limit commands from DryWellBase and sets this
 * model's serial defaults and identity. Standby sends "PROG:STAT 1" and then "PROG:STAT 0" with a
 * fixed pause between them, and does not set a target temperature.
 */
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data;
using Selbera.Domain.Thermology;
using Selbera.Domain.DataProcessing;
using Selbera.Comm.Devices.FlukeTemperatureController.Interface;

namespace Selbera.Comm.Devices.FlukeTemperatureController
{
    /// <summary>
    /// Fluke-9144
    /// </summary>
    public class Fluke9144 : DryWellBase
    {
        #region 构造函数
        /// <summary>
        /// Each constructor only passes its arguments to DryWellBase.
        /// </summary>
        public Fluke9144(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        public Fluke9144(string serialPortName)
            : base(serialPortName)
        {
        }

        public Fluke9144(CommSettings settings)
            : base(settings)
        {
        }

        public Fluke9144(ICommClient commInstance)
            : base(commInstance)
        {
        }
        #endregion

        #region 方法重载

        protected override void ConstructDefaultInfo()
        {
            // The last four arguments follow the order of the serial constructor: 2400 baud, 8
            // data bits, one stop bit, no parity.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 2400, 8, StopBits.One, Parity.None));
            this.Name = "9144";
            this.SN = string.Empty;
            this.Tag = new object();
            this.Policy = new iPolicy(1000, 500, 1);
            // Every command sent to this model ends with a carriage return.
            this.CmdPostfixs = new char[] { '\r' };
            this.RetryCount = 3;
            this.RetryTimeSpan = 300;
        }

        #endregion

        public override iResponse Standby()
        {
            var cmds = new List<iResult>();

            // The calling thread is blocked for 500 ms between the two commands. Both results are
            // returned, and the response adds no error code of its own.
            cmds.Add(Execute("PROG:STAT 1"));
            Thread.Sleep(500);
            cmds.Add(Execute("PROG:STAT 0"));

            return new iResponse(cmds);
        }
    }
}
