/*
 * Configures the 6050H bath controller. Its commands come from ThermostaicBathBase.
 * ConstructDefaultInfo sets this model's serial defaults, name, timing policy and retry settings.
 * Standby is done by setting a fixed target temperature.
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

namespace Selbera.Comm.Devices.FlukeTemperatureController
{
    /// <summary>
    /// Fluke-6050H
    /// </summary>
    public class Fluke6050H : ThermostaicBathBase
    {
        #region 构造函数

        /// <summary>
        /// Each constructor only passes its arguments to the base class.
        /// </summary>
        public Fluke6050H(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        public Fluke6050H(string serialPortName)
            : base(serialPortName)
        {
        }

        public Fluke6050H(CommSettings settings)
            : base(settings)
        {
        }

        public Fluke6050H(ICommClient commInstance)
            : base(commInstance)
        {
        }

        #endregion

        #region 方法重载

        protected override void ConstructDefaultInfo()
        {
            // The last four arguments follow the order of the serial constructor: 1200 baud, 8
            // data bits, one stop bit, no parity. This bath uses a lower rate than the 2400 used
            // by the other models here.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 1200, 8, StopBits.One, Parity.None));
            this.Name = "6050";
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
