/*
 * Reads the readings that this dew-point meter sends on its own and turns them into a
 * DeviceCurrentInfo. Every constructor ends in ConstructDefaultInfo, which sets the serial
 * defaults, the request policy and UTF-8 text decoding. GetCurrentData either clears the buffers
 * of an open link or connects a closed one, resets CurrentData, then lets DataReceived poll the
 * link. DataReceived passes the raw bytes to OperateRecData, which returns candidate lines, and
 * parses the last line into Td, Ts and RH values. IsExist counts the device as present when that
 * sequence yields a reading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Ports;
using System.Net;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;

namespace Selbera.Comm.Devices.SHINYEIDewStar
{
    /// <summary>日本新英露点仪S1设备</summary>
    [Serializable]
    public class S1 : BaseDevice
    {
        /// <summary>当前露点仪数据</summary>
        public DeviceCurrentInfo CurrentData;

        #region Construction

        /// <summary>构造函数</summary>
        /// <param name="ipAddress">设备IP地址</param>
        /// <param name="port">设备端口号</param>
        /// <param name="isConnectionOriented">设备连接类型：是否是面向连接的IP</param>
        public S1(IPAddress ipAddress, int port, bool isConnectionOriented):
            base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        /// <summary>构造函数</summary>
        /// <param name="ipAddress">设备IP地址</param>
        /// <param name="port">设备端口号</param>
        public S1(IPAddress ipAddress, int port):
            base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>构造函数</summary>
        /// <param name="serialPortName">设备连接类型：串口名</param>
        public S1(string serialPortName):
            base(serialPortName, new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }

        /// <summary>构造函数</summary>
        /// <param name="settings">配置对象</param>
        public S1(CommSettings settings):
            base(settings)
        {
            ConstructDefaultInfo();
        }

        #endregion Construction

        /// <summary>缺省构造函数</summary>
        public virtual void ConstructDefaultInfo()
        {
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.One, Parity.None));
            Name = "S1";
            SN = string.Empty;
            Tag = new object();
            Policy = new iPolicy(2000, 100, 1, new char[] { '\n' });
            Policy.RequestTimeOut = 3000;
            Policy.TryCount = 3;
            RetryCount = 2;
            RetryTimeSpan = 300;
            // Received bytes are decoded with this encoding in OperateRecData, so it must match
            // the device's text.
            CommInstance.Settings.Encoding = Encoding.UTF8;
        }

        /// <summary>判断是否存在</summary>
        /// <returns>true or false</returns>
        public override bool IsExist()
        {
            return GetCurrentData() != null;
        }

        /// <summary>清空缓冲，如果没有打开，则打开</summary>
        public void Clear()
        {
            // An open link drops bytes that are already buffered, so the next parse uses fresh
            // data; a closed link is opened instead of cleared.
            if (CommInstance.IsOpen)
                CommInstance.ClearAllBuffer();
            else
                CommInstance.Connect();
        }

        /// <summary>获得当前数据</summary>
        /// <returns>设备数据</returns>
        public DeviceCurrentInfo GetCurrentData()
        {
            Clear();
            // The reset makes DataReceived's loop run and stops an old reading from being
            // returned; null means no line was parsed in any pass.
            CurrentData = null;
            DataReceived();
            return CurrentData;
        }

        /// <summary>数据接收事件处理</summary>
        void DataReceived()
        {
            int retryCount = 0;
            // There are at most three passes, and each sleeps 5 seconds first, so a silent device
            // blocks this call for about 15 seconds.
            while (CurrentData == null && retryCount < 3)
            {
                // 当前测点是间隔发送中断命令数据格式为:Td=32.1C,Ts=30.7C,RH=86.9%
                Thread.Sleep(5000);
                // A pass with no buffered bytes still counts toward the three.
                if (CommInstance.Available > 0)
                {
                    byte[] data = null;
                    int length = CommInstance.Read(out data);
                    if (length > 0)
                    {
                        //当前测点是间隔发送中断命令数据格式为:Td=32.1C,Ts=30.7C,RH=86.9%
                        List<string> strlist = OperateRecData(data);

                        //处理数据
                        try
                        {
                            if (strlist != null && strlist.Count > 0)
                            {
                                // Only the last kept line is parsed, since it is the most recently
                                // received reading.
                                string value = strlist.Last();
                                string[] groups = value.Split(',');
                                // CurrentData is assigned before any field is parsed, so a caught
                                // exception or a failed TryParse still ends the loop, leaving
                                // unparsed properties at their defaults.
                                this.CurrentData = new DeviceCurrentInfo();

                                //第一组数据中露点温度为: Td
                                //当前测点是间隔发送中断命令数据格式为:Td=32.1C
                                double tD;
                                // For example, "Td=32.1C" splits on '=' to "32.1C", and trimming
                                // the trailing 'C' leaves 32.1 degrees Celsius.
                                if (double.TryParse(groups[0].Split('=')[1].Trim().TrimEnd('C'), out tD))
                                    this.CurrentData.DewPointTemperature = new Domain.Thermology.Temperature(tD, Domain.Thermology.TemperatureUnit.C);

                                //第二组数据中测试温度为: Ts
                                //当前测点是间隔发送中断命令数据格式为:Ts=30.7C
                                double tS;
                                // For example, "Ts=30.7C" gives 30.7 as the test temperature in
                                // Celsius.
                                if (double.TryParse(groups[1].Split('=')[1].Trim().TrimEnd('C'), out tS))
                                    this.CurrentData.CurrentTemperature = new Domain.Thermology.Temperature(tS, Domain.Thermology.TemperatureUnit.C);

                                //第三组数据中相对湿度为: RH
                                //当前测点是间隔发送中断命令数据格式为:RH=86.9%
                                double rH;
                                // For example, "RH=86.9%" loses its '%' and gives 86.9 relative
                                // humidity.
                                if (double.TryParse(groups[2].Split('=')[1].Trim().TrimEnd('%'), out rH))
                                    this.CurrentData.RelativeHumidity = new Domain.Thermology.Humidity(rH, Domain.Thermology.HumidityUnit.RH);
                            }
                        }
                        catch (Exception)
                        {
                            // 可能存在部分读取的情况，需要重读
                        }
                    }
                }
                retryCount++;
            }
        }

        List<string> OperateRecData(byte[] data)
        {
            List<string> strList = new List<string>();
            // NUL characters are removed before splitting so they don't stay inside the text that
            // is parsed.
            string s = CommInstance.Settings.Encoding.GetString(data).Replace("\0", "");
            //这里在对读取的数据进行分组
            string[] items = s.Split('\r', '\n');
            //当前测点是间隔发送中断命令数据格式为:Td=32.1C,Ts=30.7C,RH=86.9%
            for (int i = 0; i < items.Length; i++)
            {
                // Only lines with at least three comma-separated groups are kept; other pieces
                // between line breaks never reach the parser.
                if (items[i].Split(',').Length >= 3)
                    strList.Add(items[i]);
                else
                    continue;
            }
            // Kept lines stay in received order, so Last() in DataReceived is the newest; the list
            // is empty when no line has three groups.
            return strList;
        }
    }
}
