/*
 * Drives a microK 70 thermometer over SCPI through SCPIBaseDevice, reachable by network, USB ids
 * or serial port, and every constructor applies the same default setup. Initialize sends *IDN? and
 * stores type, serial number and firmware from the reply, and IsExist, GetSN, GetName and
 * GetVersion only read those stored fields, so Initialize must run first. GetTemperature sends
 * READn? and parses a "value,unit" reply. The parameterless overload probes channels 1 to 3 and
 * keeps the first one giving a nonzero reading in a shared field for later calls.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Net;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.ISOTECH
{
    public class Microk70 : SCPIBaseDevice
    {
        private string deviceType;
        private string serialNumber;
        private string version;
        /// <summary>
        /// -1 means no channel has been found yet, which makes the parameterless GetTemperature
        /// probe all channels.
        /// </summary>
        private int channel = -1;

        public Microk70(IPAddress ipAddress, Int32 port, Boolean isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public Microk70(IPAddress ipAddress, Int32 port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public Microk70(UInt16 vid, UInt16 pid, String location)
            : base(vid, pid, location)
        {
            ConstructDefaultInfo();
        }

        public Microk70(String serialPortName, Int32 baudrate, Int32 databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        public Microk70(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }


        private void ConstructDefaultInfo()
        {
            // Default serial framing is 9600 baud, 8 data bits, one stop bit and no parity.
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.One, Parity.None));
            Name = "microK 70";
            SN = string.Empty;
            Tag = new object();
            // Commands and replies end in CR LF, and the same array is passed to the policy so
            // reply framing matches.
            CmdPostfixs = new Char[] { '\r', '\n' };
            Policy = new iPolicy(4000, 300, 1, CmdPostfixs);
            // A failed exchange is not retried.
            RetryCount = 0;
            RetryTimeSpan = 300;

            CommInstance.Settings.Encoding = System.Text.Encoding.UTF8;
            CommInstance.Settings.WriteBufferSize = 409600;
            // The settings object is changed in place, then reapplied so the new encoding and
            // buffer size take effect.
            CommInstance.SetCommSettings(CommInstance.Settings);
        }

        public override void Initialize()
        {
            // Clearing the channel makes a re-initialised device get probed again.
            this.channel = -1;
            var queryCmd = "*IDN?";
            var result = OnExecute(queryCmd);
            if (result.IsCorrect)
            {
                var deviceInfo = result?.Result.Split(new char[] { ',' });
                // Only a four-field reply is used, e.g. "maker,microK 70,123,firmware 1.2" gives
                // type "microK 70", serial "123" and version " 1.2". Any other reply leaves the
                // fields as they were, null before the first success.
                if (deviceInfo != null && deviceInfo.Count() == 4)
                {
                    deviceType = deviceInfo[1];
                    serialNumber = deviceInfo[2];
                    version = deviceInfo[3].Replace("firmware", "");
                }
            }
        }

        public override bool IsExist()
        {
            // Case-insensitive match, so it returns false until Initialize has stored a matching
            // type.
            return !string.IsNullOrEmpty(this.deviceType) && this.deviceType.ToLower().Contains("microk");
        }

        public override string GetSN()
        {
            return this.serialNumber;
        }

        /// <summary>
        /// 获取设备型号
        /// </summary>
        public override string GetName()
        {
            return deviceType;
        }

        /// <summary>
        /// 获取固件版本号
        /// </summary>
        public string GetVersion()
        {
            return version;
        }

        /// <summary>
        /// 获取具体通道的温度
        /// </summary>
        /// <param name="ch">通道号</param>
        /// <returns></returns>
        public iResponse<Temperature> GetTemperature(int ch)
        {
            // Splits the first reply line on commas and needs exactly two parts, e.g. "23.456,c"
            // gives 23.456 with the unit parsed from "C". Any exception, such as an empty reply,
            // is caught and reported as false with Temperature.Empty.
            var analyser = new AnalyseReturnValueHandler<Temperature>((string[] returnValue, out Temperature result) =>
            {
                result = Temperature.Empty;
                try
                {
                    var kernelTempValues = returnValue?.FirstOrDefault().Split(new char[] { ',' });
                    if (kernelTempValues != null && kernelTempValues.Length == 2)
                    {
                        var valueStr = kernelTempValues[0];
                        var unitStr = kernelTempValues[1].ToUpper();
                        if (iAnalyzer.ICStringToDouble(valueStr, out double value))
                        {
                            var unit = Unit.Parse(unitStr);
                            result = new Temperature(value, unit);
                            return true;
                        }
                    }
                    return false;
                }
                catch
                {
                    return false;
                }
            });
            // For ch 2 this sends "READ2?".
            var formatCmd = string.Format("READ{0}?", ch);

            return base.OnExecute(analyser, formatCmd);
        }

        /// <summary>
        /// 自动识别输入了温度回路
        /// </summary>
        /// <returns></returns>
        public iResponse<Temperature> GetTemperature()
        {
            if (channel == -1)
            {
                // 以如下顺序进行尝试
                var chs = new int[] { 1, 2, 3 };

                iResponse<Temperature> response = null;
                foreach (var ch in chs)
                {
                    response = GetTemperature(ch);
                    if (response.IsCorrect)
                    {
                        //如果返回的温度不等于0
                        if (response.Result.Value != 0)
                        {
                            // Caching the channel lets later calls skip the probe.
                            channel = ch;
                            return response;
                        }
                        else
                        {
                            //可能是电压值为低值，等待30s后再次读取
                            var startTime = System.DateTime.Now;
                            do
                            {
                                // Blocks the calling thread for about 30 seconds, then reads the
                                // channel once more.
                                Thread.Sleep(100);
                            } while ((DateTime.Now - startTime) <= TimeSpan.FromSeconds(30));

                            response = GetTemperature(ch);
                            if (response.IsCorrect && response.Result.Value != 0)
                            {
                                channel = ch;
                                return response;
                            }
                        }
                    }
                    // A short pause separates probes, with none after the last channel.
                    if (ch != chs.Last())
                    {
                        Thread.Sleep(100);
                    }
                }
                // When no channel qualifies, this is channel 3's response, possibly correct with
                // value 0. The channel stays -1, so the next call probes again, waits included.
                return response; //以三个回路的返回值为准
            }
            else
            {
                var response = GetTemperature(channel);
                // A failed read drops the cached channel so the next call probes all channels
                // again.
                if (!response.IsCorrect)
                    channel = -1;
                return response;
            }
        }
    }
}
