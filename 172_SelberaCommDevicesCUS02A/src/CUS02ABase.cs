/*
 * Drives a CUS02A instrument over TCP/IP, a serial port or a supplied comm client, using
 * newline-terminated SCPI-style text commands. Every constructor ends in one shared setup that
 * fixes the command terminator, the retry values and the comm buffer settings before any query
 * runs. Each query builds a command string and a parsing lambda, then hands both to the base
 * class's OnExecute, which returns a typed response whose Result the lambda fills. Replies are
 * split on commas, stripped of wrapping quotes and converted into Cus02ADeviceInfo or
 * AnalysisData. Most parse failures make the lambda return false.
 */
using Selbera.Comm.Devices;
using Selbera.Comm.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Ports;
using System.Text.RegularExpressions;
using System.IO;
using System.Drawing;
using Selbera.Domain.DataProcessing;

namespace Selbera.Comm.Devices.CUS02A
{
    /// <summary>
    /// Adds CUS02A identification, analysis-image retrieval and tap commands on top of
    /// SCPI_ECHO_BaseDevice.
    /// </summary>
    public class CUS02ABase : SCPI_ECHO_BaseDevice
    {

        public CUS02ABase(System.Net.IPAddress ipAddress, int port, bool isConnectionOriented) :
            base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 通过TCP/IP进行连接的构造函数
        /// </summary>
        /// <param name="ipAddress">连接IP地址</param>
        /// <param name="port">连接端口号</param>
        public CUS02ABase(System.Net.IPAddress ipAddress, int port) :
            base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 通过串口进行连接的构造函数
        /// </summary>
        /// <param name="settings">配置参数</param>
        public CUS02ABase(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 通过外部初始化完毕的通讯接口构造仪器对象
        /// </summary>
        /// <param name="commInstance">初始化好的通讯接口对象</param>
        public CUS02ABase(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Runs after the base constructor in all four constructors, so every instance gets the
        /// same name, terminator and comm settings however the link was created.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // The serial defaults used when no explicit settings are given include two stop bits
            // and no parity.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.Two, Parity.None));
            Name = "CUS02A";
            SN = string.Empty;
            Tag = new object();
            // Commands and replies are delimited by a single newline, and the same array is passed
            // into the policy below.
            CmdPostfixs = new[] { '\n' };
            Policy = new Commander.iPolicy(3000, 100, 3, CmdPostfixs);
            RetryCount = 3;
            RetryTimeSpan = 1000;
            CommInstance.Settings.Encoding = Encoding.UTF8;
            // This sets an 8 MiB read buffer. Analysis replies carry a whole Base64-encoded image
            // inside one line.
            CommInstance.Settings.ReadBufferSize = 8388608;
            CommInstance.Settings.ReadTimeout = 3000;
            CommInstance.Settings.WriteBufferSize = 65536;
            // The assignments above only change the Settings object. This call applies them to the
            // live comm instance, so it must come after them.
            CommInstance.SetCommSettings(CommInstance.Settings);
            IsSupportECHO = true;
        }

        /// <summary>
        /// The serial number is the first field of the identification reply. An empty string comes
        /// back when the query or its parsing fails.
        /// </summary>
        public override string GetSN()
        {
            var rst = GetIDN();
            if (rst.IsCorrect)
                return rst.Result.SerialNumber;
            else
                return string.Empty;
        }
        /// <summary>
        /// Cus02A is exist base on GetIDN command.
        /// </summary>
        /// <returns></returns>
        public override bool IsExist()
        {
            // Presence is confirmed only when the second IDN field, stored as Version, contains
            // the device Name after upper-casing. A Version of "cus02a v1" therefore matches Name
            // "CUS02A".
            var rst = this.GetIDN();
            if (rst.IsCorrect)
            {
                if (!string.IsNullOrEmpty(rst.Result.Version) && rst.Result.Version.ToUpper().Contains(Name)) return true;
                else return false;
            }
            else
                return false;
        }


        /// <summary>
        /// Sends *IDN? and expects at least four comma-separated fields in the order serial number,
        /// version, name, model. Any extra fields are ignored.
        /// </summary>
        public iResponse<Cus02ADeviceInfo> GetIDN()
        {
            string command = "*IDN?";
            AnalyseReturnValueHandler<Cus02ADeviceInfo> analyseHandler = (string[] returnValue, out Cus02ADeviceInfo result) =>
            {
                result = new Cus02ADeviceInfo();
                // A reply without any comma cannot hold the four fields, so it is rejected before
                // splitting.
                if (returnValue[0].IndexOfAny(new char[] { ',' }, 0) != -1)
                {
                    try
                    {
                        var datas = returnValue[0].Split(',');
                        if (datas.Length < 4) return false;
                        // TrimString removes wrapping quotes, so a field sent as 'ABC' is stored
                        // as ABC.
                        result.SerialNumber = TrimString(datas[0]);
                        result.Version = TrimString(datas[1]);
                        result.Name = TrimString(datas[2]);
                        result.Model = TrimString(datas[3]);
                        return true;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            };
            return OnExecute(analyseHandler, command);
        }

        /// <summary>
        /// Get analysis data return from device.
        /// </summary>
        /// <param name="imageType">0 for DUT:VIGAge? 1 for DUT:ANGAge?</param>
        /// <returns></returns>
        public iResponse<AnalysisData> GetAnalysisData(ImageDataType imageType)
        {
            // Any ImageDataType other than Preview sends the analysis query. This includes
            // ResultImage, which equals Analysis.
            string command = "DUT:ANGAge?";
            if (imageType == ImageDataType.Preview)
                command = "DUT:VIGAge?";
            else if (imageType == ImageDataType.Analysis)
                command = "DUT:ANGAge?";
            AnalyseReturnValueHandler<AnalysisData> analyseHandler = (string[] returnValue, out AnalysisData result) =>
            {
                result = new AnalysisData(imageType);
                try
                {
                    if (returnValue[0].IndexOfAny(new char[] { ',' }, 0) != -1)
                    {
                        var datas = returnValue[0].Split(',');
                        // The fields come in this order: timestamp, Base64 image or null, numeric
                        // value or null, category, then four integers for the recognition
                        // rectangle.
                        if (datas.Length < 8) return false;
                        result.Timestamp = LongToDateTime(datas[0]);
                        if (!IsStringNull(datas[1]))
                        {
                            // When the image field is empty or null, ImageData stays null.
                            result.ImageData = Base64ToBitmap(datas[1]);
                        }
                        if (IsStringNull(datas[2]))
                        {
                            // A missing value is reported as NaN, and the rest of the reply is
                            // still parsed.
                            result.Value = double.NaN;
                        }
                        else
                        {
                            result.Value = Selbera.Domain.DataProcessing.DataConverter.ICStringToDouble(datas[2]);
                        }
                        result.Category = TrimString(datas[3]);
                        // Rectangle takes x, y, width and height, so fields 4 to 7 must arrive in
                        // that order.
                        result.RecongizationZone = new Rectangle(
                            Selbera.Domain.DataProcessing.DataConverter.ICStringToInt32(datas[4]),
                            Selbera.Domain.DataProcessing.DataConverter.ICStringToInt32(datas[5]),
                            Selbera.Domain.DataProcessing.DataConverter.ICStringToInt32(datas[6]),
                            Selbera.Domain.DataProcessing.DataConverter.ICStringToInt32(datas[7]));
                        return true;
                    }
                    return false;
                }
                catch (Exception)
                {
                    // Catches conversion and decoding errors, including a FormatException from an
                    // invalid Base64 image, and reports the reply as unparsed.
                    return false;
                }
            };
            return OnExecute(analyseHandler, command);
        }

        public iResponse SetKnock(int count, int interval, int strength = 2)
        {
            // The wire order differs from the parameter order. SetKnock(5, 200) sends "HAMMER:TAP
            // 2,5,200", with strength first.
            return OnExecuteCheckError($"HAMMER:TAP {strength},{count},{interval}");
        }
        public static void InsertAtFirst(ref string[] array, string newItem)
        {
            if (array == null)
                throw new ArgumentNullException("array");
            // Grows the array by one and shifts each element right. ["a","b"] with "x" becomes
            // ["x","a","b"], and an empty array becomes ["x"].
            Array.Resize(ref array, array.Length + 1);
            for (int i = array.Length - 1; i > 0; i--)
            {
                //后移，将首位空出来
                array[i] = array[i - 1];
            }
            array[0] = newItem;
        }
        public void RemoveItemAtIndex(ref string[] array, int indexToRemove)
        {
            if (array == null)
                throw new ArgumentNullException("array");
            // An out-of-range index leaves the array untouched instead of throwing.
            if (indexToRemove < 0 || indexToRemove >= array.Length)
                return;
            List<string> result = new List<string>(array);
            result.RemoveAt(indexToRemove);
            // Through the ref parameter, the caller's variable is replaced with a new, shorter
            // array.
            array = result.ToArray();
        }
        private string TrimString(string result)
        {
            if (!string.IsNullOrEmpty(result))
            {
                // Single quotes are stripped first, then double quotes. A string is touched only
                // when it both starts and ends with the quote, and Trim then removes every leading
                // and trailing quote of that kind, so ''x'' becomes x.
                if (Regex.IsMatch(result, @"(^['].*[']$)"))
                {
                    result = result.Trim('\'');
                }
                if (Regex.IsMatch(result, @"(^[""].*[""]$)"))
                {
                    result = result.Trim('"');
                }
            }
            return result;
        }
        private DateTime LongToDateTime(string timestamp)
        {
            try
            {
                double result = 0;
                // An empty timestamp falls back to a fixed constant instead of failing.
                string timeresult = string.IsNullOrEmpty(timestamp) ? "1631846208828" : timestamp;
                if (DataConverter.ICStringToDouble(timeresult, out result))
                {
                    // The value is read as milliseconds since the Unix epoch in UTC and then
                    // converted to local time. For example, 1000 becomes one second past the
                    // epoch.
                    var dtutc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(result);
                    return dtutc.ToLocalTime();
                }
                // Unparseable text yields the current local time, so Timestamp is never left at
                // its default.
                return DateTime.Now; ;
            }
            catch (Exception)
            {
                //重置日期   
                return DateTime.Now;
            }
        }
        private bool IsStringNull(string value)
        {
            // The literal text null, in any letter case, is treated the same as an empty field.
            return string.IsNullOrEmpty(value) || value.Equals("null", StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Returns the decoded bytes as they are, without creating an image object. An invalid
        /// string raises FormatException, which is not caught here and reaches the caller.
        /// </summary>
        private byte[] Base64ToBitmap(string base64str)
        {
            try
            {
                using (MemoryStream stream = new System.IO.MemoryStream(Convert.FromBase64String(base64str)))
                {
                    return stream.ToArray();
                }
            }
            catch (ArgumentNullException e)
            {
                throw e;
            }
            catch (ArgumentException e)
            {
                throw e;
            }
        }

    }


    /// <summary>
    /// Holds the parsed result of one preview or analysis query. Timestamp is in local time, and
    /// Value is NaN when the device sent none.
    /// </summary>
    public class AnalysisData
    {
        public DateTime Timestamp { get; set; }
        public byte[] ImageData
        {
            get;
            set;
        }
        public ImageDataType ImageType { get; set; }
        public double Value { get; set; }
        public string Category { get; set; }
        public Rectangle RecongizationZone { get; set; }

        /// <summary>
        /// A parameterless construction leaves ImageType at Preview, the enum's zero value.
        /// </summary>
        public AnalysisData()
        {

        }
        public AnalysisData(ImageDataType imageType)
        {
            ImageType = imageType;
        }
    }
    /// <summary>
    /// Holds the fields read from the identification reply, each stripped of wrapping quotes.
    /// </summary>
    public class Cus02ADeviceInfo
    {
        public string SerialNumber { get; set; }
        public string Version { get; set; }
        public string Name { get; set; }
        public string Model { get; set; }
    }

    /// <summary>
    /// Selects which image query GetAnalysisData sends.
    /// </summary>
    public enum ImageDataType
    {
        Preview = 0,
        Analysis = 1,
        /// <summary>Same as <see cref="Analysis"/>.</summary>
        ResultImage = Analysis,
    }
}
