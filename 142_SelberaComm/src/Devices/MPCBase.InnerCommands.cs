/*
 * Implements MPC controller commands over SCPI. HART reads wrap a HartParser request frame in
 * Base64 and send it through DIAGnostic:HART:FORWard, then decode the quoted Base64 reply. CPPI
 * binary commands go through DIAGnostic:CONTroller:COMMand inside a clear, execute and error-query
 * retry loop that holds ExecuteLock for the whole sequence, so no other locked command can run in
 * between. Identity reads treat a device as an MPC only when its version text contains "MPC".
 * Small answer parsers are handed to OnExecute and turn its answer lines into pressures, ranges,
 * states, versions, WLAN lists and memory sizes.
 */
using System.Net;
using System;
using System.Collections.Generic;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Data;
using Selbera.Comm.Data.MPC;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;
using Selbera.Domain.Mechanics;
using Selbera.Comm.HartProtocal;
using Selbera.Comm.Common;
using NLog;
using HartProcessItem = Selbera.Comm.HartProtocal.HartProcessItem;

namespace Selbera.Comm.Devices {
    /// <summary>
    /// MPCBase<T>类表示MPC系列控制器＇仪器的基类，抽象类型
    /// </summary>
    public partial class MPCBase : SCPIBaseDevice, IVersionReadable, IVersionStringReadable, IDevTypeModifiable, ISerialNumberModifiable, IManufactureDateModifiable,
                                ISystemDateTimeModifiable, IKeyboardLockable, IBuzzerSettable, ILanguageModifiable, IResettable, IRestartable,
                                IPressureMeasurementReadable, IPressureControllerDataReadable_PressureData, IPressureControllerDataReadable_AllData, IPressureRangeReadable, IPressureRangeDetailedInfoReadable,
                                ISupplyPressureMeasurementReadable, IVacuumPressureMeasurementReadable, IAtmosReadable, IPressureUnitModifiable, IPressureZeroable, IPressureSetValueModifiable,
                                IPressureControlRangeModifiable, IPressureStableStateReadable, IPressureControlModeModifiable, IPressureTypeModifiable, IVentPressureModifiable, IVentable,
                                ITemperatureMeasureValueReadable, IExternalPressureModuleSupportable,
                                IMeasureItemChangable_mA, IMeasureItemChangable_V, IMeasureItemChangable_mV, IMeasureItemChangable_Switch,
                                IMeasureValueReadable, IMeasureValueReadable_mA, IMeasureValueReadable_V, IMeasureValueReadable_mV, IMeasureValueReadable_Switch,
                                I24VStateChangable {
        /// <summary>
        /// 启用 HART 的命令，连接仪表后先运行此命令 "LIST; COM:LIST;DIAG:FW:HART 1;*1*PV"
        /// 上位机每次获取过程值，先发送HEX：78 78 1A 01 03 38 01 02 .... 增加一个字节的数据（0x4B）到输入HEX中，组合成：78 78 1A 01 03 38 01 02 .... 4B
        /// </summary>
        public PhysicalQuantity GetHARTProcessValue(HartIdentifier identifier, HartProcessItem item) {
            // The result stays Empty and is returned as is when the item is not handled, the
            // command fails, the status prefix is not "1," or the frame does not parse.
            PhysicalQuantity result = PhysicalQuantity.Empty;
            if (item == HartProcessItem.PrimaryVariable) {
                //PV
                var hartparser = new HartParser(identifier);
                // The HartParser is built from the identifier and keeps it, so the same instance
                // must both build the request and parse the matching reply.
                var requestBuffer = hartparser.CreateRequestBytesForReadingPV();
                //HIP, 来自Hex to Base64 conversion
                string hip = Convert.ToBase64String(requestBuffer);

                // The Base64 frame is sent as a quoted string argument of one SCPI command.
                var responseValue = this.OnExecute(new string[] { "DIAGnostic:HART:FORWard \"" + hip + "\"" });

                if (responseValue.IsCorrect) {
                    //"1,"NZiY1vI="
                    string[] vals = responseValue.Result.Split(new char[] { '"' });
                    if (vals[0] == "1,") {
                        byte[] valueBytes = Convert.FromBase64String(vals[1]);
                        float pv;
                        int unit;
                        if (hartparser.ParseResponseFrameForReadingPV(valueBytes, 0, out pv, out unit)) {
                            // The unit arrives as an integer code in the HART frame and is mapped
                            // through Unit.Parse(int).
                            result = new PhysicalQuantity(pv, Unit.Parse(unit));
                        }
                    }
                }
            }
            else if (item == HartProcessItem.PvPercentOfRange || item == HartProcessItem.Current) {
                //过程读数(%) 过程读数(mA)
                var hartparser = new HartParser(identifier);
                // One HART request returns both the loop current and the percent of range; the
                // item only decides which of the two values is kept.
                var requestBuffer = hartparser.CreateRequestBytesForReadingCurrentPercentOfRange();
                // HIP, 来自Hex to Base64 conversion
                string hip = Convert.ToBase64String(requestBuffer);

                var responseValue = this.OnExecute(new string[] { "DIAGnostic:HART:FORWard \"" + hip + "\"" });

                if (responseValue.IsCorrect) {
                    //"1,"Py2aAAF5QyAB"
                    string[] vals = responseValue.Result.Split(new char[] { '"' });
                    if (vals[0] == "1,") {
                        byte[] valueBytes = Convert.FromBase64String(vals[1]);
                        float percent, current;
                        // The out arguments come in the order current, then percent, which is the
                        // reverse of the item names above.
                        if (hartparser.ParseResponseFrameForReadingCurrentPercentOfRange(valueBytes, 0, out current, out percent)) {
                            if (item == HartProcessItem.PvPercentOfRange) {
                                result = new PhysicalQuantity(percent, Unit.Parse("%"));//"%FS"
                            }
                            else if (item == HartProcessItem.Current) {
                                result = new PhysicalQuantity(current, Unit.Parse("mA"));
                            }
                        }
                    }
                }
            }
            else if (item == HartProcessItem.MeasureValue) {
                //先设置测量类型
                if (this.SetMeasureItem(MeasureItem.mA).IsCorrect) {
                    var iv = this.GetMeasureValue();
                    if (iv.IsCorrect) {
                        result = new PhysicalQuantity(iv.Result.Value, Unit.Parse(iv.Result.Unit));
                    }
                }
            }
            else {

            }
            return result;
        }


        public iResponse<ControllerRunData> GetControllerInfoByCPPI() {
            // Builds a CPPI request with an empty data payload; its fields are encoded by
            // iCPPICommand.
            iCPPICommand command = new iCPPICommand(0x01, 0x0205, new byte[0]);

            // Decodes a reply at fixed offsets: 0-7 timestamp, 8 task state, 9 protocol, 10-11
            // version, 12-13 unit, 14-21 job time, 22 GPS, 23-26 pulse seconds, 27 PPS, 28-33
            // compile time. A buffer shorter than 34 bytes throws inside BitConverter or the
            // indexer and lands in the catch. BitConverter reads in machine byte order.
            AnalyseReturnValueHandler_Byte<ControllerRunData> handleByte = (byte[] buffer, out ControllerRunData data) => {
                try {
                    data = new ControllerRunData();
                    bool success = true;

                    //1485679151000000 1850000007 06 04 0103 0001 0031 0000 0000 0001 0000405735208CCC3B231F19 C2C9
                    Int64 microMSTicks = BitConverter.ToInt64(buffer, 0);
                    // The 64-bit count is converted by iAnalyzer into DateTime ticks and tagged as
                    // UTC; the raw count is also kept in MicroSamplingTime.
                    DateTime microMStimeUtc = new DateTime(iAnalyzer.MicrosOfUnixTicksToUnixTicks(microMSTicks), DateTimeKind.Utc);
                    data.ControllerRunDateTime = microMStimeUtc;
                    data.MicroSamplingTime = microMSTicks;

                    byte taskState = buffer[8];
                    // StartUp is true only for task state 6.
                    data.StartUp = taskState == 6;

                    byte protocol = buffer[9];
                    // Protocol 4 maps to UART and 3 to TCP/IP. Any other value sets success to
                    // false, but decoding still continues. The false return then makes
                    // ControlTransmissionInstruction retry the command.
                    if (protocol == 4) {
                        data.CommunicationProtocol = CommunicationProtocol.nCPPI_UART;
                    }
                    else if (protocol == 3) {
                        data.CommunicationProtocol = CommunicationProtocol.nCPPI_TCPIP;
                    }
                    else {
                        success = false;
                    }

                    //pressure unit
                    string unit = "";
                    byte unitType = buffer[12];
                    byte unitIndex = buffer[13];
                    // The unit type and index are joined as text; for example, type 1 and index 3
                    // give "1_3", which PressureUnit.Parse resolves.
                    unit = string.Format("{0}_{1}", unitType, unitIndex);
                    data.PressureUnit = PressureUnit.Parse(unit);

                    //compiled version
                    UInt16 version = BitConverter.ToUInt16(buffer, 10);
                    // Formatted as four uppercase hex digits; for example, 259 becomes "0103".
                    data.CompiledVersion = version.ToString("X4");

                    //Job运行时间，单位是微秒 14
                    data.JobRunTimeInMicroSeconds = BitConverter.ToUInt64(buffer, 14);

                    //GPS
                    byte gps = buffer[22];
                    if (gps == 0) {
                        data.GPSEnabled = EnabledState.Disabled;
                    }
                    else {
                        data.GPSEnabled = EnabledState.Enabled;
                    }

                    // The float is read as seconds; for example, 0.5 gives a 500 ms pulse
                    // duration.
                    data.PulseDuration = TimeSpan.FromSeconds(BitConverter.ToSingle(buffer, 23));

                    byte pps = buffer[27];
                    if (pps == 0) {
                        data.PulsePerSecondEnabled = EnabledState.Disabled;
                    }
                    else {
                        data.PulsePerSecondEnabled = EnabledState.Enabled;
                    }

                    //last
                    data.CompiledDateTime = new DateTime(buffer[28] + 2000, buffer[29], buffer[30], buffer[31], buffer[32], buffer[33]);


                    return success;
                }
                catch (Exception ex) {
                    // Only the stack trace is logged. Data is replaced by a new empty object, so
                    // no half-filled fields reach the caller.
                    Log(LogLevel.Warn, ex.StackTrace);
                    data = new ControllerRunData();
                    return false;
                }
            };

            return this.ControlTransmissionInstruction(command, handleByte);
        }

        /// <summary>
        /// 使用 DIAGnostic:CONTroller:COMMand 发送CPPI命令
        /// </summary>
        public iResponse<T> ControlTransmissionInstruction<T>(iCPPICommand command, AnalyseReturnValueHandler_Byte<T> analyseHandler) {
            // The raw CPPI bytes travel as an unquoted Base64 argument, unlike the quoted HART
            // payload.
            string cmd = string.Format("DIAGnostic:CONTroller:COMMand {0}", Convert.ToBase64String(command.Data));
            // The same fixed policy object is passed to every Execute attempt in the loop.
            var policy = new iPolicy(3000, 600, 5);

            // The lock covers every attempt and every sleep, so other callers that lock
            // ExecuteLock wait until all retries end.
            lock (ExecuteLock) {
                // Every intermediate result is collected here, so the response carries the full
                // trace of CLS, error-queue and command replies.
                var rs = new List<iResult>();
                iErrorCode errorCode = new iErrorCode();

                int singleRetryCount = 0;
                //单条命令循环
                while (true) {
                    //清除命令
                    var clR = this.CLS();
                    rs.AddRange(clR.Content);
                    Thread.Sleep(50);

                    //清除错误
                    var errR = this.ExecuteScalar();
                    rs.Add(errR);
                    Thread.Sleep(50);

                    //执行命令
                    errR = this.Execute(policy, new string[] { cmd });
                    rs.Add(errR);

                    T data;
                    // The handler receives the raw reply bytes and alone decides success; on
                    // success, the response is returned at once with the decoded data.
                    if (analyseHandler(errR.Data, out data)) {
                        return new iResponse<T>(rs, data);
                    }

                    // The error code defaults to Fault3001 and is replaced only when the ERR query
                    // itself reports a failure with its own code.
                    errorCode = iErrorCode.Fault3001;
                    var errR2 = this.ERR();
                    rs.AddRange(errR2.Content);
                    if (!errR2.IsCorrect) {
                        errorCode = errR2.ErrorCode;
                    }

                    // Attempts total RetryCount + 1. For example, with RetryCount 2 the count
                    // reaches 1, 2 and then 3, which breaks the loop after three attempts.
                    // RetryTimeSpan is slept only between attempts.
                    singleRetryCount++;
                    if (singleRetryCount > this.RetryCount) {
                        break;
                    }
                    Thread.Sleep(this.RetryTimeSpan);
                }

                // After the last failed attempt, the accumulated results are returned with the
                // last error code.
                return new iResponse<T>(rs, errorCode);
            }
        }

        /// <summary>
        /// CPPI包结构
        /// SYNC + FLAG + CMD + DLSB + DMSB + DATA + CRC
        /// 1          1       1   1      1       N     1
        ///1    N            N     1
        ///SYNC FLAG    CMD    DSIZE    DATA    CRC
        /// </summary>
        public iResponse<byte[]> OnExecuteCPPIBySCPI<T>(AnalyseReturnValueHandler<T> analyseReturnValue, iPolicy policy, params string[] commands) {
            // The same clear and execute sequence as ControlTransmissionInstruction, but it
            // returns after the first pass with the reply bytes. There is no parsing, no ERR query
            // and no retry.
            lock (ExecuteLock) {
                var rs = new List<iResult>();

                //单条命令循环
                while (true) {

                    //清除命令
                    var clR = this.CLS();
                    rs.AddRange(clR.Content);
                    Thread.Sleep(50);

                    //清除错误
                    var errR = this.ExecuteScalar();
                    rs.Add(errR);
                    Thread.Sleep(50);

                    //执行命令
                    errR = this.Execute(policy, commands);
                    rs.Add(errR);
                    return new iResponse<byte[]>(rs, errR.Data);
                }
            }
        }

        #region iVersionStringReadable 成员

        public iResponse<string> GetPressureinfo(string inputcmd) {
            // The caller's text is appended after a space as the argument of the module query.
            string cmd = "DIAGnostic:FW:PRESsure:MODule " + inputcmd;
            return this.InnerGetString(cmd);
        }

        #endregion

        #region IVersionReadable 成员
        /// <summary>
        /// 设备存在性
        /// </summary>
        public override bool IsExist() {
            {
                // A device counts as present only when the version read succeeds and its text
                // contains "MPC".
                var ir = this.GetVersion();
                if (ir.IsCorrect) {
                    return (isMPC(ir.Result) ? true : false);
                }
                else {
                    return false;
                }
            }
        }

        public override string GetName() {
            {
                var ir = this.GetDevType();
                if (ir.IsCorrect) {
                    // On success, the device type is cached in Name; on failure, Name is left
                    // unchanged.
                    this.Name = ir.Result;
                    return ir.Result;
                }
                else {
                    return string.Empty;
                }
            }
        }
        public override string GetSN() {
            {
                var ir = this.GetCode();
                if (ir.IsCorrect) {
                    // On success, the serial number is cached in SN; on failure, SN keeps its old
                    // value.
                    this.SN = ir.Result;
                    return ir.Result;
                }
                else {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// 返回值：MPC-6000,V2.05,N13033131(MPC-6016) ；"MPC-6000,V2.05,N13033131(MPC-6016)"
        /// 判断MPC，控制器生撬特殊代码
        /// </summary>
        private bool isMPC(string versionPrefix) {
            // The match is case-insensitive anywhere in the text, so
            // "MPC-6000,V2.05,N13033131(MPC-6016)" passes.
            if (versionPrefix.ToUpper().Contains("MPC")) {
                return true;
            }
            else {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// 返回字符串
        /// </summary>
        private iResponse<string> InnerGetString(params string[] cmd) {
            return this.OnExecute(cmd);
        }
        private iResponse<iVersion> InnerGetiVersion(string cmd) {
            // A version that parses but whose prefix lacks "MPC" is still reported as a failed
            // response.
            AnalyseReturnValueHandler<iVersion> handle = (string[] returnValue, out iVersion result) => {
                result = iAnalyzer.SELVENOVersionToiVersion(returnValue[0]);
                return isMPC(result.Prefix);
            };
            return this.OnExecute(handle, cmd);
        }
        private iResponse<Pressure> InnerGetPressure(string cmd) {
            AnalyseReturnValueHandler<Pressure> handle = (string[] returnValue, out Pressure result) => {
                // Reads the first answer line as "value,unit". Fewer than two fields, an
                // unreadable number or an unknown unit return false with Pressure.Empty.
                string[] vals = returnValue[0].Split(new char[] { ',' });
                result = Pressure.Empty;
                if (vals.Length > 1) {
                    double value = double.NaN;
                    Unit unit = PressureUnit.unknown;
                    if (iAnalyzer.ICStringToDouble(vals[0], out value) && PressureUnit.TryParse(vals[1], out unit)) {
                        result = new Pressure(value, unit);
                        return true;
                    }
                }
                return false;
            };
            return this.OnExecute(handle, cmd);
        }

        private iResponse<List<Pressure>> InnerGetMultiPressure(string cmd) {
            // Each answer line is parsed on its own, and unparsable lines are skipped. The handler
            // always returns true, so an empty list still counts as success.
            AnalyseReturnValueHandler<List<Pressure>> handle = (string[] returnValue, out List<Pressure> result) => {
                result = new List<Pressure>();

                foreach (string oneReturnValue in returnValue) {
                    string[] valString = oneReturnValue.Split(new char[] { ',' });
                    if (valString.Length > 1) {
                        double value = double.NaN;
                        Unit unit = PressureUnit.unknown;
                        if (iAnalyzer.ICStringToDouble(valString[0], out value) && PressureUnit.TryParse(valString[1], out unit)) {
                            result.Add(new Pressure(value, unit));
                        }
                    }
                }

                return true;
            };
            return this.OnExecute(handle, cmd);
        }

        private iResponse<Pressure> InnerGetPressurebyUnit(Unit unit, string cmd) {
            AnalyseReturnValueHandler<Pressure> handle = (string[] returnValue, out Pressure result) => {
                // The value is accepted only when its parsed unit equals the requested one; no
                // unit conversion is done.
                result = Pressure.Parse(returnValue[0]);
                return result.Unit == unit;
            };
            return this.OnExecute(handle, cmd);
        }
        private iResponse InnerSetPressure(Pressure p, params string[] cmd) {
            // The first answer line is read as "value,unit" and must compare equal to the
            // requested pressure; any mismatch or parse failure fails the set.
            AnalyseReturnValueHandler_Check<Pressure> handle = (string[] returnValue, Pressure parameter) => {
                string[] vals = returnValue[0].Split(new char[] { ',' });
                if (vals.Length > 1) {
                    double value = double.NaN;
                    Unit unit = PressureUnit.unknown;
                    if (iAnalyzer.ICStringToDouble(vals[0], out value) && PressureUnit.TryParse(vals[1], out unit))
                        return parameter == new Pressure(value, unit);
                }
                return false;
            };
            return this.OnExecute<Pressure>(handle, p, cmd);
        }

        private iResponse<PressureRange> InnerGetPressureRange(string cmd1, string cmd2) {
            // Needs two answer lines, one per command, combined into one range; a null parse
            // result counts as failure.
            AnalyseReturnValueHandler<PressureRange> handle = (string[] parameters, out PressureRange r) => {
                r = PressureRange.Parse(parameters[0], parameters[1]);
                return r != null;
            };
            return this.OnExecute(handle, 2, cmd1, cmd2);
        }

        private iResponse InnerSetParameter(string p, params string[] cmd) {
            AnalyseReturnValueHandler_Check<string> handle = (string[] returnValue, string parameter) => {
                // The check is exact and case-sensitive, so "1.0" does not confirm a requested
                // "1".
                return returnValue[0] == parameter;
            };
            return this.OnExecute(handle, p, cmd);
        }

        private iResponse<OpenCloseState> InnerGetOpenCloseState(string cmd) {
            AnalyseReturnValueHandler<OpenCloseState> handle = (string[] returnValue, out OpenCloseState result) => {
                result = OpenCloseState.Unknown;
                // "1" means opened, any other non-empty text means closed, and an empty answer
                // fails.
                if (returnValue[0].Length > 0) {
                    result = returnValue[0] == "1" ? OpenCloseState.Opened : OpenCloseState.Closed;
                    return true;
                }
                return false;
            };
            return this.OnExecute(handle, cmd);
        }

    

        /// <summary>
        /// The separator of the fields of one SCPI answer (IEEE 488.2 separates data elements
        /// with commas).
        /// </summary>
        private static readonly char[] Splitter = { ',' };

        /// <summary>
        /// Returns a whole number.
        /// </summary>
        private iResponse<int> InnerGetInt(string cmd) {
            // Parsed with int.TryParse, so an answer such as "12.0" fails.
            AnalyseReturnValueHandler<int> handle = (string[] returnValue, out int result) => int.TryParse(returnValue[0], out result);
            return this.OnExecute(handle, cmd);
        }

        /// <summary>
        /// The booster's firmware version, e.g. "02-20-00-R01S02" (quotes around it are dropped).
        /// </summary>
        private static bool GetVersionFormat(string[] returnValue, out iVersion result) {
            // Surrounding quotes are trimmed before parsing. Unlike InnerGetiVersion, no "MPC"
            // prefix is required; only a null result fails.
            result = iAnalyzer.SELVENOVersionToiVersion(returnValue[0].Trim('"'));
            return result != null;
        }

        /// <summary>
        /// The booster's hardware version, in the same form as its firmware version.
        /// </summary>
        private static bool GetHardVersionFormat(string[] returnValue, out iVersion result) {
            return GetVersionFormat(returnValue, out result);
        }

        /// <summary>
        /// The networks the WLAN sees: quoted "name:security" pairs separated by commas.
        /// </summary>
        private static bool GetWifiListFormat(string[] returnValue, out List<WifiNameAndConnector> result) {
            result = new List<WifiNameAndConnector>();
            // For example, "Lab:WPA2","Guest:Open" gives Lab with WPA2 and Guest with OPEN. Any
            // entry without a colon, including the one entry of an empty answer, fails the whole
            // list.
            foreach (string entry in returnValue[0].Split(',')) {
                string[] parts = entry.Replace("\"", "").Split(':');
                if (parts.Length < 2)
                    return false;
                WIFIConnector connector = WIFIConnector.Unknow;
                // "Open" is matched as a substring, while WPA and WPA2 must match exactly;
                // anything else becomes Unknow.
                if (parts[1].Contains("Open"))
                    connector = WIFIConnector.OPEN;
                else if (parts[1].Equals("WPA"))
                    connector = WIFIConnector.WPA;
                else if (parts[1].Equals("WPA2"))
                    connector = WIFIConnector.WPA2;
                result.Add(new WifiNameAndConnector(parts[0], connector));
            }
            return true;
        }

        /// <summary>
        /// 1 when the WLAN is connected, 0 when not.
        /// </summary>
        private static bool GetWIFIConnectStateFormat(string[] returnValue, out OnOFFLineState result) {
            return Parsers.ParseOnOffLineState(returnValue, out result);
        }

        /// <summary>
        /// The WLAN's IP address (quotes around it are dropped).
        /// </summary>
        private static bool GetWifiIPAddressFormat(string[] returnValue, out IPAddress result) {
            return IPAddress.TryParse(returnValue[0].Trim('"'), out result);
        }

        /// <summary>
        /// The free bytes of the memory: the second number of the MMEMory:FREE answer
        /// ("used,free").
        /// </summary>
        private static bool GetMemorySizeFormat(string[] returnValue, out long result) {
            result = 0;
            string[] fields = returnValue[0].Split(Splitter);
            // For example, "1024,4096" gives 4096. A single field fails and leaves the result at
            // 0.
            return fields.Length > 1 && long.TryParse(fields[1], out result);
        }

        /// <summary>
        /// The used bytes of the memory: the first number of the MMEMory:FREE answer.
        /// </summary>
        private static bool GetMemoryUsingSizeFormat(string[] returnValue, out long result) {
            // For example, "1024,4096" gives 1024, read from the first field.
            return long.TryParse(returnValue[0].Split(Splitter)[0], out result);
        }

        /// <summary>
        /// 1 when the file is there, 0 when not.
        /// </summary>
        private static bool IsFileExistInMemoryFormat(string[] returnValue, out bool result) {
            return Parsers.ParseBoolean(returnValue, out result);
        }

        /// <summary>
        /// 1 when the directory is there, 0 when not.
        /// </summary>
        private static bool IsDirectoryExistInMemoryFormat(string[] returnValue, out bool result) {
            return Parsers.ParseBoolean(returnValue, out result);
        }
    }
}
