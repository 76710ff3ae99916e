/*
 * Drives two Fluke baths over a serial link. Both classes set the same defaults and park the bath
 * at 30 °C on standby. The defaults are 2400 baud with 8 data bits, one stop bit and no parity,
 * commands ended by a carriage return, and 3 retries with a span of 300. Fluke7321 adds scan-rate
 * control: SetScanRate sends a unit command and then the rate, then calls GetScanRate to read the
 * rate back and compare it, so the write always comes before the read. Fluke7320 has no scan rate
 * and matches device types by substring.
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
    /// Bath model with scan-rate support; range, standby and command execution come from
    /// ThermostaicBathBase.
    /// </summary>
    public class Fluke7321 : ThermostaicBathBase, IFlukeTemperatureControllerScanRate
    {
        #region Ctor
        public Fluke7321(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity) { }
        #endregion
        #region Ctor
        public Fluke7321(string serialPortName) : base(serialPortName) { }
        #endregion
        #region Ctor
        public Fluke7321(CommSettings settings) : base(settings) { }
        #endregion
        #region Ctor
        public Fluke7321(ICommClient commInstance) : base(commInstance) { }
        #endregion
        #region IDevice
        #region ConstructDefaultInfo
        /// <summary>
        /// Fills in the defaults the base uses when no explicit settings override them.
        /// </summary>
        protected override void ConstructDefaultInfo()
        {
            // Port defaults of 2400 baud, 8 data bits, one stop bit and no parity; the three
            // leading flags are passed as given.
            base.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 2400, 8, StopBits.One, Parity.None));

            Name = "7321";
            SN = string.Empty;
            Tag = new object();
            Policy = new Selbera.Comm.Commander.iPolicy(1000, 500, 1);
            // Every command sent to the bath is terminated with a carriage return.
            CmdPostfixs = new char[] { '\r' };
            RetryCount = 3;
            RetryTimeSpan = 300;
        }
        #endregion
        #region Standby
        /// <summary>
        /// Standby means a 30 °C set point, so standby costs the same calls as
        /// SetTargetTemperature.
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
            // Sends only the switch command, so the state of the scan function is never read back
            // here.
            string cmd = isOpen ? "sc=on" : "sc=of";

            return new iResponse(new List<Selbera.Comm.Commander.iResult> { base.Execute(cmd) });
        }
        #endregion
        #region SetScanRate
        public iResponse SetScanRate(Temperature targetT)
        {
            List<Selbera.Comm.Commander.iResult> allResults = new List<Selbera.Comm.Commander.iResult>();
            // An empty temperature fails with Fault4000 before anything is sent, and the result
            // list is empty.
            if (Temperature.IsEmpty(targetT))
                return new iResponse(allResults, iErrorCode.Fault4000);

            Temperature targetTChecked = targetT;  
            if (targetT.Unit != TemperatureUnit.C &&
               targetT.Unit != TemperatureUnit.F)
            { 
                // Units other than C and F are converted to Celsius with the span conversion,
                // since a rate is a temperature step and not a point.
                targetTChecked = targetT.ToUnit_Span(TemperatureUnit.C);
            } 
            // Rounds to three decimals so the value sent and the value compared after readback are
            // the same number, e.g. 0.12345 becomes 0.123.
            targetTChecked.Value = iAnalyzer.FixedLengthRound(targetTChecked.Value, 3);

            // The unit is set first so the device reads the following number in that unit.
            if (targetTChecked.Unit == TemperatureUnit.C)
                allResults.Add(base.Execute("u=C"));
            else if (targetTChecked.Unit == TemperatureUnit.F)
                allResults.Add(base.Execute("u=F"));

            allResults.Add(base.Execute("sr=" + targetTChecked.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)));

            // Reads the rate back; its results are appended so the caller sees every exchange in
            // order.
            iResponse<Temperature> responseGetSR = GetScanRate();
            allResults.AddRange(responseGetSR.Content);

            // Success needs the readback to equal the sent value in both value and unit; any
            // difference, including a failed read, gives Fault5000.
            if (targetTChecked == responseGetSR.Result)
                return new iResponse(allResults);
            else
                return new iResponse(allResults, iErrorCode.Fault5000);
        }
        #endregion
        #region GetScanRate
        public iResponse<Temperature> GetScanRate()
        {
            // Parses a reply such as "srat: 0.5 C": the prefix is stripped to "0.5 C", C sets the
            // unit, and the first space-separated token 0.5 becomes the value.
            AnalyseReturnValueHandler_Fluke<Temperature> ah = delegate(string returnValue, out Temperature result, out iErrorCode errorCode)
            {
                result = Temperature.Empty;
                errorCode = iErrorCode.Empty;

                // A reply without the "srat:" prefix is Fault2002.
                if (!returnValue.StartsWith("srat:"))
                {
                    errorCode = iErrorCode.Fault2002;
                    return false;
                }
                string temperatureStr = returnValue.Replace("srat:", "").Trim();
                // C is tested before F, so a string holding both letters is read as Celsius; with
                // neither, the unit stays as in Temperature.Empty.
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
                // The number is parsed with the invariant culture, matching the "sr=" command.
                if (descript.Count() == 0 || !Selbera.Domain.DataProcessing.DataConverter.ICStringToDouble(descript[0], out d))
                {
                    errorCode = iErrorCode.Fault2003;
                    return false;
                }
                result.Value = d;
                return true;
            };

            // The handler is passed to OnExecute together with the query "sr".
            return base.OnExecute(ah, "sr");
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// Bath model without scan rate; it shares the 7321's defaults.
    /// </summary>
    public class Fluke7320 : ThermostaicBathBase
    {
        #region Ctor
        public Fluke7320(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity) { }
        #endregion
        #region Ctor
        public Fluke7320(string serialPortName) : base(serialPortName) { }
        #endregion
        #region Ctor
        public Fluke7320(CommSettings settings) : base(settings) { }
        #endregion
        #region Ctor
        public Fluke7320(ICommClient commInstance) : base(commInstance) { }
        #endregion
        #region IDevice
        #region ConstructDefaultInfo
        protected override void ConstructDefaultInfo()
        {
            base.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 2400, 8, StopBits.One, Parity.None));

            Name = "7320";
            SN = string.Empty;
            Tag = new object();
            Policy = new Selbera.Comm.Commander.iPolicy(1000, 500, 1);
            CmdPostfixs = new char[] { '\r' };
            RetryCount = 3;
            RetryTimeSpan = 300;
        }
        #endregion
        #region Standby
        public override iResponse Standby()
        {
            return SetTargetTemperature((new Temperature(30, TemperatureUnit.C)));
        }
        #endregion
        #region isEqualDevType
        /// <summary>
        /// Substring match, so any type string containing "7320" or "2100" is accepted; for
        /// example, "17320" also matches.
        /// </summary>
        protected override bool isEqualDevType(string devType)
        {
            if (devType.Contains(Name)||devType.Contains("2100"))
                return true;
            return false;
        }
        #endregion

        #endregion
    }
}
