/*
 * Sends carriage-return-terminated text commands to a device that selects, enables, labels and
 * configures numbered channels, over a network or serial link chosen by the constructor. Every
 * constructor ends by calling ConstructDefaultInfo, which registers default serial settings and
 * resets the identity fields. Each operation formats one command, sends it through Execute up to
 * three times with 300 ms pauses, logs every iResult, and returns an iResponse holding the log
 * plus either success or the last attempt's error code. Most operations count a reply containing
 * "OK" as success; ReadChannel parses a number, and ReadCaption accepts any non-null reply.
 * IsExist probes the device by calling Refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO.Ports;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Common;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// 采集通道板
    /// </summary>
    [Serializable()]
    public class ConST40011 : BaseDevice
    {
        #region constructors

        /// <summary>
        /// Network constructor; the flag is passed to BaseDevice unchanged. As in every
        /// constructor, ConstructDefaultInfo runs after the base constructor, so its Name, SN, Tag
        /// and Policy values replace whatever the base left there.
        /// </summary>
        public ConST40011(IPAddress ipAddress, int port, bool isConnectionOriented) : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Network constructor that relies on the base class's own default for the connection flag.
        /// </summary>
        public ConST40011(IPAddress ipAddress, int port) : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Serial constructor with explicit line settings; the default settings registered by
        /// ConstructDefaultInfo afterwards are stored separately and do not replace these
        /// arguments.
        /// </summary>
        public ConST40011(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity) : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Serial constructor given only a port name: it passes 9600 baud, 8 data bits, one stop
        /// bit and no parity, the same values ConstructDefaultInfo then registers as defaults.
        /// </summary>
        public ConST40011(string serialPortName) : base(serialPortName,new DefaultDeviceCommSettings(false,false,true,9600,8,System.IO.Ports.StopBits.One,System.IO.Ports.Parity.None))
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Builds the device from a prepared CommSettings object; the defaults are still registered
        /// afterwards.
        /// </summary>
        public ConST40011(Selbera.Comm.Core.CommSettings settings) : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Wraps an existing ICommClient, so the link is owned by whoever created that client.
        /// </summary>
        public ConST40011(Selbera.Comm.Core.ICommClient commInstance) : base(commInstance)
        {
            ConstructDefaultInfo();      
        }

        /// <summary>
        /// Shared tail of every constructor; it must run after base construction so these fields
        /// end in a known state.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Registers 9600 baud, 8 data bits, one stop bit and no parity as this device's
            // default serial settings.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));
            this.Name = "ConST40011";
            // Serial number starts empty; GetSN does not read it.
            this.SN = string.Empty;
            this.Tag = new object();
            // Each instance gets its own new iPolicy, so two devices never share one policy
            // object.
            this.Policy = new iPolicy();
        }

        #endregion

        #region operations

        /// <summary>
        /// 设置通道
        /// </summary>
        public iResponse SetChannels(int channelNum)
        {
            // Produces e.g. "CH:change,5\r" for channel 5; the trailing carriage return ends the
            // command line.
            string template = 
                "CH:change,{0}\r";
            string cmd = string.Format(template,
                channelNum);
            // Collects the result of every attempt, failed ones included, so the returned response
            // shows each exchange.
            List<iResult> log = new List<iResult>();
            iErrorCode errCode=new iErrorCode();
            // Retry pattern used by every operation: j takes 0, 1, 2; a success returns at once,
            // and after the third failure the j > 1 check breaks before sleeping, so the worst
            // case is three sends and two 300 ms pauses.
            for (int j = 0; j <= 2; j++)
            {
                iResult result = this.Execute(new iTextCommand(cmd));
                log.Add(result);
                // Success test is a case-sensitive substring match, so "OK" anywhere in the reply
                // counts, with or without surrounding text.
                if (result.GetResultString().Contains("OK")) return new iResponse(log);
                else errCode = iErrorCode.Fault3002;
                if (j > 1) break;
                // Blocks the calling thread for the pause between attempts.
                System.Threading.Thread.Sleep(300);
            }
            // Reached only after all three attempts fail, so errCode here is always Fault3002.
            return new iResponse(log, errCode);
        }

        /// <summary>
        /// 设置通道
        /// </summary>
        public iResponse SetChannels(int channelNum,int param)
        {
            // Same as the one-argument overload plus a second field, e.g. SetChannels(5, 2) sends
            // "CH:change,5,2\r"; neither value is range-checked here.
            string template =
                "CH:change,{0},{1}\r";
            string cmd = string.Format(template,
                channelNum,param);
            List<iResult> log = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            for (int j = 0; j <= 2; j++)
            {
                iResult result = this.Execute(new iTextCommand(cmd));
                log.Add(result);
                if (result.GetResultString().Contains("OK")) return new iResponse(log);
                else errCode = iErrorCode.Fault3002;
                if (j > 1) break;
                System.Threading.Thread.Sleep(300);
            }
            return new iResponse(log, errCode);
        }

        /// <summary>
        /// 下一通道
        /// </summary>
        public iResponse ChangeToNext()
        {
            // Takes no argument; the device steps from its current channel, so a retry after a
            // reply without "OK" may step again.
            string template =
                "CH:next\r";
            string cmd = template;
            List<iResult> log = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            for (int j = 0; j <= 2; j++)
            {
                iResult result = this.Execute(new iTextCommand(cmd));
                log.Add(result);
                if (result.GetResultString().Contains("OK")) return new iResponse(log);
                else errCode = iErrorCode.Fault3002;
                if (j > 1) break;
                System.Threading.Thread.Sleep(300);
            }
            return new iResponse(log, errCode);
        }

        /// <summary>
        /// 上一通道
        /// </summary>
        public iResponse ChangeToPrevious()
        {
            // Takes no argument; like ChangeToNext, each retry re-sends the step command.
            string template =
                "CH:previous\r";
            string cmd = template;
            List<iResult> log = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            for (int j = 0; j <= 2; j++)
            {
                iResult result = this.Execute(new iTextCommand(cmd));
                log.Add(result);
                if (result.GetResultString().Contains("OK")) return new iResponse(log);
                else errCode = iErrorCode.Fault3002;
                if (j > 1) break;
                System.Threading.Thread.Sleep(300);
            }
            return new iResponse(log, errCode);
        }

        /// <summary>
        /// 读取当前通道
        /// </summary>
        public iResponse<int> ReadChannel()
        {
            string template =
                "CH:read\r";
            string cmd = template;
            List<iResult> log = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            // Unlike the "OK" operations, this loop can end with either of two error codes,
            // depending on how the last attempt failed.
            for (int j = 0; j <= 2; j++)
            {
                iResult result = this.Execute(new iTextCommand(cmd));
                log.Add(result);
                // Trimming strips surrounding whitespace and line endings so the prefix test at
                // index 0 and the length test see only the reply text.
                string reply = result.GetResultString().Trim();
                // The prefix is 5 characters; requiring at least 9 characters keeps Substring(6,
                // 3) in range, since 6 + 3 = 9. A shorter reply, or one without the prefix, marks
                // the attempt Fault3002.
                if (reply.Length >= 9 && reply.Substring(0, 5) == "当前通道:")
                {
                    // Skips the character at index 5 and takes exactly three characters. For
                    // "当前通道: 012" this yields "012", parsed as 12; "当前通道: 12" is only 8 characters
                    // long and fails the length test instead.
                    reply = reply.Substring(6, 3);
                    int channel = 0;
                    // A three-character field that is not an integer, such as "01a", sets
                    // Fault3001 for this attempt, and the loop tries again.
                    if (int.TryParse(reply, out channel)) return new iResponse<int>(log, channel);
                    else errCode = iErrorCode.Fault3001;
                }
                else errCode = iErrorCode.Fault3002;

                if (j > 1) break;
                System.Threading.Thread.Sleep(300);
            }
            // Carries the error code of the last attempt only; earlier failures are visible just
            // in the log.
            return new iResponse<int>(log, errCode);
        }
       
        /// <summary>
        /// 恒流源自检
        /// </summary>
        public iResponse Autozero()
        {
            string template =
                "Autozero\r";
            string cmd = template;
            List<iResult> log = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            for (int j = 0; j <= 2; j++)
            {
                iResult result = this.Execute(new iTextCommand(cmd));
                log.Add(result);
                if (result.GetResultString().Contains("OK")) return new iResponse(log);
                else errCode = iErrorCode.Fault3002;
                if (j > 1) break;
                System.Threading.Thread.Sleep(300);
            }
            return new iResponse(log, errCode);
        }

        /// <summary>
        /// 读取通道说明
        /// </summary>
        public iResponse<string> ReadCaption(int channelNum)
        {
            // Produces e.g. "CH:readcaption,3\r"; the channel number is not range-checked here.
            string template =
                "CH:readcaption,{0}\r";
            string cmd = string.Format(template,
                channelNum);
            List<iResult> log = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            for (int j = 0; j <= 2; j++)
            {
                iResult result = this.Execute(new iTextCommand(cmd));
                log.Add(result);
                string reply = result.GetResultString();
                // Any non-null reply is returned as the caption, unmodified, even when it is empty
                // or is error text from the device.
                if (reply!=null) return new iResponse<string>(log, reply);
                else errCode = iErrorCode.Fault3003;
                if (j > 1) break;
                System.Threading.Thread.Sleep(300);
            }
            // Reached only when all three replies were null, so the code is Fault3003.
            return new iResponse<string>(log, errCode);
        }

        /// <summary>
        /// 对通道进行说明，长度小于55字符
        /// </summary>
        public iResponse WriteCaption(int channelNum, string desc)
        {
            // The description is inserted verbatim, e.g. WriteCaption(2, "inlet") sends
            // "CH:writecaption,2,inlet\r". The length limit in the summary is not checked here,
            // and a comma or carriage return inside desc becomes part of the command text.
            string template =
                "CH:writecaption,{0},{1}\r";
            string cmd = string.Format(template,
                channelNum, desc);
            List<iResult> log = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            for (int j = 0; j <= 2; j++)
            {
                iResult result = this.Execute(new iTextCommand(cmd));
                log.Add(result);
                if (result.GetResultString().Contains("OK")) return new iResponse(log);
                else errCode = iErrorCode.Fault3002;
                if (j > 1) break;
                System.Threading.Thread.Sleep(300);
            }
            // After three failures the code is Fault3002; the response carries no caption value.
            return new iResponse<string>(log,errCode);
        }

        /// <summary>
        /// 关闭所有通道
        /// </summary>
        public iResponse CloseAllChannels()
        {
            // The command sent for this operation is "CH:open"; success is judged by the usual
            // "OK" substring test.
            string template =
                "CH:open\r";
            string cmd = template;
            List<iResult> log = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            for (int j = 0; j <= 2; j++)
            {
                iResult result = this.Execute(new iTextCommand(cmd));
                log.Add(result);
                if (result.GetResultString().Contains("OK")) return new iResponse(log);
                else errCode = iErrorCode.Fault3002;
                if (j > 1) break;
                System.Threading.Thread.Sleep(300);
            }
            return new iResponse<string>(log, errCode);
        }

        /// <summary>
        /// 刷新当前通道
        /// </summary>
        public iResponse Refresh()
        {
            // IsExist depends on this method, so its retry timing also sets how long a presence
            // check can block.
            string template =
                "Refurbish\r";
            string cmd = template;
            List<iResult> log = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            for (int j = 0; j <= 2; j++)
            {
                iResult result = this.Execute(new iTextCommand(cmd));
                log.Add(result);
                if (result.GetResultString().Contains("OK")) return new iResponse(log);
                else errCode = iErrorCode.Fault3002;
                if (j > 1) break;
                System.Threading.Thread.Sleep(300);
            }
            return new iResponse<string>(log, errCode);
        }

        /// <summary>
        /// 重启动
        /// </summary>
        public iResponse Resetup()
        {
            // Each reply without "OK" triggers a re-send, so the device may receive the restart
            // command up to three times.
            string template =
                "Resetup\r";
            string cmd = template;
            List<iResult> log = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            for (int j = 0; j <= 2; j++)
            {
                iResult result = this.Execute(new iTextCommand(cmd));
                log.Add(result);
                if (result.GetResultString().Contains("OK")) return new iResponse(log);
                else errCode = iErrorCode.Fault3002;
                if (j > 1) break;
                System.Threading.Thread.Sleep(300);
            }
            return new iResponse<string>(log, errCode);
        }

        /// <summary>
        /// 使能通道
        /// </summary>
        public iResponse EnableChannel(int channelNum)
        {
            // Produces e.g. "CH:enable,4\r"; no range check is made, and negative numbers are
            // formatted and sent as they are.
            string template =
                "CH:enable,{0}\r";
            string cmd = string.Format(template,
                channelNum);
            List<iResult> log = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            for (int j = 0; j <= 2; j++)
            {
                iResult result = this.Execute(new iTextCommand(cmd));
                log.Add(result);
                if (result.GetResultString().Contains("OK")) return new iResponse(log);
                else errCode = iErrorCode.Fault3002;
                if (j > 1) break;
                System.Threading.Thread.Sleep(300);
            }
            return new iResponse<string>(log, errCode);
        }

        /// <summary>
        /// 关闭通道
        /// </summary>
        public iResponse DisableChannel(int channelNum)
        {
            // Mirrors EnableChannel with the disable command; the same "OK" test and retry rules
            // apply.
            string template =
                "CH:disable,{0}\r";
            string cmd = string.Format(template,
                channelNum);
            List<iResult> log = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            for (int j = 0; j <= 2; j++)
            {
                iResult result = this.Execute(new iTextCommand(cmd));
                log.Add(result);
                if (result.GetResultString().Contains("OK")) return new iResponse(log);
                else errCode = iErrorCode.Fault3002;
                if (j > 1) break;
                System.Threading.Thread.Sleep(300);
            }
            return new iResponse<string>(log, errCode);
        }

        /// <summary>
        /// 读被关闭的通道
        /// </summary>
        public iResponse ReadDisable()
        {
            // The reply must contain "OK" to succeed, and the list it reports is not parsed; its
            // text survives only in the logged results.
            string template =
                "CH:readdisable\r";
            string cmd = template;
            List<iResult> log = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            for (int j = 0; j <= 2; j++)
            {
                iResult result = this.Execute(new iTextCommand(cmd));
                log.Add(result);
                if (result.GetResultString().Contains("OK")) return new iResponse(log);
                else errCode = iErrorCode.Fault3002;
                if (j > 1) break;
                System.Threading.Thread.Sleep(300);
            }
            return new iResponse<string>(log, errCode);
        }

        /// <summary>
        /// 读允许测量的通道
        /// </summary>
        public iResponse ReadEnable()
        {
            // As with ReadDisable, the enabled-channel list is not extracted and remains only in
            // the log.
            string template =
                "CH:readenable\r";
            string cmd = template;
            List<iResult> log = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            for (int j = 0; j <= 2; j++)
            {
                iResult result = this.Execute(new iTextCommand(cmd));
                log.Add(result);
                if (result.GetResultString().Contains("OK")) return new iResponse(log);
                else errCode = iErrorCode.Fault3002;
                if (j > 1) break;
                System.Threading.Thread.Sleep(300);
            }
            return new iResponse<string>(log, errCode);
        }

        /// <summary>
        /// 使能所有通道
        /// </summary>
        public iResponse EnableAll()
        {
            // No argument; success and retries follow the shared "OK" pattern.
            string template =
                "CH:enableall\r";
            string cmd = template;
            List<iResult> log = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            for (int j = 0; j <= 2; j++)
            {
                iResult result = this.Execute(new iTextCommand(cmd));
                log.Add(result);
                if (result.GetResultString().Contains("OK")) return new iResponse(log);
                else errCode = iErrorCode.Fault3002;
                if (j > 1) break;
                System.Threading.Thread.Sleep(300);
            }
            return new iResponse<string>(log, errCode);
        }

        /// <summary>
        /// 输入电流波动值，测温方法 1
        /// </summary>
        public iResponse SetIPower(int index)
        {
            // The index is formatted into "CH:Ipower,{index}\r" without validation.
            string template =
                "CH:Ipower,{0}\r";
            string cmd = string.Format(template,
                index);
            List<iResult> log = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            for (int j = 0; j <= 2; j++)
            {
                iResult result = this.Execute(new iTextCommand(cmd));
                log.Add(result);
                if (result.GetResultString().Contains("OK")) return new iResponse(log);
                else errCode = iErrorCode.Fault3002;
                if (j > 1) break;
                System.Threading.Thread.Sleep(300);
            }
            return new iResponse<string>(log, errCode);
        }

        /// <summary>
        /// 输入电流方向   
        /// </summary>
        public iResponse SetPowerDir(int index)
        {
            // Sends "CH:powerdir,{index}\r"; which index values the device accepts is not checked
            // here.
            string template =
                "CH:powerdir,{0}\r";
            string cmd = string.Format(template,
                index);
            List<iResult> log = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            for (int j = 0; j <= 2; j++)
            {
                iResult result = this.Execute(new iTextCommand(cmd));
                log.Add(result);
                if (result.GetResultString().Contains("OK")) return new iResponse(log);
                else errCode = iErrorCode.Fault3002;
                if (j > 1) break;
                System.Threading.Thread.Sleep(300);
            }
            return new iResponse<string>(log, errCode);
        }

        /// <summary>
        /// 检测方法 0：二次采样滤波    3：电压有效值
        /// </summary>
        public iResponse SetTestMode(int index)
        {
            // Per the summary, 0 and 3 are meaningful modes; SetTestMode(3) sends
            // "CH:testmode,3\r", and other values are sent unchanged.
            string template =
                "CH:testmode,{0}\r";
            string cmd = string.Format(template,
                index);
            List<iResult> log = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            for (int j = 0; j <= 2; j++)
            {
                iResult result = this.Execute(new iTextCommand(cmd));
                log.Add(result);
                if (result.GetResultString().Contains("OK")) return new iResponse(log);
                else errCode = iErrorCode.Fault3002;
                if (j > 1) break;
                System.Threading.Thread.Sleep(300);
            }
            return new iResponse<string>(log, errCode);
        }

        /// <summary>
        /// 测量参考 0 测量热电阻    1  测量热电偶
        /// </summary>
        public iResponse SetDeviceType(int index)
        {
            // Per the summary, 0 and 1 select the measurement reference; the value itself is not
            // validated before sending.
            string template =
                "CH:devicetype,{0}\r";
            string cmd = string.Format(template,
                index);
            List<iResult> log = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            for (int j = 0; j <= 2; j++)
            {
                iResult result = this.Execute(new iTextCommand(cmd));
                log.Add(result);
                string reply = result.GetResultString();
                // Success still uses the "OK" substring test on the reply.
                if (result.GetResultString().Contains("OK")) return new iResponse(log);
                else errCode = iErrorCode.Fault3002;
                if (j > 1) break;
                System.Threading.Thread.Sleep(300);
            }
            return new iResponse<string>(log, errCode);
        }

        /// <summary>
        /// 版本信息读取
        /// </summary>
        public iResponse ReadVersion()
        {
            // The version text is not returned as a value; success needs "OK" in the reply, and
            // the reply itself stays in the log.
            string template =
                "CH:version\r";
            string cmd = template;
            List<iResult> log = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            for (int j = 0; j <= 2; j++)
            {
                iResult result = this.Execute(new iTextCommand(cmd));
                log.Add(result);
                if (result.GetResultString().Contains("OK")) return new iResponse(log);
                else errCode = iErrorCode.Fault3002;
                if (j > 1) break;
                System.Threading.Thread.Sleep(300);
            }
            return new iResponse(log, errCode);
        }

        /// <summary>
        /// Returns true only when Refresh produced a correct response, so a presence check sends up
        /// to three commands and waits up to 600 ms in pauses.
        /// </summary>
        public override bool IsExist()
        {
            iResponse responce = this.Refresh();
            if (responce.IsCorrect) return true;
            else return false;
        }

        /// <summary>
        /// Returns true without contacting the device.
        /// </summary>
        public override bool Test()
        {
            return true;
        }

        /// <summary>
        /// Returns the Name property, "ConST40011" unless it was changed after construction.
        /// </summary>
        public override string GetName()
        {
            return this.Name;
        }

        /// <summary>
        /// Returns the Name property, the same value GetName gives, not the SN field.
        /// </summary>
        public override string GetSN()
        {
            return this.Name;
        }

        #endregion
    }
}
