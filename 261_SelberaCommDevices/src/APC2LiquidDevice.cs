/*
 * Drives a liquid pressure controller by building SCPI-style text commands and parsing the replies
 * into PressureModuleInfo, PressureRange, PressureControllerData_AllData and LiquidControlStatus
 * objects. The constructors only choose a transport (Ethernet, serial, USB, settings or an
 * existing ICommClient) and pass it to APC2Base. Most queries share one loop: send with Execute,
 * let AnalyseResult turn the iResult into reply text and an error code, match the text with a
 * regular expression, and repeat under an error counter bounded by RetryCount, collecting every
 * iResult into the returned response. Setters check their arguments locally and answer Fault4000
 * without a result when a value is out of range or building the command throws; otherwise they
 * pass the command to OnExecuteCheckError. In the query loops, Fault2001 marks a reply that did
 * not match the expected format and Fault3001 a reply whose fields failed to convert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO.Ports;
using System.Text.RegularExpressions;
using System.Globalization;
using Selbera.Comm.Core;
using Selbera.Domain.Mechanics;
using Selbera.Comm.Devices.APC2;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices.APC2.Data;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Comm.Data.Common;
namespace Selbera.Comm.Devices
{
    /// <summary>
    /// 液体压力控制器
    /// </summary>
    [Serializable]
    public class APC2LiquidDevice : APC2Base
    {
        private const string CMD_TRUE = "1";

        /// <summary>
        /// 以太网构造函数
        /// </summary>
        public APC2LiquidDevice(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        /// <summary>
        /// Ethernet overload that forwards only the address and port, leaving the connection mode
        /// to the base constructor.
        /// </summary>
        public APC2LiquidDevice(IPAddress ipAddress, int port)
            : base(ipAddress, port) { }


        /// <summary>
        /// 串口构造函数
        /// </summary>
        /// <param name="serialPortName">串口名称</param>
        /// <param name="baudrate">波特率</param>
        /// <param name="databits">数据位</param>
        /// <param name="stopBits">停止位</param>
        /// <param name="parity">校验位</param>
        public APC2LiquidDevice(String serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {

        }

        /// <summary>
        /// Serial overload that forwards only the port name, so the line settings come from the
        /// base constructor.
        /// </summary>
        public APC2LiquidDevice(String serialPortName)
            : base(serialPortName)
        { }


        /// <summary>
        /// USB构造函数
        /// </summary>
        /// <param name="vid">VID</param>
        /// <param name="pid">PID</param>
        /// <param name="location">设备序列号</param>
        public APC2LiquidDevice(UInt16 vid, UInt16 pid, String location)
            : base(vid, pid, location)
        {

        }

        /// <summary>
        /// Takes a prepared CommSettings object and lets the base class choose the transport from
        /// it.
        /// </summary>
        public APC2LiquidDevice(CommSettings settings)
            : base(settings)
        {

        }

        /// <summary>
        /// Wraps an existing ICommClient instead of opening a new connection.
        /// </summary>
        public APC2LiquidDevice(ICommClient commInstance)
            : base(commInstance)
        {

        }

        /// <summary>
        /// Resets the registers. (SCPI command "*CLS")
        /// </summary>
        /// <returns>iResponse with no return data.</returns>
        public iResponse ClearRegister()
        {
            string cmd = "*CLS";
            // Passes an explicit iPolicy instead of the Policy property, and wraps the single
            // iResult in a response that carries no data.
            iResult result = Execute(new iPolicy(100, 10, 1), cmd);
            return new iResponse(new List<iResult>() { result });
        }


        /// <summary>
        /// Resets controller settings to factory defaults. (SCPI command “*RST”)
        /// </summary>
        /// <returns>iResponse with no return data.</returns>
        public iResponse Reset()
        {
            string cmd = "*RST";
            // Same call shape as ClearRegister: one Execute with an explicit iPolicy, and the
            // iResult wrapped unchanged.
            iResult result = Execute(new iPolicy(100, 10, 1), cmd);
            return new iResponse(new List<iResult>() { result });
        }

        /// <summary>
        /// Queries the instrument identification string which contains four
        /// comma-separated fields. The first field is the manufacturer’s name, the
        /// second field is the instrument model number, the third field is the
        /// instrument serial number, and the fourth field is the firmware revision. (SCPI command “*IDN?”)
        /// </summary>
        /// <returns>Returns a 2-tuple containing the first field and the version
        /// parsed from the second field.</returns>
        public iResponse<Tuple<String, iVersion>> GetDeviceIDN()
        {
            String cmd = "*IDN?";
            // The lambda is the parse step handed to OnExecute; it gets the reply lines and
            // reports through its bool whether the first line could be read.
            return OnExecute((string[] returnValue, out Tuple<String, iVersion> result) =>
            {
                // Default result so the out parameter is always assigned, even when the reply is
                // blank or has no comma and false is returned.
                result = new Tuple<string, iVersion>(string.Empty, new iVersion());
                // At least two comma-separated fields are required because the second field feeds
                // the version conversion; a reply such as "Maker,X1" passes, "Maker" alone does
                // not.
                if (!String.IsNullOrWhiteSpace(returnValue[0]) && returnValue[0].Split(new char[] { ',' }).Length > 1)
                {
                    List<string> IDN = returnValue[0].Split(new char[] { ',' }).ToList();
                    result = new Tuple<string, iVersion>(IDN[0], iAnalyzer.SELVENOVersionToiVersion(IDN[1]));
                    return true;
                }
                return false;
            }, cmd);
        }

        /// <summary>
        /// 获取指定压力模块的量程范围
        /// </summary>
        /// <param name="mode">压力模块</param>
        /// <returns>单位与压力控制器的压力单位一致</returns>
        public iResponse<List<PressureModuleInfo>> GetPressureModelRange(PressureModel mode)
        {
            // Every attempt's iResult is added here, so the caller sees the whole retry history
            // whether the query succeeds or fails.
            List<iResult> listResult = new List<iResult>();
            iErrorCode err = iErrorCode.Empty;
            int index = ParameterMapping.PressureModel2Index(mode);
            // The unit argument is always the index of CommandUnitStatus.Value, so the reply's
            // unit field comes back as a numeric code and is parsed with Unit.Parse(int) below.
            int display = ParameterMapping.CommandUnitStatus2Index(CommandUnitStatus.Value);
            // With a model index of 1 and a unit index of 0, the command is "PRESsure:RANGe? 1,0".
            string cmd = String.Format("PRESsure:RANGe? {0},{1}", index, display);
            int errorCount = 0;
            // Ends either by returning parsed data or by breaking once errorCount exceeds
            // RetryCount; the final err is what the failure response reports.
            while (true)
            {
                iResult result = Execute(cmd);
                listResult.Add(result);

                // Rebuilt on every attempt, so entries parsed before a failure are never returned.
                List<PressureModuleInfo> returnValue = new List<PressureModuleInfo>();
                string returnString = string.Empty;

                // AnalyseResult overwrites err on each pass, which clears a Fault2001 or Fault3001
                // left over from the previous attempt.
                if (AnalyseResult(out returnString, out err, result))
                {
                    // Each match is one module entry: model index, lower and upper limits
                    // (optional sign and decimals) and a numeric unit code; "1,-100.0,700.0,3"
                    // yields one entry from -100 to 700 with unit code 3.
                    string pattern = @"(?<modelIndex>\d+),(?<lower>([-+]?\d+)(\.\d+)?),(?<upper>([-+]?\d+)(\.\d+)?),(?<unitID>\d+)";
                    Regex reg = new Regex(pattern);
                    MatchCollection mc = reg.Matches(returnString);
                    // An unmatched reply is retried at once without the RetryTimeSpan sleep used
                    // after a failed AnalyseResult.
                    if (mc.Count == 0)
                    {
                        err = iErrorCode.Fault2001;
                        if (++errorCount > RetryCount)
                            break;
                        continue;
                    }

                    // A reply can hold several matches, one per module; each one adds a
                    // PressureModuleInfo in reply order.
                    foreach (Match m in mc)
                    {
                        try
                        {
                            PressureModel position = ParameterMapping.String2PressureModel(m.Groups["modelIndex"].Value);
                            double lower = DataConverter.ICStringToDouble(m.Groups["lower"].Value);
                            double upper = DataConverter.ICStringToDouble(m.Groups["upper"].Value);
                            int codeID = DataConverter.ICStringToInt32(m.Groups["unitID"].Value);
                            PressureRange range = new PressureRange(lower, upper, Unit.Parse(codeID));
                            PressureModuleInfo moduleInfo = new PressureModuleInfo() { PressureRange = range, Position = position };
                            returnValue.Add(moduleInfo);
                        }
                        catch (Exception)
                        {
                            // The break only leaves the foreach; the non-empty err below then
                            // sends the loop into another attempt.
                            err = iErrorCode.Fault3001;
                            break;
                        }
                    }

                    // Reached after a conversion failure, so the retry count applies to bad data
                    // as well as to bad transport results.
                    if (!err.IsEmpty())
                    {
                        if (++errorCount > RetryCount)
                            break;
                        continue;
                    }

                    return new iResponse<List<PressureModuleInfo>>(listResult, returnValue);
                }
                // Only reached when AnalyseResult failed; this is the sole path that waits
                // RetryTimeSpan before retrying.
                errorCount++;
                if (errorCount > RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<List<PressureModuleInfo>>(listResult, err);
        }
        /// <summary>
        /// 获取所有压力模块的量程范围
        /// </summary>
        /// <returns></returns>
        public iResponse<List<PressureModuleInfo>> GetPressureModelRangeList(PressureModel mode)
        {
            List<iResult> listResult = new List<iResult>();
            iErrorCode err = iErrorCode.Empty;
            int index = ParameterMapping.PressureModel2Index(mode);
            // Only the model index is sent here; no unit argument is included, unlike the
            // single-range query above.
            string cmd = String.Format("PRESsure:RANGe:LIST? {0}", index);
            int errorCount = 0;
            while (true)
            {
                iResult result = Execute(cmd);
                listResult.Add(result);

                List<PressureModuleInfo> returnValue = new List<PressureModuleInfo>();
                string returnString = string.Empty;

                if (AnalyseResult(out returnString, out err, result))
                {
                    // Seven fields per entry: model index, range index, lower, upper, unit code,
                    // one pressure-type letter and an auto flag; "1,2,0,100,5,G,1" gives range 2,
                    // type G and IsAuto true.
                    string pattern = @"(?<modelIndex>\d+),(?<rangeIndex>\d+),(?<lower>([-+]?\d+)(\.\d+)?),(?<upper>([-+]?\d+)(\.\d+)?),(?<unitID>\d+),(?<pressureType>[G,A,D,S,V]{1}),(?<isAuto>\d+)";
                    Regex reg = new Regex(pattern);
                    MatchCollection mc = reg.Matches(returnString);
                    if (mc.Count == 0)
                    {
                        err = iErrorCode.Fault2001;
                        if (++errorCount > RetryCount)
                            break;
                        continue;
                    }

                    foreach (Match m in mc)
                    {
                        try
                        {
                            string modelIndex = m.Groups["modelIndex"].Value;
                            int rangeIndex = DataConverter.ICStringToInt32(m.Groups["rangeIndex"].Value);
                            double lower = DataConverter.ICStringToDouble(m.Groups["lower"].Value);
                            double upper = DataConverter.ICStringToDouble(m.Groups["upper"].Value);
                            int codeID = DataConverter.ICStringToInt32(m.Groups["unitID"].Value);
                            string pressureType = m.Groups["pressureType"].Value;
                            int isAuto = DataConverter.ICStringToInt32(m.Groups["isAuto"].Value);

                            PressureModel position = ParameterMapping.String2PressureModel(modelIndex);
                            PressureRange range = new PressureRange(lower, upper, Unit.Parse(codeID));
                            // Starts as -1 cast to PressureType, which stays in place when the
                            // letter matches none of the cases below.
                            PressureType ptype = (PressureType)(-1);
                            // The letter is upper-cased and trimmed before the switch, so a
                            // lower-case "g" maps the same as "G".
                            switch (pressureType.ToUpper().Trim())
                            {
                                case "G":
                                    ptype = PressureType.G;
                                    break;
                                case "A":
                                    ptype = PressureType.A;
                                    break;
                                case "D":
                                    ptype = PressureType.D;
                                    break;
                                case "S":
                                    ptype = PressureType.Sealed;
                                    break;
                                case "V":
                                    ptype = PressureType.Vacuum;
                                    break;
                            }
                            // Only the value 1 turns auto mode on; 0 or any other number leaves it
                            // off.
                            bool autoMode = isAuto == 1;
                            PressureModuleInfo moduleInfo = new PressureModuleInfo()
                            {
                                PressureRange = range,
                                PressureType = ptype,
                                RangeIndex = rangeIndex,
                                Position = position,
                                IsAuto = autoMode
                            };
                            returnValue.Add(moduleInfo);
                        }
                        catch (Exception)
                        {
                            // Leaves the foreach only; the error check after it decides whether to
                            // retry or give up.
                            err = iErrorCode.Fault3001;
                            break;
                        }
                    }

                    if (!err.IsEmpty())
                    {
                        if (++errorCount > RetryCount)
                            break;
                        continue;
                    }

                    return new iResponse<List<PressureModuleInfo>>(listResult, returnValue);
                }
                errorCount++;
                if (errorCount > RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<List<PressureModuleInfo>>(listResult, err);
        }
        /// <summary>
        /// 获取指定的压力控制器可用量程
        /// </summary>
        /// <param name="mode">压力控制器</param>
        /// <returns></returns>
        public iResponse<List<PressureModuleInfo>> GetControllerPressureModelRange(PressureModel mode)
        {
            List<iResult> listResult = new List<iResult>();
            iErrorCode err = iErrorCode.Empty;
            int index = ParameterMapping.PressureModel2Index(mode);
            // Same reply layout and parsing as the range list query, but asks for the ranges the
            // selected controller can use.
            string cmd = String.Format("PRESsure:CONTroller:RANGe:LIST? {0}", index);
            int errorCount = 0;
            while (true)
            {
                iResult result = Execute(cmd);
                listResult.Add(result);

                List<PressureModuleInfo> returnValue = new List<PressureModuleInfo>();
                string returnString = string.Empty;

                if (AnalyseResult(out returnString, out err, result))
                {
                    // Shares the seven-field layout of the range list reply, so both methods
                    // produce PressureModuleInfo entries with range index, type and auto flag.
                    string pattern = @"(?<modelIndex>\d+),(?<rangeIndex>\d+),(?<lower>([-+]?\d+)(\.\d+)?),(?<upper>([-+]?\d+)(\.\d+)?),(?<unitID>\d+),(?<pressureType>[G,A,D,S,V]{1}),(?<isAuto>\d+)";
                    Regex reg = new Regex(pattern);
                    MatchCollection mc = reg.Matches(returnString);
                    if (mc.Count == 0)
                    {
                        err = iErrorCode.Fault2001;
                        if (++errorCount > RetryCount)
                            break;
                        continue;
                    }

                    foreach (Match m in mc)
                    {
                        try
                        {
                            string modelIndex = m.Groups["modelIndex"].Value;
                            int rangeIndex = DataConverter.ICStringToInt32(m.Groups["rangeIndex"].Value);
                            double lower = DataConverter.ICStringToDouble(m.Groups["lower"].Value);
                            double upper = DataConverter.ICStringToDouble(m.Groups["upper"].Value);
                            int codeID = DataConverter.ICStringToInt32(m.Groups["unitID"].Value);
                            string pressureType = m.Groups["pressureType"].Value;
                            int isAuto = DataConverter.ICStringToInt32(m.Groups["isAuto"].Value);

                            PressureModel position = ParameterMapping.String2PressureModel(modelIndex);
                            PressureRange range = new PressureRange(lower, upper, Unit.Parse(codeID));
                            // An unknown type letter leaves this at -1 cast to PressureType, not
                            // one of the named values.
                            PressureType ptype = (PressureType)(-1);
                            switch (pressureType.ToUpper().Trim())
                            {
                                case "G":
                                    ptype = PressureType.G;
                                    break;
                                case "A":
                                    ptype = PressureType.A;
                                    break;
                                case "D":
                                    ptype = PressureType.D;
                                    break;
                                case "S":
                                    ptype = PressureType.Sealed;
                                    break;
                                case "V":
                                    ptype = PressureType.Vacuum;
                                    break;
                            }
                            // Any isAuto value other than 1 is read as manual.
                            bool autoMode = isAuto == 1;
                            PressureModuleInfo moduleInfo = new PressureModuleInfo()
                            {
                                PressureRange = range,
                                PressureType = ptype,
                                RangeIndex = rangeIndex,
                                Position = position,
                                IsAuto = autoMode
                            };
                            returnValue.Add(moduleInfo);
                        }
                        catch (Exception)
                        {
                            // Breaks out of the foreach; err is then non-empty and counts toward
                            // RetryCount.
                            err = iErrorCode.Fault3001;
                            break;
                        }
                    }

                    if (!err.IsEmpty())
                    {
                        if (++errorCount > RetryCount)
                            break;
                        continue;
                    }

                    return new iResponse<List<PressureModuleInfo>>(listResult, returnValue);
                }
                errorCount++;
                if (errorCount > RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<List<PressureModuleInfo>>(listResult, err);
        }

        /// <summary>
        /// 获取压力驱动单元设定点限值
        /// </summary>
        /// <returns>单位始终与压力控制器模块的压力单位一致</returns>
        public iResponse<PressureRange> GetSetPointLimit()
        {
            // The unit mode is fixed to Value, so the request asks for a numeric unit code and the
            // Value branches below are the ones used.
            CommandUnitStatus display = CommandUnitStatus.Value;
            List<iResult> listResult = new List<iResult>();
            iErrorCode err = iErrorCode.Empty;
            int index = ParameterMapping.CommandUnitStatus2Index(display);
            // With the Value index as argument the command reads "PRESsure:MODule:SETPoint:LIMit?
            // " followed by that index.
            string cmd = String.Format("PRESsure:MODule:SETPoint:LIMit? {0}", index);
            int errorCount = 0;
            while (true)
            {
                iResult result = Execute(cmd);
                listResult.Add(result);

                PressureRange returnValue = new PressureRange();
                string returnString = string.Empty;

                if (AnalyseResult(out returnString, out err, result))
                {
                    // Default pattern whose third field accepts any Latin-1 text or Ω up to a
                    // comma or semicolon; it is replaced by one of the two branches below.
                    string pattern = @"(?<lower>([-+]?\d+)(\.\d+)?),(?<upper>([-+]?\d+)(\.\d+)?),(?<unitDisplay>((?![,;])[\x00-\xff\u03A9])+)";
                    if (display == CommandUnitStatus.Display)
                    {
                        pattern = @"(?<lower>([-+]?\d+)(\.\d+)?),(?<upper>([-+]?\d+)(\.\d+)?),(?<unitDisplay>((?![,;])[\x00-\xff\u03A9])+)";
                    }
                    else if (display == CommandUnitStatus.Value)
                    {
                        // In Value mode the third field must be digits, so a reply like
                        // "-50,350,3" parses to limits -50 and 350 with unit code 3.
                        pattern = @"(?<lower>([-+]?\d+)(\.\d+)?),(?<upper>([-+]?\d+)(\.\d+)?),(?<unitDisplay>\d+)";
                    }
                    Regex reg = new Regex(pattern);
                    // A single Match is used, so only the first limit triple in the reply is read.
                    Match m = reg.Match(returnString);
                    if (!m.Success)
                    {
                        err = iErrorCode.Fault2001;
                        if (++errorCount > RetryCount)
                            break;
                        continue;
                    }

                    try
                    {
                        double lower = DataConverter.ICStringToDouble(m.Groups["lower"].Value);
                        double upper = DataConverter.ICStringToDouble(m.Groups["upper"].Value);
                        string unitDisplay = m.Groups["unitDisplay"].Value;
                        if (display == CommandUnitStatus.Display)
                        {
                            returnValue = new PressureRange(lower, upper, Unit.Parse(unitDisplay));
                        }
                        else if (display == CommandUnitStatus.Value)
                        {
                            int codeID = DataConverter.ICStringToInt32(unitDisplay);
                            returnValue = new PressureRange(lower, upper, Unit.Parse(codeID));
                        }
                    }
                    catch (Exception)
                    {
                        // Unlike the list queries, a conversion failure here counts an error and
                        // retries directly from the catch block.
                        err = iErrorCode.Fault3001;
                        if (++errorCount > RetryCount)
                            break;
                        continue;
                    }
                    return new iResponse<PressureRange>(listResult, returnValue);
                }
                errorCount++;
                if (errorCount > RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<PressureRange>(listResult, err);
        }

        /// <summary>
        /// 查询压力值、目标值、单位、压力状态模式
        /// </summary>
        /// <returns></returns>
        public override iResponse<PressureControllerData_AllData> GetPressureControllerData_AllData()
        {
            String cmd = "DATA?";
            // Parses the DATA? reply, whose sections are separated by semicolons: the first
            // carries pressure readings, the second an electrical measurement.
            AnalyseReturnValueHandler<PressureControllerData_AllData> analyse = (string[] values, out PressureControllerData_AllData data) =>
            {
                data = default(PressureControllerData_AllData);
                // Only values[0] is used; the caller passes a one-element array holding the
                // analysed reply text.
                List<string> sections = values[0].Split(new char[] { ';' }).ToList();
                if (sections.Count > 0)
                {
                    string pressurePart = sections[0];
                    // Fields are model (or two or more dashes when none), current, target, numeric
                    // unit code, stable flag and control-mode text; current may have leading
                    // spaces.
                    string pressurePattern = @"((?<model>\d+)|(?<noValue>-{2,})),(?<current>\s*([-+]?\d+)(\.\d+)?),(?<target>([-+]?\d+)(\.\d+)?),(?<unit>\d+),(?<stable>\d+),(?<controlMode>((?![,;])[\x00-\xff\u03A9])+)";
                    Regex pressureReg = new Regex(pressurePattern);
                    Match pressureMatch = pressureReg.Match(pressurePart);
                    // A section that does not match is skipped, leaving its fields at their
                    // defaults without failing the parse.
                    if (pressureMatch.Success)
                    {
                        try
                        {
                            // The single unit code is applied to both the current and target
                            // Pressure values.
                            Unit unit = Unit.Parse(DataConverter.ICStringToInt32(pressureMatch.Groups["unit"].Value));
                            double current = DataConverter.ICStringToDouble(pressureMatch.Groups["current"].Value);
                            data.CurrentPressure = new Pressure(current, unit);
                            double target = DataConverter.ICStringToDouble(pressureMatch.Groups["target"].Value);
                            data.TargetPressure = new Pressure(target, unit);
                            // Only "1" counts as Stable; any other digit string gives Unstable.
                            data.StableState = pressureMatch.Groups["stable"].Value == "1" ? PressureStableState.Stable : PressureStableState.Unstable;
                            data.ControlMode = ParameterMapping.String2PressureControlMode(pressureMatch.Groups["controlMode"].Value);
                        }
                        catch (Exception)
                        {
                            return false;
                        }
                    }
                }
                if (sections.Count > 1)
                {
                    string electricPart = sections[1];
                    // After the function code comes a number, an overload marker such as "OL" or
                    // "-ol" (case-insensitive), or dashes, then an optional unit code.
                    string electricPattern = @"(?<function>\d+),((?<measure>\s*([-+]?\d+)(\.\d+)?)|(?<overload>[-+]?((?i)OL))|(?<noValue>-{2,}))(,(?<unit>\d+))?";
                    Regex electricReg = new Regex(electricPattern);
                    Match electricMatch = electricReg.Match(electricPart);
                    if (electricMatch.Success)
                    {
                        try
                        {
                            ElectricMeasureFunction function = ParameterMapping.String2ElectricMeasureFunction(electricMatch.Groups["function"].Value);
                            // For the switch function the measure field is a contact state, not a
                            // number: "1" means Close and anything else Open.
                            if (function == ElectricMeasureFunction.SW)
                            {
                                SwitchValue switchValue = new SwitchValue();
                                switchValue.CurrentStatus = electricMatch.Groups["measure"].Value == "1" ? OpenCloseState.Close : OpenCloseState.Open;
                                data.SwitchValue = switchValue;
                            }
                            else
                            {
                                if (electricMatch.Groups["measure"].Success)
                                {
                                    string measure = electricMatch.Groups["measure"].Value;
                                    data.ElectricalValue = DataConverter.ICStringToDouble(measure);
                                }
                                else if (electricMatch.Groups["overload"].Success)
                                {
                                    data.ElectricalValue = double.NaN;
                                }
                                else if (electricMatch.Groups["noValue"].Success)
                                {
                                    data.ElectricalValue = double.NaN;
                                }

                                // HART and PA functions take a fixed unit label; other functions
                                // use the optional unit code, and without one ElectricalUnit is
                                // not set.
                                if (function == ElectricMeasureFunction.HART)
                                {
                                    data.ElectricalUnit = "HART";
                                }
                                else if (function == ElectricMeasureFunction.PA)
                                {
                                    data.ElectricalUnit = "PA";
                                }
                                else if (electricMatch.Groups["unit"].Success)
                                {
                                    string unitCode = electricMatch.Groups["unit"].Value;
                                    Unit electricUnit = Unit.Parse(DataConverter.ICStringToInt32(unitCode));
                                    data.ElectricalUnit = electricUnit.Display;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            return false;
                        }
                    }
                }
                // Both flags are cleared on every successful parse, whatever the sections
                // contained.
                data.IsBusy = false;
                data.IsError = false;
                return true;
            };
            // The whole retry loop runs under ExecuteLock, so other code locking the same object
            // waits until this query finishes or gives up.
            lock (this.ExecuteLock)
            {
                List<iResult> listResult = new List<iResult>();
                iErrorCode err = new iErrorCode();
                int errorCount = 0;
                while (true)
                {
                    // This query uses the Policy property, while the range queries call Execute
                    // without a policy.
                    iResult returnValue = Execute(Policy, cmd);
                    listResult.Add(returnValue);

                    string returnString = string.Empty;

                    if (AnalyseResult(out returnString, out err, returnValue))
                    {
                        PressureControllerData_AllData PC2_Data;
                        // A false from the parser marks the reply as Fault3001 and falls through
                        // to the counted, delayed retry.
                        if (analyse(new string[] { returnString }, out PC2_Data))
                            return new iResponse<PressureControllerData_AllData>(listResult, PC2_Data);
                        err = iErrorCode.Fault3001;
                    }
                    errorCount++;
                    if (errorCount > RetryCount)
                        break;
                    System.Threading.Thread.Sleep(RetryTimeSpan);
                }
                // The failure response carries a new, empty data object together with the last
                // error code.
                return new iResponse<PressureControllerData_AllData>(listResult, false, err, new PressureControllerData_AllData());
            }
        }

        /// <summary>
        /// 设置控制压力模块
        /// </summary>
        /// <param name="modelPosition">控制压力模块，每次仅支持选择一个压力模块</param>
        /// <returns></returns>
        public iResponse SetControlPressureModel(PressureModel modelPosition)
        {
            try
            {
                // Any ArgumentOutOfRangeException thrown inside the try is returned as Fault4000
                // with an empty result list instead of propagating.
                string controlModel = ParameterMapping.PressureModel2ControlModelString(modelPosition);
                string cmd = String.Format("PRESsure:MODule:CONTrol {0}", controlModel);
                return OnExecuteCheckError(cmd);
            }
            catch (ArgumentOutOfRangeException)
            {
                return new iResponse(new List<iResult>(), new iErrorCode("Fault4000"));
            }
        }
        /// <summary>
        /// 设置控制压力模块
        /// </summary>
        /// <param name="modelPosition">控制压力模块，每次仅支持选择一个压力模块</param>
        /// <param name="rangeIndex">量程选择</param>
        /// <returns></returns>
        public iResponse SetControlPressureModelRange(PressureModel modelPosition, int rangeIndex)
        {
            try
            {
                string controlModel = ParameterMapping.PressureModel2ControlModelString(modelPosition);
                string cmd = String.Format("PRESsure:MODule:CONTrol {0}", controlModel);

                // The range index is appended after a comma, giving "PRESsure:MODule:CONTrol
                // <model>,2" for a range index of 2.
                cmd += string.Format(",{0}", rangeIndex);


                return OnExecuteCheckError(cmd);
            }
            catch
            {
                // Catches every exception type, not only ArgumentOutOfRangeException as
                // SetControlPressureModel does.
                return new iResponse(new List<iResult>(), new iErrorCode("Fault4000"));
            }
        }
        /// <summary>
        /// 查询控制压力模块
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureModuleInfo> GetControlPressureModelRange(PressureModel mode)
        {
            List<iResult> listResult = new List<iResult>();
            iErrorCode err = iErrorCode.Empty;
            int index = ParameterMapping.PressureModel2Index(mode);
            // The module index sits inside the command word, so index 2 sends
            // "PRESsure:MODule2:RANGe?".
            string cmd = String.Format("PRESsure:MODule{0}:RANGe?", index);
            int errorCount = 0;
            while (true)
            {
                iResult result = Execute(cmd);
                listResult.Add(result);

                PressureModuleInfo returnValue = new PressureModuleInfo();
                string returnString = string.Empty;

                if (AnalyseResult(out returnString, out err, result))
                {
                    // Expects "(lower ~ upper) unit,rangeIndex,isAuto", for example "(0 ~ 100)
                    // kPa,2,1"; the unit is text and is parsed with Unit.Parse(string).
                    string pattern = @"\((?<lower>([-+]?\d+)(\.\d+)?) ~ (?<upper>([-+]?\d+)(\.\d+)?)\) (?<unitDisplay>((?![,;])[\x00-\xff\u03A9])+),(?<rangeIndex>\d+),(?<isAuto>\d+)";
                    Regex reg = new Regex(pattern);
                    MatchCollection mc = reg.Matches(returnString);
                    if (mc.Count == 0)
                    {
                        // Fallback for replies without the trailing range index and auto flag; the
                        // defaults set below then apply.
                        pattern = @"\((?<lower>([-+]?\d+)(\.\d+)?) ~ (?<upper>([-+]?\d+)(\.\d+)?)\) (?<unitDisplay>((?![,;])[\x00-\xff\u03A9])+)";
                        reg = new Regex(pattern);
                        mc = reg.Matches(returnString);
                        if (mc.Count == 0)
                        {
                            err = iErrorCode.Fault2001;
                            if (++errorCount > RetryCount)
                                break;
                            continue;
                        }
                    }


                    try
                    {
                        // Data is read only when exactly one match exists; with more, the default
                        // PressureModuleInfo created for this attempt is returned unchanged.
                        if (mc != null && mc.Count == 1)
                        {
                            Match m = mc[0];
                            double lower = DataConverter.ICStringToDouble(m.Groups["lower"].Value);
                            double upper = DataConverter.ICStringToDouble(m.Groups["upper"].Value);
                            string unitDisplay = m.Groups["unitDisplay"].Value;
                            // Without a rangeIndex group, as with the fallback pattern, the range
                            // index is 1 and auto mode is off.
                            int rangeIndex = 1;
                            if (!string.IsNullOrEmpty(m.Groups["rangeIndex"].Value))
                            {
                                rangeIndex = DataConverter.ICStringToInt32(m.Groups["rangeIndex"].Value);
                            }
                            int isAuto = 0;
                            if (!string.IsNullOrEmpty(m.Groups["isAuto"].Value))
                            {
                                isAuto = DataConverter.ICStringToInt32(m.Groups["isAuto"].Value);
                            }

                            // Position is taken from the argument, because this reply carries no
                            // model index.
                            PressureModel position = mode;
                            PressureRange range = new PressureRange(lower, upper, Unit.Parse(unitDisplay));
                            // The reply has no pressure-type letter, so the type is always -1 cast
                            // to PressureType.
                            PressureType ptype = (PressureType)(-1);
                            bool mode2 = isAuto == 1;
                            returnValue = new PressureModuleInfo()
                            {
                                PressureRange = range,
                                PressureType = ptype,
                                RangeIndex = rangeIndex,
                                Position = position,
                                IsAuto = mode2
                            };
                        }
                    }
                    catch (Exception)
                    {
                        err = iErrorCode.Fault3001;
                        // This break leaves the while loop itself, so a conversion failure returns
                        // Fault3001 at once without further attempts.
                        break;
                    }

                    if (!err.IsEmpty())
                    {
                        if (++errorCount > RetryCount)
                            break;
                        continue;
                    }

                    return new iResponse<PressureModuleInfo>(listResult, returnValue);
                }
                errorCount++;
                if (errorCount > RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<PressureModuleInfo>(listResult, err);
        }

        /// <summary>
        /// 设置预压阀状态：打开 or 关闭
        /// </summary>
        /// <param name="value">=1，打开预压阀；=0，关闭预压阀；=0.5，保持状态</param>
        /// <returns></returns>
        public iResponse SetPrePressOutputState(double value)
        {
            // The range test also rejects NaN, since every comparison with NaN is false; rejected
            // values produce Fault4000 and nothing is sent.
            if (value >= 0.0 && value <= 1.0)
            {
                // The double is formatted with the invariant culture, so 0.5 is always sent as "0.5".
                string strValue = String.Format(CultureInfo.InvariantCulture, "DIAGnostic:CONTroller:Liquid:PUMP:OUTPut {0}", value);
                return OnExecuteCheckError(strValue);
            }
            else
            {
                return new iResponse(new List<iResult>(), new iErrorCode("Fault4000"));
            }
        }
        /// <summary>
        /// Set the power state of the pump and the direction of the piston
        /// </summary>
        /// <param name="value">=1，正转；=0，反转；=0.5，保持状态</param>
        /// <returns></returns>
        public iResponse SetPistonRotationState(double value)
        {

            // Only values from 0 to 1 are sent, formatted with the invariant culture so the
            // decimal point is always a dot.
            if (value >= 0.0 && value <= 1.0)
            {
                string strValue = String.Format(CultureInfo.InvariantCulture, " DIAGnostic:CONTroller:Liquid:PISTon:OUTPut {0}", value);
                return OnExecuteCheckError(strValue);
            }
            else
            {
                return new iResponse(new List<iResult>(), new iErrorCode("Fault4000"));
            }
        }

        /// <summary>
        /// Set the state of isolation valve
        /// </summary>
        /// <param name="value">=1，打开隔离阀；=0，关闭隔离阀；=0.5，保持状态</param>
        /// <returns></returns>
        public iResponse SetIsolationValveState(double value)
        {

            // Out-of-range and NaN values are refused locally with Fault4000; 1 and 0 are sent as
            // "1" and "0".
            if (value >= 0.0 && value <= 1.0)
            {
                string strValue = String.Format(CultureInfo.InvariantCulture, "DIAGnostic:CONTroller:Liquid:VALVe {0}", value);
                return OnExecuteCheckError(strValue);
            }
            else
            {
                return new iResponse(new List<iResult>(), new iErrorCode("Fault4000"));
            }
        }
        /// <summary>
        /// Set the percentage of opening of the liquid control valve
        /// </summary>
        /// <param name="vLin">=1，通气控制阀全开；=0，通气控制阀全关；0至1之间，通气控制阀以开度百分比打开；=0.5，保持状态</param>
        /// <param name="vOut">=1，低压大气被控端排气控制阀全开；=0，关闭；0至1之间，排气控制阀以开度百分比打开；=0.5，保持状态</param>
        /// <param name="vHin">=1，通气控制阀全开；=0，通气控制阀全关；0至1之间，通气控制阀以开度百分比打开；=0.5，保持状态</param>
        /// <param name="vHout">=1，高压大气被控端排气控制阀全开；=0，关闭；0至1之间，排气控制阀以开度百分比打开；=0.5，保持状态</param>
        /// <returns></returns>
        public iResponse SetLiquidControlValveState(double vLin, double vOut, double vHin, double vHout)
        {

            // All four openings must be inside 0 to 1; a single bad value rejects the whole call,
            // so no valve is changed.
            if (vLin >= 0.0 && vLin <= 1.0 && vOut >= 0.0 && vOut <= 1.0 && vHin >= 0.0 && vHin <= 1.0 && vHout >= 0.0 && vHout <= 1.0)
            {
                // Values go out in argument order, so (0.25, 0, 1, 0.5) sends "... CTRLingValve
                // 0.25,0,1,0.5".
                string strValue = String.Format(CultureInfo.InvariantCulture, "DIAGnostic:CONTroller:Liquid:CTRLingValve {0},{1},{2},{3}", vLin, vOut, vHin, vHout);
                return OnExecuteCheckError(strValue);
            }
            else
            {
                return new iResponse(new List<iResult>(), new iErrorCode("Fault4000"));
            }
        }
        /// <summary>
        /// 查询控制液压模块
        /// </summary>
        /// <returns></returns>
        public iResponse<LiquidControlStatus> GetLiquidControlStatus()
        {
            List<iResult> listResult = new List<iResult>();
            iErrorCode err = iErrorCode.Empty;
            // Created once before the loop and filled in place, so the response returns this same
            // object.
            LiquidControlStatus returnValue = new LiquidControlStatus();
            string cmd = String.Format("DIAGnostic:CONTroller:Liquid:CONTrol:INFormation?");
            int errorCount = 0;
            while (true)
            {
                iResult result = Execute(cmd);
                listResult.Add(result);
                string returnString = string.Empty;
                if (AnalyseResult(out returnString, out err, result))
                {
                    string[] temp = returnString.Split(new Char[] { ',' }); ;
                    // The reply must split into exactly seven comma-separated fields; any other
                    // count is treated as a format error and retried without delay.
                    if (temp.Length != 7)
                    {
                        err = iErrorCode.Fault2001;
                        if (++errorCount > RetryCount)
                            break;
                        continue;
                    }
                    try
                    {
                        // Only the exact text "1" counts as open; "0", " 1" or any other value
                        // reads as closed.
                        returnValue.IsolationIsOpen = temp[0] == "1"; ;
                        // double.Parse uses the invariant culture, so a '.' decimal reply is read
                        // the same under any culture; an unparsable value counts as Fault3001.
                        returnValue.PumpStatus = double.Parse(temp[1], CultureInfo.InvariantCulture);
                        returnValue.PistonSpeed = double.Parse(temp[2], CultureInfo.InvariantCulture);
                        returnValue.VLinStatus = double.Parse(temp[3], CultureInfo.InvariantCulture);
                        returnValue.VLoutStatus = double.Parse(temp[4], CultureInfo.InvariantCulture);
                        returnValue.VHinStatus = double.Parse(temp[5], CultureInfo.InvariantCulture);
                        returnValue.VHoutStatus = double.Parse(temp[6], CultureInfo.InvariantCulture);
                    }
                    catch (Exception)
                    {
                        err = iErrorCode.Fault3001;
                        if (++errorCount > RetryCount)
                            break;
                        continue;
                    }
                    return new iResponse<LiquidControlStatus>(listResult, returnValue);
                }
                // Reached only when AnalyseResult failed; after RetryCount such failures the loop
                // ends and the last err is returned.
                errorCount++;
                if (errorCount > RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<LiquidControlStatus>(listResult, err);
        }

    }
}
