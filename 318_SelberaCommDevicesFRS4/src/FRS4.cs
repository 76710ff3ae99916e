/*
 * Drives a pressure controller through short text commands sent over a network or serial link
 * provided by the base device class. Each public operation builds a command string and hands it,
 * often with a delegate that parses the reply, to OnExecute or OnExecuteCheckError; the result
 * comes back as an iResponse carrying the accumulated result entries and an error code. Two pieces
 * of state are shared: the unit map filled at construction, and the cached pressure unit that
 * GetPressure attaches to readings. Composite reads run several single queries one after another
 * and merge their result lists, and SetTargetPressure relies on a fixed mode sequence around the
 * setpoint write.
 */
#region

using System;
using System.Linq;
using System.Net;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using System.Text;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Mechanics;
using Selbera.Comm.Devices;

#endregion

namespace Selbera.Comm.Devices.FRS4
{
    /// <summary>
    /// define upside controller device
    /// </summary>
    public class FRS4
        : SCPIBaseDevice,IVersionStringReadable, IPressureUnitModifiable,
        IPressureControlModeModifiable, IPressureRangeReadable,
        IPressureMeasurementReadable, IPressureSetValueModifiable,
        IPressureTypeModifiable, IPressureStableStateReadable,
        IPressureControllerDataReadable_PressureData, IPressureControllerDataReadable_AllData
    {

        #region variable definitions
        /// <summary>
        ///  pressure units and the unit strings the device understands:
        ///  PA, HPA, KPA, MPA, MBAR, BAR, MMH20, CMH20, MH20, MMHG, PSI, TORR
        /// </summary>
        private Dictionary<Unit, string> unitList = new Dictionary<Unit, string>();
        #endregion

        #region constructors

        /// <summary>
        /// Constructor for the FRS4 device
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        /// <param name="isConnectionOriented"></param>
        public FRS4(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Every constructor ends here, so the unit map, terminator, policy and default
            // settings are set up whichever transport is chosen.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Constructor for the FRS4 device
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        public FRS4(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        ///  Constructor for the FRS4 device
        /// </summary>
        /// <param name="serialPortName"></param>
        /// <param name="baudrate"></param>
        /// <param name="databits"></param>
        /// <param name="stopBits"></param>
        /// <param name="parity"></param>
        public FRS4(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Constructor for the FRS4 device
        /// </summary>
        /// <param name="serialPortName"></param>
        public FRS4(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(true, true, true
                            , 9600
                            , 8
                            , StopBits.Two
                            , Parity.None
                            ))
        {
            // This constructor passes its own 9600-baud, two-stop-bit settings to the base.
            // ConstructDefaultInfo then registers a different default set (19200 baud, one stop
            // bit) on the same instance.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Constructor for the FRS4 device
        /// </summary>
        /// <param name="settings"></param>
        public FRS4(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Constructor for the FRS4 device
        /// </summary>
        /// <param name="commInstance"></param>
        public FRS4(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Must run only once per instance. Dictionary.Add throws ArgumentException on a duplicate
        /// key, so a second call on the same object would fail at the first Add.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Each pair links a library unit to the uppercase token used in UNIT commands and
            // replies. ConvertToDeviceUnit reads the map forward and ConvertToXmasUnit reads it
            // backward. A unit missing here is rejected by SetPressureUnit and cannot be
            // recognised by GetPressureUnit.
            this.unitList.Add(PressureUnit.Pa, "PA");
            this.unitList.Add(PressureUnit.hPa, "HPA");
            this.unitList.Add(PressureUnit.kPa, "KPA");
            this.unitList.Add(PressureUnit.MPa, "MPA");
            this.unitList.Add(PressureUnit.mbar, "MBAR");
            this.unitList.Add(PressureUnit.bar, "BAR");
            this.unitList.Add(PressureUnit.mmH2O_20C, "MMH20");
            this.unitList.Add(PressureUnit.cmH2O_20C, "CMH20");
            this.unitList.Add(PressureUnit.mH2O_20C, "MH20");
            this.unitList.Add(PressureUnit.mmHg, "MMHG");
            this.unitList.Add(PressureUnit.psi, "PSI");
            this.unitList.Add(PressureUnit.torr, "TORR");

            SetDefaultDeviceCommSettings(
                new DefaultDeviceCommSettings(false, false, true, 19200, 8, StopBits.One, Parity.None)
                );

            // other settings
            Name = "FRS4";
            SN = string.Empty;
            Tag = new object();
            // Carriage return terminates every command and is also handed to the policy built on
            // the next line, so it has to be assigned first.
            CmdPostfixs = new[] { '\r' };
            Policy = new iPolicy(3000, 50, 1, CmdPostfixs);
            // Writes to the live comm instance's settings, which relies on the base constructor
            // having already created CommInstance.
            CommInstance.Settings.Encoding = Encoding.UTF8;
            // Base-level retries are switched off here; Vent adds its own single retry on top of
            // this.
            RetryCount = 0;
            RetryTimeSpan = 300;
        }
        #endregion

        #region [#5]IVersionStringReadable
        public iResponse<string> GetVersion()
        {
            // The *IDN? reply is treated as comma-separated fields, and the version is the fourth
            // field trimmed. For example, "A,B,C,D " yields "D".
            return this.OnExecute<string>((string[] returnValue, out string result) =>
            {
                result = string.Empty;
                if (returnValue != null && returnValue.Length > 0)
                {
                    string[] strings = returnValue[0].Split(',');
                    // Fails unless there are at least four fields and the fourth is non-empty;
                    // result then stays empty.
                    if (strings != null && strings.Length > 3 && !string.IsNullOrEmpty(strings[3]))
                    {
                        result = strings[3].Trim();
                        return true;
                    }
                }
                return false;
            }, "*IDN?");
        }

        /// <summary>
        /// read device type from the identification string
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetDevType()
        {
            // Device type is the first two *IDN? fields joined with no separator, so
            // "MAKER,MODEL,123,1.0" gives "MAKERMODEL". IsExist and GetName both rely on this
            // string.
            return this.OnExecute<string>((string[] returnValue, out string result) =>
            {
                result = string.Empty;
                if (returnValue != null && returnValue.Length > 0)
                {
                    string[] strings = returnValue[0].Split(',');
                    // Only the field count is checked and the fields are not trimmed, so any space
                    // after the first comma stays inside the returned type.
                    if (strings != null && strings.Length > 3)
                    {
                        result = strings[0] + strings[1];
                        return true;
                    }
                }
                return false;
            }, "*IDN?");
        }

        public iResponse<string> GetSerialNumber()
        {
            // Serial number is the third *IDN? field, trimmed.
            return this.OnExecute<string>((string[] returnValue, out string result) =>
            {
                result = string.Empty;
                if (returnValue != null && returnValue.Length > 0)
                {
                    string[] strings = returnValue[0].Split(',');
                    if (strings != null && strings.Length > 3)
                    {
                        // An empty serial field counts as a failed read, even when the reply has
                        // enough fields.
                        if (!string.IsNullOrEmpty(strings[2]))
                        {
                            result = strings[2].Trim();
                            return true;
                        }
                    }
                }
                return false;
            }, "*IDN?");
        }


        #endregion

        #region IPressureUnitModifiable

        /// <summary>
        /// read upside  pressure unit from device;
        /// </summary>
        /// <returns></returns>
        public iResponse<Unit> GetPressureUnit()
        {
            string cmdString = "UNIT?";
            // The first reply line is trimmed and mapped back through unitList, ignoring case, so
            // "kpa" and "KPA" both give PressureUnit.kPa.
            AnalyseReturnValueHandler<Unit> analyseReturnValue = (string[] returnValue, out Unit tempUnit) =>
            {
                string unitString = returnValue[0];
                if (unitString.Length > 0)
                {
                    Unit unit = ConvertToXmasUnit(unitString.Trim());
                    if (!unit.IsEmpty())
                    {
                        tempUnit = unit;
                        return true;
                    }
                }
                tempUnit = default(Unit);
                return false;
            };

            return this.OnExecute(analyseReturnValue, cmdString);
        }

        /// <summary>
        /// modify the pressure unit on device
        /// </summary>
        /// <returns></returns>
        public iResponse SetPressureUnit(Unit unit)
        {
            // The cached unit is stored before the unit is checked or sent. GetPressure tags later
            // readings with it without asking the device again.
            this.pressureUnit = unit;
            string unitString = this.ConvertToDeviceUnit(unit);
            // Units absent from unitList map to an empty string. The call then returns Fault4000
            // without sending anything.
            if (string.IsNullOrEmpty(unitString))
            {
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            }
            // For example, PressureUnit.bar produces "UNIT BAR".
            string cmdString = "UNIT " + unitString;
            return this.OnExecuteCheckError(cmdString);
        }

        #endregion

        #region IPressureControlModeModifiable

        /// <summary>
        /// read upside pressure control mode from device
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureControlMode> GetPressureControlMode()
        {
            string cmdString = "OUTPut:MODE?";
            AnalyseReturnValueHandler<PressureControlMode> analyseReturnValue = (string[] returnValue,out PressureControlMode result) =>
            {
                // The reply is uppercased and matched against the full words CONTROL, MEASURE and
                // VENT. Anything else, including a shortened form, yields UnKnown, and the handler
                // reports failure.
                result = ParsePressureControlMode(returnValue[0].ToUpper());
                return result != PressureControlMode.UnKnown;
            };

            return this.OnExecute(analyseReturnValue, cmdString);
        }

        /// <summary>
        /// set upside pressure control mode on device
        /// to set pressure control mode to one of CTRL,VENT,MEAS
        /// </summary>
        /// <returns>operation successful os not</returns>
        public iResponse SetPressureControlMode(PressureControlMode mode)
        {
            string containedString = string.Empty;
            if (mode == PressureControlMode.Measure)
            {
                containedString = "MEASure";
            }
            else if (mode == PressureControlMode.Control)
            {
                containedString = "CONTrol";
            }
            else if (mode == PressureControlMode.VENT)
            {
                containedString = "VENT";
            }
            else
            {
                // Any mode other than the three listed returns Fault4000, and no command is sent.
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000); ;
            }
            // The mixed-case words follow the long/short keyword style of the command set, for
            // example "OUTPut:MODE CONTrol".
            string cmdString = "OUTPut:MODE " + containedString;
            return this.OnExecuteCheckError(cmdString);
        }

        /// <summary>
        /// change pressure controller to control mode
        /// </summary>
        /// <returns></returns>
        public iResponse ChangeToPressureControl()
        {
            return SetPressureControlMode(PressureControlMode.Control);
        }

        /// <summary>
        /// change pressure controller to measure mode
        /// </summary>
        /// <returns></returns>
        public iResponse ChangeToPressureMeasure()
        {
            // SetTargetPressure calls this before writing a new setpoint.
            return SetPressureControlMode(PressureControlMode.Measure);
        }
        #endregion

        #region [#5]IPressureMeasurementReadable
        /// <summary>
        /// read upside current pressure from device
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetPressure()
        {
            // Collects the result entries of a unit query so they can be attached to the pressure
            // response.
            var result = new List<iResult>();

            // The device is asked for its unit only while the cache is unknown. Once a unit is
            // cached, here or by SetPressureUnit, later calls reuse it without sending UNIT?.
            if (this.pressureUnit == Unit.unknown)
            {
                var getPresssureUnit = this.GetPressureUnit();
                if (!getPresssureUnit.IsCorrect)
                {
                    result.AddRange(getPresssureUnit.Content);
                    // A failed unit query ends the call with Fault2001, and SENSe? is never sent.
                    return new iResponse<Pressure>(result, iErrorCode.Fault2001);
                }
                else
                {
                    pressureUnit = getPresssureUnit.Result;
                }
            }

            string cmdString = "SENSe?";
            AnalyseReturnValueHandler<Pressure> analyzeUpsideReturnValue = (string[] returnValue, out Pressure pressure) =>
            {
                if (returnValue != null && returnValue.Length > 0)
                {
                    double value = double.NaN;
                    // The reading is tagged with the cached unit as-is; no unit conversion is
                    // applied.
                    Unit unit2 = this.pressureUnit;
                    if (DataConverter.ICStringToDouble(returnValue[0].Trim(), out value))
                    {
                        // Rounding to seven decimals turns 1.234567891 into 1.2345679.
                        pressure = new Pressure(Math.Round(value, 7), unit2);
                        return true;
                    }
                }
                pressure = default(Pressure);
                return false;
            };
            var pressureResult = this.OnExecute(analyzeUpsideReturnValue, cmdString);
            // Any unit-query entries are appended after the measurement's own entries.
            pressureResult.Content.AddRange(result);
            return pressureResult;
        }

        /// <summary>
        /// read target pressure from device
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetTargetPressure()
        {
            // Unlike GetPressure, this queries the unit on every call and leaves the cached
            // pressureUnit untouched.
            var getPresssureUnit = this.GetPressureUnit();
            var result = new List<iResult>();
            result.AddRange(getPresssureUnit.Content);
            if (!getPresssureUnit.IsCorrect)
            {
                return new iResponse<Pressure>(result, iErrorCode.Fault2001);
            }

            string cmdString = "SOURce:PRESsure:LEVel?";
            AnalyseReturnValueHandler<Pressure> analyzeDownsideReturnValue = (string[] returnValue, out Pressure pressure) =>
            {
                if (returnValue != null && returnValue.Length > 0)
                {
                    double value = double.NaN;
                    Unit unit2 = getPresssureUnit.Result;
                    if (DataConverter.ICStringToDouble(returnValue[0].Trim(), out value))
                    {
                        pressure = new Pressure(Math.Round(value, 7), unit2);
                        return true;
                    }
                }
                pressure = default(Pressure);
                return false;
            };
            // The unit-query entries are appended after the setpoint query's entries, the same
            // order GetPressure uses.
            var pressureResult = this.OnExecute(analyzeDownsideReturnValue, cmdString);
            pressureResult.Content.AddRange(result);
            return pressureResult;
        }
        #endregion

        #region [#5]IPressureSetValueModifiable
        /// <summary>
        /// set target pressure
        /// change mode to CTRL
        /// </summary>
        /// <param name="pressure"></param>
        /// <returns></returns>
        public iResponse SetTargetPressure(Pressure pressure)
        {
            // Order matters: switch to measure mode (its result is ignored), write the level, and
            // switch to control only if the level was accepted. If the level write fails, the
            // device stays in measure mode and the level error is returned.
            this.ChangeToPressureMeasure();
            var result = this.SetTargetPressureValue(pressure.Value);
            if (result.IsCorrect)
            {
                string cmdString2 = "OUTPut:MODE CONTrol";
                return this.OnExecuteCheckError(cmdString2);
            }
            return result;
        }

        /// <summary>
        /// private method to  set target pressure
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private iResponse SetTargetPressureValue(double value)
        {
            // Only the numeric part goes into the command; the Pressure's unit is not part of it.
            // DoubleToICString is the writing counterpart of the ICStringToDouble used by the
            // readers.
            string cmdString = "SOURce:PRESsure:LEVel " + DataConverter.DoubleToICString(value);
            return this.OnExecuteCheckError(cmdString);
        }
        #endregion

        #region [#5]IPressureTypeModifiable
        public iResponse<PressureType> GetPressureType()
        {
            string cmdString = "SENSe:PRESsure:MODE?";
            AnalyseReturnValueHandler<PressureType> analyseReturnValue = (string[] returnValue, out PressureType result) =>
            {
                // Only an uppercased reply equal to GAUGE is recognised; any other reply gives
                // UnKnown and a failed parse.
                string text = returnValue[0].ToUpper();
                if (text.Equals("GAUGE"))
                {
                    result = PressureType.Gauge;
                    return true;
                }
                result = PressureType.UnKnown;
                return false;
            };
            return this.OnExecute(analyseReturnValue, cmdString);
        }

        public iResponse SetPressureType(PressureType type)
        {
            string containedString = string.Empty;
            // Gauge is the only type this driver can set; every other type returns Fault4000
            // without sending.
            if (type == PressureType.Gauge)
            {
                containedString = "GAUGe";
            }
            else
            {
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000); ;
            }
            string cmdString = "SENSe:PRESsure:MODE " + containedString;
            return this.OnExecuteCheckError(cmdString);
        }
        #endregion

        #region [#5]IPressureStableStateReadable
        public iResponse<PressureStableState> GetPressureStableState()
        {
            string cmdString = "STAT:OPERation:CONDition?";
            AnalyseReturnValueHandler<PressureStableState> analyzeUpsideReturnValue = (string[] returnValue, out PressureStableState result) =>
            {
                // The condition register reply is decoded by ParsePressureStableState. An
                // undecodable value gives UnKnown, which the handler reports as failure.
                result = this.ParsePressureStableState(returnValue[0]);
                return result != PressureStableState.UnKnown;
            };
            return this.OnExecute(analyzeUpsideReturnValue, cmdString);
        }

        public iResponse IsPressureStable()
        {
            // Turns the stable state into a pass/fail response. Stable succeeds, Unstable becomes
            // Fault3003, and a failed read passes its own error code through.
            var getStableStateResult = this.GetPressureStableState();
            if (getStableStateResult.IsCorrect)
            {
                if (getStableStateResult.Result == PressureStableState.Stable)
                {
                    return new iResponse(getStableStateResult.Content);
                }
                else
                {
                    return new iResponse(getStableStateResult.Content, iErrorCode.Fault3003);
                }
            }
            else
            {
                return new iResponse(getStableStateResult.Content, getStableStateResult.ErrorCode);
            }
        }

        #endregion

        #region [#5]IPressureControllerDataReadable

        public iResponse<PressureControllerData_PressureData> GetPressureControllerData_PressureData()
        {
            var result = new List<iResult>();
            // Starts from Empty, and each field is filled only when its own query succeeded.
            var controllData = PressureControllerData_PressureData.Empty;
            // Runs three queries in sequence: current pressure, target pressure (which sends its
            // own UNIT?), then stable state. A failure in one does not stop the others, and all
            // their result entries are merged.
            var getPressure = this.GetPressure();
            result.AddRange(getPressure.Content);
            if (getPressure.IsCorrect)
            {
                controllData.CurrentPressure = getPressure.Result;
            }
            var getTargetPressure = this.GetTargetPressure();
            result.AddRange(getTargetPressure.Content);
            if (getTargetPressure.IsCorrect)
            {
                controllData.TargetPressure = getTargetPressure.Result;
            }
            var getStableState = this.GetPressureStableState();
            result.AddRange(getStableState.Content);
            if (getStableState.IsCorrect)
            {
                controllData.StableState = getStableState.Result;
            }
            // Returned even when some queries failed; the fields of those queries keep their Empty
            // values.
            return new iResponse<PressureControllerData_PressureData>(result, controllData);
        }

        public iResponse<PressureControllerData_AllData> GetPressureControllerData_AllData()
        {
            var result = new List<iResult>();
            // Same pattern as the pressure-data read, but without the target-pressure query.
            var controllData = PressureControllerData_AllData.Empty;
            var getPressure = this.GetPressure();
            result.AddRange(getPressure.Content);
            if (getPressure.IsCorrect)
            {
                controllData.CurrentPressure = getPressure.Result;
            }
            var getStableState = this.GetPressureStableState();
            result.AddRange(getStableState.Content);
            if (getStableState.IsCorrect)
            {
                controllData.StableState = getStableState.Result;
            }
            return new iResponse<PressureControllerData_AllData>(result, controllData);
        }
        #endregion

        #region [#5]IPressureRangeReadable
        public iResponse<PressureRange> GetPressureRange()
        {
            // The unit is queried fresh each call. If that query fails, the call ends with
            // Fault2001 before the range is requested.
            var getPresssureUnit = this.GetPressureUnit();
            var result = new List<iResult>();
            result.AddRange(getPresssureUnit.Content);
            if (!getPresssureUnit.IsCorrect)
            {
                return new iResponse<PressureRange>(result, iErrorCode.Fault2001);
            }

            string cmdString = "OUTPut:PRESsure:RANGe?";
            AnalyseReturnValueHandler<PressureRange> analyzeUpsideReturnValue = (string[] returnValue, out PressureRange pressure) =>
            {
                if (returnValue != null && returnValue.Length > 0)
                {
                    double value = double.NaN;
                    Unit unit2 = getPresssureUnit.Result;
                    if (DataConverter.ICStringToDouble(returnValue[0].Trim(), out value))
                    {
                        var value2 = Math.Round(value, 7);
                        // The device reports a single magnitude, and the range is built symmetric
                        // around zero; a reply of "2.5" becomes -2.5 to 2.5 in the queried unit.
                        pressure = new PressureRange(-value2, value2, unit2);
                        return true;
                    }
                }
                pressure = default(PressureRange);
                return false;
            };
            var pressureRangeResult = this.OnExecute(analyzeUpsideReturnValue, cmdString);
            pressureRangeResult.Content.AddRange(result);
            return pressureRangeResult;
        }
        #endregion

        /// <summary>
        /// set pressure to vent
        /// if it fails, try again
        /// </summary>
        /// <returns></returns>
        public bool Vent()
        {
            // Makes at most two attempts: if the first VENT command fails, it waits 50 ms and
            // tries once more, then reports the second outcome.
            bool result = this.ChangeToPressureVent().IsCorrect;
            if (!result)
            {
                Thread.Sleep(50);
                result = this.ChangeToPressureVent().IsCorrect;
            }
            return result;
        }

        /// <summary>
        /// change upside pressure controller to VENT mode
        /// </summary>
        /// <returns></returns>
        public iResponse ChangeToPressureVent()
        {
            // Sends the same command SetPressureControlMode would for VENT, but directly.
            return this.OnExecuteCheckError("OUTPut:MODE VENT");
        }

        #region extand method
        /// <summary>
        /// Sets the system to remote mode.
        /// </summary>
        /// <returns></returns>
        public iResponse SetSystemToRemote()
        {
            // Puts the instrument under remote control; IsExist sends this before identifying the
            // device.
            string cmdString = "SYSTem:REMote";
            return this.OnExecuteCheckError(cmdString);
        }

        /// <summary>
        /// Sets the system to local mode.
        /// </summary>
        /// <returns></returns>
        public iResponse SetSystemToLocal()
        {
            string cmdString = "SYSTem:LOCal";
            return this.OnExecuteCheckError(cmdString);
        }
        /// <summary>
        /// show the device window
        /// </summary>
        /// <returns></returns>
        public iResponse SetSystemWindowShow()
        {
            // This window command and the hide command below take no argument and only return the
            // error-checked response.
            string cmdString = "SYSTem:WINdow:SHOW";
            return this.OnExecuteCheckError(cmdString);
        }
        /// <summary>
        /// hide the device window
        /// </summary>
        /// <returns></returns>
        public iResponse SetSystemWindowHide()
        {
            string cmdString = "SYSTem:WINdow:HIDE";
            return this.OnExecuteCheckError(cmdString);
        }
        #endregion extand method

        #region override methods
        /// <summary>
        /// override BaseDevice method to verify if this device really exist in physical
        /// </summary>
        /// <returns></returns>
        public override bool IsExist()
        {
            // set device to remote selection
            this.SetSystemToRemote();
            // The results of the remote and window-hide commands are ignored; only the
            // identification reply decides the outcome.
            this.SetSystemWindowHide();
            // read device type
            var getName = GetDevType();
            if (getName.IsCorrect)
            {
                // The device type, uppercased, must contain FCS545. For example,
                // "maker,fcs545-x,..." gives "MAKERFCS545-X" and passes; any other type or an
                // empty one returns false.
                if (!string.IsNullOrEmpty(getName.Result) && getName.Result.ToUpper().Contains("FCS545"))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// override BaseDevice method to set device name
        /// </summary>
        /// <returns></returns>
        public override string GetName()
        {
            // set device name
            var getName = GetDevType();
            if (getName.IsCorrect)
            {
                // Stores the read type in Name, replacing the "FRS4" set at construction; on
                // failure Name is left unchanged.
                Name = getName.Result;
                return getName.Result;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// override BaseDevice method to set device SN
        /// </summary>
        /// <returns></returns>
        public override string GetSN()
        {
            // set device SN
            var getsn = GetSerialNumber();
            if (getsn.IsCorrect)
            {
                // Stores the serial in SN; on failure SN keeps its previous value, which starts as
                // empty.
                SN = getsn.Result;
                return getsn.Result;
            }
            else
                return string.Empty;
        }
        #endregion

        #region private/internal method

        /// <summary>
        /// 将从FRS4返回的字符串解析为压力控制方式
        /// </summary>
        /// <param name="pressureControlMode"> 压力控制方式指令字符串</param>
        /// <returns></returns>
        private PressureControlMode ParsePressureControlMode(string pressureControlMode)
        {
            // Matching is case-insensitive and requires the whole word, so CONTROL, control and
            // Control all map to Control, but CONT does not.
            PressureControlMode mode = PressureControlMode.UnKnown;
            if (pressureControlMode.ToUpper().Equals("CONTROL"))
            {
                mode = PressureControlMode.Control;
            }
            else if (pressureControlMode.ToUpper().Equals("MEASURE"))
            {
                mode = PressureControlMode.Measure;
            }
            else if (pressureControlMode.ToUpper().Equals("VENT"))
            {
                mode = PressureControlMode.VENT;
            }
            return mode;
        }

        /// <summary>
        /// 将从FRS4返回的字符串解析为压力稳定状态
        /// </summary>
        /// <param name="pressureStableState">压力稳定状态指令字符串</param>
        /// <returns></returns>
        private PressureStableState ParsePressureStableState(string pressureStableState)
        {
            PressureStableState state = PressureStableState.UnKnown;
            int num;
            // If the reply is not an integer, num stays 0; its binary form "0" is too short, so
            // the state is UnKnown.
            int.TryParse(pressureStableState, out num);
            string text = null;
            // The number is written in binary and the second-lowest bit is inspected. For example,
            // 6 is "110", where that bit is 1, giving Unstable; 4 is "100", where it is 0, giving
            // Stable.
            string text2 = Convert.ToString(num, 2);
            // Values below 4 have binary forms of at most two digits, so text stays null and the
            // state is UnKnown even when the inspected bit is set.
            if (text2.Length > 2)
            {
                text = ((text2[text2.Length - 2] == '1') ? "0" : "1");
            }
            // A null text matches no case, so state keeps its initial UnKnown.
            switch (text)
            {
                case "0":
                    state = PressureStableState.Unstable;
                    break;
                case "1":
                    state = PressureStableState.Stable;
                    break;
            }
            return state;
        }

        /// <summary>
        /// get XmasUnit value from specify unit string
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public Unit ConvertToXmasUnit(string unit)
        {
            // Lookup is by value after uppercasing, so "psi" finds PressureUnit.psi; unmatched
            // tokens return Unit.unknown.
            if (this.unitList.ContainsValue(unit.ToUpper()))
            {
                // Each token in unitList is distinct, so at most one entry can match, and
                // FirstOrDefault returns that entry's key.
                return this.unitList.FirstOrDefault(t => t.Value == unit.ToUpper()).Key;
            }
            else
                return Unit.unknown;
        }

        /// <summary>
        /// transit global pressure unit to  upside understand units.
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public string ConvertToDeviceUnit(Unit unit)
        {
            // Returns an empty string for units not in the map; SetPressureUnit treats that as
            // Fault4000.
            if (this.unitList.ContainsKey(unit))
                return this.unitList[unit];
            else
                return string.Empty;
        }

        #endregion

        /// <summary>
        /// 默认使用的压力单位
        /// </summary>
        private Unit pressureUnit = Unit.unknown;
    }
}
