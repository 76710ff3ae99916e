/*
 * Gives callers a typed API over a line-based text command protocol spoken by an AIR instrument
 * through a comm client. Each query builds a command string and passes it to OnExecute with a
 * parse delegate, which turns the first reply line, returnValue[0], into a typed result. Each
 * setter passes its command to OnExecuteCheckError. Commands the device sends on its own are
 * routed by InitializeCommandEventHandlers to private Notification methods; these raise the public
 * events and, for the :ECHO commands, write an acknowledgement back through
 * BuildCommondReturnValue. Every constructor ends in ConstructDefaultInfo, which fixes framing,
 * encoding, buffer sizes and retry policy. Images, metadata, archives and licences travel as
 * Base64 text, and most of these carry protobuf-net messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Text.RegularExpressions;
using Selbera.Comm.Common;
using Selbera.Comm.Common.Device.BaseDevicePlus;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices.AIR.Data;
using System.IO.Ports;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using ProtoBuf;
using Selbera.Comm.Devices.AIR.Data.P24;
using Selbera.Domain.DataProcessing;
using Selbera.Domain;

namespace Selbera.Comm.Devices.AIR
{
    /// <summary>
    /// 
    /// </summary>
    public class AIRDevice : ASync_SCPI_ECHO_BaseDevice
    {
        /// <summary>
        /// Backing delegate for OnBarcodeReceived. NotificationBarCode invokes it with this device
        /// as sender and passes the incoming event args through unchanged. It writes no
        /// acknowledgement back to the device, unlike the handlers for the :ECHO commands.
        /// </summary>
        private EventHandler<AsyncSCPIEventArgs> _OnBarcodeReceived;
        /// <summary>
        /// 
        /// </summary>
        public event EventHandler<AsyncSCPIEventArgs> OnBarcodeReceived
        {
            add { _OnBarcodeReceived += value; }
            remove { _OnBarcodeReceived -= value; }
        }

        /// <summary>
        /// Backing delegate for OnTaskReceived. NotificationTaskStateChanged invokes it and then
        /// always acknowledges with OK, so nothing a subscriber sets on the event args changes what
        /// the device receives.
        /// </summary>
        private EventHandler<AsyncSCPIEventArgs> _OnTaskReceived;
        /// <summary>
        /// 
        /// </summary>
        public event EventHandler<AsyncSCPIEventArgs> OnTaskReceived
        {
            add { _OnTaskReceived += value; }
            remove { _OnTaskReceived -= value; }
        }

        /// <summary>
        /// Backing delegate for OnDUTInfoReceived. Subscribers do not receive the raw text:
        /// NotificationDUTSettings builds new event args whose data is a MeterInfo decoded from
        /// Base64, then copies the subscriber's IsSuccess and ResultData back into the original
        /// args. Those two values are what the device receives in the reply.
        /// </summary>
        private EventHandler<AsyncSCPIEventArgs> _OnDUTInfoReceived;
        /// <summary>
        /// 
        /// </summary>
        public event EventHandler<AsyncSCPIEventArgs> OnDUTInfoReceived
        {
            add { _OnDUTInfoReceived += value; }
            remove { _OnDUTInfoReceived -= value; }
        }

        /// <summary>
        /// Backing delegate for OnDUTInfoClear. NotificationDUTClear sets IsSuccess to false before
        /// invoking it, so a subscriber must set IsSuccess to true for the device to get OK. With
        /// no subscriber attached, the reply is always ERROR,999.
        /// </summary>
        private EventHandler<AsyncSCPIEventArgs> _OnDUTInfoClear;
        /// <summary>
        /// 重新设置工件信息
        /// </summary>
        public event EventHandler<AsyncSCPIEventArgs> OnDUTInfoClear
        {
            add { _OnDUTInfoClear += value; }
            remove { _OnDUTInfoClear -= value; }
        }

        /// <summary>
        /// Backing delegate for OnSelectScalArcChanged, raised for the DUT:SCALe:ECHO command. It
        /// follows the same reply rule as OnDUTInfoClear: IsSuccess starts false, and only a
        /// subscriber that sets it to true turns the acknowledgement into OK.
        /// </summary>
        private EventHandler<AsyncSCPIEventArgs> _OnSelectScalArcChanged;
        /// <summary>
        /// 
        /// </summary>
        public event EventHandler<AsyncSCPIEventArgs> OnSelectScalArcChanged
        {
            add { _OnSelectScalArcChanged += value; }
            remove { _OnSelectScalArcChanged -= value; }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        /// <param name="isConnectionOriented"></param>
        public AIRDevice(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Each constructor ends here, so the same framing, encoding, buffer sizes and policy
            // apply whichever transport overload created the device. The base constructor runs
            // first, and ConstructDefaultInfo then edits the CommInstance that the base set up.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        public AIRDevice(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            // The base receives only address and port here, but ConstructDefaultInfo sets the same
            // device defaults as for the other overloads.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="settings"></param>
        public AIRDevice(CommSettings settings)
            : base(settings)
        {
            // Whatever encoding, buffer sizes and read timeout the passed settings carry,
            // ConstructDefaultInfo then overwrites those four values on CommInstance.Settings, so
            // they cannot be chosen through this overload.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="commInstance"></param>
        public AIRDevice(ICommClient commInstance)
            : base(commInstance)
        {
            // An existing client is wrapped, and its Settings object has its encoding, buffer
            // sizes and read timeout replaced by ConstructDefaultInfo and re-applied. Anyone else
            // holding the same client sees those changes too.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Sets the defaults that every later command relies on. The order matters: CmdPostfixs is
        /// assigned before the iPolicy that is given it, and the edited CommInstance.Settings are
        /// applied through SetCommSettings only after all four of its fields have been changed.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            //默认配置
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.Two, Parity.None));
            // IsExist compares this Name against the name field of the *IDN? reply with Contains,
            // so renaming it changes which devices are accepted. For example, with Name "AIR", a
            // reply name field of "AIR-2" passes.
            Name = "AIR";
            SN = string.Empty;
            Tag = new object();
            // A carriage return ends each command. The same array is passed to the default policy,
            // to the policies of GetDialMultimeterInfo, GetKnobAngle and GetGearInfo, and to every
            // acknowledgement the notification handlers send.
            CmdPostfixs = new char[] { '\r' };
            // This is the default policy for OnExecute calls that pass none. Several queries below
            // pass their own iPolicy with a first value of 15000, 30000 or 500 instead of 3000.
            Policy = new iPolicy(3000, 100, 3, CmdPostfixs);
            RetryCount = 3;
            RetryTimeSpan = 1000;

            CommInstance.Settings.Encoding = System.Text.Encoding.UTF8;
            // 8388608 bytes is 8 × 1024 × 1024, a read buffer sized for replies that carry a whole
            // Base64 image within returnValue[0].
            CommInstance.Settings.ReadBufferSize = 8388608;
            CommInstance.Settings.ReadTimeout = 3000;
            CommInstance.Settings.WriteBufferSize = 65536;
            // Edits to CommInstance.Settings are made in place and then handed back to the client
            // in one call, after all four changes.
            CommInstance.SetCommSettings(CommInstance.Settings);

            IsSupportECHO = true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override bool IsExist()
        {
            //IDN?
            iResponse<AIRDeviceInfo> ret = GetIDN();
            // A device counts as present only if *IDN? parses into at least four comma fields, the
            // version field is non-empty and the name field contains Name. Any failed query or
            // mismatch gives false rather than an exception.
            if (ret.IsCorrect)
            {
                if (!string.IsNullOrEmpty(ret.Result.Version) && ret.Result.Name.Contains(Name))
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override iResponse<string> IDN()
        {
            // Returns the whole *IDN? reply as one string, with a wrapping quote pair removed by
            // AnalyseString. GetIDN sends the same command but splits the reply into fields.
            string strQuery = "*IDN?";
            return InnerGetString(strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        override public string GetName()
        {
            // The value returned is the model field, the fourth field of *IDN?, not the name field
            // that IsExist checks. A failed query yields an empty string. Each call sends a fresh
            // *IDN? rather than reusing an earlier reply.
            iResponse<AIRDeviceInfo> ret = GetIDN();
            if (ret.IsCorrect)
            {
                return ret.Result.Model;
            }
            else
                return string.Empty;
        }


        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override string GetSN()
        {
            //IDN
            iResponse<AIRDeviceInfo> ret = GetIDN();
            // The serial number is the first *IDN? field. Callers get an empty string, not an
            // exception, when the query fails or the reply has fewer than four fields.
            if (ret.IsCorrect)
            {
                return ret.Result.SerialNumber;
            }
            else
                return string.Empty;
        }

        #region 预留

        /// <summary>
        /// 
        /// </summary>
        protected override void InitializeCommandEventHandlers()
        {
            // Keys are the command headers the device sends unprompted, each mapped to the private
            // handler that raises the matching public event. Four of the five keys contain :ECHO,
            // and BuildCommondReturnValue repeats such a command at the start of its
            // acknowledgement. The barcode notification gets no reply at all.
            commandEventHandlers.Add("NOTIFY:BARCODE", NotificationBarCode);
            commandEventHandlers.Add("DUT:STATe:ECHO", NotificationTaskStateChanged);
            commandEventHandlers.Add("DUT:SETTings:ECHO", NotificationDUTSettings);
            commandEventHandlers.Add("DUT:SETTings:CLEAr:ECHO", NotificationDUTClear);
            commandEventHandlers.Add("DUT:SCALe:ECHO", NotificationSelectScalArcChanged);
        }

        /// <summary>
        /// 
        /// </summary>
        protected override void ClearCommandEventHandlers()
        {
            // 转发到基类清除内部事件
            base.ClearCommandEventHandlers();

            // 清除用户事件
            commandEventHandlers?.Clear();
        }

        #endregion

        #region 接口查询

        /// <summary>
        /// * 获取AIR基础信息
        /// </summary>
        /// <returns></returns>
        public iResponse<AIRDeviceInfo> GetIDN()
        {
            // Pairs *IDN? with AnalyseGetIDN, which yields serial, version, name and model.
            // IsExist, GetName and GetSN all call this method, and each call queries the device
            // again.
            string strQuery = "*IDN?";
            AnalyseReturnValueHandler<AIRDeviceInfo> analyseReturnValueHandler = new AnalyseReturnValueHandler<AIRDeviceInfo>(AnalyseGetIDN);
            return OnExecute<AIRDeviceInfo>(analyseReturnValueHandler, strQuery);
        }

        /// <summary>
        /// * 获取实时预览图像
        /// * @return 图像流字符串,时间戳
        /// </summary>
        /// <returns></returns>
        public iResponse<PreviewImage> GetPreviewPicture()
        {
            // AnalyseImageStream reads a DUT:VIEW? reply as "timestamp,image". The first field
            // becomes a local DateTime and the second becomes raw bytes decoded from Base64.
            string strQuery = "DUT:VIEW?";
            AnalyseReturnValueHandler<PreviewImage> analyseReturnValueHandler = new AnalyseReturnValueHandler<PreviewImage>(AnalyseImageStream);
            return OnExecute<PreviewImage>(analyseReturnValueHandler, strQuery);
        }

        /// <summary>
        /// * 显示工件预览数据
        /// * @return 图像流字符串,数值
        /// </summary>
        /// <returns></returns>
        public iResponse<AnalysisValue> GetPreviewPictureAndValue()
        {
            // The DUT:VIVAlue? reply has the image first and the value second, with no timestamp.
            // AnalyseImageAndValue tags the result as ImageDataType.Preview.
            string strQuery = "DUT:VIVAlue?";
            AnalyseReturnValueHandler<AnalysisValue> analyseReturnValueHandler = new AnalyseReturnValueHandler<AnalysisValue>(AnalyseImageAndValue);
            return OnExecute<AnalysisValue>(analyseReturnValueHandler, strQuery);
        }

        /// <summary>
        /// * 显示工件预览数据
        /// * V2 返回其他数据
        /// </summary>
        /// <returns></returns>
        public iResponse<AllAnalysisData> GetAllPreviewData()
        {
            // Flat preview reply of eleven fields: image, value, category, confidence, four
            // integers for the recognition zone, and three doubles for lower, higher and division.
            // AnalyseAllPreviewData reads them in that order.
            string strQuery = "DUT:VIGAge?";
            AnalyseReturnValueHandler<AllAnalysisData> analyseReturnValueHandler = new AnalyseReturnValueHandler<AllAnalysisData>(AnalyseAllPreviewData);
            return OnExecute<AllAnalysisData>(analyseReturnValueHandler, strQuery);
        }

        /// <summary>
        /// * 显示工件预览数据
        /// * V2 返回其他数据
        /// </summary>
        /// <returns></returns>
        public iResponse<AllAnalysisDataV1> GetAllPreviewDataV1()
        {
            // The V1 preview reply carries only an image and a Base64 protobuf-net GageAnalysis
            // message, in place of the flat field list of GetAllPreviewData.
            string strQuery = "DUT:VIGAge:V1?";
            AnalyseReturnValueHandler<AllAnalysisDataV1> analyseReturnValueHandler = new AnalyseReturnValueHandler<AllAnalysisDataV1>(AnalyseAllPreviewDataV1);
            return OnExecute<AllAnalysisDataV1>(analyseReturnValueHandler, strQuery);
        }

        /// <summary>
        /// * 获取应用识别后的图像和识别结果
        /// * @return 图像流字符串,数值
        /// </summary>
        /// <returns></returns>
        public iResponse<AnalysisValue> GetAnalysisPictureAndValue()
        {
            // Analysis replies put a timestamp before the image and the value, so every index in
            // AnalyseAnalysisImageAndValue is one higher than in the preview parser.
            string strQuery = "DUT:ANVAlue?";
            AnalyseReturnValueHandler<AnalysisValue> analyseReturnValueHandler = new AnalyseReturnValueHandler<AnalysisValue>(AnalyseAnalysisImageAndValue);
            return OnExecute<AnalysisValue>(analyseReturnValueHandler, strQuery);
        }

        /// <summary>
        /// * 获取应用识别后的图像和识别结果
        /// * @return 图像流字符串,数值
        /// </summary>
        /// <returns></returns>
        public iResponse<AllAnalysisData> GetAllAnalysisData()
        {
            // Twelve-field analysis reply: the eleven-field preview layout shifted by one for the
            // leading timestamp. The result is tagged ImageDataType.Analysis.
            string strQuery = "DUT:ANGAge?";
            AnalyseReturnValueHandler<AllAnalysisData> analyseReturnValueHandler = new AnalyseReturnValueHandler<AllAnalysisData>(AnalyseAllAnalysisData);
            return OnExecute<AllAnalysisData>(analyseReturnValueHandler, strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<AllAnalysisDataV1> GetAllAnalysisDataV1()
        {
            string strQuery = "DUT:ANGAge:V1?";
            AnalyseReturnValueHandler<AllAnalysisDataV1> analyseReturnValueHandler = new AnalyseReturnValueHandler<AllAnalysisDataV1>(AnalyseAllAnalysisDataV1);
            // This call passes its own iPolicy(30000, 400, 1) rather than the default from
            // ConstructDefaultInfo. It is the only policy in the class with a first value of
            // 30000; the other overrides use 15000 or 500.
            return OnExecute<AllAnalysisDataV1>(analyseReturnValueHandler, new iPolicy(30000, 400, 1), strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<int> GetImageQuality()
        {
            string strQuery = "DUT:QUALITY?";
            // Takes the first comma field as an integer, so "85" and "85,x" both give 85. A
            // non-numeric field makes int.TryParse set result to 0, and the handler then returns
            // false. An exception from a null reply array is caught and also gives false.
            AnalyseReturnValueHandler<int> analyseReturnValueHandler = new AnalyseReturnValueHandler<int>((string[] returnValue, out int result) =>
            {
                result = -1;
                try
                {
                    var response = returnValue[0].Split(',');
                    if (response.Length < 1)
                        return false;
                    if (int.TryParse(response[0], out result))
                    {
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
            return OnExecute<int>(analyseReturnValueHandler, strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<MeterInfo> GetScanDutInfo()
        {
            // The reply must hold at least five comma fields: name, serial, manufacturer, accuracy
            // and unit. The first three are copied as text without quote trimming. A reply with no
            // comma fails immediately.
            string strQuery = "DUT:SCGAge?";
            AnalyseReturnValueHandler<MeterInfo> analyseReturnValueHandler = new AnalyseReturnValueHandler<MeterInfo>((string[] returnValue, out MeterInfo result) =>
            {
                result = null;
                try
                {
                    if (returnValue[0].IndexOfAny(new char[] { ',' }, 0) != -1)
                    {
                        string[] temp = returnValue[0].Split(',');
                        if (temp.Length < 5)
                            return false;

                        result = new MeterInfo()
                        {
                            Name = temp[0],
                            SN = temp[1],
                            Manufacturer = temp[2]
                        };

                        var accurateTemp = 0.0;
                        // Accuracy and unit are filled only when they parse. An unparsable value
                        // leaves the property at its default, and the handler still returns true
                        // with the other fields set.
                        if (temp[3].ICStringToDouble(out accurateTemp))
                        {
                            result.Accuracy = accurateTemp;
                        }

                        Unit unit;
                        if (Selbera.Domain.Unit.TryParse(temp[4], out unit))
                        {
                            // Stores the unit's Display text rather than the parsed Unit object.
                            result.Unit = unit.Display;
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
            // Uses a policy with a first value of 15000 and a last value of 1, the same as
            // GetGageMetaData, GetGaugeDialInfo and GetGasRegulatorGaugeDialInfo.
            return OnExecute<MeterInfo>(analyseReturnValueHandler, new iPolicy(15000, 200, 1), strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<AndroidInfo> GetAndroidInfo()
        {
            // The reply must hold at least eleven comma fields. They are copied in order, from
            // manufacturer to SDK version, into the result's properties, and any further fields
            // are ignored. A reply without any comma fails, and result stays null.
            string strQuery = "DIAGnostic:ANDRoid:INFO?";
            AnalyseReturnValueHandler<AndroidInfo> analyseReturnValueHandler = new AnalyseReturnValueHandler<AndroidInfo>((string[] returnValue, out AndroidInfo result) =>
            {
                result = null;
                try
                {
                    if (returnValue[0].IndexOfAny(new char[] { ',' }, 0) != -1)
                    {
                        string[] temp = returnValue[0].Split(',');
                        if (temp.Length < 11)
                            return false;

                        result = new AndroidInfo()
                        {
                            Manufacturer = temp[0],
                            Brand = temp[1],
                            Product = temp[2],
                            Model = temp[3],
                            Device = temp[4],
                            Display = temp[5],
                            Hardware = temp[6],
                            ID = temp[7],
                            Host = temp[8],
                            ReleaseVersion = temp[9],
                            SDK_INTVersion = temp[10]
                        };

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
            return OnExecute<AndroidInfo>(analyseReturnValueHandler, strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<GageMetaData> GetGageMetaData()
        {
            // The whole first reply line is Base64 text of a protobuf-net message. Malformed
            // Base64 or message bytes throw inside the try and are reported as failure. The out
            // value starts as an empty GageMetaData, so it is never null, even on failure.
            string strQuery = "DUT:METAdata?";
            AnalyseReturnValueHandler<GageMetaData> analyseReturnValueHandler = new AnalyseReturnValueHandler<GageMetaData>((string[] returnValue, out GageMetaData result) =>
            {
                result = new GageMetaData();
                try
                {
                    if (returnValue != null && returnValue.Length > 0)
                    {
                        byte[] unserializedData = Convert.FromBase64String(returnValue[0]);
                        using (MemoryStream ms = new MemoryStream(unserializedData))
                        {
                            result = Serializer.Deserialize<GageMetaData>(ms);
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
            return OnExecute<GageMetaData>(analyseReturnValueHandler, new iPolicy(15000, 200, 1), strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<GageMetaData> GetGaugeDialInfo()
        {
            // Decodes exactly as GetGageMetaData does under a different command. Both produce
            // GageMetaData and use the same policy values.
            string strQuery = "DUT:PGDial?";
            AnalyseReturnValueHandler<GageMetaData> analyseReturnValueHandler = new AnalyseReturnValueHandler<GageMetaData>((string[] returnValue, out GageMetaData result) =>
            {
                result = new GageMetaData();
                try
                {
                    if (returnValue != null && returnValue.Length > 0)
                    {
                        byte[] unserializedData = Convert.FromBase64String(returnValue[0]);
                        using (MemoryStream ms = new MemoryStream(unserializedData))
                        {
                            result = Serializer.Deserialize<GageMetaData>(ms);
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
            return OnExecute<GageMetaData>(analyseReturnValueHandler, new iPolicy(15000, 200, 1), strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<MultimeterMetaData> GetDialMultimeterInfo()
        {
            // Same Base64 protobuf-net decoding as the other metadata queries. This one's policy
            // has a second value of 100 instead of 200 and is also given CmdPostfixs.
            string strQuery = "DUT:DMMInfo?";
            AnalyseReturnValueHandler<MultimeterMetaData> analyseReturnValueHandler = new AnalyseReturnValueHandler<MultimeterMetaData>((string[] returnValue, out MultimeterMetaData result) =>
            {
                result = new MultimeterMetaData();
                try
                {
                    if (returnValue != null && returnValue.Length > 0)
                    {
                        byte[] unserializedData = Convert.FromBase64String(returnValue[0]);
                        using (MemoryStream ms = new MemoryStream(unserializedData))
                        {
                            result = Serializer.Deserialize<MultimeterMetaData>(ms);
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
            return OnExecute<MultimeterMetaData>(analyseReturnValueHandler, new iPolicy(15000, 100, 1, CmdPostfixs), strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<double> GetKnobAngle()
        {
            // The angle is the second comma field: "x,45.5" gives 45.5, while a single-field reply
            // returns false with NaN. double.TryParse without a culture uses the current culture,
            // so the decimal separator it accepts depends on the machine's settings.
            string strQuery = "DUT:DMM:KNOB:ANGLe?";
            AnalyseReturnValueHandler<double> analyseReturnValueHandler = new AnalyseReturnValueHandler<double>((string[] returnValue, out double result) =>
            {
                result = double.NaN;
                try
                {
                    if (returnValue != null && returnValue.Length > 0)
                    {
                        string[] realReturnValue = returnValue[0].Split(',');
                        if (realReturnValue.Count() > 1)
                        {
                            double temp = double.NaN;
                            if (double.TryParse(realReturnValue[1], out temp))
                            {
                                result = temp;
                                return true;
                            }
                        }
                    }
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            });
            // Uses a short policy with a first value of 500, the same as GetGearInfo, and the
            // shortest in the class.
            return OnExecute<double>(analyseReturnValueHandler, new iPolicy(500, 100, 1, CmdPostfixs), strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<GearInfo> GetGearInfo()
        {
            // Needs at least three fields. The second is cast to GearType and the third is the
            // angle, so "x,2,90" gives type 2 and angle 90. The cast does not check that the
            // number is a defined GearType member. On failure the out value is an empty GearInfo,
            // not null.
            string strQuery = "DUT:DMM:KNOB?";
            AnalyseReturnValueHandler<GearInfo> analyseReturnValueHandler = new AnalyseReturnValueHandler<GearInfo>((string[] returnValue, out GearInfo result) =>
            {
                result = new GearInfo();
                try
                {
                    if (returnValue != null && returnValue.Length > 0)
                    {
                        string[] realReturnValue = returnValue[0].Split(',');
                        if (realReturnValue.Count() > 2)
                        {
                            int type = 0;
                            double angle = double.NaN;
                            if (int.TryParse(realReturnValue[1], out type) && double.TryParse(realReturnValue[2], out angle))
                            {
                                result.Type = (GearType)type;
                                result.Angle = angle;
                                return true;
                            }
                        }
                    }
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            });
            return OnExecute<GearInfo>(analyseReturnValueHandler, new iPolicy(500, 100, 1, CmdPostfixs), strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<GasRegulatorGaugeMetaData> GetGasRegulatorGaugeDialInfo()
        {
            // Same Base64 protobuf-net decoding and policy as the gauge metadata queries,
            // producing GasRegulatorGaugeMetaData.
            string strQuery = "DUT:GPRDial?";
            AnalyseReturnValueHandler<GasRegulatorGaugeMetaData> analyseReturnValueHandler = new AnalyseReturnValueHandler<GasRegulatorGaugeMetaData>((string[] returnValue, out GasRegulatorGaugeMetaData result) =>
            {
                result = new GasRegulatorGaugeMetaData();
                try
                {
                    if (returnValue != null && returnValue.Length > 0)
                    {
                        byte[] unserializedData = Convert.FromBase64String(returnValue[0]);
                        using (MemoryStream ms = new MemoryStream(unserializedData))
                        {
                            result = Serializer.Deserialize<GasRegulatorGaugeMetaData>(ms);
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
            return OnExecute<GasRegulatorGaugeMetaData>(analyseReturnValueHandler, new iPolicy(15000, 200, 1), strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<GageArchive> GetGageArchive()
        {
            // Decoded like the metadata queries, but the out value starts as null and the default
            // policy is used. SetGageArchive sends the archive in this same quoted Base64 protobuf
            // form.
            string strQuery = "DUT:ARCHive?";
            AnalyseReturnValueHandler<GageArchive> analyseReturnValueHandler = new AnalyseReturnValueHandler<GageArchive>((string[] returnValue, out GageArchive result) =>
            {
                result = null;
                try
                {
                    if (returnValue != null && returnValue.Length > 0)
                    {
                        byte[] unserializedData = Convert.FromBase64String(returnValue[0]);
                        using (MemoryStream ms = new MemoryStream(unserializedData))
                        {
                            result = Serializer.Deserialize<GageArchive>(ms);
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
            return OnExecute<GageArchive>(analyseReturnValueHandler, strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetGageScaleIndex()
        {
            // Returns the reply text as it is, without quote trimming. A reply of "null" in any
            // letter case, or an empty reply, becomes an empty string and still counts as success.
            string strQuery = "DUT:SCALe?";
            AnalyseReturnValueHandler<string> analyseReturnValueHandler = new AnalyseReturnValueHandler<string>((string[] returnValue, out string result) =>
            {
                result = null;
                try
                {
                    if (returnValue != null && returnValue.Length > 0)
                    {
                        result = returnValue[0];
                        if (IsStringNull(result))
                        {
                            result = string.Empty;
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
            return OnExecute<string>(analyseReturnValueHandler, strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<ExternalDeviceType> GetExternalDevice()
        {
            // Enum.TryParse accepts a member name or a number, so a reply of "1" parses, matching
            // the numeric form that SetExternalDevice sends. A numeric text outside the defined
            // members also parses. On failure TryParse sets result to the enum's default value.
            string strQuery = "EXT:TYPE?";
            AnalyseReturnValueHandler<ExternalDeviceType> analyseReturnValueHandler = new AnalyseReturnValueHandler<ExternalDeviceType>((string[] returnValue, out ExternalDeviceType result) =>
            {
                result = ExternalDeviceType.Auto;
                try
                {
                    if (returnValue != null && returnValue.Length > 0)
                    {
                        string realReturnValue = returnValue[0];
                        if (Enum.TryParse<ExternalDeviceType>(realReturnValue, out result))
                        {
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
            return OnExecute<ExternalDeviceType>(analyseReturnValueHandler, strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> GetIsPressureSwitchValveOpen()
        {
            // Only the exact text "1" means open. "0" or any other non-empty text gives false but
            // still reports success, while an empty reply fails. The four valve methods below rely
            // on this query.
            string strQuery = "VENT:STATE?";
            AnalyseReturnValueHandler<bool> analyseReturnValueHandler = new AnalyseReturnValueHandler<bool>((string[] returnValue, out bool result) =>
            {
                result = false;
                try
                {
                    if (returnValue != null && returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
                    {
                        result = returnValue[0] == "1";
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
            return OnExecute<bool>(analyseReturnValueHandler, strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<LicenseInfo> GetLicense()
        {
            // AnalyseLicense handles the reply. Licence details are decoded only when the device
            // reports the OK state.
            string strQuery = "SYSTem:LICEnse?";
            AnalyseReturnValueHandler<LicenseInfo> analyseReturnValueHandler = new AnalyseReturnValueHandler<LicenseInfo>(AnalyseLicense);
            return OnExecute<LicenseInfo>(analyseReturnValueHandler, strQuery);
        }
        #endregion

        #region 接口设置

        /// <summary>
        /// Sends the tag wrapped in single quotes. SetTag_Test sends the same header unquoted.
        /// </summary>
        public iResponse SetTag(string tag)
        {
            string strQuery = "DIAGnostic:TAG " + AddApostropheToParameter(tag);
            return OnExecuteCheckError(strQuery);
        }

        /// <summary>
        /// The MeterInfo goes out as quoted Base64 of its protobuf-net bytes.
        /// NotificationDUTSettings decodes incoming DUT:SETTings:ECHO data of the same form back
        /// into MeterInfo.
        /// </summary>
        public iResponse SetMeterInfo(MeterInfo meterInfo)
        {
            string strQuery = "DUT:SETTings ";

            byte[] serializedData = SerializerMeterInfo(meterInfo);
            strQuery += AddApostropheToParameter(Convert.ToBase64String(serializedData));


            return OnExecuteCheckError(strQuery);
        }

        /// <summary>
        /// Same encoding as SetMeterInfo, for a GasRegulatorMeterInfo under the GPRSettings header.
        /// </summary>
        public iResponse SetGasRegulatorMeterInfo(GasRegulatorMeterInfo gasRegulatorMeterInfo)
        {
            string strQuery = "DUT:GPRSettings ";

            byte[] serializedData = SerializerGasRegulatorMeterInfo(gasRegulatorMeterInfo);
            strQuery += AddApostropheToParameter(Convert.ToBase64String(serializedData));

            return OnExecuteCheckError(strQuery);
        }

        public iResponse ClearMeterInfo()
        {
            // Sends the clear header alone, with no parameter.
            string strQuery = "DUT:SETTings:CLEAr";

            return OnExecuteCheckError(strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse SetTestStatus(TestStatus status)
        {
            // Sends the numeric value of the TestStatus member. For example, a member with value 2
            // produces "DUT:STATe 2".
            StringBuilder sb = new StringBuilder();
            sb.Append("DUT:STATe ");
            sb.Append((int)status);
            return OnExecuteCheckError(sb.ToString());
        }

        /// <summary>
        /// Open 20hpa vent valve
        /// </summary>
        /// <returns></returns>
        public iResponse OpenVentValve()
        {
            //检测通放气阀门是否已经打开
            //如果是的话，直接返回
            iResponse<bool> ret = GetIsPressureSwitchValveOpen();
            // Reads the valve state first and skips the write only when the read succeeded and
            // reported open. A null or failed read falls through to sending VENT:STATE 1, so an
            // unknown state always leads to the command. The shortcut response carries no data and
            // iErrorCode.Empty.
            if (ret != null && ret.IsCorrect && ret.Result)
            {
                return new iResponse(null, true, iErrorCode.Empty);
            }
            else
                return OnExecuteCheckError("VENT:STATE 1");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse CloseVentValve()
        {
            iResponse<bool> ret = GetIsPressureSwitchValveOpen();
            // Mirror of OpenVentValve: the write is skipped only when a successful read says
            // closed; otherwise VENT:STATE 0 is sent.
            if (ret != null && ret.IsCorrect && !ret.Result)
            {
                return new iResponse(null, true, iErrorCode.Empty);
            }
            else
                return OnExecuteCheckError("VENT:STATE 0");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse OpenPressureSwitchValve()
        {
            // Uses the same query and the same command as OpenVentValve. Both methods drive the
            // single VENT:STATE setting on the device.
            iResponse<bool> ret = GetIsPressureSwitchValveOpen();
            if (ret != null && ret.IsCorrect && ret.Result)
            {
                return new iResponse(null, true, iErrorCode.Empty);
            }
            else
                return OnExecuteCheckError("VENT:STATE 1");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse ClosePressureSwitchValve()
        {
            // Same as CloseVentValve: the write is skipped only on a confirmed closed state.
            iResponse<bool> ret = GetIsPressureSwitchValveOpen();
            if (ret != null && ret.IsCorrect && !ret.Result)
            {
                return new iResponse(null, true, iErrorCode.Empty);
            }
            else
                return OnExecuteCheckError("VENT:STATE 0");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="quality">0~100</param>
        /// <returns></returns>
        public iResponse SetImageQuality(int quality)
        {
            // Clamps to the range 0–100 before sending, so 150 goes out as 100 and -5 as 0. No
            // error is reported for an out-of-range argument.
            if (quality < 0)
            {
                quality = 0;
            }
            if (quality > 100)
            {
                quality = 100;
            }
            return OnExecuteCheckError(string.Format("DUT:QUALITY {0}", quality));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse SetRecognizeMode(MeterType meterType)
        {
            // The MeterType member is sent as its integer value.
            return OnExecuteCheckError(string.Format("DUT:MODE {0}", (int)meterType));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse SetRecognizeFocus(Data.Point point)
        {
            // A null point sends DUT:FOCUs with no coordinates. Otherwise X and Y are sent
            // comma-separated, as in "DUT:FOCUs 10,20".
            if (point != null)
                return OnExecuteCheckError(string.Format("DUT:FOCUs {0},{1}", point.X, point.Y));
            else
                return OnExecuteCheckError("DUT:FOCUs");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse SetGageArchive(GageArchive gageArchive)
        {
            //Inspection specific serialized data
            byte[] serializedData = null;
            // Serialization exceptions are swallowed here, so serializedData staying null is the
            // only failure signal. That case returns a Fault4000 response without contacting the
            // device.
            try
            {
                //Serialization storage object
                using (MemoryStream ms = new MemoryStream())
                {
                    Serializer.Serialize(ms, gageArchive);
                    serializedData = ms.ToArray();
                }
            }
            catch
            {
            }

            if (serializedData == null)
            {
                return new iResponse(null, false, iErrorCode.Fault4000);
            }

            // The payload travels as quoted Base64, the same form that GetGageArchive decodes.
            return OnExecuteCheckError("DUT:ARCHive "+ AddApostropheToParameter(Convert.ToBase64String(serializedData)));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse SetGageScaleIndex(string scaleIndex = "")
        {
            // A null or empty index sends the bare header. A non-empty index is appended unquoted,
            // unlike the Base64 payloads.
            if (!string.IsNullOrEmpty(scaleIndex))
            {
                return OnExecuteCheckError("DUT:SCALe " + scaleIndex);
            }
            else
                return OnExecuteCheckError("DUT:SCALe");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse SetExternalDevice(ExternalDeviceType externalDeviceType)
        {
            // The enum is sent as its number. GetExternalDevice accepts that numeric form back
            // through Enum.TryParse.
            return OnExecuteCheckError(string.Format("EXT:TYPE {0}", (int)externalDeviceType));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse SetMgmdAxial()
        {
            return OnExecuteCheckError("MGMD:AXIal");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse SetMgmdRadial()
        {
            return OnExecuteCheckError("MGMD:RADIal");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse SetStandby()
        {
            return OnExecuteCheckError("SYSTem:STANdby");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse SetDeviceGoBackToMainForm()
        {
            string strQuery = "SYSTem:HOME";
            return OnExecuteCheckError(strQuery);
        }

        #endregion

        #region 异步Event触发

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NotificationBarCode(object sender, AsyncSCPIEventArgs e)
        {
            // Forwards the args unchanged, and no acknowledgement is written for barcode
            // notifications.
            _OnBarcodeReceived?.Invoke(this, e);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NotificationTaskStateChanged(object sender, AsyncSCPIEventArgs e)
        {
            // Subscribers are invoked first, and their outcome is ignored. For a command text such
            // as DUT:STATe:ECHO, the acknowledgement is always "DUT:STATe:ECHO,OK,".
            _OnTaskReceived?.Invoke(this, e);
            string backCommand = BuildCommondReturnValue(e.SCPICommand, true, "");
            // The acknowledgement uses the same postfix and encoding as regular commands.
            ExetuteNonQuery(new iTextCommand(backCommand, CmdPostfixs, CommInstance.Settings.Encoding), false);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NotificationDUTSettings(object sender, AsyncSCPIEventArgs e)
        {
            // IsSuccess starts false, so every path that does not reach a subscriber, or whose
            // subscriber leaves it unchanged, replies with ERROR,999.
            string data = e.Data.ToString();
            e.IsSuccess = false;
            if (!string.IsNullOrEmpty(data))
            {
                try
                {
                    // TrimString strips one wrapping quote pair before Base64 decoding. Invalid
                    // Base64 or message bytes throw, and the exception message becomes the reply
                    // data.
                    byte[] unserializedData = Convert.FromBase64String(TrimString(data));
                    MeterInfo info;
                    using (MemoryStream ms = new MemoryStream(unserializedData))
                    {
                        info = Serializer.Deserialize<MeterInfo>(ms);
                    }
                    // Subscribers get fresh args whose data is the decoded MeterInfo rather than
                    // the raw text. Their IsSuccess and ResultData are copied back into e only
                    // when a subscriber exists.
                    AsyncSCPIEventArgs eventArgs = new AsyncSCPIEventArgs(info, e.SCPICommand);
                    if (_OnDUTInfoReceived != null)
                    {
                        _OnDUTInfoReceived(this, eventArgs);
                        e.IsSuccess = eventArgs.IsSuccess;
                        e.ResultData = eventArgs.ResultData;
                    }
                }
                catch (Exception ex)
                {
                    e.ResultData = ex.Message;
                }
            }
            else
            {
                e.ResultData = "Invalid parameter";
            }

            //回写执行结果
            string resultData;
            // Chooses the reply data. Null gives the plain text "Unhandled command". A MeterInfo
            // gives its UUTID unquoted. Anything else, such as an exception message or "Invalid
            // parameter", is sent as quoted text.
            if (e.ResultData == null)
            {
                resultData = "Unhandled command";
            }
            else
            {
                var meterInfo = e.ResultData as MeterInfo;
                if (meterInfo != null)
                {
                    resultData = meterInfo.UUTID;
                }
                else
                {
                    resultData = AddApostropheToParameter(e.ResultData.ToString());
                }
            }
            // For example, success with a MeterInfo whose UUTID is U1 yields
            // "DUT:SETTings:ECHO,OK,U1,". Failure with null ResultData yields
            // "DUT:SETTings:ECHO,ERROR,999,Unhandled command,".
            string backCommand = BuildCommondReturnValue(e.SCPICommand, e.IsSuccess, resultData);
            ExetuteNonQuery(new iTextCommand(backCommand, CmdPostfixs, CommInstance.Settings.Encoding), false);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NotificationDUTClear(object sender, AsyncSCPIEventArgs e)
        {
            // Unless a subscriber sets IsSuccess to true, the device receives ERROR,999. No result
            // data is sent in either case.
            e.IsSuccess = false;

            _OnDUTInfoClear?.Invoke(this, e);

            //回写执行结果
            string backCommand = BuildCommondReturnValue(e.SCPICommand, e.IsSuccess, "");
            ExetuteNonQuery(new iTextCommand(backCommand, CmdPostfixs, CommInstance.Settings.Encoding), false);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NotificationSelectScalArcChanged(object sender, AsyncSCPIEventArgs e)
        {
            // Same reply rule as NotificationDUTClear: a subscriber's IsSuccess alone selects OK
            // or ERROR,999, with empty result data.
            e.IsSuccess = false;

            _OnSelectScalArcChanged?.Invoke(this, e);

            //回写执行结果
            string backCommand = BuildCommondReturnValue(e.SCPICommand, e.IsSuccess, "");
            ExetuteNonQuery(new iTextCommand(backCommand, CmdPostfixs, CommInstance.Settings.Encoding), false);
        }

        #endregion

        #region  工厂

        #region 工厂配置

        /// <summary>
        /// 
        /// </summary>
        /// <param name="TAG"></param>
        /// <returns></returns>
        public iResponse SetTAG(string TAG)
        {
            // Uses a different header from SetTag and SetTag_Test, and sends the text unquoted.
            string strQuery = "SYSTEM:SETTINGS:TAG " + TAG;
            return OnExecuteCheckError(strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetSN_Only()
        {
            string strQuery = "DIAGnostic:IDN?";
            // Reads the serial through the diagnostic header, with no *IDN? field splitting.
            // AnalyseString trims the reply.
            return InnerGetString(strQuery.Trim('\''));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="SN"></param>
        /// <returns></returns>
        public iResponse SetSN(string SN)
        {
            // The serial is appended unquoted. SetMODel, SetUData, SetLogo and the WLAN and
            // Bluetooth text setters below also append their text as is.
            return OnExecuteCheckError("DIAGnostic:IDN " + SN);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetMODel()
        {
            string strQuery = "DIAGnostic:MODel?";
            return InnerGetString(strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="MODel"></param>
        /// <returns></returns>
        public iResponse SetMODel(string MODel)
        {
            return OnExecuteCheckError("DIAGnostic:MODel " + MODel);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetMakeDate()
        {
            string strQuery = "DIAGnostic:MFRDate?";
            return InnerGetString(strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public iResponse SetMakeDate(DateTime dt)
        {
            // The date goes out as four-digit year, two-digit month and two-digit day, joined by
            // dashes. Day 5 of month 3, for example, sends yyyy-03-05 with its year. The time of
            // day is dropped.
            return OnExecuteCheckError("DIAGnostic:MFRDate " + dt.ToString("yyyy-MM-dd"));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetTag()
        {
            string strQuery = "DIAGnostic:TAG?";
            return InnerGetString(strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        public iResponse SetTag_Test(string tag)
        {
            return OnExecuteCheckError("DIAGnostic:TAG " + tag);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<CarmerState> GetCameraState()
        {
            string strQuery = "CAMEra:STATe?";
            // Maps "0" to Closed, "1" to Opening, "2" to Opened and "3" to Closing. Any other
            // non-empty text is Unknown but still counts as success, while an empty reply is
            // Unknown and a failure.
            AnalyseReturnValueHandler<CarmerState> analyseReturnValueHandler = new AnalyseReturnValueHandler<CarmerState>((string[] returnValue, out CarmerState result) =>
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
                else
                {
                    result = CarmerState.Unknown;
                    return false;
                }
            });
            return OnExecute<CarmerState>(analyseReturnValueHandler, strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse SetCarmerOpen()
        {
            return OnExecuteCheckError("CAMEra:STATe 1");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse SetCarmerClose()
        {
            return OnExecuteCheckError("CAMEra:STATe 0");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse OpenFan()
        {
            return OnExecuteCheckError("FAN:STATe 1");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse CloseFan()
        {
            return OnExecuteCheckError("FAN:STATe 0");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<MotorState> GetMotorState()
        {
            // "0" is Stopped and "1" is Running. Other non-empty text is Unknown with success, and
            // an empty reply is Unknown with failure.
            string strQuery = "VSMD:MOVE?";
            AnalyseReturnValueHandler<MotorState> analyseReturnValueHandler = new AnalyseReturnValueHandler<MotorState>((string[] returnValue, out MotorState result) =>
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
                else
                {
                    result = MotorState.Unknown;
                    return false;
                }
            });
            return OnExecute<MotorState>(analyseReturnValueHandler, strQuery);
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="Scope"></param>
        /// <returns></returns>
        public iResponse<List<string>> GetAPPList(APPScope Scope = APPScope.User)
        {
            // Scope is sent as its integer value after the query header. The reply is split on
            // commas without quote trimming, and empty entries are kept, so "a,,b" gives three
            // items. An empty reply returns an empty list with failure.
            var analyseReturnValueHandler = new AnalyseReturnValueHandler<List<string>>((string[] returnValue, out List<string> result) =>
            {
                if (returnValue[0].Length > 0)
                {
                    result = returnValue[0].Split(',').ToList();
                    return true;
                }
                else
                {
                    result = new List<string>();
                    return false;
                }
            });
            return OnExecute<List<string>>(analyseReturnValueHandler, "DIAGnostic:APPS? " + (int)Scope);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetUData()
        {
            string strQuery = "DIAGnostic:USB:VALue?";
            return InnerGetString(strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public iResponse SetUData(string value)
        {
            return OnExecuteCheckError("DIAGnostic:USB:VALue " + value);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<double> GetValue()
        {
            string strQuery = "DUT:VALue?";
            // -9999 is only the initial out value. A "null" reply in any letter case gives NaN.
            // Any other non-empty text is converted with ICStringToDouble and reported as success,
            // and an empty reply fails.
            AnalyseReturnValueHandler<double> analyseReturnValueHandler = new AnalyseReturnValueHandler<double>((string[] returnValue, out double result) =>
            {
                result = -9999;
                if (returnValue[0].Length > 0)
                {
                    if (IsStringNull(returnValue[0]))
                    {
                        result = double.NaN;
                    }
                    else
                    {
                        result = returnValue[0].ICStringToDouble();
                    }
                    return true;
                }
                else
                    return false;
            });
            return OnExecute<double>(analyseReturnValueHandler, strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="count"></param>
        /// <param name="interval"></param>
        /// <param name="strength"></param>
        /// <returns></returns>
        public iResponse SetKnock(int count, int interval, int strength = 2)
        {
            // Wire order differs from the signature, with strength first. For example, SetKnock(3,
            // 500) sends "HAMMER:TAP 2,3,500".
            return OnExecuteCheckError(string.Format("HAMMER:TAP {0},{1},{2}", strength, count, interval));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="type"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public iResponse SetMove(int type, double value)
        {
            // The double is formatted with the invariant culture, so the decimal separator is
            // always a point and cannot be confused with the parameter separator.
            return OnExecuteCheckError(string.Format(System.Globalization.CultureInfo.InvariantCulture, "VSMD:MOVE {0},{1}", type, value));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<MoveStatus> GetMove()
        {
            // Reply fields are read as speed, position and state. double.Parse and int.Parse use
            // the current culture and throw on malformed text, and this delegate has no catch of
            // its own. An empty reply sets result to null and fails.
            string strQuery = "VSMD:STATus?";
            AnalyseReturnValueHandler<MoveStatus> analyseReturnValueHandler = new AnalyseReturnValueHandler<MoveStatus>((string[] returnValue, out MoveStatus result) =>
            {
                result = new MoveStatus();
                if (returnValue[0].Length > 0)
                {
                    string[] temp = returnValue[0].Split(',');
                    result.Speed = double.Parse(temp[0]);
                    result.Position = double.Parse(temp[1]);
                    result.State = int.Parse(temp.Length > 2 ? temp[2] : temp[1]);
                    return true;
                }
                else
                {
                    result = null;
                    return false;
                }
            });
            return OnExecute<MoveStatus>(analyseReturnValueHandler, strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> GetMoveLockEnable()
        {
            // Only "1" means enabled. Any other non-empty text reads as false with success.
            string strQuery = "VSMD:LOCK:ENAbled?";
            AnalyseReturnValueHandler<bool> analyseReturnValueHandler = new AnalyseReturnValueHandler<bool>((string[] returnValue, out bool result) =>
            {
                result = false;
                try
                {
                    if (returnValue != null && returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
                    {
                        result = returnValue[0] == "1";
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
            return OnExecute<bool>(analyseReturnValueHandler, strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="enable"></param>
        /// <returns></returns>
        public iResponse SetMoveLockEnable(bool enable)
        {
            // The flag is sent as "1" or "0", the same form GetMoveLockEnable reads back.
            return OnExecuteCheckError("VSMD:LOCK:ENAbled " + (enable ? "1" : "0"));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> GetMoveLockState()
        {
            // Same "1"-only rule as the other boolean queries.
            string strQuery = "VSMD:LOCK:STATe?";
            AnalyseReturnValueHandler<bool> analyseReturnValueHandler = new AnalyseReturnValueHandler<bool>((string[] returnValue, out bool result) =>
            {
                result = false;
                try
                {
                    if (returnValue != null && returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
                    {
                        result = returnValue[0] == "1";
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
            return OnExecute<bool>(analyseReturnValueHandler, strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="enable"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public iResponse SetMoveLockState(bool enable, MoveAction action)
        {
            // Sends "1" or "0" and then the MoveAction number. For example, enabling with an
            // action of value 2 sends "VSMD:LOCK:STATe 1,2".
            return OnExecuteCheckError(string.Format("VSMD:LOCK:STATe {0},{1}", enable ? "1" : "0", (int)action));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<string[]> GetSystemVersion()
        {
            string strQuery = "SYSTem:VERSion?";
            // AnalyseSystemVersion returns exactly two quote-trimmed strings taken from the first
            // two fields. Any further fields are dropped.
            AnalyseReturnValueHandler<string[]> analyseReturnValueHandler = new AnalyseReturnValueHandler<string[]>(AnalyseSystemVersion);
            return OnExecute<string[]>(analyseReturnValueHandler, strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse Shutdown()
        {
            return OnExecuteCheckError("SYSTem:SHUTdown");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse Restart()
        {
            return OnExecuteCheckError("SYSTem:RESTart");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> GetAutoTimeState()
        {
            // Same "1"-only rule as the other boolean queries.
            string strQuery = "SYSTem:TIMe:AUTo?";
            AnalyseReturnValueHandler<bool> analyseReturnValueHandler = new AnalyseReturnValueHandler<bool>((string[] returnValue, out bool result) =>
            {
                result = false;
                try
                {
                    if (returnValue != null && returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
                    {
                        result = returnValue[0] == "1";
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
            return OnExecute<bool>(analyseReturnValueHandler, strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="isEnabled"></param>
        /// <returns></returns>
        public iResponse SetAutoTimeState(bool isEnabled)
        {
            return OnExecuteCheckError(string.Format("SYSTem:TIMe:AUTO {0}", isEnabled ? 1 : 0));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<DateTime> GetSystemDate()
        {
            string strQuery = "SYSTem:DATe?";
            // Expects "year,month,day". Parts the DateTime constructor rejects, such as month 13,
            // throw inside the try, so the result stays DateTime.MinValue and the call fails. A
            // reply without a comma also fails.
            AnalyseReturnValueHandler<DateTime> analyseReturnValueHandler = new AnalyseReturnValueHandler<DateTime>((string[] returnValue, out DateTime result) =>
            {
                result = DateTime.MinValue;
                try
                {
                    if (returnValue[0].IndexOfAny(new char[] { ',' }, 0) != -1)
                    {
                        string[] temp = returnValue[0].Split(',');
                        if (temp.Length < 3)
                            return false;
                        int year, month, day;
                        if (int.TryParse(temp[0], out year) && int.TryParse(temp[1], out month) && int.TryParse(temp[2], out day))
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
            return OnExecute<DateTime>(analyseReturnValueHandler, strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public iResponse SetSystemDate(DateTime date)
        {
            // The parts are sent unpadded, in the same comma form that GetSystemDate parses.
            return OnExecuteCheckError(string.Format("SYSTem:DATe {0},{1},{2}", date.Year, date.Month, date.Day));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<TimeSpan> GetSystemTime()
        {
            string strQuery = "SYSTem:TIMe?";
            // Expects "hour,minute,second", so "13,5,9" gives 13:05:09. TimeSpan accepts hours
            // above 23: "25,0,0" gives one day and one hour rather than failing.
            AnalyseReturnValueHandler<TimeSpan> analyseReturnValueHandler = new AnalyseReturnValueHandler<TimeSpan>((string[] returnValue, out TimeSpan result) =>
            {
                result = TimeSpan.Zero;
                try
                {
                    if (returnValue[0].IndexOfAny(new char[] { ',' }, 0) != -1)
                    {
                        string[] temp = returnValue[0].Split(',');
                        if (temp.Length < 3)
                            return false;
                        int hour, minute, second;
                        if (int.TryParse(temp[0], out hour) && int.TryParse(temp[1], out minute) && int.TryParse(temp[2], out second))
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
            return OnExecute<TimeSpan>(analyseReturnValueHandler, strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public iResponse SetSystemTime(TimeSpan time)
        {
            // Only Hours, Minutes and Seconds are sent, so days and milliseconds are dropped. A
            // span of one day and two hours, for example, sends "2,0,0".
            return OnExecuteCheckError(string.Format("SYSTem:TIMe {0},{1},{2}", time.Hours, time.Minutes, time.Seconds));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<int> GetBrightness()
        {
            string strQuery = "SYSTem:BRIGhtness?";
            // int.TryParse sets result to 0 when it fails, so the -1 set first survives only when
            // the reply array is null or empty.
            AnalyseReturnValueHandler<int> analyseReturnValueHandler = new AnalyseReturnValueHandler<int>((string[] returnValue, out int result) =>
            {
                result = -1;
                try
                {
                    if (returnValue != null && returnValue.Length > 0 && int.TryParse(returnValue[0], out result))
                    {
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
            return OnExecute<int>(analyseReturnValueHandler, strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="value">0~100</param>
        /// <returns></returns>
        public iResponse SetBrightness(int value)
        {
            // Clamped to 0–100 like SetImageQuality, with no error for out-of-range input.
            if (value < 0)
            {
                value = 0;
            }
            if (value > 100)
            {
                value = 100;
            }
            return OnExecuteCheckError(string.Format("SYSTem:BRIGhtness {0}", value));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<string[]> GetWLANInfo()
        {
            string strQuery = "SYSTem:WLAN?";
            // The full split array is assigned before the length check. A reply with commas but
            // fewer than seven fields returns false while result still holds those fields.
            AnalyseReturnValueHandler<string[]> analyseReturnValueHandler = new AnalyseReturnValueHandler<string[]>((string[] returnValue, out string[] result) =>
            {
                result = null;
                try
                {
                    if (returnValue != null && returnValue.Length > 0 && returnValue[0].IndexOfAny(new char[] { ',' }, 0) != -1)
                    {
                        result = returnValue[0].Split(',');
                        return result.Length >= 7;
                    }
                    else
                        return false;
                }
                catch (Exception)
                {
                    return false;
                }
            });
            return OnExecute<string[]>(analyseReturnValueHandler, strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> GetWLANState()
        {
            string strQuery = "SYSTem:WLAN:STATe?";
            AnalyseReturnValueHandler<bool> analyseReturnValueHandler = new AnalyseReturnValueHandler<bool>((string[] returnValue, out bool result) =>
            {
                result = false;
                try
                {
                    if (returnValue != null && returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
                    {
                        result = returnValue[0] == "1";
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
            return OnExecute<bool>(analyseReturnValueHandler, strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="isEnabled"></param>
        /// <returns></returns>
        public iResponse SetWLANState(bool isEnabled)
        {
            return OnExecuteCheckError(string.Format("SYSTem:WLAN:STATe {0}", isEnabled ? 1 : 0));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public iResponse ConnectWLAN(string name, string password = null)
        {
            // A null or empty password sends only the name. Otherwise name and password are joined
            // by a comma, and neither is quoted.
            if (string.IsNullOrEmpty(password))
            {
                return OnExecuteCheckError("SYSTem:WLAN:CONNect " + name);
            }
            else
            {
                return OnExecuteCheckError("SYSTem:WLAN:CONNect " + name + "," + password);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse DisconnectWLAN()
        {
            return OnExecuteCheckError("SYSTem:WLAN:DISConnect");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetWLANSSID()
        {
            return InnerGetString("SYSTem:WLAN:SSID?");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<List<string>> GetAllWLANSSID()
        {
            // " ALL" is appended to the SSID query. Each field is quote-trimmed and empty fields
            // are dropped, so "'a',,'b'" gives a and b.
            string strQuery = "SYSTem:WLAN:SSID? ALL";
            AnalyseReturnValueHandler<List<string>> analyseReturnValueHandler = new AnalyseReturnValueHandler<List<string>>((string[] returnValue, out List<string> result) =>
            {
                result = new List<string>();
                try
                {
                    if (returnValue != null && returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
                    {
                        string[] values = returnValue[0].Split(',');
                        foreach (string value in values)
                        {
                            string val = TrimString(value);
                            if (!string.IsNullOrEmpty(val))
                            {
                                result.Add(val);
                            }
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
            return OnExecute<List<string>>(analyseReturnValueHandler, strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> GetWLANDHCP()
        {
            // Same "1"-only rule as the other boolean queries.
            string strQuery = "SYSTem:WLAN:DHCP?";
            AnalyseReturnValueHandler<bool> analyseReturnValueHandler = new AnalyseReturnValueHandler<bool>((string[] returnValue, out bool result) =>
            {
                result = false;
                try
                {
                    if (returnValue != null && returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
                    {
                        result = returnValue[0] == "1";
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
            return OnExecute<bool>(analyseReturnValueHandler, strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="isEnabled"></param>
        /// <returns></returns>
        public iResponse SetWLANDHCP(bool isEnabled)
        {
            return OnExecuteCheckError(string.Format("SYSTem:WLAN:DHCP {0}", isEnabled ? 1 : 0));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetWLANAddress()
        {
            return InnerGetString("SYSTem:WLAN:ADDRess?");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="ip"></param>
        /// <returns></returns>
        public iResponse SetWLANAddress(string ip)
        {
            return OnExecuteCheckError("SYSTem:WLAN:ADDRess " + ip);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetWLANMask()
        {
            return InnerGetString("SYSTem:WLAN:MASK?");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="mask"></param>
        /// <returns></returns>
        public iResponse SetWLANMask(string mask)
        {
            return OnExecuteCheckError("SYSTem:WLAN:MASK " + mask);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetWLANGateway()
        {
            return InnerGetString("SYSTem:WLAN:GATeway?");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="gateway"></param>
        /// <returns></returns>
        public iResponse SetWLANGateway(string gateway)
        {
            return OnExecuteCheckError("SYSTem:WLAN:GATeway " + gateway);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetWLANMac()
        {
            return InnerGetString("SYSTem:WLAN:MAC?");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> GetBluetoothState()
        {
            string strQuery = "SYSTem:BLUEtooth:STATe?";
            // Same "1"-only rule as the other boolean queries.
            AnalyseReturnValueHandler<bool> analyseReturnValueHandler = new AnalyseReturnValueHandler<bool>((string[] returnValue, out bool result) =>
            {
                result = false;
                try
                {
                    if (returnValue != null && returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
                    {
                        result = returnValue[0] == "1";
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
            return OnExecute<bool>(analyseReturnValueHandler, strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="isEnabled"></param>
        /// <returns></returns>
        public iResponse SetBluetoothState(bool isEnabled)
        {
            return OnExecuteCheckError(string.Format("SYSTem:BLUEtooth:STATe {0}", isEnabled ? 1 : 0));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetBluetoothName()
        {
            return InnerGetString("SYSTem:BLUEtooth:NAMe?");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public iResponse SetBluetoothName(string name)
        {
            return OnExecuteCheckError("SYSTem:BLUEtooth:NAMe " + name);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetBluetoothMac()
        {
            return InnerGetString("SYSTem:BLUEtooth:MAC?");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> GetQuickSettingsVisibility()
        {
            string strQuery = "SYSTem:QS:VISibility?";
            // Same "1"-only rule as the other boolean queries.
            AnalyseReturnValueHandler<bool> analyseReturnValueHandler = new AnalyseReturnValueHandler<bool>((string[] returnValue, out bool result) =>
            {
                result = false;
                try
                {
                    if (returnValue != null && returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
                    {
                        result = returnValue[0] == "1";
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
            return OnExecute<bool>(analyseReturnValueHandler, strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="isVisible"></param>
        /// <returns></returns>
        public iResponse SetQuickSettingsVisibility(bool isVisible)
        {
            return OnExecuteCheckError(string.Format("SYSTem:QS:VISibility {0}", isVisible ? 1 : 0));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetLogo()
        {
            return InnerGetString("DIAGnostic:LOGO?");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="logoName"></param>
        /// <returns></returns>
        public iResponse SetLogo(string logoName)
        {
            return OnExecuteCheckError("DIAGnostic:LOGO " + logoName);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> GetBluetoothTestServer()
        {
            string strQuery = "DIAGnostic:BLUEtooth:SERver?";
            // Same "1"-only rule as the other boolean queries.
            AnalyseReturnValueHandler<bool> analyseReturnValueHandler = new AnalyseReturnValueHandler<bool>((string[] returnValue, out bool result) =>
            {
                result = false;
                try
                {
                    if (returnValue != null && returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
                    {
                        result = returnValue[0] == "1";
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
            return OnExecute<bool>(analyseReturnValueHandler, strQuery);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="isOpen"></param>
        /// <returns></returns>
        public iResponse SetBluetoothTestServer(bool isOpen)
        {
            return OnExecuteCheckError(string.Format("DIAGnostic:BLUEtooth:SERver {0}", isOpen ? 1 : 0));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="isStart"></param>
        /// <returns></returns>
        public iResponse SetAudioRecord(bool isStart)
        {
            // true sends 1 and false sends 0.
            return OnExecuteCheckError(string.Format("DIAGnostic:AUDio:RECord {0}", isStart ? 1 : 0));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse PlayAudio()
        {
            return OnExecuteCheckError("DIAGnostic:AUDio:PLAY");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public iResponse<long> GetBootTime()
        {
            string strQuery = "DIAGnostic:BOOT:TIMe?";
            // long.TryParse sets result to 0 when it fails, so a non-numeric reply returns false
            // with 0.
            AnalyseReturnValueHandler<long> analyseReturnValueHandler = new AnalyseReturnValueHandler<long>((string[] returnValue, out long result) =>
            {
                result = 0;
                try
                {
                    if (returnValue != null && returnValue.Length > 0 && long.TryParse(returnValue[0], out result))
                    {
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
            return OnExecute<long>(analyseReturnValueHandler, strQuery);
        }

        #endregion

        #endregion

        #region Utility

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        private iResponse<string> InnerGetString(params string[] cmd)
        {
            // params lets one or more command strings through to OnExecute, though every caller
            // here passes one. AnalyseString removes a wrapping quote pair from the reply.
            AnalyseReturnValueHandler<string> analyseReturnValueHandler = new AnalyseReturnValueHandler<string>(AnalyseString);
            return OnExecute<string>(analyseReturnValueHandler, cmd);
        }

        #region Anal Handle

        /// <summary>
        /// 
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool AnalyseGetIDN(string[] returnValue, out AIRDeviceInfo result)
        {
            // Fields in order are serial, version, name and model, each stripped of one wrapping
            // quote pair. No comma, or fewer than four fields, fails, and result keeps an empty
            // AIRDeviceInfo.
            result = new AIRDeviceInfo();
            if (returnValue[0].IndexOfAny(new char[] { ',' }, 0) != -1)
            {
                try
                {
                    string[] temp = returnValue[0].Split(',');
                    if (temp.Length < 4)
                        return false;
                    result.SerialNumber = TrimString(temp[0]);
                    result.Version = TrimString(temp[1]);
                    result.Name = TrimString(temp[2]);
                    result.Model = TrimString(temp[3]);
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
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool AnalyseImageStream(string[] returnValue, out PreviewImage result)
        {
            // Layout is "timestamp,image". A "null" or empty image field leaves ImageData unset
            // but still succeeds. An unparsable timestamp becomes DateTime.Now inside
            // LongToDateTime rather than failing.
            result = new PreviewImage();
            if (returnValue[0].IndexOfAny(new char[] { ',' }, 0) != -1)
            {
                string[] temp = returnValue[0].Split(',');
                if (temp.Length < 2)
                    return false;

                result.Timestamp = LongToDateTime(temp[0]);

                if (!IsStringNull(temp[1]))
                {
                    result.ImageData = Base64ToBitmap(temp[1]);
                }

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool AnalyseImageAndValue(string[] returnValue, out AnalysisValue result)
        {
            // Layout is "image,value". A "null" value gives NaN rather than failure, and a bad
            // Base64 image throws and is caught as failure.
            result = new AnalysisValue(ImageDataType.Preview);
            try
            {
                if (returnValue[0].IndexOfAny(new char[] { ',' }, 0) != -1)
                {
                    string[] temp = returnValue[0].Split(',');
                    if (temp.Length > 1)
                    {
                        if (!IsStringNull(temp[0]))
                        {
                            result.ImageData = Base64ToBitmap(temp[0]);
                        }
                        if (IsStringNull(temp[1]))
                        {
                            result.Value = double.NaN;
                        }
                        else
                        {
                            result.Value = temp[1].ICStringToDouble();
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
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool AnalyseAllPreviewData(string[] returnValue, out AllAnalysisData result)
        {
            // Index map: 0 image, 1 value, 2 category, 3 confidence, 4–7 zone, 8 lower, 9 higher,
            // 10 division. Rectangle takes the zone as x, y, width and height, in that order.
            result = new AllAnalysisData(ImageDataType.Preview);
            try
            {
                if (returnValue[0].IndexOfAny(new char[] { ',' }, 0) != -1)
                {
                    string[] temp = returnValue[0].Split(',');
                    if (temp.Length < 11)
                        return false;
                    if (!IsStringNull(temp[0]))
                    {
                        result.ImageData = Base64ToBitmap(temp[0]);
                    }
                    if (IsStringNull(temp[1]))
                    {
                        result.Value = double.NaN;
                    }
                    else
                    {
                        result.Value = temp[1].ICStringToDouble();
                    }
                    result.Category = TrimString(temp[2]);
                    result.Confidence = TrimString(temp[3]);
                    result.RecongizationZone = new Rectangle(temp[4].ICStringToInt32(), temp[5].ICStringToInt32(), temp[6].ICStringToInt32(), temp[7].ICStringToInt32());
                    result.Lower = temp[8].ICStringToDouble();
                    result.Higher = temp[9].ICStringToDouble();
                    result.Division = temp[10].ICStringToDouble();
                    return true;
                }
                else
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool AnalyseAllPreviewDataV1(string[] returnValue, out AllAnalysisDataV1 result)
        {
            // Layout is "image,message". A "null" or empty message field gives an empty
            // GageAnalysis rather than failure. The message text is quote-trimmed before Base64
            // decoding.
            result = new AllAnalysisDataV1(ImageDataType.Preview);
            try
            {
                if (returnValue[0].IndexOfAny(new char[] { ',' }, 0) != -1)
                {
                    string[] temp = returnValue[0].Split(',');
                    if (temp.Length < 2)
                    {
                        return false;
                    }

                    if (!IsStringNull(temp[0]))
                    {
                        result.ImageData = Base64ToBitmap(temp[0]);
                    }

                    if (!IsStringNull(temp[1]))
                    {
                        byte[] unserializedData = Convert.FromBase64String(TrimString(temp[1]));
                        using (MemoryStream ms = new MemoryStream(unserializedData))
                        {
                            result.AllAnalysisResult = Serializer.Deserialize<GageAnalysis>(ms);
                        }
                    }
                    else
                    {
                        result.AllAnalysisResult = new GageAnalysis();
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
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool AnalyseAnalysisImageAndValue(string[] returnValue, out AnalysisValue result)
        {
            // Layout is "timestamp,image,value", so each index is one past the preview parser's.
            result = new AnalysisValue(ImageDataType.Analysis);
            try
            {
                if (returnValue[0].IndexOfAny(new char[] { ',' }, 0) != -1)
                {
                    string[] temp = returnValue[0].Split(',');
                    if (temp.Length < 3)
                        return false;
                    result.Timestamp = LongToDateTime(temp[0]);
                    if (!IsStringNull(temp[1]))
                    {
                        result.ImageData = Base64ToBitmap(temp[1]);
                    }
                    if (IsStringNull(temp[2]))
                    {
                        result.Value = double.NaN;
                    }
                    else
                    {
                        result.Value = temp[2].ICStringToDouble();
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
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool AnalyseAllAnalysisData(string[] returnValue, out AllAnalysisData result)
        {
            // Index map: 0 timestamp, 1 image, 2 value, 3 category, 4 confidence, 5–8 zone, 9
            // lower, 10 higher, 11 division.
            result = new AllAnalysisData(ImageDataType.Analysis);
            try
            {
                if (returnValue[0].IndexOfAny(new char[] { ',' }, 0) != -1)
                {
                    string[] temp = returnValue[0].Split(',');
                    if (temp.Length < 12)
                        return false;
                    result.Timestamp = LongToDateTime(temp[0]);
                    if (!IsStringNull(temp[1]))
                    {
                        result.ImageData = Base64ToBitmap(temp[1]);
                    }
                    if (IsStringNull(temp[2]))
                    {
                        result.Value = double.NaN;
                    }
                    else
                    {
                        result.Value = temp[2].ICStringToDouble();
                    }
                    result.Category = TrimString(temp[3]);
                    result.Confidence = TrimString(temp[4]);
                    result.RecongizationZone = new Rectangle(temp[5].ICStringToInt32(), temp[6].ICStringToInt32(), temp[7].ICStringToInt32(), temp[8].ICStringToInt32());
                    result.Lower = temp[9].ICStringToDouble();
                    result.Higher = temp[10].ICStringToDouble();
                    result.Division = temp[11].ICStringToDouble();
                    return true;
                }
                else
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool AnalyseAllAnalysisDataV1(string[] returnValue, out AllAnalysisDataV1 result)
        {
            // Layout is "timestamp,image,message". Here the message field goes to Base64 decoding
            // without TrimString, unlike the preview V1 parser, so a quoted field fails to decode
            // and the call returns false.
            result = new AllAnalysisDataV1(ImageDataType.Analysis);
            try
            {

                if (returnValue[0].IndexOfAny(new char[] { ',' }, 0) != -1)
                {
                    string[] temp = returnValue[0].Split(',');
                    if (temp.Length < 3)
                        return false;
                    result.Timestamp = LongToDateTime(temp[0]);
                    if (!IsStringNull(temp[1]))
                    {
                        result.ImageData = Base64ToBitmap(temp[1]);
                    }
                    if (IsStringNull(temp[2]))
                    {
                        result.AllAnalysisResult = new GageAnalysis();
                    }
                    else
                    {
                        byte[] unserializedData = Convert.FromBase64String(temp[2]);

                        //将序列化数据反序列化
                        using (MemoryStream ms = new MemoryStream(unserializedData))
                        {
                            result.AllAnalysisResult = Serializer.Deserialize<GageAnalysis>(ms);
                        }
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
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool AnalyseString(string[] returnValue, out string result)
        {
            // An empty first line fails with result "". Otherwise one wrapping pair of single or
            // double quotes is removed and the call succeeds.
            if (returnValue[0].Length > 0)
            {
                result = TrimString(returnValue[0]);
                return true;
            }
            else
            {
                result = "";
                return false;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool AnalyseLicense(string[] returnValue, out LicenseInfo result)
        {
            // Returns true whenever a reply line exists, even when the state cannot be parsed or
            // fewer than two fields arrive, in which case result stays null. Details are decoded
            // from the second field only when the state is OK, so other states leave Detaile
            // unset.
            result = null;
            try
            {
                if (returnValue?.Length > 0)
                {
                    string[] temp = returnValue[0].Split(',');
                    if (temp.Length > 1 && !IsStringNull(temp[0]))
                    {
                        LicenseState status;
                        if (Enum.TryParse<LicenseState>(temp[0], out status))
                        {
                            result = new LicenseInfo() { State = status };
                            if (status == LicenseState.OK) //需要返回详情
                            {
                                byte[] unserializedData = Convert.FromBase64String(temp[1]);

                                //将序列化数据反序列化
                                using (MemoryStream ms = new MemoryStream(unserializedData))
                                {
                                    result.Detaile = Serializer.Deserialize<GageLicense>(ms);
                                }
                            }
                        }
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
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool AnalyseSystemVersion(string[] returnValue, out string[] result)
        {
            // Fails when there is no comma or fewer than two fields, leaving result null.
            result = null;
            try
            {
                if (returnValue[0].IndexOfAny(new char[] { ',' }, 0) != -1)
                {
                    string[] temp = returnValue[0].Split(',');
                    if (temp.Length < 2)
                        return false;
                    result = new string[] { TrimString(temp[0]), TrimString(temp[1]) };
                    return true;
                }
                else
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        /// <summary>
        /// 
        /// </summary>
        /// <param name="timestamp"></param>
        /// <returns></returns>
        private DateTime LongToDateTime(string timestamp)
        {
            // The timestamp is milliseconds since the Unix epoch. "1000", for example, gives the
            // epoch in local time plus one second. An empty string is replaced by a fixed literal,
            // and unparsable text returns DateTime.Now.
            try
            {
                double temp = 0d;
                string realTimestamp = string.IsNullOrEmpty(timestamp) ? "1631846208828" : timestamp;

                if (realTimestamp.ICStringToDouble(out temp))
                {
                    // The epoch is converted with the machine's current time zone, so the result
                    // is local time, not UTC.
                    DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
                    return startTime.AddMilliseconds(temp);
                }
                return DateTime.Now;
            }
            catch (Exception)
            {
                return DateTime.Now;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="base64str"></param>
        /// <returns></returns>
        private byte[] Base64ToBitmap(string base64str)
        {
            // Returns the bytes decoded from Base64, with no image decoding. FormatException from
            // malformed Base64 is not among the caught types and reaches the caller.
            MemoryStream ms = null;
            try
            {
                using (ms = new MemoryStream(Convert.FromBase64String(base64str)))
                {
                    return ms.ToArray();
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

        /// <summary>
        /// 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsStringNull(string value)
        {
            // Treats null, empty and the literal text null in any letter case as missing. So
            // "NULL" counts, but " null" with a leading space does not.
            return value == null || value.Equals("null", StringComparison.OrdinalIgnoreCase) || value == string.Empty;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        private string TrimString(string result)
        {
            //去除多余字符
            if (!string.IsNullOrEmpty(result))
            {
                // Quotes are removed only when the whole text starts and ends with the same quote
                // kind. Trim then strips every repeated quote at both ends, so "''a''" becomes a.
                // Single quotes are checked before double quotes, so "'\"a\"'" loses both layers.
                if (Regex.IsMatch(result, @"(^['].*[']$)"))
                {
                    result = result.Trim('\'');
                }
                if (Regex.IsMatch(result, "(^[\"].*[\"]$)"))
                {
                    result = result.Trim('\"');
                }
                return result;
            }
            return result;
        }

        private string AddApostropheToParameter(string result)
        {
            // Plain wrapping: abc becomes 'abc'. The text is sent as is between the two quotes.
            return "'" + result + "'";
        }

        /// <summary>
        /// Only a command containing :ECHO is repeated at the front. Failure always carries code
        /// 999. Each part ends with a comma, so ("X", false, "") gives "ERROR,999," and ("A:ECHO",
        /// true, "r") gives "A:ECHO,OK,r,".
        /// </summary>
        private string BuildCommondReturnValue(string commond, bool isSuccess = true, string result = "")
        {
            StringBuilder sb = new StringBuilder();
            if (commond.Contains(":ECHO"))
            {
                sb.Append(commond);
                sb.Append(",");
            }
            sb.Append(isSuccess ? "OK," : "ERROR,999,");
            if (!string.IsNullOrEmpty(result))
            {
                sb.Append(result);
                sb.Append(",");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns null for a null input, or when protobuf-net throws during serialization.
        /// Otherwise it returns the message bytes that SetMeterInfo then encodes as Base64.
        /// </summary>
        private byte[] SerializerMeterInfo(MeterInfo meterInfo)
        {
            try
            {
                //Inspection specific serialized data
                if (meterInfo != null)
                {
                    byte[] serializedData = null;

                    //Serialization storage object
                    using (MemoryStream ms = new MemoryStream())
                    {
                        Serializer.Serialize(ms, meterInfo);
                        serializedData = ms.ToArray();
                    }
                    return serializedData;
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Same contract as SerializerMeterInfo, for GasRegulatorMeterInfo: null input or a
        /// serialization exception gives null.
        /// </summary>
        private byte[] SerializerGasRegulatorMeterInfo(GasRegulatorMeterInfo meterInfo)
        {
            try
            {
                //Inspection specific serialized data
                if (meterInfo != null)
                {
                    byte[] serializedData = null;

                    //Serialization storage object
                    using (MemoryStream ms = new MemoryStream())
                    {
                        Serializer.Serialize(ms, meterInfo);
                        serializedData = ms.ToArray();
                    }
                    return serializedData;
                }
            }
            catch
            {
            }

            return null;
        }
        #endregion

    }
}
