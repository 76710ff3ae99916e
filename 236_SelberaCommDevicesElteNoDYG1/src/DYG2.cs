using System;
using System.Text;
using System.IO.Ports;
using System.Threading;
using System.Net;
using System.Collections.Generic;


using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Domain;
using System.Text.RegularExpressions;

namespace Selbera.Comm.Devices.ElteNoDYG1
{
    /// <summary>
    /// Pressure is read from the lines the device prints periodically once AUTODISP is on, not from
    /// a query reply.
    /// </summary>
    public class DYG2 : SCPIBaseDevice
    {
        //开机后，默认设备的开关为关闭状态
        public bool SecdOutStatus = false;
        //当前气压
        private Pressure CurrentPressure;
    

        #region 构造函数与析构函数


        public DYG2(IPAddress ipAddress, int port, bool isConnectionOriented) : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }
        public DYG2(IPAddress ipAddress, int port) : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public DYG2(String serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        public DYG2(String serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }

        public DYG2(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// 用于为实例设置默认的通讯参数：用于不能获取通信参数时的默认参数。
        /// 在创建实例的时候，实例通过默认参数进行查找设备。
        /// 构造函数中的 target 通讯实例为空，创建通讯实例目标的时候，也使用默认参数创建。
        /// 后续查找设备期间，实例会修改默认的通讯参数。
        /// </summary>
        private void ConstructDefaultInfo()
        {
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));

            // 实例基本信息
            Name = "DYG2";
            SN = String.Empty;
            Tag = new Object();

            CmdPostfixs = new Char[] { '\r', '\n' };


            Policy = new iPolicy(1000, 200, 3);
        }
        #endregion

        #region 功能函数
        
        public override bool IsExist()
        {
            // Presence is tested by switching periodic output off. This also leaves the device
            // quiet for later commands.
            return SetSecdOutStatus(false);
        }
        /// <summary>
        /// 设置设备的输出状态。
        /// </summary>
        /// <param name="isOn">设置设备的输出状态参数。 true为打开，false为关闭。</param>
        /// <returns></returns>
        public bool SetSecdOutStatus(bool isOn)
        {
            //Sample station baro:  760.30   hPa
            //Sample station baro:  760.30   hPa
            //Sample station baro:  760.30   hPa
            //Sample station baro:  760.30   hPa
            iResult result = isOn ? Execute("AUTODISP sample 1") : Execute("AUTODISP sample 0");

            if (result.IsCorrect == true)
            {
                // The flag changes only when the device acknowledges, so a failed switch keeps the
                // old state.
                SecdOutStatus = isOn;
                return result.IsCorrect;
            }
            else
                return false;
        }
        /// <summary>
        /// 清空的通讯的缓冲区。
        /// 
        /// <para>
        /// 说明：<br></br>
        /// 设备发送数据的格式为：
        /// Sample station baro: 762.447 hPa
        /// </para>
        /// </summary>
        public void Clear()
        {
            // If the port is already open, stale periodic lines are dropped so only fresh ones are
            // read.
            if (CommInstance.IsOpen)
            {
                CommInstance.ClearAllBuffer();
            }
            else
            {
                // If the port is closed, it is opened and output is started. The one-second wait
                // allows the first line to arrive.
                CommInstance.Connect();
                SetSecdOutStatus(true);
                Thread.Sleep(1000);
            }
        }
        public Pressure GetBarometerPressure()
        {
            Clear();
            // Output may already be on after Clear, so it is only switched on here when the flag
            // says it is off.
            if (!SecdOutStatus)
            {
                SetSecdOutStatus(true);
                Thread.Sleep(1000);
            }
            // The reading is reset first, so a stale value from an earlier call is never returned.
            CurrentPressure = Pressure.Empty;
            DataReceived();
            return CurrentPressure;
        }
        private void DataReceived()
        {
            // At most three one-second polls are made, so the call blocks for about three seconds
            // when no reading arrives.
            int recordSum = 0;
            //接收气压方式为：每1秒中，将当前气压通过串口发送到计算机。
            //第一次连接时，默认是关闭状态。
            //也有可能一直未关闭，直接连接设备，也接受数据
            while (CurrentPressure.IsEmpty() && recordSum < 3)
            {
                Thread.Sleep(1000);

                if (CommInstance.Available > 0)
                {
                    byte[] rec = null;
                    //直接接收串口的数据
                    int result = CommInstance.Read(out rec);
                    if (result > 0)
                    {
                        //将字节数据转换成字符串，并按行分隔
                        List<string> strTemps = OperateRecData(rec);
                        try
                        {
                            if (strTemps != null && strTemps.Count > 0)
                            {
                                //倒序取数据
                                for (int i = strTemps.Count - 1; i >= 0; i--)
                                {
                                    if (TryParsePressure(strTemps[i], out Pressure p))
                                    {
                                        CurrentPressure = p;
                                        break;

                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }//接收到正常响应数据


                recordSum++;
            }//接收定时报文数据
        }


        /// <summary>
        /// A line is accepted only if it starts with this prefix, in any letter case, after trimming,
        /// and holds a number followed by a unit, optionally in parentheses, e.g. "sample station baro:
        /// 24.103(kPa)". Group 1 is the value, which may be negative, and group 3 is the unit.
        /// </summary>
        public static bool TryParsePressure(string line, out Pressure pressure)
        {
            // 去除前后空格
            pressure = Pressure.Empty;
            if (string.IsNullOrWhiteSpace(line))
                return false;
            line = line.Trim();

            // 必须以 "sample station baro:" 开头
            if (!line.StartsWith("sample station baro:", StringComparison.OrdinalIgnoreCase))
                return false;

            // 正则表达式：匹配数字 + 单位，单位可带括号（支持负号、小数）
            string pattern = @"\s*(-?\d+(\.\d+)?)\s*\(?([^\s()]+)\)?";
            // The unit may follow the value after spaces or inside parentheses, so "760.30 hPa" matches.
            Match match = Regex.Match(line, pattern);

            if (!match.Success)
                return false;
            //    AUTODISP sample 1
            //OK
            //Sample station baro: 24.103 Kpa(引用大气压)

            //数值
            string valueStr = match.Groups[1].Value;
            //单位
            string unitStr = match.Groups[3]?.Value?.Trim() ?? string.Empty;

            // 转换为 double
            if (!double.TryParse(valueStr, out double value))
                return false;
            //hPa mbar kpa inHg mmHg
            if (!PressureUnit.TryParse(unitStr, out Unit unit))
                return false;

            // 创建 Pressure 对象
            pressure = new Pressure(value, unit);

            return true;
        }

        /// <summary>操作设备返回的数据</summary>
        /// <param name="data">接收到的数据</param>
        /// <returns></returns>
        private List<string> OperateRecData(byte[] data)
        {
            List<string> strTemps = new List<string>();
            //当数据长度超过接受缓存区时，实际会返回0x00终结符。此处需要过滤掉。
            string strData = CommInstance.Settings.Encoding.GetString(data).Replace("\0", "");
            string[] strLines = strData.Split(new char[] { '\r', '\n' });
            for (int i = 0; i < strLines.Length; i++)
            {
                // Lines of 20 characters or fewer are dropped, so short replies like "OK" and
                // echoed commands never reach the parser.
                if (strLines[i].Length > 20)
                {
                    strTemps.Add(strLines[i]);
                }
            }
            return strTemps;  // 返回一个List类型，主要是确保只返回最后一组完整的数据
        }

        #endregion
    }
}
