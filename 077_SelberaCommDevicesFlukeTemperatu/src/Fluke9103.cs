/*
 * Drives a Fluke 9103 dry well over a serial link, using the same defaults as the bath models:
 * 2400 baud 8N1, carriage-return-terminated commands and 3 retries. Standby sets a 30 °C target.
 * SetScanRate writes the unit and then the rate, and then checks the value that GetScanRate reads
 * back. GetScanRate parses the "srat:" reply in a handler that is run by OnExecute.
 */
using Selbera.Comm.Data.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using Selbera.Comm;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Selbera.Comm.Devices.FlukeTemperatureController.Interface;
using Selbera.Comm.Devices.FlukeTemperatureController.Base;


namespace Selbera.Comm.Devices.FlukeTemperatureController
{
    /// <summary>
    /// Dry-well model with scan rate; its command and parse logic match the 7321 but it derives
    /// from DryWellBase.
    /// </summary>
    public class Fluke9103 : DryWellBase, IFlukeTemperatureControllerScanRate
    {
        #region Ctor
        public Fluke9103(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity) { }
        #endregion
        #region Ctor
        public Fluke9103(string serialPortName) : base(serialPortName) { }
        #endregion
        #region Ctor
        public Fluke9103(CommSettings settings) : base(settings) { }
        #endregion
        #region Ctor
        public Fluke9103(ICommClient commInstance) : base(commInstance) { }
        #endregion
        #region IDevice
        #region ConstructDefaultInfo
        /// <summary>
        /// Defaults are used when the caller gives no explicit port settings.
        /// </summary>
        protected override void ConstructDefaultInfo()
        {
            // Port defaults of 2400 baud, 8 data bits, one stop bit and no parity.
            base.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 2400, 8, StopBits.One, Parity.None));

            Name = "9103";
            SN = string.Empty;
            Tag = new object();
            Policy = new Selbera.Comm.Commander.iPolicy(1000, 500, 1);
            CmdPostfixs = new char[] { '\r' };
            RetryCount = 3;
            RetryTimeSpan = 300;
        }
        #endregion
        #region Standby
        /// <summary>
        /// Standby is a 30 °C set point.
        /// </summary>
        public override iResponse Standby()
        {
            return SetTargetTemperature((new Temperature(30, TemperatureUnit.C)));
        }
        #endregion
        #endregion 

        #region Public functions
        #region SetScanFunction
        public iResponse SetScanFunction(bool isOpen)
        {
            // "sc=on" enables scanning and "sc=of" disables it; nothing is read back.
            string cmd = isOpen ? "sc=on" : "sc=of";

            return new iResponse(new List<Selbera.Comm.Commander.iResult> { base.Execute(cmd) });
        }
        #endregion
        #region SetScanRate
        public iResponse SetScanRate(Temperature targetT)
        {
            List<Selbera.Comm.Commander.iResult> allResults = new List<Selbera.Comm.Commander.iResult>();
            // An empty target returns Fault4000 before any command is sent.
            if (Temperature.IsEmpty(targetT))
                return new iResponse(allResults, iErrorCode.Fault4000);

            Temperature targetTChecked = targetT;
            if (targetT.Unit != TemperatureUnit.C &&
               targetT.Unit != TemperatureUnit.F)
            {
                // A unit other than C or F is turned into a Celsius rate with the span conversion,
                // which converts a difference and not an absolute point.
                targetTChecked = targetT.ToUnit_Span(TemperatureUnit.C);
            }
            // Three decimals, so the number sent equals the number later compared.
            targetTChecked.Value = iAnalyzer.FixedLengthRound(targetTChecked.Value, 3);

            // The unit goes out before the rate so the rate is read in it.
            if (targetTChecked.Unit == TemperatureUnit.C)
                allResults.Add(base.Execute("u=C"));
            else if (targetTChecked.Unit == TemperatureUnit.F)
                allResults.Add(base.Execute("u=F"));

            // Invariant culture keeps the decimal point a period whatever the host locale; for
            // example, 0.5 is sent as "sr=0.5".
            allResults.Add(base.Execute("sr=" + targetTChecked.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)));

            iResponse<Temperature> responseGetSR = GetScanRate();
            allResults.AddRange(responseGetSR.Content);

            // The readback must match both value and unit; otherwise Fault5000 is returned, and
            // all results are still included.
            if (targetTChecked == responseGetSR.Result)
                return new iResponse(allResults);
            else
                return new iResponse(allResults, iErrorCode.Fault5000);
        }
        #endregion
        #region GetScanRate
        public iResponse<Temperature> GetScanRate()
        {
            AnalyseReturnValueHandler_Fluke<Temperature> ah = delegate(string returnValue, out Temperature result, out iErrorCode errorCode)
            {
                result = Temperature.Empty;
                errorCode = iErrorCode.Empty;

                // Fault2002 marks a reply that does not start with "srat:".
                if (!returnValue.StartsWith("srat:"))
                {
                    errorCode = iErrorCode.Fault2002;
                    return false;
                }
                string temperatureStr = returnValue.Replace("srat:", "").Trim();
                // The unit comes from the letter in the reply, with C checked before F.
                if (temperatureStr.Contains("C"))
                {
                    result.Unit = TemperatureUnit.C;
                }
                else if (temperatureStr.Contains("F"))
                {
                    result.Unit = TemperatureUnit.F;
                }
                string[] descript = temperatureStr.Split(' ');
                double d = double.NaN;
                // Only the first space-separated token is parsed; if it is not a number, Fault2003
                // is returned.
                if (descript.Count() == 0 || !Selbera.Domain.DataProcessing.DataConverter.ICStringToDouble(descript[0], out d))
                {
                    errorCode = iErrorCode.Fault2003;
                    return false;
                }
                result.Value = d;
                return true;
            };

            // The handler is run by OnExecute on the reply to "sr".
            return base.OnExecute(ah, "sr");
        }
        #endregion
        #endregion
    }
}
