/*
 * Drives a PPI instrument over a network or serial link by sending text commands. Each public
 * command builds a command string and passes it either to OnExecuteCheckError, for set and action
 * commands, or to OnExecute with an analyzer lambda. The lambda reads the first reply string into
 * a typed result and returns false when the reply does not fit. Channel replies are
 * comma-separated with the channel number first, and the all-channel queries send channel 0 and
 * expect records joined by '&'. Every constructor calls ConstructDefaultInfo after the base
 * constructor, and IsExist and GetDeviceModel both build on GetDeviceCode.
 */
using System;using System.Collections.Generic;using System.Linq;using System.Text;
using Selbera.Comm.Core;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
namespace Selbera.Comm.Devices.PPI
{
    public class PPIBase : SCPI_ECHO_BaseDevice
    {

        public PPIBase(System.Net.IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public PPIBase(System.Net.IPAddress ipAddress,int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public PPIBase(string serialPortName, int baudrate, int databits, System.IO.Ports.StopBits stopBits, System.IO.Ports.Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// When only a port name is given, the link uses 9600 baud, 8 data bits, two stop bits and
        /// no parity, but with the first two flags false, unlike the defaults registered in
        /// ConstructDefaultInfo.
        /// </summary>
        public PPIBase(string serialPortName)
            : base(serialPortName,new DefaultDeviceCommSettings(false,false,true,9600,8,System.IO.Ports.StopBits.Two,System.IO.Ports.Parity.None))
        {
            ConstructDefaultInfo();
        }

        public PPIBase(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public PPIBase(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Runs at the end of every constructor, after the base constructor has finished, so these
        /// assignments take effect over any values the base set; SN starts empty and Tag starts as
        /// a fresh object.
        /// </summary>
        void ConstructDefaultInfo()
        {
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600,
                8, System.IO.Ports.StopBits.Two, System.IO.Ports.Parity.None));
            Name = "PPI";

            SN = string.Empty;

            Tag = new object();

            // Command terminators are a carriage return followed by a line feed.
            CmdPostfixs = new char[] { '\r', '\n' };
            // The policy is built from CmdPostfixs, so the terminator array must be assigned on
            // the line before.
            Policy = new iPolicy(2000, 80, 2, CmdPostfixs);
            // Needs CommInstance to exist already, so it depends on the base constructor having
            // set up the client; text is encoded as UTF-8.
            CommInstance.Settings.Encoding = Encoding.UTF8;

            RetryCount = 3;

            RetryTimeSpan = 300;

            IsSupportECHO = true;
        }

        #region Commands

        #region IEEE-488

        #region 非前面板操作命令

        /// <summary>
        /// Sends the IEEE 488.2 common command *CLS, which clears the status registers.
        /// </summary>
        public iResponse ClearRegister()
        {
            string cmd = "*CLS";
            return OnExecuteCheckError(cmd);
        }


        /// <summary>
        /// *RST is the IEEE 488.2 command that resets the instrument to its default state.
        /// </summary>
        public iResponse Reset()
        {
            string cmd = "*RST";
            return OnExecuteCheckError(cmd);
        }
        #endregion

        #endregion

        #region CHannel Subsystem

        public iResponse<OnOFFLineState> 
            GetChannelOnlineState(DeviceChannel channel)
        {
            // The enum value is sent as its number, so Channel3 gives "CHANnel:ONLIne? 3".
            string cmd = string.Format("CHANnel:ONLIne? {0}",(int)channel);

            AnalyseReturnValueHandler<OnOFFLineState> analyzer = (string[] returnValue, out OnOFFLineState result) =>
            {
                result = OnOFFLineState.Unknown;
                // Only the first reply string is read; a null or empty one fails with Unknown.
                if (string.IsNullOrEmpty(returnValue[0]))
                    return false;
                // The expected reply is "channel,state": "3,1" gives OffHook and "3,0" gives
                // OnHook. A missing second field or any other state text returns false with
                // Unknown.
                var grp = returnValue[0].Split(',');
                if (grp.Length > 1)
                {
                    if (grp[1].Equals("0"))
                    {
                        result = OnOFFLineState.OnHook;
                        return true;
                    }
                    else if (grp[1].Equals("1"))
                    {
                        result = OnOFFLineState.OffHook;
                        return true;
                    }
                }
                return false;

            };
            return OnExecute(analyzer, cmd);
        }

        public iResponse<List<ChannelState>> GetAllChannelOnlineState()
        {
            // Channel 0 asks for every channel at once.
            string cmd = "CHANnel:ONLIne? 0";


            AnalyseReturnValueHandler<List<ChannelState>> analyzer = (string[] returnValue, out List<ChannelState> result) =>
            {
                result = new List<ChannelState>();
                if (string.IsNullOrEmpty(returnValue[0]))
                    return false;
                // Records are separated by '&', so "1,0&2,1" yields Channel1 OnHook and then
                // Channel2 OffHook. A record with fewer than two fields is skipped, and a record
                // with an unrecognized state still adds an entry marked Unknown.
                var rettmp = returnValue[0].Split('&');
                if (rettmp != null && rettmp.Length > 0)
                {
                    foreach (var item in rettmp)
                    {
                        var grp = item.Split(',');
                        if (grp.Length > 1)
                        {
                            var cstt = new ChannelState();
                            // Enum.Parse throws on text that is neither a name nor a number, while
                            // a number outside 1 to 5, such as "7", parses to an undefined
                            // DeviceChannel value.
                            cstt.Channel = (DeviceChannel)Enum.Parse(typeof(DeviceChannel), grp[0]);
                            if (grp[1].Equals("0"))
                            {
                                cstt.State = OnOFFLineState.OnHook;

                            }
                            else if (grp[1].Equals("1"))
                            {
                                cstt.State = OnOFFLineState.OffHook;
                            }
                            else
                            {
                                cstt.State = OnOFFLineState.Unknown;
                            }
                            result.Add(cstt);
                        }

                    }
                    // Returns true even if no record had two fields, which leaves an empty list.
                    return true;

                }
                return false;

            };
            return OnExecute(analyzer, cmd);
        }

        public iResponse<PhysicalQuantity> GetChannelMainValue(DeviceChannel channel)
        {
            // The reply format is "channel,value,unitcode", so at least three fields are needed.
            string cmd = string.Format("CHANnel? {0}", (int)channel);
            AnalyseReturnValueHandler<PhysicalQuantity> analyzer = (string[] returnValue, out PhysicalQuantity result) =>
            {
                result = PhysicalQuantity.Empty;
                if (string.IsNullOrEmpty(returnValue[0]))
                    return false;
                var grp = returnValue[0].Split(',');
                if (grp.Length > 2)
                {
                    double db = double.NaN;
                    // The unit code is parsed before the value is checked. The reading fails if
                    // the value text does not convert or the code maps to an empty unit. For
                    // "2,101.3,c" the result is 101.3 in whatever unit Unit.Parse gives for c.
                    var units = Unit.Parse(DataConverter.ICStringToInt32(grp[2].Trim()));
                    if (DataConverter.ICStringToDouble(grp[1].Trim(), out db) 
                                                && !units.IsEmpty())
                    {
                        result = new PhysicalQuantity(db, units);
                        return true;
                    }
                }
                return false;
            };
            return OnExecute(analyzer, cmd);
        }

        public iResponse<List<ChannelMainValue>> GetAllChannelMainValue()
        {
            string cmd = "CHANnel? 0";
            AnalyseReturnValueHandler<List<ChannelMainValue>> analyzer =
                                            (string[] returnValue, out List<ChannelMainValue> result) =>
            {
                result = new List<ChannelMainValue>();
                if (string.IsNullOrEmpty(returnValue[0]))
                    return false;
                // Each '&' record is parsed like the reply of GetChannelMainValue. A record that
                // fails is dropped without failing the call, so the list can be shorter than the
                // number of records, and any non-empty reply returns true.
                var rettmp = returnValue[0].Split('&');
                if (rettmp != null && rettmp.Length > 0)
                {
                    foreach (var item in rettmp)
                    {
                        var grp = item.Split(',');
                        if(grp.Length>2)
                        {
                            double db = double.NaN;
                            var units = Unit.Parse(DataConverter.ICStringToInt32(grp[2].Trim()));
                            if (DataConverter.ICStringToDouble(grp[1].Trim(), out db) 
                                                && !units.IsEmpty())
                            {
                                var cmv = new ChannelMainValue();
                                cmv.Channel = (DeviceChannel)Enum.Parse(typeof(DeviceChannel),grp[0]);
                                cmv.MainValue = new PhysicalQuantity(db, units);
                                result.Add(cmv);
                            }
                        }
                    
                    }
                    return true;
                }
                return false;
            };
            return OnExecute(analyzer, cmd);
        }

        public iResponse<int> GetChannelResolution(DeviceChannel channel)
        {
            string cmd = string.Format("CHANnel:RESOlution? {0}", (int)channel);
            AnalyseReturnValueHandler<int> analyzer = (string[] returnValue, out int result) =>
            {
                result = 0;
                if (string.IsNullOrEmpty(returnValue[0]))
                    return false;
                // Returns true whenever at least two fields exist, with the second field converted
                // by DataConverter.ICStringToInt32; a reply of "1,4" gives 4.
                var grp = returnValue[0].Split(',');
                if (grp.Length > 1)
                {
                    result = DataConverter.ICStringToInt32(grp[1].Trim());
                    return true;

                }
                return false;
            };
            return OnExecute(analyzer, cmd);
        }


        public iResponse SetChannelResolution(DeviceChannel channel, int resolution)
        {
            // Channel1 with resolution 4 sends "CHANnel:RESOlution 1,4".
            string cmd = string.Format("CHANnel:RESOlution {0},{1}", (int)channel,resolution);
            return OnExecuteCheckError(cmd);
        }

        public iResponse<Unit> GetChannelUnit(DeviceChannel channel)
        {
            string cmd = string.Format("CHANnel:UNIT? {0}", (int)channel);
            AnalyseReturnValueHandler<Unit> analyzer = (string[] returnValue, out Unit result) =>
            {
                // The result starts as Unit.unknown. The call succeeds only when the reply has a
                // second field whose code Unit.Parse does not map to an empty unit.
                result = Unit.unknown;
                if (string.IsNullOrEmpty(returnValue[0]))
                    return false;
                var grp = returnValue[0].Split(',');
                if (grp.Length > 1)
                {
                    var units = Unit.Parse(DataConverter.ICStringToInt32(grp[1].Trim()));
                    if (!units.IsEmpty())
                    {
                        result = units;
                        return true;
                    }

                }
                return false;
            };
            return OnExecute(analyzer, cmd);
        }


        public iResponse SetChannelUnit(DeviceChannel channel, Unit unit)
        {
            // The unit goes out as unit.Value, after the channel number.
            string cmd = string.Format("CHANnel:UNIT {0},{1}", (int)channel, unit.Value);
            return OnExecuteCheckError(cmd);
        }

        public iResponse<ChannelModuleInfo> GetChannelModuleInfo(DeviceChannel channel)
        {
            // The expected reply is: channel, serial number, version, an optional field containing
            // '@', the range count t, and then t groups of four fields. Only the max, min and unit
            // code of each group are used.
            string cmd = string.Format("CHANnel:INFO? {0}",(int)channel);


            AnalyseReturnValueHandler<ChannelModuleInfo> analyzer = (string[] returnValue, out ChannelModuleInfo result) =>
            {
                result = null;
                if (string.IsNullOrEmpty(returnValue[0]))
                    return false;
                var rettmp = returnValue[0].Split(',');
                
                //去除校准范围的"@XXX,"
                if (rettmp.Length > 3)
                {
                    // Field 3 is dropped only when it holds '@', which moves the count into index
                    // 3; without such a field, the count must already be at index 3.
                    if (rettmp[3].Contains("@"))
                    {
                        rettmp = rettmp.Where((value, index) => index != 3).ToArray();
                    }
                    // 切分成 n*4 ,每四个一组
                    int t = 0;
                    if (int.TryParse(rettmp[3], out t))
                    {
                        // Needs t > 0 and at least t*4+4 fields, which is the four header fields
                        // plus four per range; with t = 2 that means 12 fields.
                        if (t > 0 && rettmp.Length >= t * 4 + 4)
                        {
                            // Fields are grouped by index/4, so group 0 is the header and groups 1
                            // onward are ranges. Extra trailing fields form further groups: a
                            // trailing group shorter than four is skipped, while a full extra
                            // group adds a range.
                            var groups = rettmp.Select((value, index) => new { value = value, index = index })
                                .GroupBy(x => x.index / 4)
                                .Select(g => g.Select(x => x.value).ToArray()).ToArray();

                            List<Selbera.Domain.Mechanics.PressureRange> prs = new List<Selbera.Domain.Mechanics.PressureRange>();
                            for (int i = 1; i < groups.Length; i++)
                            {
                                var strs = groups[i];
                                if (strs.Length == 4)
                                {
                                    double max = double.NaN;
                                    double min = double.NaN;
                                    // Convert.ToInt32 throws a FormatException on non-numeric unit
                                    // text instead of returning false.
                                    int iUnit = Convert.ToInt32(strs[2]);
                                    if (iUnit == 1681)
                                        iUnit = 1375; // 设备返回1681 对应psia  但是这个单位没有
                                    Unit pressureUnit = Unit.Parse(iUnit);
                                    // 基础范围
                                    if (iAnalyzer.ICStringToDouble(strs[0], out max) && iAnalyzer.ICStringToDouble(strs[1], out min)
                                        && !pressureUnit.IsEmpty())

                                    {
                                        prs.Add(new Selbera.Domain.Mechanics.PressureRange(max, min, pressureUnit));

                                    }


                                }


                            }
                            // Every range must parse. If one was skipped, or extra groups added
                            // ranges, the count no longer equals t and the call fails with a null
                            // result.
                            if (t == prs.Count)
                            {

                                // The channel comes from the argument, not from reply field 0.
                                result = new ChannelModuleInfo 
                                { Channel=channel, 
                                SerialNumber=rettmp[1], 
                                Version=rettmp[2],
                                RangeCount=t,
                                Ranges=prs};
                                return true;
                            }
                        }

                    }
                }
               
                return false;
            };
            return OnExecute(analyzer, cmd);
        }

        #endregion

        #region SYSTem
        public iResponse<bool> GetScreenState()
        {
            string cmd = "SYSTem:LOCK?";
            return InnerGetBoolean(cmd);
        }

        public iResponse SetScreenState(bool state)
        {

            // true sends "SYSTem:LOCK 1" and false sends "SYSTem:LOCK 0".
            string cmd = string.Format("SYSTem:LOCK {0}", (state ? "1" : "0"));
            return OnExecuteCheckError(cmd);


        }

        public iResponse<string> GetApplicationVersion()
        {
            // The target name is sent in double quotes, and the reply string from OnExecute is
            // returned without any parsing here.
            string cmd = "SYSTem:VERSion? \"APP\"";
            return OnExecute(cmd);
        }

        public iResponse<string> GetChannelModuleVersion(DeviceChannel channel)
        {
            // Channel2 sends SYSTem:VERSion? "CH2".
            string cmd = string.Format("SYSTem:VERSion? \"CH{0}\"", (int)channel);
            return OnExecute(cmd);
        }

        #endregion

        #region 扩展方法
        public override bool IsExist()
        {
            // Returns true only when GetDeviceCode succeeds and its code starts with "PPI". A
            // failed query gives false rather than an error response, and the match is
            // case-sensitive, unlike in GetDeviceModel.
            var val = GetDeviceCode();
            if (val.IsCorrect)
            {
                if (val.Result.StartsWith("PPI"))
                    return true;
                else
                    return false;

            }
            else
            {
                return false;
            }
        }

        public iResponse<string> GetDeviceCode()
        {
            string cmd = "*IDN?";
            
            AnalyseReturnValueHandler<string> analyzer = (string[] returnValue, out string result) =>
            {
            
                result = string.Empty;
                if (string.IsNullOrEmpty(returnValue[0]))
                    return false;
                // The code is taken from the last comma field, cut at '&', so "A,B,C,PPIa&X" gives
                // "PPIa". A last field without '&' fails.
                var grps = returnValue[0].Split(',');
                if (grps != null && grps.Length > 0)
                {
                    var str = grps[grps.Length - 1];
                    var grps2 = str.Split('&');
                    if (grps2 != null && grps2.Length > 1)
                    {
                        result = grps2[0];
                        return true;

                    }

                }
                return false;
            };
            return OnExecute(analyzer, cmd);
        }
        
        public iResponse<DeviceModel> GetDeviceModel()
        {
            var val = GetDeviceCode();

            if (val.IsCorrect)
            {

                // Upper-casing makes the match case-insensitive. PPIA is checked first, so a code
                // containing both names yields PPIa, and a code with neither gives Fault3001 while
                // keeping the reply content.
                var para = val.Result.ToUpper();
                if (para.Contains("PPIA"))
                    return new iResponse<DeviceModel>(val.Content, DeviceModel.PPIa);

                else if (para.Contains("PPIB"))
                    return new iResponse<DeviceModel>(val.Content, DeviceModel.PPIb);

                else
                    return new iResponse<DeviceModel>(val.Content, iErrorCode.Fault3001);

            }
            else
            {
                // A failed query passes its content and error code through unchanged.
                return new iResponse<DeviceModel>(val.Content, val.ErrorCode);
            }

        }

        /// <summary>
        /// SCPI协议规定返回字符串
        /// </summary>
        /// <returns>序列号</returns>
        public iResponse<string> GetSerialNumber()
        {
            string cmd = "DIAGnostic:IDN?";
            // The reply string is returned as given, without any parsing.
            return OnExecute(cmd);
        }

        /// <summary>
        /// 写入序列号
        /// </summary>
        public iResponse SetSerialNumber(string SN)
        {

            // The serial number is appended unquoted after a space, unlike SetDeviceType, which
            // quotes its argument. A null SN leaves only the command and a trailing space.
            string cmd = "DIAGnostic:IDN " + SN;
            return OnExecuteCheckError(cmd);
        }

        public iResponse<string> GetDeviceType()
        {
            string cmd = "DIAGnostic:MODel?";
            return OnExecute(cmd);
        }

        public iResponse SetDeviceType(string devType)
        {
            // devType is placed inside double quotes exactly as given.
            string cmd = string.Format("DIAGnostic:MODel \"{0}\"",devType);
            return OnExecuteCheckError(cmd);
        }
        #endregion

        #region private internal
        iResponse<OpenCloseState> InnerGetOpenCloseState(string cmd)
        {
            AnalyseReturnValueHandler<OpenCloseState> analyzer =
                                                (string[] returnValue, out OpenCloseState result) =>
                                                {
                                                    // "1", "ON" or "RUNNING" read as Open, and "0",
                                                    // "OFF" or "EXITED" read as Close, with the words
                                                    // matched in any case; anything else fails with
                                                    // Unknown.
                                                    if (returnValue[0].Equals("1") || returnValue[0].ToUpper().Equals("ON")
                                                                    || returnValue[0].ToUpper().Equals("RUNNING"))
                                                    {
                                                        result = OpenCloseState.Open;
                                                        return true;
                                                    }
                                                    else if (returnValue[0].Equals("0") || returnValue[0].ToUpper().Equals("OFF")
                                                                    || returnValue[0].ToUpper().Equals("EXITED"))
                                                    {
                                                        result = OpenCloseState.Close;
                                                        return true;
                                                    }
                                                    result = OpenCloseState.Unknown;
                                                    return false;
                                                };

            return OnExecute(analyzer, cmd);
        }

        iResponse<OnOFFLineState> InnerGetOnOFFLineState(string cmd)
        {
            AnalyseReturnValueHandler<OnOFFLineState> analyzer =
                                                (string[] returnValue, out OnOFFLineState result) =>
                                                {
                                                    // Reads the whole first reply as the state, with no
                                                    // channel prefix: "0" is OnHook, "1" is OffHook, and
                                                    // anything else returns false with Unknown.
                                                    if (returnValue[0].Equals("0"))
                                                    {
                                                        result = OnOFFLineState.OnHook;
                                                        return true;
                                                    }
                                                    else if (returnValue[0].Equals("1"))
                                                    {
                                                        result = OnOFFLineState.OffHook;
                                                        return true;
                                                    }
                                                    result = OnOFFLineState.Unknown;
                                                    return false;
                                                };

            return OnExecute(analyzer, cmd);

        }

        /// <summary>
        /// The params array goes to OnExecute as it is, so several command strings can be given;
        /// GetScreenState passes one.
        /// </summary>
        iResponse<bool> InnerGetBoolean(params string[] cmd)
        {

            AnalyseReturnValueHandler<bool> analyzer =
                                                (string[] returnValue, out bool result) =>
                                                {
                                                    // An empty reply fails. Otherwise the result is true
                                                    // only for exactly "1", so a reply such as "ON" or
                                                    // "1.0" succeeds as false.
                                                    if (returnValue[0].Length > 0)
                                                    {
                                                        result = returnValue[0].Equals("1");
                                                        return true;

                                                    }
                                                    result = false;
                                                    return false;
                                                };

            return OnExecute(analyzer, cmd);
        }
        #endregion

        #endregion
    }
}
