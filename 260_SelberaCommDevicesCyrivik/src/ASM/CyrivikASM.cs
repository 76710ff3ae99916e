/*
 * Drives a Cyrivik ASM instrument with numbered measurement channels through SCPI-style text
 * commands, over a network socket or a serial port. Every constructor hands the transport to the
 * base device and then runs ConstructDefaultInfo, which sets the newline terminator, polling
 * policy, retries and UTF-8 encoding that all later commands rely on. The IEEE 488.2 methods and
 * the scan commands each send one command and wrap the reply. Channel setup groups configs into
 * CH_CONF commands, sends them, then queries each channel back and compares the text. Readings
 * come from VAL? and become physical quantities or switch states, and ERR is overridden to answer
 * locally without a device query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using System.IO.Ports;
using System.Threading;

namespace Selbera.Comm.Devices.Cyrivik.ASM
{
    [Serializable]
    public class CyrivikASM : SCPIBaseDevice
    {
        #region Ctor

        public CyrivikASM(IPAddress ipAddress
           , int port
           , bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Each constructor ends with ConstructDefaultInfo, so it runs after the base
            // constructor has taken the transport settings.
            ConstructDefaultInfo();
        }


        /// <summary>
        /// ctor, 默认为连接面向的Socket(TCP)
        /// </summary>
        public CyrivikASM(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public CyrivikASM(string serialPortName
            , int baudrate
            , int databits
            , StopBits stopBits
            , Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }


        /// <summary>
        /// 使用内部默认通讯设置
        /// </summary>
        /// <param name="serialPortName">串口名</param>
        public CyrivikASM(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.Two, Parity.None))
        {
            // The 9600-baud settings go to the base constructor, and ConstructDefaultInfo then
            // registers 115200-baud defaults through SetDefaultDeviceCommSettings.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// ctor
        /// </summary>
        public CyrivikASM(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// ctor
        /// </summary>
        public CyrivikASM(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 辅助构建函数
        /// </summary>
        private void ConstructDefaultInfo()
        {
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 115200, 8, StopBits.Two, Parity.None));
            this.Name = "Cyrivik-ASM";
            this.SN = string.Empty;
            this.Tag = new object();
            // The postfix must be set before the policy on the next line, which is built from it;
            // commands and replies end with a newline.
            this.CmdPostfixs = new char[] { '\n' };
            this.Policy = new iPolicy(2000, 100, 1, this.CmdPostfixs);
            base.RetryCount = 0;
            this.RetryTimeSpan = 300;
            CommInstance.Settings.Encoding = Encoding.UTF8;
            // 400 * 1024 gives a write buffer of 409600 bytes.
            CommInstance.Settings.WriteBufferSize = 400 * 1024;
            // The edited Settings object is passed back to the client so the encoding and buffer
            // size are applied along with the rest.
            CommInstance.SetCommSettings(CommInstance.Settings);
        }
        #endregion

        /// <summary>
        /// Sends *CLS and wraps its single raw result in an iResponse, instead of going through
        /// OnExecuteCheckError as most setters here do.
        /// </summary>
        public iResponse ClearRegister()
        {
            List<iResult> retList = new List<iResult>();
            iResult r = ExetuteNonQuery("*CLS");
            retList.Add(r);
            return new iResponse(retList);
        }
        public iResponse<int> GetCanMakeEnableRegisterValue()
        {
            string command = "*ESE?";
            return this.InnerGetInt32(command);
        }

        public iResponse SetCanMakeEnableRegisterValue(int val)
        {
            // The value is written in decimal, so 32 gives "*ESE 32".
            string command = string.Format("*ESE {0}", val);
            
            return this.OnExecuteCheckError(command);
        }

        public iResponse<int> GetEnableRegisterValue()
        {
            string command = "*ESR?";
            
            return this.InnerGetInt32(command);
        }
        public iResponse<List<string>> GetInstrumentIdentify()
        {
            string command = "*IDN?";
            
            // Splits the first reply line on commas and keeps each field exactly as sent, without
            // trimming, so IsExist and GetIDN compare and index the raw text.
            return this.OnExecute<List<string>>(
                    delegate(string[] returnValue, out List<string> result)
                    {
                        result = new List<string>();
                        //devtype,model,serialnumber,firmwareversion
                        string[] vals = returnValue[0].Split(',');
                        if (vals.Length > 0)
                        {
                            foreach (string v in vals)
                            {
                                result.Add(v);
                            }
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    , command);
        }
        public iResponse SetOperationComplete()
        {
            string command = "*OPC";
            
            return OnExecuteCheckError(command);
        }

        public iResponse<int> GetOperationComplete()
        {
            string command = "*OPC?";

            return InnerGetInt32(command);
        }
        public iResponse ProgramReset()
        {
            string command = "*RST";
            
            return OnExecuteCheckError(command);
        }

        public iResponse SetCanMakeStatusByteValue(int val)
        {
            string command = string.Format("*SRE {0}", val);
            
            return OnExecuteCheckError(command);
        }

        public iResponse<int> GetCanMakeStatusByteValue()
        {
            string command = "*SRE?";
            
            return this.InnerGetInt32(command);
        }

        public iResponse<int> GetStatusByteValue()
        {
            string command = "*STB?";
            
            return this.InnerGetInt32(command);
        }

        public iResponse WaitOperationCompleted()
        {
            string command = "*WAI";
            
            return OnExecuteCheckError(command);
        }


        public override bool IsExist()
        {
            var rsp = this.GetInstrumentIdentify();
            if (rsp.IsCorrect)
            {
                // A failed query or a reply with fewer than two fields counts as absent.
                if (rsp.Result.Count >= 2)
                {
                    // The device counts as present only when the first identity field is exactly
                    // "CYRIVIK" and the second begins with "ASM".
                    if (rsp.Result[0] == "CYRIVIK" && rsp.Result[1].StartsWith("ASM"))
                        return true;
                }
            }
            return false;
        }
        public iResponse<string> GetVersion()
        {
            return this.GetIDN(3);
        }

        public iResponse<string> GetSerialNumber()
        {
            return this.GetIDN(2);
        }

        public iResponse<string> GetDevType()
        {
            return this.GetIDN(1);
        }
        /// <summary>
        /// Queries *IDN? afresh on each call and returns the field at index only when the reply has
        /// at least four fields; otherwise the response carries the query's content and error code
        /// and no value. GetDevType, GetSerialNumber and GetVersion ask for indexes 1, 2 and 3.
        /// </summary>
        public iResponse<string> GetIDN(int index)
        {
            var rsp = this.GetInstrumentIdentify();
            if (rsp.IsCorrect)
            {
                if (rsp.Result.Count >= 4)
                {
                    return new iResponse<string>(rsp.Content, rsp.Result[index]);
                }
            }
            return new iResponse<string>(rsp.Content, rsp.ErrorCode);
        }

        public iResponse SetSystemConfig(int freq, int speed)
        {
            List<iResult> retList = new List<iResult>();

            // For freq 50 and speed 2 the command is "SYS_CONF 50 Hz,2".
            iResult r = ExetuteNonQuery(string.Format("SYS_CONF {0} Hz,{1}", freq, speed));
            retList.Add(r);
            return new iResponse(retList);
        }

        public bool SetChannelConfig(List<ChannelConfig> channelConfigs)
        {
            // Channels sharing the same setting are configured by one command, then every channel
            // is read back with CH_CONF? and compared.
            List<string> all = GroupingChannelConfigCommands(channelConfigs);
            foreach (var command in all)
            {
                this.ExetuteNonQuery(command); 
                // The device gets 50 ms after each command before the next one is sent.
                Thread.Sleep(50);
            }

            var dics = CheckChannelConfig(channelConfigs);

            // A config missing from the read-back map counts as a mismatch, so true needs every
            // config to match; an empty list sends nothing and returns true.
            bool ret = channelConfigs.All(t =>
            {
                if (dics.ContainsKey(t))
                    return dics[t];
                return false;
            });

            return ret;
        }

        private List<string> GroupingChannelConfigCommands(List<ChannelConfig> channelConfigs)
        {
            Dictionary<string, List<int>> dic = new Dictionary<string, List<int>>();
            foreach (var ch in channelConfigs)
            {
                string command = "";
                if (ch.FunctionType == FunctionType.R400
                    || ch.FunctionType == FunctionType.R4000)
                {
                    // R400 and R4000 configs are expected to be ResistanceChannelConfig, because
                    // the wire count is read from it.
                    var chResistance = ch as ResistanceChannelConfig;
                    string sub = ch.FunctionType == FunctionType.R400 ? "OHMS 400" : "OHMS 4000";
                    command = string.Format("CH_CONF {0},{1}", sub, chResistance.Wire);
                }
                else
                {
                    command = string.Format("CH_CONF {0}", ch.FunctionType.ToString());
                }

                if (!dic.ContainsKey(command))
                    dic.Add(command, new List<int>() { ch.Number });
                else
                    dic[command].Add(ch.Number);

            }

            List<string> ret = new List<string>();
            
                foreach (var item in dic)
                {
                    // The grouped channel numbers are comma-joined after "(@", as in "(@1,3)".
                    ret.Add(string.Format("{0} (@{1})", item.Key, string.Join(",", item.Value)));
                }
                return ret;
        }
        public Dictionary<ChannelConfig, bool> CheckChannelConfig(List<ChannelConfig> channelConfigs)
        {
            // Sends CH_CONF? for each channel in turn and maps each config object to whether the
            // reply matches its GetConfigResultString. Keys are the config instances themselves.
            Dictionary<ChannelConfig, bool> dic = new Dictionary<ChannelConfig, bool>();
            for (int i = 0; i < channelConfigs.Count; i++)
            {
                var ch = channelConfigs[i];
                string command = string.Format("CH_CONF? (@{0})", ch.Number);
                var rsp = OnExecute<bool>(
                    delegate(string[] returnValue, out bool result)
                    {
                        // Spaces are removed from both sides, so an expected "OHMS 400,4" matches
                        // a reply of "OHMS 400, 4".
                        result = channelConfigs[i].GetConfigResultString().Replace(" ", "") == returnValue[0].Replace(" ", "");
                        return true;
                    }
                    , command);
                if (rsp.IsCorrect)
                    dic.Add(ch, rsp.Result);
                else
                    i--;
            }
            return dic;
        }

        public iResponse StartScanChannel(params int[] channels)
        {
            // Channels 1, 2 and 5 give "CH_SCAN (@1,2,5)".
            string chList = string.Join(",", channels);
            string command = string.Format("CH_SCAN (@{0})", chList);
            List<iResult> retList = new List<iResult>();

            iResult r = ExetuteNonQuery(command);
            retList.Add(r);
            return new iResponse(retList);
        }

        public iResponse StopScanChannel()
        {
            List<iResult> retList = new List<iResult>();
            iResult r = ExetuteNonQuery("CH_SCAN_STOP");
            retList.Add(r);
            return new iResponse(retList);
            
        }

        public iResponse<IPhysicalQuantity> GetMeasureValue(int channel)
        {
            // Reads one channel with VAL? and splits the first reply line on spaces into value and
            // unit. A reply with fewer than two parts fails. The unit "SW" marks a switch: its
            // integer value is compared with zero, so "1 SW" gives Switch(false). Any other unit
            // goes to PhysicalQuantity.Parse, so "1.25 V" is parsed from "1.25" and "V".
            string command = string.Format("VAL? (@{0})", channel);

            return this.OnExecute<IPhysicalQuantity>(
                    delegate(string[] returnValue, out IPhysicalQuantity result)
                    {
                        result = PhysicalQuantity.Empty;
                        string[] vals = returnValue[0].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (vals.Length < 2) return false;
                        if (vals[1] == "SW")
                        {
                            int state = 0;
                            if (!int.TryParse(vals[0], out state)) return false;
                            result = new Switch(state == 0);
                        }
                        else
                            result = PhysicalQuantity.Parse(vals[0], vals[1]);
                        return true;
                    }
                    , command);
        }
        public override iResponse ERR()
        {
            // Builds the response locally from a new iErrorCode and one empty iResult, without
            // sending anything to the device.
            iErrorCode code = new iErrorCode();
            iResult r = new iResult();
            iResponse rsp = new iResponse(new List<iResult>() { r }, code);
            return rsp;
        }
        public override iResponse ERR(iPolicy policy)
        {
            // The policy argument is not used, so both overloads return the same local response.
            iResponse rsp = this.ERR();

            return rsp;
        }

        #region Private
        /// <summary>
        /// 不开放场点收发检查，特用函数
        /// </summary>
        private iResponse<int> InnerGetInt32(params string[] cmd)
        {
            // Parses the first reply line with Convert.ToInt32, which throws on text that is not
            // an integer; an empty line gives 0 and false. The query runs with its own iPolicy,
            // using 5000 where the default policy uses 2000, and keeps the default policy's Eof.
            return this.OnExecute<int>(delegate(string[] returnValue, out int result)
            {
                if (returnValue[0].Length > 0)
                {
                    result = Convert.ToInt32(returnValue[0]);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            }
           , new iPolicy(5000, 100, 1, base.Policy.Eof)
           , cmd);
        }
        #endregion

    }

}
