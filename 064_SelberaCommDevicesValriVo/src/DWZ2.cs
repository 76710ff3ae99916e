/*
 * Drives a temperature sensor over a serial link (9600 baud, 8N1 by default) or a network link,
 * using CR LF-terminated commands. "AUTODISP sample 1" or "AUTODISP sample 0" switches its
 * streamed sample lines on or off. IsExist probes the device by switching streaming off.
 * GetTemperature clears the link, turns streaming on when the SecdOutStatus flag says it is off,
 * then polls received data for up to three one-second rounds and keeps the newest line that
 * TryParseTemperature accepts. The flag changes only when the device acknowledges a command.
 */
using System;
using System.Globalization;
using System.Net.Sockets;
using System.Net;
using System.IO.Ports;
using System.Collections.Generic;

using Selbera.Comm.Commander;
    using Selbera.Comm.Core;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.ValriVo
{
    /// <summary>
    /// 彩屏3位半,直径1.6mm、深度15mm的温度传感器
    /// </summary>
    public class DWZ2 : SCPIBaseDevice
    {
        /// <summary>
        /// Reset to Temperature.Empty at the start of each GetTemperature call. It stays empty if
        /// no round yields a parsable line.
        /// </summary>
        public Temperature CurrentTemperature;
        public bool SecdOutStatus = false;
        public DWZ2(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }
        public DWZ2(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }
        public DWZ2(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// With only a port name, the link uses 9600 baud, 8 data bits, one stop bit and no parity.
        /// </summary>
        public DWZ2(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
           ConstructDefaultInfo();
        }

        public DWZ2(Selbera.Comm.Core.CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        private void ConstructDefaultInfo()
        {
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));
            Name = "DWZ2";
            SN = string.Empty;
            Tag = new object();
            CmdPostfixs = new char[] { (char)13, (char)10 };
            Policy = new iPolicy(1000, 200, 3);
        }
        public override bool IsExist()
        {
            // Presence is judged only by whether the device acknowledges the streaming-off
            // command. As a side effect streaming is left off, so the next GetTemperature turns it
            // on and waits one second.
            return SetSecdOutStatus(false);
        }
        /// <summary>
        /// 设置温度数据上传状态
        /// </summary>
        /// <param name="isOn"></param>
        /// <returns></returns>
        public bool SetSecdOutStatus(bool isOn)
        {
            iResult res; 
            if (isOn)
                res = Execute("AUTODISP sample 1");
            else
                res = Execute("AUTODISP sample 0");
            // A failed command leaves SecdOutStatus as it was and returns false.
            if (res.IsCorrect)
            {
                SecdOutStatus = isOn;
                return res.IsCorrect;
            }

            return false;
        }
        /// <summary>
        /// When the link is open, this discards buffered bytes. When it is closed, it connects,
        /// enables streaming and waits one second without clearing.
        /// </summary>
        public void Clear()
        {
            if (CommInstance.IsOpen)
                CommInstance.ClearAllBuffer();
            else
            {
                CommInstance.Connect();
                SetSecdOutStatus(true);
                System.Threading.Thread.Sleep(1000);
            }
        }
        public Temperature GetTemperature()
        {
            Clear();

            if (!SecdOutStatus)
            {
                SetSecdOutStatus(true);

                System.Threading.Thread.Sleep(1000);
            }
            CurrentTemperature = Temperature.Empty;
            DataReceived();

            return CurrentTemperature;
        }
        private void DataReceived()
        {
            int i = 0;
            // Runs at most three rounds, each starting with a one-second sleep, and stops once a
            // reading is stored.
            while(CurrentTemperature.IsEmpty()&& i<3)
            { 
                System.Threading.Thread.Sleep(1000);
                if (CommInstance.Available > 0)
                {
                    byte[] data;
                    int len = CommInstance.Read(out data);
                    if (len > 0)
                    {
                        var datalist = OperateRecData(data);

                        try
                        {
                            if (datalist != null && datalist.Count > 0)
                            {
                                // Lines are scanned from newest to oldest and the first successful
                                // parse wins, so an incomplete last line still lets an earlier
                                // complete sample be used.
                                for(int index =datalist.Count -1;index >= 0;index--)
                                {
                                    double tempValue;
                                    if(TryParseTemperature(datalist[index],out tempValue))
                                    {
                                        CurrentTemperature = new Temperature(tempValue, TemperatureUnit.C);
                                        break;
                                    }
                                }
                            }
                        }
                        catch { }
                    }
                }

                i++;
            }
        }
        //SAMP T: 27.1 TC1:6213 CJ:6208
        public static bool TryParseTemperature(string line, out double temperature)
        {
            // For "SAMP T: 27.1 TC1:6213 CJ:6208" the space split gives SAMP, T:, 27.1, TC1:6213,
            // CJ:6208, so the value is parts[2] = 27.1. Lines with fewer than five tokens are
            // rejected. The number is parsed with the invariant culture's format.
            temperature = 0;
            // Trimming first lets a line with leading whitespace still match the "SAMP T:" prefix.
            line = line.Trim();
            if (!line.StartsWith("SAMP T:"))
                return false;

            // 按空格分割
            string[] parts = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 5)
                return false;

            // 温度字段在第2个位置
            string tempStr = parts[2];

            // 尝试转换为double
            return double.TryParse(tempStr, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out temperature);
        }
        /// <summary>
        /// Decodes with the link encoding and strips NUL characters before splitting.
        /// </summary>
        private List<string> OperateRecData(byte[] data)
        {
            List<string> resultData = new List<string>();
            string responseData = CommInstance.Settings.Encoding.GetString(data).Replace("\0", "");

            // CR and LF are split separately, so CR LF pairs leave empty entries that the length
            // filter removes.
            string[] responseDatas = responseData.Split(new char[] { (char)13, (char)10 });
            for (var i = 0; i < responseDatas.Length; i++)
            {
                // Lines of 20 characters or fewer are dropped. A sample line like the one shown
                // above TryParseTemperature is 29 characters long and passes, while shorter
                // replies do not.
                if (responseDatas[i].Length>20)
                {
                    resultData.Add(responseDatas[i]);
                }
            }
            return resultData;
        }

    }
}
