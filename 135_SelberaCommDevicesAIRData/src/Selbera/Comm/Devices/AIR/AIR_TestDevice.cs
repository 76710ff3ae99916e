/*
 * Wraps an AIR device's text command set. Most public methods build a command string and send it
 * through the base class's OnExecute or OnExecuteCheckError. For queries, an
 * AnalyseReturnValueHandler lambda reads the first reply string, usually splits it on commas, and
 * fills a typed result, returning false when the reply doesn't fit. Every constructor runs
 * ConstructDefaultInfo, which sets the name, the carriage-return terminator, the retry policy,
 * serial defaults and buffer sizes that later commands rely on. Private helpers at the end parse
 * timestamps, decode Base64 data, strip quotes and read plain strings or open/close states. Two
 * events re-raise asynchronous barcode and task notifications with this device as sender.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Selbera.Comm.Commander;
using Selbera.Comm.Common;
using Selbera.Comm.Core;
using Selbera.Comm.Devices.AIR.Data;
using Selbera.Comm.Devices.AIR.Data.P24;
using Selbera.Domain.DataProcessing;

namespace Selbera.Comm.Devices.AIR
{
    public class AIR_TestDevice : SCPI_ECHO_BaseDevice
    {
        #region Event

        /// <summary>
        /// Backing delegate for OnBarcodeReceived. It stays null until a handler is added, which is
        /// why NotificationBarCode invokes it with the null-conditional operator.
        /// </summary>
        private EventHandler<AsyncSCPIEventArgs> _OnBarcodeReceived;
        /// <summary>
        /// Backing delegate for OnTaskReceived, invoked only by NotificationTaskStateChanged.
        /// </summary>
        private EventHandler<AsyncSCPIEventArgs> _OnTaskReceived;

        /// <summary>
        /// The explicit add/remove accessors combine handlers into the private field, so the
        /// notification methods can raise the event by invoking that field directly. Removing a
        /// handler that was never added leaves the list unchanged.
        /// </summary>
        public event EventHandler<AsyncSCPIEventArgs> OnBarcodeReceived
        {
            add
            {
                _OnBarcodeReceived += value;
            }
            remove
            {
                _OnBarcodeReceived -= value;
            }
        }

        /// <summary>
        /// Same accessor pattern as OnBarcodeReceived, backed by _OnTaskReceived.
        /// </summary>
        public event EventHandler<AsyncSCPIEventArgs> OnTaskReceived
        {
            add
            {
                _OnTaskReceived += value;
            }
            remove
            {
                _OnTaskReceived -= value;
            }
        }

        #endregion Event

        #region 构造函数（初始化/构造）

        /// <summary>
        /// 有参构造函数
        /// </summary>
        /// <param name="ipAddress">IP地址</param>
        /// <param name="port">端口号</param>
        /// <param name="isConnectionOriented">是否连接导向</param>
        public AIR_TestDevice(IPAddress ipAddress, Int32 port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Each of the four constructors lets the base class set up the communication object
            // first, then calls ConstructDefaultInfo. That method edits CommInstance.Settings and
            // needs the instance to exist already.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 带有IP、端口参数的构造函数
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        public AIR_TestDevice(IPAddress ipAddress, Int32 port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 带有通讯设置参数的构造函数
        /// </summary>
        /// <param name="settings"></param>
        public AIR_TestDevice(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="commInstance"></param>
        public AIR_TestDevice(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        #endregion 构造函数（初始化/构造）

        #region 构造默认的设备参数

        /// <summary>
        /// Sets the identity, framing, retry and buffer values that every later command depends on.
        /// It runs once at the end of construction, before any command can be sent.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Registers serial defaults of 9600 baud, 8 data bits, two stop bits and no parity.
            // The three leading flags are passed to DefaultDeviceCommSettings as they stand.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.Two,
      Parity.None));

            #region 设备能力指令，具体参考常量和扩展方法定义

            this.Name = "AIR";
            this.SN = string.Empty;
            this.Tag = new object();
            // Commands are terminated by a carriage return. This array must be assigned before the
            // policy on the following lines, because the policy is built from it.
            this.CmdPostfixs = new Char[] { '\r' };

            #endregion 设备能力指令，具体参考常量和扩展方法定义

            // Default execution policy for every command that doesn't pass its own. GetAllWLANSSID
            // is the one method here that supplies a different policy.
            this.Policy = new iPolicy(3000, 100, 3, this.CmdPostfixs);
            // Retry count and retry interval are set after the policy and stored separately on the
            // device.
            this.RetryCount = 3;
            this.RetryTimeSpan = 1000;

            #region 参数设置

            // These values are written into the existing Settings object and then handed back
            // through SetCommSettings, so that call must stay last in this block. UTF-8 encodes
            // commands and decodes replies. The read buffer is 128 times the size of the write
            // buffer.
            CommInstance.Settings.Encoding = Encoding.UTF8;
            CommInstance.Settings.ReadBufferSize = 8388608;
            CommInstance.Settings.ReadTimeout = 1000;
            CommInstance.Settings.WriteBufferSize = 65536;
            CommInstance.SetCommSettings(CommInstance.Settings);

            #endregion 参数设置

            // Enabled only after all communication settings are in place.
            IsSupportECHO = true;
        }

        #endregion 构造默认的设备参数

        #region 是否存在

        /// <summary>
        /// 是否存在
        /// </summary>
        /// <returns>true：存在；false：不存在</returns>
        public override bool IsExist()
        {
            // Existence is probed by a full identity query. The device counts as present only if
            // the reply splits into at least four comma-separated fields and the second field, the
            // version, is non-empty after quote stripping.
            iResponse<AIRDeviceInfo> result = this.GetIDN();
            if (result.IsCorrect)
            {
                if (!string.IsNullOrEmpty(result.Result.Version))
                    return true;
                else
                    return false;
            }
            return false;
        }

        #endregion 是否存在

        #region 设备身份

        /// <summary>
        /// 返回设备身份.
        /// </summary>
        /// <returns></returns>
        public override iResponse<string> IDN()
        {
            // Returns the raw identity reply without parsing. GetIDN sends the same command but
            // splits the reply into named fields.
            string command = "*IDN?";

            return this.InnerGetString(command);
        }

        public override string GetName()
        {
            // GetName, GetSN and GetVersion each send their own *IDN? query, so reading all three
            // costs three round trips. GetIDN returns all the fields from one query. Each of these
            // methods returns an empty string when the query or parse fails.
            iResponse<AIRDeviceInfo> result = this.GetIDN();
            if (result.IsCorrect)
            {
                // Model is the fourth field of the identity reply.
                return result.Result.Model;
            }
            return string.Empty;
        }

        public override string GetSN()
        {
            iResponse<AIRDeviceInfo> result = this.GetIDN();
            if (result.IsCorrect)
            {
                // SerialNumber is the first field of the identity reply, not the result of the
                // DIAGnostic:IDN? query that GetSN_Only sends.
                return result.Result.SerialNumber;
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取设备版本
        /// </summary>
        /// <returns></returns>
        public string GetVersion()
        {
            iResponse<AIRDeviceInfo> result = this.GetIDN();
            if (result.IsCorrect)
            {
                // Version is the second field of the identity reply.
                return result.Result.Version;
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取设备身份信息
        /// </summary>
        /// <returns></returns>
        public iResponse<AIRDeviceInfo> GetIDN()
        {
            string command = "*IDN?";
            // The reply must contain a comma and split into at least four fields, mapped in order
            // to SerialNumber, Version, Name and Model; any further fields are ignored. Example:
            // "'S1','V2',N,M" yields SerialNumber S1 and Version V2 after TrimString removes the
            // apostrophes, plus Name N and Model M. A reply without a comma, or with fewer than
            // four fields, returns false with an empty AIRDeviceInfo.
            AnalyseReturnValueHandler<AIRDeviceInfo> handle = new AnalyseReturnValueHandler<AIRDeviceInfo>((string[] returnValue, out AIRDeviceInfo result) =>
            {
                result = new AIRDeviceInfo();
                if (returnValue[0].IndexOfAny(new char[] { ',' }) != -1)
                {
                    try
                    {
                        var values = returnValue[0].Split(new char[] { ',' });

                        if (values.Length < 4) return false;

                        result.SerialNumber = TrimString(values[0]);
                        result.Version = TrimString(values[1]);
                        result.Name = TrimString(values[2]);
                        result.Model = TrimString(values[3]);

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
            });
            return this.OnExecute<AIRDeviceInfo>(handle, command);
        }

        #endregion 设备身份

        #region 界面功能

        /// <summary>
        /// 获取扫描使能状态
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> GetScanEnabled()
        {
            string command = "SYSTEM:SETTINGS:SCAN:ENABLED?";
            // Only the first reply string is read. "true" in any letter case gives true; any other
            // text gives false but still counts as a successful parse. Only an exception, such as
            // an empty reply array, makes the parse fail.
            AnalyseReturnValueHandler<bool> handle = new AnalyseReturnValueHandler<bool>((string[] returnValue, out bool result) =>
            {
                result = false;
                try
                {
                    result = returnValue[0].Equals("true", StringComparison.OrdinalIgnoreCase);
                    return true;
                }
                catch
                {
                    return false;
                }
            });
            return this.OnExecute<bool>(handle, command);
        }

        #endregion 界面功能

        #region 预览抓图

        /// <summary>
        /// 获取预览图片
        /// </summary>
        /// <returns></returns>
        public iResponse<PreviewImage> GetPreviewPicture()
        {
            string command = "CAMERA:PREVIEW?";
            // Expects "timestamp,base64". Field 0 is a millisecond count converted by
            // LongToDateTime, and field 1 is decoded to bytes. Base64 text never contains a comma,
            // so the split cannot cut the image. This handler has no try/catch, so an exception
            // from Base64ToBitmap leaves the handler instead of returning false.
            AnalyseReturnValueHandler<PreviewImage> handle = new AnalyseReturnValueHandler<PreviewImage>((string[] returnValue, out PreviewImage result) =>
            {
                result = new PreviewImage();
                if (returnValue[0].IndexOfAny(new char[] { ',' }) != -1)
                {
                    var values = returnValue[0].Split(new char[] { ',' });
                    if (values.Length < 2) return false;

                    result.Timestamp = LongToDateTime(values[0]);
                    result.ImageData = Base64ToBitmap(values[1]);
                    return true;
                }
                else
                    return false;
            });
            return this.OnExecute<PreviewImage>(handle, command);
        }

        /// <summary>
        /// 获取预览图片和索引值
        /// </summary>
        /// <returns></returns>
        public iResponse<AnalysisValue> GetPreviewPictureAndValue()
        {
            string command = "DUT:PREVIEW:VALUE?";
            // Preview replies carry no timestamp: field 0 is the Base64 image and field 1 the
            // value, and at least two fields are required. An empty value field or the text "null"
            // gives NaN rather than a failed parse. Because NaN never equals itself, callers must
            // test it with double.IsNaN.
            AnalyseReturnValueHandler<AnalysisValue> handle = new AnalyseReturnValueHandler<AnalysisValue>((string[] returnValue, out AnalysisValue result) =>
            {
                result = new AnalysisValue(ImageDataType.Preview);
                try
                {
                    if (returnValue[0].IndexOfAny(new char[] { ',' }) != -1)
                    {
                        var values = returnValue[0].Split(new char[] { ',' });
                        if (values.Length > 1)
                        {
                            result.ImageData = Base64ToBitmap(values[0]);

                            if (IsStringNull(values[1]))
                            {
                                result.Value = Double.NaN;
                            }
                            else
                            {
                                result.Value = DataConverter.ICStringToDouble(values[1]);
                            }
                            return true;
                        }
                        else
                            return false;
                    }
                    else
                        return false;
                }
                catch (Exception)
                {
                    return false;
                }
            });
            return this.OnExecute<AnalysisValue>(handle, command);
        }

        /// <summary>
        /// 获取分析图片和分析值
        /// </summary>
        /// <returns></returns>
        public iResponse<AnalysisValue> GetAnalysisPictureAndValue()
        {
            string command = "DUT:ANALYSIS:VALUE?";
            // Analysis replies add a leading timestamp: timestamp, Base64 image, then value, so
            // three fields are the minimum. Any decode or number-conversion exception is caught
            // and turned into a failed parse.
            AnalyseReturnValueHandler<AnalysisValue> handle = new AnalyseReturnValueHandler<AnalysisValue>((string[] returnValue, out AnalysisValue result) =>
            {
                result = new AnalysisValue(ImageDataType.Analysis);
                try
                {
                    if (returnValue[0].IndexOfAny(new char[] { ',' }) != -1)
                    {
                        var values = returnValue[0].Split(new char[] { ',' });
                        if (values.Length < 3) return false;

                        result.Timestamp = LongToDateTime(values[0]);

                        result.ImageData = Base64ToBitmap(values[1]);

                        if (IsStringNull(values[2]))
                        {
                            result.Value = Double.NaN;
                        }
                        else
                        {
                            result.Value = DataConverter.ICStringToDouble(values[2]);
                        }
                        return true;
                    }
                    else
                        return false;
                }
                catch (Exception)
                {
                    return false;
                }
            });
            return this.OnExecute<AnalysisValue>(handle, command);
        }

        /// <summary>
        /// 获取当前帧所有分析数据
        /// </summary>
        /// <returns></returns>
        public iResponse<AllAnalysisData> GetAllAnalysisData()
        {
            string command = "DUT:ANALYSIS:ALL?";
            // Twelve fields are required: 0 timestamp, 1 Base64 image, 2 value (NaN when empty or
            // "null"), 3 category and 4 confidence, both kept as text, 5 to 8 the recognition
            // rectangle as x, y, width and height, 9 lower, 10 higher, 11 division. Example:
            // fields 5 to 8 reading 10,20,300,40 give a rectangle at (10,20) that is 300 wide and
            // 40 high.
            AnalyseReturnValueHandler<AllAnalysisData> handle = new AnalyseReturnValueHandler<AllAnalysisData>((string[] returnValue, out AllAnalysisData result) =>
            {
                result = new AllAnalysisData(ImageDataType.Analysis);

                try
                {
                    if (returnValue[0].IndexOfAny(new char[] { ',' }) != -1)
                    {
                        var values = returnValue[0].Split(new char[] { ',' });

                        if (values.Length < 12) return false;

                        result.Timestamp = LongToDateTime(values[0]);
                        result.ImageData = Base64ToBitmap(values[1]);

                        if (IsStringNull(values[2]))
                        {
                            result.Value = Double.NaN;
                        }
                        else
                        {
                            result.Value = DataConverter.ICStringToDouble(values[2]);
                        }

                        result.Category = values[3];
                        result.Confidence = values[4];

                        result.RecongizationZone = new Rectangle(DataConverter.ICStringToInt32(values[5]),
                            DataConverter.ICStringToInt32(values[6]),
                            DataConverter.ICStringToInt32(values[7]),
                            DataConverter.ICStringToInt32(values[8]));

                        result.Lower = DataConverter.ICStringToDouble(values[9]);
                        result.Higher = DataConverter.ICStringToDouble(values[10]);
                        result.Division = DataConverter.ICStringToDouble(values[11]);

                        return true;
                    }
                    else
                        return false;
                }
                catch (Exception)
                {
                    return false;
                }
            });
            return this.OnExecute<AllAnalysisData>(handle, command);
        }

        /// <summary>
        /// 获取预览帧分析数据
        /// </summary>
        /// <returns></returns>
        public iResponse<AllAnalysisData> GetAllPreviewData()
        {
            string command = "DUT:PREVIEW:ALL?";
            // Same layout as GetAllAnalysisData without the timestamp, so every index shifts down
            // by one: 0 image, 1 value, 2 category, 3 confidence, 4 to 7 rectangle, 8 lower, 9
            // higher, 10 division. Eleven fields are required. Only the value field goes through
            // IsStringNull; lower, higher and division go straight to DataConverter.
            AnalyseReturnValueHandler<AllAnalysisData> handle = new AnalyseReturnValueHandler<AllAnalysisData>((string[] returnValue, out AllAnalysisData result) =>
            {
                result = new AllAnalysisData(ImageDataType.Preview);

                try
                {
                    if (returnValue[0].IndexOfAny(new char[] { ',' }) != -1)
                    {
                        var values = returnValue[0].Split(new char[] { ',' });

                        if (values.Length < 11) return false;

                        result.ImageData = Base64ToBitmap(values[0]);

                        if (IsStringNull(values[1]))
                        {
                            result.Value = Double.NaN;
                        }
                        else
                        {
                            result.Value = DataConverter.ICStringToDouble(values[1]);
                        }

                        result.Category = values[2];
                        result.Confidence = values[3];

                        result.RecongizationZone = new Rectangle(DataConverter.ICStringToInt32(values[4]),
                            DataConverter.ICStringToInt32(values[5]),
                            DataConverter.ICStringToInt32(values[6]),
                            DataConverter.ICStringToInt32(values[7]));

                        result.Lower = DataConverter.ICStringToDouble(values[8]);
                        result.Higher = DataConverter.ICStringToDouble(values[9]);
                        result.Division = DataConverter.ICStringToDouble(values[10]);

                        return true;
                    }
                    else
                        return false;
                }
                catch (Exception)
                {
                    return false;
                }
            });
            return this.OnExecute<AllAnalysisData>(handle, command);
        }

        /// <summary>
        /// 获取气液分离器类型
        /// </summary>
        /// <returns></returns>
        [Obsolete("已分为标配气液分离器和回零器的两个型号")]
        public iResponse<VentValveType> GetVentValveType()
        {
            // The reply is an integer code: 0 maps to None, 1 to Gas, 2 to Liquid. Any other
            // integer leaves None and still reports success. Non-numeric text throws in
            // Convert.ToInt32, and the catch turns that into a failed parse.
            string command = "VENT:TYPE?";
            AnalyseReturnValueHandler<VentValveType> handle = new AnalyseReturnValueHandler<VentValveType>((string[] returnValue, out VentValveType result) =>
            {
                result = VentValveType.None;
                try
                {
                    int value = Convert.ToInt32(returnValue[0]);

                    switch (value)
                    {
                        case 0:
                            result = VentValveType.None;
                            break;

                        case 1:
                            result = VentValveType.Gas;
                            break;

                        case 2:
                            result = VentValveType.Liquid;
                            break;
                    }
                    return true;
                }
                catch
                {
                    return false;
                }
            });
            return this.OnExecute<VentValveType>(handle, command);
        }

        #endregion 预览抓图

        /// <summary>
        /// 设置TAG
        /// </summary>
        /// <param name="tag">tag.</param>
        /// <returns></returns>
        public iResponse SetTag(string tag)
        {
            // The tag is appended unquoted and sent exactly as given. SetTAG sends the same
            // command text, while SetTag_Test writes through DIAGnostic:TAG instead.
            string command = "SYSTEM:SETTINGS:TAG " + tag;
            return this.OnExecuteCheckError(command);
        }

        public iResponse SetMeterInfo(MeterInfo meterInfo)
        {
            // Command prefix. The serialized parameter is appended inside the try block that
            // follows.
            string command = "DUT:SETTings ";
            try
            {
                byte[] data = null;
                using (MemoryStream ms = new MemoryStream())
                {
                    // MeterInfo is serialized with protobuf-net, Base64-encoded, then wrapped in
                    // apostrophes. The Base64 alphabet has no apostrophe, so the quoted parameter
                    // cannot end early. Example: serialized bytes 0x01 0x02 would go out as
                    // DUT:SETTings 'AQI='.
                    ProtoBuf.Serializer.Serialize<MeterInfo>(ms, meterInfo);
                    data = ms.ToArray();
                }
                command += AddApostropheToParameter(Convert.ToBase64String(data));
            }
            catch
            {
            }
            return this.OnExecuteCheckError(command);
        }

        #region 测试状态

        /// <summary>
        /// 设置测试状态.
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public iResponse SetTestStatus(TestStatus status)
        {
            // The enum is appended as its underlying integer. A member with value 2, for example,
            // gives "DUT:STATe 2".
            StringBuilder command = new StringBuilder();
            command.Append("DUT:STATe ");
            command.Append((Int32)status);
            return this.OnExecuteCheckError(command.ToString());
        }

        #endregion 测试状态

        #region 回零器

        /// <summary>
        /// 打开回零器.
        /// </summary>
        /// <returns>返回执行结果.</returns>
        public iResponse OpenVentValve()
        {
            // 1 opens and 0 closes the valve. GetVentValveState reads the same state back using
            // the same 0/1 mapping.
            return this.OnExecuteCheckError("VENT:STATE 1");
        }

        /// <summary>
        /// 关闭回零器.
        /// </summary>
        /// <returns>返回执行结果.</returns>
        public iResponse CloseVentValve()
        {
            return this.OnExecuteCheckError("VENT:STATE 0");
        }

        #endregion 回零器

        #region 异步推送数据

        /// <summary>
        /// Re-raises a notification with this device as sender while passing the original event
        /// args through. The null-conditional call makes it a no-op when no handler is subscribed.
        /// </summary>
        private void NotificationBarCode(Object sender, AsyncSCPIEventArgs e)
        {
            this._OnBarcodeReceived?.Invoke(this, e);
        }

        /// <summary>
        /// Same forwarding for task-state notifications, delivered to OnTaskReceived subscribers.
        /// </summary>
        private void NotificationTaskStateChanged(Object sender, AsyncSCPIEventArgs e)
        {
            this._OnTaskReceived?.Invoke(this, e);
        }

        #endregion 异步推送数据

        #region 测试

        /// <summary>
        /// 修改设备TAG
        /// </summary>
        /// <param name="TAG"></param>
        public iResponse SetTAG(string TAG)
        {
            // Writes through SYSTEM:SETTINGS:TAG, the same command SetTag builds.
            string command = "SYSTEM:SETTINGS:TAG " + TAG;
            return this.OnExecuteCheckError(command);
        }

        /// <summary>
        /// 获取序列号
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetSN_Only()
        {
            // Reads the serial number through the diagnostic command. The reply is returned as raw
            // text, with no quote stripping.
            string command = "DIAGnostic:IDN?";
            return this.InnerGetString(command.Trim('\''));
        }

        /// <summary>
        /// 修改SN
        /// </summary>
        /// <param name="SN"></param>
        public iResponse SetSN(string SN)
        {
            // The new serial number is appended unquoted, so spaces or commas in it are sent as
            // they are.
            return this.OnExecuteCheckError("DIAGnostic:IDN " + SN);
        }

        /// <summary>
        /// 获取型号
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetMODel()
        {
            // The diagnostic model query returns raw text, unlike GetName, which takes the model
            // from the fourth identity field.
            string command = "DIAGnostic:MODel?";
            return this.InnerGetString(command);
        }

        /// <summary>
        /// 修改型号
        /// </summary>
        /// <param name="MODel"></param>
        public iResponse SetMODel(string MODel)
        {
            // The model string is appended unquoted.
            return this.OnExecuteCheckError("DIAGnostic:MODel " + MODel);
        }

        /// <summary>
        /// 获取生产日期
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetMakeDate()
        {
            string command = "DIAGnostic:MFRDate?";
            return this.InnerGetString(command);
        }

        /// <summary>
        /// 修改生产日期
        /// </summary>
        /// <param name="dt"></param>
        public iResponse SetMakeDate(DateTime dt)
        {
            // The date is written as four-digit year, two-digit month and two-digit day joined by
            // hyphens, always zero-padded; for example, month 3 and day 7 end the text with
            // -03-07.
            return this.OnExecuteCheckError("DIAGnostic:MFRDate " + dt.ToString("yyyy-MM-dd"));
        }

        /// <summary>
        /// 获取tag
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetTag()
        {
            string command = "DIAGnostic:TAG?";
            return this.InnerGetString(command);
        }

        /// <summary>
        /// 修改tag
        /// </summary>
        /// <param name="tag"></param>
        public iResponse SetTag_Test(string tag)
        {
            // Writes the tag through the diagnostic command that GetTag reads. SetTag and SetTAG
            // use SYSTEM:SETTINGS:TAG instead.
            return this.OnExecuteCheckError("DIAGnostic:TAG " + tag);
        }

        #region 相机

        /// <summary>
        /// 获取相机状态
        /// </summary>
        /// <returns></returns>
        public iResponse<CarmerState> GetCameraState()
        {
            string command = "CAMEra:STATe?";
            // Codes 0 to 3 map to Closed, Opening, Opened and Closing. Any other non-empty reply
            // gives Unknown but still reports success, so callers should check the value as well
            // as IsCorrect. Only an empty reply fails.
            AnalyseReturnValueHandler<CarmerState> handle = new AnalyseReturnValueHandler<CarmerState>((string[] returnValue, out CarmerState result) =>
            {
                if (returnValue[0].Length > 0)
                {
                    if (returnValue[0] == "0")
                    {
                        result = CarmerState.Closed;
                    }
                    else if (returnValue[0] == "1")
                    {
                        result = CarmerState.Opening;
                    }
                    else if (returnValue[0] == "2")
                    {
                        result = CarmerState.Opened;
                    }
                    else if (returnValue[0] == "3")
                    {
                        result = CarmerState.Closing;
                    }
                    else
                    {
                        result = CarmerState.Unknown;
                    }
                    return true;
                }

                result = CarmerState.Unknown;
                return false;
            });

            return this.OnExecute<CarmerState>(handle, command);
        }

        public iResponse SetCarmerOpen()
        {
            // Writes 1 to the same CAMEra:STATe node that GetCameraState reads, and SetCarmerClose
            // writes 0.
            return OnExecuteCheckError("CAMEra:STATe 1");
        }

        public iResponse SetCarmerClose()
        {
            return OnExecuteCheckError("CAMEra:STATe 0");
        }

        #endregion 相机

        #region 风扇

        /// <summary>
        /// 打开风扇
        /// </summary>
        /// <returns></returns>
        public iResponse OpenFan()
        {
            // 1 switches the fan on and 0 off, the same numeric convention used for the vent valve
            // and the camera.
            return this.OnExecuteCheckError("FAN:STATe 1");
        }

        /// <summary>
        /// 关闭风扇
        /// </summary>
        /// <returns></returns>
        public iResponse CloseFan()
        {
            return this.OnExecuteCheckError("FAN:STATe 0");
        }

        #endregion 风扇

        #region 电机

        /// <summary>
        /// 电机状态
        /// </summary>
        /// <returns></returns>
        public iResponse<MotorState> GetMotorState()
        {
            // Uses the VSMD:MOVE keyword of SetMove as a query. "0" gives Stopped and "1" Running.
            // Other non-empty text gives Unknown with success; an empty reply gives Unknown with
            // failure.
            string command = "VSMD:MOVE?";
            AnalyseReturnValueHandler<MotorState> handle = new AnalyseReturnValueHandler<MotorState>((string[] returnValue, out MotorState result) =>
            {
                if (returnValue[0].Length > 0)
                {
                    if (returnValue[0] == "0")
                    {
                        result = MotorState.Stopped;
                    }
                    else if (returnValue[0] == "1")
                    {
                        result = MotorState.Running;
                    }
                    else
                    {
                        result = MotorState.Unknown;
                    }
                    return true;
                }

                result = MotorState.Unknown;
                return false;
            });

            return this.OnExecute<MotorState>(handle, command);
        }

        #endregion 电机

        #region 设备诊断

        /// <summary>
        /// 获取应用列表
        /// </summary>
        /// <param name="Scope"></param>
        /// <returns></returns>
        public iResponse<List<string>> GetAPPList(APPScope Scope = APPScope.User)
        {
            // The reply is split on commas without trimming or quote stripping, so entries keep
            // any spaces or quotes. An empty reply gives an empty list and failure.
            AnalyseReturnValueHandler<List<string>> handle = new AnalyseReturnValueHandler<List<string>>((string[] returnValue, out List<string> result) =>
            {
                if (returnValue[0].Length > 0)
                {
                    result = returnValue[0].Split(',').ToList();
                    return true;
                }
                result = new List<string>();
                return false;
            });

            // The scope is sent as its integer value after the query keyword; User is used when no
            // argument is given.
            return this.OnExecute<List<string>>(handle, string.Format("DIAGnostic:APPS? {0}", (int)Scope));
        }

        #region 自定义

        /// <summary>
        /// 获取自定义串
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetUData()
        {
            // Returns the stored custom string as raw text; an empty reply fails with "".
            string command = "DIAGnostic:USB:VALue?";
            return this.InnerGetString(command);
        }

        /// <summary>
        /// 修改自定义串
        /// </summary>
        /// <param name="value"></param>
        public iResponse SetUData(string value)
        {
            // The value is appended unquoted after a single space.
            return this.OnExecuteCheckError("DIAGnostic:USB:VALue " + value);
        }

        /// <summary>
        /// 获取指定角度数字精密光读值
        /// </summary>
        /// <returns></returns>
        public iResponse<double> GetValue()
        {
            string command = "DUT:VALue?";
            // An empty reply returns false with -9999 as the result. A non-numeric reply throws
            // from double.Parse, since this handler has no try/catch.
            AnalyseReturnValueHandler<double> handle = new AnalyseReturnValueHandler<double>((string[] returnValue, out double result) =>
            {
                if (returnValue[0].Length > 0)
                {
                    result = double.Parse(returnValue[0]);
                    return true;
                }
                result = -9999;
                return false;
            });

            return this.OnExecute<double>(handle, command);
        }

        /// <summary>
        /// 设备敲击
        /// </summary>
        /// <param name="count">敲击次数</param>
        /// <param name="interval">敲击间隔</param>
        /// <param name="strength">敲击强度</param>
        public iResponse SetKnock(Int32 count, Int32 interval, Int32 strength = 2)
        {
            // The command orders the arguments as strength, count, interval, unlike the method
            // signature. Example: SetKnock(5, 200) sends "HAMMER:TAP 2,5,200" with the default
            // strength of 2.
            return this.OnExecuteCheckError(string.Format("HAMMER:TAP {0},{1},{2}", strength, count, interval));
        }

        /// <summary>
        /// 设置运动参数
        /// </summary>
        /// <param name="type">
        /// type=0，参数为角度值，示例VSMD:MOVE 0，3000
        /// type=1，参数为加速时间MS值，示例VSMD:MOVE 1，100
        /// type=2，参数为减速时间MS值，示例VSMD:MOVE 2，100
        /// type=3，参数为速度值，示例VSMD:MOVE 3，3000
        /// </param>
        /// <param name="value"></param>
        public iResponse SetMove(Int32 type, Double value)
        {
            // The value is formatted with the invariant culture, so the decimal separator is always
            // a point and cannot be confused with the parameter separator.
            return this.OnExecuteCheckError(string.Format(System.Globalization.CultureInfo.InvariantCulture, "VSMD:MOVE {0},{1}", type, value));
        }

        /// <summary>
        /// 设置电机控制指令
        /// </summary>
        public iResponse SetReset()
        {
            // ResetMotorParams sends this command followed by VSMD:CONFig:SAVE.
            return this.OnExecuteCheckError("VSMD:CONFig:RESEt");
        }

        /// <summary>
        /// 保存电机调试参数
        /// </summary>
        public iResponse SaveParameter()
        {
            // Sent alone, it saves whatever motor parameters are current at that moment.
            return this.OnExecuteCheckError("VSMD:CONFig:SAVE");
        }

        /// <summary>
        /// 获取状态位
        /// </summary>
        /// <returns>
        /// 返回3个参数：
        /// 当前电机运动速度(浮点值)，当前电机绝对位置(浮点值)，当前电机运动状态（取值请参见VSMD指令集文档）
        /// </returns>
        public iResponse<MoveStatus> GetMove()
        {
            string command = "VSMD:STATus?";
            // Reply layout is "speed,position,state": speed and position parse as doubles, state
            // as an integer. Example: "1500,90,1" gives Speed 1500, Position 90 and State 1. An
            // empty reply sets the result to null and fails. Fewer than three fields or
            // non-numeric text throw out of the handler, which has no try/catch.
            AnalyseReturnValueHandler<MoveStatus> handle = new AnalyseReturnValueHandler<MoveStatus>((string[] returnValue, out MoveStatus result) =>
            {
                result = new MoveStatus();
                if (returnValue[0].Length > 0)
                {
                    var values = returnValue[0].Split(',');
                    result.Speed = double.Parse(values[0]);
                    result.Position = double.Parse(values[1]);
                    result.State = int.Parse(values[2]);
                    return true;
                }

                result = null;
                return false;
            });

            return this.OnExecute<MoveStatus>(handle, command);
        }

        /// <summary>
        /// 获取气液分离阀门状态
        /// </summary>
        /// <returns></returns>
        public iResponse<VentValveState> GetVentValveState()
        {
            string command = "VENT:STATE?";
            // "0" maps to Close and "1" to Open. Other non-empty text gives Unknown with success;
            // an empty reply gives Unknown and failure.
            AnalyseReturnValueHandler<VentValveState> handle = new AnalyseReturnValueHandler<VentValveState>((string[] returnValue, out VentValveState result) =>
            {
                if (returnValue[0].Length > 0)
                {
                    if (returnValue[0] == "0")
                    {
                        result = VentValveState.Close;
                    }
                    else if (returnValue[0] == "1")
                    {
                        result = VentValveState.Open;
                    }
                    else
                    {
                        result = VentValveState.Unknown;
                    }

                    return true;
                }
                result = VentValveState.Unknown;
                return false;
            });

            return this.OnExecute<VentValveState>(handle, command);
        }

        #endregion 自定义

        #region logo

        /// <summary>
        /// 查询开机logo
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetOpenLogo()
        {
            string command = "DIAGnostic:LOGO?";
            // Calls the base OnExecute with no parser, so the empty-reply check that
            // InnerGetString applies is not used here.
            return base.OnExecute(command);
        }

        /// <summary>
        /// 修改开机logo
        /// </summary>
        public iResponse SetOpenLogo(string company)
        {
            // The logo text is appended unquoted after the keyword.
            string command = "DIAGnostic:LOGO " + company;
            return this.OnExecuteCheckError(command);
        }

        #endregion logo

        #endregion 设备诊断

        #region 设置

        /// <summary>
        /// 设置控制台显示数据
        /// </summary>
        /// <param name="state">参见<see cref="OpenCloseState"/></param>
        /// <returns></returns>
        public iResponse SetControlVisibility(OpenCloseState state)
        {
            // The state enum is sent as its integer value.
            string command = "SYSTem:QS:VISibility " + ((Int32)state);
            return this.OnExecuteCheckError(command);
        }

        public iResponse<OpenCloseState> GetControlState()
        {
            string command = "SYSTem:QS:VISibility?";
            // The reply is read by InnerGetOpenCloseState, which accepts both numeric and word
            // forms.
            return InnerGetOpenCloseState(command);
        }

        #region 系统

        /// <summary>
        /// 获取系统版本，固件版本
        /// </summary>
        /// <returns></returns>
        public iResponse<string[]> GetSystemVersion()
        {
            string command = "SYSTem:VERSion?";
            // Needs at least two comma-separated fields. The first two are quote-stripped and
            // returned as a two-element array, and any further fields are ignored. On failure the
            // result stays null.
            AnalyseReturnValueHandler<string[]> handle = new AnalyseReturnValueHandler<string[]>((string[] returnValue, out string[] result) =>
            {
                result = null;

                try
                {
                    if (returnValue[0].IndexOfAny(new char[] { ',' }) != -1)
                    {
                        var values = returnValue[0].Split(new char[] { ',' });

                        if (values.Length < 2) return false;

                        result = new string[] { TrimString(values[0]), TrimString(values[1]) };
                        return true;
                    }
                    else
                        return false;
                }
                catch (Exception)
                {
                    return false;
                }
            });

            return this.OnExecute<string[]>(handle, command);
        }

        /// <summary>
        /// 关机.
        /// </summary>
        /// <returns></returns>
        public iResponse Shutdown()
        {
            // Only the command's error check is returned. No reply data is parsed.
            return this.OnExecuteCheckError("SYSTem:SHUTdown");
        }

        /// <summary>
        /// 重启.
        /// </summary>
        /// <returns></returns>
        public iResponse Restart()
        {
            // Same as Shutdown: a single command whose error check is the whole result.
            return this.OnExecuteCheckError("SYSTem:RESTart");
        }

        #endregion 系统

        #region 时间

        /// <summary>
        /// 获取自动校准时间状态（可能会失效）
        /// </summary>
        public iResponse<bool> GetAutoTimeState()
        {
            string command = "SYSTem:TIMe:AUTo?";
            // "1" gives true. Any other non-empty reply gives false with success. A null array, an
            // empty array or an empty first string fails.
            AnalyseReturnValueHandler<bool> handle = new AnalyseReturnValueHandler<bool>((string[] returnValue, out bool result) =>
            {
                result = false;
                try
                {
                    if (returnValue != null && returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
                    {
                        result = returnValue[0] == "1";
                        return true;
                    }
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            });

            return this.OnExecute<bool>(handle, command);
        }

        /// <summary>
        /// 设置自动校准时间状态（可能会失效）
        /// </summary>
        /// <param name="isEnabled">
        ///  当为true时开启自动同步
        ///  当为false时关闭自动同步
        /// </param>
        /// <returns></returns>
        public iResponse SetAutoTimeState(bool isEnabled)
        {
            // isEnabled is sent as 1 or 0, matching the "1" test in GetAutoTimeState.
            string command = string.Format("SYSTem:TIMe:AUTO {0}", isEnabled ? 1 : 0);

            return OnExecuteCheckError(command);
        }

        #endregion 时间

        #region 音量

        /// <summary>
        /// 设置音量
        /// </summary>
        /// <param name="volume">音量值</param>
        /// <returns></returns>
        public iResponse SetVolumeState(int volume)
        {
            // The volume is sent as given, with no range check. GetMinVolume and GetMaxVolume
            // report the bounds the device gives.
            string command = string.Format("SYSTem:VOLume {0}", volume);

            return OnExecuteCheckError(command);
        }

        /// <summary>
        /// 获取当前音量值
        /// </summary>
        /// <returns></returns>
        public iResponse<int> GetCurrentVolume()
        {
            string command = "SYSTem:VOLume?";
            // -1 is kept only when the reply array is null or empty. If text is present but is not
            // an integer, int.TryParse overwrites the result with 0 before the parse fails, so a
            // failed result can read 0 rather than -1.
            AnalyseReturnValueHandler<int> handle = new AnalyseReturnValueHandler<int>((string[] returnValue, out int result) =>
            {
                result = -1;
                try
                {
                    if (returnValue != null && returnValue.Length > 0 && int.TryParse(returnValue[0], out result))
                        return true;
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            });

            return this.OnExecute<int>(handle, command);
        }

        /// <summary>
        /// 获取最小音量值
        /// </summary>
        /// <returns>最小音量值</returns>
        public iResponse<int> GetMinVolume()
        {
            string command = "SYSTem:VOLume:MIN?";
            // Same parsing rules as GetCurrentVolume: -1 for a missing reply, 0 after a failed
            // TryParse.
            AnalyseReturnValueHandler<int> handle = new AnalyseReturnValueHandler<int>((string[] returnValue, out int result) =>
            {
                result = -1;
                try
                {
                    if (returnValue != null && returnValue.Length > 0 && int.TryParse(returnValue[0], out result))
                        return true;
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            });

            return this.OnExecute<int>(handle, command);
        }

        /// <summary>
        /// 获取最大音量值
        /// </summary>
        /// <returns>最大音量值</returns>
        public iResponse<int> GetMaxVolume()
        {
            string command = "SYSTem:VOLume:MAX?";
            // Same parsing rules as GetCurrentVolume and GetMinVolume.
            AnalyseReturnValueHandler<int> handle = new AnalyseReturnValueHandler<int>((string[] returnValue, out int result) =>
            {
                result = -1;
                try
                {
                    if (returnValue != null && returnValue.Length > 0 && int.TryParse(returnValue[0], out result))
                        return true;
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            });

            return this.OnExecute<int>(handle, command);
        }

        #endregion 音量

        #region 时间日期

        /// <summary>
        /// 获取日期
        /// </summary>
        /// <returns>日期</returns>
        public iResponse<DateTime> GetSystemDate()
        {
            string command = "SYSTem:DATe?";
            // Reply layout is "year,month,day". Non-numeric fields fail. Numbers outside calendar
            // ranges, such as month 13, throw in the DateTime constructor, and the catch turns
            // that into failure with DateTime.MinValue.
            AnalyseReturnValueHandler<DateTime> handle = new AnalyseReturnValueHandler<DateTime>((string[] returnValue, out DateTime result) =>
            {
                result = DateTime.MinValue;
                try
                {
                    if (returnValue[0].IndexOfAny(new char[] { ',' }) != -1)
                    {
                        var values = returnValue[0].Split(new char[] { ',' });
                        if (values.Length < 3) return false;

                        int year, month, day;
                        if (int.TryParse(values[0], out year) &&
                            int.TryParse(values[1], out month) &&
                            int.TryParse(values[2], out day))
                        {
                            result = new DateTime(year, month, day);
                            return true;
                        }
                    }
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            });

            return this.OnExecute<DateTime>(handle, command);
        }

        /// <summary>
        /// 修改日期
        /// </summary>
        /// <param name="date">日期</param>
        /// <returns></returns>
        public iResponse SetSystemDate(DateTime date)
        {
            // Fields are sent without zero padding: month 3 and day 7 go out as 3 and 7, in the
            // same comma layout that GetSystemDate parses.
            string command = string.Format("SYSTem:DATe {0},{1},{2}",
                date.Year, date.Month, date.Day);

            return OnExecuteCheckError(command);
        }

        /// <summary>
        /// 获取时间
        /// </summary>
        /// <returns>时间</returns>
        public iResponse<TimeSpan> GetSystemTime()
        {
            string command = "SYSTem:TIMe?";
            // Reply layout is "hour,minute,second". The TimeSpan constructor accepts values beyond
            // a clock face, so "25,0,0" gives one day and one hour instead of failing.
            AnalyseReturnValueHandler<TimeSpan> handle = new AnalyseReturnValueHandler<TimeSpan>((string[] returnValue, out TimeSpan result) =>
            {
                result = TimeSpan.Zero;
                try
                {
                    if (returnValue[0].IndexOfAny(new char[] { ',' }) != -1)
                    {
                        var values = returnValue[0].Split(new char[] { ',' });
                        if (values.Length < 3) return false;

                        int hour, minute, second;
                        if (int.TryParse(values[0], out hour) &&
                            int.TryParse(values[1], out minute) &&
                            int.TryParse(values[2], out second))
                        {
                            result = new TimeSpan(hour, minute, second);
                            return true;
                        }
                    }
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            });

            return this.OnExecute<TimeSpan>(handle, command);
        }

        /// <summary>
        /// 修改时间
        /// </summary>
        /// <param name="time">时间</param>
        /// <returns></returns>
        public iResponse SetSystemTime(TimeSpan time)
        {
            // Only the Hours, Minutes and Seconds components are sent. A TimeSpan of 1 day and 2
            // hours goes out as 2,0,0, and fractions of a second are dropped.
            string command = string.Format("SYSTem:TIMe {0},{1},{2}",
                time.Hours, time.Minutes, time.Seconds);

            return OnExecuteCheckError(command);
        }

        #endregion 时间日期

        #region 亮度

        /// <summary>
        /// 获取当前亮度
        /// </summary>
        /// <returns>亮度</returns>
        public iResponse<Int32> GetBrightness()
        {
            string command = "SYSTem:BRIGhtness?";
            // Same rule as the volume queries: -1 only for a null or empty reply array, 0 after a
            // failed TryParse.
            AnalyseReturnValueHandler<Int32> handle = new AnalyseReturnValueHandler<Int32>((string[] returnValue, out Int32 result) =>
            {
                result = -1;
                try
                {
                    if (returnValue != null && returnValue.Length > 0 && Int32.TryParse(returnValue[0], out result))
                        return true;
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            });

            return this.OnExecute<Int32>(handle, command);
        }

        public iResponse<LinkPlatform> GetLinkPlatform()
        {
            string command = "DIAGnostics:LINK:PLATform?";
            // Any reply other than exactly "1" maps to the enum value 0, and this parser always
            // reports success. An empty reply array would throw on the index.
            AnalyseReturnValueHandler<LinkPlatform> handle = new AnalyseReturnValueHandler<LinkPlatform>((string[] returnValue, out LinkPlatform result) =>
            {
                result = (LinkPlatform)(returnValue[0].Equals("1") ? 1 : 0);
                return true;
            });
            return this.OnExecute<LinkPlatform>(handle, command);
        }

        public iResponse SetLinkPlatform(LinkPlatform platform)
        {
            // Uses ExetuteNonQuery and wraps its single iResult in a new iResponse, instead of
            // calling OnExecuteCheckError like the other setters.
            var cmdResult = ExetuteNonQuery(string.Format("DIAGnostics:LINK:PLATform {0}", (int)platform));
            return new iResponse(new List<iResult> { cmdResult });
        }

        /// <summary>
        /// 设置亮度
        /// </summary>
        /// <param name="value">亮度值。0-100</param>
        /// <returns>true: 设置成功</returns>
        public iResponse SetBrightness(Int32 value)
        {
            // Clamped to 0 to 100 before sending: 150 becomes 100 and -5 becomes 0.
            if (value < 0)
                value = 0;
            if (value > 100)
                value = 100;

            string command = string.Format("SYSTem:BRIGhtness {0}", value);
            return OnExecuteCheckError(command);
        }

        #endregion 亮度

        #region 网络连接

        /// <summary>
        /// 获取WLAN状态
        /// </summary>
        /// <returns>true: 表示开启; false: 表示关闭</returns>
        public iResponse<bool> GetWLANState()
        {
            string command = "SYSTem:WLAN:STATe?";
            // "1" gives true. Other non-empty text gives false with success; a missing or empty
            // reply fails.
            AnalyseReturnValueHandler<bool> handle = new AnalyseReturnValueHandler<bool>((string[] returnValue, out bool result) =>
            {
                result = false;
                try
                {
                    if (returnValue != null && returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
                    {
                        result = returnValue[0] == "1";
                        return true;
                    }
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            });

            return this.OnExecute<bool>(handle, command);
        }

        /// <summary>
        /// 设置WLAN状态
        /// </summary>
        /// <param name="isEnabled">
        ///  为true时开启WLAN
        ///  为false时关闭WLAN
        /// </param>
        /// <returns></returns>
        public iResponse SetWLANState(Boolean isEnabled)
        {
            // isEnabled is sent as 1 or 0, the same form GetWLANState tests for.
            string command = string.Format("SYSTem:WLAN:STATe {0}", isEnabled ? 1 : 0);

            return OnExecuteCheckError(command);
        }

        /// <summary>
        /// 连接WLAN
        /// </summary>
        /// <param name="name">WLAN名称</param>
        /// <param name="password">密码</param>
        /// <returns>true: 表示命令执行成功;false: 表示命令执行失败</returns>
        public iResponse ConnectWLAN(string name, string password = null)
        {
            // With a null or empty password only the name is sent. Otherwise name and password are
            // joined by a comma: ConnectWLAN("net", "pw") sends "SYSTem:WLAN:CONNect net,pw".
            // Neither value is quoted.
            if (string.IsNullOrEmpty(password))
                return OnExecuteCheckError("SYSTem:WLAN:CONNect " + name);
            return OnExecuteCheckError("SYSTem:WLAN:CONNect " + name + "," + password);
        }

        /// <summary>
        /// 断开WLAN连接
        /// </summary>
        /// <returns>true: 表示命令执行成功;false: 表示命令执行失败</returns>
        public iResponse DisconnectWLAN()
        {
            // A single command with no parameters, checked only for an error.
            return OnExecuteCheckError("SYSTem:WLAN:DISConnect");
        }

        /// <summary>
        /// 获取已联网状态WLAN名称(联上的WLAN名称)
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetWLANSSID()
        {
            string command = "SYSTem:WLAN:SSID?";
            // Returns the connected network name as raw text; an empty reply fails with "".
            return InnerGetString(command);
        }

        public iResponse StartWLANScan()
        {
            // Starts a scan. GetAllWLANSSID queries the names found.
            return OnExecuteCheckError("SYSTem:WLAN:SCAN");
        }

        /// <summary>
        /// 查询已扫描到的WLAN名称列表
        /// </summary>
        /// <returns></returns>
        public iResponse<List<string>> GetAllWLANSSID()
        {
            string command = "SYSTem:WLAN:SSID? ALL";
            // Each comma-separated entry is quote-stripped, and entries that end up empty are
            // dropped, so "'a','',b" gives [a, b]. An empty reply fails with an empty list.
            AnalyseReturnValueHandler<List<string>> handle = new AnalyseReturnValueHandler<List<string>>((string[] returnValue, out List<string> result) =>
            {
                result = new List<string>();
                try
                {
                    if (returnValue != null && returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
                    {
                        var values = returnValue[0].Split(new char[] { ',' });
                        foreach (var ssid in values)
                        {
                            string value = TrimString(ssid);
                            if (!string.IsNullOrEmpty(value))
                                result.Add(value);
                        }
                        return true;
                    }
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            });

            // This query alone passes its own iPolicy. Its first two arguments are larger, and its
            // third smaller, than those of the default policy built in ConstructDefaultInfo, and
            // it reuses the same terminator.
            return this.OnExecute<List<string>>(handle, new iPolicy(10000, 200, 1, CmdPostfixs), command);
        }

        public iResponse<string> GetWLANAddress()
        {
            string command = "SYSTem:WLAN:ADDRess?";
            // Returns the address reply as raw text, without quote stripping.
            return InnerGetString(command);
        }

        #endregion 网络连接

        #region 蓝牙连接

        /// <summary>
        /// 设置蓝牙状态
        /// </summary>
        /// <param name="isEnabled">
        /// true: 开启蓝牙
        /// false: 关闭蓝牙
        /// </param>
        /// <returns></returns>
        public iResponse SetBluetoothState(Boolean isEnabled)
        {
            // isEnabled is sent as 1 or 0, the same form GetBluetoothState tests for.
            string command = string.Format("SYSTem:BLUEtooth:STATe {0}", isEnabled ? 1 : 0);

            return OnExecuteCheckError(command);
        }

        /// <summary>
        /// 获取蓝牙状态
        /// </summary>
        /// <returns>true: 开启; false: 关闭</returns>
        public iResponse<bool> GetBluetoothState()
        {
            string command = "SYSTem:BLUEtooth:STATe?";
            // Same rule as GetWLANState: "1" is true, other non-empty text is false, and an empty
            // reply fails.
            AnalyseReturnValueHandler<bool> handle = new AnalyseReturnValueHandler<bool>((string[] returnValue, out bool result) =>
            {
                result = false;
                try
                {
                    if (returnValue != null && returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
                    {
                        result = returnValue[0] == "1";
                        return true;
                    }
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            });

            return this.OnExecute<bool>(handle, command);
        }

        /// <summary>
        /// 获取蓝牙名称
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetBluetoothName()
        {
            // Returns the name as raw text; an empty reply fails with "".
            string command = "SYSTem:BLUEtooth:NAMe?";
            return InnerGetString(command);
        }

        /// <summary>
        /// 设置蓝牙名称
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public iResponse SetBluetoothName(string name)
        {
            // string.Concat treats a null name as empty, so SetBluetoothName(null) sends the
            // keyword followed only by a space.
            string command = string.Concat("SYSTem:BLUEtooth:NAMe ", name);
            return OnExecuteCheckError(command);
        }

        /// <summary>
        /// 获取蓝牙Mac地址
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetBluetoothMac()
        {
            // Returns the address as raw text.
            string command = "SYSTem:BLUEtooth:MAC?";
            return InnerGetString(command);
        }

        #endregion 蓝牙连接

        #region 测试服务器

        /// <summary>
        /// 获取蓝牙检测服务器状态.
        /// </summary>
        /// <returns>true：开启.</returns>
        public iResponse<Boolean> GetBluetoothTestServer()
        {
            string command = "DIAGnostic:BLUEtooth:SERver?";
            // "1" means the server is on; other non-empty text means off; an empty reply fails.
            AnalyseReturnValueHandler<Boolean> handle = new AnalyseReturnValueHandler<Boolean>((string[] returnValue, out Boolean result) =>
            {
                result = false;
                try
                {
                    if (returnValue != null && returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
                    {
                        result = returnValue[0] == "1";
                        return true;
                    }
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            });

            return this.OnExecute<Boolean>(handle, command);
        }

        /// <summary>
        /// 打开或关闭蓝牙检测服务器.
        /// </summary>
        /// <param name="isOpen">true：打开.
        /// false：关闭.</param>
        /// <returns></returns>
        public iResponse SetBluetoothTestServer(Boolean isOpen)
        {
            // isOpen is sent as the string "1" or "0".
            string command = String.Format("DIAGnostic:BLUEtooth:SERver {0}", isOpen ? "1" : "0");

            return OnExecuteCheckError(command);
        }

        #endregion 测试服务器

        #region 音频

        /// <summary>
        /// 开启或关闭音频录制.
        /// </summary>
        /// <param name="isStart">true：开启.
        /// false：关闭.</param>
        /// <returns></returns>
        public iResponse SetAudioRecord(Boolean isStart)
        {
            // isStart is sent as the string "1" or "0".
            string command = String.Format("DIAGnostic:AUDio:RECord {0}", isStart ? "1" : "0");

            return OnExecuteCheckError(command);
        }

        #endregion 音频

        #region 语言区域

        /// <summary>
        /// 获取语言区域设置.
        /// </summary>
        /// <returns>区域设置.</returns>
        public iResponse<string> GetLocale()
        {
            string command = "SYSTem:LOCAle?";
            // Returns the locale reply as raw text.
            return InnerGetString(command);
        }

        /// <summary>
        /// 修改语言区域设置.
        /// </summary>
        /// <returns>执行结果.</returns>
        public iResponse SetLocale(LanguageSet languageSet)
        {
            // Every occurrence of "Ha" in the enum member name gets a '#' inserted before it, by a
            // case-sensitive replace. A member named xx_Hant would go out as xx_#Hant; names
            // without "Ha" are sent unchanged.
            string command = "SYSTem:LOCAle " + languageSet.ToString().Replace("Ha", "#Ha");
            return this.OnExecuteCheckError(command);
        }

        #endregion 语言区域

        #endregion 设置

        #region 信息与诊断

        /// <summary>
        /// 开始音频测试.
        /// </summary>
        /// <returns></returns>
        public iResponse PlayAudio()
        {
            // Only the error check is returned; the result of the audio test is not read here.
            return OnExecuteCheckError("DIAGnostic:AUDio:PLAY");
        }

        /// <summary>
        /// 获取开机时间.
        /// </summary>
        /// <returns>开机时间，单位秒.</returns>
        public iResponse<Int64> GetBootTime()
        {
            string command = "DIAGnostic:BOOT:TIMe?";

            // Seconds since boot, parsed as Int64. The result starts at 0, and a failed TryParse
            // also leaves 0.
            AnalyseReturnValueHandler<Int64> handle = new AnalyseReturnValueHandler<Int64>((string[] returnValue, out Int64 result) =>
            {
                result = 0;
                try
                {
                    if (returnValue != null && returnValue.Length > 0 && Int64.TryParse(returnValue[0], out result))
                        return true;
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            });

            return this.OnExecute<Int64>(handle, command);
        }

        /// <summary>
        /// 获取自检状态.
        /// </summary>
        /// <returns>0.正常进入<br />
        /// 1.没有存储卡，无法自检 <br />
        /// 2.自检已经开始 <br />
        /// 3.自检已经结束</returns>
        public iResponse<Int32> GetSelfDiagStatus()
        {
            string command = "DIAGnostic:STATe?";

            // The result is 0 both on failure and for the first status code in the summary, so
            // check IsCorrect before trusting a 0.
            AnalyseReturnValueHandler<Int32> handle = new AnalyseReturnValueHandler<Int32>((string[] returnValue, out Int32 result) =>
            {
                result = 0;
                try
                {
                    if (returnValue != null && returnValue.Length > 0 && Int32.TryParse(returnValue[0], out result))
                        return true;
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            });

            return this.OnExecute<Int32>(handle, command);
        }

        /// <summary>
        /// 获取当前电流
        /// </summary>
        /// <returns></returns>
        public iResponse<double> GetCurrentValue()
        {
            string command = "DIAGnostic:CURRent?";
            AnalyseReturnValueHandler<double> handle = new AnalyseReturnValueHandler<double>((string[] returnValue, out double result) =>
            {
                result = 0;
                try
                {
                    // Parses with the invariant culture and NumberStyles.Float, so "1.5" reads as
                    // 1.5 on any machine culture and exponents such as "2e-3" are accepted.
                    // Thousands separators are not.
                    if (returnValue != null && returnValue.Length > 0 && double.TryParse(returnValue[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result))
                        return true;
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            });

            return this.OnExecute<double>(handle, command);
        }

        #endregion 信息与诊断

        public iResponse ResetMotorParams()
        {
            // Reset runs first and save second, so the save stores the reset values. If the reset
            // reports an error, its response is returned and the save is never sent.
            iResponse result1 = OnExecuteCheckError("VSMD:CONFig:RESEt");
            if (!result1.IsCorrect)
            {
                return result1;
            }
            return OnExecuteCheckError("VSMD:CONFig:SAVE");
        }

        #region 私有方法

        private iResponse<OpenCloseState> InnerGetOpenCloseState(string cmd)
        {
            AnalyseReturnValueHandler<OpenCloseState> handle = new AnalyseReturnValueHandler<OpenCloseState>((string[] returnValue, out OpenCloseState result) =>
            {
                // "1" and "0" must match exactly. The words ON, RUNNING, OFF and EXITED match in
                // any letter case through ToUpper, so "running" gives Open and "Exited" gives
                // Close. Anything else gives UnKnown and fails.
                if (returnValue[0].Equals("1") ||
                returnValue[0].ToUpper().Equals("ON") ||
                returnValue[0].ToUpper().Equals("RUNNING"))
                {
                    result = OpenCloseState.Open;
                    return true;
                }
                else if (returnValue[0].Equals("0") ||
                    returnValue[0].ToUpper().Equals("OFF") ||
                    returnValue[0].ToUpper().Equals("EXITED"))
                {
                    result = OpenCloseState.Close;
                    return true;
                }
                else
                {
                    result = OpenCloseState.UnKnown;
                    return false;
                }
            });

            return this.OnExecute<OpenCloseState>(handle, cmd);
        }

        /// <summary>
        /// Shared reader for plain-text queries. The first reply string is returned as is when
        /// non-empty; an empty string gives "" and failure. The params array is passed straight on
        /// to OnExecute.
        /// </summary>
        private iResponse<string> InnerGetString(params string[] cmd)
        {
            AnalyseReturnValueHandler<string> handle = new AnalyseReturnValueHandler<string>((string[] returnValue, out string result) =>
            {
                if (returnValue[0].Length > 0)
                {
                    result = returnValue[0];
                    return true;
                }

                result = "";
                return false;
            });

            return this.OnExecute<string>(handle, cmd);
        }

        /// <summary>
        /// Converts a millisecond count since 1970-01-01 into a DateTime, taking the epoch through
        /// TimeZone.CurrentTimeZone.ToLocalTime before adding the count. Example: "1000" gives the
        /// converted epoch plus one second. Unparseable text, or any exception, returns
        /// DateTime.Now, so a bad timestamp never fails the caller's parse.
        /// </summary>
        private DateTime LongToDateTime(string timestamp)
        {
            try
            {
                Double ticks = 0;
                // A null or empty timestamp is replaced with a fixed literal before conversion, so
                // such replies produce that fixed time rather than DateTime.Now.
                var desValue = string.IsNullOrEmpty(timestamp) ?
                    "1631846208828" : timestamp; //设备时间错误时解析会发生异常
                if (DataConverter.ICStringToDouble(desValue, out ticks))
                {
                    DateTime pDate = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
                    return pDate.AddMilliseconds(ticks);
                }
                else
                {
                    return DateTime.Now;
                }
            }
            catch (Exception)
            {
                return DateTime.Now;
            }
        }

        /// <summary>
        /// Decodes Base64 text into the raw bytes; the MemoryStream only wraps the decoded array
        /// before ToArray copies it out. Null input raises ArgumentNullException, which is
        /// rethrown. Malformed text raises FormatException, which matches neither catch clause.
        /// Either way every failure reaches the calling parser, whose own try/catch, where present,
        /// decides the outcome.
        /// </summary>
        private byte[] Base64ToBitmap(string base64str)
        {
            MemoryStream memoryStream = null;
            try
            {
                using (memoryStream = new MemoryStream(Convert.FromBase64String(base64str)))
                {
                    return memoryStream.ToArray();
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

        private bool IsStringNull(string value)
        {
            // Treats null, "" and "null" in any letter case as a missing value. The parsers turn
            // such value fields into NaN.
            return string.IsNullOrEmpty(value) || value.Equals("null", StringComparison.OrdinalIgnoreCase);
        }

        private string AddApostropheToParameter(string result)
        {
            // Used by SetMeterInfo to wrap the Base64 payload in single quotes.
            return "'" + result + "'";
        }

        private string TrimString(string result)
        {
            // Strips one kind of wrapping quote at a time: apostrophes first, then double quotes.
            // Trim removes every leading and trailing quote of that kind, so ''x'' becomes x, and
            // a value wrapped in apostrophes around double quotes loses both layers. A string
            // quoted on one side only, such as 'x, has no quotes removed because both regexes need
            // a quote at each end.
            if (!string.IsNullOrEmpty(result))
            {
                if (Regex.IsMatch(result, @"(^['].*[']$)"))
                {
                    result = result.Trim(new char[] { '\'' });
                }
                if (Regex.IsMatch(result, @"(^[""].*[""]$)"))
                {
                    result = result.Trim(new char[] { '"' });
                }
            }

            return result;
        }

        #endregion 私有方法

        #endregion 测试
    }
}
