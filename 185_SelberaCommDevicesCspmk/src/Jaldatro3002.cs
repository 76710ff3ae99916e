/*
 * Drives a temperature controller over a serial port at 9600 baud, 8 data bits, one stop bit and
 * no parity, using two kinds of exchange. Status reads, set-point writes and start/stop use
 * 14-byte binary frames, which the private Execute sends and, on a matching reply, decodes into
 * the string properties curRun, curOut, curSv and curPv. GetCurrentControlData reads those
 * properties straight after its own Execute call. Channel, power and maintenance commands are
 * carriage-return-terminated text sent through the base class, each tried up to three times 300 ms
 * apart. A small XOR check-byte class follows the controller class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Thermology;
using System.Threading;

namespace Selbera.Comm.Devices.Cspmk
{
    /// <summary>
    /// Binary frames carry the address twice and end with a big-endian sum of bytes 0–11; every
    /// frame builder below repeats that layout inline.
    /// </summary>
    public class Jaldatro3002 : BaseDevice
    {
        /// <summary>
        /// 设定值
        /// </summary>
        public string curSv
        {
            // Set point in °C as text: bytes 6–8 of a status reply read as one big-endian number
            // divided by 100, or the value SetTargetTemperature is asked for, stored before it
            // sends.
            get;
            set;
        }

        /// <summary>
        /// 探测值
        /// </summary>
        public string curPv
        {
            // Measured value in °C as text, decoded like curSv but from reply bytes 9–11;
            // GetCurrentControlData turns it into MeasureTemperature.
            get;
            set;
        }

        /// <summary>
        /// 输出值
        /// </summary>
        public string curOut
        {
            // Low seven bits of reply byte 4 as a decimal string, so 0 to 127;
            // GetCurrentControlData parses it into HeatingPower.
            get;
            set;
        }

        /// <summary>
        /// 运行数据
        /// </summary>
        public string curRun
        {
            // Top bit of reply byte 4 as "0" or "1"; Start and Stop also set it locally before
            // sending.
            get;
            set;
        }

        /// <summary>
        /// Decimal address text; frames put 0x80 plus its value into bytes 0 and 1, so 125 gives
        /// 0xFD. Text that is not an integer makes int.Parse throw whenever a frame is built.
        /// </summary>
        public string Addr { get; set; }

        /// <summary>
        /// Builds a new status-read frame on each access: command 0x52, parameter 1 and eight zero
        /// data bytes.
        /// </summary>
        private byte[] GetDeviceInfoCmd //获取温控仪当前状态
        {
            get
            {
                byte[] cmd = new byte[14];
                cmd[0] = (byte)(0x80 + int.Parse(Addr));
                cmd[1] = (byte)(0x80 + int.Parse(Addr));
                cmd[2] = 0x52;
                cmd[3] = 1;
                cmd[4] = 0;
                cmd[5] = 0;
                cmd[6] = 0;
                cmd[7] = 0;
                cmd[8] = 0;
                cmd[9] = 0;
                cmd[10] = 0;
                cmd[11] = 0;
                //算校验和
                int sum = 0;
                // The check value is the plain sum of bytes 0–11, not the CRC16 or BCC helpers;
                // twelve bytes add up to at most 3060, so it always fits in two bytes.
                for (int i = 0; i < 12; i++)
                {
                     sum += cmd[i];
                }
                // X4 gives four hex digits, split into the high pair and then the low pair. With
                // address 125 the sum is 253 + 253 + 0x52 + 1 = 589 = 0x024D, so bytes 12 and 13
                // are 0x02 and 0x4D.
                cmd[12] = Convert.ToByte(sum.ToString("X4").Substring(0, 2), 16);
                cmd[13] = Convert.ToByte(sum.ToString("X4").Substring(2, 2), 16);
                return cmd;
            }
        }

        

        #region Constructor

        /// <summary>
        /// Starts with address 125 and every state value at "0"; ConstructDefaultInfo then sets the
        /// name, policy and retry values.
        /// </summary>
        public Jaldatro3002(string serialPortName)
            :base(serialPortName, new DefaultDeviceCommSettings(true, true, true, 9600, 8, System.IO.Ports.StopBits.One, System.IO.Ports.Parity.None))
        {
            curSv = "0";
            curPv = "0";
            curOut = "0";
            curRun = "0";
            Addr = "125";
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Same as the other constructor, except the address comes in as a number and is kept as
        /// its decimal string.
        /// </summary>
        public Jaldatro3002(string serialPortName,int addr)
            : base(serialPortName, new DefaultDeviceCommSettings(true, true, true, 9600, 8, System.IO.Ports.StopBits.One, System.IO.Ports.Parity.None))
        {
            curSv = "0";
            curPv = "0";
            curOut = "0";
            curRun = "0";
            Addr = addr.ToString();
            ConstructDefaultInfo();
        }

       

        #endregion

        /// <summary>
        /// Called from both constructors, so an override runs before any derived constructor body.
        /// It reapplies the same serial settings and gives the policy RequestTimeOut 3000 and
        /// TryCount 3.
        /// </summary>
        public virtual void ConstructDefaultInfo()
        {
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600, 8,
                                                                                System.IO.Ports.StopBits.One,
                                                                                System.IO.Ports.Parity.None));

            Name = "CF21";
            SN = string.Empty;
            Tag = new object();
            Policy = new iPolicy();
            Policy.RequestTimeOut = 3000;
            Policy.TryCount = 3;


            // RetryCount bounds only the binary Execute loop; the text commands below count
            // against a fixed 2.
            RetryCount = 2;
            RetryTimeSpan = 300;

        }

        /// <summary>
        /// Sends a binary frame through the base Execute with the current Policy and keeps every
        /// attempt's result in the returned response. On a good reply it updates the four state
        /// properties as a side effect.
        /// </summary>
        private iResponse Execute(byte[] cmd)
        {
            List<iResult> ir = new List<iResult>();
            iErrorCode ie = new iErrorCode();
            int retry = 0;
            while (true)
            {
                iResult r = Execute(new iBinaryCommand(cmd), Policy);
                ir.Add(r);
                // A reply of any other length is marked -9999 and falls through to the retry step
                // at the end of the loop.
                if (r.Data.Length != 14)
                {
                    ie = new iErrorCode("-9999");
                }
                else
                {
                    bool correct = true;
                    // The first four reply bytes must echo the request's two address bytes,
                    // command byte and parameter byte.
                    for (int i = 0; i < 4; i++)
                    {
                        if (r.Data[i] != cmd[i])
                        {
                            correct = false;
                            ie = new iErrorCode("-9998");
                            break;
                        }
                    }
                    if (correct)
                    {
                        try
                        {
                            // Reads byte 4 as eight binary digits: the first is the run flag and
                            // the remaining seven are the output value. For 0x85, "10000101" gives
                            // curRun "1" and curOut "5".
                            string str= Convert.ToString(r.Data[4],2).PadLeft(8,'0');
                            curRun = str.Substring(0, 1);
                            curOut = Convert.ToInt32(str.Substring(1, 7),2).ToString();

                            // Bytes 6–8 form a 24-bit big-endian value in hundredths of a degree:
                            // 0x00 0x09 0xC4 is 2500, so curSv becomes 25. Byte 5 is not read.
                            string str1 = Convert.ToString(r.Data[6], 2).PadLeft(8, '0') +
                                          Convert.ToString(r.Data[7], 2).PadLeft(8, '0') +
                                          Convert.ToString(r.Data[8], 2).PadLeft(8, '0');
                            curSv = (Convert.ToInt32(str1,2)/100.0).ToString();

                            // The measured value uses the same 24-bit, hundredths encoding, taken
                            // from bytes 9–11.
                            string str2 = Convert.ToString(r.Data[9], 2).PadLeft(8, '0') +
                                          Convert.ToString(r.Data[10], 2).PadLeft(8, '0') +
                                          Convert.ToString(r.Data[11], 2).PadLeft(8, '0');
                            curPv = (Convert.ToInt32(str2, 2) / 100.0).ToString();
                        }
                        catch
                        {
                            ie = new iErrorCode("-9997");
                            retry++;
                            if (retry > RetryCount)
                            {
                                break;
                            }
                            
                        }
                    }
                    return new iResponse(ir);
                }
                // With RetryCount 2, a wrong-length reply is resent at most twice, so there are
                // three sends in all, 300 ms apart.
                retry++;
                if (retry > RetryCount)
                {
                    break;
                }
                Thread.Sleep(300);
            }
            
            // Reached once the retry limit is passed; the response carries all results and the
            // last error code recorded.
            return new iResponse(ir, ie);
        }

        /// <summary>
        /// Sends one status read; the device counts as present when the response from Execute
        /// reports IsCorrect.
        /// </summary>
        public override bool IsExist()
        {
            iResponse ir = Execute(GetDeviceInfoCmd);
            return ir.IsCorrect;
        }

        

        /// <summary>
        /// Runs a status read, which refreshes the state properties, then builds the result from
        /// them. On failure it passes the error along with an empty process value.
        /// </summary>
        public iResponse<TemperatureControllerProcessValue> GetCurrentControlData()
        {
            byte[] cmd = GetDeviceInfoCmd;
            iResponse ir = Execute(cmd);
            if (!ir.IsCorrect)
                return new iResponse<TemperatureControllerProcessValue>(ir.Content, ir.IsCorrect,
                                                                     ir.ErrorCode, new TemperatureControllerProcessValue());
            else
            {
                TemperatureControllerProcessValue tcr = new TemperatureControllerProcessValue();
                // Any run flag other than "0" maps to Controlling.
                tcr.ControlState = curRun == "0" ? ControllingTemperatureState.Normal : ControllingTemperatureState.Controlling;
                tcr.DiffTemperature = Temperature.Empty;
                // HeatingPower is the raw 0–127 output number; curSv is not copied into the
                // result.
                tcr.HeatingPower = double.Parse(curOut);
                tcr.MeasureTemperature = new Temperature(double.Parse(curPv),TemperatureUnit.C);
                return new iResponse<TemperatureControllerProcessValue>(ir.Content, tcr);
            }
            
        }

        /// <summary>
        /// 设定温度
        /// </summary>
        public iResponse SetTargetTemperature(Temperature t)
        {
            // The device works in °C, so other units are converted first. curSv is stored before
            // sending, so it holds the requested value whatever the device replies.
            double deviceTemperature = t.ToUnit(TemperatureUnit.C).Value; //转换成摄氏度

            curSv = deviceTemperature.ToString(); //记录温度


            // Scales to hundredths and truncates toward zero: 25.555 °C becomes 2555.
            int tdevicetemperature = (int)(deviceTemperature * 100);//获得仪表用的温度数值

            
            // X16 pads to sixteen hex digits, one pair per data byte. For 25.5 °C the value is
            // 2550, giving "00000000000009F6", so bytes 4–11 are six zeros followed by 0x09 and
            // 0xF6.
            string t16r = tdevicetemperature.ToString("X16"); //得到温度的16进制值
            
           
            byte[] cmd = new byte[14];
            cmd[0] = (byte)(0x80 + int.Parse(Addr));
            cmd[1] = (byte)(0x80 + int.Parse(Addr));
            // Command 0x43 with parameter 2 writes the set point; Start and Stop use 0x43 with
            // parameter 3.
            cmd[2] = 0x43;
            cmd[3] = 2;
            cmd[4] = Convert.ToByte(t16r.Substring(0, 2), 16);
            cmd[5] = Convert.ToByte(t16r.Substring(2, 2), 16);
            cmd[6] = Convert.ToByte(t16r.Substring(4, 2), 16);
            cmd[7] = Convert.ToByte(t16r.Substring(6, 2), 16);
            cmd[8] = Convert.ToByte(t16r.Substring(8, 2), 16);
            cmd[9] = Convert.ToByte(t16r.Substring(10, 2), 16);
            cmd[10] = Convert.ToByte(t16r.Substring(12, 2), 16);
            cmd[11] = Convert.ToByte(t16r.Substring(14, 2), 16);
            //算校验和
            int sum = 0;
            for (int i = 0; i < 12; i++)
            {
                sum += cmd[i];
            }
            // Same big-endian sum as the status frame; for 25.5 °C at address 125 it is 830 =
            // 0x033E.
            cmd[12] = Convert.ToByte(sum.ToString("X4").Substring(0, 2), 16);
            cmd[13] = Convert.ToByte(sum.ToString("X4").Substring(2, 2), 16);
            return Execute(cmd);
        }

        /// <summary>
        /// Does not contact the device; it returns at once with no results and Fault0000.
        /// </summary>
        public iResponse SetMeasureMode()//设定测量模式
        {
            return new iResponse(new List<iResult>(), iErrorCode.Fault0000);
        }


        /// <summary>
        /// 开机
        /// </summary>
        public iResponse Start()
        {
            // curRun is set before sending, so it reads "1" even when the device does not answer,
            // until a status read overwrites it.
            curRun = "1";
            byte[] cmd = new byte[14];
            cmd[0] = (byte)(0x80 + int.Parse(Addr));
            cmd[1] = (byte)(0x80 + int.Parse(Addr));
            cmd[2] = 0x43;
            cmd[3] = 3;
            cmd[4] = 0;
            cmd[5] = 0;
            cmd[6] = 0;
            cmd[7] = 0;
            cmd[8] = 0;
            cmd[9] = 0;
            cmd[10] = 0;
            // The last data byte is the switch: 1 here and 0 in Stop; every other data byte is
            // zero.
            cmd[11] = 1;
            //算校验和
            int sum = 0;
            for (int i = 0; i < 12; i++)
            {
                sum += cmd[i];
            }
            cmd[12] = Convert.ToByte(sum.ToString("X4").Substring(0, 2), 16);
            cmd[13] = Convert.ToByte(sum.ToString("X4").Substring(2, 2), 16);

            return Execute(cmd);
        }

        /// <summary>
        /// 关机
        /// </summary>
        public iResponse Stop()
        {
            // Same frame as Start with byte 11 cleared; curRun is set to "0" before sending.
            curRun = "0";
            byte[] cmd = new byte[14];
            cmd[0] = (byte)(0x80 + int.Parse(Addr));
            cmd[1] = (byte)(0x80 + int.Parse(Addr));
            cmd[2] = 0x43;
            cmd[3] = 3;
            cmd[4] = 0;
            cmd[5] = 0;
            cmd[6] = 0;
            cmd[7] = 0;
            cmd[8] = 0;
            cmd[9] = 0;
            cmd[10] = 0;
            cmd[11] = 0;
            //算校验和
            int sum = 0;
            for (int i = 0; i < 12; i++)
            {
                sum += cmd[i];
            }
            cmd[12] = Convert.ToByte(sum.ToString("X4").Substring(0, 2), 16);
            cmd[13] = Convert.ToByte(sum.ToString("X4").Substring(2, 2), 16);

            return Execute(cmd);
        }

        /// <summary>
        /// 设置当前通道(样式:CH:change,1或者CH:change,1,1) 两个参数分别代表当前通道号和输出类型
        /// </summary>
        public iResponse SetChannels(int channelNum)
        {
            // Sends, for example, "CH:change,3\r" for channel 3; the number is inserted without
            // any range check.
            string format = "CH:change,{0}\r";
            string cmd = string.Format(format, channelNum);
            List<iResult> ir = new List<iResult>();
            iErrorCode ie = new iErrorCode();
            int retry = 0;
            while (true)
            {
                // This overload takes a text command and goes to the base class, not to the
                // private byte-frame Execute.
                iResult r = Execute(new iTextCommand(cmd));
                ir.Add(r);
                // Any reply containing "OK" counts as success; anything else records Fault3002 and
                // tries again.
                if (r.GetResultString().Contains("OK")) return new iResponse(ir);
                ie = iErrorCode.Fault3002;
                retry++;
                // A fixed limit of 2 is used here, not RetryCount, so there are at most three
                // attempts, 300 ms apart, before the failure response is returned.
                if (retry > 2)
                {
                    break;
                }
                Thread.Sleep(300);
                
            }
            return new iResponse(ir, ie);
        }

        /// <summary>
        /// 设置当前通道(样式:CH:change,1或者CH:change,1,1) 两个参数分别代表当前通道号和输出类型
        /// 输入类型的参数 0对应T型热电偶 、1对应K型热电偶 K、2对应E型热电偶 E、3对应J型热电偶 J、4对应F1型热电偶 NJ、5对应R型热电偶 R、
        /// 6对应S型热电偶 S、7对应B型热电偶 B、8对应N型热电偶 N、9对应WRe3-WRe25型热电偶 WRe3-WRe25、10对应WRe5-WRe26型热电偶 WRe5-WRe26、 
        /// 11对应Pt100热电阻 Pt100、12对应Cu50热电阻 Cu50、13对应0-5V直流电压输入 0-5V、14对应1-5V直流电压输入 1-5V、
        /// 15对应0-10V直流电压输入 0-10V、16对应0-50mV直流电压输入 0-50mV、17对应0-400mV直流电压输入 0-400mV 、18对应脉冲唯一 PVULSE、
        /// 19对应脉冲压频输入（自校）PVULSE SV、20对应0-5mA直流电流输入 0-5mA、21对应0-10mA直流电流输入 0-10mA、22对应0-20mA直流电流输入 0-20mA、
        /// 23对应4-20mA直流电流输入 4-20mA
        /// </summary>
        public iResponse SetChannels(int channelNum, int wireType)
        {
            // With channel 2 and input type 11 this sends "CH:change,2,11\r"; the reply handling
            // matches the one-argument overload.
            string format = "CH:change,{0},{1}\r";
            string cmd = string.Format(format, channelNum, wireType);
            List<iResult> ir = new List<iResult>();
            iErrorCode ie = new iErrorCode();
            int retry = 0;
            while (true)
            {
                iResult r = Execute(new iTextCommand(cmd));
                ir.Add(r);
                if (r.GetResultString().Contains("OK")) return new iResponse(ir);
                ie = iErrorCode.Fault3002;
                retry++;
                if (retry > 2)
                {
                    break;
                }
                Thread.Sleep(300);
            }
            return new iResponse(ir, ie);
        }

        /// <summary>
        /// 不轮循输入，在无输入配置中，读取并显示下一个有效输入通道。
        /// </summary>
        public iResponse ChangeToNext()
        {
            // Sends a fixed text command with the same OK check and three-attempt loop as
            // SetChannels.
            string cmd = "CH:next\r";
            List<iResult> ir = new List<iResult>();
            iErrorCode ie = new iErrorCode();
            int retry = 0;
            while (true)
            {
                iResult r = Execute(new iTextCommand(cmd));
                ir.Add(r);
                if (r.GetResultString().Contains("OK")) return new iResponse(ir);
                ie = iErrorCode.Fault3002;
                retry++;
                if (retry > 2)
                {
                    break;
                }
                Thread.Sleep(300);
            }
            return new iResponse(ir, ie);
        }

        /// <summary>
        /// 不轮循输入，在无输入配置中，读取并显示上一个有效输入通道。
        /// </summary>
        public iResponse ChangeToPrevious()
        {
            // Mirror of ChangeToNext, sending "CH:previous".
            string cmd = "CH:previous\r";
            List<iResult> ir = new List<iResult>();
            iErrorCode ie = new iErrorCode();
            int retry = 0;
            while (true)
            {
                iResult r = Execute(new iTextCommand(cmd));
                ir.Add(r);
                if (r.GetResultString().Contains("OK")) return new iResponse(ir);
                ie = iErrorCode.Fault3002;
                retry++;
                if (retry > 2)
                {
                    break;
                }
                Thread.Sleep(300);
            }
            return new iResponse(ir, ie);
        }

        /// <summary>
        /// 读取当前通道。仪表会返回当前的通道编号。仪表内部会从0开始显示，如果需要1开始，每次需要加1使用。
        /// </summary>
        public iResponse<int> ReadChannel()
        {
            // Unlike the OK-checked commands, success here depends on parsing the channel number
            // out of the reply.
            string cmd = "CH:read\r";
            List<iResult> ir = new List<iResult>();
            iErrorCode ie = new iErrorCode();
            int retry = 0;
            while (true)
            {
                iResult r = Execute(new iTextCommand(cmd));
                ir.Add(r);
                string str = r.GetResultString().Trim();
                // The trimmed reply must be at least 9 characters long and start with the
                // five-character prefix. A wrong prefix records Fault3002; a number that does not
                // parse records Fault3001.
                if (str.Length >= 9 && str.Substring(0, 5) == "当前通道:")
                {
                    // Skips index 5 and takes indices 6–8: for "当前通道: 007", index 5 is the space
                    // and "007" parses to 7. The length check above keeps this substring in range.
                    str = str.Substring(6, 3);
                    int result;
                    if (int.TryParse(str, out result)) return new iResponse<int>(ir, result);
                    ie = iErrorCode.Fault3001;
                }
                else ie = iErrorCode.Fault3002;
                retry++;
                if (retry > 2)
                {
                    break;
                }
                Thread.Sleep(300);
            }
            return new iResponse<int>(ir, ie);
        }

        /// <summary>
        /// 零校正。使用该命令后，仪表会对是当前通道内的输入做一次零校正。
        /// </summary>
        public iResponse Autozero()
        {
            // Same send, OK check and retry loop as the channel commands.
            string cmd = "Autozero\r";
            List<iResult> ir = new List<iResult>();
            iErrorCode ie = new iErrorCode();
            int retry = 0;
            while (true)
            {
                iResult r = Execute(new iTextCommand(cmd));
                ir.Add(r);
                if (r.GetResultString().Contains("OK")) return new iResponse(ir);
                ie = iErrorCode.Fault3002;
                retry++;
                if (retry > 2)
                {
                    break;
                }
                Thread.Sleep(300);
            }
            return new iResponse(ir, ie);
        }

        /// <summary>
        /// 读取通道描述(样式:CH:readcaption,1)
        /// </summary>
        public iResponse<string> ReadCaption(int channelNum)
        {
            // Sends, for example, "CH:readcaption,1\r".
            string format = "CH:readcaption,{0}\r";
            string cmd = string.Format(format, channelNum);
            List<iResult> ir = new List<iResult>();
            iErrorCode ie = new iErrorCode();
            int retry = 0;
            while (true)
            {
                iResult r = Execute(new iTextCommand(cmd));
                ir.Add(r);
                string str = r.GetResultString();
                // Any non-null reply text is returned as the caption unchanged, untrimmed and
                // unchecked; only a null reply records Fault3003 and retries.
                if (str!=null) return new iResponse<string>(ir, str);
                ie = iErrorCode.Fault3003;
                retry++;
                if (retry > 2)
                {
                    break;
                }
                Thread.Sleep(300);
            }
            return new iResponse<string>(ir, ie);
        }

        /// <summary>
        /// 写通道描述(样式:CH:writecaption,1,“HELLO WORLD”)
        /// </summary>
        public iResponse WriteCaption(int channelNum,string desc)
        {
            // desc is inserted as given, with no quotes added, so writing HELLO to channel 1 sends
            // "CH:writecaption,1,HELLO\r".
            string format = "CH:writecaption,{0},{1}\r";
            string cmd = string.Format(format, channelNum, desc);
            List<iResult> ir = new List<iResult>();
            iErrorCode ie = new iErrorCode();
            
            int retry = 0;
            while (true)
            {
                iResult r = Execute(new iTextCommand(cmd));
                ir.Add(r);
                if (r.GetResultString().Contains("OK")) return new iResponse(ir);
                ie = iErrorCode.Fault3002;
                retry++;
                if (retry > 2)
                {
                    break;
                }
                Thread.Sleep(300);
            }
            return new iResponse<string>(ir, ie);
        }

        /// <summary>
        /// 禁用所有输入。区别与Disable命令。Open命令的作用是只允许当前通道的输入处理，也就是其它输入还是继续读取的，
        /// 相反Disable命令就是关闭禁用通道的输入！禁用后，其他输入通道将不能使用！
        /// </summary>
        public iResponse CloseAllChannels()
        {
            // The text sent is "CH:open\r"; success only needs "OK" in the reply.
            string cmd = "CH:open\r";
            List<iResult> ir = new List<iResult>();
            iErrorCode ie = new iErrorCode();

            int retry = 0;
            while (true)
            {
                iResult r = Execute(new iTextCommand(cmd));
                ir.Add(r);
                if (r.GetResultString().Contains("OK")) return new iResponse(ir);
                ie = iErrorCode.Fault3002;
                retry++;
                if (retry > 2)
                {
                    break;
                }
                Thread.Sleep(300);
            }
            return new iResponse<string>(ir, ie);
        }

        /// <summary>
        /// 刷新。复位温度控制，执行global(控制)Program2。
        /// </summary>
        public iResponse Refresh()
        {
            // The text sent is "Refurbish\r", with the usual OK check and three attempts.
            string cmd = "Refurbish\r";
            List<iResult> ir = new List<iResult>();
            iErrorCode ie = new iErrorCode();

            int retry = 0;
            while (true)
            {
                iResult r = Execute(new iTextCommand(cmd));
                ir.Add(r);
                if (r.GetResultString().Contains("OK")) return new iResponse(ir);
                ie = iErrorCode.Fault3002;
                retry++;
                if (retry > 2)
                {
                    break;
                }
                Thread.Sleep(300);
            }
            return new iResponse<string>(ir, ie);
        }

        /// <summary>
        /// 复位初始化。执行全局复位，等于加电。
        /// </summary>
        public iResponse Resetup()
        {
            // Sends "Resetup\r" with the usual OK check and three attempts.
            string cmd = "Resetup\r";
            List<iResult> ir = new List<iResult>();
            iErrorCode ie = new iErrorCode();

            int retry = 0;
            while (true)
            {
                iResult r = Execute(new iTextCommand(cmd));
                ir.Add(r);
                if (r.GetResultString().Contains("OK")) return new iResponse(ir);
                ie = iErrorCode.Fault3002;
                retry++;
                if (retry > 2)
                {
                    break;
                }
                Thread.Sleep(300);
            }
            return new iResponse<string>(ir, ie);
        }

        /// <summary>
        /// 使能通道(样式:CH:enable,1)
        /// </summary>
        public iResponse EnableChannel(int channelNum)
        {
            // The channel number is inserted as is: channel 4 sends "CH:enable,4\r".
            string format = "CH:enable,{0}\r";
            string cmd = string.Format(format, channelNum);
            List<iResult> ir = new List<iResult>();
            iErrorCode ie = new iErrorCode();
            int retry = 0;
            while (true)
            {
                iResult r = Execute(new iTextCommand(cmd));
                ir.Add(r);
                if (r.GetResultString().Contains("OK")) return new iResponse(ir);
                ie = iErrorCode.Fault3002;
                retry++;
                if (retry > 2)
                {
                    break;
                }
                Thread.Sleep(300);
            }
            return new iResponse<string>(ir, ie);
        }

        /// <summary>
        /// 禁用通道
        /// </summary>
        public iResponse DisableChannel(int channelNum)
        {
            // Counterpart of EnableChannel, sending "CH:disable,n\r"; EnableAll clears every
            // disable at once.
            string format = "CH:disable,{0}\r";
            string cmd = string.Format(format, channelNum);
            List<iResult> ir = new List<iResult>();
            iErrorCode ie = new iErrorCode();

            int retry = 0;
            while (true)
            {
                iResult r = Execute(new iTextCommand(cmd));
                ir.Add(r);
                if (r.GetResultString().Contains("OK")) return new iResponse(ir);
                ie = iErrorCode.Fault3002;
                retry++;
                if (retry > 2)
                {
                    break;
                }
                Thread.Sleep(300);
            }
            return new iResponse<string>(ir, ie);
        }

        /// <summary>
        /// 读取禁用通道
        /// </summary>
        public iResponse ReadDisable()
        {
            // Only checks for OK; any channel list in the reply is not parsed and stays only in
            // the collected raw results.
            string cmd = "CH:readdisable\r";
            List<iResult> ir = new List<iResult>();
            iErrorCode ie = new iErrorCode();

            int retry = 0;
            while (true)
            {
                iResult r = Execute(new iTextCommand(cmd));
                ir.Add(r);
                if (r.GetResultString().Contains("OK")) return new iResponse(ir);
                ie = iErrorCode.Fault3002;
                retry++;
                if (retry > 2)
                {
                    break;
                }
                Thread.Sleep(300);
            }
            return new iResponse<string>(ir, ie);
        }

        /// <summary>
        /// 读取使能通道
        /// </summary>
        public iResponse ReadEnable()
        {
            // Like ReadDisable, success needs only OK, and the reply content is left in the raw
            // results.
            string cmd = "CH:readenable\r";
            List<iResult> ir = new List<iResult>();
            iErrorCode ie = new iErrorCode();

            int retry = 0;
            while (true)
            {
                iResult r = Execute(new iTextCommand(cmd));
                ir.Add(r);
                if (r.GetResultString().Contains("OK")) return new iResponse(ir);
                ie = iErrorCode.Fault3002;
                retry++;
                if (retry > 2)
                {
                    break;
                }
                Thread.Sleep(300);
            }
            return new iResponse<string>(ir, ie);
        }

        /// <summary>
        /// 取消禁用所有通道
        /// </summary>
        public iResponse EnableAll()
        {
            // Sends "CH:enableall\r" with the usual OK check.
            string cmd = "CH:enableall\r";
            List<iResult> ir = new List<iResult>();
            iErrorCode ie = new iErrorCode();

            int retry = 0;
            while (true)
            {
                iResult r = Execute(new iTextCommand(cmd));
                ir.Add(r);
                if (r.GetResultString().Contains("OK")) return new iResponse(ir);
                ie = iErrorCode.Fault3002;
                retry++;
                if (retry > 2)
                {
                    break;
                }
                Thread.Sleep(300);
            }
            return new iResponse<string>(ir, ie);
        }

        /// <summary>
        /// 设置5路1-5v直流电源的IP信号值
        /// </summary>
        public iResponse SetIPower(int index)
        {
            // The value goes out unchecked; for 50 the text is "CH:Ipower,50\r".
            string format = "CH:Ipower,{0}\r";
            string cmd = string.Format(format,index);//0-100对应1-5v
            List<iResult> ir = new List<iResult>();
            iErrorCode ie = new iErrorCode();
            
            int retry = 0;
            while (true)
            {
                iResult r = Execute(new iTextCommand(cmd));
                ir.Add(r);
                if (r.GetResultString().Contains("OK")) return new iResponse(ir);
                ie = iErrorCode.Fault3002;
                retry++;
                if (retry > 2)
                {
                    break;
                }
                Thread.Sleep(300);
            }
            return new iResponse<string>(ir, ie);
        }

        /// <summary>
        /// 设置5路1-5v直流电源的方向：1 正电压1-5 ； 2 反电压 -1--5 ； 3 正负电压 -5-5
        /// </summary>
        public iResponse SetPowerDir(int index)
        {
            // The direction code is inserted unchecked, so values outside 1–3 reach the device as
            // sent.
            string format = "CH:powerdir,{0}\r";
            string cmd = string.Format(format, index);
            List<iResult> ir = new List<iResult>();
            iErrorCode ie = new iErrorCode();
            int retry = 0;
            while (true)
            {
                iResult r = Execute(new iTextCommand(cmd));
                ir.Add(r);
                if (r.GetResultString().Contains("OK")) return new iResponse(ir);
                ie = iErrorCode.Fault3002;
                retry++;
                if (retry > 2)
                {
                    break;
                }
                Thread.Sleep(300);
            }
            return new iResponse<string>(ir, ie);
        }

        /// <summary>
        /// 设置通道测试模式： 0热电偶测试模式 HC Test ； 1外部参考测试模式 EXT REF TEST
        /// </summary>
        public iResponse SetTestMode(int index)
        {
            // Sends "CH:testmode,n\r" with no range check on the mode.
            string format = "CH:testmode,{0}\r";
            string cmd = string.Format(format, index);
            List<iResult> ir = new List<iResult>();
            iErrorCode ie = new iErrorCode();
            int retry = 0;
            while (true)
            {
                iResult r = Execute(new iTextCommand(cmd));
                ir.Add(r);
                if (r.GetResultString().Contains("OK")) return new iResponse(ir);
                ie = iErrorCode.Fault3002;
                retry++;
                if (retry > 2)
                {
                    break;
                }
                Thread.Sleep(300);
            }
            return new iResponse<string>(ir, ie);
        }

        /// <summary>
        /// 设置设置通道设备类型： 0设备类型为温控 Conntrl Loop ； 1可编程控制设备 PROG CTR
        /// </summary>
        public iResponse SetDeviceType(int index)
        {
            // Sends "CH:devicetype,n\r" with the usual OK check.
            string format = "CH:devicetype,{0}\r";
            string cmd = string.Format(format, index);
            List<iResult> ir = new List<iResult>();
            iErrorCode ie = new iErrorCode();
            int retry = 0;
            while (true)
            {
                iResult r = Execute(new iTextCommand(cmd));
                ir.Add(r);
                if (r.GetResultString().Contains("OK")) return new iResponse(ir);
                ie = iErrorCode.Fault3002;
                retry++;
                if (retry > 2)
                {
                    break;
                }
                Thread.Sleep(300);
            }
            return new iResponse<string>(ir, ie);
        }

        /// <summary>
        /// 读取固件版本
        /// </summary>
        public iResponse ReadVersion()
        {
            // The version text is not extracted; success needs "OK" in the reply, and the reply
            // stays only in the raw results.
            string cmd = "CH:version\r";
            List<iResult> ir = new List<iResult>();
            iErrorCode ie = new iErrorCode();

            int retry = 0;
            while (true)
            {
                iResult r = Execute(new iTextCommand(cmd));
                ir.Add(r);
                if (r.GetResultString().Contains("OK")) return new iResponse(ir);
                ie = iErrorCode.Fault3002;
                retry++;
                if (retry > 2)
                {
                    break;
                }
                Thread.Sleep(300);
            }
            return new iResponse(ir, ie);
        }
    }

    /// <summary>  
    /// BCC校验算法  
    /// 将要计算的所有数据作异或运算  
    /// </summary>  
    public class BCC
    {
        #region 方法
        /// <summary>  
        /// 异或校验  
        /// </summary>  
        /// <param name="data">要校验的数据</param>  
        public byte Xor(byte[] data)
        {
            // XORs every byte into one check byte, so an empty array gives 0 and 0x01, 0x02, 0x03
            // also gives 0. Unlike the static BCC in the Pressure.Data namespace, this one is an
            // instance method taking an array.
            byte result = 0x00;
            int len = data.Length;
            for (int i = 0; i < len; i++)
            {
                result ^= data[i];
            }
            return result;
        }
        #endregion
    } 
}
