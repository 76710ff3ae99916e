/*
 * Drives a dry-well controller over a serial link, with a carriage return as the command postfix.
 * ConstructDefaultInfo fixes the link defaults and retry settings, and Initialize sends two setup
 * commands. The scan-rate members switch the scan function on or off, and write or read the rate.
 * SetScanRate sends a unit command, then the rate, then calls GetScanRate to read the value back,
 * so a set counts as good only when the read-back Temperature equals the one sent. GetScanRate
 * hands a parser for the "srat:" reply to the inherited OnExecute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.Globalization;

using Selbera.Comm.Core;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices.FlukeTemperatureController.Interface;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.FlukeTemperatureController;

namespace Selbera.Comm.Devices.FlukeTemperatureController.FieldDryWell.FieldMetrologyWell
{
    public class Fluke9150 : DryWellBase, IFlukeTemperatureControllerScanRate
    {
        public Fluke9150(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity) : base(serialPortName, baudrate, databits, stopBits, parity) { }

        public Fluke9150(string serialPortName) : base(serialPortName) { }

        public Fluke9150(CommSettings settings) : base(settings) { }

        public Fluke9150(ICommClient commInstance) : base(commInstance) { }

        protected override void ConstructDefaultInfo()
        {
            // Default link: 2400 baud, 8 data bits, one stop bit, no parity.
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 2400, 8, StopBits.One, Parity.None));
            this.Name = "9150";
            this.SN = string.Empty;
            this.Tag = new object();

            this.Policy = new iPolicy(1000, 500, 1);
            this.CmdPostfixs = new char[] { '\r' };
            this.RetryCount = 3;
            this.RetryTimeSpan = 300;
        }
        /// <summary>
        /// Both commands go through Execute and their results are discarded, so a failed setup step
        /// is not reported to the caller.
        /// </summary>
        public override void Initialize()
        {
            Execute("du=h"); // display unit F
            Execute("sa=0");// stability test threshold = 0.05
        }

        public override iResponse Standby()
        {
            // Standby is a plain setpoint change to 30 °C through the inherited
            // SetTargetTemperature, not a separate output command.
            return this.SetTargetTemperature(new Temperature(30, TemperatureUnit.C));
        }

        public override string GetSN()
        {
            // The serial number here is whatever the inherited GetDevType query yields.
            return this.GetDevType().Result;
        }

        #region IFlukeTemperatureControllerScanRate 成员

        public iResponse SetScanFunction(bool isOpen)
        {
            string cmd = isOpen ? "sc=on" : "sc=of";
            List<iResult> ress = new List<iResult>() { Execute(cmd) };
            return new iResponse(ress);
        }

        public iResponse SetScanRate(Temperature targetT)
        {
            List<iResult> results = new List<iResult>();

            // An empty target is rejected with Fault4000 before anything is sent, and the result
            // list is empty.
            if (Temperature.IsEmpty(targetT)) return new iResponse(results, iErrorCode.Fault4000);

            Temperature temp = targetT;
            // Units other than C and F are converted to C with ToUnit_Span, so the value is
            // handled as a rate rather than an absolute temperature.
            if (targetT.Unit != TemperatureUnit.C && targetT.Unit != TemperatureUnit.F) temp = targetT.ToUnit_Span(TemperatureUnit.C);

            // One decimal is kept, e.g. 0.456 becomes 0.5, which is also the value the read-back
            // must match.
            temp.Value = iAnalyzer.Round(temp.Value, 1);

            if (temp.Unit == TemperatureUnit.C)
                results.Add(Execute("u=C"));
            else if (temp.Unit == TemperatureUnit.F)
                results.Add(Execute("u=F"));

            // The value is written with the invariant culture, so the decimal separator is always
            // a dot.
            results.Add(Execute("sr=" + temp.Value.ToString(CultureInfo.InvariantCulture)));

            // The read-back's own iResults are appended, so the response carries the whole
            // exchange: unit, set and query.
            iResponse<Temperature> resp = this.GetScanRate();
            results.AddRange(resp.Content);

            // A mismatch, including a failed read-back whose Result is empty, gives Fault5000.
            if (temp == resp.Result)
            {
                return new iResponse(results);
            }
            else
            {
                return new iResponse(results, iErrorCode.Fault5000);
            }
        }

        public iResponse<Temperature> GetScanRate()
        {
            AnalyseReturnValueHandler_Fluke<Temperature> h = delegate(string returnValue, out Temperature result, out iErrorCode errorCode)
            {
                result = Temperature.Empty;
                errorCode = iErrorCode.Empty;
                /// ACK = srat:0.5 C

                if (!returnValue.StartsWith("srat:"))
                {
                    errorCode = iErrorCode.Fault2002;
                    return false;
                }
                // Example: "srat:0.5 C" becomes "0.5 C"; the unit letter is taken from anywhere in
                // the rest, C before F, and is left unset if neither appears.
                string returnValue2 = returnValue.Replace("srat:", "").Trim();

                if (returnValue2.Contains("C"))
                {
                    result.Unit = TemperatureUnit.C;
                }
                else if (returnValue2.Contains("F"))
                {
                    result.Unit = TemperatureUnit.F;
                }

                // The number is the text before the first space, parsed with the invariant
                // culture, so "0.5 C" gives 0.5.
                string[] value = returnValue2.Split(' ');
                double val = double.NaN;
                if (value.Count() == 0 || !double.TryParse(value[0], NumberStyles.Float, CultureInfo.InvariantCulture, out val))
                {
                    errorCode = iErrorCode.Fault2003;
                    return false;
                }

                result.Value = val;

                return true;
            };

            return this.OnExecute(h, "sr");
        }
        #endregion
    }
}
