/*
 * Implements MPCBase's device operations that report success as a bool and, for reads, give their
 * value through an out parameter. Most reads send a command through Query, then pass the reply
 * lines to executeQuery, which runs a static or instance parser inside the execute wrapper. Most
 * writes build a command from Commands, often with FormatCmdText, and send it through Execute
 * inside the same wrapper. Parsers read reply lines by position, map fixed codes or words to
 * enums, and read the combined controller pressures as kPa. The network configuration read records
 * and rethrows exceptions; Restart polls the connection after its command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Selbera.Comm.Data.MPC;
using Selbera.Comm.HartProtocal;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;
using Selbera.Domain;
using Selbera.Comm.Data.Common;

using Selbera.Comm.Devices.Interface;
using Selbera.Comm.Common;
using Selbera.Comm.Core;
using System.Net;
using Selbera.Domain.Mathematics;

namespace Selbera.Comm.Devices
{
    public partial class MPCBase : SCPIBaseDevice,
        IVersionReadable,
        IVersionStringReadable,
        IDevTypeModifiable,
        ISerialNumberModifiable,
        IManufactureDateModifiable,
        ISystemDateTimeModifiable,
        IKeyboardLockable,
        IBuzzerSettable,
        ILanguageModifiable,
        IResettable,
        IRestartable,
        IPressureMeasurementReadable,
        IPressureControllerDataReadable_PressureData,
        IPressureControllerDataReadable_AllData,
        IPressureRangeReadable,
        IPressureRangeDetailedInfoReadable,
        ISupplyPressureMeasurementReadable,
        IVacuumPressureMeasurementReadable,
        IAtmosReadable,
        IPressureUnitModifiable,
        IPressureZeroable,
        IPressureSetValueModifiable,
        IPressureControlRangeModifiable,
        IPressureStableStateReadable,
        IPressureControlModeModifiable,
        IPressureTypeModifiable,
        IVentPressureModifiable,
        IVentable,
        ITemperatureMeasureValueReadable,
        IExternalPressureModuleSupportable,
        IMeasureItemChangable_mA,
        IMeasureItemChangable_V,
        IMeasureItemChangable_mV,
        IMeasureItemChangable_Switch,
        IMeasureValueReadable,
        IMeasureValueReadable_mA,
        IMeasureValueReadable_V,
        IMeasureValueReadable_mV,
        IMeasureValueReadable_Switch,
        I24VStateChangable
    {
        /// <summary>
        /// Parsers get every reply line and return their value through out. A custom delegate is
        /// needed because Func and the other generic delegates cannot declare out parameters.
        /// </summary>
        private delegate bool ReturnValueParser<T>(string[] returnValue, out T result);

        /// <summary>
        /// Runs the parser inside the shared execute wrapper so its outcome and any exception are
        /// handled like a device command; the parsed value is copied out after the wrapper returns,
        /// so result holds default(T) when the parser never ran.
        /// </summary>
        private bool executeQuery<T>(string[] returnValue, ReturnValueParser<T> parser, out T result)
        {
            // The local stands in for result because C# does not let an anonymous method use an
            // out parameter of its enclosing method; the closure writes value and the copy
            // follows.
            T value = default(T);
            Func<bool> func = delegate()
            {
                return parser(returnValue, out value);
            };
            // b is the wrapper's verdict on the parser call. The query itself already ran in the
            // caller, outside this wrapper.
            bool b = execute(func);
            result = value;
            return b;
        }

        #region pressure
        /// <summary>
        /// The combined controller reply is requested once and parsed as a whole. The PressureData
        /// overload below sends the same command and keeps only the pressures and the stable flag.
        /// </summary>
        public bool GetPressureControllerPressureData(out PressureControllerData_AllData  result)
        {
            string[] returnValue = Query(Commands.CMD_GetPressureCotrollerPressureData.cmd);
            return executeQuery<PressureControllerData_AllData>(returnValue, ParsePressureControllerAllData, out result);
        }
        /// <summary>
        /// Expects the first reply line as colon-separated fields: current pressure, electrical
        /// value or switch data, electrical unit, target pressure, stable flag, control mode and
        /// error code; fewer than eight fields fails at once with the empty result.
        /// </summary>
        static bool ParsePressureControllerAllData(string[] returnValue, out PressureControllerData_AllData result)
        {
            bool b = true;
            // This unit stays unknown; the current pressure, target pressure and switch points are
            // taken as kPa.
            Unit unit = Unit.unknown;
            // Starting from Empty means any field whose text fails to parse keeps its Empty value,
            // while the other fields are still filled in.
            result = PressureControllerData_AllData.Empty;
            // Only the first reply line is read. Example: '101.3:4.012:mA:100:1:1:0:x' gives a
            // current pressure of 101.3 kPa, 4.012 with unit mA, a target of 100 kPa, Stable,
            // Control and no error.
            string[] sData = returnValue[0].Split(':');
            // b is still true here, so only the field count can stop the parse.
            if (!b || sData.Length < 8) return false;
            double d1 = double.NaN;
            // A current pressure that will not parse clears b but does not stop the parse, so the
            // fields after it are still read.
            if (!iAnalyzer.ICStringToDouble(sData[0], out d1))
                b = false;
            else
                result.CurrentPressure = new Pressure(d1, PressureUnit.kPa);

            // When the unit field is "SW", the second field holds switch data instead of an
            // electrical reading, and the electrical value is set to NaN.
            if (sData[2] == "SW")
            {
                result.ElectricalUnit = sData[2];
                result.ElectricalValue = double.NaN;
                // Switch data is comma-separated: current state, then state and pressure of the
                // first action, then state and pressure of the second; fewer than five items
                // fails.
                string[] ss = sData[1].Split(',');
                // Example switch field '1,0,50.0,1,---': the current state is open, the first
                // action closes at 50 kPa, and the second action is Empty because its pressure
                // slot is '---'.
                if (ss.Length < 5)
                {
                    // A short list replaces SwitchValue with a new default instance and marks the
                    // failure; the top-level fields after this one are still parsed.
                    result.SwitchValue = new SwitchValue();
                    b = false;
                }
                else
                {
                    // "0" maps to closed and "1" to open; any other code fails the parse without
                    // stopping it.
                    if (ss[0].Equals("0"))
                        result.SwitchValue.CurrentStatus = OpenCloseState.close;
                    else if (ss[0].Equals("1"))
                        result.SwitchValue.CurrentStatus = OpenCloseState.open;
                    else
                        b = false;
                    double d2 = double.NaN;
                    // "---" in either the state or the pressure slot means no action value is set,
                    // which is not treated as an error.
                    if (ss[1] == "---" || ss[2] == "---")
                    {
                        result.SwitchValue.FitstActionValue = SwitchActionValue.Empty;
                    }
                    else if (!iAnalyzer.ICStringToDouble(ss[2], out d2))
                    {
                        // Neither slot was '---' but the pressure text failed to parse, so the
                        // action is cleared and the result fails.
                        result.SwitchValue.FitstActionValue = SwitchActionValue.Empty;
                        b = false;
                    }
                    else
                    {
                        // The action pressure is read as kPa. A state code other than '0' or '1'
                        // fails the parse and leaves FitstActionValue unassigned.
                        var pre = new Pressure(d2, PressureUnit.kPa);
                        if (ss[1].Equals("0"))
                            result.SwitchValue.FitstActionValue = new SwitchActionValue(OpenCloseState.close, pre);
                        else if (ss[1].Equals("1"))
                            result.SwitchValue.FitstActionValue = new SwitchActionValue(OpenCloseState.open, pre);
                        else
                            b = false;
                    }
                    // The second action uses items 3 and 4 under the same rules as the first.
                    double d3 = double.NaN;
                    if (ss[3] == "---" || ss[4] == "---")
                    {
                        result.SwitchValue.SecondActionValue = SwitchActionValue.Empty;
                    }
                    else if (!iAnalyzer.ICStringToDouble(ss[4], out d3))
                    {
                        result.SwitchValue.SecondActionValue = SwitchActionValue.Empty;
                        b = false;
                    }
                    else
                    {
                        var pre = new Pressure(d3, PressureUnit.kPa);
                        if (ss[3].Equals("0"))
                            result.SwitchValue.SecondActionValue = new SwitchActionValue(OpenCloseState.close, pre);
                        else if (ss[3].Equals("1"))
                            result.SwitchValue.SecondActionValue = new SwitchActionValue(OpenCloseState.open, pre);
                        else
                            b = false;
                    }
                }
            }
            else
            {
                // Any unit other than 'SW' is stored as given, and the second field is read as a
                // plain number; SwitchValue keeps its value from Empty.
                result.ElectricalUnit = sData[2];
                double d2 = double.NaN;
                if (!iAnalyzer.ICStringToDouble(sData[1], out d2))
                    b = false;
                else
                    result.ElectricalValue = d2;
            }
            // A target that cannot be parsed fails the result, but the remaining fields are still
            // filled in.
            double d4 = double.NaN;
            if (!iAnalyzer.ICStringToDouble(sData[3], out d4))
                b = false;
            else
                result.TargetPressure =new Pressure( d4, PressureUnit.kPa);

            // An unknown stable code sets UnKnown without failing the parse; the control mode
            // below is handled the same way.
            if (sData[4] == "0")
                result.StableState = PressureStableState.Unstable;
            else if (sData[4] == "1")
                result.StableState = PressureStableState.Stable;
            else
                result.StableState = PressureStableState.UnKnown;

            // Here the mode digits 0, 1 and 2 map to Measure, Control and Vent, while
            // GetPressureControlMode parses words for the same modes.
            if (sData[5] == "0")
                result.ControlMode = PressureControlMode.Measure;
            else if (sData[5] == "1")
                result.ControlMode = PressureControlMode.Control;
            else if (sData[5] == "2")
                result.ControlMode = PressureControlMode.Vent;
            else
                result.ControlMode = PressureControlMode.UnKnown;

            // Any error code above zero flags an error; a code that does not parse reads as -1 and
            // leaves the flag unset.
            if (iAnalyzer.GetIntValue(sData[6], -1) > 0)
                result.IsError = true;
            // Only the number parses and the switch-data checks clear b. Unknown stable or mode
            // codes and the error code never affect the returned flag.
            if (b)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Shorter parse of the same reply: splitting on ':' gives current pressure, two skipped
        /// fields, target pressure and stable flag.
        /// </summary>
        bool GetPressureControllerPressureData(string[] returnValue, out PressureControllerData_PressureData result)
        {
            result = PressureControllerData_PressureData.Empty;
            string[] sData = returnValue[0].Split(':');
            // Five fields are enough here. Example: '101.3:4.0:mA:100:0' gives 101.3 kPa now, a
            // target of 100 kPa and Unstable; fields 1 and 2 are not read.
            if (sData.Length < 5) return false;
            // Only the two pressure parses clear b, so an unknown stable code still returns true.
            bool b = true;
            double d1 = double.NaN;
            if (!iAnalyzer.ICStringToDouble(sData[0], out d1))
                b = false;
            else
                result.CurrentPressure = new Pressure(d1, PressureUnit.kPa);
            double d2 = double.NaN;
            if (!iAnalyzer.ICStringToDouble(sData[3], out d2))
                b = false;
            else
                result.TargetPressure = new Pressure(d2, PressureUnit.kPa);
            if (sData[4] == "0")
                result.StableState = PressureStableState.Unstable;
            else if (sData[4] == "1")
                result.StableState = PressureStableState.Stable;
            else
                result.StableState = PressureStableState.UnKnown;

            if (b) return true; else return false;
        }
        public bool GetPressureControllerPressureData(out PressureControllerData_PressureData result)
        {
            string[] returnValue = Query(Commands.CMD_GetPressureCotrollerPressureData.cmd);
            // this.GetPressureControllerPressureData binds to the two-argument parser above. The
            // delegate signature chooses it, not this public overload.
            return executeQuery<PressureControllerData_PressureData>(returnValue, this.GetPressureControllerPressureData, out result);
        }

        /// <summary>
        /// Returns only the unit of the range, parsed from the first line of the range query reply.
        /// </summary>
        public bool GetPressureRange(out Unit result)
        {
            string[] returnValue = Query(Commands.CMD_GetPressureRange.cmd);
            return executeQuery<Unit>(returnValue, ParsePressureUnit, out result);
        }
        static bool ParsePressureUnit(string[] returnValue, out Unit result)
        {
            // Question marks are removed before the unit name is parsed.
            string s = returnValue[0].Replace("?", string.Empty);
            result = Unit.unknown;
            // After the question marks are removed ('kPa?' becomes 'kPa'), the text must be
            // accepted by PressureUnit.TryParse, whose outcome is returned unchanged.
            if (PressureUnit.TryParse(s, out result)) return true; else return false;
        }
        public bool GetPressureRange(out PressureRangeDetailedInfo result)
        {
            // The three range queries are joined into one command list. The single reply array
            // then carries the upper limit, lower limit and type in that order, which the parser
            // reads by position.
            string[] returnValue = Query(Commands.CMD_GetPressureRange_UL.cmd
                .Concat(Commands.CMD_GetPressureRange_LL.cmd)
                .Concat(Commands.CMD_GetPressureRange_Type.cmd)
                .ToArray());
            return executeQuery<PressureRangeDetailedInfo>(returnValue, ParsePressureRangeDetailedInfo, out result);
        }
        /// <summary>
        /// Expects three reply lines: the upper limit as "value,unit", the lower limit in the same
        /// form, and the type ("GAUGE" or "ABS"). The result carries no accuracy.
        /// </summary>
        static bool ParsePressureRangeDetailedInfo(string[] returnValue, out PressureRangeDetailedInfo result)
        {
            result = PressureRangeDetailedInfo.Empty;
            // Each limit line is split on ',', so '100,kPa' gives value text '100' and unit text
            // 'kPa'. A reply with fewer than three lines makes the indexing throw inside the
            // wrapper.
            string[] s1 = returnValue[0].Split(',');
            string[] s2 = returnValue[1].Split(',');
            string s3 = returnValue[2];
            // All three conditions must hold to return here, so a line with fewer than two items
            // can still reach the index [1] below.
            if (s1.Length < 2 && s2.Length < 2 && !string.IsNullOrEmpty(s3))
            {
                return false;
            }
            double d1 = double.NaN;
            Unit u1=Unit.unknown;
            double d2 = double.NaN;
            Unit u2 = Unit.unknown;
            // The four parses short-circuit, so a failing value or unit skips the rest, and the
            // method returns false with result still Empty.
            if (iAnalyzer.ICStringToDouble(s1[0], out d1) &&
                PressureUnit.TryParse(s1[1], out u1) &&
                iAnalyzer.ICStringToDouble(s2[0], out d2) &&
                PressureUnit.TryParse(s2[1], out u2))
            {
                // Only exact upper-case "GAUGE" and "ABS" are accepted; anything else returns
                // false even when both limits parsed.
                switch (s3)
                {
                    case "GAUGE":
                        // The first line becomes the first pressure of the range and the second
                        // line the second. Type text is matched case-sensitively here, unlike in
                        // ParsePressureType.
                        result = new PressureRangeDetailedInfo(new PressureRange(new Pressure(d1, u1), new Pressure(d2, u2)), PressureType.Gauge, Accuracy.Empty);
                        return true;
                    case "ABS":
                        result = new PressureRangeDetailedInfo(new PressureRange(new Pressure(d1, u1), new Pressure(d2, u2)), PressureType.Absolute, Accuracy.Empty);
                        return true;
                    default:
                        break;
                }
            }
            return false;
        }
        /// <summary>
        /// The supply, vacuum and atmospheric reads share ParsePressure and differ only in the
        /// command they send.
        /// </summary>
        public bool GetSupplyPressureDataMeasurementValue(out Pressure result)
        {
            string[] returnValue = Query(Commands.CMD_GetSupplyPressureDataMeasurementValue.cmd);
            return executeQuery<Pressure>(returnValue, this.ParsePressure, out result);
        }
        bool ParsePressure(string[] returnValue, out Pressure result)
        {
            // getUnitValue reads both value and unit from the first reply line. Because it is an
            // instance member, this parser is an instance method rather than static.
            return this.getUnitValue(returnValue[0], out result);
        }
        public bool GetVacuumPressureDataMeasurementValue(out Pressure result)
        {
            string[] returnValue = Query(Commands.CMD_GetVacuumPressureDataMeasurementValue.cmd);
            return executeQuery<Pressure>(returnValue, this.ParsePressure, out result);
        }
        public bool GetAtmosphericPressureDataMeasurementValue(out Pressure result)
        {
            string[] returnValue = Query(Commands.CMD_GetAtmosphericPressureDataMeasurementValue.cmd);
            return executeQuery<Pressure>(returnValue, this.ParsePressure, out result);
        }
        /// <summary>
        /// The output value mode is reported as a Local or Remote state through the shared '0'/'1'
        /// mapping.
        /// </summary>
        public bool GetOutputValueMode(out OnOFFLineState result)
        {
            string[] returnValue = Query(Commands.CMD_GetOutputValueMode.cmd);
            return executeQuery<OnOFFLineState>(returnValue, ParseOnOFFLineState, out result);
        }
        static bool ParseOnOFFLineState(string[] returnValue, out OnOFFLineState result)
        {
            // "0" means Local and "1" means Remote; this mapping is reused for several on/off
            // replies.
            if (returnValue[0].Equals("0"))
            {
                result = OnOFFLineState.Local;
                return true;
            }
            else if (returnValue[0].Equals("1"))
            {
                result = OnOFFLineState.Remote;
                return true;
            }
            else
            {
                // Any other reply, empty text included, gives UnKnown and false. A null first line
                // throws at Equals, inside the wrapper.
                result = OnOFFLineState.UnKnown;
                return false;
            }
        }
        /// <summary>
        /// The controller control mode uses the same Local/Remote mapping, not the
        /// PressureControlMode parse.
        /// </summary>
        public bool GetControlMode(out OnOFFLineState result)
        {
            string[] returnValue = Query(Commands.CMD_GetControllerCtrlMode.cmd);
            return executeQuery<OnOFFLineState>(returnValue, ParseOnOFFLineState, out result);
        }
        /// <summary>
        /// When the unit has no option name, an empty command is sent rather than returning early.
        /// </summary>
        public bool SetPressureControllerPressureUnit(Unit value)
        {
            string[] command;
            // Only the first option name is used in the command.
            string[] opt = value.EnumNameToOptions();
            if (opt != null && opt.Length > 0)
                command = Commands.CMD_SetPressureControllerPressureUnit.cmd.FormatCmdText(opt[0]);
            else
                command = new string[] { "" };
            // The command is sent inside the wrapper even when it is the empty one, so the result
            // is whatever the wrapped Execute call reports.
            Func<bool> func = delegate()
            {
                return this.Execute(command);
            };
            return execute(func);
        }
        public bool GetPressureControllerPressureUnit(out Unit result)
        {
            string[] returnValue = Query(Commands.CMD_GetPressureControllerPressureUnit.cmd);
            return executeQuery<Unit>(returnValue, ParsePressureUnit, out result);
        }

        /// <summary>
        /// Zeroing sends one fixed command with no argument.
        /// </summary>
        public bool SetZeroing()
        {
            string[] command = Commands.CMD_SetZero.cmd;
            return execute(() => Execute(command));
        }
        public bool SetPressureControllerSetValue(Pressure value)
        {
            // The try covers command formatting, which runs before the wrapper. An exception there
            // is recorded in ExceptionInfo and gives false.
            try
            {
                // The set value is sent with three decimals, for example 12.3456 becomes "12.346".
                // Only the number is sent, not the unit of the Pressure.
                string[] command = Commands.CMD_SetPressureControllerSetValue.cmd.FormatCmdText("{0:0.000}".FormatCmdText(value.Value));
                Func<bool> func = delegate()
                {
                    return this.Execute(command);
                };
                return execute(func);
            }
            catch (Exception e)
            {
                ExceptionInfo = new ExceptionInfo(e);
                return false;
            }
        }
        public bool GetPressureStableState(out PressureStableState result)
        {
            string[] returnValue = Query(Commands.CMD_GetPressureStableState.cmd);
            return executeQuery<PressureStableState>(returnValue, ParsePressureStableState, out result);
        }
        static bool ParsePressureStableState(string[] returnValue, out PressureStableState result)
        {
            result = PressureStableState.UnKnown;
            // Only exact '0' and '1' are accepted. Unlike the combined controller parse, an
            // unknown code here returns false.
            switch (returnValue[0])
            {
                case "0":
                    result = PressureStableState.Unstable;
                    return true;
                case "1":
                    result = PressureStableState.Stable;
                    return true;
                default:
                    return false;
            }
        }
        public bool SetPressureControllerControlRangeUpdateLimit(double value)
        {
            // Format "0.000#" keeps three to four decimals, for example 1.5 becomes "1.500" and
            // 0.12345 becomes "0.1234".
            string[] command = Commands.CMD_SetPressureControllerControlRangeUpdateLimit.cmd.FormatCmdText(value.ToString("0.000#"));
            Func<bool> func = delegate()
            {
                return this.Execute(command);
            };
            return execute(func);
        }

        public bool SetPressureControlMode(PressureControlMode pcm)
        {
            // Enum values are sent as their numeric form ("D"), so the device depends on the
            // enum's integer values.
            string[] command = Commands.CMD_SetPressureControlMode.cmd.FormatCmdText(pcm.ToString("D"));
            Func<bool> func = delegate()
            {
                return this.Execute(command);
            };
            return execute(func);
        }
        /// <summary>
        /// The reply is expected as a word. The two directions of this setting therefore differ: a
        /// number goes out, a word comes back.
        /// </summary>
        public bool GetPressureControlMode(out PressureControlMode result)
        {
            string[] returnValue = Query(Commands.CMD_GetPressureControlMode.cmd);
            return executeQuery<PressureControlMode>(returnValue, ParsePressureControlMode, out result);
        }
        static bool ParsePressureControlMode(string[] returnValue, out PressureControlMode result)
        {
            // Matching ignores case because the reply is upper-cased first.
            string s = returnValue[0].ToUpper();
            result = PressureControlMode.UnKnown;
            if (s.Equals("MEASURE"))
            {
                result = PressureControlMode.Measure;
                return true;
            }
            else if (s.Equals("CONTROL"))
            {
                result = PressureControlMode.Control;
                return true;
            }
            else if (s.Equals("VENT"))
            {
                result = PressureControlMode.Vent;
                return true;
            }
            else
            {
                result = PressureControlMode.UnKnown;
                return false;
            }
        }

        public bool SetPressureControllerDisplayPressureType(OptionCommandKind value)
        {
            // The display type is sent as the OptionCommandKind number, while the read-back below
            // expects 'GAUGE' or 'ABS' text.
            string[] command = Commands.CMD_SetPressureControllerDisplayPressureType.cmd.FormatCmdText(value.ToString("D"));
            Func<bool> func = delegate()
            {
                return this.Execute(command);
            };
            return execute(func);
        }
        public bool GetPressureControllerDisplayPressureType(out PressureType result)
        {
            string[] returnValue = Query(Commands.CMD_GetPressureControllerDisplayPressureType.cmd);
            return executeQuery<PressureType>(returnValue, ParsePressureType, out result);
        }
        static bool ParsePressureType(string[] returnValue, out PressureType result)
        {
            // Case is ignored here, so 'abs' also reads as Absolute. The range parser, by
            // contrast, needs exact upper case.
            string s = returnValue[0].ToUpper();
            result = PressureType.UnKnown;
            if (s.Equals("GAUGE"))
            {
                result = PressureType.Gauge;
                return true;
            }
            else if (s.Equals("ABS"))
            {
                result = PressureType.Absolute;
                return true;
            }
            else
            {
                return false;
            }
        }
        public bool SetPressureControllerVentPressure(Pressure value)
        {
            string[] command;
            // The Pressure is sent through its own ToString, so the text depends on that type's
            // format.
            command = Commands.CMD_SetPressureControllerVentPressure.cmd.FormatCmdText(value.ToString());
            Func<bool> func = delegate()
            {
                return this.Execute(command);
            };
            return execute(func);
        }

        /// <summary>
        /// 开始泄压
        /// </summary>
        /// <returns></returns>
        public bool StartVent()
        {
            // Starts venting with a fixed command. PauseVent sends its own fixed command, and
            // neither takes an argument.
            string[] command = Commands.CMD_StartVent.cmd;
            Func<bool> func = delegate()
            {
                return this.Execute(command);
            };
            return execute(func);
        }
        /// <summary>
        /// 暂停泄压
        /// </summary>
        /// <returns></returns>
        public bool PauseVent()
        {
            string[] command = Commands.CMD_PauseVent.cmd;
            Func<bool> func = delegate()
            {
                return this.Execute(command);
            };
            return execute(func);
        }
        public bool SetPressureControlState(OptionCommandKind value)
        {
            // The state is sent as the OptionCommandKind number.
            string[] command = Commands.CMD_SetPressureControlState.cmd.FormatCmdText(value.ToString("D"));
            Func<bool> func = delegate()
            {
                return this.Execute(command);
            };
            return execute(func);
        }
        #endregion

        #region temperature
        public bool GetCOMMTemperatureReading(out Temperature result)
        {
            // The temperature is parsed from the first reply line only.
            string[] returnValue = Query(Commands.CMD_GetCOMMTemperatureReading.cmd);
            return executeQuery<Temperature>(returnValue, ParseTemperature, out result);
        }
        static bool ParseTemperature(string[] returnValue, out Temperature result)
        {
            // Expects "value unit" separated by one space; a reply with only a value fails.
            string[] sData = returnValue[0].Split(' ');
            // Items after the second are ignored. The value text goes to iAnalyzer and the unit
            // text to TemperatureUnit.TryParse, and both must succeed.
            if (sData.Length > 1)
            {
                double d1 = double.NaN;
                Unit unit = TemperatureUnit.unknown;
                if (iAnalyzer.ICStringToDouble(sData[0], out d1) && TemperatureUnit.TryParse(sData[1], out unit))
                {
                    result = new Temperature(d1, unit);
                    return true;
                }
            }
            // Any failure, including a reply without a space, leaves Temperature.Empty.
            result = Temperature.Empty;
            return false;
        }
        /// <summary>
        /// The CreateFile call runs inside the wrapper and gets a WriteSwitchValue method group as
        /// its last argument.
        /// </summary>
        public bool WriteSwitchValue(string fileName)
        {
            // The file name is passed as a single line written to "swtval.txt" on the device.
            return execute(() => CreateFile(new string[] { fileName }, "swtval.txt", this.WriteSwitchValue));
        }

        public bool WriteSwitchValue(TextSerializableItem item)
        {
            // Only the item's Text is passed on; it goes through the string overload and is
            // written to the same file.
            return this.WriteSwitchValue(item.Text);
        }
        #endregion

        #region external
        public bool GetMeasurementModuleType(out OnOFFLineState result)
        {
            // The module type is read with the '0' Local, '1' Remote mapping.
            string[] returnValue = Query(Commands.CMD_GetMeasurementModuleType.cmd);
            return executeQuery<OnOFFLineState>(returnValue, ParseOnOFFLineState, out result);
        }
        public bool GetExternalPressureModuleRange(out PressureRangeDetailedInfo result)
        {
            // The external module range comes from one command, yet the shared parser still reads
            // three reply lines by position.
            string[] returnValue = Query(Commands.CMD_GetExternalPressureModuleRange.cmd);
            return executeQuery<PressureRangeDetailedInfo>(returnValue, ParsePressureRangeDetailedInfo, out result);
        }
        #endregion

        #region I24VStateChangable
        public bool Get24VState(out OnOFFLineState result)
        {
            string[] returnValue = Query(Commands.CMD_Get24VState.cmd);
            // The 24 V state has its own parser rather than the '0'/'1' mapping, because the reply
            // is a text word.
            return executeQuery<OnOFFLineState>(returnValue, Parse24VState, out result);
        }
        /// <summary>
        /// Exactly "Successfully" is read as on (Remote); any other non-empty reply is read as off
        /// (Local).
        /// </summary>
        static bool Parse24VState(string[] returnValue, out OnOFFLineState result)
        {
            result = OnOFFLineState.UnKnown;
            // An empty or null first line fails and leaves UnKnown.
            if (string.IsNullOrEmpty(returnValue[0])) return false;
            if (returnValue[0].Equals("Successfully"))
                result = OnOFFLineState.Remote;
            else
                result = OnOFFLineState.Local;
            return true;
        }
        public bool Set24VState(OnOFFLineState value)
        {
            string[] command;
            // Remote turns the output on and Local turns it off; any other state returns false
            // without sending a command.
            if (value == OnOFFLineState.Remote)
                command = Commands.CMD_Set24VStateOn.cmd;
            else if (value == OnOFFLineState.Local)
                command = Commands.CMD_Set24VStateOff.cmd;
            else
                return false;
            Func<bool> func = delegate()
            {
                return this.Execute(command);
            };
            return execute(func);
        }
        #endregion

        #region Devices.Interface.IBuzzerSettable

        /// <summary>
        /// The buzzer follows the Set24VState convention: Remote turns it on, Local turns it off,
        /// and any other state returns false without sending.
        /// </summary>
        public bool SetBuzzerState(OnOFFLineState value)
        {
            string[] command;
            if (value == OnOFFLineState.Remote)
                command = Commands.CMD_SetBeepStateOn.cmd;
            else if (value == OnOFFLineState.Local)
                command = Commands.CMD_SetBeepStateOff.cmd;
            else
                return false;
            Func<bool> func = delegate()
            {
                return this.Execute(command);
            };
            return execute(func);
        }

        #endregion

        #region MPC7x5外置模块Net配置
        /// <summary>
        /// All five queries are sent before any reply is parsed. The parsers then run in order, and
        /// the first failure stops the rest, so result can be partly filled. Exceptions are
        /// recorded and then thrown again, unlike the setters, which return false.
        /// </summary>
        public bool GetCurrentNetConfigration(out CurrentNetConfigration result)
        {
            try
            {
                // Every closure below captures config, and it is copied to result only after all
                // of them have run; func_WIFI can replace it with a new instance.
                CurrentNetConfigration config = new CurrentNetConfigration();
                //IP
                string[] returnValue_IP = QueryEx(Commands.CMD_GetIPAddress.cmd);
                // The IP address is parsed from the first reply line with IPAddress.TryParse. A
                // failure ends the chain here, and the later parts are not filled.
                Func<bool> func_IP = delegate()
                {
                    IPAddress iP;
                    if (IPAddress.TryParse(returnValue_IP[0], out iP))
                    {
                        config.IP.IPAddress = iP;
                        return true;
                    }
                    else
                        return false;
                };
                //mac
                string[] returnValue_mac = QueryEx(Commands.CMD_GetMac.cmd);
                Func<bool> func_mac = delegate()
                {
                    // Expects the global MAC on the first reply line and the local MAC on the
                    // second; PhysicalAddress.Parse throws on bad text.
                    config.MAC.Global_MAC = System.Net.NetworkInformation.PhysicalAddress.Parse(returnValue_mac[0]);
                    // A reply with only one line makes the index [1] throw inside the wrapper,
                    // after Global_MAC has already been set.
                    config.MAC.Local_MAC = System.Net.NetworkInformation.PhysicalAddress.Parse(returnValue_mac[1]);
                    return true;
                };

                //VERSION
                string[] returnValue_version = QueryEx(Commands.CMD_GetNetVersion.cmd);
                Func<bool> func_vserion = delegate()
                {
                    // iAnalyzer converts the version text on the first line, and this step reports
                    // success whenever the conversion does not throw.
                    config.Version = iAnalyzer.SELVENOVersionToiVersion(returnValue_version[0]);
                    return true;
                };

                //ENABLE
                string[] returnValue_enable = QueryEx(Commands.CMD_IsENABLE.cmd);
                Func<bool> func_ENABLE = delegate()
                {
                    // Only "1" counts as enabled; any other reply, including an empty one, reads
                    // as disabled.
                    if (returnValue_enable[0].Equals("1"))
                    {
                        config.IsEnable = OnOFFLineState.Remote;
                    }
                    else
                        config.IsEnable = OnOFFLineState.Local;
                    return true;
                };
                //WIFI
                string[] returnValue_wifi = QueryEx(Commands.CMD_GetWifiSignal.cmd);
                Func<bool> func_WIFI = delegate()
                {
                    // An empty scan reply resets the whole configuration, so the values read
                    // before it are dropped from result.
                    if (returnValue_wifi[0].Equals(""))
                    {
                        config = new CurrentNetConfigration();
                        return false;
                    }
                    else
                    {
                        List<WifiNameAndConnector> wifiNameAndConnectors = new List<WifiNameAndConnector>();
                        // Each entry is a quoted "name:security" pair; quotes are removed before
                        // splitting. An entry with no colon makes linshi[1] throw.
                        string[] strArray = returnValue_wifi[0].Split(',');
                        if (strArray != null && strArray.Length > 0)
                        {
                            for (int i = 0; i < strArray.Length; i++)
                            {
                                WifiNameAndConnector wifiName = default(WifiNameAndConnector);
                                // Example: '"Lab:WPA2","Guest:Open"' gives Lab as WPA2 and Guest
                                // as OPEN. A name that contains ':' keeps only the part before its
                                // first colon.
                                string[] linshi = strArray[i].Replace("\"", "").Split(':');
                                wifiName.WifiName = linshi[0];
                                // Any security text containing "Open" counts as open; WPA and WPA2
                                // must match exactly.
                                if (linshi[1].Contains("Open"))
                                    wifiName.WifiConnector = WIFIConnector.OPEN;
                                else if (linshi[1].Equals("WPA"))
                                    wifiName.WifiConnector = WIFIConnector.WPA;
                                else if (linshi[1].Equals("WPA2"))
                                    wifiName.WifiConnector = WIFIConnector.WPA2;
                                else
                                    wifiName.WifiConnector = WIFIConnector.Unknow;
                                wifiNameAndConnectors.Add(wifiName);
                            }
                        }
                        // The list built here replaces allWifiNames on the configuration being
                        // built.
                        config.ChooseRomoteWifi.allWifiNames = wifiNameAndConnectors;
                        return true;
                    }
                };
                // The five parsers run in a fixed order, each in its own wrapper call, and all of
                // them are nested inside the outer wrapper call below.
                Func<bool> func = delegate()
                {
                    if (execute(func_IP) &&
                        execute(func_mac) &&
                        execute(func_vserion) &&
                        execute(func_ENABLE) &&
                        execute(func_WIFI))
                        return true;
                    return false;
                };
                bool b = execute(func);
                // config is read only after the chain ends, so result reflects any reassignment
                // that func_WIFI made.
                result = config;
                return b;
            }
            catch (Exception e)
            {
                ExceptionInfo = new ExceptionInfo(e);
                // A bare throw rethrows the original exception with its stack trace, so callers of
                // this method must handle exceptions themselves.
                throw;
            }
        }
        /// <summary>
        /// 设置IP地址，需要重启机器
        /// </summary>
        /// <param name="value">IP地址</param>
        /// <returns></returns>
        public bool SetIPAddress(System.Net.IPAddress value)
        {
            // A null address returns false before any command is built, and ExceptionInfo is left
            // unchanged.
            if (value == null)
                return false;
            try
            {
                // The address is sent in IPAddress.ToString form, which is dotted notation for
                // IPv4.
                string[] command = Commands.CMD_SetIPAddress.cmd.FormatCmdText(value.ToString());
                Func<bool> func = delegate()
                {
                    return this.Execute(command);
                };
                return execute(func);
            }
            catch (Exception e)
            {
                ExceptionInfo = new ExceptionInfo(e);
                return false;
            }
        }
        /// <summary>
        /// 设置MAC地址
        /// </summary>
        /// <param name="value">MAC地址</param>
        /// <returns></returns>
        public bool SetNetMac(string value)
        {
            try
            {
                // The MAC text is sent unchanged. A null value throws at ToString, and the catch
                // turns that into false with the exception recorded.
                string[] command = Commands.CMD_SetNetMac.cmd.FormatCmdText(value.ToString());
                Func<bool> func = delegate()
                {
                    return this.Execute(command);
                };
                return execute(func);
            }
            catch (Exception e)
            {
                ExceptionInfo = new ExceptionInfo(e);
                return false;
            }
        }

        /// <summary>
        /// 设置信息是否有效,需要重启
        /// </summary>
        /// <param name="value">默认为静态IP</param>
        /// <returns></returns>
        public bool SetNetState(OnOFFLineState value)
        {
            try
            {
                string[] command;
                // Only Remote selects the on command. Every other value, UnKnown included, sends
                // the off command, whereas Set24VState rejects unknown states.
                if (value == OnOFFLineState.Remote)
                    command = Commands.CMD_SetNETVersionOn.cmd;
                else
                    command = Commands.CMD_SetNETVersionOff.cmd;
                Func<bool> func = delegate()
                {
                    return this.Execute(command);
                };
                return execute(func);
            }
            catch (Exception e)
            {
                ExceptionInfo = new ExceptionInfo(e);
                return false;
            }
        }

        /// <summary>
        /// 链接wifi时写入wifi名称及连接方式
        /// 根据用户选择的wifi名称，连接到对应的目标wifi
        /// 具体选用那种连接需要对应的目标wifi的连接方式
        /// </summary>
        /// <param name="_wifiNameAndConnector">目标wifi</param>
        /// <returns></returns>
        public bool WriteWifiInfo(WifiNameAndConnector _wifiNameAndConnector)
        {
            try
            {
                // The network name is inserted as given; no quoting or escaping happens here.
                string[] command_1 = Commands.CMD_WriteWifiInfo.cmd.FormatCmdText(_wifiNameAndConnector.WifiName);
                // The network name is written first, then the connect command with the security
                // type as a number; if the first command fails, the second is not sent.
                string[] command_2 = Commands.CMD_ConnectORDisconnectWifi.cmd.FormatCmdText(_wifiNameAndConnector.WifiConnector.ToString("D"));
                Func<bool> func = delegate()
                {
                    if (this.Execute(command_1) && this.Execute(command_2))
                        return true;
                    return false;
                };
                return execute(func);
            }
            catch (Exception e)
            {
                ExceptionInfo = new ExceptionInfo(e);
                return false;
            }
        }
        /// <summary>
        /// 扫描wifi指令
        /// </summary>
        /// <returns></returns>
        public bool ScanWIFI()
        {
            try
            {
                // Only the scan command is sent. GetCurrentNetConfigration parses the network list
                // from its own wifi query, not here.
                string[] command = Commands.CMD_SearchTheAPWIFI.cmd;
                Func<bool> func = delegate()
                {
                    return this.Execute(command);
                };
                return execute(func);
            }
            catch (Exception e)
            {
                ExceptionInfo = new ExceptionInfo(e);
                return false;
            }

        }
        /// <summary>
        /// 短连接，每一个tcp数据包被发送前都会检验端口状态
        /// </summary>
        /// <returns></returns>
        public bool SetTCPShort()
        {
            // Sends one fixed command. SetTCPLong below is the counterpart with a different fixed
            // command.
            string[] command = Commands.CMD_SetTCPConnectShort.cmd;
            Func<bool> func = delegate()
            {
                return this.Execute(command);
            };
            return execute(func);
        }
        /// <summary>
        /// 长连接
        /// </summary>
        /// <returns></returns>
        public bool SetTCPLong()
        {
            string[] command = Commands.CMD_SetTCPConnectLong.cmd;
            Func<bool> func = delegate()
            {
                return this.Execute(command);
            };
            return execute(func);
        }


        public bool GetCalibrationDateAndTime(out System.DateTime result)
        {
            // The calibration date and time are read from the first reply line.
            string[] returnValue = Query(Commands.CMD_GetCalibrationDateAndTime.cmd);
            return executeQuery<System.DateTime>(returnValue, ParseDateTime, out result);
        }
        static bool ParseDateTime(string[] returnValue, out System.DateTime result)
        {
            // Commas become slashes so that DateTime.TryParse can read the date; the result
            // depends on the current culture.
            string c = returnValue[0].Replace(",", "/");
            // DateTime.TryParse overwrites result and sets it to DateTime.MinValue on failure, so
            // callers see MinValue together with false.
            result = System.DateTime.MinValue;
            if (System.DateTime.TryParse(c, out result)) return true; else return false;
        }
        #endregion
        #region 气压率
        public bool SetPressureLimitingMode(PressureRateType value)
        {
            // The mode is sent as its number, while the read-back below expects the words MAX or
            // CUSTOM.
            string[] command = Commands.CMD_SetPressureControlSpeedMode.cmd.FormatCmdText(value.ToString("D"));
            Func<bool> func = delegate()
            {
                return this.Execute(command);
            };
            return execute(func);
        }

        public bool GetPressureLimitingMode(out PressureRateType result)
        {
            string[] returnValue = Query(Commands.CMD_GetPressureControlSpeedMode.cmd);
            return executeQuery<PressureRateType>(returnValue, ParsePressureRateType, out result);
        }
        static bool ParsePressureRateType(string[] returnValue, out PressureRateType result)
        {
            // Only "MAX" and "CUSTOM" are accepted, in any case.
            string retString = returnValue[0].ToUpper();
            result = PressureRateType.UnKnown;
            if (retString.Equals("MAX"))
            {
                result = PressureRateType.Max;
                return true;
            }
            else if (retString.Equals("CUSTOM"))
            {
                result = PressureRateType.Custom;
                return true;
            }
            else
            {
                result = PressureRateType.UnKnown;
                return false;
            }
        }
        public bool SetPressureCustomRate(double value)
        {
            // The rate is sent with the default ToString, so the decimal separator follows the
            // current culture.
            string[] command = Commands.CMD_SetPressureControlSpeed.cmd.FormatCmdText(value.ToString());
            Func<bool> func = delegate()
            {
                return this.Execute(command);
            };
            return execute(func);
        }
        public bool GetPressureCustomRate(out double result)
        {
            string[] returnValue = Query(Commands.CMD_GetPressureControlSpeed.cmd);
            // The custom rate comes back as a number, read from the first line by
            // iAnalyzer.ICStringToDouble.
            return executeQuery<double>(returnValue, ParseDouble, out result);
        }
        static bool ParseDouble(string[] returnValue, out double result)
        {
            result = double.NaN;
            if (iAnalyzer.ICStringToDouble(returnValue[0], out result))
                return true;
            else
                return false;
        }
        #endregion

        #region Setup Configration

        public bool SetPressureStabilityMode(int value)
        {
            // The stability mode accepts any int, sent as decimal text with no range check here.
            string[] command = Commands.CMD_SetPressureOutputStabilityType.cmd.FormatCmdText(value.ToString());
            Func<bool> func = delegate()
            {
                return this.Execute(command);
            };
            return execute(func);
        }

        /// <summary>
        /// Reads the same int setting back through ParseInt.
        /// </summary>
        public bool GetPressureStabilityMode(out int result)
        {
            string[] returnValue = Query(Commands.CMD_GetPressureOutputStabilityType.cmd);
            return executeQuery<int>(returnValue, ParseInt, out result);
        }
        static bool ParseInt(string[] returnValue, out int result)
        {
            // int.TryParse overwrites the -1 and leaves 0 on failure, so a failed read returns
            // false with result 0.
            result = -1;
            if (int.TryParse(returnValue[0], out result))
                return true;
            else
                return false;
        }
        public bool SetAutoUpData(int value)
        {
            // Sent as plain decimal text and read back by GetAutoUpData through ParseInt.
            string[] command = Commands.CMD_SetAutoUpData.cmd.FormatCmdText(value.ToString());
            Func<bool> func = delegate()
            {
                return this.Execute(command);
            };
            return execute(func);
        }

        public bool GetAutoUpData(out int result)
        {
            string[] returnValue = Query(Commands.CMD_GetAutoUpData.cmd);
            return executeQuery<int>(returnValue, ParseInt, out result);
        }
        /// <summary>
        /// The date goes out as two-digit day, two-digit month and four-digit year with no
        /// separators, so day 5 of month 3 begins '0503'.
        /// </summary>
        public bool SetDate(DateTime dt)
        {
            //只保留年月日
            string[] command = Commands.CMD_SetDate.cmd.FormatCmdText(dt.ToString("ddMMyyyy"));
            Func<bool> func = delegate()
            {
                return this.Execute(command);
            };
            return execute(func);
        }
        public bool SetTime(DateTime dt)
        {
            // The zeros between fields are literal characters, so 09:07:05 is sent as "090070005".
            string[] command = Commands.CMD_SetTime.cmd.FormatCmdText(dt.ToString("HH0mm0ss"));
            Func<bool> func = delegate()
            {
                return this.Execute(command);
            };
            return execute(func);
        }
        /// <summary>
        /// The session ID string is inserted as given.
        /// </summary>
        public bool SetSessionID(string val)
        {
            string[] command = Commands.CMD_SetSessionID.cmd.FormatCmdText(val);
            Func<bool> func = delegate()
            {
                return this.Execute(command);
            };
            return execute(func);
        }
        public bool SetETCTransit(bool value)
        {
            // Sends "True" or "False" as given by bool.ToString.
            string[] command = Commands.CMD_SetETCTransit.cmd.FormatCmdText(value.ToString());
            Func<bool> func = delegate()
            {
                return this.Execute(command);
            };
            return execute(func);
        }

        #endregion

        #region DO
        /// <summary>
        /// DO1 and DO2 both use the '0' Local, '1' Remote mapping and differ only in the command
        /// they send.
        /// </summary>
        public bool GetDO1Mode(out OnOFFLineState result)
        {
            string[] returnValue = Query(Commands.CMD_GetDO1Mode.cmd);
            return executeQuery<OnOFFLineState>(returnValue, ParseOnOFFLineState, out result);
        }

        public bool GetDO2Mode(out OnOFFLineState result)
        {
            string[] returnValue = Query(Commands.CMD_GetDO2Mode.cmd);
            return executeQuery<OnOFFLineState>(returnValue, ParseOnOFFLineState, out result);
        }


        /// <summary>
        /// DO3 is only written, as the OptionCommandKind number.
        /// </summary>
        public bool SetDO3OutSet(OptionCommandKind value)
        {
            string[] command = Commands.CMD_SetDO3OutSet.cmd.FormatCmdText(value.ToString("D"));
            Func<bool> func = delegate()
            {
                return this.Execute(command);
            };
            return execute(func);
        }

        #endregion
        

        #region Interface Implement
        //Devices.Interface.IRestartable
        bool IRestartable.Restart()
        {
            // As an explicit interface implementation, Restart can be called only through an
            // IRestartable reference.
            string[] command = Commands.CMD_Restart.cmd;
            Func<bool> func = delegate()
            {
                return this.Execute(command);
            };
            // After the restart is accepted, func is polled every 500 ms until it returns true or
            // 15 seconds pass, which records a restart error. Before polling, func is switched to
            // a connection check, as the onifExceed callback also does.
            if (!execute(func)) return false;
            func = delegate()
            {
                return this.CheckConnect();
            };
            // The timer starts only after the restart command succeeded, so the 15 second limit
            // covers only the reconnection.
            TimeEllapsed time = new TimeEllapsed();
            time.onifExceed = delegate()
            {
                func = delegate()
                {
                    return this.CheckConnect();
                };
            };
            // The first connection check runs at once, with no delay. With 500 ms sleeps in
            // between, the loop makes at most about thirty checks before it gives up.
            while (!func())
            {
                if (time.ToSeconds() > 15)
                {
                    ExceptionInfo = ExceptionInfo.ex_restart(GetType().Name);
                    return false;
                }
                else
                {
                    // Sleep blocks the calling thread for the whole wait.
                    Thread.Sleep(500);
                }
            }
            return true;
        }

        //Devices.Interface.IResettable
        bool IResettable.Reset()
        {
            try
            {
                // Reset is also an explicit interface implementation, called through IResettable.
                // The try records exceptions thrown outside the wrapper and returns false.
                string[] command = Commands.CMD_Reset.cmd;
                Func<bool> func = delegate()
                {
                    return this.Execute(command);
                };
                if (!execute(func)) return false;
                TimeEllapsed time = new TimeEllapsed();
                // The loop body returns true on its first pass, so once the command succeeds the
                // method returns true straight away without waiting.
                while (time.ToSeconds() < 3)
                {
                    return true;
                }
                ExceptionInfo = ExceptionInfo.ex_reset(GetType().Name);
                return false;
            }
            catch (Exception e)
            {
                ExceptionInfo = new ExceptionInfo(e);
                return false;
            }
        }
        #endregion
    }
}
