/*
 * Configures the 9112B controller. It derives directly from FlukeTemperatureControllerBase, so it
 * has neither the dry-well high-limit commands nor the bath commands. It sets this model's serial
 * defaults and identity, and does Standby by setting a fixed target temperature.
 */
using System.IO.Ports;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Selbera.Domain.DataProcessing;
using Selbera.Comm.Devices.FlukeTemperatureController.Interface;
using Selbera.Comm.Devices.FlukeTemperatureController.Base;

namespace Selbera.Comm.Devices.FlukeTemperatureController
{
    /// <summary>
    /// Fluke-9112B
    /// </summary>
    public class Fluke9112B : FlukeTemperatureControllerBase
    {
        #region 构造函数

        /// <summary>
        /// Each constructor only passes its arguments to the base class.
        /// </summary>
        public Fluke9112B(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        public Fluke9112B(string serialPortName)
            : base(serialPortName)
        {
        }

        public Fluke9112B(CommSettings settings)
            : base(settings)
        {
        }

        public Fluke9112B(ICommClient commInstance)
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
            this.Name = "9112";
            this.SN = string.Empty;
            this.Tag = new object();
            this.Policy = new iPolicy(1000, 500, 1);
            // Every command sent to this model ends with a carriage return.
            this.CmdPostfixs = new char[] { '\r' };
            this.RetryCount = 3;
            this.RetryTimeSpan = 300;
        }

        #endregion

        #region 温控器待机

        /// <summary>
        /// The response from SetTargetTemperature is returned unchanged, so Standby reports the
        /// same errors as any other setpoint change.
        /// </summary>
        public override iResponse Standby()
        {
            //设置制冷温度30°C。温控器进入待机状态
            return SetTargetTemperature(new Temperature(30, TemperatureUnit.C));
        }

        #endregion
    }
}
