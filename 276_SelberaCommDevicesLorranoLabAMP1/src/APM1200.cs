/*
 * Drives a barometer over an IP link, over a serial port or through a shared comm client by
 * sending AT-style text commands and parsing the text replies. Every constructor hands the link to
 * SCPIBaseDevice and then calls ConstructDefaultInfo, which sets the default serial settings, the
 * CR LF postfix and the policy that later calls rely on. Query methods pass a command and a
 * parsing delegate to OnExecute, and the delegate reads the first reply line. SetPressureUnit
 * instead runs its own retry loop around Execute and AnalyseResult. The private helpers translate
 * between PressureUnit values, the device's numeric unit IDs and the unit text found in pressure
 * replies.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net;
using System.Threading;

using Selbera.Comm.Commander;
using Selbera.Comm.Common;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Mechanics;

using System.Text.RegularExpressions;

#endregion

namespace Selbera.Comm.Devices.LorranoLabAMP1200
{
    /// <summary>
    /// Zoglab AMP1200 Barometer.
    /// </summary>
    public class APM1200 : SCPIBaseDevice
    {
        #region Definitions

        /// <summary>
        /// Marker the device puts in a reply to accept a command. Every parser removes it before
        /// reading values, and SetPressureUnit and GetBarometerPressure treat a reply without it as
        /// a failure.
        /// </summary>
        private const string SEND_SUCCESS = "OK!";

        #endregion

        #region Constructions

        /// <summary>
        /// Initialization for telnet.
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        /// <param name="isConnectionOriented"></param>
        public APM1200(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Initialization for telnet.
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        public APM1200(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Initialization for serial port.
        /// </summary>
        /// <param name="serialPortName"></param>
        /// <param name="baudrate"></param>
        /// <param name="databits"></param>
        /// <param name="stopBits"></param>
        /// <param name="parity"></param>
        public APM1200(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Initialization for serial port, best for the device.
        /// Baudrate is 9600, databits is 8, stopbits is one and no parity.
        /// </summary>
        /// <param name="serialPortName"></param>
        public APM1200(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            // Passes the same 9600, 8, one, none settings that ConstructDefaultInfo also registers
            // as defaults, so both agree for this constructor.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Initialize with CommSettings.
        /// </summary>
        /// <param name="settings"></param>
        public APM1200(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Initialization with an existed commInstance. The commInstance can be passed when using
        /// multiple instruments.
        /// </summary>
        /// <param name="commInstance"></param>
        public APM1200(ICommClient commInstance)
            : base(commInstance)
        {
            // The shared client is used as given, and ConstructDefaultInfo still records this
            // device's default settings and policy on top of it.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Construct default info of this device.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Runs after every base constructor, so these defaults apply no matter which link type
            // was chosen.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));

            Name         = "AMP1200";
            SN           = String.Empty;
            Tag          = new Object();
            CmdPostfixs  = new char[] { '\r', '\n' };

            // The three policy values are passed as they stand. SetPressureUnit reads RetryCount
            // and RetryTimeSpan from the base class when it retries.
            Policy = new iPolicy(2000, 500, 3);
        }

        #endregion

        #region SCPI Commands

        #region Identifications

        /// <summary>
        /// Get the serial number of the device.
        /// </summary>
        /// <returns></returns>
        public iResponse<String> GetSerialNumber()
        {
            String cmd = "AT*TakeInfo";
            return this.OnExecute<String>(
                new AnalyseReturnValueHandler<String>(
                    delegate(String[] returnValue, out string result)
                    {
                        result = String.Empty;
                        
                        // The echoed command is replaced by a space and OK! is removed before
                        // searching. Only the first reply line is parsed, and any later lines are
                        // ignored.
                        String value = returnValue[0].Replace(cmd, " ").Replace(SEND_SUCCESS, "").Trim();
                        Int32 index1 = value.IndexOf("DeviceID:");
                        Int32 index2 = value.IndexOf("Manufacturer:");
                        // Both labels must be present with DeviceID first, otherwise the substring
                        // length would be negative. A missing label leaves the result empty and
                        // reports failure.
                        if (index1 > -1 && index2 > -1 && index2 > index1)
                        {
                            // 9 is the length of "DeviceID:", and the text between that label and
                            // "Manufacturer:" is taken. For example, "DeviceID: ABC Manufacturer:
                            // XYZ" gives " ABC ", which becomes "ABC" after trimming.
                            String modelString = value.Substring(index1 + 9, index2 - index1 - 9);

                            if (modelString.Length > 0)
                            {
                                result = modelString.Trim();
                                return true;
                            }
                        }

                        return false;
                    }
                ), cmd);
        }

        /// <summary>
        /// Get the model of the device.
        /// </summary>
        /// <returns></returns>
        public iResponse<String> GetModel()
        {
            // Answers with a fixed model string and an empty result list without contacting the
            // device.
            return new iResponse<string>(new List<iResult>(), "AMP1200");
        }

        /// <summary>
        /// Get the version of the device.
        /// </summary>
        /// <returns></returns>
        public iResponse<String> GetVersion()
        {
            String cmd = "AT*TakeInfo";
            return this.OnExecute<String>(
                new AnalyseReturnValueHandler<String>(
                    delegate(String[] returnValue, out string result)
                    {
                        result = String.Empty;

                        String value = returnValue[0].Replace(cmd, " ").Replace(SEND_SUCCESS, "").Trim();
                        Int32 index1 = value.IndexOf("Ver:");
                        if (index1 > -1)
                        {
                            // 4 is the length of "Ver:". Everything after the first "Ver:" up to
                            // the end of the line becomes the version, so "Ver: X" yields "X".
                            String verString = value.Substring(index1 + 4);
                            if (verString.Length > 0)
                            {
                                result = verString.Trim();
                                return true;
                            }
                        }
                        
                        return false;
                    }
                ), cmd);
        }

        #endregion

        #region Mechanics

        /// <summary>
        /// Get the range of the barometer measurements.
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureRange> GetRange()
        {
            // Returns a fixed range built from constant values in hPa, and no command is sent.
            return new iResponse<PressureRange>(new List<iResult>(), new PressureRange(500, 1000, PressureUnit.hPa));
        }

        /// <summary>
        /// Set the measurement unit.
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public iResponse SetPressureUnit(Unit unit)
        {
            String cmd = "AT+SetUnit";
            // Units with no numeric ID, such as bar or mH2O, are rejected with Fault4000 before
            // anything is sent, even though GetUnitFromString can report them in readings.
            Int32 unitID = GetUnitIDFromUnit(unit);
            if (unitID == -1)
            {
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            }

            List<iResult> results = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            // Each pass sends the command with the ID appended, for example "AT+SetUnit:1" for
            // hPa, and only a reply containing OK! ends the loop early. With a RetryCount of 3 the
            // command is sent at most four times, sleeping RetryTimeSpan between attempts.
            for (Int32 count = 0; ; )
            {
                iResult innerRes = this.Execute(String.Format("{0}:{1}", cmd, unitID));
                results.Add(innerRes);

                String returnValue = String.Empty;
                // When AnalyseResult fails, the error code it produced is kept. A parsed reply
                // without OK! is recorded as Fault3002, and every attempt's result is collected in
                // results.
                if (this.AnalyseResult(out returnValue, out errorCode, innerRes))
                {
                    if (returnValue.Contains(SEND_SUCCESS))
                    {
                        return new iResponse(results);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                    }
                }

                count++;
                if (count > this.RetryCount)
                {
                    break;
                }

                Thread.Sleep(this.RetryTimeSpan);
            }

            // After the last attempt, the response carries the results of all attempts and the
            // error code from the final one.
            return new iResponse(results, errorCode);
        }

        /// <summary>
        /// Get barometer pressure measurement.
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetBarometerPressure()
        {
            String cmd = "AT*ReadPressure";

            return this.OnExecute<Pressure>(
                new AnalyseReturnValueHandler<Pressure>(
                    delegate(String[] returnValue, out Pressure result)
                    {
                        result = Pressure.Empty;
                        // A reply without OK! counts as a failed reading even if it contains a
                        // number.
                        if (returnValue[0].Contains(SEND_SUCCESS))
                        {
                            //remove the cmd and send_success, trim the value
                            String value   = returnValue[0].Replace(cmd, " ").Replace(SEND_SUCCESS, " ").Trim();
                            if (!String.IsNullOrEmpty(value))
                            {
                                //remove header
                                String[] values = value.Split(':');
                                // Only the text between the first and second colon is examined, so
                                // "Pressure: 1013.25 hPa" gives " 1013.25 hPa". A reply with no
                                // colon fails here.
                                if (values.Length > 1)
                                {
                                    //find number and characters
                                    String unitNumberPattern = @"(-?\d+(\.\d+)?)\s*(\w+)";

                                    //read line
                                    Match match = Regex.Match(values[1], unitNumberPattern);
                                    // The pattern takes an optional minus sign, digits with an
                                    // optional fraction, then a unit word after optional
                                    // whitespace. In " 1013.25 hPa", group 1 is "1013.25" and
                                    // group 3 is "hPa".
                                    if (match.Success)
                                    {
                                        Double pressure = match.Groups[1].Value.ICStringToDouble();
                                        // Unit text not listed in GetUnitFromString maps to
                                        // PressureUnit.unknown.
                                        Unit unit       = GetUnitFromString(match.Groups[3].Value);

                                        // The reading is accepted only when the number is not NaN
                                        // and the unit is not empty. Otherwise Pressure.Empty is
                                        // returned with failure.
                                        if (!Double.IsNaN(pressure) && !unit.IsEmpty())
                                        {
                                            result = new Pressure(pressure, unit);
                                            return true;
                                        }
                                    }
                                }
                            }
                        }

                        return false;
                    }), cmd);

        }

        #endregion

        #endregion

        #region IDevice Members

        /// <summary>
        /// Check if this device exists.
        /// </summary>
        /// <returns></returns>
        public override bool IsExist()
        {
            iResponse<String> returnValue = this.GetSerialNumber();
            // Existence means the serial-number query succeeded and the DeviceID text it parsed
            // contains "APM1200". A failed query yields false.
            return (returnValue.IsCorrect && returnValue.Result.Contains("APM1200"));
        }

        /// <summary>
        /// Get serial number of this device.
        /// </summary>
        /// <returns></returns>
        public override string GetSN()
        {
            iResponse<String> returnValue = this.GetSerialNumber();
            // A failed query gives an empty string instead of an error.
            if (returnValue.IsCorrect)
            {
                return returnValue.Result;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Get this device's name.
        /// </summary>
        /// <returns></returns>
        public override string GetName()
        {
            // The same fixed name is returned by ToString.
            return "ZOGLAB AMP1200";
        }

        /// <summary>
        /// Returns device name.
        /// </summary>
        /// <returns></returns>
        public override String ToString()
        {
            return GetName();
        }

        #endregion

        #region Private Utilities

        /// <summary>
        /// Gets Unit ID number from unit.
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        private Int32 GetUnitIDFromUnit(Unit unit)
        {
            // IDs 0 to 7 are the values appended to AT+SetUnit. GetUnitFromNumber holds the same
            // table in reverse, so the two must change together.
            if (unit == PressureUnit.psi)
            {
                return 0;
            }
            else if (unit == PressureUnit.hPa)
            {
                return 1;
            }
            else if (unit == PressureUnit.mbar)
            {
                return 2;
            }
            else if (unit == PressureUnit.kPa)
            {
                return 3;
            }
            else if (unit == PressureUnit.MPa)
            {
                return 4;
            }
            else if (unit == PressureUnit.inHg)
            {
                return 5;
            }
            else if (unit == PressureUnit.mmHg)
            {
                return 6;
            }
            else if (unit == PressureUnit.mmH2O)
            {
                return 7;
            }
            else
            {
                // -1 tells SetPressureUnit that the unit has no device ID.
                return -1;
            }
        }

        /// <summary>
        /// Get unit from number.
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        private Unit GetUnitFromNumber(Int32 unit)
        {
            switch (unit)
            {
                case 0: return PressureUnit.psi;
                case 1: return PressureUnit.hPa;
                case 2: return PressureUnit.mbar;
                case 3: return PressureUnit.kPa;
                case 4: return PressureUnit.MPa;
                case 5: return PressureUnit.inHg;
                case 6: return PressureUnit.mmHg;
                case 7: return PressureUnit.mmH2O;
                default: return PressureUnit.unknown;
            }
        }

        /// <summary>
        /// Get unit from string.
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        private Unit GetUnitFromString(String unit)
        {
            // Matching is an exact, case-sensitive comparison on the unit word from a pressure
            // reply. "mH2O" maps to PressureUnit.mH2O_20C, and "bar" and "mH2O" have no
            // counterpart in GetUnitIDFromUnit.
            switch (unit)
            {
                case "hPa": return PressureUnit.hPa;
                case "kPa": return PressureUnit.kPa;
                case "MPa": return PressureUnit.MPa;
                case "mH2O": return PressureUnit.mH2O_20C;
                case "mmHg": return PressureUnit.mmHg;
                case "bar": return PressureUnit.bar;
                case "mbar": return PressureUnit.mbar;
                case "inHg": return PressureUnit.inHg;
                case "psi": return PressureUnit.psi;
                case "mmH2O": return PressureUnit.mmH2O;
                default: return PressureUnit.unknown;
            }
        }

        #endregion
    }
}
