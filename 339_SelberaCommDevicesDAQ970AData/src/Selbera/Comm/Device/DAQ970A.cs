/*
 * Drives a SCPI data-acquisition instrument over a network, serial or USB link by building command
 * strings and parsing their text replies. Every constructor hands the link to the base class and
 * then applies the same defaults, so the newline terminator, UTF-8 encoding and retry settings
 * hold whatever link is used. Configuration methods turn typed measurement configs into CONF, UNIT
 * and aperture commands, join several with ";:" so they travel as one line, and send them with
 * error checking. Reading methods first switch on channel and unit tags and set the trigger count,
 * then send READ? and group the returned value/channel pairs per channel. The no-argument
 * cold-junction query depends on GetScanChannelList, so a scan list must already be configured.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.DAQ970A.Data;
using CJCType = Selbera.Comm.Devices.DAQ970A.Data.CJCType;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;
using Selbera.Domain.DataProcessing;

namespace Selbera.Comm.Device
{
    /// <summary>
    /// 安捷伦（Agilent Technologies）数据采集仪 Data Acquistion/Data Logger Switch Unit DAQ970A
    /// </summary>
    public class DAQ970A : SCPIBaseDevice
    {
        #region 构造函数
        public DAQ970A(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Runs after the base constructor has finished, so CommInstance already exists when
            // ConstructDefaultInfo writes to its settings.
            ConstructDefaultInfo();
        }
        public DAQ970A(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }
        public DAQ970A(String serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// Shortcut for a serial port that passes 9600 baud, 8 data bits, one stop bit and no
        /// parity as the link settings; ConstructDefaultInfo then registers the same set as the
        /// device defaults.
        /// </summary>
        public DAQ970A(String serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }
        public DAQ970A(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
            ConstructDefaultInfo();
        }
        public DAQ970A(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }
        public DAQ970A(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// Shared by all seven constructors and run last in each, so the encoding and write buffer
        /// size it writes replace any values that arrived through a CommSettings object or an
        /// existing client.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Registers 9600 baud, 8 data bits, one stop bit and no parity as the default serial
            // settings; the three leading flags are passed on unchanged.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));
            Name = "DAQ970A";
            SN = string.Empty;
            Tag = new object();
            // Every command ends with a single line feed; the same array is handed to the policy
            // on the next line, so it has to be assigned first or the policy would receive null.
            CmdPostfixs = new char[] { '\n' };// 命令后缀
            // Only the first argument is marked as the timeout (4000); the terminator array is
            // passed through so the policy uses the same line ending as the commands.
            Policy = new iPolicy(4000/*超时*/,300,1,CmdPostfixs);
            // With zero retries the *IDN? loops in GetSerialNumber and GetVersion make exactly one
            // attempt: after the first failure j becomes 1, which exceeds 0, and the loop breaks.
            RetryCount = 0;
            // Pause between those attempts, passed to Thread.Sleep and so taken as milliseconds.
            RetryTimeSpan = 300;
            CommInstance.Settings.Encoding = Encoding.UTF8;
            CommInstance.Settings.WriteBufferSize = 409600;
        }
        #endregion

        #region 基本控制命令

        public iResponse Reset()
        {
            List<iResult> results = new List<iResult>();
            // *RST is the IEEE 488.2 reset command; it is sent as a non-query, so no reply is
            // read, and its single result is wrapped into the response.
            iResult result = ExetuteNonQuery("*RST");
            results.Add(result);
            return new iResponse(results);
        }

        public iResponse<string> GetSerialNumber()
        {
            List<iResult> results = new List<iResult>();
            string temp = string.Empty;
            iErrorCode error = new iErrorCode();
            int j = 0;
            // Queries identification until a reply is analysed as correct or the failures exceed
            // RetryCount; every attempt's result is kept, so the response carries the whole
            // history.
            while (true)
            {
                iResult result = Execute("*IDN?");
                results.Add(result);
                // A correct reply is stripped of CR, LF and NUL and split at commas, and the third
                // field (index 2) is returned; for 'maker,model,SN123,1.0\n' the result is
                // 'SN123'.
                if (AnalyseResult(out temp, out error, result))
                    return new iResponse<string>(results, temp.Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\0", string.Empty).Split(',')[2]);
                else
                {
                    j++;
                    // Counts failed attempts: with RetryCount 2 the query runs at most three
                    // times, sleeping RetryTimeSpan between them.
                    if (j > RetryCount) break;
                    else Thread.Sleep(RetryTimeSpan);
                }
            }
            // After the last failure the response carries the error from the final analysis
            // together with the raw, uncleaned reply text.
            return new iResponse<string>(results, error, temp);
        }

        public iResponse<string> GetVersion()
        {
            List<iResult> results = new List<iResult>();
            string temp = string.Empty;
            iErrorCode error = new iErrorCode();
            int j = 0;
            while (true)
            {
                iResult result = Execute("*IDN?");
                results.Add(result);
                // Same loop and cleaning as GetSerialNumber, but the fourth field (index 3) of the
                // identification reply is returned, e.g. '1.0' from 'maker,model,SN123,1.0'.
                if (AnalyseResult(out temp, out error, result))
                    return new iResponse<string>(results, temp.Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\0", string.Empty).Split(',')[3]);
                else
                {
                    j++;
                    if (j > RetryCount) break;
                    else Thread.Sleep(RetryTimeSpan);
                }
            }
            return new iResponse<string>(results, error, temp);
        }

        #endregion

        #region 公共属性命令

        /// <summary>
        /// 获取设备类型（缺省）
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetDeviceType()
        {
            // Queries the default persona model; IsExist looks for the model name in this text.
            return OnExecute("SYSTem:PERSona:MODel:DEFault?");
        }
        /// <summary>
        /// 设备制造商
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetManufacturer()
        {
            return OnExecute("SYSTem:PERSona:DEFault?");
        }

        public override bool IsExist()
        {
            // A null or failed response counts as absent; a correct reply counts only when it
            // contains 'DAQ970A', so a different model answering on the link returns false.
            iResponse<string> result = GetDeviceType();
            if (result != null && result.IsCorrect)
            {
                return result.Result.Contains("DAQ970A");
            }
            else return false;
        }
        /// <summary>
        /// 查询模块信息
        /// </summary>
        /// <returns></returns>
        public iResponse<List<DIModuleInfo>> GetModuleInfo()
        {
            // SYSTem:CTYPe?
            List<String> list = new List<string>();
            // Builds one card-type query per slot 1 to 3; SpliceCommand later joins them into
            // 'SYST:CTYPe? 1;:SYST:CTYPe? 2;:SYST:CTYPe? 3' so a single line is sent.
            for (int i = 1; i <= 3; i++)
            {
                list.Add(string.Format("SYST:CTYPe? {0}",i));
            }
            // The handler reads only returnValue[0]; any further reply strings are ignored.
            var action = new AnalyseReturnValueHandler<List<DIModuleInfo>>(
                delegate(String[] returnValue, out List<DIModuleInfo> result)
                {
                    List<DIModuleInfo> list_ =null;
                    DIModuleInfo module = null;
                    try
                    {
                        if (returnValue.Length != 0)
                        {
                            // The three answers are expected in the first reply string, separated
                            // by semicolons; a reply without a semicolon yields one field, fails
                            // the Length > 1 test, and no module is reported.
                            var vals = returnValue[0].Split(';');
                            if (vals != null && vals.Length > 1)
                            {
                                for (int i = 0; i < vals.Length; i++)
                                {
                                    var tmp = vals[i].Split(',');
                                    // Only four-field answers are treated as modules
                                    // (manufacturer, model, serial number, version); answers with
                                    // another field count are skipped but still use up their
                                    // position.
                                    if (tmp.Length == 4)
                                    {
                                        // Agilent Technologies,DAQM901A,0,A.02.00
                                        // Agilent Technologies,DAQM902A,0,A.02.00
                                        // Agilent Technologies,DAQM903A,0,A.02.00
                                        byte inttype = GetModuleType(tmp[1]);
                                        // GetModuleType returns 0 for models it cannot map to
                                        // ModuleCategory, and such entries are left out.
                                        if (inttype != 0)
                                        {
                                            if (list_ == null)
                                                list_ = new List<DIModuleInfo>();
                                            // The slot number is the position in the reply plus
                                            // one, so the second semicolon field becomes slot 2
                                            // even when the first slot was skipped.
                                            module = new DIModuleInfo()
                                            {
                                                Index = (byte)(i+1),
                                                Describtion = tmp[1],
                                                Manufacturer = tmp[0],
                                                Category = (ModuleCategory)inttype,
                                                SerialNumber = tmp[2],
                                                Version = tmp[3],
                                            };
                                            list_.Add(module);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch { }
                    // Exceptions during parsing are swallowed and keep any modules already
                    // collected; finding no module is reported as a failed parse with a null list
                    // rather than an empty one.
                    if (list_ == null || list_.Count == 0)
                    {
                        result = null;
                        return false;
                    }
                    else
                    {
                        result = list_;
                        return true;
                    }
                }
                );
            // The three queries go out as one spliced line and their answer is parsed by the
            // handler above.
            return OnExecute(action, SpliceCommand(list));
        }

        #endregion

        #region 测量配置命令

        public iResponse SetMeasureConfig(DIFunctionMeasureConfigBase config)
        {
            string command = "";
            // Dispatches on the runtime type in a fixed order; a config that matches none of the
            // five types, or fails its own IsVaild check, leaves the command empty.
            if (config is DIFunctionCurrentMeasureConfig)
            {
                command = SetCurrentMeasureConfig(config as DIFunctionCurrentMeasureConfig);
            }
            else if (config is DIFunctionVoltageMeasureConfig)
            {
                command = SetVoltageMeasureConfig(config as DIFunctionVoltageMeasureConfig);
            }
            else if (config is DIFunctionTemperatureMeasureConfig)
            {
                command = SetTemperatureMeasureConfig(config as DIFunctionTemperatureMeasureConfig);
            }
            else if (config is DIFunctionResistanceMeasureConfig)
            {
                command = SetResistanceMeasureConfig(config as DIFunctionResistanceMeasureConfig);
            }
            else if (config is DIFunctionDefaultMeasureConfig)
            {
                command = SetDefaultMeasureConfig(config as DIFunctionDefaultMeasureConfig);
            }
            // An empty command is answered locally with Fault4000 and an empty result list, so
            // nothing reaches the instrument.
            if (string.IsNullOrEmpty(command))
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            else
                return OnExecuteCheckError(command);
        }

        public iResponse SetMeasureConfig(List<DIFunctionMeasureConfigBase> configs)
        {
            // A null list throws in the foreach and is reported as Fault4000; null elements match
            // no type test and are skipped.
            try
            {
                List<string> commands = new List<string>();
                // Configs of an unlisted type add no command and are skipped silently, while a
                // config that fails IsVaild adds an empty string.
                foreach (DIFunctionMeasureConfigBase config in configs)
                {
                    if (config is DIFunctionCurrentMeasureConfig)
                    {
                        commands.Add(SetCurrentMeasureConfig(config as DIFunctionCurrentMeasureConfig));
                    }
                    else if (config is DIFunctionVoltageMeasureConfig)
                    {
                        commands.Add(SetVoltageMeasureConfig(config as DIFunctionVoltageMeasureConfig));
                    }
                    else if (config is DIFunctionTemperatureMeasureConfig)
                    {
                        commands.Add(SetTemperatureMeasureConfig(config as DIFunctionTemperatureMeasureConfig));
                    }
                    else if (config is DIFunctionResistanceMeasureConfig)
                    {
                        commands.Add(SetResistanceMeasureConfig(config as DIFunctionResistanceMeasureConfig));
                    }
                    else if (config is DIFunctionDefaultMeasureConfig)
                    {
                        commands.Add(SetDefaultMeasureConfig(config as DIFunctionDefaultMeasureConfig));
                    }
                }
                // One empty command rejects the whole batch with Fault4000 before anything is
                // sent; otherwise all commands go out as one ';:'-joined line and are
                // error-checked together.
                if (commands.Any(t => string.IsNullOrEmpty(t)))
                    return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
                else
                    return OnExecuteCheckError(SpliceCommand(commands));
            }
            catch { return new iResponse(new List<iResult>(), iErrorCode.Fault4000); }
        }

        private string SetDefaultMeasureConfig(DIFunctionDefaultMeasureConfig config)
        {
            if (!config.IsVaild())
                return string.Empty;
            // The range is fixed to AUTO; with Function name F, resolution R and channel list
            // '101,102' the command reads 'CONF:F AUTO,R,(@101,102)'. Unlike the other builders,
            // no aperture command is added.
            string command = "CONF:"
                                + config.Function.ToString() + " AUTO,"
                                + config.Resolution.ToString()
                                + ",(@" + config.ch_list + ")";
            return command;
        }
        private string SetResistanceMeasureConfig(DIFunctionResistanceMeasureConfig config)
        {
            if (!config.IsVaild())
                return string.Empty;
            // Two commands in one line: CONF with range and resolution, then ';:' returns to the
            // command root so '<Function>:APER <NPLC>' is read as a full path; both target the
            // same channel list. Range and NPLC contribute their GetDescription text, not their
            // enum names.
            string command = "CONF:"
                                + config.Function.ToString() + " "
                                + config.Range.GetDescription() + ","
                                + config.Resolution.ToString()
                                + ",(@" + config.ch_list + ");:"
                                + config.Function.ToString() + ":APER "
                                + config.NPLC.GetDescription()
                                + ",(@" + config.ch_list + ")";
            return command;
        }
        /// <summary>
        /// 设置电流测量配置命令
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        private string SetCurrentMeasureConfig(DIFunctionCurrentMeasureConfig config)
        {
            if (!config.IsVaild())
                return string.Empty;
            // The CONF path is built from CurrentMode while the aperture path is built from
            // Function; the two are separate fields on the config, and each half uses its own.
            string command = "CONF:CURR:"
                                + config.CurrentMode.ToString() + " "
                                + config.Range.GetDescription() + ","
                                + config.Resolution.ToString()
                                + ",(@" + config.ch_list + ");:"
                                + config.Function.ToString() + ":APER "
                                + config.NPLC.GetDescription()
                                + ",(@" + config.ch_list + ")";
            return command;
        }
        /// <summary>
        /// 电压
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        private string SetVoltageMeasureConfig(DIFunctionVoltageMeasureConfig config)
        {
            if (!config.IsVaild())
                return string.Empty;
            // Same shape as the current builder: 'CONF:VOLT:<VoltageMode>
            // <range>,<resolution>,(@list);:<Function>:APER <nplc>,(@list)'.
            string command = "CONF:VOLT:"
                                + config.VoltageMode.ToString() + " "
                                + config.Range.GetDescription() + ","
                                + config.Resolution.ToString()
                                + ",(@" + config.ch_list + ");:"
                                + config.Function.ToString() + ":APER "
                                + config.NPLC.GetDescription()
                                + ",(@" + config.ch_list + ")";
            return command;
        }
        /// <summary>
        /// 温度
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        private string SetTemperatureMeasureConfig(DIFunctionTemperatureMeasureConfig config)
        {
            if (!config.IsVaild())
                return string.Empty;

            // Collects separate commands and joins them with ';:' at the end, so the result is
            // still one line like the other builders.
            List<string> commands = new List<string>();
            commands.Add("CONF:TEMP:" + config.Type.ToString() + " "
                + config.SubType.GetDescription() + ","
                + config.Resolution.ToString()
                + ",(@" + config.ch_list + ")");
            // The unit setting is applied only to the configured channels.
            commands.Add("UNIT:TEMP "+config.Unit.ToString() + ",(@" + config.ch_list + ")");
            // The reference-junction type is sent only when Type is TC, and a fixed junction value
            // only when that type is FIX; neither command carries a channel list.
            if (config.Type == TransducerType.TC)
            {
                commands.Add("SENS:TEMP:TRAN:TC:RJUN:TYPE " + config.CJCType.ToString());
                if (config.CJCType == CJCType.FIX)
                    commands.Add(string.Format("SENS:TEMP:TRAN:TC:RJUN {0}", config.CJCFixedValue));
            }
            // The aperture command comes last, after the unit and junction settings.
            commands.Add(config.Function.ToString() + ":APER "
                          + config.NPLC.GetDescription()
                          + ",(@" + config.ch_list + ")");

            return SpliceCommand(commands);
        }
        /// <summary>
        /// 格式化读数
        /// </summary>
        /// <returns></returns>
        public iResponse FormatReading()
        {
            // FORMat:READing:CHANnel <state>
            // FORMat:READing:UNIT <state>
            string command = "FORM:READ:CHAN 1;:FORM:READ:UNIT 1";
            // Turns on channel numbers and units in each reading, giving the 'value unit,channel'
            // form that the READ? parsers below split on; GetMeasureValue and GetMeasureValues
            // send these two settings themselves as well.
            return OnExecuteCheckError(command);
        }

        #endregion

        #region 开关控制通道命令

        public iResponse Scan(List<string> ch_list)
        {
            // List items are joined with commas: [101,102,103] gives 'ROUT:SCAN (@101,102,103)',
            // and an empty list gives 'ROUT:SCAN (@)'.
            string command = "ROUT:SCAN (@" + string.Join(",", ch_list) + ")";
            return OnExecuteCheckError(command);
        }
        public iResponse Scan(List<int> ch_list)
        {
            string command = "ROUT:SCAN (@" + string.Join(",", ch_list) + ")";
            return OnExecuteCheckError(command);
        }
        public iResponse Scan(string ch)
        {
            // The text is inserted unchanged, so it can hold any channel-list syntax the
            // instrument accepts.
            string command = "ROUT:SCAN (@" + ch + ")";
            return OnExecuteCheckError(command);
        }
        public iResponse Scan(int ch)
        {
            return Scan(ch.ToString());
        }
        #endregion

        #region 数据采集命令

        /// <summary>
        /// 获取测量数据
        /// </summary>
        /// <returns></returns>
        public iResponse<DIReading> GetMeasureValue(int count)
        {
            // Counts below 1 are raised to 1, so TRIG:COUN never receives zero or a negative
            // number.
            if (count < 1) count = 1; 
            // Format and trigger count are set before every read; if this error-checked step
            // fails, the method returns Fault3002 without sending READ?.
            string command = string.Format("FORM:READ:CHAN 1;:FORM:READ:UNIT 1;:TRIG:COUN {0}",count);
            if (OnExecuteCheckError(command).IsCorrect)
            {
                command = "READ?";
                var action = new AnalyseReturnValueHandler<DIReading>(
                    delegate(String[] returnValue, out DIReading result)
                    {
                        try
                        {
                            List<DIReading> results = null;
                            bool isParsed = false;
                            if (returnValue != null && returnValue.Length != 0)
                            {
                                /*
                                    +3.459889E+001 VDC,104,+3.464243E+001 VDC,104,+3.462231E+001 VDC,104,+3.461646E+001 VDC,104,+3.460506E+001 VDC,104
                                    +2.306748E+001 VDC,105,+2.305578E+001 VDC,105,+2.306221E+001 VDC,105,+2.306354E+001 VDC,105,+2.305262E+001 VDC,105
                                    +2.305613E+001 VDC,201,+2.305722E+001 VDC,201,+2.306184E+001 VDC,201,+2.308685E+001 VDC,201,+2.311311E+001 VDC,201
                                    +2.299523E+001 VDC,202,+2.300290E+001 VDC,202,+2.301474E+001 VDC,202,+2.301573E+001 VDC,202,+2.302081E+001 VDC,202

                                    +1.267478E+001 VAC,203,+0.000000E+000 M3/H,208,+1.233360E+001 VAC,203,+0.000000E+000 M3/H,208,+1.205533E+001 VAC,203,+0.000000E+000 M3/H,208,+1.212006E+001 VAC,203,+0.000000E+000 M3/H,208,+1.211194E+001 VAC,203,+0.000000E+000 M3/H,208

                                    +0.000000E+000 C,301,+2.720565E+001 C,302,-6.464049E-002 M/S,308
                                    +0.000000E+000 C,301,+2.725654E+001 C,302,-8.422415E-002 M/S,308
                                    +0.000000E+000 C,301,+2.722317E+001 C,302,-9.510395E-002 M/S,308
                                    +0.000000E+000 C,301,+2.719487E+001 C,302,-1.089042E-001 M/S,308
                                    +0.000000E+000 C,301,+2.721283E+001 C,302,-6.973101E-002 M/S,308
                                    */
                                var tmpArry = returnValue[0].Split(',');

                                DIReading r = null;
                                // Tokens alternate reading and channel, so the pair count is half
                                // the token count and an odd trailing token is ignored; for
                                // '+3.459889E+001 VDC,104,+3.464243E+001 VDC,104' len is 2, and
                                // both values land in one reading for channel 104.
                                var len = tmpArry.Length / 2;
                                results = new List<DIReading>();
                                //遍历
                                for (int i = 0; i < len; i++)
                                {
                                    int j = 2 * i;
                                    // int.Parse throws on a non-numeric channel token, and the
                                    // catch then turns the whole reply into a failed parse.
                                    int channel = int.Parse(tmpArry[j + 1]);
                                    string record = tmpArry[j];

                                    //+4.111078E+001 VDC
                                    string[] vals = record.Split(' ');
                                    double val = DataConverter.ICStringToDouble(vals[0]);
                                    string unit = "";
                                    // If a reading has no space, Split returns only the number,
                                    // LastOrDefault returns that number as the unit, and
                                    // UnitConverter maps it to unknown.
                                    if (!string.IsNullOrEmpty(vals.LastOrDefault()))
                                    {
                                        unit = vals.LastOrDefault();
                                    }
                                    // Readings are grouped by channel in reply order; the unit
                                    // comes from a channel's first sample only, and later samples
                                    // just append values.
                                    r = results == null ? null : results.FirstOrDefault(t => t.ChannelIndex == channel);//currentResult;
                                    if (r != null)
                                    {
                                        r.Values.Add(val);
                                    }
                                    else
                                    {
                                        r = new DIReading();
                                        r.ChannelIndex = channel;
                                        r.Values.Add(val);
                                        r.Unit = UnitConverter(unit);
                                        results.Add(r);
                                    }
                                }
                                isParsed = true;
                            }
                            // Only the reading of the first channel in the reply is returned. An
                            // empty reply leaves results null, so this call throws and the catch
                            // reports a failed parse.
                            result = results.FirstOrDefault();
                            return isParsed;
                        }
                        catch
                        {
                            result = null;
                            return false;
                        }
                    }
                );
                // READ? is sent only after the format and trigger-count line was accepted.
                return OnExecute(action, command);
            }
            // Fault3002 here means the preparatory format and trigger command was not accepted;
            // the result list is empty because READ? was never sent.
            return new iResponse<DIReading>(new List<iResult>() ,iErrorCode.Fault3002,null);
        }

        /// <summary>
        /// 获取测量数据
        /// </summary>
        /// <returns></returns>
        public iResponse<List<DIReading>> GetMeasureValues(int count)
        {
            // Same clamping as GetMeasureValue: counts below 1 become 1.
            if (count < 1) count = 1;
            string command = string.Format("FORM:READ:CHAN 1;:FORM:READ:UNIT 1;:TRIG:COUN {0}", count);
            if (OnExecuteCheckError(command).IsCorrect)
            {
                command = "READ?";
                var action = new AnalyseReturnValueHandler<List<DIReading>>(
                    delegate (String[] returnValue, out List<DIReading> results)
                    {
                        try
                        {
                            /*
                                +3.459889E+001 VDC,104,+3.464243E+001 VDC,104,+3.462231E+001 VDC,104,+3.461646E+001 VDC,104,+3.460506E+001 VDC,104
                                +2.306748E+001 VDC,105,+2.305578E+001 VDC,105,+2.306221E+001 VDC,105,+2.306354E+001 VDC,105,+2.305262E+001 VDC,105
                                +2.305613E+001 VDC,201,+2.305722E+001 VDC,201,+2.306184E+001 VDC,201,+2.308685E+001 VDC,201,+2.311311E+001 VDC,201
                                +2.299523E+001 VDC,202,+2.300290E+001 VDC,202,+2.301474E+001 VDC,202,+2.301573E+001 VDC,202,+2.302081E+001 VDC,202

                                +1.267478E+001 VAC,203,+0.000000E+000 M3/H,208,+1.233360E+001 VAC,203,+0.000000E+000 M3/H,208,+1.205533E+001 VAC,203,+0.000000E+000 M3/H,208,+1.212006E+001 VAC,203,+0.000000E+000 M3/H,208,+1.211194E+001 VAC,203,+0.000000E+000 M3/H,208

                                +0.000000E+000 C,301,+2.720565E+001 C,302,-6.464049E-002 M/S,308
                                +0.000000E+000 C,301,+2.725654E+001 C,302,-8.422415E-002 M/S,308
                                +0.000000E+000 C,301,+2.722317E+001 C,302,-9.510395E-002 M/S,308
                                +0.000000E+000 C,301,+2.719487E+001 C,302,-1.089042E-001 M/S,308
                                +0.000000E+000 C,301,+2.721283E+001 C,302,-6.973101E-002 M/S,308
                                */
                            var tmpArry = returnValue[0].Split(',');

                            DIReading r = null;
                            // Same pair parsing as GetMeasureValue, but every channel's reading is
                            // returned, in the order each channel first appears in the reply.
                            var len = tmpArry.Length / 2;
                            results = new List<DIReading>();
                            // isParsed starts true, so any reply that does not throw counts as
                            // parsed; an empty first string gives one empty token, len 0, and an
                            // empty list. A null or empty array throws on returnValue[0] and ends
                            // in the catch.
                            bool isParsed = true;
                            //遍历
                            for (int i = 0; i < len; i++)
                            {
                                int j = 2 * i;
                                int channel = int.Parse(tmpArry[j + 1]);
                                string record = tmpArry[j];

                                //+4.111078E+001 VDC
                                string[] vals = record.Split(' ');
                                double val = DataConverter.ICStringToDouble(vals[0]);
                                string unit = "";
                                if (!string.IsNullOrEmpty(vals.LastOrDefault()))
                                {
                                    unit = vals.LastOrDefault();
                                }
                                // For '+0.000000E+000 C,301,+2.720565E+001 C,302,-6.464049E-002
                                // M/S,308' three readings result: 301 and 302 with unit C, and 308
                                // with unit unknown, since UnitConverter has no match for 'M/S'.
                                r = results == null ? null : results.FirstOrDefault(t => t.ChannelIndex == channel);//currentResult;
                                if (r != null)
                                {
                                    r.Values.Add(val);
                                }
                                else
                                {
                                    r = new DIReading();
                                    r.ChannelIndex = channel;
                                    r.Values.Add(val);
                                    r.Unit = UnitConverter(unit);
                                    results.Add(r);
                                }
                            }
                            return isParsed;
                        }
                        catch
                        {
                            results = null;
                            return false;
                        }
                    }
                );
                return OnExecute(action, command);
            }
            return new iResponse<List<DIReading>>(new List<iResult>(), iErrorCode.Fault3002, null);
        }

        /// <summary>
        /// 获取冷端温度
        /// </summary>
        /// <returns></returns>
        public iResponse<CJCValue> GetCJCTemperature(int ch)
        {
            // Queries one channel, e.g. 'TEMPerature:RJUNction? (@103)' for ch 103.
            string command = string.Format("TEMPerature:RJUNction? (@{0})", ch);
            var action = new AnalyseReturnValueHandler<CJCValue>(
                delegate(String[] returnValue, out CJCValue result)
                {
                    try
                    {
                        /*
                            +0.500000E+001,103
                        */
                        CJCValue r = null;
                        bool isParsed = false;
                        // A reply of '+0.500000E+001,103' gives 5.0; an empty or null reply yields
                        // false with a null value.
                        if (returnValue != null && returnValue.Length !=0)
                        {
                            r = new CJCValue();
                            // The first field of the reply is parsed as the number, and the channel is
                            // taken from the argument rather than from the reply.
                            r.TemperatureValue = DataConverter.ICStringToDouble(returnValue[0].Split(',')[0]);
                            r.ChannelIndex = ch;
                            isParsed = true;
                        }
                        result = r;
                        return isParsed;
                    }
                    catch
                    {
                        result = null;
                        return false;
                    }
                }
            );
            // The single-channel query and its parser go out through OnExecute.
            return  OnExecute(action, command);
        }

        /// <summary>
        /// 获取冷端温度列表
        /// </summary>
        /// <returns></returns>
        public iResponse<List<CJCValue>> GetCJCTemperature()
        {
            // Reference-junction values are requested only for channels returned by
            // GetScanChannelList, which leaves out current channels; a failed query there gives
            // Fault3002, and an empty list gives Fault3003.
            var ch_list_ = GetScanChannelList();
            if (ch_list_ != null && ch_list_.IsCorrect)
            {
                List<int> ch_list = ch_list_.Result;
                if (ch_list_.Result.Count == 0)
                {
                    return new iResponse<List<CJCValue>>(new List<iResult>(), iErrorCode.Fault3003, null);
                }
                else
                {
                    // All channels go into one query, e.g. '(@301,302)'.
                    string command = "TEMPerature:RJUNction? (@" + string.Join(",", ch_list) + ")";

                    var action = new AnalyseReturnValueHandler<List<CJCValue>>(
                        delegate(String[] returnValue, out List<CJCValue> result)
                        {
                            try
                            {
                                /*
                                    +0.500000E+001,103
                                */
                                List<CJCValue> list = null;
                                CJCValue r = null;
                                bool isParsed = false;
                                if (returnValue != null && returnValue.Length != 0)
                                {
                                    var tmpArry = returnValue[0].Split(',');
                                    if (tmpArry != null && tmpArry.Length != 0)
                                    {
                                        list = new List<CJCValue>();
                                        isParsed = true;
                                        // Two tokens per channel means the reply carries
                                        // value/channel pairs, so every other token is a value;
                                        // any other count is read as bare values. With channels
                                        // [301,302], '+5E+0,301,+6E+0,302' has 4 tokens, step 2,
                                        // values at tokens 0 and 2; '+5E+0,+6E+0' has 2 tokens,
                                        // step 1.
                                        var step = tmpArry.Length == 2 * ch_list.Count ? 2 : 1;
                                        // When the reply holds fewer values than channels, only
                                        // the leading channels receive entries.
                                        for (int i = 0; i < tmpArry.Length / step; i++)
                                        {
                                            r = new CJCValue();
                                            // Reply values are matched to channels by position, so
                                            // the reply must hold exactly one value, or one value and
                                            // channel pair, per scanned channel; extra values throw
                                            // and end in the catch.
                                            r.ChannelIndex = ch_list[i];
                                            r.TemperatureValue = DataConverter.ICStringToDouble(tmpArry[i * step]);
                                            list.Add(r);
                                        }
                                    }

                                }
                                result = list;
                                return isParsed;
                            }
                            catch
                            {
                                result = null;
                                return false;
                            }
                        }
                    );
                    // One query for all channels, parsed by the handler above.
                    return OnExecute(action, command);
                }
            }
            return new iResponse<List<CJCValue>>(new List<iResult>(), iErrorCode.Fault3002, null);
        }
        /// <summary>
        /// 查询已配置的开关通道
        /// </summary>
        /// <returns></returns>
        public iResponse<List<int>> GetScanChannelList()
        {
            // Both queries go in one line, so their answers are expected in the first reply
            // string, split at ';': the configuration text first, the scan list second.
            string command = "CONF?;:ROUTe:SCAN?";
            var action = new AnalyseReturnValueHandler<List<int>>(
                 delegate(String[] returnValue, out List<int> result)
                {
                    try
                    {
                        /*
                             "CURR:DC 3E-1,3.000000E-007",(@301)
                              (@3101,3103,3105,3107,3109,3201,3203,3205,3207,3209,3211)
                        */
                        List<int> list = null;
                        bool isParsed = false;
                        if (returnValue != null && returnValue.Length != 0)
                        {
                            // A reply without ';' leaves tmp with one element, so tmp[1] throws
                            // and the catch reports failure.
                            var tmp = returnValue[0].Split(';');
                            // Parentheses are removed and the rest is split at '@': '(@3101,3103)'
                            // becomes ['', '3101,3103'], so a well-formed scan list gives exactly
                            // two parts.
                            var st = tmp[1].Replace("(", "").Replace(")", "").Split('@');
                            if (st != null && st.Length == 2)
                            {
                                var scanChannels = st[1].Split(',');
                                // The configuration reply is cut at each quote-comma sequence, and
                                // its parts are paired with scan channels by position; if the
                                // counts differ nothing is parsed, the list stays null and false
                                // is returned.
                                var series = Regex.Split(tmp[0], "\",");
                                if (scanChannels.Length == series.Length)
                                {
                                    isParsed = true;
                                    list = new List<int>();
                                    //进入此方法前，已经配置过测量的模块。
                                    //对于电流的测量，需两个端子合用一个输入冗余端子，
                                    //因此每次配置操作时 将自动增加（或减少）相关联的端子
                                    for (int i = 0; i < scanChannels.Length; i++)
                                    {
                                        // Channels whose paired configuration text contains 'CURR'
                                        // are left out of the result.
                                        if(!series[i].Contains("CURR"))
                                        list.Add(int.Parse(scanChannels[i]));
                                    }
                                }
                            }
                        }
                        result = list;
                        return isParsed;
                    }
                    catch
                    {
                        result = null;
                        return false;
                    }
                }
            );
            // The combined query and its parser go out through OnExecute.
            return OnExecute(action, command);
        }

        #endregion

        #region 系统命令

        /// <summary>
        /// 切换前面板按键状态
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            // Fail is not a panel state and is answered locally with Fault4000, without sending
            // anything.
            if (state == OpenCloseState.Fail)
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            // Open maps to LOCal, handing control back to the front panel; every other value sends
            // REMote.
            string s = (state == OpenCloseState.Open) ? "LOCal" : "REMote";
            string command = "SYSTem:" + s;
            return OnExecuteCheckError(command);
        }
        #endregion

        #region 工具

        public byte GetModuleType(string type)
        { // Agilent Technologies,DAQM901A,0,A.02.00
            // Uses only the last four characters of the model field: 'DAQM901A' gives '901A',
            // which is rebuilt into 'DAQM901A' and parsed as a ModuleCategory name.
            if (!string.IsNullOrEmpty(type) && type.Length >= 4)
            {
                string key = string.Format("DAQM{0}", type.Substring(type.Length - 4, 4));
                ModuleCategory moduleCategory;
                // Enum.TryParse is case-sensitive here; no match, or input shorter than four
                // characters, returns 0, which GetModuleInfo treats as no module.
                if (Enum.TryParse(key, out moduleCategory))
                {
                    return (byte)moduleCategory;
                }
            }
            return 0;
        }

        /// <summary>
        /// 测量单位转换
        /// </summary>
        /// <param name="unitStr"></param>
        /// <returns></returns>
        public Unit UnitConverter(string unitStr)
        {
            // Exact, case-sensitive matches on the unit token of a reading: DC and AC voltage both
            // become V, DC and AC current both become A, and anything else, such as 'M3/H' or
            // 'M/S', stays unknown.
            var u = Unit.unknown;
            if (unitStr == "C")
                u = TemperatureUnit.C;
            else if (unitStr == "F")
                u = TemperatureUnit.F;
            else if (unitStr == "K")
                u = TemperatureUnit.K;
            else if (unitStr == "VDC" || unitStr == "VAC")
                u = VoltageUnit.V;
            else if (unitStr == "OHM")
                u = ResistanceUnit.Ohm;
            else if (unitStr == "ADC" || unitStr == "AAC")
                u = CurrentUnit.A;
            return u;
        }

        /// <summary>
        /// 命令拼接
        /// </summary>
        /// <param name="commds"></param>
        /// <returns></returns>
        public string SpliceCommand(List<string> commds)
        {
            // Null input gives null rather than an empty string. ['CONF:A','UNIT:B'] becomes
            // 'CONF:A;:UNIT:B', where the ':' after ';' starts the next command from the root, and
            // an empty list gives an empty string.
            if (commds == null)
                return null;
            return string.Join(";:", commds);
        }

        #endregion

    }
}
