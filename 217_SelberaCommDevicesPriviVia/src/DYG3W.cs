/*
 * Reads air pressure from a barometer through SCPIBaseDevice, which carries commands over a
 * network address or a serial port. Every constructor hands the transport to the base class and
 * then applies the same defaults: 9600 baud, 8 data bits, one stop bit, no parity, a CR LF command
 * suffix and a retry policy. GetBarometerPressure sends "GCD", finds a 14-digit run in the reply
 * and reads the number after it, scaled to hPa. IsExist probes the device with that same read.
 * GetRange sends nothing and returns a fixed range.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO.Ports;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices;
using Selbera.Comm.Data.Common;
using System.Text.RegularExpressions;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.PriviVia
{
    /// <summary>
    /// DYG3W 气压计
    /// </summary>
    public class DYG3W : SCPIBaseDevice
    {
        #region 构造函数
        public DYG3W(IPAddress ipAddress, Int32 port, Boolean isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Each constructor ends here, so name, suffix and policy are the same whichever
            // transport was chosen.
            ConstructDefaultInfo();
        }

        public DYG3W(IPAddress ipAddress, Int32 port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public DYG3W(String serialPortName, Int32 baudrate, Int32 databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        public DYG3W(String serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }

        public DYG3W(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public DYG3W(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }
        #endregion

        #region 初始化仪器默认信息
        private void ConstructDefaultInfo()
        {
            base.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));
            //基础属性
            base.Name = "DYG3W";
            base.SN = String.Empty;
            base.Tag = new Object();
            //默认指令后缀
            base.CmdPostfixs = new char[] { '\r', '\n' };
            base.Policy = new iPolicy(1000, 500, 3); ;
        }
        #endregion

        /// <summary>
        /// 鉴别设备是否存在
        /// </summary>
        public override bool IsExist()
        {
            iResponse<Domain.Mechanics.Pressure> presRes = GetBarometerPressure();
            // Any fault code from either failure path makes this false, as does an empty pressure.
            return presRes.IsCorrect && !(presRes.Result.IsEmpty());
        }

        //Get Barometer Pressure (读取气压)
        public iResponse<Domain.Mechanics.Pressure> GetBarometerPressure()
        {
            var cmd = "GCD";
            iResult res = Execute(cmd);
            if (res.IsCorrect)
            {
                // Line endings are stripped so that an empty reply is caught by the next check.
                var s = res.GetResultString().Replace("\r\n", "").Trim();

                if (!String.IsNullOrEmpty(s))
                {
                    // The 14-digit run marks where the reading starts; digits before it are
                    // ignored.
                    Match match = Regex.Match(s, @"\d{14}");

                    if (match.Success)
                    {
                        var index = match.Index + match.Length;
                        // For example, "12345678901234 +10132" leaves " +10132", and the next
                        // match takes "+10132".
                        var valueStr = s.Substring(index);

                        Match mc = Regex.Match(valueStr, @"[-+]?\d*\.?\d+");

                        if (mc.Success)
                        {
                            Double value;

                            if (iAnalyzer.ICStringToDouble(mc.Value, out value))
                            {
                                // The raw value is divided by 10, so 10132 becomes 1013.2 hPa.
                                return (new iResponse<Domain.Mechanics.Pressure>(new List<iResult>() { res }, new Domain.Mechanics.Pressure(value / 10.0, PressureUnit.hPa)));
                            }
                        }
                    }
                }

                // Reached when the exchange succeeded but no value could be parsed.
                return (new iResponse<Domain.Mechanics.Pressure>(new List<iResult>() { res }, iErrorCode.Fault2001));//解析错误
            }

            // Reached only when the command itself failed.
            return (new iResponse<Domain.Mechanics.Pressure>(new List<iResult>() { res }, iErrorCode.Fault0000));
        }
        
        /// <summary>
        /// 获取数字量程
        /// </summary>
        public iResponse<PressureRange> GetRange()
        {
            // The list stays empty because no command is sent.
            List<iResult> rList = new List<iResult>();

            return new iResponse<PressureRange>(rList, new PressureRange(500, 1100, PressureUnit.hPa));

        }
    }
}
