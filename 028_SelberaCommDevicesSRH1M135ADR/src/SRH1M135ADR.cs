/*
 * Drives a humidity device over a socket or serial link by sending SCPI-style text commands
 * through base.Execute and turning the replies into strings, Humidity values or success results.
 * Every constructor lets the base class set up the transport and then calls ConstructDefaultInfo,
 * which sets the name, command postfix, policy and retry settings that the action methods read.
 * Each action method runs the same loop: execute a command, record the iResult, check it with
 * AnalyseResult, validate the reply text, and then either return or sleep RetryTimeSpan and try
 * again until RetryCount retries are used up. Every response these methods return carries the list
 * of all attempts' results. IsExist reuses the current-humidity read as a presence probe.
 */
namespace Selbera.Comm.Devices.SRH1M135ADR
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading;
    using Selbera.Comm.Commander;
    using Selbera.Comm.Common;
    using Selbera.Comm.Core;
    using Selbera.Domain.Thermology;

    /// <summary>
    /// SRH1M135ADR湿度设备。
    /// </summary>
    public class SRH1M135ADR : SCPIBaseDevice
    {
        #region Constructors

        /// <summary>
        /// 使用socket的ip地址和端口、通信一方向是否固定来初始化SCPIBaseDevice的新实例。
        /// </summary>
        /// <param name="ipAddress">目标设备的Ip地址。</param>
        /// <param name="port">目标设备Socket通信的端口号。</param>
        /// <param name="isConnectionOriented">一次通信过程中，是仪器向计算机发送命令，还是计算机向仪器发送命令。如果为true，即计算机向仪器发送命令；
        /// false 仪器向计算机发送命令（在此种情况下，仪器为主动端或作为Socket的服务器端，计算机为被动端或作为Socket的客户端） </param>
        public SRH1M135ADR(System.Net.IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Called last in each constructor, after the base constructor has run, so the values
            // it assigns replace any the base set for the same properties.
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// 使用socket的ip地址和端口、通信一方向是否固定来初始化SCPIBaseDevice的新实例。
        /// </summary>
        /// <param name="ipAddress">目标设备的Ip地址。</param>
        /// <param name="port">目标设备Socket通信的端口号。</param>
        public SRH1M135ADR(System.Net.IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// 使用Serial串口名初始化SCPIBaseDevice的新实例。
        /// </summary>
        /// <param name="serialPortName">串口名，如COM1等。</param>
        /// <param name="baudrate">波特率。</param>
        /// <param name="databits">指定的数据位。</param>
        /// <param name="stopBits">指定的停止位。</param>
        /// <param name="parity">指定的奇偶性检查协议。</param>
        public SRH1M135ADR(string serialPortName, int baudrate, int databits,
            System.IO.Ports.StopBits stopBits, System.IO.Ports.Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// 使用Serial串口名来初始化SCPIBaseDevice的新实例（此名字应为操作系统中的名字，如COM1），
        /// 串口的其它参数将使用默认参数。
        /// </summary>
        /// <param name="serialPortName">串口名，如COM1等。</param>
        public SRH1M135ADR(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, System.IO.Ports.StopBits.One, System.IO.Ports.Parity.None))
        {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// 使用Settings对象来初始化SCPIBaseDevice的新实例。
        /// </summary>
        /// <param name="settings">指定的commSettings对象。</param>
        public SRH1M135ADR(CommSettings settings)
            : base(settings)
        {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// 使用ICommClient接口来初始化SCPIBaseDevice的新实例。
        /// </summary>
        /// <param name="commInstance">指定的ICommClient对象。</param>
        public SRH1M135ADR(ICommClient commInstance)
            : base(commInstance)
        {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// 初始化对象及设置其默认属性。
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Registers 9600 baud, 8 data bits, one stop bit and no parity as this device's
            // defaults, the same values the serial-name constructor passes to the base.
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, System.IO.Ports.StopBits.One, System.IO.Ports.Parity.None));
            this.Name = "SRH1M135ADR";
            this.SN = string.Empty;
            this.Tag = new object();
            // Each instance gets its own new iPolicy and Tag object.
            this.Policy = new Selbera.Comm.Commander.iPolicy();
            // Only a newline is listed as a command postfix; the command strings in the action
            // methods contain none themselves.
            this.CmdPostfixs = new char[] { '\n' };

            // With RetryCount 0, every action method makes exactly one attempt and never sleeps;
            // raising it to 2 gives three attempts with two 300 ms pauses between them.
            this.RetryCount = 0;
            // Pause in milliseconds, passed to Thread.Sleep between failed attempts.
            this.RetryTimeSpan = 300;


        } // ConstructDefaultInfo end.

        #endregion // Constructors end.

        #region Action

        /// <summary>
        /// 获取当前仪器的软件版本。
        /// </summary>
        /// <returns>返回值 iResult.Item2 是软件版本。</returns>
        public iResponse<string> GetVersion()
        {
            // Every attempt's iResult is appended here and handed back to the caller on both
            // success and failure, so the caller can inspect the full retry history.
            List<iResult> executionStates = new List<iResult>();
            string cmdResult = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int tryingCount = 0;
            while (true)
            {
                // The reply to "*VER?" is returned as the version string without any format check
                // beyond being non-empty.
                iResult execution = base.Execute("*VER?");
                executionStates.Add(execution);

                // Success needs both AnalyseResult to accept the execution and a non-empty reply;
                // an accepted but empty reply counts as a failed attempt and is retried.
                if (this.AnalyseResult(out cmdResult, out errorCode, execution))
                {
                    if (!string.IsNullOrEmpty(cmdResult))
                    {
                        return new iResponse<string>(executionStates, cmdResult);
                    }
                }

                tryingCount++;
                // tryingCount counts completed attempts, so the loop runs RetryCount + 1 times;
                // the check comes before the sleep, so no pause follows the last attempt.
                if (tryingCount > this.RetryCount)
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // After all attempts fail, the response carries a new iErrorCode rather than the
            // errorCode from the last AnalyseResult call, unlike SetTargetHumidity, SetCoolStatus
            // and Reset.
            return new iResponse<string>(executionStates, new iErrorCode());
        } // GetVersion End.

        /// <summary>
        /// 读取设备当前的测量湿度值。
        /// </summary>
        /// <returns>返回值的Item2为湿度。</returns>
        public iResponse<Humidity> GetCurrentHumidity()
        {
            List<iResult> executionStates = new List<iResult>();
            string cmdResult = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int tryingCount = 0;
            while (true)
            {
                iResult execution = base.Execute("FETC? (@tc)");
                executionStates.Add(execution);

                if (this.AnalyseResult(out cmdResult, out errorCode, execution))
                {
                    if (!string.IsNullOrEmpty(cmdResult))
                    {
                        // Only arr[1], the text between the first '=' and any second one, is
                        // parsed: "name=45.6" splits into ["name", "45.6"] and yields 45.6 RH; a
                        // reply with no '=' gives a single piece, so the attempt is retried.
                        string[] arr = cmdResult.Split('=');
                        double d;
                        // The invariant culture makes '.' the decimal point whatever the machine's
                        // regional settings are, and AllowThousands lets "1,234.5" parse as
                        // 1234.5; text that fails to parse is treated like a failed attempt.
                        if (arr.Length > 1 && double.TryParse(arr[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out d))
                        {
                            Humidity humidity = new Humidity(d, HumidityUnit.RH);
                            return new iResponse<Humidity>(executionStates, humidity);
                        }
                    }
                }

                tryingCount++;
                if (tryingCount > this.RetryCount)
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // As in GetVersion, exhausting the attempts returns a new iErrorCode together with
            // every recorded result.
            return new iResponse<Humidity>(executionStates, new iErrorCode());
        } // GetCurrentHumidity End.

        /// <summary>
        /// 读取设备当前设定的湿度值。
        /// </summary>
        /// <returns>返回值的Item2为湿度。</returns>
        public iResponse<Humidity> GetTargetHumidity()
        {
            List<iResult> executionStates = new List<iResult>();
            string cmdResult = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int tryingCount = 0;
            while (true)
            {
                // Same request, parsing and retry handling as GetCurrentHumidity; only the channel
                // in the query differs, "@ts" instead of "@tc".
                iResult execution = base.Execute("FETC? (@ts)");
                executionStates.Add(execution);

                if (this.AnalyseResult(out cmdResult, out errorCode, execution))
                {
                    if (!string.IsNullOrEmpty(cmdResult))
                    {
                        string[] arr = cmdResult.Split('=');
                        double d;
                        if (arr.Length > 1 && double.TryParse(arr[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out d))
                        {
                            Humidity humidity = new Humidity(d, HumidityUnit.RH);
                            return new iResponse<Humidity>(executionStates, humidity);
                        }
                    }
                }

                tryingCount++;
                if (tryingCount > this.RetryCount)
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<Humidity>(executionStates, new iErrorCode());
        } // GetTargetHumidity End.

        /// <summary>
        /// 设置设备的目标湿度值。
        /// </summary>
        /// <param name="hum">Humidity。设定值单位：RH。</param>
        /// <returns>无数据返回。</returns>
        public iResponse SetTargetHumidity(Humidity hum)
        {
            List<iResult> executionStates = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string cmdResult = string.Empty;
            int tryingCount = 0;
            while (true)
            {
                // The value is formatted with the invariant culture. Only hum.Value is sent, so the
                // caller must already supply it in RH.
                string setCmd = string.Format(CultureInfo.InvariantCulture, "TARGET:TC={0}", hum.Value);
                iResult execution = base.Execute(setCmd);
                executionStates.Add(execution);

                // Any non-empty reply counts as success; its contents are not compared with the
                // value that was sent.
                if (this.AnalyseResult(out cmdResult, out errorCode, execution))
                {
                    if (!string.IsNullOrEmpty(cmdResult))
                    {
                        return new iResponse(executionStates);
                    }
                }

                tryingCount++;
                if (tryingCount > this.RetryCount)
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // On failure, the errorCode from the last AnalyseResult call is returned along with
            // all attempts.
            return new iResponse(executionStates, errorCode);
        } // SetTargetHumidity End.

        /// <summary>
        /// 设置设备冷却状态。
        /// </summary>
        /// <param name="isOn">若为true，设备打开冷却功能；否则，关闭冷却功能。</param>
        /// <returns>返回成功失败状况。</returns>
        public iResponse SetCoolStatus(bool isOn)
        {
            List<iResult> executionStates = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            string cmdResult = string.Empty;
            int tryingCount = 0;
            while (true)
            {
                // The same "on" or "off" word is both sent here and expected back in the reply
                // checked below.
                string setCmd = string.Format("TARGET:cool={0}", isOn ? "on" : "off");
                iResult execution = base.Execute(setCmd);
                executionStates.Add(execution);

                if (this.AnalyseResult(out cmdResult, out errorCode, execution))
                {
                    // The reply is lowercased before the check, so "COOL=ON" confirms an on
                    // request; a non-empty reply lacking the expected word is retried like any
                    // other failure.
                    if (!string.IsNullOrEmpty(cmdResult) && cmdResult.ToLower().Contains(isOn ? "on" : "off"))
                    {
                        return new iResponse(executionStates);
                    }
                }

                tryingCount++;
                if (tryingCount > this.RetryCount)
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // The errorCode returned here comes from the last attempt, even when that attempt was
            // accepted by AnalyseResult but failed the on/off word check.
            return new iResponse(executionStates, errorCode);
        } // SetCoolStatus End.

        /// <summary>
        /// 重启仪表。
        /// </summary>
        /// <returns>返回成功失败状况。</returns>
        public iResponse Reset()
        {
            List<iResult> executionStates = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string cmdResult = string.Empty;
            int tryingCount = 0;
            while (true)
            {
                // Any non-empty reply to "*RST" is treated as success; no reconnection or wait
                // follows the command in this method.
                iResult execution = base.Execute("*RST");
                executionStates.Add(execution);

                if (this.AnalyseResult(out cmdResult, out errorCode, execution))
                {
                    if (!string.IsNullOrEmpty(cmdResult))
                    {
                        return new iResponse(executionStates);
                    }
                }

                tryingCount++;
                if (tryingCount > this.RetryCount)
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // On failure, the last AnalyseResult errorCode is returned with every attempt's
            // result.
            return new iResponse(executionStates, errorCode);
        } // Reset() end.

        #endregion // Action end.

        #region Overridden(Implements) Base Stuff

        /// <summary>
        /// 判断设备是否存在，通过读取一个设备属性值来判断，如果通信的执行过程中，没有超时
        /// 且返回了正确格式的数据则表示设备存在，否则设备不存在。
        /// </summary>
        /// <returns>true 表示设备存在；false表示设备不存在。</returns>
        public override bool IsExist()
        {
            // Presence is judged by one full current-humidity read, including its retries, so with
            // RetryCount 0 a single failed or unparseable reply reports the device as absent.
            iResponse res = this.GetCurrentHumidity();
            return res.IsCorrect ? true : false;
        } // IsExist end.

        #endregion // 实现或覆盖基类的方法或函数 end.
    } // class End.
} // namespace End.
