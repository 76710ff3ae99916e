/*
 * Drives the 9141 dry well. It inherits SetHighLimit and GetHighLimit from DryWellBase and adds
 * the scan members of IFlukeTemperatureControllerScanRate. SetScanFunction sends one on/off
 * command and does not read anything back. SetScanRate rounds the rate, sends a unit command and
 * "sr=<value>", then calls GetScanRate and compares the parsed reply with the value it sent.
 * GetScanRate turns a reply such as "srat: 0.006 °C/min" into a Temperature. Rates are written and
 * parsed with the invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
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
    /// Fluke-9141
    /// </summary>
    public class Fluke9141 : DryWellBase, IFlukeTemperatureControllerScanRate
    {
        #region 构造函数

        /// <summary>
        /// Each constructor only passes its arguments to DryWellBase.
        /// </summary>
        public Fluke9141(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        public Fluke9141(string serialPortName)
            : base(serialPortName)
        {
        }

        public Fluke9141(CommSettings settings)
            : base(settings)
        {
        }

        public Fluke9141(ICommClient commInstance)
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
            this.Name = "9141";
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
        /// This dry well goes to standby through SetTargetTemperature, unlike the 9142 to 9144,
        /// which use program-state commands. Any error from the setpoint change is returned
        /// unchanged.
        /// </summary>
        public override iResponse Standby()
        {
            //设置制冷温度30°C。温控器进入待机状态
            return SetTargetTemperature(new Temperature(30, TemperatureUnit.C));
        }

        #endregion

        #region 设置扫描使能状态

        /// <summary>
        /// 设置扫描使能状态
        /// </summary>
        /// <param name="isOpen"></param>
        /// <returns></returns>
        public iResponse SetScanFunction(bool isOpen)
        {
            string mode = isOpen ? "sc=on" : "sc=of";

            // Exactly one command is sent and its result is wrapped as it is. Nothing reads the
            // scan state back.
            var cmd = Execute(mode);
            return new iResponse(new List<iResult>() { cmd });
        }

        #endregion

        #region 设置扫描速率

        public iResponse SetScanRate(Temperature targetT)
        {
            // An empty input returns Fault4000 before any command is sent.
            var cmds = new List<iResult>();

            //空对象验证
            if (Temperature.IsEmpty(targetT))
                return new iResponse(cmds, iErrorCode.Fault4000);

            //温度单位转换
            var temperature = targetT;
            if (targetT.Unit != TemperatureUnit.C && targetT.Unit != TemperatureUnit.F)
                temperature = targetT.ToUnit_Span(TemperatureUnit.C);

            //温度值保留三位小数
            temperature.Value = iAnalyzer.FixedLengthRound(temperature.Value, 3);

            //设置温度单位指令
            if (temperature.Unit == TemperatureUnit.C)
                cmds.Add(Execute(ModeUnitClass.C));
            else if (temperature.Unit == TemperatureUnit.F)
                cmds.Add(Execute(ModeUnitClass.F));

            //设置指令
            cmds.Add(Execute("sr=" + temperature.Value.ToString(CultureInfo.InvariantCulture)));

            //读取
            var response = GetScanRate();
            // The value is rounded before it is sent, so the comparison uses the same number the
            // device was given; for example 0.00612 is written as "0.006". If the value or the
            // unit differs, the result is Fault5000.
            cmds.AddRange(response.Content);

            //比较
            if (temperature == response.Result)
                return new iResponse(cmds);
            else
                return new iResponse(cmds, iErrorCode.Fault5000);
        }


        #endregion

        #region 获取扫描速率

        public iResponse<Temperature> GetScanRate()
        {
            //设置读取指令
            var handle = new AnalyseReturnValueHandler_Fluke<Temperature>((string returnValue, out Temperature result, out iErrorCode errorCode) =>
                {
                    // Because the result starts from Temperature.Empty, a reply with neither C nor
                    // F keeps Empty's unit.
                    result = Temperature.Empty;
                    errorCode = iErrorCode.Empty;
                    // A reply that does not start with "srat:" is rejected with Fault2002.
                    if (!returnValue.StartsWith("srat:"))
                    {
                        errorCode = iErrorCode.Fault2002;
                        return false;
                    }

                    var resStr = returnValue.Replace("srat:", "").Trim();//返回示例：“srat: 0.006 °C/min”

                    //温度单位
                    if (resStr.Contains("C"))
                    {
                        // C is checked before F, so a remainder that contains both letters is read
                        // as C.
                        result.Unit = TemperatureUnit.C;
                    }
                    else if (resStr.Contains("F"))
                    {
                        result.Unit = TemperatureUnit.F;
                    }

                    // The string was trimmed, so the number is the first token of "0.006 °C/min".
                    // It is parsed as Float with thousands separators allowed in the invariant
                    // culture; a token that fails gives Fault2003.
                    var temperatureStrs = resStr.Split(' ');
                    double val = double.NaN;
                    if (temperatureStrs.Count() == 0 || !double.TryParse(temperatureStrs[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out val))
                    {
                        errorCode = iErrorCode.Fault2003;
                        return false;
                    }

                    result.Value = val;

                    return true;
                });

            // The parsed Temperature is returned together with the result of the "sr" command.
            return OnExecute(handle, "sr");
        }

        #endregion
    }
}
