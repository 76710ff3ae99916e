/*
 * Drives a PCB-type measuring and temperature-control board over a text command channel. Every
 * public method builds one command string and hands it to the inherited OnExecute,
 * OnExecuteCheckError or ElectricalTransmissionInstruction helpers. For queries it also supplies
 * an AnalyseReturnValueHandler delegate that splits the first reply line into fields and fills a
 * typed result, reporting false when the reply is too short or a field will not parse. Controller
 * diagnostics are read as single fields from one of three RUNinfo? pages, so each getter costs its
 * own round trip. Low-level CPPI calls carry binary frames as base64 and read single-precision
 * values at fixed byte offsets of one shared status block. The static VID/PID pair, shared by
 * every instance, drives USB discovery, and IsExist recognises a connected board by its version
 * string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO.Ports;

using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;

using Selbera.Comm.Commander;
using Selbera.Comm.Commander.CPPI;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;

using Selbera.Comm.Devices.PCB.Data;
using EnumDescription = Selbera.Comm.Devices.TCB_P.EnumDescription;

using Selbera.Domain.DataProcessing;
using Newtonsoft.Json;


using ProtoBuf;
using Selbera.IO.USB;

namespace Selbera.Comm.Devices.PCB
{
    /// <summary>
    /// Connection handling comes from PCBBase. The seven constructors only forward their arguments
    /// (network address, serial port settings, USB identifiers with a location, a settings object
    /// or an existing client) to the matching base constructor, so this class adds commands and
    /// reply parsing, not transport.
    /// </summary>
    [Serializable]
    public class PCB : PCBBase
    {
        /// <summary>
        /// Vendor id searched by GetAllOnlineUSBDevices. It is static, so a change made through VID
        /// applies to every PCB instance in the process and to every later scan.
        /// </summary>
        private static int _vid = 0x2E19;
        /// <summary>
        /// Product id paired with _vid for USB discovery. Like _vid it is process-wide rather than
        /// per device, and changing one without the other searches for a different id pair.
        /// </summary>
        private static int _pid = 0x0343;

        /// <summary>
        /// 初始化一个<see cref="PCB"/>的实例。
        /// </summary>
        public PCB(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented) { }

        /// <summary>
        /// 初始化一个<see cref="PCB"/>的实例。
        /// </summary>
        public PCB(IPAddress ipAddress, int port)
            : base(ipAddress, port) { }

        /// <summary>
        /// 初始化一个<see cref="PCB"/>的实例。
        /// </summary>
        public PCB(string serialPortName, int baudrate, int databits,
            StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity) { }

        /// <summary>
        /// 初始化一个<see cref="PCB"/>的实例。
        /// </summary>
        public PCB(string serialPortName)
            : base(serialPortName) { }

        /// <summary>
        /// 初始化一个<see cref="PCB"/>的实例。
        /// </summary>
        public PCB(ushort vid, ushort pid, string location)
            : base(vid, pid, location) { }

        /// <summary>
        /// 初始化一个<see cref="PCB"/>的实例。
        /// </summary>
        public PCB(CommSettings settings)
            : base(settings) { }

        /// <summary>
        /// 初始化一个<see cref="PCB"/>的实例。
        /// </summary>
        public PCB(ICommClient commInstance)
            : base(commInstance) { }

        /// <summary>
        /// USB设备VID(十六进制）
        /// </summary>
        public static int VID
        {
            set
            {
                // Any int is stored as given, and it takes effect on the next
                // GetAllOnlineUSBDevices call.
                _vid = value;
            }
            get
            {
                // Reads the shared static field, so every instance sees the same value.
                return _vid;
            }
        }

        /// <summary>
        /// USB设备PID(十六进制)
        /// </summary>
        public static int PID
        {
            set
            {
                // Any int is stored as given. It pairs with _vid in the next device search.
                _pid = value;
            }
            get
            {
                // Returns the shared static value, identical for all instances.
                return _pid;
            }
        }

        /// <summary>
        /// 获取指定USB设备列表。
        /// </summary>
        /// <returns>非空的USB设备列表。</returns>
        public static List<Selbera.IO.USB.DeviceProperties> GetAllOnlineUSBDevices()
        {
            // A fresh list is built on every call, so results from earlier scans never accumulate
            // in what the caller receives.
            List<Selbera.IO.USB.DeviceProperties> usbDeviceProperties = new List<IO.USB.DeviceProperties>();
            // USBDevice.Find receives the current static _vid and _pid and fills the list through
            // its ref parameter. The method returns the list exactly as Find leaves it, so callers
            // should check its Count before picking a device.
            Selbera.IO.USB.USBDevice.Find(_vid, _pid, ref usbDeviceProperties);
            return usbDeviceProperties;
        }


        /// <summary>
        /// 构建设备。
        /// <para> 设置基础设备信息。 </para>
        /// </summary>
        protected override void ConstructDefaultInfo()
        {
            // Base defaults are applied first so that the Name assignment below replaces whatever
            // name the base sets instead of being overwritten by it. Swapping the two lines would
            // leave the base's name in place.
            base.ConstructDefaultInfo();
            // Fixed display name for every instance of this class, whatever connection it was
            // built with.
            Name = "PCB";
        }


        private bool isPCB(string versionPrefix)
        {
            // Case-insensitive substring test. The prefix is upper-cased and accepted if it
            // contains PCB or GTC anywhere, so a reply such as "pcb_v1.0" passes and one
            // containing neither fragment fails. A null prefix throws on ToUpper.
            if (versionPrefix.ToUpper().Contains("PCB") ||
                versionPrefix.ToUpper().Contains("GTC")) return true;
            return false;
        }

        /// <summary>
        /// 当前连接是否存在
        /// </summary>
        /// <returns>存在返回true，否则false.</returns>
        public override bool IsExist()
        {
            // Detection costs one GetVersion round trip. A failed query and a version string from
            // another kind of board both lead to false, so a live connection to a different device
            // is rejected as well as a dead one.
            iResponse<string> response = GetVersion();
            if (response.IsCorrect)
            {
                // Reached only when the version reply parsed correctly, so Result holds the
                // board's own version text.
                if (isPCB(response.Result))
                {
                    return true;
                }
            }
            return false;
        }

        //CMD-2.5 : SENS:ELEC:CHIT <i_type1>,<i_type2>,<i_type3>,<i_type4>
        /// <summary>
        /// 设置四个通道的电量类型
        /// </summary>
        /// <param name="itemTypeCH1">校准类型</param>
        /// <param name="itemTypeCH2">校准类型</param>
        /// <param name="itemTypeCH3">校准类型</param>
        /// <param name="itemTypeCH4">校准类型</param>
        /// <returns>成功返回true，失败返回false</returns>
        public iResponse SetElectricityItemTypes(ElectricityItemType itemTypeCH1, ElectricityItemType itemTypeCH2,
            ElectricityItemType itemTypeCH3, ElectricityItemType itemTypeCH4)
        {
            // The four enum values are inserted by their names in channel order 1 to 4. For
            // example, members named A, B, C and D give "SENSe:ELECtricity:CHITems A,B,C,D". No
            // channel can be left out, because the command always carries all four.
            string cmdString = string.Format("SENSe:ELECtricity:CHITems {0},{1},{2},{3}", itemTypeCH1, itemTypeCH2, itemTypeCH3, itemTypeCH4);
            // The outcome is an iResponse, not a bool. Callers read IsCorrect to see whether the
            // device accepted the types.
            return OnExecuteCheckError(cmdString);
        }

        //CMD-2.6 : SENS:ELEC:CHIT1 <i_type>
        /// <summary>
        /// 设置通道电量类型
        /// </summary>
        /// <param name="channelCode">通道</param>
        /// <param name="itemType">电量类型</param>
        /// <returns>成功返回true，失败返回false</returns>
        public iResponse SetElectricityItemType(ChannelEnum channelCode, ElectricityItemType itemType)
        {
            // The channel number is the enum's integer value appended straight to the keyword. A
            // channel value of 3 with an item named X gives "SENSe:ELECtricity:CHITem3 X", a
            // single-channel form of the four-channel command above.
            string cmdString = "SENSe:ELECtricity:CHITem" + ((int)channelCode) + " " + itemType.ToString();
            return OnExecuteCheckError(cmdString);
        }

        #region // 全通道输出值 //
        /// <summary>
        /// Lets each reply field be converted in one expression. The out flag carries
        /// DataConverter.ICStringToDouble's success, and the return value is whatever that
        /// converter wrote.
        /// </summary>
        private double ParseToDouble(string icStr, out bool IsParse)
        {
            IsParse = false;
            // MinValue is only the value before the call. Because d is an out argument,
            // ICStringToDouble must assign it, so the returned number always comes from the
            // converter, even on a failed parse.
            double d = double.MinValue;
            IsParse = DataConverter.ICStringToDouble(icStr, out d);
            return d;
        }

        //CMD-5.3 : MEASure:AEINfo?
        /// <summary>
        /// 所有通道输出值
        /// eg. <code>
        ///  result:AllMeasureValueItem =GetAllMeasureValue().Result;
        /// 或者
        /// iResponse<AllMeasureValueItem> response = GetAllMeasureValue();
        /// if (response.IsCorrect)
        /// {
        ///     AllMeasureValueItem result = response.Result;
        /// }
        /// </code>
        /// </summary>
        /// <returns>iResponse&lt;AllMeasureValueItem&gt;格式的AllMeasureValueItem指示获取成功，iResponse为非正确格式，且IsCorrect=false获取失败</returns>
        public iResponse<AllMeasureValueItem> GetAllMeasureValue()
        {
            // Query for the normal-mode readout of all channels. Its reply layout differs from the
            // identification-mode readout further down.
            string cmdString = "MEASure:AEINfo?";
            AnalyseReturnValueHandler<AllMeasureValueItem> handler = delegate(string[] returnValue, out AllMeasureValueItem result)
            {
                result = new AllMeasureValueItem();
                // Only the first reply line is used. It must split into at least 30
                // comma-separated fields; with fewer, the handler fails and the result is an empty
                // AllMeasureValueItem. Fields past index 29 are ignored.
                string[] strItems = returnValue[0].Split(',');
                if (strItems.Length < 30)
                {
                    return false;
                }

                bool isICString = true;
                // Fields 0 to 19 come in blocks of four per source (EXT, then channels 1 to 4):
                // processed value, original value, cold-junction processed value, cold-junction
                // original value. Channel n therefore starts at 4·n, e.g. channel 2 at field 8 and
                // channel 4 at field 16.
                result.EXTElectricSignalValue = ParseToDouble(strItems[0], out isICString);
                result.EXTElectricSignalOriginalValue = ParseToDouble(strItems[1], out isICString);
                result.EXTCoolJunctionElectricSignalValue = ParseToDouble(strItems[2], out isICString);
                result.EXTCoolJunctionElectricSignalOriginalValue = ParseToDouble(strItems[3], out isICString);
                result.Ch1ElectricSignalValue = ParseToDouble(strItems[4], out isICString);
                result.Ch1ElectricSignalOriginalValue = ParseToDouble(strItems[5], out isICString);
                result.Ch1CoolJunctionElectricSignalValue = ParseToDouble(strItems[6], out isICString);
                result.Ch1CoolJunctionElectricSignalOriginalValue = ParseToDouble(strItems[7], out isICString);
                result.Ch2ElectricSignalValue = ParseToDouble(strItems[8], out isICString);
                result.Ch2ElectricSignalOriginalValue = ParseToDouble(strItems[9], out isICString);
                result.Ch2CoolJunctionElectricSignalValue = ParseToDouble(strItems[10], out isICString);
                result.Ch2CoolJunctionElectricSignalOriginalValue = ParseToDouble(strItems[11], out isICString);
                result.Ch3ElectricSignalValue = ParseToDouble(strItems[12], out isICString);
                result.Ch3ElectricSignalOriginalValue = ParseToDouble(strItems[13], out isICString);
                result.Ch3CoolJunctionElectricSignalValue = ParseToDouble(strItems[14], out isICString);
                result.Ch3CoolJunctionElectricSignalOriginalValue = ParseToDouble(strItems[15], out isICString);
                result.Ch4ElectricSignalValue = ParseToDouble(strItems[16], out isICString);
                result.Ch4ElectricSignalOriginalValue = ParseToDouble(strItems[17], out isICString);
                result.Ch4CoolJunctionElectricSignalValue = ParseToDouble(strItems[18], out isICString);
                result.Ch4CoolJunctionElectricSignalOriginalValue = ParseToDouble(strItems[19], out isICString);
                // Field 20 is not numeric. Its raw text is handed to the ElectricException
                // constructor instead of ParseToDouble.
                result.Exception = new ElectricException(strItems[20]);
                // Fields 21 to 29 hold the supply and board readings named by each property, in
                // this fixed order. A device that reorders them would silently fill the wrong
                // properties, since nothing is checked but the field count.
                result.Total24V = ParseToDouble(strItems[21], out isICString);
                result.TemPAD = ParseToDouble(strItems[22], out isICString);
                result.Ch2_24V = ParseToDouble(strItems[23], out isICString);
                result.Ch3_24V = ParseToDouble(strItems[24], out isICString);
                result.Positive205V = ParseToDouble(strItems[25], out isICString);
                result.Negative205V = ParseToDouble(strItems[26], out isICString);
                result.Positive5V = ParseToDouble(strItems[27], out isICString);
                result.Negative5V = ParseToDouble(strItems[28], out isICString);
                result.Total508V = ParseToDouble(strItems[29], out isICString);
                return isICString;
            };
            // OnExecute sends the query and pairs it with the handler that turns the first reply
            // line into the result.
            return OnExecute(handler, cmdString);
        }
        #endregion

        #region //进入识别模式
        /// <summary>
        /// 进入识别模式
        /// </summary>
        public iResponse SetGetIntoItemDiagnosed(CalibrationChannelCodeEnum channelCode)
        {
            // The calibration channel's integer value becomes the argument, e.g. a value of 1
            // gives "DIAGnostic:ELECtricity:IDIagnosis 1". SetEndItemDiagnosed sends 255 through
            // the same command to leave the mode.
            string cmdString = "DIAGnostic:ELECtricity:IDIagnosis " + ((int)channelCode);
            return OnExecuteCheckError(cmdString);
        }

        /// <summary>
        /// 退出识别模式
        /// </summary>
        /// <returns></returns>
        public iResponse SetEndItemDiagnosed()
        {
            // 255 is concatenated as text, giving "DIAGnostic:ELECtricity:IDIagnosis 255". This is
            // the exit counterpart of SetGetIntoItemDiagnosed and is normally sent after the
            // identification-mode readings are done.
            string cmdString = "DIAGnostic:ELECtricity:IDIagnosis " + 255;
            return OnExecuteCheckError(cmdString);
        }
        #endregion


        #region //采样值校准 相关命令

        #region //CMD-6.54 识别模式下 所有通道输出值
        /// <summary>
        /// 获取所有通道输出赋值
        /// </summary>
        /// <returns></returns>
        public iResponse<AllMeasureRealValueItem> GetAllMeasureRealValue()
        {
            // Readout used in identification mode. It needs at least 28 comma fields and its field
            // order is unrelated to MEASure:AEINfo?.
            string cmdString = "DIAGnostic:ELECtricity:IDIRead?";
            AnalyseReturnValueHandler<AllMeasureRealValueItem> handler = delegate(string[] returnValue, out AllMeasureRealValueItem result)
            {
                result = new AllMeasureRealValueItem();
                // Only the first reply line is split. With fewer than 28 fields the handler fails
                // and the result is an empty AllMeasureRealValueItem.
                string[] strItems = returnValue[0].Split(',');
                if (strItems.Length < 28)
                {
                    return false;
                }

                bool isICString = true;
                // Field 0 is kept as raw text. Fields 1 to 16 are final/original pairs in the
                // order channel 2, 3, 4, 5, cold end A, cold end B, channel 1, channel 1 cold end.
                // For example, channel 4's final value is field 5 and channel 1's original value
                // is field 14.
                result.State = strItems[0];
                result.Ch2FinalValue = ParseToDouble(strItems[1], out isICString);
                result.Ch2OriginalValue = ParseToDouble(strItems[2], out isICString);
                result.Ch3FinalValue = ParseToDouble(strItems[3], out isICString);
                result.Ch3OriginalValue = ParseToDouble(strItems[4], out isICString);
                result.Ch4FinalValue = ParseToDouble(strItems[5], out isICString);
                result.Ch4OriginalValue = ParseToDouble(strItems[6], out isICString);
                result.Ch5FinalValue = ParseToDouble(strItems[7], out isICString);
                result.Ch5OriginalValue = ParseToDouble(strItems[8], out isICString);
                result.ChACoolEndFinalValue = ParseToDouble(strItems[9], out isICString);
                result.ChACoolEndOriginalValue = ParseToDouble(strItems[10], out isICString);
                result.ChBCoolEndFinalValue = ParseToDouble(strItems[11], out isICString);
                result.ChBCoolEndOriginalValue = ParseToDouble(strItems[12], out isICString);
                result.Ch1FinalValue = ParseToDouble(strItems[13], out isICString);
                result.Ch1OriginalValue = ParseToDouble(strItems[14], out isICString);
                result.Ch1CoolEndFinalValue = ParseToDouble(strItems[15], out isICString);
                result.Ch1CoolEndOriginalValue = ParseToDouble(strItems[16], out isICString);
                // Field 17 is a timestamp, parsed as a double like the readings around it.
                result.Ch1SampleTimestampValue = ParseToDouble(strItems[17], out isICString);
                // Field 18 is raw exception text, the counterpart of field 20 in
                // GetAllMeasureValue.
                result.Exception =new ElectricException(strItems[18]);
                // Fields 19 to 27 are the board temperature followed by the 24 V total, the
                // channel 24 V readings and the supply rails. Here the temperature comes before
                // the 24 V total, whereas AEINfo? puts its pad temperature after it.
                result.PlankTemP = ParseToDouble(strItems[19], out isICString);
                result.Total24V = ParseToDouble(strItems[20], out isICString);
                result.Ch2_24V = ParseToDouble(strItems[21], out isICString);
                result.Ch3_24V = ParseToDouble(strItems[22], out isICString);
                result.Positive205V = ParseToDouble(strItems[23], out isICString);
                result.Negative205V = ParseToDouble(strItems[24], out isICString);
                result.Positive5V = ParseToDouble(strItems[25], out isICString);
                result.Negative5V = ParseToDouble(strItems[26], out isICString);
                result.Total508V = ParseToDouble(strItems[27], out isICString);
                return isICString;
            };
            return OnExecute(handler, cmdString);
        }
        #endregion //CMD-6.54
        #endregion //采样值校准 相关命令



        #region//CMD-6.30 : SENS:ELEC:TCCH:EXT <sensorname>,<cjctype>,<correctedvalue>
        /// <summary>
        /// 设置外置热电偶参数
        /// </summary>
        /// <param name="sensorName">传感器类型</param>
        /// <param name="cjcType">补偿类型</param>
        /// <param name="correctedValue">修正值</param>
        /// <returns></returns>
        public iResponse SetTCEXTProfile(TCSensorTypeList sensorName, CJCType cjcType, double correctedValue)
        {
            // The sensor goes out as its enum description inside double quotes, the compensation
            // type as its enum name, and the correction value as string.Format renders the double.
            // Together they form EXT "<description>",<name>,<value>.
            string cmdString = string.Format("SENSe:ELECtricity:TCCHannel:EXT \"{0}\",{1},{2}"
                , EnumDescription.GetEnumDescription(sensorName), cjcType.ToString(), correctedValue);
            iResponse response = OnExecuteCheckError(cmdString);
            // Read-back verification runs only after a successful first write. A failed write is
            // returned at once, with no retry.
            if (response.IsCorrect)//添加返回修改值失败 重新进行3次修改操作
            {
                // Makes up to three read-back attempts. Each reads the profile; if the sensor part
                // differs from the requested description, the command is written again, and the
                // loop stops at the first match.
                for (int i = 0; i < 3; i++)
                {
                    // GetTCEXTProfile yields the fourth ';' group of its reply. Here that text is
                    // split on ':' and part 1 is compared with the description case-insensitively;
                    // for example, "type:S" is checked as "S".
                    string result = GetTCEXTProfile().Result;
                    string[] resultList = result.Split(':');
                    // A read-back without ':' skips this attempt without rewriting the profile,
                    // but it still uses up one of the three attempts.
                    if (resultList.Length < 2) continue;
                    if (resultList[1].ToUpper() == EnumDescription.GetEnumDescription(sensorName).ToUpper())
                    {
                        break;
                    }
                    else
                    {
                        // response is replaced by this rewrite's outcome. The method therefore
                        // returns the status of the last write, not the result of the comparison,
                        // and after three mismatches it still returns that last write status.
                        response = OnExecuteCheckError(cmdString);
                    }
                }
            }
            return response;
        }
        #endregion//CMD-6.30

        #region //CMD-6.31 : SENS:ELEC:TCCH:EXT:PAR? 获取外置热电偶值
        /// <summary>
        /// 获取外置热电偶值
        /// </summary>
        /// <returns>返回字符串</returns>
        public iResponse<string> GetTCEXTProfile()
        {
            // The reply is split on ';' and needs at least four groups. Only the fourth (index 3)
            // is returned, as text, and SetTCEXTProfile splits it further for its check.
            string cmdString = "SENSe:ELECtricity:TCCHannel:EXT:PARams?";
            AnalyseReturnValueHandler<string> handler = delegate(string[] returnValue, out string result)
            {
                // Starts as an empty string, so a reply with fewer than four groups fails with ""
                // as the result rather than null.
                result = string.Empty;
                string[] items = returnValue[0].Split(';');
                if (items.Length < 4) return false;
                bool isICString = true;

                result = items[3];

                return isICString;
            };
            return OnExecute(handler, cmdString);
        }
        #endregion//CMD-6.31

        #region //CMD-6.32 : SENS:ELEC:TCCH<channelnumber> <sensorname>,<cjctype>,<correctedvalue>
        /// <summary>
        /// 设置通道热电偶参数
        /// </summary>
        /// <param name="channel">通道</param>
        /// <param name="sensorName">传感器类型</param>
        /// <param name="cjcType">补偿类型</param>
        /// <param name="correctedValue">修正值</param>
        /// <returns>成功返回true，失败返回false</returns>
        public iResponse SetTCProfile(int channel, TCSensorTypeList sensorName, CJCType cjcType, double correctedValue)
        {
            // Same argument format as SetTCEXTProfile, addressed to a numbered channel appended to
            // the keyword (channel 2 gives TCCHannel2). It is sent once, with no read-back check.
            string cmdString = string.Format("SENSe:ELECtricity:TCCHannel{0} \"{1}\",{2},{3}"
                , channel, EnumDescription.GetEnumDescription(sensorName), cjcType.ToString(), correctedValue);
            return OnExecuteCheckError(cmdString);
        }
        #endregion//CMD-6.32

        #region 温度控制模块 CMD-4

        #region //CMD-4.9 实时控制数据
        /// <summary>
        /// 取得当前控制器数据
        /// </summary>
        /// <returns>温度控制数据 <see cref="TemperatureControllerProcessValue"/></returns>
        public override iResponse<TemperatureControllerProcessValue> GetCurrentControlData()
        {
            // GetHeatingPower sends the same query and keeps one field. This method parses the
            // first eight fields into a TemperatureControllerProcessValue.
            string cmdString = "MEASure:SCALar:CONTrol?";
            AnalyseReturnValueHandler<TemperatureControllerProcessValue> handler = delegate(string[] returnValue, out TemperatureControllerProcessValue pv)
            {
                // pv stays null when the reply has fewer than eight fields, so callers get a null
                // result together with a failed response.
                pv = null;

                string[] strItems = returnValue[0].Split(',');
                if (strItems.Length < 8)
                {
                    return false;
                }

                // Field 0 is a unit id resolved by the inherited GetUnitByID. If the id is not
                // recognised, no other field is read, and pv comes back with default properties
                // while the handler still reports success.
                Unit tempUnit = TemperatureUnit.unknown;
                pv = new TemperatureControllerProcessValue();

                if (GetUnitByID(strItems[0], out tempUnit))
                {
                    //测量的温度
                    double dValue;
                    // Field 1 is the measured temperature and field 2 the difference from the
                    // target, both tagged with the unit from field 0. A field that fails to parse
                    // just leaves its property unset.
                    if (iAnalyzer.ICStringToDouble(strItems[1], out dValue))
                    {
                        pv.MeasureTemperature = new Temperature(dValue, tempUnit);
                    }

                    //任务温度和当前温度的差值
                    if (iAnalyzer.ICStringToDouble(strItems[2], out dValue))
                    {
                        pv.DiffTemperature = new Temperature(dValue, tempUnit);
                    }

                    //控制状态
                    ControllingTemperatureState ControlState;
                    // Enum.TryParse accepts a member name or a numeric string. A number outside
                    // the defined members still parses, so ControlState can hold a value that is
                    // not a named member.
                    if (Enum.TryParse(strItems[3], out ControlState))
                    {
                        pv.ControlState = ControlState;
                    }

                    //加热功率
                    if (iAnalyzer.ICStringToDouble(strItems[4], out dValue))
                    {
                        // Field 4 is the heating power and field 5 the fan power, stored as plain
                        // doubles without range checks.
                        pv.HeatingPower = dValue;
                    }

                    //风机功率
                    if (iAnalyzer.ICStringToDouble(strItems[5], out dValue))
                    {
                        pv.FanPower = dValue;
                    }
                    // Fields 6 and 7 count as true only for the exact text "1". Anything else,
                    // including "true" or " 1", reads as false.
                    pv.IsStable = strItems[6].Equals("1");
                    pv.IsArrivedSetPoint = strItems[7].Equals("1");
                }
                return true;
            };
            return OnExecute(handler, cmdString);
        }

        /// <summary>
        /// 取得当前加热功率
        /// </summary>
        /// <returns>加热功率 值得范围是 0到1 实数</returns>
        public override iResponse<double> GetHeatingPower()
        {
            // Reuses the control-data query and returns only field 4. The summary gives a range of
            // 0 to 1, but the value is passed through without clamping.
            string cmdString = "MEASure:SCALar:CONTrol?";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double result)
            {
                string[] items = returnValue[0].Split(',');
                // This handler accepts seven fields, while GetCurrentControlData needs eight, so a
                // seven-field reply succeeds here and fails there.
                if (items.Length < 7)
                {
                    result = 0;
                    return false;
                }

                result = Convert.ToDouble(items[4]);

                return true;
            };
            return OnExecute(handler, cmdString);
        }
        #endregion //CMD-4.9

        #region //CMD-4.10 3.4 半自动温度控制
        /// <summary>
        /// 半自动温度控制
        /// </summary>
        /// <param name="TargetTemperature">目标温度值</param>
        /// <param name="DiffTemperature1">第一容差温度值</param>
        /// <param name="DiffTemperature2">第二容差温度值</param>
        /// <param name="SlewRate">变温速率</param>
        /// <returns>成功返回true，失败返回false</returns>
        public iResponse SetSemiAutomaticControlState(string TargetTemperature, string DiffTemperature1, string DiffTemperature2, string SlewRate)
        {
            // All four values arrive as already formatted strings and are inserted unchanged. The
            // caller controls the number format, and nothing is validated before sending.
            string cmdString = string.Format("SENSe:CONTrol:STATus:SEMiAuto {0},{1},{2},{3}",
                TargetTemperature, DiffTemperature1, DiffTemperature2, SlewRate);
            return OnExecuteCheckError(cmdString);
        }
        #endregion

        #region //CMD-4.11 手动控制控製箱的温度
        /// <summary>
        /// 手动控制
        /// </summary>
        /// <param name="lowlevel">低位</param>
        /// <param name="highlevle">高位</param>
        /// <param name="middlelevel">中位</param>
        /// <param name="fanduty">风机</param>
        /// <param name="airvalue">空气阀</param>
        /// <returns>成功返回true，失败返回false</returns>
        public iResponse SetManualTemperatureControl(string lowlevel, string highlevle, string middlelevel, string fanduty, string airvalue)
        {
            // Five-value form of the MANual command. SetControllerManualControl sends the same
            // keyword with six values, and SetFanSpeed sends five zeros followed by one value.
            string cmdString = string.Format("SENSe:CONTrol:STATus:MANual {0},{1},{2},{3},{4}", lowlevel, highlevle, middlelevel, fanduty, airvalue);
            return OnExecuteCheckError(cmdString);
        }
        #endregion
        #endregion

        #region // Temperature command //

        /// <summary>
        ///  设置控制器冷却模式（风扇或压缩机）
        /// </summary>
        /// <param name="coolingControlMode">冷却模式</param>
        public iResponse SetCoolingControlMode(CoolingControlModeEnum coolingControlMode)
        {
            // The mode is sent as its integer value, the same numbering GetCoolingControlMode
            // casts back from.
            string cmdString = "SOURce:TEMPerature:OPTions:COOLing " + ((int)coolingControlMode);
            return OnExecuteCheckError(cmdString);
        }

        /// <summary>
        /// 获取控制器冷却控制模式（风扇或压缩机）
        /// </summary>
        /// <returns>iResponse = <see cref="CoolingControlModeEnum"/></returns>
        public iResponse<CoolingControlModeEnum> GetCoolingControlMode()
        {
            string cmdString = "SOURce:TEMPerature:OPTions:COOLing?";
            AnalyseReturnValueHandler<CoolingControlModeEnum> handler = delegate(string[] returnValue, out CoolingControlModeEnum result)
            {
                int myEnum = 2;
                // The reply must be a bare integer string. int.TryParse overwrites the initial 2,
                // and any integer, whether or not it is a defined member, is cast straight to
                // CoolingControlModeEnum.
                if (int.TryParse(returnValue[0], out myEnum))
                {
                    result = (CoolingControlModeEnum)myEnum;
                    return true;
                }
                else
                {
                    // A non-integer reply maps to Unkown with a failed response.
                    result = CoolingControlModeEnum.Unkown;
                    return false;
                }
            };
            return OnExecute(handler, cmdString);
        }

        /// <summary>
        ///  获取控制器室温采样值
        /// </summary>
        /// <returns>返回iResponse<double></returns>
        public iResponse<double> GetControllerRoomTempValue()
        {
            string cmdString = "DIAGnostic:CONTroller:ROOMtemp?";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double Result)
            {
                // The reply needs at least two comma fields. Only the first is returned; the rest
                // are ignored.
                string[] items = returnValue[0].Split(',');
                Result = 0d;
                if (items.Length < 2)
                {
                    return false;
                }
                else
                {
                    if (DataConverter.ICStringToDouble(items[0], out Result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            };
            return OnExecute(handler, cmdString);
        }

        /// <summary>
        /// 手动设置温度控制箱参数
        /// </summary>
        /// <param name="extHeatingOutput">电热丝输出功率</param>
        /// <param name="intHeatingOutput">电热管输出功率</param>
        /// <param name="propellerSpeed">螺旋桨转速</param>
        /// <param name="blowerSpeed">鼓风机转速</param>
        /// <param name="fanSpeed">风扇转速</param>
        /// <param name="compressorFrequency">压缩机频率</param>
        public iResponse SetControllerManualControl(double extHeatingOutput, double intHeatingOutput, double propellerSpeed, double blowerSpeed, double fanSpeed, double compressorFrequency = 0)
        {
            // Six positional values, in this order: external heating, internal heating, propeller,
            // blower, fan, compressor. Every single-output setter below calls this with one value
            // and zeros elsewhere, so each such call also drives the other five outputs to 0.
            string cmdString = string.Format("SENSe:CONTrol:STATus:MANual {0},{1},{2},{3},{4},{5}",
                extHeatingOutput, intHeatingOutput, propellerSpeed, blowerSpeed, fanSpeed, compressorFrequency);
            return OnExecuteCheckError(cmdString);
        }

        /// <summary>
        /// 获取控制箱气阀状态
        /// </summary>
        /// <returns>成功返回iresponse.result(string) 字符串格式为气缸1,气缸2</returns>
        public iResponse<string> GetAirValue()
        {
            string cmdString = "DIAGnostic:CONTroller:AIRValvecheck?";
            // The handler-less OnExecute overload returns the reply as text. Nothing is split, so
            // both cylinder states arrive in one comma-separated string.
            return OnExecute(cmdString);
        }

        /// <summary>
        /// 设置控制箱低位输出功率
        /// </summary>
        /// <param name="value">功率</param>
        public override iResponse SetControllerLowerPower(double value)
        {
            // Lower power maps to the first slot, external heating, which
            // SetSoakingPlateHeatingPower also writes. Every other output is set to 0 by the same
            // command.
            return this.SetControllerManualControl(value, 0, 0, 0, 0, 0);
        }

        /// <summary>
        /// 设置控制箱高位输出功率
        /// </summary>
        /// <param name="value">功率</param>
        public override iResponse SetControllerUpperPower(double value)
        {
            // Upper power maps to the second slot, internal heating, the same one
            // SetInnerHeatingPower writes. The other outputs are zeroed.
            return this.SetControllerManualControl(0, value, 0, 0, 0, 0);
        }

        /// <summary>
        /// 设置控制箱中位输出功率
        /// </summary>
        /// <param name="value">功率</param>
        public iResponse SetControllerMiddlePower(double value)
        {
            // Middle power maps to the third slot, propeller, which SetMixingMotorPWM also writes.
            // The other outputs are zeroed.
            return this.SetControllerManualControl(0, 0, value, 0, 0, 0);
        }

        /// <summary>
        /// 设置输出空气阀的风速
        /// </summary>
        /// <param name="value">
        /// 风速: [ 0 - 1.0]</param>
        public override iResponse SetControllerFanOutputValue(double value)
        {
            // The fan output value goes to the fourth slot, blower speed. The other outputs are
            // zeroed.
            return this.SetControllerManualControl(0, 0, 0, value, 0, 0);
        }

        /// <summary>
        /// 无用指令
        /// </summary>
        /// <param name="value">
        /// 风速: [ 0 - 1.0]</param>
        public override iResponse SetControllerFanOpenValue(double value)
        {
            // The fan open value goes to the fifth slot, fan speed, the same slot
            // SetControllerFanSpeed fills.
            return this.SetControllerManualControl(0, 0, 0, 0, value, 0);
        }

        /// <summary>
        /// 设置输出空气阀的风速
        /// </summary>
        /// <param name="speed">
        ///  Full: 满速
        ///  Half: 一半
        ///  Stop: 停止
        /// </param>
        public override iResponse SetControllerFanSpeed(FanSpeed speed)
        {
            // FullSpeed sends 1 and HalfSpeed sends 0.5 in the fan slot. Any other FanSpeed value,
            // Stop included, sends 0.
            if (speed == FanSpeed.FullSpeed)
                return this.SetControllerManualControl(0, 0, 0, 0, 1, 0);
            else if (speed == FanSpeed.HalfSpeed)
                return this.SetControllerManualControl(0, 0, 0, 0, 0.5, 0);
            else
                return this.SetControllerManualControl(0, 0, 0, 0, 0, 0);
        }

        /// <summary>
        /// 读取控制箱低位输出功率
        /// </summary>
        /// <returns>功率</returns>
        public override iResponse<double> GetControllerLowerPower()
        {
            // Page 0 of RUNinfo? must return at least 16 comma fields. Lower power is index 10,
            // with upper and middle power at 11 and 12, so three separate queries read three
            // fields of what is the same page layout.
            string cmdString = "DIAGnostic:CONTroller:RUNinfo? 0";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double Result)
            {
                string[] items = returnValue[0].Split(',');
                Result = 0d;
                if (items.Length < 16)
                {
                    return false;
                }
                else
                {
                    // ICStringToDouble supplies both the value and the success flag. A short reply
                    // or an unparsable field leaves Result at 0 with a failed response.
                    if (DataConverter.ICStringToDouble(items[10], out Result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            };
            return OnExecute(handler, cmdString);
        }

        /// <summary>
        /// 读取控制箱高位输出功率
        /// </summary>
        /// <returns>功率</returns>
        public override iResponse<double> GetControllerUpperPower()
        {
            // Upper power is index 11 of page 0, right after the lower power.
            string cmdString = "DIAGnostic:CONTroller:RUNinfo? 0";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double Result)
            {
                string[] items = returnValue[0].Split(',');
                Result = 0d;
                if (items.Length < 16)
                {
                    return false;
                }
                else
                {
                    if (DataConverter.ICStringToDouble(items[11], out Result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            };
            return OnExecute(handler, cmdString);
        }

        /// <summary>
        /// 读取控制箱中位输出功率
        /// </summary>
        /// <returns>功率</returns>
        public iResponse<double> GetControllerMiddlePower()
        {
            // Middle power is index 12 of page 0, the same field GetCoolingFanSpeed returns.
            string cmdString = "DIAGnostic:CONTroller:RUNinfo? 0";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double Result)
            {
                string[] items = returnValue[0].Split(',');
                Result = 0d;
                if (items.Length < 16)
                {
                    return false;
                }
                else
                {
                    if (DataConverter.ICStringToDouble(items[12], out Result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            };
            return OnExecute(handler, cmdString);
        }

        /// <summary>
        /// 读取输出对流风扇 
        /// </summary>
        /// <returns>Result[ 0 - 1]</returns>
        public override iResponse<double> GetControllerFanOpenValue()
        {
            // The fan open value is index 14 of page 0, the same field GetControllerFanSpeed
            // returns.
            string cmdString = "DIAGnostic:CONTroller:RUNinfo? 0";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double Result)
            {
                string[] items = returnValue[0].Split(',');
                Result = 0d;
                if (items.Length < 16)
                {
                    return false;
                }
                else
                {
                    if (DataConverter.ICStringToDouble(items[14], out Result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            };
            return OnExecute(handler, cmdString);
        }

        /// <summary>
        /// 读取输出空气阀的风速
        /// </summary>
        /// <returns>Result[ 0 - 1]</returns>
        public override iResponse<double> GetControllerFanOutputValue()
        {
            // The fan output value is index 13 of page 0, which GetMixingMotorSpeed also reads.
            string cmdString = "DIAGnostic:CONTroller:RUNinfo? 0";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double Result)
            {
                string[] items = returnValue[0].Split(',');
                Result = 0d;
                if (items.Length < 16)
                {
                    return false;
                }
                else
                {
                    if (DataConverter.ICStringToDouble(items[13], out Result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            };
            return OnExecute(handler, cmdString);
        }

        /// <summary>
        /// 读取输出的空气阀门的风速
        /// </summary>
        /// <returns>Result[ 0 - 1]</returns>
        public override iResponse<double> GetControllerFanSpeed()
        {
            // Reads index 14, the same field as GetControllerFanOpenValue, so both methods report
            // the same quantity.
            string cmdString = "DIAGnostic:CONTroller:RUNinfo? 0";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double Result)
            {
                string[] items = returnValue[0].Split(',');
                Result = 0d;
                if (items.Length < 16)
                {
                    return false;
                }
                else
                {
                    if (DataConverter.ICStringToDouble(items[14], out Result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            };
            return OnExecute(handler, cmdString);
        }

        /// <summary>
        /// 读取控温箱 1 个悬浮修正温度差(实验箱内外恒温差值一)
        /// </summary>
        /// <returns>温差值</returns>
        public iResponse<double> GetControllErexternalTemperatureDifference1()
        {
            // Difference one is index 6 of page 0, the field GetSoakingPlateTemperature also
            // returns. Difference two follows at index 7.
            string cmdString = "DIAGnostic:CONTroller:RUNinfo? 0";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double Result)
            {
                string[] items = returnValue[0].Split(',');
                Result = 0d;
                if (items.Length < 16)
                {
                    return false;
                }
                else
                {
                    if (DataConverter.ICStringToDouble(items[6], out Result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            };
            return OnExecute(handler, cmdString);
        }

        /// <summary>
        /// 读取控温箱 2 个悬浮修正温度差(实验箱内外恒温差值二)
        /// </summary>
        /// <returns>温差值</returns>
        public iResponse<double> GetControllerExternalTemperatureDifference2()
        {
            // Difference two is index 7 of page 0. Like every page-0 reader, it needs at least 16
            // fields.
            string cmdString = "DIAGnostic:CONTroller:RUNinfo? 0";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double Result)
            {
                string[] items = returnValue[0].Split(',');
                Result = 0d;
                if (items.Length < 16)
                {
                    return false;
                }
                else
                {
                    if (DataConverter.ICStringToDouble(items[7], out Result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            };
            return OnExecute(handler, cmdString);
        }

        /// <summary>
        /// 读取控制箱修正温度 (液晶温度，实验箱内温度)
        /// </summary>
        /// <returns>温度值</returns>
        public override iResponse<double> GetControllerRevisedTemperature()
        {
            // The revised temperature is index 3 of page 0, the same field GetInnerTemperature
            // returns.
            string cmdString = "DIAGnostic:CONTroller:RUNinfo? 0";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double Result)
            {
                string[] items = returnValue[0].Split(',');
                Result = 0d;
                if (items.Length < 16)
                {
                    return false;
                }
                else
                {
                    if (DataConverter.ICStringToDouble(items[3], out Result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            };
            return OnExecute(handler, cmdString);
        }

        /// <summary>
        /// 读取控温箱传感器温度
        /// </summary>
        /// <returns>温度值</returns>
        public override iResponse<double> GetControllerSensorTemperature()
        {
            // Page 2 must return at least 20 fields. The sensor temperature is index 17, followed
            // by AC voltage at 18 and current at 19.
            string cmdString = "DIAGnostic:CONTroller:RUNinfo? 2";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double Result)
            {
                string[] items = returnValue[0].Split(',');
                Result = 0d;
                if (items.Length < 20)
                {
                    return false;
                }
                else
                {
                    if (DataConverter.ICStringToDouble(items[17], out Result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            };
            return OnExecute(handler, cmdString);
        }

        /// <summary>
        /// 读取控制箱大气压值
        /// </summary>
        /// <returns>大气压值</returns>
        public override iResponse<double> GetControllerAtmos()
        {
            // Atmospheric pressure is index 9 of page 0, between the air inlet temperature at 8
            // and the lower power at 10.
            string cmdString = "DIAGnostic:CONTroller:RUNinfo? 0";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double Result)
            {
                string[] items = returnValue[0].Split(',');
                Result = 0d;
                if (items.Length < 16)
                {
                    return false;
                }
                else
                {
                    if (DataConverter.ICStringToDouble(items[9], out Result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            };
            return OnExecute(handler, cmdString);
        }

        /// <summary>
        /// 读取控制箱交流电压值
        /// </summary>
        /// <returns>交流电压值</returns>
        public override iResponse<double> GetControllerAlternatingVoltage()
        {
            // AC voltage is index 18 of page 2.
            string cmdString = "DIAGnostic:CONTroller:RUNinfo? 2";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double Result)
            {
                string[] items = returnValue[0].Split(',');
                Result = 0d;
                if (items.Length < 20)
                {
                    return false;
                }
                else
                {
                    if (DataConverter.ICStringToDouble(items[18], out Result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            };
            return OnExecute(handler, cmdString);
        }

        /// <summary>
        /// 读取控制箱电流值
        /// </summary>
        /// <returns>电流值</returns>
        public override iResponse<double> GetControllerPowerCurrent()
        {
            // The current is index 19, the last field the page-2 readers use.
            string cmdString = "DIAGnostic:CONTroller:RUNinfo? 2";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double Result)
            {
                string[] items = returnValue[0].Split(',');
                Result = 0d;
                if (items.Length < 20)
                {
                    return false;
                }
                else
                {
                    if (DataConverter.ICStringToDouble(items[19], out Result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            };
            return OnExecute(handler, cmdString);
        }

        /// <summary>
        /// 读取控制箱PCB板温度
        /// </summary>
        /// <returns>温度</returns>
        public override iResponse<double> GetControllerPCBTemperature()
        {
            // Page-1 readers here need at least 22 fields. The PCB temperature is index 16,
            // followed by 12 V at 17, 3.3 V at 18, 5 V at 19, 24 V at 20 and AC at 21.
            string cmdString = "DIAGnostic:CONTroller:RUNinfo? 1";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double Result)
            {
                string[] items = returnValue[0].Split(',');
                Result = 0d;
                if (items.Length < 22)
                {
                    return false;
                }
                else
                {
                    if (DataConverter.ICStringToDouble(items[16], out Result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            };
            return OnExecute(handler, cmdString);
        }


        /// <summary>
        /// 读取控制箱12V 电压值
        /// </summary>
        /// <returns>电压值</returns>
        public override iResponse<double> GetController12V()
        {
            // The 12 V reading is index 17 of page 1.
            string cmdString = "DIAGnostic:CONTroller:RUNinfo? 1";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double Result)
            {
                string[] items = returnValue[0].Split(',');
                Result = 0d;
                if (items.Length < 22)
                {
                    return false;
                }
                else
                {
                    if (DataConverter.ICStringToDouble(items[17], out Result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            };
            return OnExecute(handler, cmdString);
        }

        /// <summary>
        /// 读取控制箱3.3V 电压值
        /// </summary>
        /// <returns>电压值</returns>
        public iResponse<double> GetController3_3V()
        {
            // The 3.3 V reading is index 18 of page 1.
            string cmdString = "DIAGnostic:CONTroller:RUNinfo? 1";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double Result)
            {
                string[] items = returnValue[0].Split(',');
                Result = 0d;
                if (items.Length < 22)
                {
                    return false;
                }
                else
                {
                    if (DataConverter.ICStringToDouble(items[18], out Result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            };
            return OnExecute(handler, cmdString);
        }


        /// <summary>
        /// 读取控制箱5V 电压值
        /// </summary>
        /// <returns>电压值</returns>
        public override iResponse<double> GetController5V()
        {
            // The 5 V reading is index 19 of page 1.
            string cmdString = "DIAGnostic:CONTroller:RUNinfo? 1";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double Result)
            {
                string[] items = returnValue[0].Split(',');
                Result = 0d;
                if (items.Length < 22)
                {
                    return false;
                }
                else
                {
                    if (DataConverter.ICStringToDouble(items[19], out Result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            };
            return OnExecute(handler, cmdString);
        }

        /// <summary>
        /// 读取控制箱24V 电压值
        /// </summary>
        /// <returns>电压值</returns>
        public override iResponse<double> GetController24V()
        {
            // The 24 V reading is index 20 of page 1.
            string cmdString = "DIAGnostic:CONTroller:RUNinfo? 1";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double Result)
            {
                string[] items = returnValue[0].Split(',');
                Result = 0d;
                if (items.Length < 22)
                {
                    return false;
                }
                else
                {
                    if (DataConverter.ICStringToDouble(items[20], out Result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            };
            return OnExecute(handler, cmdString);
        }

        /// <summary>
        /// 读取控制箱AC 电压值
        /// </summary>
        /// <returns>电压值</returns>
        public iResponse<double> GetControllerAC()
        {
            // The AC reading is index 21, the highest page-1 index covered by the 22-field
            // minimum.
            string cmdString = "DIAGnostic:CONTroller:RUNinfo? 1";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double Result)
            {
                string[] items = returnValue[0].Split(',');
                Result = 0d;
                if (items.Length < 22)
                {
                    return false;
                }
                else
                {
                    if (DataConverter.ICStringToDouble(items[21], out Result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            };
            return OnExecute(handler, cmdString);
        }

        /// <summary>
        /// 读取控制箱恒流源电流值
        /// </summary>
        /// <returns>电流值</returns>
        public iResponse<double> GetCurrentSourceCurrent()
        {
            // Reads index 22, so the minimum rises to 23 fields. A 22-field reply satisfies the
            // readers above but fails here.
            string cmdString = "DIAGnostic:CONTroller:RUNinfo? 1";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double Result)
            {
                string[] items = returnValue[0].Split(',');
                Result = 0d;
                if (items.Length < 23)
                {
                    return false;
                }
                else
                {
                    if (DataConverter.ICStringToDouble(items[22], out Result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            };
            return OnExecute(handler, cmdString);
        }

        /// <summary>
        /// 读取控制箱MCU 内部温度
        /// </summary>
        /// <returns>温度</returns>
        public iResponse<double> GetMCUTemperature()
        {
            // Reads index 23, so at least 24 fields are required.
            string cmdString = "DIAGnostic:CONTroller:RUNinfo? 1";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double Result)
            {
                string[] items = returnValue[0].Split(',');
                Result = 0d;
                if (items.Length < 24)
                {
                    return false;
                }
                else
                {
                    if (DataConverter.ICStringToDouble(items[23], out Result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            };
            return OnExecute(handler, cmdString);
        }


        /// <summary>
        /// 读取混温马达直流风扇转速
        /// </summary>
        /// <returns>转速</returns>
        public iResponse<double> GetMixingCoolingFanSpeed()
        {
            // The mixing fan speed is index 7 of page 1, checked against a minimum of 16 fields
            // rather than the 22 used by the other page-1 readers.
            string cmdString = "DIAGnostic:CONTroller:RUNinfo? 1";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double Result)
            {
                string[] items = returnValue[0].Split(',');
                Result = 0d;
                if (items.Length < 16)
                {
                    return false;
                }
                else
                {
                    if (DataConverter.ICStringToDouble(items[7], out Result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            };
            return OnExecute(handler, cmdString);
        }

        /// <summary>
        /// 设置混温PWM(1—5000)
        /// </summary>
        /// <param name="value">已知PWM 且<= 5000</param>
        /// <returns></returns>
        public iResponse SetMixingMotorPWM(double value)
        {
            // The PWM value goes into the third slot, like SetControllerMiddlePower. The
            // documented limit of 5000 is not checked before sending.
            return this.SetControllerManualControl(0, 0, value, 0, 0, 0);
        }

        /// <summary>
        /// 读取混温马达实际速度
        /// </summary>
        /// <returns>速度</returns>
        public iResponse<double> GetMixingMotorSpeed()
        {
            // The motor speed is index 13 of page 0, the same field as the fan output value.
            string cmdString = "DIAGnostic:CONTroller:RUNinfo? 0";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double Result)
            {
                string[] items = returnValue[0].Split(',');
                Result = 0d;
                if (items.Length < 16)
                {
                    return false;
                }
                else
                {
                    if (DataConverter.ICStringToDouble(items[13], out Result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            };
            return OnExecute(handler, cmdString);
        }

        /// <summary>
        /// 读取温箱内温
        /// </summary>
        /// <returns>温度</returns>
        public iResponse<double> GetInnerTemperature()
        {
            // The inner temperature is index 3 of page 0, the same field as the revised
            // temperature.
            string cmdString = "DIAGnostic:CONTroller:RUNinfo? 0";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double Result)
            {
                string[] items = returnValue[0].Split(',');
                Result = 0d;
                if (items.Length < 16)
                {
                    return false;
                }
                else
                {
                    if (DataConverter.ICStringToDouble(items[3], out Result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            };
            return OnExecute(handler, cmdString);
        }

        /// <summary>
        /// 读取压缩机出口温度
        /// </summary>
        /// <returns>温度</returns>
        public iResponse<double> GetCompressorOutletTemperature()
        {
            // The compressor outlet temperature is index 4 of page 0.
            string cmdString = "DIAGnostic:CONTroller:RUNinfo? 0";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double Result)
            {
                string[] items = returnValue[0].Split(',');
                Result = 0d;
                if (items.Length < 16)
                {
                    return false;
                }
                else
                {
                    if (DataConverter.ICStringToDouble(items[4], out Result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            };
            return OnExecute(handler, cmdString);
        }

        /// <summary>
        /// 读取空气入口温度
        /// </summary>
        /// <returns>温度</returns>
        public iResponse<double> GetAirInletTemperature()
        {
            // The air inlet temperature is index 8 of page 0.
            string cmdString = "DIAGnostic:CONTroller:RUNinfo? 0";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double Result)
            {
                string[] items = returnValue[0].Split(',');
                Result = 0d;
                if (items.Length < 16)
                {
                    return false;
                }
                else
                {
                    if (DataConverter.ICStringToDouble(items[8], out Result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            };
            return OnExecute(handler, cmdString);
        }

        /// <summary>
        /// 读取K 型热电偶温度
        /// </summary>
        /// <returns>温度</returns>
        public iResponse<double> GetKThermocoupleTemperature()
        {
            // The K thermocouple temperature is index 5 of page 0.
            string cmdString = "DIAGnostic:CONTroller:RUNinfo? 0";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double Result)
            {
                string[] items = returnValue[0].Split(',');
                Result = 0d;
                if (items.Length < 16)
                {
                    return false;
                }
                else
                {
                    if (DataConverter.ICStringToDouble(items[5], out Result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            };
            return OnExecute(handler, cmdString);
        }

        /// <summary>
        /// 读取烘烤板温度
        /// </summary>
        /// <returns>温度</returns>
        public iResponse<double> GetSoakingPlateTemperature()
        {
            // The plate temperature is index 6 of page 0, the same field as the first external
            // temperature difference.
            string cmdString = "DIAGnostic:CONTroller:RUNinfo? 0";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double Result)
            {
                string[] items = returnValue[0].Split(',');
                Result = 0d;
                if (items.Length < 16)
                {
                    return false;
                }
                else
                {
                    if (DataConverter.ICStringToDouble(items[6], out Result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            };
            return OnExecute(handler, cmdString);
        }

        /// <summary>
        /// 设置内置加热功率
        /// </summary>
        /// <param name="value">功率 [0-1]</param>
        /// <returns></returns>
        public iResponse SetInnerHeatingPower(double value)
        {
            // Writes the second slot, internal heating, and zeroes the other five outputs.
            return this.SetControllerManualControl(0, value, 0, 0, 0, 0);
        }

        /// <summary>
        /// 设置烘烤板加热功率
        /// </summary>
        /// <param name="value">功率  [0-1]</param>
        /// <returns></returns>
        public iResponse SetSoakingPlateHeatingPower(double value)
        {
            // Writes the first slot, external heating, and zeroes the other five outputs.
            return this.SetControllerManualControl(value, 0, 0, 0, 0, 0);
        }

        /// <summary>
        /// 读取直流风扇转速
        /// </summary>
        /// <returns>转速</returns>
        public iResponse<double> GetCoolingFanSpeed()
        {
            // The fan speed is index 12 of page 0, the field GetControllerMiddlePower also
            // returns.
            string cmdString = "DIAGnostic:CONTroller:RUNinfo? 0";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double Result)
            {
                string[] items = returnValue[0].Split(',');
                Result = 0d;
                if (items.Length < 16)
                {
                    return false;
                }
                else
                {
                    if (DataConverter.ICStringToDouble(items[12], out Result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            };
            return OnExecute(handler, cmdString);
        }

        /// <summary>
        /// 发送开机数据到 控制箱的铁电存储器 类似于BIOS
        /// </summary>
        /// <param name="value">数据</param>
        public iResponse SendToFerroelectric(byte value)
        {
            // The byte is written as exactly two lowercase hex digits in quotes. For example, 10
            // becomes "0a" and 255 becomes "ff", giving FRAM HEX,12,"0a".
            string cmdString = string.Format("DIAGnostic:CONTroller:FRAM HEX,12,\"{0}\"", string.Format("{0:x2}", value));
            return OnExecuteCheckError(cmdString);
        }

        /// <summary>
        /// 获取控制箱的开机数据
        /// </summary>
        /// <returns>数据</returns>
        public iResponse<string> ReadDataFromFerroelectric()
        {
            // Uses the same HEX,12 arguments as SendToFerroelectric, followed by 1.
            string cmdString = "DIAGnostic:CONTroller:FRAM? HEX,12,1";
            AnalyseReturnValueHandler<string> handler = delegate(string[] returnValue, out string Result)
            {
                Result = string.Empty;
                // This handler checks for an empty reply array before indexing it. The reply text
                // is then returned unparsed.
                if (returnValue.Length == 0)
                {
                    return false;
                }
                else
                {
                    Result = returnValue[0];
                    return true;
                }
            };
            return OnExecute(handler, cmdString);
        }

        /// <summary>
        /// 实测温度变量比值 变温速率
        /// </summary>
        /// <returns>变温速率</returns>
        public iResponse<double> GetControlTemperatureSlew()
        {
            // Reads index 24 of page 1, so at least 25 fields are needed.
            string cmdString = "DIAGnostic:CONTroller:RUNinfo? 1";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double Result)
            {
                string[] items = returnValue[0].Split(',');
                Result = 0d;
                if (items.Length < 25)
                {
                    return false;
                }
                else
                {
                    if (DataConverter.ICStringToDouble(items[24], out Result))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            };
            return OnExecute(handler, cmdString);
        }
        #endregion // Temperature command //

        /// <summary>
        /// 验证测量值的格式并取得值。
        /// </summary>
        /// <param name="str"></param>
        /// <param name="result"></param>
        /// <returns>成功为true,失败为false。</returns>
        protected override bool ValidAllChangelDataString(string str, out AllElectricityData result)
        {
            // result stays null on every failure path: a null or empty input, or fewer than four
            // ';' groups.
            result = null;
            if (!string.IsNullOrEmpty(str))
            {
                // Four ';' groups are used: CH1, CH2, EXT, then the error and supply group. Any
                // groups after the fourth are ignored.
                string[] items = str.Split(';');
                if (items.Length >= 4)
                {
                    result = new AllElectricityData();
                    result.CH1 = new ChannelData();
                    result.CH2 = new ChannelData();
                    result.EXT = new ChannelData();

                    // CH1 and CH2 share one layout and are filled by one loop. index tracks the
                    // group and ends at 2, so EXT is read from items[2].
                    List<ChannelData> RTDChannelData = new List<ChannelData>();
                    RTDChannelData.Add(result.CH1);
                    RTDChannelData.Add(result.CH2);

                    int index = 0;
                    double returnnumber;
                    Unit unit;

                    foreach (ChannelData TmpChannelData in RTDChannelData)
                    {
                        // Each channel group needs at least seven comma fields, otherwise the
                        // indexing throws: PV unit id, PV, SV unit id, SV, TV, Extra1, Extra2.
                        // Unknown unit ids become Unit.unknown, and an unparsable number leaves
                        // its property at the default.
                        string[] strSplits = items[index].Split(',');
                        if (!GetUnitByID(strSplits[0], out unit))
                        {
                            unit = Unit.unknown;
                        }
                        TmpChannelData.PVUnit = unit;

                        if (iAnalyzer.ICStringToDouble(strSplits[1], out returnnumber))
                        {
                            TmpChannelData.PV = returnnumber;
                        }

                        if (!GetUnitByID(strSplits[2], out unit))
                        {
                            unit = Unit.unknown;
                        }
                        TmpChannelData.SVUnit = unit;

                        if (iAnalyzer.ICStringToDouble(strSplits[3], out returnnumber))
                        {
                            TmpChannelData.SV = returnnumber;
                        }

                        if (iAnalyzer.ICStringToDouble(strSplits[4], out returnnumber))
                        {
                            TmpChannelData.TV = returnnumber;
                        }

                        if (iAnalyzer.ICStringToDouble(strSplits[5], out returnnumber))
                        {
                            TmpChannelData.Extra1 = returnnumber;
                        }

                        if (iAnalyzer.ICStringToDouble(strSplits[6], out returnnumber))
                        {
                            TmpChannelData.Extra2 = returnnumber;
                        }
                        index++;
                    }

                    // Field 0 of the EXT group is parsed by Convert.ToBoolean, which accepts only
                    // True or False in any case and throws on other text such as "1".
                    string[] strExtSplits = items[index].Split(',');
                    if (Convert.ToBoolean(strExtSplits[0]))
                    {
                        // When EXT is enabled, field 1 is skipped. Field 2 is the PV unit, 3 PV, 4
                        // SV and 5 TV, and the SV unit is fixed to ohms instead of being read from
                        // the reply.
                        if (!GetUnitByID(strExtSplits[2], out unit))
                        {
                            unit = Unit.unknown;
                        }
                        result.EXT.PVUnit = unit;

                        if (iAnalyzer.ICStringToDouble(strExtSplits[3], out returnnumber))
                        {
                            result.EXT.PV = returnnumber;
                        }

                        if (iAnalyzer.ICStringToDouble(strExtSplits[4], out returnnumber))
                        {
                            result.EXT.SV = returnnumber;
                        }
                        result.EXT.SVUnit = ResistanceUnit.Ohm;

                        if (iAnalyzer.ICStringToDouble(strExtSplits[5], out returnnumber))
                        {
                            result.EXT.TV = returnnumber;
                        }
                    }
                    else
                    {
                        // A disabled EXT channel keeps default numbers, and both units are marked
                        // unknown.
                        result.EXT.PVUnit = Unit.unknown;
                        result.EXT.SVUnit = Unit.unknown;
                    }

                    // Group 3 is read by fixed index and needs ten fields. Field 0, the error
                    // code, is kept as text; fields 1 to 9 fill the 24 V, AD temperature, channel
                    // 24 V and supply properties in the order below.
                    string[] strErrSplits = items[3].Split(',');
                    result.ErrorCode = strErrSplits[0];

                    if (iAnalyzer.ICStringToDouble(strErrSplits[1], out returnnumber))
                    {
                        result.Volt24Value = returnnumber;
                    }
                    if (iAnalyzer.ICStringToDouble(strErrSplits[2], out returnnumber))
                    {
                        result.ADTemperature = returnnumber;
                    }
                    if (iAnalyzer.ICStringToDouble(strErrSplits[3], out returnnumber))
                    {
                        result.CH124Value = returnnumber;
                    }
                    if (iAnalyzer.ICStringToDouble(strErrSplits[4], out returnnumber))
                    {
                        result.CH224Value = returnnumber;
                    }
                    if (iAnalyzer.ICStringToDouble(strErrSplits[5], out returnnumber))
                    {
                        result.Positive2P5Value = returnnumber;
                    }
                    if (iAnalyzer.ICStringToDouble(strErrSplits[6], out returnnumber))
                    {
                        result.Negative2P5Value = returnnumber;
                    }
                    if (iAnalyzer.ICStringToDouble(strErrSplits[7], out returnnumber))
                    {
                        result.Positive5Value = returnnumber;
                    }
                    if (iAnalyzer.ICStringToDouble(strErrSplits[8], out returnnumber))
                    {
                        result.Negative5Value = returnnumber;
                    }
                    if (iAnalyzer.ICStringToDouble(strErrSplits[9], out returnnumber))
                    {
                        result.Negative5P8Value = returnnumber;
                    }
                    // Success is reported once the groups are present, even when some numeric
                    // fields failed to parse and kept their defaults.
                    return true;
                }
            }

            return false;
        }

        #region//CMD-9.84 获取排插Config
        /// <summary>
        /// 获取排插Config
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetFanConfig()
        {
            // The reply is returned raw. SetFanConfig appends its argument to the same keyword.
            string CMD = "DIAGnostic:CONTroller:ACFan:PWMParameter?";
            return OnExecute(CMD);
        }
        #endregion

        #region//CMD-9.85 设置排插Config
        /// <summary>
        /// 设置排插Config
        /// </summary>
        /// <param name="Config"></param>
        /// <returns></returns>
        public iResponse SetFanConfig(string Config)
        {
            // Config is appended without quoting or validation, so it must already be in the form
            // the device expects.
            string CMD = "DIAGnostic:CONTroller:ACFan:PWMParameter " + Config;
            return OnExecuteCheckError(CMD);
        }
        #endregion

        #region//CMD-11.27 设置排插输出值
        /// <summary>
        /// 设置排插输出值，speed为16进制
        /// </summary>
        /// <param name="speed"></param>
        /// <returns></returns>
        public iResponse<string> SetFanSpeed(string speed)
        {
            // The speed text is appended as the sixth value of the MANual command after five
            // zeros, so the other outputs are set to 0. It goes through OnExecute and returns the
            // reply text rather than an error check.
            string CMD = "SENSe:CONTrol:STATus:MANual 0,0,0,0,0," + speed;
            return OnExecute(CMD);
        }
        #endregion

        #region//CMD-11.28 获取排插当前值
        /// <summary>
        /// 获取排插当前值
        /// </summary>
        /// <returns></returns>
        public iResponse<double> GetFanSpeed()
        {
            string CMD = "DIAGnostic:CONTroller:ACFanSpeed?";
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double Result)
            {
                // The reply is trimmed and parsed by double.TryParse, which uses the current
                // culture, unlike the ICStringToDouble helpers used elsewhere.
                string str2 = returnValue[0].Trim();
                if (double.TryParse(str2, out Result))
                {
                    return true;
                }
                else return false;
            };
            return OnExecute(handler, CMD);
        }

        #endregion

        #region//CMD-10.51 控制箱主动发送指令处理函数
        /// <summary>
        /// 获取控制箱主动发送指令
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetController_Alarm()
        {
            // Echo support is turned off for this one query and set back to true afterwards,
            // whatever its earlier value. Other calls made on this instance in between see it off.
            this.IsSupportECHO = false;
            string cmdString = "DIAGnostic:CONTroller:RUNinfo? 1";
            AnalyseReturnValueHandler<string> handler = delegate(string[] returnValue, out string Result)
            {
                // The whole first line of page 1 is returned as text, with no length check.
                Result = returnValue[0];
                return true;
            };
            iResponse<string> RETURN = OnExecute(handler, cmdString);
            this.IsSupportECHO = true;
            return RETURN;

        }
        #endregion

        #region // 磁盘格式化
        public iResponse<string[]> GetDiskSize(string diskName)
        {
            // The disk name is wrapped in double quotes. The first two comma fields of the reply
            // are returned as strings, in reply order.
            string CMD = "MMEMory:DISK:FREE? \"" + diskName + "\"";
            AnalyseReturnValueHandler<string[]> handler = delegate(string[] returnValue, out string[] result)
            {
                string[] params_readback = returnValue[0].Split(',');

                // Always a two-element array. On a short reply both entries stay null and the
                // response fails.
                result = new string[2];

                if (params_readback.Length >= 2)
                {
                    result[0] = params_readback[0];
                    result[1] = params_readback[1];
                    return true;
                }
                return false;
            };

            return OnExecute(handler, CMD);
        }

        #endregion

        #region //设置控制箱SN码
        /// <summary>
        /// 设置控制箱SN码
        /// </summary>
        /// <param name="sn"></param>
        /// <returns></returns>
        public iResponse SetControlSN(string sn)
        {
            // The serial number is quoted as given, with no trimming or length limit, unlike
            // SetElectricalPlateNumber, which fits its input to 16 characters.
            string cmdString = string.Format("DIAGnostic:CONTroller:IDN \"{0}\"", sn);
            return OnExecuteCheckError(cmdString);
        }
        #endregion

        #region //控制箱功能点命令
        /// <summary>
        /// 读取主板功能点命令。
        /// </summary>
        /// <returns>
        /// 包含所有功能点可用状态集合的回应。
        /// 一个回应包含一个原始结果和一个由处理器处理过的结果。
        /// </returns>
        public iResponse<List<bool>> GetFunctionState()
        {
            string cmdString = "DIAGnostic:FEATures:ENABle?";
            AnalyseReturnValueHandler<List<bool>> handler = delegate(string[] returnValue, out List<bool> result)
            {
                string str = returnValue[0];
                // Each comma entry becomes one flag, true only for exactly "1", and empty entries
                // are dropped, so "1,0,,1" gives [true, false, true]. An empty reply gives a null
                // list and a failed response.
                if (str.Length > 0)
                {
                    result = new List<bool>();
                    string[] strValues = str.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string s in strValues)
                    {
                        if (s.Equals("1"))
                            result.Add(true);
                        else
                            result.Add(false);
                    }
                    return true;
                }
                result = null;
                return false;
            };
            return OnExecute(handler, cmdString);
        }
        #endregion 控制箱功能点命令

        #region // 电量板子命令
        /// <summary>
        /// 在电量板子上读取SN码
        /// </summary>
        /// <returns>
        /// 字符串型的回应结果。
        /// 一个回应包含一个原始结果和一个由处理器处理过的结果。
        /// </returns>
        public iResponse<string> GetElectricalSN()
        {
            // Reads the electrical board's IDN and returns the first reply line unchanged. An
            // empty reply array fails with an empty string.
            string cmdString = "DIAGnostic:ELECtricity:IDN?";
            AnalyseReturnValueHandler<string> handler = delegate(string[] returnValue, out string Result)
            {
                Result = string.Empty;
                if (returnValue.Length == 0)
                {
                    return false;
                }
                else
                {
                    Result = returnValue[0];
                    return true;
                }
            };
            return OnExecute(handler, cmdString);
        }

        /// <summary>
        /// 获取电量比较电阻数据
        /// [1]	3	U32实测值5V
        /// [2]	7	U32实测值2.5V
        /// [3]	11	U32实测值0.625V
        /// </summary>
        /// <returns></returns>
        public iResponse<uint[]> CPPI_GetEleComparisonResistanceData()
        {
            // A CPPI frame with first argument 0x01, command 0x023E and an empty payload.
            // ElectricalTransmissionInstruction sends it, and the reply's first line holds the
            // response frame as base64.
            iCPPICommand cmd = new iCPPICommand(0x01, 0x023E, new byte[] { });
            AnalyseReturnValueHandler<uint[]> handler = delegate(string[] returnValue, out uint[] result)
            {
                // The base64 text is decoded into a CDatagram whose Block is the payload. Three
                // unsigned 32-bit values are read at offsets 0, 4 and 8, so at least 12 bytes are
                // needed.
                CDatagram receiveItem = new CDatagram(Convert.FromBase64String(returnValue[0]));
                if (receiveItem.Block.Length >= 12)
                {
                    result = new uint[3];
                    result[0] = DataConverter.ToUInt32(receiveItem.Block, 0);
                    result[1] = DataConverter.ToUInt32(receiveItem.Block, 4);
                    result[2] = DataConverter.ToUInt32(receiveItem.Block, 8);
                    return true;
                }
                else
                {
                    // On a short block the result is still a three-element array, all zeros, with
                    // a failed response.
                    result = new uint[3];
                    return false;
                }
            };
            return ElectricalTransmissionInstruction<uint[]>(cmd, handler);
        }

        /// <summary>
        /// 设置电量比较电阻数据
        /// </summary>
        /// <param name="values">
        /// 多个无符号32位整数值的数组。
        /// 一个回应包含一个原始结果和一个由处理器处理过的结果。
        /// </param>
        public iResponse CPPI_SetEleComparisonResistanceData(uint[] values)
        {
            // values needs at least three entries, and extra ones are ignored. Each becomes four
            // bytes from BitConverter.GetBytes, passed through DataConverter.ByteReverse, giving a
            // 12-byte payload in the same order the reader above uses.
            List<byte> byteList = new List<byte>();
            byteList.AddRange(DataConverter.ByteReverse(BitConverter.GetBytes(values[0]), 0, 4));
            byteList.AddRange(DataConverter.ByteReverse(BitConverter.GetBytes(values[1]), 0, 4));
            byteList.AddRange(DataConverter.ByteReverse(BitConverter.GetBytes(values[2]), 0, 4));
            // Command 0x023D writes the three values that CPPI_GetEleComparisonResistanceData
            // reads back with 0x023E.
            iCPPICommand cmd = new iCPPICommand(0x01, 0x023D, byteList.ToArray());
            return ElectricalTransmissionInstruction(cmd);
        }

        /// <summary>
        /// 设置24V的开关状态
        /// </summary>
        /// <param name="value">
        ///   <para>Open: 打开</para>
        ///   <para>Close: 关闭</para>
        /// </param>
        public iResponse CPPI_Set24VOpenCloseState(OpenCloseState value)
        {
            iCPPICommand cmd;
            // Open sends the one-byte payload 0x01 with command 0x0392, and any other state sends
            // 0x00.
            if (value == OpenCloseState.Open)
            {
                cmd = new iCPPICommand(0x01, 0x0392, new byte[] { 0x01 });
            }
            else
            {
                cmd = new iCPPICommand(0x01, 0x0392, new byte[] { 0x00 });
            }
            // The COMMand string is built by hand with the frame's Data as quoted base64, so it
            // can go through OnExecuteCheckError with its own iPolicy instead of through
            // ElectricalTransmissionInstruction.
            string cmdString1 = "DIAGnostic:ElECtricity:COMMand \"" + Convert.ToBase64String(cmd.Data) + "\"";
            return OnExecuteCheckError(new iPolicy(3000, 400, 3), cmdString1);
        }

        /// <summary>
        /// 获取24V的值
        /// </summary>
        public iResponse<double> CPPI_Get24Voltage()
        {
            // Command 0x022B with payload 00 02 returns the status block that all the CPPI getters
            // below read. Each getter sends it again and keeps one field, so reading several
            // values costs one round trip each.
            iCPPICommand cmd = new iCPPICommand(0x01, 0x022B, new byte[] { 0x00, 0x02 });
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double result)
            {
                CDatagram receiveItem = new CDatagram(Convert.FromBase64String(returnValue[0]));
                // The guard requires more than 45 bytes. The value is the single-precision number
                // in the four bytes at offset 49, right after the status word at 45.
                if (receiveItem.Block.Length > 45)
                {
                    result = DataConverter.ToSingle(receiveItem.Block, 49);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };
            return ElectricalTransmissionInstruction(cmd, handler);
        }

        /// <summary>
        /// 获取电量状态
        /// </summary>
        public iResponse<bool> CPPI_GetEleCtricityState(int index)
        {
            iCPPICommand cmd = new iCPPICommand(0x01, 0x022B, new byte[] { 0x00, 0x02 });
            AnalyseReturnValueHandler<bool> handler = delegate(string[] returnValue, out bool result)
            {
                CDatagram receiveItem = new CDatagram(Convert.FromBase64String(returnValue[0]));
                // Needs at least 45 bytes. The four status bytes at offset 45 pass through
                // DataConverter.ByteReverse and into a BitArray, where bit 0 is the lowest bit of
                // the first byte.
                if (receiveItem.Block.Length >= 45)
                {
                    byte[] returnBytes = DataConverter.ByteReverse(receiveItem.Block, 45, 4);
                    BitArray ba = new BitArray(returnBytes);
                    char[] chs = new char[ba.Length];
                    // chs reads the bits from the top: chs[o] holds BitArray bit 31 − o. For
                    // example, index 18 selects bit 13, which is bit 5 of returnBytes[1], and
                    // index 25 selects bit 6 of returnBytes[0].
                    for (int o = 0; o < ba.Length; o++)
                    {
                        if (ba[ba.Length - 1 - o])
                        {
                            chs[o] = '1';
                        }
                        else
                        {
                            chs[o] = '0';
                        }
                    }

                    // A clear bit yields true and a set bit false. index must be 0 to 31, or the
                    // chs lookup throws.
                    if (chs[index] == '0')
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                    return true;
                }
                else
                {
                    result = false;
                    return false;
                }
            };

            return ElectricalTransmissionInstruction(cmd, handler);
        }

        /// <summary>
        /// 获取电阻AD状态
        /// </summary>
        public iResponse<bool> CPPI_GetAD7190State()
        {
            // Index 18, i.e. bit 5 of the second status byte after ByteReverse.
            return CPPI_GetEleCtricityState(18);
        }

        /// <summary>
        /// 获取电流源AD状态
        /// </summary>
        public iResponse<bool> CPPI_GetAD7193State()
        {
            // Index 25, i.e. bit 6 of the first status byte after ByteReverse.
            return CPPI_GetEleCtricityState(25);
        }

        /// <summary>
        /// 获取EEPROM状态
        /// </summary>
        public iResponse<bool> CPPI_GetMEMORY_ERRState()
        {
            // Index 22, i.e. bit 1 of the second status byte after ByteReverse.
            return CPPI_GetEleCtricityState(22);
        }

        /// <summary>
        /// 获取电量状态
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> CPPI_GetResistanceState()
        {
            // Reads position 6 of the block's first byte through CPPI_GetStateCode, not the 32-bit
            // word at offset 45.
            return CPPI_GetStateCode(6);
        }

        /// <summary>
        /// 获取电量状态2
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        public iResponse<bool> CPPI_GetStateCode(int Index)
        {
            iCPPICommand cmd = new iCPPICommand(0x01, 0x022B, new byte[] { 0x00, 0x02 });
            AnalyseReturnValueHandler<bool> handler = delegate(string[] returnValue, out bool result)
            {
                CDatagram receiveItem = new CDatagram(Convert.FromBase64String(returnValue[0]));
                if (receiveItem.Block.Length != 0)
                {
                    // The first block byte is written as eight binary digits, most significant
                    // first, so Index 0 is bit 7 and Index 7 is bit 0. For example, 0x02 gives
                    // "00000010" and Index 6 reads '1'. Here a set bit yields true, the reverse of
                    // CPPI_GetEleCtricityState; Index above 7 throws.
                    string strBit = Convert.ToString(receiveItem.Block[0], 2).PadLeft(8, '0');
                    char[] chs = strBit.ToCharArray();
                    if (chs[Index] == '0')
                    {
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }
                    return true;
                }
                else
                {
                    result = false;
                    return false;
                }
            };
            return ElectricalTransmissionInstruction(cmd, handler);
        }

        /// <summary>
        /// 获取电流源AD分压电阻状态
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> CPPI_GetAD5700State()
        {
            // Index 26, i.e. bit 5 of the first status byte after ByteReverse.
            return CPPI_GetEleCtricityState(26);
        }

        /// <summary>
        /// 获取电阻参考源原始值
        /// </summary>
        public iResponse<double> CPPI_GetRefResistanceOriginalValue()
        {
            iCPPICommand cmd = new iCPPICommand(0x01, 0x022B, new byte[] { 0x00, 0x02 });
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double result)
            {
                CDatagram receiveItem = new CDatagram(Convert.FromBase64String(returnValue[0]));
                if (receiveItem.Block.Length >= 45)
                {
                    // The reference value is the single-precision number at offset 37. This getter
                    // accepts a block of exactly 45 bytes, where most others need more than 45.
                    result = DataConverter.ToSingle(receiveItem.Block, 37);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };
            return ElectricalTransmissionInstruction(cmd, handler);
        }

        /// <summary>
        /// 获取时钟芯片状态
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> CPPI_GetDS2431State()
        {
            // Index 15, i.e. BitArray bit 16, the lowest bit of the third status byte after
            // ByteReverse.
            return CPPI_GetEleCtricityState(15);
        }

        /// <summary>
        /// 设置测试项目代码(1CH电阻)
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public iResponse CPPI_SetTestProjectCode(TestProjectCode code)
        {
            // Only the low eight bits of the code are sent, so a code value of 0x0105 goes out as
            // the single byte 0x05 with command 0x023A.
            int temp = Convert.ToInt32(code);
            byte[] data = new byte[]{
                        (byte)(temp & 0xFF)
                    };
            iCPPICommand cmd = new iCPPICommand(0x01, 0x023A, data);
            string cmdString = "DIAGnostic:ElECtricity:COMMand \"" + Convert.ToBase64String(cmd.Data) + "\"";
            // Uses its own iPolicy values, passed to OnExecuteCheckError with the hand-built
            // COMMand string.
            return OnExecuteCheckError(new iPolicy(5000, 800, 4), cmdString);
        }

        /// <summary>
        /// 设置测试项目代码(2CH电阻)
        /// </summary>
        /// <returns></returns>
        public iResponse CPPI_SetTestProjectCodePro()
        {
            // Four codes are packed as two-byte big-endian pairs, high byte first (0x0123 becomes
            // 0x01, 0x23), forming an 8-byte payload for command 0x0232.
            int temp1 = Convert.ToInt32(TestProjectCode.Ch1MVMeasure);
            int temp2 = Convert.ToInt32(TestProjectCode.ChATCCoolEndMeasure);
            int temp3 = Convert.ToInt32(TestProjectCode.Ch2MVMeasure);
            int temp4 = Convert.ToInt32(TestProjectCode.Ch2MVMeasure);
            byte[] data = new byte[]{
                        (byte)((temp1 >> 8) & 0xFF),
                        (byte)(temp1 & 0xFF),
                        (byte)((temp2 >> 8) & 0xFF),
                        (byte)(temp2 & 0xFF),
                        (byte)((temp3 >> 8) & 0xFF),
                        (byte)(temp3 & 0xFF),
                        (byte)((temp4 >> 8) & 0xFF),
                        (byte)(temp4 & 0xFF)
                   };
            iCPPICommand cmd = new iCPPICommand(0x01, 0x0232, data);
            string cmdString = "DIAGnostic:ElECtricity:COMMand \"" + Convert.ToBase64String(cmd.Data) + "\"";
            return OnExecuteCheckError(new iPolicy(5000, 800, 4), cmdString);
        }

        /// <summary>
        /// 获取通道A的原始值
        /// </summary>
        public iResponse<double> CPPI_GetChAOriginalValue()
        {
            iCPPICommand cmd = new iCPPICommand(0x01, 0x022B, new byte[] { 0x00, 0x02 });
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double result)
            {
                CDatagram receiveItem = new CDatagram(Convert.FromBase64String(returnValue[0]));
                if (receiveItem.Block.Length > 45)
                {
                    // The values in the status block are single-precision numbers four bytes
                    // apart: channel A original at 5, B original at 13, A cold at 21, B cold at
                    // 29, reference at 37, 24 V at 49, temperature at 53, the 24 V outputs at 57
                    // and 61, ±2.5 V at 65 and 69, ±5 V at 73 and 77, and the last at 81.
                    result = DataConverter.ToSingle(receiveItem.Block, 5);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };
            return ElectricalTransmissionInstruction(cmd, handler);
        }

        /// <summary>
        /// 获取通道B的原始值
        /// </summary>
        public iResponse<double> CPPI_GetChBOriginalValue()
        {
            iCPPICommand cmd = new iCPPICommand(0x01, 0x022B, new byte[] { 0x00, 0x02 });
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double result)
            {
                CDatagram receiveItem = new CDatagram(Convert.FromBase64String(returnValue[0]));
                if (receiveItem.Block.Length > 45)
                {
                    // Channel B's original value is at offset 13.
                    result = DataConverter.ToSingle(receiveItem.Block, 13);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };
            return ElectricalTransmissionInstruction(cmd, handler);
        }

        /// <summary>
        /// 获取冷端通道B的原始值
        /// </summary>
        public iResponse<double> CPPI_GetChBColdOriginalValue()
        {
            iCPPICommand cmd = new iCPPICommand(0x01, 0x022B, new byte[] { 0x00, 0x02 });
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double result)
            {
                CDatagram receiveItem = new CDatagram(Convert.FromBase64String(returnValue[0]));
                if (receiveItem.Block.Length > 45)
                {
                    // Channel B's cold-end value is at offset 29.
                    result = DataConverter.ToSingle(receiveItem.Block, 29);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };
            return ElectricalTransmissionInstruction(cmd, handler);
        }

        /// <summary>
        /// 获取5v电压
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public iResponse<double> CPPI_Get5Voltage(VoltagePlusMinus value)
        {
            iCPPICommand cmd = new iCPPICommand(0x01, 0x022B, new byte[] { 0x00, 0x02 });
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double result)
            {
                CDatagram receiveItem = new CDatagram(Convert.FromBase64String(returnValue[0]));
                if (receiveItem.Block.Length > 45)
                {
                    if (VoltagePlusMinus.Positive == value)
                    {
                        // Positive selects offset 73; any other VoltagePlusMinus value selects 77.
                        result = DataConverter.ToSingle(receiveItem.Block, 73);
                    }
                    else
                    {
                        result = DataConverter.ToSingle(receiveItem.Block, 77);
                    }
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };
            return ElectricalTransmissionInstruction(cmd, handler);
        }

        /// <summary>
        /// 获取正电源5v电压
        /// </summary>
        /// <returns></returns>
        public iResponse<double> CPPI_Get5VPositive()
        {
            // Positive rail, offset 73 of the status block.
            return CPPI_Get5Voltage(VoltagePlusMinus.Positive);
        }

        /// <summary>
        /// 获取负电源5v电压
        /// </summary>
        /// <returns></returns>
        public iResponse<double> CPPI_Get5VNegative()
        {
            // Negative rail, offset 77 of the status block.
            return CPPI_Get5Voltage(VoltagePlusMinus.Negative);
        }

        /// <summary>
        /// 获取2.5v电压
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public iResponse<double> CPPI_Get2_5Voltage(VoltagePlusMinus value)
        {
            iCPPICommand cmd = new iCPPICommand(0x01, 0x022B, new byte[] { 0x00, 0x02 });
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double result)
            {
                CDatagram receiveItem = new CDatagram(Convert.FromBase64String(returnValue[0]));
                if (receiveItem.Block.Length > 45)
                {
                    if (VoltagePlusMinus.Positive == value)
                    {
                        // Positive selects offset 65; any other VoltagePlusMinus value selects 69.
                        result = DataConverter.ToSingle(receiveItem.Block, 65);
                    }
                    else
                    {
                        result = DataConverter.ToSingle(receiveItem.Block, 69);
                    }
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };
            return ElectricalTransmissionInstruction(cmd, handler);
        }

        /// <summary>
        /// 获取负电源2.5v电压
        /// </summary>
        /// <returns></returns>
        public iResponse<double> CPPI_Get2_5VNegative()
        {
            // Negative rail, offset 69.
            return CPPI_Get2_5Voltage(VoltagePlusMinus.Negative);
        }

        /// <summary>
        /// 获取正电源2.5v电压
        /// </summary>
        /// <returns></returns>
        public iResponse<double> CPPI_Get2_5VPositive()
        {
            // Positive rail, offset 65.
            return CPPI_Get2_5Voltage(VoltagePlusMinus.Positive);
        }

        /// <summary>
        /// 获取2路24V输出
        /// </summary>
        /// <returns></returns>
        public iResponse<double> CPPI_Get24VChAValue()
        {
            iCPPICommand cmd = new iCPPICommand(0x01, 0x022B, new byte[] { 0x00, 0x02 });
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double result)
            {
                CDatagram receiveItem = new CDatagram(Convert.FromBase64String(returnValue[0]));
                if (receiveItem.Block.Length > 45)
                {
                    // Offset 57, the first of the two 24 V output readings.
                    result = DataConverter.ToSingle(receiveItem.Block, 57);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };
            return ElectricalTransmissionInstruction(cmd, handler);
        }

        /// <summary>
        /// 获取3路24V输出
        /// </summary>
        public iResponse<double> CPPI_Get24VChBValue()
        {
            iCPPICommand cmd = new iCPPICommand(0x01, 0x022B, new byte[] { 0x00, 0x02 });
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double result)
            {
                CDatagram receiveItem = new CDatagram(Convert.FromBase64String(returnValue[0]));
                if (receiveItem.Block.Length > 45)
                {
                    // Offset 61, the second 24 V output reading.
                    result = DataConverter.ToSingle(receiveItem.Block, 61);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };
            return ElectricalTransmissionInstruction(cmd, handler);
        }

        /// <summary>
        /// 获取6路电压
        /// </summary>
        /// <returns></returns>
        public iResponse<double> CPPI_Get6Voltage()
        {
            iCPPICommand cmd = new iCPPICommand(0x01, 0x022B, new byte[] { 0x00, 0x02 });
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double result)
            {
                CDatagram receiveItem = new CDatagram(Convert.FromBase64String(returnValue[0]));
                if (receiveItem.Block.Length > 45)
                {
                    // Offset 81, the highest offset read from the status block.
                    result = DataConverter.ToSingle(receiveItem.Block, 81);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };
            return ElectricalTransmissionInstruction(cmd, handler);
        }

        /// <summary>
        /// 获取获取电流源温度
        /// </summary>
        /// <returns></returns>
        public iResponse<double> CPPI_GetEleCtricityTemperature()
        {
            iCPPICommand cmd = new iCPPICommand(0x01, 0x022B, new byte[] { 0x00, 0x02 });
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double result)
            {
                CDatagram receiveItem = new CDatagram(Convert.FromBase64String(returnValue[0]));
                if (receiveItem.Block.Length > 45)
                {
                    // Offset 53, between the 24 V value at 49 and the first 24 V output at 57.
                    result = DataConverter.ToSingle(receiveItem.Block, 53);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };
            return ElectricalTransmissionInstruction(cmd, handler);
        }

        /// <summary>
        /// 获取通道A的冷端电压
        /// </summary>
        public iResponse<double> CPPI_GetChAColdOriginalValue()
        {
            iCPPICommand cmd = new iCPPICommand(0x01, 0x022B, new byte[] { 0x00, 0x02 });
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double result)
            {
                CDatagram receiveItem = new CDatagram(Convert.FromBase64String(returnValue[0]));
                if (receiveItem.Block.Length > 45)
                {
                    // Channel A's cold-end value is at offset 21.
                    result = DataConverter.ToSingle(receiveItem.Block, 21);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };
            return ElectricalTransmissionInstruction(cmd, handler);
        }

        /// <summary>
        /// 设置时钟芯片序列号
        /// </summary>
        /// <param name="sn"></param>
        /// <returns></returns>
        public override iResponse SetElectricalPlateNumber(string sn)
        {
            // The serial is trimmed, then cut to 16 characters or right-padded with spaces to 16
            // before being quoted into the IDN command. For example, "AB12" gains twelve spaces
            // and a 20-character input loses its last four. A null sn throws.
            string strTemp = sn.Trim();
            if (strTemp.Length > 16)
            {
                strTemp = strTemp.Substring(0, 16);
            }
            else
            {
                strTemp = strTemp.PadRight(16);
            }

            string cmdString = string.Format("DIAGnostic:ELECtricity:IDN \"{0}\"", strTemp);
            return OnExecuteCheckError(cmdString);
        }
        #endregion // 电量板子命令
    }
}
