/*
 * Reads dew point, air temperature and relative humidity from an Edgetech DewMaster over a serial
 * or network link and returns them as a DeviceCurrentInfo. No request is written to the device:
 * GetCurrentData clears or opens the link, then DataReceived polls the receive buffer for text
 * lines the device sends by itself. OperateRecData splits each chunk into lines, and
 * ExtractNumericValue pulls the labelled numbers from the newest line. The shared CurrentData
 * field carries the result between these steps and stays null until a full line parses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using System.Threading;
using System.IO.Ports;

using Selbera.Domain.Thermology;
using System.Text.RegularExpressions;
using System.Globalization;


namespace Selbera.Comm.Devices.Edgetech
{
    public class DeviceCurrentInfo
    {
        public Temperature DewPointTemperature { get; set; }
        public Temperature CurrentTemperature { get; set; }
        public Humidity RelativeHumidity { get; set; }
    }

    /// <summary>
    /// Every constructor ends in ConstructDefaultInfo, so name, polling policy, retries and UTF-8
    /// decoding are the same whichever transport is chosen.
    /// </summary>
    public class DewMaster : BaseDevice
    {
        /// <summary>
        /// Holds null until DataReceived parses a line that has all three values.
        /// </summary>
        public DeviceCurrentInfo CurrentData;

        #region 构造

        public DewMaster(IPAddress ipAddress, int port, bool isConnectionOriented) :
            base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public DewMaster(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public DewMaster(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }

        public DewMaster(CommSettings settings) : base(settings) 
        {
            ConstructDefaultInfo();
        }

        public virtual void ConstructDefaultInfo()
        {
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.One, Parity.None));
            Name = "DewMaster";
            SN = string.Empty;
            Tag = new object();
            Policy = new iPolicy(6000, 100, 1, new char[] { '\n' });
            Policy.RequestTimeOut = 6000;
            Policy.TryCount = 3;
            RetryCount = 2;
            RetryTimeSpan = 300;
            // OperateRecData decodes incoming bytes with this encoding.
            CommInstance.Settings.Encoding = Encoding.UTF8;
        }

        #endregion

        #region 重写方法

        /// <summary>
        /// True only when a complete reading parses within the polling window of about ten seconds.
        /// </summary>
        public override bool IsExist()
        {
            return GetCurrentData() != null;
        }

        /// <summary>
        /// An open link has its stale buffered data dropped so the next line parsed is fresh; a
        /// closed link is connected instead, with nothing to discard.
        /// </summary>
        public void Clear()
        {
            if (CommInstance.IsOpen) CommInstance.ClearAllBuffer();
            else CommInstance.Connect();
        }

        #endregion

        /// <summary>
        /// 获取当前数据
        /// </summary>
        /// <returns></returns>
        public DeviceCurrentInfo GetCurrentData()
        {
            Clear();
            // The polling loop runs only while CurrentData is null, so the previous reading must
            // be cleared or it would be returned at once.
            CurrentData = null;
            DataReceived();
            return CurrentData;
        }

        private void DataReceived()
        {
            int trycount = 0;
            // Up to 33 passes with a 300 ms sleep each give about 9.9 seconds before giving up and
            // returning null.
            while (CurrentData == null && trycount < 33)
            {
                Thread.Sleep(300);
                trycount++;
                if (CommInstance.Available > 0)
                {
                    byte[] rec;
                    int bytesRead = CommInstance.Read(out rec);
                    if (bytesRead > 0)
                    {
                        List<string> msgList = OperateRecData(rec);
                        try
                        {
                            if (msgList != null && msgList.Count > 0)
                            {
                                // The last line in the chunk is the most recent one the device
                                // sent.
                                string lastMessage = msgList.Last();
                                if (!string.IsNullOrEmpty(lastMessage) && lastMessage.Contains("AT") && lastMessage.Contains("RH") && (lastMessage.Contains("DP") || lastMessage.Contains("FP")))
                                {
                                    double dewPointTemperature = ExtractNumericValue(lastMessage, "DP");
                                    if(double.IsNaN(dewPointTemperature))
                                        dewPointTemperature = ExtractNumericValue(lastMessage, "FP");
                                    double currentTemperature = ExtractNumericValue(lastMessage, "AT");
                                    double relativeHumidity = ExtractNumericValue(lastMessage, "RH");
                                    // If any value is missing, polling continues and waits for a
                                    // later line.
                                    if(double.IsNaN(dewPointTemperature) || double.IsNaN(currentTemperature) || double.IsNaN(relativeHumidity)) continue;
                                    CurrentData = new DeviceCurrentInfo();
                                    CurrentData.DewPointTemperature = new Temperature(dewPointTemperature, TemperatureUnit.C);
                                    CurrentData.CurrentTemperature = new Temperature(currentTemperature, TemperatureUnit.C);
                                    CurrentData.RelativeHumidity = new Humidity(relativeHumidity, HumidityUnit.RH);
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        private List<string> OperateRecData(byte[] data)
        {
            List<string> oneTimeRec = new List<string>();
            string msg = CommInstance.Settings.Encoding.GetString(data).Replace("\0", "");
            // Splitting on CR and LF separately turns "a\r\nb" into "a", "", "b"; the empty piece
            // is then dropped by the length filter.
            string[] arr = msg.Split(new char[] { '\r', '\n' });
            for (int i = 0; i < arr.Length; i++)
            {
                // Only lines longer than 40 characters are kept, which drops empty pieces and
                // short partial fragments.
                if (arr[i].Length > 40) oneTimeRec.Add(arr[i]);
            }
            return oneTimeRec;
        }

        private double ExtractNumericValue(string message, string identifier)
        {
            // 使用正则表达式查找匹配标识符后面的数值
            string pattern = identifier + @"\s+=\s+(-?\d+\.\d+)";
            var match = Regex.Match(message, pattern);

            if (match.Success && match.Groups.Count > 1)
            {
                double numericValue;
                // Parses with the invariant culture so the device's dot decimal separator is read correctly.
                if (double.TryParse(match.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out numericValue))
                {
                    return numericValue;
                }
            }
            // 如果未找到匹配或数值解析失败，返回NaN表示无效值
            return double.NaN;
        }
    }
}
