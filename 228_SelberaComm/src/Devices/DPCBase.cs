/*
 * Drives a DPC instrument over a serial port, an Ethernet endpoint or an injected comm client. It
 * sends named text commands such as VERSION, MVAL and SCUR through the inherited OnExecute and
 * Execute calls and turns the colon-separated replies into typed values such as Current, Pressure
 * or enum states. Almost every setter goes through InnerSetParams, which counts a reply as success
 * when its first value contains "OK"; most getters hand OnExecute a small parse delegate. A few
 * methods, including GetMeasureValue, GetKeyValueAndState, GetWorkStatus and the task commands,
 * run their own loop of at most RetryCount + 1 attempts spaced by RetryTimeSpan. A lazily built
 * CDP object on the same channel handles the external pressure module. The firmware region
 * switches the shared CmdPostfixs to CR LF for raw ISP text commands and back afterwards, and
 * SetFirmwareDownLoadMode leaves RetryCount at 0 for the calls that follow it.
 */
using System;
using System.IO.Ports;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using SystemEx.Tool.ISP.Utilities;
using Selbera.Comm.Commander;
using Selbera.Comm.Commander.CPPI;
using Selbera.Comm.Commander.ConST;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using HartProcessItem = Selbera.Comm.HartProtocal.HartProcessItem;
using Selbera.Comm.Data.DPC;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// 如果子类继承该类，未处理的实现应加Override，在方法内调用父类方法（如版本号问题）
    /// 如果子类继承该类，未实现的方法应加NewLine使用new修饰符，说明此方法与基类中方法的区别
    /// 建议实例化该类后所有方法都调用完毕后Dispsoe整个实例，确保关闭COM口通道
    /// 借口函数的实现顺序最好和接口顺序一致
    /// </summary>
    [Serializable]
    public class DPCBase : ConSTBaseDevice, IVersionReadable, IVersionStringReadable,
        IDevTypeModifiable, ISerialNumberModifiable, IDevGUIDModifiable, IManufactureDateModifiable, ISystemDateTimeModifiable, IKeyboardLockable, ILanguageModifiable, IRestartable, IShutDownable,
        IPressureMeasurementReadable,
        IExternalPressureModuleSupportable,
        IMeasureItemChangable_mA, IMeasureItemChangable_V, IMeasureItemChangable_mV, IMeasureItemChangable_Hz, IMeasureItemChangable_OHM, IMeasureItemChangable_kOHM, IMeasureItemChangable_Switch,
        ISourceItemChangable_mAByExternalPower, ISourceItemChangable_mAByInnerPower, ISourceItemChangable_mV, ISourceItemChangable_V, ISourceItemChangable_Hz, ISourceItemChangable_OHM, ISourceItemChangable_kOHM,
        IMeasureValueReadable, IMeasureValueReadable_mA, IMeasureValueReadable_mV, IMeasureValueReadable_V, IMeasureValueReadable_Hz, IMeasureValueReadable_OHM, IMeasureValueReadable_kOHM, IMeasureValueReadable_Switch,
        ISourceValueModifiable, ISourceValueModifiable_mA, ISourceValueModifiable_mV, ISourceValueModifiable_V, ISourceValueModifiable_Hz, ISourceValueModifiable_OHM, ISourceValueModifiable_kOHM,
        I24VStateChangable
    {

        /// <summary>
        /// 构造一个对象
        /// </summary>
        /// <param name="ipAddress">以太网地址</param>
        /// <param name="port">端口</param>
        /// <param name="isConnectionOriented">面向连接</param>
        public DPCBase(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Every constructor ends in ConstructDefaultInfo, so whatever the channel, each
            // instance registers the same default serial settings and starts with Name "DPC"
            // before any device exchange.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Two-argument form: the connection-oriented choice is left to the matching base overload
        /// instead of being passed in.
        /// </summary>
        public DPCBase(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造一个对象
        /// </summary>
        /// <param name="serialPortName">串口名</param>
        /// <param name="baudrate">波特率</param>
        /// <param name="databits">数据位</param>
        /// <param name="stopBits">停止位</param>
        /// <param name="parity">奇偶位</param>
        public DPCBase(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Serial shortcut taking only the port name: 9600 baud, 8 data bits, two stop bits and no
        /// parity go to the base constructor, and ConstructDefaultInfo then records the same values
        /// as the defaults.
        /// </summary>
        public DPCBase(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.Two, Parity.None))
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造一个对象
        /// </summary>
        /// <param name="settings">约定的设置参数</param>
        public DPCBase(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造一个对象
        /// </summary>
        /// <param name="commInstance">通讯实例</param>
        public DPCBase(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造默认信息
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Runs after the base constructor has finished, so these defaults (9600 baud, 8 data
            // bits, two stop bits, no parity) are set whichever constructor built the object. Name
            // stays "DPC" until GetName replaces it with the type the device reports.
            base.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.Two, Parity.None));
            Name = "DPC";
        }

        /// <summary>
        /// Backing field for FW_EPM; it stays null until the property is first read, and the object
        /// then lives as long as this device.
        /// </summary>
        private CDP _EPM = null;

        /// <summary>
        /// Only guards the creation of _EPM; later calls on the CDP object are not serialised by
        /// it.
        /// </summary>
        private object _EPMLock = new object();

        /// <summary>
        /// 连接在此上的压力模块(暂时无法判断此压力模块是否已连接该对象)
        /// </summary>
        public CDP FW_EPM
        {
            get
            {
                // Double-checked creation: the outer test skips the lock once the module exists,
                // and the inner test stops two threads that both saw null from each building a
                // CDP.
                if (_EPM == null)
                {
                    lock (_EPMLock)
                    {
                        if (_EPM == null)
                        {
                            // The module object shares this device's CommInstance, so its requests
                            // travel over the same channel as the DPC's own text commands. Its
                            // Address is the PMCanAddress.CAL value cast to a byte.
                            _EPM = new CDP(this.CommInstance);
                            _EPM.Address = (byte)PMCanAddress.CAL;
                        }
                    }
                }
                return _EPM;
            }
        }

        /// <summary>
        /// 获取版本信息返回对象
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        ///  版本号应该返回哪种对象？
        ///  string类型将丢失版本信息对象独有的特性，并且无法无法满足IVersionReadable返回IVersion类型进行版本类型判断
        /// IVersion类型虽然将版本信息规格化，但仍然无法消除接口的差异性，感觉他们更类似与一组参数集合，经过系统赋值后使用的集合在调用者的理解下才具有意义
        /// </remarks>
        public iResponse<iVersion> GetiVersion()
        {
            // ParseVersion accepts the first reply value only when isDPC approves its prefix, so a
            // device that answers VERSION but is not a DPC (for example a DPC-EX) still gets a
            // failed response here.
            iResponse<iVersion> rvalue = OnExecute<iVersion>(ParseVersion, "VERSION", 4, 3);
            return rvalue;
        }

        /// <summary>
        /// Cached result for SupportVersionCommand: null means the probe has not yet settled the
        /// question.
        /// </summary>
        private bool? _SupportVersionCommand = null;
        /// <summary>
        /// 确认是否支持版本获取指令
        /// </summary>
        public bool? SupportVersionCommand
        {
            get
            {
                // Probe order is VERSION first and OVER second: true when VERSION answers, false
                // when only OVER answers. If neither answers, the field stays null and the next
                // read of the property sends both probes again.
                if (_SupportVersionCommand == null)
                {
                    iResponse<string> r = OnExecute("VERSION", 4, 3);
                    if (r.IsCorrect)
                        _SupportVersionCommand = true;
                    else
                    {
                        r = OnExecute("OVER", 4, 3);
                        if (r.IsCorrect)
                            _SupportVersionCommand = false;
                    }
                }
                return _SupportVersionCommand;
            }
        }

        /// <summary>
        /// 获取固件版本
        /// </summary>
        /// <returns></returns>
        /// <remarks>尽量多支持其他返回方式，如返回版本对象：IVersion</remarks>
        public iResponse<string> GetVersion()
        {
            // When VERSION fails the result is replaced by the OVER exchange, so the returned
            // response carries only the second exchange's results and error code.
            iResponse<string> result = OnExecute("VERSION", 4, 3);
            if (result.IsCorrect)
                return result;
            else
            {
                result = OnExecute("OVER", 4, 3);
                return result;
            }
        }

        /// <summary>
        /// 获取设备类型
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetDevType()
        {
            // Returns the type string as the device sends it, with no parsing; GetName copies it
            // into Name on success.
            return OnExecute("OTYPE", 4, 3);
        }

        /// <summary>
        /// 设置设备类型
        /// </summary>
        /// <param name="type">设备类型</param>
        /// <returns></returns>
        public iResponse SetDevType(string type)
        {
            // Goes out with RWMark.SetNoReturn through InnerSetParams; success needs a reply whose
            // first value contains "OK".
            return InnerSetParams("OTYPE", type);
        }

        /// <summary>
        /// 获取出厂序列号
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetSerialNumber()
        {
            // Serial number read; GetCode and GetSN both end up here.
            return OnExecute("OCODE", 4, 3);
        }

        /// <summary>
        /// 设置出厂序列号
        /// </summary>
        /// <param name="code">序列号</param>
        /// <returns></returns>
        public iResponse SetSerialNumber(string code)
        {
            return InnerSetParams("OCODE", code);
        }

        /// <summary>
        /// 获取设备唯一号
        /// </summary>
        /// <returns></returns>
        public iResponse<DeviceGUID> GetDevGuid()
        {
            // The first value is trimmed before DeviceGUID.Parse; a GUID that parses as empty
            // counts as a failed read, so OnExecute reports an error instead of handing back a
            // blank ID.
            AnalyseReturnValueHandler<DeviceGUID> function = delegate (string[] returnValue, out DeviceGUID result)
            {
                result = DeviceGUID.Parse(returnValue[0].Trim());
                if (result.IsEmpty()) return false;
                return true;
            };
            return OnExecute<DeviceGUID>(function, "OINTERNALSN", 4, 3);
        }

        /// <summary>
        /// 设置设备唯一号（）
        /// </summary>
        /// <param name="uniqueSNType">设备唯一号</param>
        /// <returns></returns>
        public iResponse SetDevGuid(DeviceGUID uniqueSNType)
        {
            // Unlike most setters this one uses RWMark.SetWithoutCheck and sends the GUID's full
            // data as a single parameter.
            return InnerSetParams(RWMark.SetWithoutCheck, "OINTERNALSN", uniqueSNType.GetFullData());
        }

        /// <summary>
        /// 获取出厂日期
        /// </summary>
        /// <returns></returns>
        public iResponse<DateTime> GetManufactureDate()
        {
            AnalyseReturnValueHandler<DateTime> function = delegate (string[] returnValue, out DateTime result)
            {
                // The three reply values (year, month, day) are joined with hyphens and given to
                // DateTime.TryParse, which reads them with the current culture. A parse failure
                // returns false and leaves result at the default TryParse assigns.
                string s = returnValue[0] + "-" + returnValue[1] + "-" + returnValue[2];
                result = DateTime.MinValue;
                if (DateTime.TryParse(s, out result)) return true;
                return false;
            };
            return OnExecute<DateTime>(function, "OMFGDATE", 6, 3, 3);
        }

        /// <summary>
        /// 设置出厂日期
        /// </summary>
        /// <param name="date">日期</param>
        /// <returns></returns>
        public iResponse SetManufactureDate(DateTime date)
        {
            // The fixed patterns send the year as four digits and month and day as two zero-padded
            // digits, in that order, as three separate parameters.
            return InnerSetParams("OMFGDATE", date.ToString("yyyy"), date.ToString("MM"), date.ToString("dd"));
        }

        /// <summary>
        /// 获取系统时间
        /// </summary>
        /// <returns></returns>
        public iResponse<DateTime> GetSystemDateTime()
        {
            // Date and time come from two separate exchanges, SYSTEMDATE then SYSTEMTIME, and
            // every result of both is kept in rvalue so the caller sees the whole history.
            List<iResult> rvalue = new List<iResult>();
            iResponse<DateTime> iRDateValue = GetSystemDate();
            rvalue.AddRange(iRDateValue.Content);
            // A failed date read returns at once with its own error code, and the time is never
            // queried.
            if (!iRDateValue.IsCorrect) return new iResponse<DateTime>(rvalue, iRDateValue.ErrorCode);

            iResponse<DateTime> iRTimeValue = GetSystemTime();
            rvalue.AddRange(iRTimeValue.Content);
            if (!iRTimeValue.IsCorrect) return new iResponse<DateTime>(rvalue, iRTimeValue.ErrorCode);

            // Only year, month and day are taken from the first read and hour, minute and second
            // from the second; the two values come from two separate moments on the device.
            return new iResponse<DateTime>(rvalue, new DateTime(iRDateValue.Result.Year, iRDateValue.Result.Month, iRDateValue.Result.Day, iRTimeValue.Result.Hour, iRTimeValue.Result.Minute, iRTimeValue.Result.Second));
        }

        /// <summary>
        /// 设置系统时间
        /// </summary>
        /// <param name="dateTime">系统时间</param>
        /// <returns></returns>
        public iResponse SetSystemDateTime(DateTime dateTime)
        {
            // Date first, then time, both taken from the same DateTime; a failed date write stops
            // before the time is sent, and the combined results record how far it got.
            List<iResult> rvalue = new List<iResult>();
            iResponse iValue = SetSystemDate(dateTime);
            rvalue.AddRange(iValue.Content);
            if (!iValue.IsCorrect) return new iResponse(rvalue, iValue.ErrorCode);

            iValue = SetSystemTime(dateTime);
            rvalue.AddRange(iValue.Content);
            if (!iValue.IsCorrect) return new iResponse(rvalue, iValue.ErrorCode);

            return new iResponse(rvalue);
        }

        /// <summary>
        /// 设置键盘锁定与打开
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            // Open unlocks the keys by sending FALSE to OLOCKKEY and Close locks them with TRUE.
            // Any other state returns Fault4000 with an empty result list, and nothing is sent.
            string mode = string.Empty;
            if (state == OpenCloseState.Open)
                mode = "FALSE";
            else if (state == OpenCloseState.Close)
                mode = "TRUE";
            else return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            return InnerSetParams("OLOCKKEY", mode);
        }

        /// <summary>
        /// 锁定键盘
        /// </summary>
        /// <returns></returns>
        public iResponse LockKeyboard()
        {
            return SetKeyboardState(OpenCloseState.Close);
        }

        /// <summary>
        /// 打开键盘
        /// </summary>
        /// <returns></returns>
        public iResponse UnlockKeyboard()
        {
            return SetKeyboardState(OpenCloseState.Open);
        }

        /// <summary>
        /// 获取语言设置
        /// </summary>
        /// <returns></returns>
        public iResponse<Languages> GetLanguage()
        {
            AnalyseReturnValueHandler<Languages> function = delegate (string[] returnValue, out Languages result)
            {
                // Matching is exact and case-sensitive on the code text, so "0x040c" and "0x040A"
                // must arrive with the letter case written here. An unlisted code gives
                // Languages.unknown and a failed read.
                switch (returnValue[0])
                {
                    case "0x0804":
                        result = Languages.Chinese_Simplify;
                        return true;
                    case "0x0409":
                        result = Languages.English_Simplify;
                        return true;
                    case "0x0410":
                        result = Languages.German_Simplify;
                        return true;
                    case "0x040c":
                        result = Languages.French_Simplify;
                        return true;
                    case "0x040A":
                        result = Languages.Spanish_Simplify;
                        return true;
                    case "0x0407":
                        result = Languages.Italian_Simplify;
                        return true;
                    case "0x0816":
                        result = Languages.Portuguese_Simplify;
                        return true;
                    case "0x0419":
                        result = Languages.Russian_Simplify;
                        return true;
                    case "0x0411":
                        result = Languages.Japanese_Simplify;
                        return true;
                    case "0x0404":
                        result = Languages.Chinese_Traditional;
                        return true;
                    default:
                        result = Languages.unknown;
                        return false;
                }
            };
            return OnExecute<Languages>(function, "OLANG", 6, 5);
        }

        /// <summary>
        /// 设置语言
        /// </summary>
        /// <param name="language">语言种类</param>
        /// <returns></returns>
        public iResponse SetLanguage(Languages language)
        {
            string lang = string.Empty;
            // Sends the decimal form of the hex codes GetLanguage reads back: Chinese_Simplify
            // 2052 is 0x0804, English_Simplify 1033 is 0x0409 and German_Simplify 1040 is 0x0410,
            // so the two switches must change together. Languages without a case return Fault4000
            // before any exchange.
            switch (language)
            {
                case Languages.Chinese_Simplify:
                    lang = "2052";
                    break;
                case Languages.English_Simplify:
                    lang = "1033";
                    break;
                case Languages.German_Simplify:
                    lang = "1040";
                    break;
                case Languages.French_Simplify:
                    lang = "1036";
                    break;
                case Languages.Spanish_Simplify:
                    lang = "1034";
                    break;
                case Languages.Italian_Simplify:
                    lang = "1031";
                    break;
                case Languages.Portuguese_Simplify:
                    lang = "2070";
                    break;
                case Languages.Russian_Simplify:
                    lang = "1049";
                    break;
                case Languages.Japanese_Simplify:
                    lang = "1041";
                    break;
                case Languages.Chinese_Traditional:
                    lang = "1028";
                    break;
                default:
                    return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            }
            return InnerSetParams("OLANG", lang);
        }

        /// <summary>
        /// 获取已连接的语言
        /// </summary>
        /// <returns></returns>
        public iResponse<List<Languages>> GetLanguageList()
        {
            // Hand-written retry loop instead of OnExecute because the reply arrives in two
            // layouts. There are at most RetryCount + 1 reads, with a RetryTimeSpan sleep between
            // them.
            string cmd = "OMULTILINGUAL";
            List<iResult> resultsTemp = new List<iResult>();
            iErrorCode ic = new iErrorCode();
            int tryCount = 0;
            while (true)
            {
                // Reads OMULTILINGUAL with parameter "0"; every attempt's result is appended, so
                // the final response carries all exchanges, failed ones included.
                iResult result = Execute(RWMark.Read, cmd, "0");
                resultsTemp.Add(result);
                List<Languages> languageList = new List<Languages>();
                string[] returnValue = new string[] { };
                // First layout: each language code is its own reply value, so Contains on the
                // array is an exact match on whole values. The order of these checks, not the
                // reply's order, sets the order of the returned list.
                if (AnalyseResult(out returnValue, out ic, result, cmd, 5, 3, 2)) //OMULTILINGUAL:E:0x0804:0x0409:0x0410:无连接语种时返回
                {
                    if (returnValue.Contains("0x0804"))
                        languageList.Add(Languages.Chinese_Simplify);
                    if (returnValue.Contains("0x0409"))
                        languageList.Add(Languages.English_Simplify);
                    if (returnValue.Contains("0x0410"))
                        languageList.Add(Languages.German_Simplify);
                    // Each entry from here down tests its own language code, the same codes
                    // GetLanguage uses.
                    if (returnValue.Contains("0x040c"))
                        languageList.Add(Languages.French_Simplify);
                    if (returnValue.Contains("0x040A"))
                        languageList.Add(Languages.Spanish_Simplify);
                    if (returnValue.Contains("0x0407"))
                        languageList.Add(Languages.Italian_Simplify);
                    if (returnValue.Contains("0x0816"))
                        languageList.Add(Languages.Portuguese_Simplify);
                    if (returnValue.Contains("0x0419"))
                        languageList.Add(Languages.Russian_Simplify);
                    if (returnValue.Contains("0x0411"))
                        languageList.Add(Languages.Japanese_Simplify);
                    if (returnValue.Contains("0x0404"))
                        languageList.Add(Languages.Chinese_Traditional);
                    // No matching code still counts as success and returns an empty list.
                    return new iResponse<List<Languages>>(resultsTemp, languageList);
                }
                else if (ic == iErrorCode.Fault2001) //OMULTILINGUAL:E:0x0804  0x0409  0x0410
                {
                    if (AnalyseResult(out returnValue, out ic, result, cmd, 13, 3, 10))
                    {
                        if (returnValue[0].Contains("0x0804"))
                            languageList.Add(Languages.Chinese_Simplify);
                        if (returnValue[0].Contains("0x0409"))
                            languageList.Add(Languages.English_Simplify);
                        if (returnValue[0].Contains("0x0410"))
                            languageList.Add(Languages.German_Simplify);
                        if (returnValue[0].Contains("0x040c"))
                            languageList.Add(Languages.French_Simplify);
                        if (returnValue[0].Contains("0x040A"))
                            languageList.Add(Languages.Spanish_Simplify);
                        if (returnValue[0].Contains("0x0407"))
                            languageList.Add(Languages.Italian_Simplify);
                        if (returnValue[0].Contains("0x0816"))
                            languageList.Add(Languages.Portuguese_Simplify);
                        if (returnValue[0].Contains("0x0419"))
                            languageList.Add(Languages.Russian_Simplify);
                        if (returnValue[0].Contains("0x0411"))
                            languageList.Add(Languages.Japanese_Simplify);
                        if (returnValue[0].Contains("0x0404"))
                            languageList.Add(Languages.Chinese_Traditional);
                        return new iResponse<List<Languages>>(resultsTemp, languageList);
                    }
                }
                // Reached when neither layout parsed; ic keeps the last parse error for the final
                // response.
                tryCount++;
                if (tryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            // After RetryCount + 1 failed attempts (three when RetryCount is 2) the last error is
            // returned together with every result gathered.
            return new iResponse<List<Languages>>(resultsTemp, ic);
        }

        /// <summary>
        /// 设备重启
        /// </summary>
        /// <returns></returns>
        public iResponse Restart()
        {
            // Success only means the device answered OK to ORESTART; the method does not wait for
            // the restart itself.
            return InnerSetParams("ORESTART");
        }

        /// <summary>
        /// 设置设备关机
        /// </summary>
        /// <returns></returns>
        public iResponse ShutDown()
        {
            return InnerSetParams("OSHUTDOWN");
        }

        /// <summary>
        /// 获取压力测量数据
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetPressure()
        {
            // Only a reply whose first value is the PRESSURE item counts; value and unit follow in
            // the next two values. Any other item, a number that does not parse or an unknown unit
            // yields Pressure.Empty and a failed read.
            AnalyseReturnValueHandler<Pressure> function = delegate (string[] returnValue, out Pressure result)
            {
                if (returnValue[0] == "PRESSURE")
                {
                    double value = double.NaN;
                    Unit unit = PressureUnit.unknown;
                    if (iAnalyzer.ICStringToDouble(returnValue[1], out value) && PressureUnit.TryParse(returnValue[2], out unit))
                    {
                        result = new Pressure(value, unit);
                        return true;
                    }
                }
                result = Pressure.Empty;
                return false;
            };
            return OnExecute<Pressure>(function, "MVAL", 6, 3, 3);
        }

        /// <summary>
        /// 尝试连接压力模块
        /// </summary>
        /// <returns></returns>
        /// <remarks>MAINTAIN:返回TRUE，就能判断是否存在压力模块，但需要先检测是否已连接外接的压力模块，否则不会起到主控校准压力模块是否在线，还是无压力模块外接自检的准确检测效果</remarks>
        public iResponse<OnOFFLineState> GetModuleConnectState_EPM()
        {
            AnalyseReturnValueHandler<OnOFFLineState> function = delegate (string[] returnValue, out OnOFFLineState result)
            {
                // TRUE and FALSE map to On and Off; any other text is UnKnown and fails the read.
                switch (returnValue[0])
                {
                    case "TRUE":
                        result = OnOFFLineState.On;
                        return true;
                    case "FALSE":
                        result = OnOFFLineState.Off;
                        return true;
                    default:
                        result = OnOFFLineState.UnKnown;
                        return false;
                }
            };
            return OnExecute<OnOFFLineState>(function, "PMONLINE", 4, 3);
        }

        /// <summary>
        /// DPC是否连接到压力模块
        /// </summary>
        /// <returns></returns>
        public iResponse IsEPMOnLine()
        {
            // Turns the three-state read into pass or fail: On passes, Off becomes Fault3003, and
            // a failed read passes its own error through. The exchange results are attached in
            // every case.
            iResponse<OnOFFLineState> iR = GetModuleConnectState_EPM();
            if (iR.IsCorrect)
            {
                if (iR.Result == OnOFFLineState.On)
                    return new iResponse(iR.Content);
                else
                    return new iResponse(iR.Content, iErrorCode.Fault3003);
            }
            else
            {
                return new iResponse(iR.Content, iR.ErrorCode);
            }
        }

        /// <summary>
        /// 获取外接压力模块压力数据
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetPressure_EPM()
        {
            // PMRMD reply holds value then unit; both must parse or Pressure.Empty comes back with
            // a failed read.
            AnalyseReturnValueHandler<Pressure> function = delegate (string[] returnValue, out Pressure result)
            {
                double value = double.NaN;
                Unit unit = PressureUnit.unknown;
                if (iAnalyzer.ICStringToDouble(returnValue[0], out value) && PressureUnit.TryParse(returnValue[1], out unit))
                {
                    result = new Pressure(value, unit);
                    return true;
                }
                result = Pressure.Empty;
                return false;
            };
            return OnExecute<Pressure>(function, "PMRMD", 5, 3, 2);
        }

        /// <summary>
        /// 获取外接压力模块压力数据
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetPressure_EPM_OldVersion()
        {
            // Same value-and-unit parse as GetPressure_EPM, but over SVAL and with different
            // layout arguments passed to OnExecute.
            AnalyseReturnValueHandler<Pressure> function = delegate (string[] returnValue, out Pressure result)
            {
                double value = double.NaN;
                Unit unit = PressureUnit.unknown;
                if (iAnalyzer.ICStringToDouble(returnValue[0], out value) && PressureUnit.TryParse(returnValue[1], out unit))
                {
                    result = new Pressure(value, unit);
                    return true;
                }
                result = Pressure.Empty;
                return false;
            };
            return OnExecute<Pressure>(function, "SVAL", 6, 4, 2);
        }

        /// <summary>
        /// 获取外接压力模块的压力单位
        /// </summary>
        /// <returns></returns>
        public iResponse<Unit> GetPressureUnit_EPM()
        {
            // Shares the PMRMD command with GetPressure_EPM and keeps only the unit in
            // returnValue[1]; the value field is not checked.
            AnalyseReturnValueHandler<Unit> function = delegate (string[] returnValue, out Unit result)
            {
                result = PressureUnit.unknown;
                if (PressureUnit.TryParse(returnValue[1], out result)) return true;
                return false;
            };
            return OnExecute<Unit>(function, "PMRMD", 5, 3, 2);
        }

        /// <summary>
        /// 设置外接压力模块的压力单位
        /// </summary>
        /// <param name="unit">手动设置压力模块的压力单位</param>
        /// <returns></returns>
        public iResponse SetPressureUnit_EPM(Unit unit)
        {
            List<iResult> l = new List<iResult>();
            iErrorCode e = new iErrorCode();
            // The unit is written through the CDP module object, not a DPC text command. Only when
            // that succeeds does the method wait 100 ms and send PMRESET so the module restarts;
            // results from both steps are collected in l, and the error of whichever step failed
            // is returned.
            iResponse iR = FW_EPM.SetPressureUnit(unit);
            l.AddRange(iR.Content);
            if (iR.IsCorrect)
            {
                Thread.Sleep(100);
                iResponse iRV = ResetPressureModule();
                l.AddRange(iRV.Content);
                if (iRV.IsCorrect)
                    return new iResponse(l);
                else
                    e = iRV.ErrorCode;
            }
            else
                e = iR.ErrorCode;
            return new iResponse(l, e);
        }

        /// <summary>
        /// 获取外接的压力模块的压力量程
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureRange> GetPressureRange_EPM()
        {
            // Reply holds lower bound, upper bound and unit; all three must parse or
            // PressureRange.Empty is returned.
            AnalyseReturnValueHandler<PressureRange> function = delegate (string[] returnValue, out PressureRange result)
            {
                double d1 = double.NaN;
                double d2 = double.NaN;
                Unit unit = Unit.unknown;
                if (iAnalyzer.ICStringToDouble(returnValue[0], out d1) && iAnalyzer.ICStringToDouble(returnValue[1], out d2) && PressureUnit.TryParse(returnValue[2], out unit))
                {
                    result = new PressureRange(d1, d2, unit);
                    return true;
                }
                result = PressureRange.Empty;
                return false;
            };
            return OnExecute<PressureRange>(function, "PMRAN", 6, 3, 3);
        }

        /// <summary>
        /// 外接的压力模块详细信息
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureRangeDetailedInfo> GetPressureRangeDetailedInfo_EPM()
        {
            // Asked of the module object on the shared channel, not of the DPC.
            return FW_EPM.GetPressureRangeDetailedInfo();
        }

        /// <summary>
        /// 压力校零
        /// </summary>
        /// <returns></returns>
        public iResponse PressureZero_EPM()
        {
            // Zeroing is also done by the module object directly, with no DPC command.
            return FW_EPM.PressureZero();
        }

        /// <summary>
        /// 切换至测量mA
        /// </summary>
        /// <returns>返回PASS表示切换成功</returns>
        public iResponse ChangeToMeasure_mA()
        {
            // Measure-mode switches send the bare command and depend only on the OK check in
            // InnerSetParams.
            return InnerSetParams("MCUR");
        }

        /// <summary>
        /// 切换至测量电压V
        /// </summary>
        /// <returns>返回PASS表示切换成功</returns>
        public iResponse ChangeToMeasure_V()
        {
            return InnerSetParams("MVOLT");
        }

        /// <summary>
        /// 切换至测量电压mV
        /// </summary>
        /// <returns>返回PASS表示切换成功</returns>
        public iResponse ChangeToMeasure_mV()
        {
            return InnerSetParams("MMILLIVOLT");
        }

        /// <summary>
        /// 切换至测量频率Hz
        /// </summary>
        /// <returns>返回PASS表示切换成功</returns>
        public iResponse ChangeToMeasure_Hz()
        {
            return InnerSetParams("MFREQ");
        }

        /// <summary>
        /// 切换为电阻测量OHM，用户可以指定连接方式
        /// </summary>
        /// <param name="wires">接线模式</param>
        /// <returns>返回PASS表示切换成功</returns>
        public iResponse ChangeToMeasure_OHM(OhmWires wires)
        {
            // The second parameter is the range flag, "0" here and "1" in ChangeToMeasure_kOHM;
            // the third is the OhmWires value as an integer.
            return InnerSetParams("MOHM", "0", ((int)wires).ToString());
        }

        /// <summary>
        /// 切换为电阻测量kOHM，用户可以指定连接方式
        /// </summary>
        /// <param name="wires">接线模式</param>
        /// <returns>返回PASS表示切换成功</returns>
        public iResponse ChangeToMeasure_kOHM(OhmWires wires)
        {
            return InnerSetParams("MOHM", "1", ((int)wires).ToString());
        }

        /// <summary>
        /// 切换为开关量测量
        /// </summary>
        /// <returns>返回PASS表示切换成功</returns>
        public iResponse ChangeToMeasure_Switch()
        {
            return InnerSetParams("MSWITCH");
        }

        /// <summary>
        /// 切换为电流输出自带，设置电流值为0
        /// </summary>
        /// <returns></returns>
        public iResponse ChangeToSource_mAByExternalPower()
        {
            // First parameter "1" selects external power, the same flag
            // SetSourceValue_mAByExternalPower and PowerSupplyMode.ExternalPowerSupply use; the
            // second starts the output at 0.
            return InnerSetParams("SCUR", "1", "0");
        }

        /// <summary>
        /// 输出自带电流
        /// </summary>
        /// <returns></returns>
        public iResponse ChangeToSource_mAByInnerPower()
        {
            // First parameter "0" selects inner power, the flag SetSourceValue_mA sends for
            // DPCPowerSupply; the output starts at 0.
            return InnerSetParams("SCUR", "0", "0");
        }

        /// <summary>
        /// 切换为电压输出mV
        /// </summary>
        /// <returns>返回PASS表示切换成功</returns>
        public iResponse ChangeToSource_mV()
        {
            return InnerSetParams("SMILLIVOLT");
        }

        /// <summary>
        /// 切换为电压输出V
        /// </summary>
        /// <returns>返回PASS表示切换成功</returns>
        public iResponse ChangeToSource_V()
        {
            return InnerSetParams("SVOLT");
        }

        /// <summary>
        /// 切换为电压输出V,并指定输出内容
        /// </summary>
        /// <returns>返回PASS表示切换成功</returns>
        public iResponse ChangeToSource_V(Double value)
        {
            // This overload switches to V output and sets the value in one SVOLT command; the
            // number is formatted by DataConverter.DoubleToICString like every numeric parameter
            // in this class.
            return InnerSetParams("SVOLT", DataConverter.DoubleToICString(value));
        }

        /// <summary>
        /// 切换为频率输出Hz
        /// </summary>
        /// <returns>返回PASS表示切换成功</returns>
        public iResponse ChangeToSource_Hz()
        {
            return InnerSetParams("SFREQ");
        }

        /// <summary>
        /// 切换为频率输出，并指定幅值和输出内容
        /// </summary>
        /// <returns>返回PASS表示切换成功</returns>
        public iResponse ChangeToSource_Hz(Int32 Amplitude, Double value)
        {
            // Amplitude goes as a plain integer, while SetSourceValue_Hz converts a Voltage to
            // volts and formats it as a double.
            return InnerSetParams("SFREQ", Amplitude.ToString(), DataConverter.DoubleToICString(value));
        }

        /// <summary>
        /// 切换为电阻输出OHM
        /// </summary>
        /// <returns>返回PASS表示切换成功</returns>
        public iResponse ChangeToSource_OHM()
        {
            // SOHM range flag: "0" for ohm, "1" for kilo-ohm in ChangeToSource_kOHM.
            return InnerSetParams("SOHM", "0");
        }

        /// <summary>
        /// 切换为电阻输出kOHM
        /// </summary>
        /// <returns>返回PASS表示切换成功</returns>
        public iResponse ChangeToSource_kOHM()
        {
            return InnerSetParams("SOHM", "1");
        }

        /// <summary>
        /// 获取测量值
        /// </summary>
        /// <returns></returns>
        public iResponse<ValueAndUnit> GetMeasureValue()
        {
            // Own retry loop because the reply can carry three values or two; at most RetryCount +
            // 1 attempts, RetryTimeSpan apart.
            string cmd = "MVAL";
            List<iResult> resultsTemp = new List<iResult>();
            iErrorCode ic = new iErrorCode();
            int tryCount = 0;
            while (true)
            {
                iResult result = Execute(RWMark.Read, cmd);
                resultsTemp.Add(result);
                string[] returnValue = new string[] { };
                // Three-value layout is item, number and unit. A number that does not parse sets
                // Fault3001 and the loop tries again.
                if (AnalyseResult(out returnValue, out ic, result, cmd, 6, 3, 3))
                {
                    double d = double.NaN;
                    if (iAnalyzer.ICStringToDouble(returnValue[1], out d))
                    {
                        //特殊返回屏蔽掉单位，统一使用开关量的返回结果
                        if (returnValue[0] == "SW")
                        {
                            // Switch readings are swapped: 0 becomes 1, 1 becomes 0, any other
                            // number passes unchanged, and the unit text is forced to "SW". A
                            // device reply of 0 for the SW item therefore returns 1.
                            if (d == 0) d = 1;
                            else if (d == 1) d = 0;
                            return new iResponse<ValueAndUnit>(resultsTemp, new ValueAndUnit(d, "SW"));
                        }
                        else if (returnValue[0] == "PULSE")
                        {
                            // PULSE also ignores the unit field and reports "PULSE" as its unit
                            // text.
                            return new iResponse<ValueAndUnit>(resultsTemp, new ValueAndUnit(d, "PULSE"));
                        }
                        // Other items keep the unit text exactly as sent, without the "MA" to "mA"
                        // or "MV" to "mV" rewrites the typed getters apply.
                        return new iResponse<ValueAndUnit>(resultsTemp, new ValueAndUnit(d, returnValue[2]));
                    }
                    ic = iErrorCode.Fault3001;
                }
                else if (ic == iErrorCode.Fault2001)
                {
                    // Reached on the field-count error Fault2001: the same result is parsed again
                    // as two values, and the first value, not a unit field, becomes the unit text
                    // of the result.
                    if (AnalyseResult(out returnValue, out ic, result, cmd, 5, 3, 2)) // 最后是复数的时候会出现此结果
                    {
                        bool ok = true;
                        double v = double.NaN;
                        if (!iAnalyzer.ICStringToDouble(returnValue[1], out v))
                            ok = false;
                        if (ok)
                            return new iResponse<ValueAndUnit>(resultsTemp, new ValueAndUnit(v, returnValue[0]));
                        else
                        {
                            ic = iErrorCode.Fault3001;
                        }
                    }
                }
                tryCount++;
                if (tryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            // All attempts failed; the last error, possibly Fault3001 from an unparseable number,
            // goes back with every result.
            return new iResponse<ValueAndUnit>(resultsTemp, ic);
        }

        /// <summary>
        /// 获取测量电流的测量值
        /// </summary>
        /// <returns><see cref="Current"/></returns>
        public iResponse<Current> GetMeasureValue_mA()
        {
            AnalyseReturnValueHandler<Current> function = delegate (string[] returnValue, out Current result)
            {
                // Only a reply whose item is MA counts. A unit of "MA" is rewritten to "mA" before
                // CurrentUnit.TryParse, so a reply of MA, 4.0, MA yields 4.0 mA.
                if (returnValue[0] == "MA")
                {
                    double value = double.NaN;
                    Unit unit = CurrentUnit.unknown;
                    string tempUnit = returnValue[2];
                    if (returnValue[2] == "MA")
                        tempUnit = "mA"; //CTL2通道值转换
                    if (iAnalyzer.ICStringToDouble(returnValue[1], out value) && CurrentUnit.TryParse(tempUnit, out unit))
                    {
                        result = new Current(value, unit);
                        return true;
                    }
                }
                result = Current.Empty;
                return false;
            };
            return OnExecute<Current>(function, "MVAL", 6, 3, 3);
        }

        /// <summary>
        /// 获取测量电压mV的测量值
        /// </summary>
        /// <returns><see cref="Voltage"/></returns>
        public iResponse<Voltage> GetMeasureValue_mV()
        {
            AnalyseReturnValueHandler<Voltage> function = delegate (string[] returnValue, out Voltage result)
            {
                // Item must be 75MV; a unit of "MV" becomes "mV", and the value is converted to
                // millivolts whatever unit was parsed.
                if (returnValue[0] == "75MV")
                {
                    double value = double.NaN;
                    Unit unit = VoltageUnit.unknown;
                    string tempUnit = returnValue[2];
                    if (returnValue[2] == "MV")
                        tempUnit = "mV"; //CTL2通道值转换
                    if (iAnalyzer.ICStringToDouble(returnValue[1], out value) && VoltageUnit.TryParse(tempUnit, out unit))
                    {
                        result = new Voltage(value, unit).ToUnit(VoltageUnit.mV);
                        return true;
                    }
                }
                result = Voltage.Empty;
                return false;
            };
            return OnExecute<Voltage>(function, "MVAL", 6, 3, 3);
        }

        /// <summary>
        /// 获取测量电压V的测量值
        /// </summary>
        /// <returns><see cref="Voltage"/></returns>
        public iResponse<Voltage> GetMeasureValue_V()
        {
            AnalyseReturnValueHandler<Voltage> function = delegate (string[] returnValue, out Voltage result)
            {
                // The measure voltage item is 30V (the source side reports 12V); the result is
                // converted to volts.
                if (returnValue[0] == "30V")
                {
                    double value = double.NaN;
                    Unit unit = VoltageUnit.unknown;
                    if (iAnalyzer.ICStringToDouble(returnValue[1], out value) && VoltageUnit.TryParse(returnValue[2], out unit))
                    {
                        result = new Voltage(value, unit).ToUnit(VoltageUnit.V);
                        return true;
                    }
                }
                result = Voltage.Empty;
                return false;
            };
            return OnExecute<Voltage>(function, "MVAL", 6, 3, 3);
        }

        /// <summary>
        /// 获取测量频率Hz的测量值
        /// </summary>
        /// <returns><see cref="Frequency"/></returns>
        public iResponse<Frequency> GetMeasureValue_Hz()
        {
            AnalyseReturnValueHandler<Frequency> function = delegate (string[] returnValue, out Frequency result)
            {
                // Item HZ; value and unit are taken from the next two values without conversion.
                if (returnValue[0] == "HZ")
                {
                    double value = double.NaN;
                    Unit unit = FrequencyUnit.unknown;
                    if (iAnalyzer.ICStringToDouble(returnValue[1], out value) && FrequencyUnit.TryParse(returnValue[2], out unit))
                    {
                        result = new Frequency(value, unit);
                        return true;
                    }
                }
                result = Frequency.Empty;
                return false;
            };

            return OnExecute<Frequency>(function, "MVAL", 6, 3, 3);
        }

        /// <summary>
        /// 获取测量电阻OHM的测量值
        /// </summary>
        /// <returns><see cref="Resistance"/>，根据设置决定是2WR4H/3WR4H/4WR4H</returns>
        public iResponse<Resistance> GetMeasureValue_OHM()
        {
            AnalyseReturnValueHandler<Resistance> function = delegate (string[] returnValue, out Resistance result)
            {
                // Contains("R4H") accepts 2WR4H, 3WR4H and 4WR4H alike, so the wiring mode is not
                // checked; the kilo-ohm getter does the same with R4K.
                if (returnValue[0].Contains("R4H"))
                {
                    double value = double.NaN;
                    Unit unit = ResistanceUnit.unknown;
                    if (iAnalyzer.ICStringToDouble(returnValue[1], out value) && ResistanceUnit.TryParse(returnValue[2], out unit))
                    {
                        result = new Resistance(value, unit);
                        return true;
                    }
                }
                result = Resistance.Empty;
                return false;
            };
            return OnExecute<Resistance>(function, "MVAL", 6, 3, 3);
        }

        /// <summary>
        /// 获取测量电阻kOHM的测量值
        /// </summary>
        /// <returns><see cref="Resistance"/>，根据设置决定是2WR4K/3WR4K/4WR4K</returns>
        public iResponse<Resistance> GetMeasureValue_kOHM()
        {
            AnalyseReturnValueHandler<Resistance> function = delegate (string[] returnValue, out Resistance result)
            {
                if (returnValue[0].Contains("R4K"))
                {
                    double value = double.NaN;
                    Unit unit = ResistanceUnit.unknown;
                    if (iAnalyzer.ICStringToDouble(returnValue[1], out value) && ResistanceUnit.TryParse(returnValue[2], out unit))
                    {
                        result = new Resistance(value, unit);
                        return true;
                    }
                }
                result = Resistance.Empty;
                return false;
            };
            return OnExecute<Resistance>(function, "MVAL", 6, 3, 3);
        }

        /// <summary>
        /// 获取开关量状态(开： Close 关： Open)
        /// </summary>
        /// <returns><see cref="OpenCloseState"/>OFF为触点动作，ON为触点不动作</returns>
        public iResponse<OpenCloseState> GetMeasureValue_Switch()
        {
            AnalyseReturnValueHandler<OpenCloseState> function = delegate (string[] returnValue, out OpenCloseState result)
            {
                // Reads a single value with (5, 4): "0" after trimming is Open and "1" is Close,
                // with no 0/1 swap like the one GetMeasureValue applies to SW.
                if (returnValue[0].Trim() == "0")
                {
                    result = OpenCloseState.Open;
                    return true;
                }
                else if (returnValue[0].Trim() == "1")
                {
                    result = OpenCloseState.Close;
                    return true;
                }
                else
                {
                    result = OpenCloseState.UnKnown;
                    return false;
                }
            };
            return OnExecute<OpenCloseState>(function, "MVAL", 5, 4);
        }

        /// <summary>
        /// 获取测量值（热电偶）
        /// </summary>
        /// <returns><see cref="FullSourceValueInfo"/></returns>
        public iResponse<FullSourceValueInfo> GetMeasureValue_TC()
        {
            AnalyseReturnValueHandler<FullSourceValueInfo> function = delegate (string[] returnValue, out FullSourceValueInfo result)
            {
                result = null;
                if (returnValue.Length == 6 && returnValue[0] == "TC")
                {
                    result = new FullSourceValueInfo();

                    result.Item = SourceItem.TC;
                    result.TemperatureValue = Convert.ToDouble(returnValue[1]);
                    result.TemperatureUnit = returnValue[2];
                    result.ElectricValue = Convert.ToDouble(returnValue[3]);
                    result.ElectricUnit = returnValue[4] == "MV" ? "mV" : returnValue[4]; //特别注意，需要转换为统一的mV，不要受单位的影响，否则数据会出现无法解析的情况
                    result.CJCValue = Convert.ToDouble(returnValue[5]);

                    return true;
                }
                else
                    return false;
            };
            // Only one layout argument is given here; the handler checks the value count itself.
            return OnExecute<FullSourceValueInfo>(function, "MVAL", 3);
        }

        /// <summary>
        /// 获取热电偶测D量值，返回温度
        /// </summary>
        /// <returns><see cref="Temperature"/></returns>
        public iResponse<Temperature> GetHeatMeasureValue_TC()
        {
            AnalyseReturnValueHandler<Temperature> function = delegate (string[] returnValue, out Temperature result)
            {
                // Guards a null or empty array, then takes the unit from returnValue[0] and the
                // number from returnValue[3]; any parse failure gives Temperature.Empty.
                if (returnValue == null || returnValue.Length == 0)
                {
                    result = Temperature.Empty;
                    return false;
                }
                else
                {
                    double value = double.NaN;
                    Unit unit = TemperatureUnit.C;
                    if (TemperatureUnit.TryParse(returnValue[0], out unit) && iAnalyzer.ICStringToDouble(returnValue[3], out value))
                    {
                        result = new Temperature(value, unit);
                        return true;
                    }
                    result = Temperature.Empty;
                    return false;
                }
            };
            return OnExecute<Temperature>(function, "MVAL", 9, 5, 4);
        }

        /// <summary>
        /// 获取电压毫伏的测量值（热电偶）
        /// </summary>
        /// <returns><see cref="Voltage"/></returns>
        public iResponse<Voltage> GetVoltageMeasureValue_TC()
        {
            AnalyseReturnValueHandler<Voltage> function = delegate (string[] returnValue, out Voltage result)
            {
                if (returnValue == null || returnValue.Length == 0)
                {
                    result = Voltage.Empty;
                    return false;
                }
                else
                {
                    double value = double.NaN;
                    // The mV parse is only a starting value: TryParse always assigns its out
                    // argument, and the read fails anyway when returnValue[1] is not a voltage
                    // unit.
                    Unit unit = VoltageUnit.Parse("mV");
                    if (VoltageUnit.TryParse(returnValue[1], out unit) && iAnalyzer.ICStringToDouble(returnValue[0], out value))
                    {
                        result = new Voltage(value, unit);  //returnValue[0]：测量热电偶的结果值，单位是用户设置的，已经在DPC内部转换
                        return true;
                    }
                    result = Voltage.Empty;
                    return false;
                }
            };
            return OnExecute<Voltage>(function, "MVAL", 9, 6, 2);
        }

        /// <summary>
        /// 获取热电偶温度的测量值
        /// </summary>
        /// <returns><see cref="Temperature"/></returns>
        public iResponse<Temperature> GetTemperMeasureValue_TC()
        {
            //returnValue[1]：温度的单位是始终是ITS90
            AnalyseReturnValueHandler<Temperature> function = delegate (string[] returnValue, out Temperature result)
            {
                // Number first, unit second, the reverse of the unit-first order
                // GetHeatMeasureValue_TC reads.
                if (returnValue == null || returnValue.Length == 0)
                {
                    result = Temperature.Empty;
                    return false;
                }
                else
                {
                    double value = double.NaN;
                    Unit unit = TemperatureUnit.C;
                    if (TemperatureUnit.TryParse(returnValue[1], out unit) && iAnalyzer.ICStringToDouble(returnValue[0], out value))
                    {
                        result = new Temperature(value, unit);
                        return true;
                    }
                    result = Temperature.Empty;
                    return false;
                }
            };
            return OnExecute<Temperature>(function, "MVAL", 9, 4, 2);
        }

        /// <summary>
        /// 获取输出值（电流）
        /// </summary>
        /// <returns></returns>
        public iResponse<ValueAndUnit> GetSourceValue()
        {
            // Same two-layout retry loop as GetMeasureValue but over SVAL, and without the SW
            // swap; only PULSE replaces the unit text.
            string cmd = "SVAL";
            List<iResult> resultsTemp = new List<iResult>();
            iErrorCode ic = new iErrorCode();
            int tryCount = 0;
            while (true)
            {
                iResult result = Execute(RWMark.Read, cmd);
                resultsTemp.Add(result);
                string[] returnValue = new string[] { };
                if (AnalyseResult(out returnValue, out ic, result, cmd, 6, 3, 3))
                {
                    double d = double.NaN;
                    if (iAnalyzer.ICStringToDouble(returnValue[1], out d))
                    {
                        if (returnValue[0] == "PULSE")
                        {
                            return new iResponse<ValueAndUnit>(resultsTemp, new ValueAndUnit(d, "PULSE"));
                        }
                        return new iResponse<ValueAndUnit>(resultsTemp, new ValueAndUnit(d, returnValue[2]));
                    }
                    ic = iErrorCode.Fault3001;
                }
                else if (ic == iErrorCode.Fault2001)
                {
                    if (AnalyseResult(out returnValue, out ic, result, cmd, 5, 3, 2)) // 最后是复数的时候会出现此结果
                    {
                        bool ok = true;
                        double v = double.NaN;
                        if (!iAnalyzer.ICStringToDouble(returnValue[1], out v))
                            ok = false;
                        if (ok)
                            return new iResponse<ValueAndUnit>(resultsTemp, new ValueAndUnit(v, returnValue[0]));
                        else
                        {
                            ic = iErrorCode.Fault3001;
                        }
                    }
                }
                tryCount++;
                if (tryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<ValueAndUnit>(resultsTemp, ic);
        }

        /// <summary>
        /// 设置输出值
        /// </summary>
        /// <param name="sourceValue">输出值</param>
        /// <returns></returns>
        public iResponse SetSourceValue(double sourceValue)
        {
            // Sets the value of the active source item without any unit conversion, so the number
            // must already be in that item's unit.
            return InnerSetParams("SVAL", DataConverter.DoubleToICString(sourceValue));
        }

        /// <summary>
        /// 获取输出电流值mA
        /// </summary>
        /// <returns><see cref="Current"/></returns>
        public iResponse<Current> GetSourceValue_mA()
        {
            AnalyseReturnValueHandler<Current> function = delegate (string[] returnValue, out Current result)
            {
                // Mirror of GetMeasureValue_mA over SVAL, with the same "MA" to "mA" rewrite.
                if (returnValue[0] == "MA")
                {
                    double value = double.NaN;
                    Unit unit = CurrentUnit.unknown;
                    string tempUnit = returnValue[2];
                    if (returnValue[2] == "MA")
                        tempUnit = "mA"; //CTL2通道值转换
                    if (iAnalyzer.ICStringToDouble(returnValue[1], out value) && CurrentUnit.TryParse(tempUnit, out unit))
                    {
                        result = new Current(value, unit);
                        return true;
                    }
                }
                result = Current.Empty;
                return false;
            };
            return OnExecute<Current>(function, "SVAL", 6, 3, 3);
        }

        /// <summary>
        /// 设置输出电流值
        /// </summary>
        /// <param name="value">输出电流值</param>
        /// <returns></returns>
        public iResponse SetSourceValue_mA(Current value)
        {
            // Converted to milliamps before formatting, so the device always gets a milliamp
            // number whatever unit the Current holds.
            return InnerSetParams("SVAL", DataConverter.DoubleToICString(value.ToUnit(CurrentUnit.mA).Value));
        }

        /// <summary>
        /// 获取输出电压值mV
        /// </summary>
        /// <returns></returns>
        public iResponse<Voltage> GetSourceValue_mV()
        {
            AnalyseReturnValueHandler<Voltage> function = delegate (string[] returnValue, out Voltage result)
            {
                // Source item 75MV; there is no "MV" rewrite here, so VoltageUnit.TryParse must
                // accept the unit text as sent.
                if (returnValue[0] == "75MV")
                {
                    double v = double.NaN;
                    Unit unit = VoltageUnit.unknown;
                    if (iAnalyzer.ICStringToDouble(returnValue[1], out v) && VoltageUnit.TryParse(returnValue[2], out unit))
                    {
                        result = new Voltage(v, unit).ToUnit(VoltageUnit.mV);
                        return true;
                    }
                }
                result = Voltage.Empty;
                return false;
            };
            return OnExecute<Voltage>(function, "SVAL", 6, 3, 3);
        }

        /// <summary>
        /// 设置输出电压值mV
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public iResponse SetSourceValue_mV(Voltage value)
        {
            // Written with SMILLIVOLT, the command ChangeToSource_mV sends bare, here carrying a
            // value in millivolts.
            return InnerSetParams("SMILLIVOLT", DataConverter.DoubleToICString(value.ToUnit(VoltageUnit.mV).Value));
        }

        /// <summary>
        /// 获取输出电压值V
        /// </summary>
        /// <returns><see cref="Voltage"/></returns>
        public iResponse<Voltage> GetSourceValue_V()
        {
            AnalyseReturnValueHandler<Voltage> function = delegate (string[] returnValue, out Voltage result)
            {
                // Source voltage item is 12V, not the 30V of the measure side; the result is
                // converted to volts.
                if (returnValue[0] == "12V")
                {
                    double value = double.NaN;
                    Unit unit = VoltageUnit.unknown;
                    if (iAnalyzer.ICStringToDouble(returnValue[1], out value) && VoltageUnit.TryParse(returnValue[2], out unit))
                    {
                        result = new Voltage(value, unit).ToUnit(VoltageUnit.V);
                        return true;
                    }
                }
                result = Voltage.Empty;
                return false;
            };
            return OnExecute<Voltage>(function, "SVAL", 6, 3, 3);
        }

        /// <summary>
        /// 设置输出电压值V
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public iResponse SetSourceValue_V(Voltage value)
        {
            // SVOLT with the value in volts, as ChangeToSource_V(Double) sends it.
            return InnerSetParams("SVOLT", DataConverter.DoubleToICString(value.ToUnit(VoltageUnit.V).Value));
        }

        /// <summary>
        /// 获取输出电压值mV（热电偶）
        /// </summary>
        /// <returns><see cref="Voltage"/></returns>
        public iResponse<Voltage> GetSourceValue_TC()
        {
            AnalyseReturnValueHandler<Voltage> function = delegate (string[] returnValue, out Voltage result)
            {
                // The TC source reply puts the number first and the unit second, and the unit must
                // be exactly "MV"; it is parsed as "mV" and the result converted to millivolts.
                if (returnValue[1] == "MV")
                {
                    double v = double.NaN;
                    Unit unit = VoltageUnit.unknown;
                    string tempUnit = returnValue[1];
                    if (returnValue[1] == "MV")
                        tempUnit = "mV"; //CTL2通道值转换
                    if (iAnalyzer.ICStringToDouble(returnValue[0], out v) && VoltageUnit.TryParse(tempUnit, out unit))
                    {
                        result = new Voltage(v, unit).ToUnit(VoltageUnit.mV);
                        return true;
                    }
                }
                result = Voltage.Empty;
                return false;
            };
            return OnExecute<Voltage>(function, "SVAL", 9, 6, 2);
        }

        /// <summary>
        /// 获取输出频率值Hz
        /// </summary>
        /// <returns><see cref="Frequency"/></returns>
        public iResponse<Frequency> GetSourceValue_Hz()
        {
            AnalyseReturnValueHandler<Frequency> function = delegate (string[] returnValue, out Frequency result)
            {
                // Mirror of GetMeasureValue_Hz over SVAL.
                if (returnValue[0] == "HZ")
                {
                    double value = double.NaN;
                    Unit unit = FrequencyUnit.unknown;
                    if (iAnalyzer.ICStringToDouble(returnValue[1], out value) && FrequencyUnit.TryParse(returnValue[2], out unit))
                    {
                        result = new Frequency(value, unit);
                        return true;
                    }
                }
                result = Frequency.Empty;
                return false;
            };
            return OnExecute<Frequency>(function, "SVAL", 6, 3, 3);
        }

        /// <summary>
        /// 设置输出频率值Hz
        /// </summary>
        /// <param name="amplitude">幅值</param>
        /// <param name="value">频率值</param>
        /// <returns></returns>
        public iResponse SetSourceValue_Hz(Voltage amplitude, Frequency value)
        {
            // Amplitude converted to volts and frequency to hertz, sent in that order after SFREQ.
            return InnerSetParams("SFREQ", DataConverter.DoubleToICString(amplitude.ToUnit(VoltageUnit.V).Value), DataConverter.DoubleToICString(value.ToUnit(FrequencyUnit.Hz).Value));
        }

        /// <summary>
        /// 获取输出电阻值OHM
        /// </summary>
        /// <returns><see cref="Resistance"/></returns>
        public iResponse<Resistance> GetSourceValue_OHM()
        {
            AnalyseReturnValueHandler<Resistance> function = delegate (string[] returnValue, out Resistance result)
            {
                // Same R4H match as the measure getter, over SVAL.
                if (returnValue[0].Contains("R4H"))
                {
                    double value = double.NaN;
                    Unit unit = ResistanceUnit.unknown;
                    if (iAnalyzer.ICStringToDouble(returnValue[1], out value) && ResistanceUnit.TryParse(returnValue[2], out unit))
                    {
                        result = new Resistance(value, unit);
                        return true;
                    }
                }
                result = Resistance.Empty;
                return false;
            };
            return OnExecute<Resistance>(function, "SVAL", 6, 3, 3);
        }

        /// <summary>
        /// 设置输出电阻值OHM
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public iResponse SetSourceValue_OHM(Resistance value)
        {
            // The value is formatted with DoubleToICString. The "0" picks the ohm
            // range, and the value is always sent in ohms.
            return InnerSetParams("SOHM", "0", DataConverter.DoubleToICString(value.ToUnit(ResistanceUnit.Ohm).Value));
        }

        /// <summary>
        /// 获取输出电阻值kOHM
        /// </summary>
        /// <returns><see cref="Resistance"/></returns>
        public iResponse<Resistance> GetSourceValue_kOHM()
        {
            AnalyseReturnValueHandler<Resistance> function = delegate (string[] returnValue, out Resistance result)
            {
                // Same R4K match as GetMeasureValue_kOHM, over SVAL.
                if (returnValue[0].Contains("R4K"))
                {
                    double value = double.NaN;
                    Unit unit = ResistanceUnit.unknown;
                    if (iAnalyzer.ICStringToDouble(returnValue[1], out value) && ResistanceUnit.TryParse(returnValue[2], out unit))
                    {
                        result = new Resistance(value, unit);
                        return true;
                    }
                }
                result = Resistance.Empty;
                return false;
            };
            return OnExecute<Resistance>(function, "SVAL", 6, 3, 3);
        }

        /// <summary>
        /// 设置输出电阻值kOHM
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public iResponse SetSourceValue_kOHM(Resistance value)
        {
            // Range flag "1" for kilo-ohm while the value still goes in ohms, so 2 kΩ is sent as
            // 2000.
            return InnerSetParams("SOHM", "1", DataConverter.DoubleToICString(value.ToUnit(ResistanceUnit.Ohm).Value));
        }

        /// <summary>
        /// 设置输出24V电源
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse Set24VState(Power24VState state)
        {
            // On and Off map to ON and OFF for DC24V; any other state returns Fault4000 without
            // sending.
            string output = string.Empty;
            if (state == Power24VState.On)
                output = "ON";
            else if (state == Power24VState.Off)
                output = "OFF";
            else return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            return InnerSetParams("DC24V", output);
        }

        /// <summary>
        /// 打开24V
        /// </summary>
        /// <returns></returns>
        public iResponse Open24V()
        {
            return Set24VState(Power24VState.On);
        }

        /// <summary>
        /// 关闭24V
        /// </summary>
        /// <returns></returns>
        public iResponse Close24V()
        {
            return Set24VState(Power24VState.Off);
        }

        /// <summary>
        /// 获取设备编号
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetCode()
        {
            // Alias of GetSerialNumber; GetSN reads the serial number through this method.
            return GetSerialNumber();
        }

        /// <summary>
        /// 设置设备编号
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public iResponse SetCode(string code)
        {
            return SetSerialNumber(code);
        }

        /// <summary>
        /// 获取内部型号
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetInnerDevType()
        {
            // OMODEL is a separate field from the OTYPE type that GetDevType reads.
            return OnExecute("OMODEL", 4, 3);
        }

        /// <summary>
        /// 设置内部型号
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public iResponse SetInnerDevType(string model)
        {
            return InnerSetParams("OMODEL", model);
        }

        /// <summary>
        /// 获取版权信息
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetCopyright()
        {
            return OnExecute("OCOPYRIGHT", 4, 3);
        }

        /// <summary>
        /// 设置版权信息
        /// </summary>
        /// <param name="copyright"></param>
        /// <returns></returns>
        public iResponse SetCopyright(string copyright)
        {
            return InnerSetParams("OCOPYRIGHT", copyright);
        }

        /// <summary>
        /// 获取产品标签
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetTag()
        {
            return OnExecute("OTAG", 4, 3);
        }

        /// <summary>
        /// 设置产品标签
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        public iResponse SetTag(string tag)
        {
            return InnerSetParams("OTAG", tag);
        }

        /// <summary>
        /// 获取系统时间（年月日）
        /// </summary>
        /// <returns></returns>
        public iResponse<DateTime> GetSystemDate()
        {
            AnalyseReturnValueHandler<DateTime> function = delegate (string[] returnValue, out DateTime result)
            {
                // Same year-month-day join and culture-based DateTime.TryParse as
                // GetManufactureDate, over SYSTEMDATE.
                string s = returnValue[0] + "-" + returnValue[1] + "-" + returnValue[2];
                result = DateTime.MinValue;
                if (DateTime.TryParse(s, out result)) return true;
                return false;
            };
            return OnExecute<DateTime>(function, "SYSTEMDATE", 6, 3, 3);
        }

        /// <summary>
        /// 设置系统时间（年月日）
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public iResponse SetSystemDate(DateTime date)
        {
            return InnerSetParams("SYSTEMDATE", date.ToString("yyyy"), date.ToString("MM"), date.ToString("dd"));
        }

        /// <summary>
        /// 获取系统时间（时分秒）
        /// </summary>
        /// <returns></returns>
        public iResponse<DateTime> GetSystemTime()
        {
            AnalyseReturnValueHandler<DateTime> function = delegate (string[] returnValue, out DateTime result)
            {
                // Hour, minute and second joined with colons; TryParse on a time-only string fills
                // in today's date, which GetSystemDateTime does not use.
                string s = returnValue[0] + ":" + returnValue[1] + ":" + returnValue[2];
                result = DateTime.MinValue;
                if (DateTime.TryParse(s, out result)) return true;
                return false;
            };
            return OnExecute<DateTime>(function, "SYSTEMTIME", 6, 3, 3);
        }

        /// <summary>
        /// 设置系统时间（时分秒）
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public iResponse SetSystemTime(DateTime time)
        {
            // "HH" is the 24-hour form, so 3 PM goes out as 15.
            return InnerSetParams("SYSTEMTIME", time.ToString("HH"), time.ToString("mm"), time.ToString("ss"));
        }

        /// <summary>
        /// 获取系统日期格式
        /// </summary>
        /// <returns></returns>
        public iResponse<DateFormat> GetSystemDateFormat()
        {
            AnalyseReturnValueHandler<DateFormat> function = delegate (string[] returnValue, out DateFormat result)
            {
                // Codes 0, 1 and 2. SetSystemDateFormat sends the enum's integer, so a value read
                // here only writes back unchanged if YYYYMMDD, MMDDYYYY and DDMMYYYY are numbered
                // 0, 1 and 2.
                switch (returnValue[0])
                {
                    case "0":
                        result = DateFormat.YYYYMMDD;
                        return true;
                    case "1":
                        result = DateFormat.MMDDYYYY;
                        return true;
                    case "2":
                        result = DateFormat.DDMMYYYY;
                        return true;
                    default:
                        result = DateFormat.UnKnown;
                        return false;
                }
            };
            return OnExecute<DateFormat>(function, "ODATEFORMAT", 4, 3);
        }

        /// <summary>
        /// 设置系统日期格式
        /// </summary>
        /// <param name="dateFormat"></param>
        /// <returns></returns>
        public iResponse SetSystemDateFormat(DateFormat dateFormat)
        {
            return InnerSetParams("ODATEFORMAT", ((int)dateFormat).ToString());
        }

        /// <summary>
        /// 获取背光电平
        /// </summary>
        /// <returns></returns>
        public iResponse<BackLightLevel> GetBackLightLevel()
        {
            AnalyseReturnValueHandler<BackLightLevel> function = delegate (string[] returnValue, out BackLightLevel result)
            {
                // Levels arrive as 0 to 100 in steps of 10. SetBackLightLevel sends
                // (int)backLight, so these members must carry the same numbers for a read value to
                // be written back unchanged.
                switch (returnValue[0])
                {
                    case "0":
                        result = BackLightLevel.BackLight_0;
                        return true;
                    case "10":
                        result = BackLightLevel.BackLight_10;
                        return true;
                    case "20":
                        result = BackLightLevel.BackLight_20;
                        return true;
                    case "30":
                        result = BackLightLevel.BackLight_30;
                        return true;
                    case "40":
                        result = BackLightLevel.BackLight_40;
                        return true;
                    case "50":
                        result = BackLightLevel.BackLight_50;
                        return true;
                    case "60":
                        result = BackLightLevel.BackLight_60;
                        return true;
                    case "70":
                        result = BackLightLevel.BackLight_70;
                        return true;
                    case "80":
                        result = BackLightLevel.BackLight_80;
                        return true;
                    case "90":
                        result = BackLightLevel.BackLight_90;
                        return true;
                    case "100":
                        result = BackLightLevel.BackLight_100;
                        return true;
                    default:
                        result = BackLightLevel.UnKnown;
                        return false;
                }
            };
            return OnExecute<BackLightLevel>(function, "BACKLIGHT", 4, 3);
        }

        /// <summary>
        /// 设置背光电平
        /// </summary>
        /// <param name="backLight"></param>
        /// <returns></returns>
        public iResponse SetBackLightLevel(BackLightLevel backLight)
        {
            return InnerSetParams("BACKLIGHT", ((int)backLight).ToString());
        }

        /// <summary>
        /// 获取背光关闭时间
        /// </summary>
        /// <returns></returns>
        public iResponse<BackLightOFFTimeKinds> GetBackLightOFFTime()
        {
            AnalyseReturnValueHandler<BackLightOFFTimeKinds> function = delegate (string[] returnValue, out BackLightOFFTimeKinds result)
            {
                // Codes 0 to 4 map to Never, 5, 10 and 30 minutes and 1 hour; the setter sends the
                // enum integer, so the numbering must match.
                switch (returnValue[0])
                {
                    case "0":
                        result = BackLightOFFTimeKinds.Never;
                        return true;
                    case "1":
                        result = BackLightOFFTimeKinds._5Minutes;
                        return true;
                    case "2":
                        result = BackLightOFFTimeKinds._10Minutes;
                        return true;
                    case "3":
                        result = BackLightOFFTimeKinds._30Minutes;
                        return true;
                    case "4":
                        result = BackLightOFFTimeKinds._1Hour;
                        return true;
                    default:
                        result = BackLightOFFTimeKinds.UnKnown;
                        return false;
                }
            };
            return OnExecute<BackLightOFFTimeKinds>(function, "BACKLIGHTOFF", 4, 3);
        }

        /// <summary>
        /// 设置背光关闭时间
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public iResponse SetBackLightOFFTime(BackLightOFFTimeKinds time)
        {
            return InnerSetParams("BACKLIGHTOFF", ((int)time).ToString());
        }

        /// <summary>
        /// 获取电源关闭时间
        /// </summary>
        /// <returns></returns>
        public iResponse<PowerOFFTimeKinds> GetPowerOFFTime()
        {
            AnalyseReturnValueHandler<PowerOFFTimeKinds> function = delegate (string[] returnValue, out PowerOFFTimeKinds result)
            {
                // Codes 0 to 3 map to Never, 30 minutes, 1 hour and 2 hours; SetPowerOFFTime sends
                // the enum integer back.
                switch (returnValue[0])
                {
                    case "0":
                        result = PowerOFFTimeKinds.Never;
                        return true;
                    case "1":
                        result = PowerOFFTimeKinds._30Minutes;
                        return true;
                    case "2":
                        result = PowerOFFTimeKinds._1Hour;
                        return true;
                    case "3":
                        result = PowerOFFTimeKinds._2Hour;
                        return true;
                    default:
                        result = PowerOFFTimeKinds.UnKnown;
                        return false;
                }
            };
            return OnExecute<PowerOFFTimeKinds>(function, "OPOWEROFF", 4, 3);
        }

        /// <summary>
        /// 设置电源关闭时间
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public iResponse SetPowerOFFTime(PowerOFFTimeKinds time)
        {
            return InnerSetParams("OPOWEROFF", ((int)time).ToString());
        }

        /// <summary>
        /// 读取DPC的电池电压，单位mV
        /// </summary>
        /// <returns><see cref="BatteryVoltage"/></returns>
        /// <remarks>返回参数：BAT:All/EX:0.0000/IN:0.0000  0.0000+0+0.0000</remarks>
        public iResponse<BatteryVoltage> GetBatteryVoltage()
        {
            AnalyseReturnValueHandler<BatteryVoltage> function = delegate (string[] returnValue, out BatteryVoltage result)
            {
                // Two values, each wrapped as volts, and the total is their sum: readings 3.9 and
                // 4.0 give a total of 7.9. The first reading becomes the second constructor
                // argument and the second the third.
                double v1 = double.NaN;
                double v2 = double.NaN;
                double v3 = double.NaN;
                if (iAnalyzer.ICStringToDouble(returnValue[0], out v1) && iAnalyzer.ICStringToDouble(returnValue[1], out v2))
                {
                    v3 = v1 + v2;
                    result = new BatteryVoltage(new Voltage(v3, VoltageUnit.V), new Voltage(v1, VoltageUnit.V), new Voltage(v2, VoltageUnit.V));
                    return true;
                }
                result = BatteryVoltage.Empty;
                return false;
            };
            return OnExecute<BatteryVoltage>(function, "BATV", 5, 3, 2);
        }

        /// <summary>
        /// 标定电池电压
        /// </summary>
        /// <returns></returns>
        public bool CalibrateBatteryVoltage()
        {
            // Four OBATADJUST steps, 0, 1, 2 and then 4, each followed by a fixed wait of 500,
            // 1000, 200 and 100 ms, about 1.8 s in all. Every step is sent even when an earlier
            // one failed; true only when all four acknowledged.
            iResponse iR = InnerSetParams(RWMark.SetNoReturn, "OBATADJUST", "0");
            Thread.Sleep(500);
            iResponse iR1 = InnerSetParams(RWMark.SetNoReturn, "OBATADJUST", "1");
            Thread.Sleep(1000);
            iResponse iR2 = InnerSetParams(RWMark.SetNoReturn, "OBATADJUST", "2");
            Thread.Sleep(200);
            iResponse iR3 = InnerSetParams(RWMark.SetNoReturn, "OBATADJUST", "4");
            Thread.Sleep(100);
            if (iR.IsCorrect && iR1.IsCorrect && iR2.IsCorrect && iR3.IsCorrect)
                return true;
            return false;
        }

        /// <summary>
        /// 读取DPC中的电池电压标定值， 单位mV
        /// </summary>
        /// <returns><see cref="BatteryVoltage"/></returns>
        public iResponse<BatteryVoltage> GetBatteryCailVoltage()
        {
            AnalyseReturnValueHandler<BatteryVoltage> function = delegate (string[] returnValue, out BatteryVoltage result)
            {
                double v1 = double.NaN;
                double v2 = double.NaN;
                double v3 = double.NaN;

                //原始数据是个特别字符串的返回，这样不容易解析，所以需要进行二次转换

                byte[] bytes = Encoding.Default.GetBytes(returnValue[0]);

                byte[] ADCCal = new byte[4];
                byte[] DACCal = new byte[4];

                // Needs at least eight bytes. Bytes 0 to 3 and 4 to 7 are each read as a
                // single-precision float by DataConverter.ToSingle with its flag set to true, and
                // their sum forms the total; the text becomes bytes through Encoding.Default.
                if (!(bytes.Length < 8))
                {
                    Array.Copy(bytes, 0, ADCCal, 0, 4);
                    Array.Copy(bytes, 4, DACCal, 0, 4);

                    v1 = DataConverter.ToSingle(ADCCal, 0, true);
                    v2 = DataConverter.ToSingle(DACCal, 0, true);
                    v3 = v1 + v2;

                    result = new BatteryVoltage(new Voltage(v3, VoltageUnit.V), new Voltage(v1, VoltageUnit.V), new Voltage(v2, VoltageUnit.V));
                    return true;
                }
                result = BatteryVoltage.Empty;
                return false;
            };
            // Read from MEMORYPAGE with the two fixed parameters shown, not through a dedicated
            // calibration query.
            return OnExecute<BatteryVoltage>(function, "MEMORYPAGE", 7, 29, 8, "31678", "10");
        }

        /// <summary>
        /// 获取超量程报警状态
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetOverRangeAlarmState()
        {
            AnalyseReturnValueHandler<OpenCloseState> function = delegate (string[] returnValue, out OpenCloseState result)
            {
                // OFF is reported as Close and ON as Open; SetOverRangeAlarmState uses the same
                // pairing, so a value read can be written back unchanged.
                switch (returnValue[0])
                {
                    case "OFF":
                        result = OpenCloseState.Close;
                        return true;
                    case "ON":
                        result = OpenCloseState.Open;
                        return true;
                    default:
                        result = OpenCloseState.UnKnown;
                        return false;
                }
            };
            return OnExecute<OpenCloseState>(function, "OVERRANGEBEEP", 4, 3);
        }

        /// <summary>
        /// 设置超量程报警状态
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetOverRangeAlarmState(OpenCloseState state)
        {
            string output = string.Empty;
            if (state == OpenCloseState.Open)
                output = "ON";
            else if (state == OpenCloseState.Close)
                output = "OFF";
            else return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            return InnerSetParams("OVERRANGEBEEP", output);
        }

        /// <summary>
        /// 获取按键值
        /// </summary>
        /// <returns></returns>
        public iResponse<KeyValueAndState> GetKeyValueAndState()
        {
            // Own retry loop: a key event arrives as key and state, while an idle keypad answers
            // with a single NULL value.
            string cmd = "OKEYVALUE";
            List<iResult> resultsTemp = new List<iResult>();
            iErrorCode ic = new iErrorCode();
            int tryCount = 0;
            while (true)
            {
                KeyValueAndState keyValueState = default(KeyValueAndState);
                iResult result = Execute(RWMark.Read, cmd);
                resultsTemp.Add(result);
                string[] returnValue = new string[] { };
                if (AnalyseResult(out returnValue, out ic, result, cmd, 5, 3, 2))
                {
                    bool ok = true;
                    KeyValues thisKeyValue = KeyValues.UnKnown;
                    // Key names are matched exactly. DOWN is both a key name here and a state in
                    // the next switch, and only its position in the reply tells which one it is.
                    switch (returnValue[0])
                    {
                        case "NULL":
                            thisKeyValue = KeyValues.NULL;
                            break;
                        case "SETUP":
                            thisKeyValue = KeyValues.SETUP;
                            break;
                        case "SAVE":
                            thisKeyValue = KeyValues.SAVE;
                            break;
                        case "ESC":
                            thisKeyValue = KeyValues.ESC;
                            break;
                        case "ENTER":
                            thisKeyValue = KeyValues.ENTER;
                            break;
                        case "LEFT":
                            thisKeyValue = KeyValues.LEFT;
                            break;
                        case "RIGHT":
                            thisKeyValue = KeyValues.RIGHT;
                            break;
                        case "UP":
                            thisKeyValue = KeyValues.UP;
                            break;
                        case "DOWN":
                            thisKeyValue = KeyValues.DOWN;
                            break;
                        case "NEG":
                            thisKeyValue = KeyValues.NEG;
                            break;
                        case "NUM7":
                            thisKeyValue = KeyValues.NUM7;
                            break;
                        case "NUM4":
                            thisKeyValue = KeyValues.NUM4;
                            break;
                        case "NUM1":
                            thisKeyValue = KeyValues.NUM1;
                            break;
                        case "F1":
                            thisKeyValue = KeyValues.F1;
                            break;
                        case "F2":
                            thisKeyValue = KeyValues.F2;
                            break;
                        case "F3":
                            thisKeyValue = KeyValues.F3;
                            break;
                        case "F4":
                            thisKeyValue = KeyValues.F4;
                            break;
                        case "NUM0":
                            thisKeyValue = KeyValues.NUM0;
                            break;
                        case "NUM8":
                            thisKeyValue = KeyValues.NUM8;
                            break;
                        case "NUM5":
                            thisKeyValue = KeyValues.NUM5;
                            break;
                        case "NUM2":
                            thisKeyValue = KeyValues.NUM2;
                            break;
                        case "HART":
                            thisKeyValue = KeyValues.HART;
                            break;
                        case "V/HZ":
                            thisKeyValue = KeyValues.V_HZ;
                            break;
                        case "R/SW":
                            thisKeyValue = KeyValues.R_SW;
                            break;
                        case "TASK":
                            thisKeyValue = KeyValues.TASK;
                            break;
                        case "DOT":
                            thisKeyValue = KeyValues.DOT;
                            break;
                        case "NUM9":
                            thisKeyValue = KeyValues.NUM9;
                            break;
                        case "NUM6":
                            thisKeyValue = KeyValues.NUM6;
                            break;
                        case "NUM3":
                            thisKeyValue = KeyValues.NUM3;
                            break;
                        case "TC/RTD":
                            thisKeyValue = KeyValues.TC_RTD;
                            break;
                        case "MA":
                            thisKeyValue = KeyValues.MA;
                            break;
                        case "PM":
                            thisKeyValue = KeyValues.PM;
                            break;
                        default:
                            thisKeyValue = KeyValues.UnKnown;
                            ok = false;
                            break;
                    }
                    KeyStates thisState = KeyStates.UnKnown;
                    switch (returnValue[1])
                    {
                        case "PRESS":
                            thisState = KeyStates.PRESS;
                            break;
                        case "DOWN":
                            thisState = KeyStates.DOWN;
                            break;
                        default:
                            thisState = KeyStates.UnKnown;
                            ok = false;
                            break;
                    }
                    keyValueState = new KeyValueAndState(thisKeyValue, thisState);
                    // Both parts must be known; an unknown key or state sets Fault3001 and the
                    // read is repeated.
                    if (ok)
                        return new iResponse<KeyValueAndState>(resultsTemp, keyValueState);
                    ic = iErrorCode.Fault3001;
                }
                else
                {
                    string returnValue2 = string.Empty;
                    // Fallback after any failed two-value parse: a single value of NULL means no
                    // key and is returned as KeyValues.NULL with an unknown state; any other
                    // single value sets Fault3001.
                    if (AnalyseResult(out returnValue2, out ic, result, cmd, 4, 3))//OKEYVALUE:E:NULL      正确返回时字段个数是5
                    {
                        if (returnValue2 == "NULL")
                        {
                            keyValueState = new KeyValueAndState(KeyValues.NULL, KeyStates.UnKnown);
                            return new iResponse<KeyValueAndState>(resultsTemp, keyValueState);
                        }
                        ic = iErrorCode.Fault3001;
                    }
                }
                tryCount++;
                if (tryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<KeyValueAndState>(resultsTemp, ic);
        }

        /// <summary>
        /// 发送按键值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public iResponse SendKeyValue(KeyValues key)
        {
            // Sends the enum's integer, not the key name that GetKeyValueAndState parses.
            return InnerSetParams("OKEYVALUE", ((int)key).ToString());
        }

        /// <summary>
        /// 清除按键值
        /// </summary>
        /// <returns></returns>
        public iResponse ClearKeyValueAndState()
        {
            return InnerSetParams("OCLSKEY");
        }

        /// <summary>
        /// 获取任务The status of the meter
        /// </summary>
        /// <returns></returns>
        public iResponse<WorkStatus> GetWorkStatus()
        {
            // Parses the reply by hand instead of through AnalyseResult, with every attempt's
            // result kept; at most RetryCount + 1 attempts.
            string cmd = "OWORKSTATUS";
            List<iResult> resultsTemp = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            int tryCount = 0;
            while (true)
            {
                iResult result = Execute(RWMark.Read, cmd);
                resultsTemp.Add(result);
                string returnValue = string.Empty;
                bool ok = true;

                #region 合法检测

                if (result != null && result.IsCorrect)
                {
                    // NUL, CR and LF are stripped before splitting on ':'. Field 1 is the status
                    // letter, field 2 must echo OWORKSTATUS and field 3 holds the code, so a reply
                    // whose fields 1 to 3 are E, OWORKSTATUS and 2 decodes as Ramp.
                    string[] receive = result.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "").Split(new char[] { ':' });
                    if (receive.Length < 4)
                    {
                        errorCode = iErrorCode.Fault2001;
                        ok = false;
                    }
                    else if (!receive[2].Equals(cmd)) //返回命令错误
                    {
                        errorCode = iErrorCode.Fault2002;
                        ok = false;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(receive[3]))
                        {
                            errorCode = iErrorCode.Fault2003;
                            ok = false;
                        }
                        else
                        {
                            returnValue = receive[3];
                        }
                        // This status test runs after the empty-value test, so its code replaces
                        // Fault2003. A status other than E or F is Fault2004 when the reply is an
                        // exact echo of the sent command, otherwise Fault2005.
                        if (receive[1] != "E" && receive[1] != "F")
                        {
                            if (result.GetResultString().Equals(result.GetCommandString())) //命令回显
                            {
                                errorCode = iErrorCode.Fault2004;
                                ok = false;
                            }
                            else
                            {
                                errorCode = iErrorCode.Fault2005;
                                ok = false;
                            }
                        }
                    }
                }
                else
                {
                    // A null or failed exchange is recorded as Fault0000.
                    errorCode = iErrorCode.Fault0000;
                    ok = false;
                }
                #endregion
                if (ok)
                {
                    switch (returnValue)
                    {
                        case "0":
                            return new iResponse<WorkStatus>(resultsTemp, WorkStatus.Common);
                        case "1":
                            return new iResponse<WorkStatus>(resultsTemp, WorkStatus.Pulse);
                        case "2":
                            return new iResponse<WorkStatus>(resultsTemp, WorkStatus.Ramp);
                        case "3":
                            return new iResponse<WorkStatus>(resultsTemp, WorkStatus.Step);
                        case "4":
                            return new iResponse<WorkStatus>(resultsTemp, WorkStatus.Calibration);
                        case "5":
                            return new iResponse<WorkStatus>(resultsTemp, WorkStatus.Task);
                        case "6":
                            return new iResponse<WorkStatus>(resultsTemp, WorkStatus.Transmitter);
                        default:
                            // Codes outside 0 to 6 set Fault3001 and the read is repeated.
                            errorCode = iErrorCode.Fault3001;
                            break;
                    }
                }
                tryCount++;
                if (tryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            // Failure still returns WorkStatus.UnKnown as the value next to the last error code.
            return new iResponse<WorkStatus>(resultsTemp, errorCode, WorkStatus.UnKnown);
        }

        /// <summary>
        /// 设置Boot参数，决定何时进入软件编程模式
        /// </summary>
        /// <param name="debug">
        /// true进入软件编辑模式30秒，系统自动升级，跳转到软件程序 /
        /// false不进入软件编辑模式30秒，系统自动升级，跳转到软件程序
        /// </param>
        /// <returns></returns>
        public iResponse SetBoot(bool debug)
        {
            // Sent with SetNoReturn; the bool becomes the text TRUE or FALSE.
            return InnerSetParams(RWMark.SetNoReturn, "BOOTSETTING", debug ? "TRUE" : "FALSE");
        }

        /// <summary>
        /// 通知DPC蜂鸣一次
        /// </summary>
        /// <returns></returns>
        public iResponse SetBeeperOnce()
        {
            return InnerSetParams(RWMark.SetNoReturn, "OBEEP", "1");
        }

        /// <summary>
        /// 进入测试模式
        /// </summary>
        /// <returns></returns>
        public iResponse SetTesting()
        {
            return InnerSetParams(RWMark.SetNoReturn, "TESTINGMODE");
        }

        /// <summary>
        /// 是否进入测试模式
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> GetIsTestingModule()
        {
            AnalyseReturnValueHandler<bool> function = delegate (string[] returnValue, out bool result)
            {
                // Any reply containing "TRUE" counts as testing, and any other reply means not
                // testing.
                if (returnValue[0].Contains("TRUE"))
                    result = true;
                else
                    result = false;
                return true;
            };
            // Uses the RWMark.Read overload because SetTesting sends the same TESTINGMODE command
            // with a set mark.
            return OnExecute<bool>(function, RWMark.Read, "TESTINGMODE", 4, 3);
        }

        /// <summary>
        /// 进入测试模式后设置文本信息内容
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public iResponse SetLCDText(string message)
        {
            // SetWithoutCheck; the message goes as one parameter.
            return InnerSetParams(RWMark.SetWithoutCheck, "TESTINGTEXT", message);
        }

        /// <summary>
        /// 进入测试模式后，设置屏幕背景色
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public iResponse SetLCDColor(System.Drawing.Color color)
        {
            // Colour channels go as decimal 0 to 255 text, so Color.Red sends 255, 0, 0; alpha is
            // not sent.
            return InnerSetParams(RWMark.SetNoReturn, "TESTINGCOLOR", color.R.ToString(), color.G.ToString(), color.B.ToString());
        }

        /// <summary>
        /// 设置屏幕背景图片
        /// </summary>
        /// <param name="ImageIndex"></param>
        /// <returns></returns>
        public iResponse setLCDImage(int ImageIndex)
        {
            return InnerSetParams(RWMark.SetNoReturn, "TESTINGIMAGE", ImageIndex.ToString());
        }

        /// <summary>
        /// 获取快照数量
        /// The amount of current’s checkpoint
        /// </summary>
        /// <returns></returns>
        public iResponse<int> GetSnapshotCount()
        {
            AnalyseReturnValueHandler<int> function = delegate (string[] returnValue, out int result)
            {
                // int.TryParse sets result to 0 on failure, overwriting the -1; the false return
                // is what marks the failure.
                result = -1;
                if (int.TryParse(returnValue[0], out result)) return true;
                return false;
            };
            return OnExecute<int>(function, "SNAPCOUNT", 4, 3);
        }

        /// <summary>
        /// 获取快照的某个数据
        /// Query the data V1:SITEM V2:SVAL V3:LISTID V4:LISTINDEX
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public iResponse<string> GetSnapshotIndex(int index)
        {
            AnalyseReturnValueHandler<string> function = delegate (string[] returnValue, out string result)
            {
                // Nine values are joined, each followed by a colon, so the string always ends with
                // ':', as in a:b:c:d:e:f:g:h:i:.
                result = string.Empty;

                //多个参数的处理需要另写处理函数,实则单个参数也可以传递多个值
                for (int i = 0; i < 9; i++)
                    result += returnValue[i] + ":";
                return true;
            };
            // The snapshot index goes as the command parameter, in decimal.
            return OnExecute<string>(function, "SNAPSHOT", 12, 3, 9, index.ToString());
        }

        /// <summary>
        /// 快照命令，命令执行后，会自动将当前的记录追加到快照中
        /// Add SNAPSHOT current，it will add current to SNAPSHOT data buffer automatically when it executes.
        /// </summary>
        /// <returns></returns>
        public iResponse AddSnapshot()
        {
            return InnerSetParams("SNAPSHOT");
        }

        /// <summary>
        /// 删除某个快照数据
        /// Delete SNAPSHOT data V1:SNAPSHOT V2:SIGN V3:INT
        /// </summary>
        /// <param name="index">0-E Delete selected index SNAPSHOT</param>
        /// <returns></returns>
        public iResponse DeleteSnapshotIndex(int index)
        {
            return InnerSetParams("DELETESNAP", index.ToString());
        }

        /// <summary>
        /// 清除快照
        /// </summary>
        /// <returns></returns>
        public iResponse EraseSnapshot()
        {
            return InnerSetParams("OERASESNAP");
        }

        /// <summary>
        /// 切换至压力测量
        /// Change to the pressure measurement，If the DPC connected with the external pressure module，the item will be the pressure when it reads measure item！otherwise the item will be RTD
        /// </summary>
        /// <returns></returns>
        /// <remarks>V2:USR V3:COUNT V4:USRCOUNT V5:STRING</remarks>
        public iResponse ChangeToMeasure_Pressure()
        {
            return InnerSetParams("MPRESSURE");
        }

        /// <summary>
        /// 切换至压力测量,并定义输出单位
        /// Change to measure press parameters mode，<see cref="Unit"/>specify the measurement unit,when the unit is not support by pass returned value unit.
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        /// <remarks>V2:SIGN V3:COUNT V4:USR V5:STRING V6:USRCOUNT V7:USRSTRING</remarks>
        public iResponse ChangeToMeasure_Pressure(Unit unit)
        {
            string pressureUnit = string.Empty;
            // The unit becomes a numeric code from UnitIDConverter.UnitCodeDictionary_Pressure; a
            // unit without an entry returns Fault4000 before anything is sent.
            if (UnitIDConverter.UnitCodeDictionary_Pressure.ContainsKey(unit))
                pressureUnit = UnitIDConverter.UnitCodeDictionary_Pressure[unit].ToString();
            else return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            return InnerSetParams("MPRESSURE", pressureUnit);
        }

        /// <summary>
        /// 切换至压力输出
        /// Change to output pressure，If the DPC connected with the external pressure module，the item will be the pressure when it reads source item！otherwise the item will be RTD
        /// </summary>
        /// <returns></returns>
        /// <remarks>V2:USR V3:COUNT V4:USRCOUNT V5:STRING</remarks>
        public iResponse ChangeToSource_Pressure()
        {
            return InnerSetParams("SPRESSURE");
        }

        /// <summary>
        /// 切换至压力输出,并定义输出单位
        /// Change to measure press parameters mode，<see cref="Unit"/>specify the measurement unit,when the unit is not support by pass returned value unit.
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        /// <remarks>V2:SIGN V3:COUNT V4:USR V5:STRING V6:USRCOUNT V7:USRSTRING</remarks>
        public iResponse ChangeToSource_Pressure(Unit unit)
        {
            string pressureUnit = string.Empty;
            // Same pressure-unit lookup as the measure overload, sent with SPRESSURE.
            if (UnitIDConverter.UnitCodeDictionary_Pressure.ContainsKey(unit))
                pressureUnit = UnitIDConverter.UnitCodeDictionary_Pressure[unit].ToString();
            else return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            return InnerSetParams("SPRESSURE", pressureUnit);
        }

        /// <summary>
        /// 设置压力测量单位
        /// Set pressure measurement unit，it can’t set the unit when you use PM module
        /// </summary>
        /// <param name="unit">PM module support::<see cref="PressureUnit"/>；None PM module（Calculate rate）：Pa kPa MPa mmH2O cmH2O mH2O mmHg</param>
        /// <returns></returns>
        /// <remarks>
        /// 与5.04的语法有所区别
        /// V2:SIGN V3:COUNT V4:USR V5:STRING V6:USRCOUNT V7:USRSTRING
        /// </remarks>
        public iResponse SetPressureMeasureUnit(Unit unit)
        {
            string pressureUnit = string.Empty;
            if (UnitIDConverter.UnitCodeDictionary_Pressure.ContainsKey(unit))
                pressureUnit = UnitIDConverter.UnitCodeDictionary_Pressure[unit].ToString();
            else return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            // MUNIT is also used by SetMeasureItemUnit_RTDorTC and
            // SetMeasureItemUnit_Frequency_Hz; only the dictionary used to encode the unit
            // differs.
            return InnerSetParams("MUNIT", pressureUnit);
        }

        /// <summary>
        /// 设置压力测量单位
        /// Set pressure measurement unit，it can’t set the unit when you use PM module
        /// </summary>
        /// <param name="unit">PM module support::<see cref="PressureUnit"/>；None PM module（Calculate rate）：Pa kPa MPa mmH2O cmH2O mH2O mmHg</param>
        /// <returns></returns>
        /// <remarks>
        /// 与5.04的语法有所区别
        /// V2:SIGN V3:COUNT V4:USR V5:STRING V6:USRCOUNT V7:USRSTRING
        /// </remarks>
        public iResponse SetPressureMeasureUnit_OldVersion(Unit unit)
        {
            string pressureUnit = string.Empty;
            if (UnitIDConverter.UnitCodeDictionary_Pressure.ContainsKey(unit))
                pressureUnit = UnitIDConverter.UnitCodeDictionary_Pressure[unit].ToString();
            else return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            // Same unit code, sent with SPRES instead of MUNIT.
            return InnerSetParams("SPRES", pressureUnit);
        }

        /// <summary>
        /// 设置压力输出单位
        /// Set pressure output unit，it can’t set the unit when you use PM module
        /// </summary>
        /// <param name="unit">PM module support::<see cref="PressureUnit"/>；None PM module（Calculate rate）：Pa kPa MPa mmH2O cmH2O mH2O mmHg</param>
        /// <returns></returns>
        /// <remarks>V2:SIGN V3:COUNT V4:USR V5:STRING V6:USRCOUNT V7:USRSTRING</remarks>
        public iResponse SetPressureSourceUnit(Unit unit)
        {
            string pressureUnit = string.Empty;
            if (UnitIDConverter.UnitCodeDictionary_Pressure.ContainsKey(unit))
                pressureUnit = UnitIDConverter.UnitCodeDictionary_Pressure[unit].ToString();
            else return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            // Source-side counterpart using SUNIT.
            return InnerSetParams("SUNIT", pressureUnit);
        }

        /// <summary>
        /// 获取外接压力模块的使能状态
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> GetExternalPressureModuleEnabledState()
        {
            AnalyseReturnValueHandler<bool> function = delegate (string[] returnValue, out bool result)
            {
                // Only exact TRUE or FALSE count; anything else fails with result false, so a
                // false Result means something only when IsCorrect is true.
                switch (returnValue[0])
                {
                    case "TRUE":
                        result = true;
                        return true;
                    case "FALSE":
                        result = false;
                        return true;
                    default:
                        result = false;
                        return false;
                }
            };
            return OnExecute<bool>(function, "PMENABLED", 4, 3);
        }

        /// <summary>
        /// 确认压力模块是否可用
        /// </summary>
        /// <returns></returns>
        public iResponse IsExternalPressureModuleEnabled()
        {
            // Same conversion as IsEPMOnLine: enabled passes and disabled becomes Fault3003.
            iResponse<bool> iR = GetExternalPressureModuleEnabledState();
            if (iR.IsCorrect)
            {
                if (iR.Result == true)
                    return new iResponse(iR.Content);
                else
                    return new iResponse(iR.Content, iErrorCode.Fault3003);
            }
            else
                return new iResponse(iR.Content, iR.ErrorCode);
        }

        /// <summary>
        /// 设置外接压力模块的使能状态
        /// </summary>
        /// <param name="enabled">True：可用 ,False：不可用</param>
        /// <returns></returns>
        public iResponse SetPressureModuleEnabledState(bool enabled)
        {
            // bool.ToString gives "True" or "False", and ToUpper turns them into the TRUE or FALSE
            // that GetExternalPressureModuleEnabledState parses.
            return InnerSetParams("PMENABLED", enabled.ToString().ToUpper());
        }

        /// <summary>
        /// 设置外接压力模块可用使能状态
        /// </summary>
        /// <returns></returns>
        public iResponse EnablePressureModule()
        {
            return SetPressureModuleEnabledState(true);
        }

        /// <summary>
        /// 设置外接压力模块禁用使能状态
        /// </summary>
        /// <returns></returns>
        public iResponse DisablePressureModule()
        {
            return SetPressureModuleEnabledState(false);
        }

        /// <summary>
        /// 主控连接压力模块后，压力模块重启
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// 主控连接压力模块后，压力模块要重启才能起效，这个命令是主控操作重启所附属的压力模块
        /// DPC固件发送OPRESTAR命令会将FW EPM （0x02F8）模块重启,而后一定要发送EPMENABLE命令，将FW EPM （0x02F8）重新使能，否则DPC固件查询FW  EPM（0x02F8）会失败
        /// </remarks>
        public iResponse ResetPressureModule()
        {
            return InnerSetParams("PMRESET");
        }

        /// <summary>
        /// 获取当前测量项
        /// The item you measure now
        /// </summary>
        /// <returns></returns>
        public iResponse<MeasureItem> GetMeasureItem()
        {
            AnalyseReturnValueHandler<MeasureItem> function = delegate (string[] returnValue, out MeasureItem result)
            {
                // Item names are matched exactly; each wired resistance variant has its own
                // member.
                switch (returnValue[0])
                {
                    case "RTD":
                        result = MeasureItem.RTD;
                        return true;
                    case "TC":
                        result = MeasureItem.TC;
                        return true;
                    case "PRESSURE":
                        result = MeasureItem.PRESSURE;
                        return true;
                    case "HART":
                        result = MeasureItem.HART;
                        return true;
                    case "PULSE":
                        result = MeasureItem.PULSE;
                        return true;
                    case "SW":
                        result = MeasureItem.SW;
                        return true;
                    case "HZ":
                        result = MeasureItem.HZ;
                        return true;
                    case "MA":
                        result = MeasureItem.MA;
                        return true;
                    case "75MV":
                        result = MeasureItem._75MV;
                        return true;
                    case "30V":
                        result = MeasureItem._30V;
                        return true;
                    case "2WR4H":
                        result = MeasureItem._2WR4H;
                        return true;
                    case "3WR4H":
                        result = MeasureItem._3WR4H;
                        return true;
                    case "4WR4H":
                        result = MeasureItem._4WR4H;
                        return true;
                    case "2WR4K":
                        result = MeasureItem._2WR4K;
                        return true;
                    case "3WR4K":
                        result = MeasureItem._3WR4K;
                        return true;
                    case "4WR4K":
                        result = MeasureItem._4WR4K;
                        return true;
                    default:
                        result = MeasureItem.UnKnown;
                        return false;
                }
            };
            return OnExecute<MeasureItem>(function, "MITEM", 4, 3);
        }

        /// <summary>
        /// 切换为热电阻测量
        /// Change to RTD Measure item，the item name is RTD until you use GetMeasureItemCondition to get measure condition.
        /// </summary>
        /// <param name="sensor">RTD input signal type：0: PT100_385  1:PT100_3916    2:JPT100_385   3:BA1   4:BA2   5:CU50   6:CU100</param>
        /// <param name="wire">Connect resistor model：0 2Wire  1 3Wire   2  4Wire</param>
        /// <param name="unit">Output unit of pass </param>
        /// <returns></returns>
        public iResponse ChangeToMeasure_RTD(RTDSensorTypes sensor, OhmWires wire, Unit unit)
        {
            // Sensor and wire go as enum integers and the unit as its
            // UnitCodeDictionary_Temperature code. A unit without an entry returns Fault4000
            // before anything is sent.
            string sensorString = ((int)sensor).ToString();
            string wireString = ((int)wire).ToString();
            string temp = string.Empty;
            if (UnitIDConverter.UnitCodeDictionary_Temperature.ContainsKey(unit))
                temp += UnitIDConverter.UnitCodeDictionary_Temperature[unit].ToString();
            else return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            return InnerSetParams("MRTD", sensorString, wireString, temp);
        }

        /// <summary>
        /// 切换为热电偶测量
        /// Change to TC Measure item，the item name is TC until you use GetMeasureItemCondition to get measure condition
        /// </summary>
        /// <param name="sensor">RTD input signal type::0: B  1:S  2:R  3:K   4:E   5:J   6:T   7:N   8:L   9:U   10:Customize   11:WRE 12:AN</param>
        /// <param name="unit">Output unit of pass</param>
        /// <param name="cec">COLD END compensate mode：0  adjust again according to MA signal  1：Use user-defined value</param>
        /// <param name="fixTemperature">Value used By cec=10</param>
        /// <remarks>V2:MTC V3:USR1 V4:USR2 V5:USR3 V6:USR4 V7:USR5 V8:USR6</remarks>
        public iResponse ChangeToMeasure_TC(TCSensorTypes sensor, Unit unit, CoolEndCompensate cec, double fixTemperature)
        {
            string sensorString = ((int)sensor).ToString();
            string temp = string.Empty;
            if (UnitIDConverter.UnitCodeDictionary_Temperature.ContainsKey(unit))
                temp += UnitIDConverter.UnitCodeDictionary_Temperature[unit].ToString();
            else return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            // Parameters go in the order sensor integer, unit code, compensation-mode integer,
            // fixed temperature; the fixed value is sent whatever mode is chosen.
            string cecValue = ((int)cec).ToString();
            string fixTemp = DataConverter.DoubleToICString(fixTemperature);

            return InnerSetParams("MTC", sensorString, temp, cecValue, fixTemp);
        }

        /// <summary>
        /// 切换为脉冲输入，指定边沿
        /// Change to pulse input measure item，specify the input type
        /// </summary>
        /// <param name="edge">Measure pulse value when appear Rising Edge/Falling Edge</param>
        /// <returns></returns>
        public iResponse ChangeToMeasure_Pulse(PulseEdge edge)
        {
            // Edge choice goes as the PulseEdge integer; the overload below sends MPULSE without
            // it.
            return InnerSetParams("MPULSE", ((int)edge).ToString());
        }

        /// <summary>
        /// 切换为脉冲输入
        /// Change to pulse measure item
        /// </summary>
        /// <returns></returns>
        public iResponse ChangeToMeasure_Pulse()
        {
            return InnerSetParams("MPULSE");
        }

        /// <summary>
        /// 获取当前输出项
        /// The item you will measure now
        /// </summary>
        /// <returns></returns>
        public iResponse<SourceItem> GetSourceItem()
        {
            AnalyseReturnValueHandler<SourceItem> function = delegate (string[] returnValue, out SourceItem result)
            {
                // Source item names differ from the measure side: R4H and R4K have no wire prefix,
                // and MA24V and 12V appear only here.
                switch (returnValue[0])
                {
                    case "RTD":
                        result = SourceItem.RTD;
                        return true;
                    case "TC":
                        result = SourceItem.TC;
                        return true;
                    case "PRESSURE":
                        result = SourceItem.PRESSURE;
                        return true;
                    case "PULSE":
                        result = SourceItem.PULSE;
                        return true;
                    case "HZ":
                        result = SourceItem.HZ;
                        return true;
                    case "MA":
                        result = SourceItem.MA;
                        return true;
                    case "MA24V":
                        result = SourceItem.MA24V;
                        return true;
                    case "75MV":
                        result = SourceItem._75MV;
                        return true;
                    case "12V":
                        result = SourceItem._12V;
                        return true;
                    case "R4H":
                        result = SourceItem.R4H;
                        return true;
                    case "R4K":
                        result = SourceItem.R4K;
                        return true;
                    default:
                        result = SourceItem.UnKnown;
                        return false;
                }
            };
            return OnExecute<SourceItem>(function, "SITEM", 4, 3);
        }

        /// <summary>
        /// 获取当前输出项的详细信息
        /// SITEM who has detailed info，Maybe it’s better than normal item
        /// </summary>
        /// <returns></returns>
        public iResponse<FullSourceItemInfo> GetFullSourceItem()
        {
            AnalyseReturnValueHandler<FullSourceItemInfo> function = delegate (string[] returnValue, out FullSourceItemInfo result)
            {
                result = null;
                if (returnValue.Length == 5 && returnValue[0] == "TC")
                {
                    result = new FullSourceItemInfo();

                    result.Item = SourceItem.TC;

                    result.SubType = returnValue[1];
                    result.CJCMode = returnValue[2];
                    result.CJCValue = Convert.ToDouble(returnValue[3]);
                    result.OutputUnit = returnValue[4];

                    return true;
                }
                else if (returnValue.Length == 3 && returnValue[0] == "RTD")
                {
                    result = new FullSourceItemInfo();

                    result.Item = SourceItem.RTD;
                    result.SubType = returnValue[1];
                    result.OutputUnit = returnValue[2];

                    return true;
                }
                else
                    return false;
            };
            return OnExecute<FullSourceItemInfo>(function, "SITEM", 3);
        }

        /// <summary>
        /// 获取当前的输出项里的输出值
        /// Get the source value of SITEM
        /// </summary>
        /// <returns></returns>
        public iResponse<FullSourceValueInfo> GetFullSourceValue()
        {
            AnalyseReturnValueHandler<FullSourceValueInfo> function = delegate (string[] returnValue, out FullSourceValueInfo result)
            {
                result = null;
                if (returnValue.Length == 6 && returnValue[0] == "TC")
                {
                    result = new FullSourceValueInfo();

                    result.Item = SourceItem.TC;
                    result.TemperatureValue = Convert.ToDouble(returnValue[1]);
                    result.TemperatureUnit = returnValue[2];
                    result.ElectricValue = Convert.ToDouble(returnValue[3]);
                    result.ElectricUnit = returnValue[4] == "MV" ? "mV" : returnValue[4]; //特别注意，需要转换为统一的mV，不要受单位的影响，否则数据会出现无法解析的情况
                    result.CJCValue = Convert.ToDouble(returnValue[5]);

                    return true;
                }
                else if (returnValue.Length == 5 && returnValue[0] == "RTD")
                {
                    result = new FullSourceValueInfo();

                    result.Item = SourceItem.RTD;
                    result.TemperatureValue = Convert.ToDouble(returnValue[1]);
                    result.TemperatureUnit = returnValue[2];
                    result.ElectricValue = Convert.ToDouble(returnValue[3]);
                    result.ElectricUnit = returnValue[4];

                    return true;
                }
                else return false;
            };
            return OnExecute<FullSourceValueInfo>(function, "SVAL", 3);
        }

        /// <summary>
        /// Query HART Transmitter Information
        /// </summary>
        /// <returns></returns>
        public iResponse<FullHartDeviceInfo> GetFullHartDeviceInfo()
        {
            AnalyseReturnValueHandler<FullHartDeviceInfo> function = delegate (string[] returnValue, out FullHartDeviceInfo result)
            {
                result = new FullHartDeviceInfo();
                // Fields are read at fixed positions up to index 21, so the reply must hold at
                // least 22 values; only an empty array becomes a false return. Positions such as
                // 4, 6 to 8 and 11 to 12 are skipped.
                if (returnValue.Length == 0)
                    return false;

                result.Tag = returnValue[0];
                result.MainUnit = returnValue[1];
                result.InputRangeLower = Convert.ToDouble(returnValue[2]);
                result.InputRangeUpper = Convert.ToDouble(returnValue[3]);
                result.Function = returnValue[5];
                result.Resolution = Convert.ToDouble(returnValue[9]);
                result.ProductionDate = returnValue[10];
                result.ManufacturerNo = returnValue[13];
                result.Manufacturer = returnValue[19];
                result.Model = returnValue[20];
                result.DeviceNo = returnValue[21];

                return true;
            };
            return OnExecute<FullHartDeviceInfo>(function, "HARTINFO", 3);
        }

        /// <summary>
        /// 切换为热电阻输出
        /// Change to RTD source parameters mode，it will name as RTD until you use GetSourceItemCondition
        /// </summary>
        /// <param name="sensor">Support RTD type: PT100_385  PT100_3916    JPT100_385   BA1   BA2   CU50      CU100 </param>
        /// <param name="t">Output signal<see cref="Temperature"/>，right type that pass support as follows：ITS90, IPTS68  EIT90      IPTS48      GOST, ANSI, DIN, BS</param>
        /// <returns></returns>
        /// <remarks>V2:USR V3:COUNT V4:USRCOUNT V5:STRING</remarks>
        public iResponse ChangeToSource_RTD(RTDSensorTypes sensor, Temperature t)
        {
            string sensorString = ((int)sensor).ToString();
            string unitString = string.Empty;
            // The unit code comes from the Temperature's own Unit, and its Value is sent
            // unconverted in that unit, after the sensor integer.
            if (UnitIDConverter.UnitCodeDictionary_Temperature.ContainsKey(t.Unit))
                unitString = UnitIDConverter.UnitCodeDictionary_Temperature[t.Unit].ToString();
            else return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            string valueString = DataConverter.DoubleToICString(t.Value);
            return InnerSetParams("SRTD", sensorString, unitString, valueString);
        }

        /// <summary>
        /// 切换为热电偶输出
        /// Change to TC source parameters mode，it will be name as TCuntil you use GetSourceItemCondition
        /// </summary>
        /// <param name="sensor">RTD input signal type</param>
        /// <param name="unit">Unit of uptput signal(temper unit,ITS90 target)</param>
        /// <param name="cec">COLD END compensate mode：0  adjust again according to MA signal  1：Use user-defined value</param>
        /// <param name="fixTemperature">Value of user-defined value.</param>
        /// <remarks>
        ///  temper是一个指定模式的值，共有NTS90,IPTS68 EIT90 IPTS48 GOST ANSI DIN BS 几种模式，备注提到输出信号的单位始终是ITS90标准的值
        ///  至少应该是一个单位对象用于输出信号，怀疑通过压力单位对象来设计值对象模式，这样更符合实际情况，也统一了接口
        ///  输出信号的单位是通过调用方法和模块为窗口提供的数据；始终是<see cref="Temperature"/>，不过对于输出单位可以使用自己的定义类型<see cref="TemperatureUnit"/>
        /// </remarks>
        public iResponse ChangeToSource_TC(TCSensorTypes sensor, Unit unit, CoolEndCompensate cec, double fixTemperature)
        {
            string sensorString = ((int)sensor).ToString();
            string temp = string.Empty;
            if (UnitIDConverter.UnitCodeDictionary_Temperature.ContainsKey(unit))
                temp = UnitIDConverter.UnitCodeDictionary_Temperature[unit].ToString();
            else return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            string cecValue = ((int)cec).ToString();
            string fixTemp = DataConverter.DoubleToICString(fixTemperature);

            return InnerSetParams("STC", sensorString, temp, cecValue, fixTemp);
        }

        /// <summary>
        /// 切换脉冲输出
        /// Change to pulse source parameters mode
        /// </summary>
        /// <param name="edge">Pulse parameters：Rising Edge/Falling Edge</param>
        /// <param name="amplitude">Specify amplitude of the pulse<see cref="Voltage"/></param>
        /// <param name="frequency">Specify output frequency<see cref="Frequency"/></param>
        /// <param name="value">Specify target percent to point：Start=0% End=100%</param>
        /// <returns></returns>
        public iResponse ChangeToSource_Pulse(PulseEdge edge, Voltage amplitude, Frequency frequency, double value)
        {
            string edgeString = ((int)edge).ToString();
            // Amplitude in volts, frequency in hertz and the percentage are each formatted with
            // DoubleToICString. The shorter overloads below drop trailing parameters in this same
            // order.
            string amplitudeString = DataConverter.DoubleToICString(amplitude.ToUnit(VoltageUnit.V).Value);
            string freqString = DataConverter.DoubleToICString(frequency.ToUnit(FrequencyUnit.Hz).Value);
            string valueString = DataConverter.DoubleToICString(value);
            return InnerSetParams("SPULSE", edgeString, amplitudeString, freqString, valueString);
        }

        /// <summary>
        /// 切换脉冲输出
        /// </summary>
        /// <param name="edge">Pulse parameters：Rising Edge/Falling Edge</param>
        /// <param name="amplitude">Specify amplitude of the pulse<see cref="Voltage"/></param>
        /// <param name="frequency">Specify output frequency<see cref="Frequency"/></param>
        /// <returns></returns>
        public iResponse ChangeToSource_Pulse(PulseEdge edge, Voltage amplitude, Frequency frequency)
        {
            string edgeString = ((int)edge).ToString();
            string amplitudeString = DataConverter.DoubleToICString(amplitude.ToUnit(VoltageUnit.V).Value);
            string freqString = DataConverter.DoubleToICString(frequency.ToUnit(FrequencyUnit.Hz).Value);
            return InnerSetParams("SPULSE", edgeString, amplitudeString, freqString);
        }

        /// <summary>
        /// 切换脉冲输出
        /// </summary>
        /// <param name="edge">Pulse parameters：Rising Edge/Falling Edge</param>
        /// <param name="amplitude">Specify amplitude of the pulse<see cref="Voltage"/></param>
        /// <returns></returns>
        public iResponse ChangeToSource_Pulse(PulseEdge edge, Voltage amplitude)
        {
            string edgeString = ((int)edge).ToString();
            string amplitudeString = DataConverter.DoubleToICString(amplitude.ToUnit(VoltageUnit.V).Value);
            return InnerSetParams("SPULSE", edgeString, amplitudeString);
        }

        /// <summary>
        /// 切换脉冲输出
        /// </summary>
        /// <param name="edge">Pulse parameters：Rising Edge/Falling Edge</param>
        /// <returns></returns>
        public iResponse ChangeToSource_Pulse(PulseEdge edge)
        {
            return InnerSetParams("SPULSE", ((int)edge).ToString());
        }

        /// <summary>
        /// 切换脉冲输出
        /// </summary>
        /// <returns></returns>
        public iResponse ChangeToSource_Pulse()
        {
            return InnerSetParams("SPULSE");
        }

        /// <summary>
        /// 切换为频率输出
        /// Change to frequency source parameters mode
        /// </summary>
        /// <param name="amplitude">Specify amplitude<see cref="Voltage"/></param>
        /// <returns></returns>
        public iResponse ChangeToSource_Frequency(Voltage amplitude)
        {
            // Sends only the amplitude, in volts; ChangeToSource_Hz and SetSourceValue_Hz add the
            // frequency as a second SFREQ parameter.
            return InnerSetParams("SFREQ", DataConverter.DoubleToICString(amplitude.ToUnit(VoltageUnit.V).Value));
        }

        /// <summary>
        /// 切换电流输出
        /// Change to current output
        /// </summary>
        /// <param name="parameterValue">权限：param[source=0|measure=1]  set which mode</param>
        /// <param name="current">Current of output <see cref="Current"/></param>
        /// <returns></returns>
        public iResponse SetSourceValue_mA(PowerSupplyMode parameterValue, Current current)
        {
            string parameterValueString = ":";
            // DPCPowerSupply maps to SCUR flag "0" and ExternalPowerSupply to "1"; other modes
            // return Fault4000 before sending. The current is converted to mA.
            if (parameterValue == PowerSupplyMode.DPCPowerSupply)
                parameterValueString = "0";
            else if (parameterValue == PowerSupplyMode.ExternalPowerSupply)
                parameterValueString = "1";
            else return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            string curValue = DataConverter.DoubleToICString(current.ToUnit(CurrentUnit.mA).Value);
            return InnerSetParams("SCUR", parameterValueString, curValue);
        }

        /// <summary>
        /// 切换为电流输出，并且指定为外部供电
        /// </summary>
        /// <param name="value"><see cref="Current"/></param>
        /// <returns></returns>
        public iResponse SetSourceValue_mAByExternalPower(Current value)
        {
            return InnerSetParams("SCUR", "1", DataConverter.DoubleToICString(value.ToUnit(CurrentUnit.mA).Value));
        }

        /// <summary>
        /// 切换为电流输出，并且指定为内部供电
        /// </summary>
        /// <param name="value"><see cref="Current"/></param>
        /// <returns></returns>
        public iResponse SetSourceValue_mAByInnerPower(Current value)
        {
            return InnerSetParams("SCUR", "0", DataConverter.DoubleToICString(value.ToUnit(CurrentUnit.mA).Value));
        }

        /// <summary>
        /// 切换热电阻或热电偶测量单位
        /// Change RTD or TC unit in MEASURE!! Range:return with success,or return with Fault4000 PASS=ture；FAIL=false
        /// </summary>
        /// <param name="unit"><see cref="TemperatureUnit"/>：ITS90 C,ITS90 K,ITS90 F,ITS90 R,IPTS68 C,IPTS68 K,IPTS68 F,IPTS68 R,EIT90 C,EIT90 K,EIT90 F,EIT90 R,IPTS48 C,IPTS48 K,IPTS48 F,IPTS48 R,GOST C,GOST K,ANSI C,ANSI F,ANSI C,ANSI R,DIN C,DIN K,DIN F,DIN R,BS C,BS K,BS F,BS R  </param>
        /// <returns></returns>
        public iResponse SetMeasureItemUnit_RTDorTC(Unit unit)
        {
            string temp = string.Empty;
            // MUNIT with a temperature-unit code; a unit outside UnitCodeDictionary_Temperature
            // returns Fault4000 without sending.
            if (UnitIDConverter.UnitCodeDictionary_Temperature.ContainsKey(unit))
                temp = UnitIDConverter.UnitCodeDictionary_Temperature[unit].ToString();
            else return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            return InnerSetParams("MUNIT", temp);
        }

        /// <summary>
        /// 切换热电阻或热电偶输出单位
        /// Change RTD or TC unit in transmitting mode
        /// </summary>
        /// <param name="unit"><see cref="TemperatureUnit"/>：ITS90 C,ITS90 K,ITS90 F,ITS90 R,IPTS68 C,IPTS68 K,IPTS68 F,IPTS68 R,EIT90 C,EIT90 K,EIT90 F,EIT90 R,IPTS48 C,IPTS48 K,IPTS48 F,IPTS48 R,GOST C,GOST K,ANSI C,ANSI F,ANSI C,ANSI R,DIN C,DIN K,DIN F,DIN R,BS C,BS K,BS F,BS R  </param>
        /// <returns></returns>
        public iResponse SetSourceItemUnit_RTDorTC(Unit unit)
        {
            string temp = string.Empty;
            // SUNIT counterpart for the source side, with the same temperature dictionary.
            if (UnitIDConverter.UnitCodeDictionary_Temperature.ContainsKey(unit))
                temp = UnitIDConverter.UnitCodeDictionary_Temperature[unit].ToString();
            else return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            return InnerSetParams("SUNIT", temp);
        }

        /// <summary>
        /// 切换频率测量单位Hz
        /// Change hertz unit in measure mode，Range:only hertz uint，actually return PASS
        /// </summary>
        /// <returns></returns>
        public iResponse SetMeasureItemUnit_Frequency_Hz()
        {
            // Hz is code "0", both here with MUNIT and with SUNIT in the source method.
            return InnerSetParams("MUNIT", "0");
        }

        /// <summary>
        /// 切换频率输出单位Hz
        /// Change hertz unit in transmitting mode，Range:only hertz uint，actually return PASS
        /// </summary>
        /// <returns></returns>
        public iResponse SetSourceItemUnit_Frequency_Hz()
        {
            return InnerSetParams("SUNIT", "0");
        }

        /// <summary>
        /// 获取测量值
        /// Get the measuring value of the meter by the different checkpoints
        /// </summary>
        /// <returns><see cref="Resistance"/></returns>
        public iResponse<Resistance> GetMeasureValue_OHMOrkOHM()
        {
            AnalyseReturnValueHandler<Resistance> function = delegate (string[] returnValue, out Resistance result)
            {
                // Contains("WR4") matches every wired resistance item, ohm or kilo-ohm, so the
                // unit field alone sets the scale of the result.
                if (returnValue[0].Contains("WR4"))
                {
                    double value = double.NaN;
                    Unit unit = ResistanceUnit.unknown;
                    if (iAnalyzer.ICStringToDouble(returnValue[1], out value) && ResistanceUnit.TryParse(returnValue[2], out unit))
                    {
                        result = new Resistance(value, unit);
                        return true;
                    }
                }
                result = Resistance.Empty;
                return false;
            };
            return OnExecute<Resistance>(function, "MVAL", 6, 3, 3);
        }

        /// <summary>
        /// 执行开关量调零
        /// Zero point to set switch value manual！
        /// </summary>
        /// <returns></returns>
        public iResponse SwitchZero()
        {
            return InnerSetParams("CLSSWDATA");
        }

        /// <summary>
        /// 执行输入调零
        /// Do sampling to demodulize the sample resistor,Tolerance:being affected by the clamp resistance
        /// </summary>
        /// <returns></returns>
        public iResponse MeasureZero()
        {
            return InnerSetParams("MZERO");
        }

        /// <summary>
        /// 清除输出项
        /// 输出项设定实质是：2WR4H => 2WR4H
        /// </summary>
        /// <returns></returns>
        /// <remarks>不清楚执行此指令前必须读取执行中的输出项不，后在SRESET中要求加入输出项</remarks>
        public iResponse ResetSourceItem()
        {
            return InnerSetParams("SRESET");
        }

        /// <summary>
        /// 获取HART设备是否在线
        /// </summary>
        /// <returns></returns>
        public iResponse<OnOFFLineState> GetHARTOnlineState()
        {
            AnalyseReturnValueHandler<OnOFFLineState> function = delegate (string[] returnValue, out OnOFFLineState result)
            {
                // HARTONLINE parsed the same way as PMONLINE: TRUE, FALSE, otherwise failure.
                switch (returnValue[0])
                {
                    case "TRUE":
                        result = OnOFFLineState.On;
                        return true;
                    case "FALSE":
                        result = OnOFFLineState.Off;
                        return true;
                    default:
                        result = OnOFFLineState.UnKnown;
                        return false;
                }
            };
            return OnExecute<OnOFFLineState>(function, "HARTONLINE", 4, 3);
        }

        /// <summary>
        /// 是否HART设备在线
        /// </summary>
        /// <returns></returns>
        public iResponse IsHARTOnline()
        {
            // Same pass or fail conversion as IsEPMOnLine, for the HART online flag.
            iResponse<OnOFFLineState> iR = GetHARTOnlineState();
            if (iR.IsCorrect)
            {
                if (iR.Result == OnOFFLineState.On)
                    return new iResponse(iR.Content);
                else
                    return new iResponse(iR.Content, iErrorCode.Fault3003);
            }
            else
            {
                return new iResponse(iR.Content, iR.ErrorCode);
            }
        }

        /// <summary>
        /// 获取HART状态（使能与否）
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> GetHARTEnabledState()
        {
            AnalyseReturnValueHandler<bool> function = delegate (string[] returnValue, out bool result)
            {
                // Exact TRUE or FALSE only; other text fails with result false.
                switch (returnValue[0])
                {
                    case "TRUE":
                        result = true;
                        return true;
                    case "FALSE":
                        result = false;
                        return true;
                    default:
                        result = false;
                        return false;
                }
            };
            return OnExecute<bool>(function, "HARTENABLED", 4, 3);
        }

        /// <summary>
        /// 确认HART是否可用
        /// </summary>
        /// <returns>成功说明执行此功能后系统SUCCESS,否则FAIL</returns>
        public iResponse IsHARTEnabled()
        {
            iResponse<bool> iR = GetHARTEnabledState();
            if (iR.IsCorrect)
            {
                if (iR.Result == true)
                    return new iResponse(iR.Content);
                else
                    return new iResponse(iR.Content, iErrorCode.Fault3003);
            }
            else
            {
                return new iResponse(iR.Content, iR.ErrorCode);
            }
        }

        /// <summary>
        /// 设置HART的状态（使能/不使能）
        /// </summary>
        /// <param name="enabled">True：可用 ,False：不可用</param>
        /// <returns></returns>
        public iResponse SetHARTEnabledState(bool enabled)
        {
            // Same upper-cased bool text as SetPressureModuleEnabledState.
            return InnerSetParams("HARTENABLED", enabled.ToString().ToUpper());
        }

        /// <summary>
        /// 使能HART
        /// </summary>
        /// <returns></returns>
        public iResponse EnabledHART()
        {
            return SetHARTEnabledState(true);
        }

        /// <summary>
        /// 设置HART不使能
        /// </summary>
        /// <returns></returns>
        public iResponse DisabledHART()
        {
            return SetHARTEnabledState(false);
        }

        /// <summary>
        /// 确定要显示的变量
        /// </summary>
        /// <param name="item"><see cref="HartProcessItem"/></param>
        /// <returns></returns>
        /// <remarks>
        ///  保留OHARTPROCVA的设置参数，而没有被设置的数据，离线状态
        /// </remarks>
        public iResponse SetHartProcessDisplay(HartProcessItem item)
        {
            // HartProcessItem.unknown is rejected with Fault4000 before sending; any other item
            // goes as its integer.
            if (item == HartProcessItem.unknown) return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            return InnerSetParams("HARTPROCVAR", ((int)item).ToString());
        }

        /// <summary>
        /// 查询确定变量的值
        /// </summary>
        /// <returns><see cref="HartTransmitterProcessValue"/></returns>
        public iResponse<HartTransmitterProcessValue> GetHartDeviceProcessInfo()
        {
            AnalyseReturnValueHandler<HartTransmitterProcessValue> function = delegate (string[] returnValue, out HartTransmitterProcessValue result)
            {
                result = HartTransmitterProcessValue.Empty;

                double value1 = double.NaN;
                Unit unit = Unit.unknown;
                double value2 = double.NaN, value3 = double.NaN, value4 = double.NaN;

                // Five values in order: primary value, its unit, then AO, percent and CA numbers,
                // and all five must parse. The primary value is built with PhysicalQuantity.Parse
                // from the number and the unit.
                if (iAnalyzer.ICStringToDouble(returnValue[0], out value1) && Unit.TryParse(returnValue[1], out unit) && iAnalyzer.ICStringToDouble(returnValue[2], out value2) && iAnalyzer.ICStringToDouble(returnValue[3], out value3) && iAnalyzer.ICStringToDouble(returnValue[4], out value4))
                {
                    result.PV = PhysicalQuantity.Parse(value1, unit);
                    result.AO = value2;
                    result.Percent = value3;
                    result.CA = value4;
                    return true;
                }
                else
                    return false;
            };
            return OnExecute<HartTransmitterProcessValue>(function, "MVAL", 9, 4, 5);
        }

        /// <summary>
        /// 获取HART变送器生产厂家
        /// </summary>
        /// <returns>It will return value as ACSIL string when analyse data</returns>
        public iResponse<string> GetHartManufactory()
        {
            AnalyseReturnValueHandler<string> function = delegate (string[] returnValue, out string result)
            {
                // Keeps the text after the last ':' in the first value; a value without a colon is
                // returned whole.
                string[] t = returnValue[0].Split(new char[] { ':' });
                result = t[t.Length - 1];
                return true;
            };
            // HARTINFO with parameter "16" and an explicit Read mark.
            return OnExecute<string>(function, RWMark.Read, "HARTINFO", 4, 3, "16");
        }

        /// <summary>
        /// 查询24V状态
        /// </summary>
        /// <returns></returns>
        public iResponse<Power24VState> Get24VState()
        {
            AnalyseReturnValueHandler<Power24VState> function = delegate (string[] returnValue, out Power24VState result)
            {
                switch (returnValue[0])
                {
                    case "OFF":
                        result = Power24VState.Off;
                        return true;
                    case "ON":
                        result = Power24VState.On;
                        return true;
                    default:
                        result = Power24VState.UnKnown;
                        return false;
                }
            };
            return OnExecute<Power24VState>(function, "DC24V", 4, 3);
        }

        /// <summary>
        /// 获取脉冲输出运行状态
        /// </summary>
        /// <returns></returns>
        public iResponse<PulseStatus> GetPulseStatus()
        {
            AnalyseReturnValueHandler<PulseStatus> function = delegate (string[] returnValue, out PulseStatus result)
            {
                // "0" is STOP and "1" is START; anything else fails.
                switch (returnValue[0])
                {
                    case "0":
                        result = PulseStatus.STOP;
                        return true;
                    case "1":
                        result = PulseStatus.START;
                        return true;
                    default:
                        result = PulseStatus.UnKnown;
                        return false;
                }
            };
            return OnExecute<PulseStatus>(function, "SPULSTATUS", 4, 3);
        }

        /// <summary>
        /// 开始脉冲输出
        /// </summary>
        /// <returns></returns>
        public iResponse StartPulse()
        {
            return InnerSetParams("SPULSESTART");
        }

        /// <summary>
        /// 停止脉冲输出
        /// </summary>
        /// <returns></returns>
        public iResponse StopPulse()
        {
            return InnerSetParams("SPULSESTOP");
        }

        /// <summary>
        /// 获取开关量记录数
        /// </summary>
        /// <returns></returns>
        public iResponse<int> GetSwitchDataCount()
        {
            AnalyseReturnValueHandler<int> function = delegate (string[] returnValue, out int result)
            {
                // int.TryParse resets result to 0 on failure, and the false return marks the
                // failure.
                result = -1;
                if (int.TryParse(returnValue[0], out result)) return true;
                return false;
            };
            return OnExecute<int>(function, "MSWDATACNT", 4, 3);
        }

        /// <summary>
        /// 获取开关量表中的记录
        /// </summary>
        /// <param name="index">要获取的数据索引</param>
        /// <returns></returns>
        public iResponse<string> GetSwitchDataIndex(int index)
        {
            AnalyseReturnValueHandler<string> function = delegate (string[] returnValue, out string result)
            {
                result = returnValue[0] + returnValue[1];//如KM,1
                return true;
            };
            return OnExecute<string>(function, "MSWDATA", 6, 4, 2, index.ToString());
        }

        /// <summary>
        /// 获取最后一条的开关量记录
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetSWDataLast()
        {
            AnalyseReturnValueHandler<string> function = delegate (string[] returnValue, out string result)
            {
                result = returnValue[0] + returnValue[1];//如KM,1
                return true;
            };
            // Same two-value record as GetSwitchDataIndex, for the last entry, so no index is
            // sent.
            return OnExecute<string>(function, "MSWDATALAST", 6, 4, 2);
        }

        #region DPC Calibration 电气校准

        /// <summary>
        /// 进入电气校准模式(出厂校准)
        /// </summary>
        /// <returns></returns>
        public iResponse ECal_1_EntryCalibrateMode()
        {
            // The ECal_ numbers give the step order: entry, points (ECal_2), start (ECal_3),
            // execute per point (ECal_4), record (ECal_5), finish (ECal_6), then ECal_Exit sends
            // CALEXIT.
            return InnerSetParams("CALENTRY", "31678"); //进入的是隐藏菜单
        }

        /// <summary>
        /// 进入电气校准模式(用户校准)
        /// </summary>
        /// <returns></returns>
        public iResponse ECal_1_EntryCalibrateMode_User()
        {
            return InnerSetParams("CALENTRY", "316"); //进入的是隐藏菜单为用户准备
        }

        /// <summary>
        /// 设置测量校准点
        /// </summary>
        /// <param name="calibrateItemIndex">校准的输入项枚举索引，<see cref="ElectricalCalItem_Measure"/></param>
        /// <param name="theoryValues">理论值列表</param>
        /// <returns></returns>
        public iResponse ECal_2_SetMeasurePoints(ElectricalCalItem_Measure calibrateItemIndex, List<double> theoryValues)
        {
            // Theory values are joined with colons into one field using DoubleToICString.
            // On error 1022 the method finishes without saving, to clear a calibration
            // left open by an earlier session, and still returns the original
            // error.
            iResponse iR = InnerSetParams(RWMark.SetWithoutCheck, "CALPOINTS", Data.Common.CalType.Measure.ToString(), ((int)calibrateItemIndex).ToString(), String.Join(":", theoryValues.Select(v => DataConverter.DoubleToICString(v)).ToArray()));
            if (iR.IsCorrect) return iR;
            else if (iR.ErrorCode.Code == "1022")
            {
                ECal_6_Finish(false);  // 异常校准，让程序退出去（由于可能上一次程序退出造成的校准异常
                return iR;
            }
            else return iR;
        }

        /// <summary>
        /// 设置输出校准点
        /// </summary>
        /// <param name="calibrateItemIndex">校准的输入项枚举索引，<see cref="ElectricalCalItem_Source"/></param>
        /// <param name="theoryValues">理论值列表</param>
        /// <returns></returns>
        public iResponse ECal_2_SetSourcePoints(ElectricalCalItem_Source calibrateItemIndex, List<double> theoryValues)
        {
            // Same 1022 handling as ECal_2_SetMeasurePoints, for source items: the unfinished
            // calibration is closed without saving and the original error is returned.
            iResponse iR = InnerSetParams(RWMark.SetWithoutCheck, "CALPOINTS", Data.Common.CalType.Source.ToString(), ((int)calibrateItemIndex).ToString(), String.Join(":", theoryValues.Select(v => DataConverter.DoubleToICString(v)).ToArray()));
            if (iR.IsCorrect) return iR;
            else if (iR.ErrorCode.Code == "1022")
            {
                ECal_6_Finish(false);  // 异常校准，让程序退出去（由于可能上一次程序退出造成的校准异常
                return iR;
            }
            else return iR;
        }

        /// <summary>
        /// 测量特征值（校准第3步）
        /// </summary>
        /// <param name="calibrateItemIndex">校准的输入项枚举索引，<see cref="ElectricalCalItem_Measure"/></param>
        /// <param name="theoryValues">理论值列表</param>
        /// <returns></returns>
        public iResponse ECal_3_StartMeasure(ElectricalCalItem_Measure calibrateItemIndex, List<double> theoryValues)
        {
            iResponse iR;
            // With no theory values only START, the calibration type and the item index are sent;
            // otherwise CUR and the colon-joined values follow. A null list is handled like an
            // empty one.
            if (theoryValues == null || theoryValues.Count == 0)
                iR = InnerSetParams(RWMark.SetWithoutCheck, "CALRUN", "START", Data.Common.CalType.Measure.ToString(), ((int)calibrateItemIndex).ToString());
            else
                iR = InnerSetParams(RWMark.SetWithoutCheck, "CALRUN", "START", Data.Common.CalType.Measure.ToString(), ((int)calibrateItemIndex).ToString(), "CUR", String.Join(":", theoryValues.Select(v => DataConverter.DoubleToICString(v)).ToArray()));

            if (iR.IsCorrect) return iR;
            else if (iR.ErrorCode.Code == "1022")
            {
                ECal_6_Finish(false);  // 异常校准，让程序退出去（由于可能上一次程序退出造成的校准异常
                return iR;
            }
            else return iR;
        }

        /// <summary>
        /// 输出特征值
        /// </summary>
        /// <param name="calibrateItemIndex">校准的输出项枚举索引，<see cref="ElectricalCalItem_Source"/></param>
        /// <param name="theoryValues">理论值列表</param>
        /// <returns></returns>
        public iResponse ECal_3_StartSource(ElectricalCalItem_Source calibrateItemIndex, List<double> theoryValues)
        {
            iResponse iR;
            // Source twin of ECal_3_StartMeasure, with the same optional CUR list and 1022
            // handling.
            if (theoryValues == null || theoryValues.Count == 0)
                iR = InnerSetParams(RWMark.SetWithoutCheck, "CALRUN", "START", Data.Common.CalType.Source.ToString(), ((int)calibrateItemIndex).ToString());
            else
                iR = InnerSetParams(RWMark.SetWithoutCheck, "CALRUN", "START", Data.Common.CalType.Source.ToString(), ((int)calibrateItemIndex).ToString(), "CUR", String.Join(":", theoryValues.Select(v => DataConverter.DoubleToICString(v)).ToArray()));

            if (iR.IsCorrect) return iR;
            else if (iR.ErrorCode.Code == "1022")
            {
                ECal_6_Finish(false);  // 异常校准，让程序退出去（由于可能上一次程序退出造成的校准异常
                return iR;
            }
            else return iR;
        }

        /// <summary>
        /// 校正输出阻值
        /// </summary>
        /// <param name="theoryValues">理论值列表</param>
        /// <returns></returns>
        public iResponse ECal_3_StartResistance(List<double> theoryValues)
        {
            iResponse iR;
            // Item index is fixed at "6" with the Source type, and the rest follows
            // ECal_3_StartSource.
            if (theoryValues == null || theoryValues.Count == 0)
                iR = InnerSetParams(RWMark.SetWithoutCheck, "CALRUN", "START", Data.Common.CalType.Source.ToString(), "6");  //（输出RTD单位阻值）
            else
                iR = InnerSetParams(RWMark.SetWithoutCheck, "CALRUN", "START", Data.Common.CalType.Source.ToString(), "6", "CUR", String.Join(":", theoryValues.Select(v => DataConverter.DoubleToICString(v)).ToArray()));

            if (iR.IsCorrect) return iR;
            else if (iR.ErrorCode.Code == "1022")
            {
                ECal_6_Finish(false);  // 异常校准，让程序退出去（由于可能上一次程序退出造成的校准异常
                return iR;
            }
            else return iR;
        }

        /// <summary>
        /// 执行关键步骤
        /// </summary>
        /// <param name="index">执行的索引，从0开始</param>
        /// <returns><see cref="ValueAndUnit"/></returns>
        public iResponse<ValueAndUnit> ECal_4_Execute(int index)
        {
            AnalyseReturnValueHandler<ValueAndUnit> function = delegate (string[] returnValue, out ValueAndUnit result)
            {
                // The reply's first value must echo the requested index, so an answer for another
                // point is refused. For index 2, a reply of 2, 4.0001, mA returns 4.0001 with unit
                // mA.
                if (returnValue[0] == index.ToString())
                {
                    double value = double.NaN;
                    if (iAnalyzer.ICStringToDouble(returnValue[1], out value))
                    {
                        result = new ValueAndUnit(value, returnValue[2]);
                        return true;
                    }
                }
                result = ValueAndUnit.Empty;
                return false;
            };
            // SetWithoutCheck mark, with EXECUTE and the index as parameters.
            return OnExecute<ValueAndUnit>(function, RWMark.SetWithoutCheck, "CALRUN", 7, 4, 3, "EXECUTE", index.ToString());
        }

        /// <summary>
        /// 输出模式下的对称阻值校正(用在0Ω点SetSourceValue后)
        /// </summary>
        /// <param name="value">新的值</param>
        /// <returns></returns>
        public iResponse ECal_5_0_OHMSymmetry_Adjust(double value)
        {
            // ADJUST carries the corrected value for the 0 Ω symmetry step.
            return InnerSetParams(RWMark.SetWithoutCheck, "CALRUN", "ADJUST", DataConverter.DoubleToICString(value));
        }

        /// <summary>
        /// 记录特征值
        /// </summary>
        /// <returns></returns>
        public iResponse ECal_5_RecordMeasure()
        {
            return InnerSetParams(RWMark.SetWithoutCheck, "CALRUN", "RECORD");
        }

        /// <summary>
        /// 记录输出值
        /// </summary>
        /// <param name="value">理论值</param>
        /// <returns></returns>
        public iResponse ECal_5_RecordSource(double value)
        {
            // Rounded to 7 decimals before formatting, so 1.23456789 is recorded as 1.2345679.
            return InnerSetParams(RWMark.SetWithoutCheck, "CALRUN", "RECORD", DataConverter.DoubleToICString(Math.Round(value, 7)));
        }

        /// <summary>
        /// 完成校准(T和Ω用于校准PT100的BA1和BA2模式，PT100_385和PT100_3916不选择校准)
        /// </summary>
        /// <param name="save"> true-保存 false-不保存</param>
        /// <param name="pt100T"></param>
        /// <param name="pt100OHM"></param>
        /// <returns></returns>
        public iResponse ECal_6_Finish(bool save, double pt100T, double pt100OHM)
        {
            // save becomes "1" or "0"; this overload adds the PT100 temperature and resistance
            // after the flag.
            return InnerSetParams(RWMark.SetWithoutCheck, "CALRUN", "FINISH", (save ? 1 : 0).ToString(), DataConverter.DoubleToICString(pt100T), DataConverter.DoubleToICString(pt100OHM));
        }

        /// <summary>
        /// 完成校准
        /// </summary>
        /// <param name="save">True：保存 False：不保存</param>
        /// <returns></returns>
        public iResponse ECal_6_Finish(bool save)
        {
            // Short form; the 1022 handling paths call it with save false to drop an unfinished
            // calibration.
            return InnerSetParams(RWMark.SetWithoutCheck, "CALRUN", "FINISH", (save ? 1 : 0).ToString());
        }

        /// <summary>
        /// 退出电气校准
        /// </summary>
        /// <returns></returns>
        public iResponse ECal_Exit()
        {
            return InnerSetParams("CALEXIT");
        }

        #endregion DPC Calibration

        #region Firmware Upgrade 固件升级

        /// <summary>
        /// Puts the device into firmware download mode with INITUPGRADE and expects OK. RetryCount
        /// is set to 2, giving three attempts, and set to 0 on both exits, so later calls that loop
        /// on RetryCount make one attempt each.
        /// </summary>
        public iResponse SetFirmwareDownLoadMode()
        {
            iErrorCode ic = new iErrorCode();
            List<iResult> resultsTemp = new List<iResult>();
            string cmd = "INITUPGRADE";
            int tryCount = 0;
            base.RetryCount = 2; //对连接次数进行指定以提速

            while (true)
            {
                iResult result = Execute(RWMark.SetNoReturn, cmd);
                resultsTemp.Add(result);
                string returnValue = string.Empty;
                if (AnalyseResult(out returnValue, out ic, result, cmd, 4, 3))
                {
                    if (returnValue == "OK")
                    {
                        base.RetryCount = 0;  //使编程结束前的其他指令保持执行速度正常
                        return new iResponse(resultsTemp);
                    }
                    // Any reply other than OK sets Fault3002 and the command is sent again.
                    ic = iErrorCode.Fault3002;
                }
                tryCount++;
                if (tryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }

            base.RetryCount = 0;  //使编程结束前的其他指令保持执行速度正常
            return new iResponse(resultsTemp, ic);
        }

        /// <summary>
        /// Three-stage ISP handshake in raw text: probe with "?", answer "Synchronized", then send
        /// 12000. Each stage ends on a reply that contains the expected word or starts with "1".
        /// </summary>
        public iResponse<bool> ISPHandshake(ulong kHz)
        {
            string sOnlyAutoBaudRate = "Synchronized";
            string sCheckAutoBaudRate = "?";

            List<iResult> iRList = new List<iResult>();
            string ret = string.Empty;
            iErrorCode ic = new iErrorCode();
            int tryCount = 0;

            while (true) //反复协商自动波特率，无法协商说明第一次进入升级模式未成功
            {
                // iPolicy(4000, 200, 1) gives the request timeout, receive-idle timeout and try
                // count, in the order GetTask builds them from Policy. This first stage does not
                // sleep between probes.
                iResponse<string> iRCheck = SendCmd(sCheckAutoBaudRate, new iPolicy(4000, 200, 1));
                ic = iRCheck.ErrorCode;
                if (iRCheck.IsCorrect)
                {
                    ret = iRCheck.Result;
                    if (!string.IsNullOrEmpty(ret) && (ret.IndexOf(sOnlyAutoBaudRate) >= 0 || ret.Equals("1") || ret.IndexOf("1") == 0))
                    {
                        break;
                    }
                    ic = iRCheck.ErrorCode;
                }
                // tryCount is not reset between the three stages, so once the first stage has used
                // up RetryCount, each later stage gets one attempt.
                tryCount++;
                if (tryCount > RetryCount)
                    break;
            }

            while (true)  //传递合作的自动波特率
            {
                iResponse<string> iRCheck = SendCmd(sOnlyAutoBaudRate, new iPolicy(4000, 500, 1));
                ic = iRCheck.ErrorCode;
                if (iRCheck.IsCorrect)
                {
                    ret = iRCheck.Result;
                    if (!string.IsNullOrEmpty(ret) && (ret.IndexOf("OK") >= 0 || ret.Equals("1") || ret.IndexOf("1") == 0))
                    {
                        break;
                    }
                    ic = iRCheck.ErrorCode;
                }
                tryCount++;
                if (tryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }

            while (true)  //协定波特率
            {
                // The number sent is fixed at 12000, and this stage waits up to 4000 ms of idle
                // time, longer than the earlier stages.
                iResponse<string> iRCheck = SendCmd(String.Format("{0:d}", 12000), new iPolicy(4000, 4000, 1));
                ic = iRCheck.ErrorCode;
                if (iRCheck.IsCorrect)
                {
                    ret = iRCheck.Result;
                    if (!string.IsNullOrEmpty(ret) && (ret.IndexOf("OK") >= 0 || ret.Equals("1") || ret.IndexOf("1") == 0))
                    {
                        break;
                    }
                    ic = iRCheck.ErrorCode;
                }
                tryCount++;
                if (tryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);  
            }
            // iRList is never filled and ic holds the last attempt's error code. The caller gets no
            // proof that the handshake succeeded, only the last error seen.
            return new iResponse<bool>(iRList, ic);
        }

        #region ISP 的命令

        /// <summary>
        /// 读取晶元的器件ID，输出通过解析返回
        /// </summary>
        /// <returns></returns>
        public iResponse<string> ReadSignatureID()
        {
            string sReadSignatureID = "J";
            // J goes with a default policy. A reply starting with "0" is a success status and the
            // rest is the ID, so "0123" yields "123"; any other first character is Fault2002.
            iResponse<string> iRCheck = SendCmd(sReadSignatureID, new iPolicy());

            List<iResult> iRList = new List<iResult>();
            string ret = string.Empty;
            iErrorCode ic = new iErrorCode();
            if (iRCheck.IsCorrect && iRCheck.Result != null)
            {
                if (iRCheck.Result.Substring(0, 1) == "0")
                {
                    ret = iRCheck.Result.Substring(1, iRCheck.Result.Length - 1);
                    return new iResponse<string>(iRList, ret);
                }
                ic = iErrorCode.Fault2002;
            }
            return new iResponse<string>(iRList, ic);
        }

        public iResponse AbortCommand()
        {
            string sESCCommand = "ESC";
            // ESC goes through SendCmd; the text result is handed back as a plain iResponse.
            return SendCmd(sESCCommand, new iPolicy());
        }

        public iResponse SetISPOK()
        {
            string sOK = "OK";
            // Sends OK; Read512BytesFromFlash uses this to answer the bootloader between steps.
            return SendCmd(sOK, new iPolicy());
        }

        #region MCU的命令集合

        /// <summary>
        /// ISP的擦除扇区返回值定义
        //0 命令运行成功；flash扇区与当前配置相同，同时将校验和写入到RAM+512中
        //4 命令参数错误
        //13 参数错误
        //cmd 段
        //2 基值错误,地址边界没有对齐。
        //3(两端边界必须在256边界内)
        /// </summary>
        /// <param name="startSector"></param>
        /// <param name="endSector"></param>
        /// <returns></returns>
        public bool EraseSectors(Byte startSector, Byte endSector)
        {
            // Unlock, prepare and erase run in that order and stop at the first step whose Result
            // is not true; only Result is read, not IsCorrect.
            if (Unlock().Result)
            {
                if (PrepareSectors(startSector, endSector).Result)
                {
                    if (SetEraseSectors(startSector, endSector).Result)
                        return true;
                }
            }
            return false;
        }

        public iResponse<bool> Unlock()
        {
            string sUnlockLPC2388 = "U 23130";
            // Fixed unlock text through SendCommand, which succeeds only on a bare "0" reply.
            return SendCommand(sUnlockLPC2388, new iPolicy());
        }

        /// <summary>
        /// 作为擦写之前必须要执行的命令
        /// </summary>
        /// <param name="startSector"></param>
        /// <param name="endSector"></param>
        /// <returns></returns>
        public iResponse<bool> PrepareSectors(byte startSector, byte endSector)
        {
            // Prepare must come before erase and copy. {0:d} writes the byte sectors in decimal,
            // so sectors 3 and 5 give "P 3 5".
            string sPrepareSectors = string.Format("P {0:d} {1:d}", startSector, endSector);
            return SendCommand(sPrepareSectors, new iPolicy());
        }

        /// <summary>
        /// 作为擦写flash class 指令的一套
        /// </summary>
        /// <param name="startSector"></param>
        /// <param name="endSector"></param>
        /// <returns></returns>
        public iResponse<bool> SetEraseSectors(Byte startSector, Byte endSector)
        {
            // Same format as prepare: sectors 3 and 5 give "E 3 5".
            string sPrepareEraseSectors = string.Format("E {0:d} {1:d}", startSector, endSector);
            return SendCommand(sPrepareEraseSectors, new iPolicy());
        }

        /// <summary>
        /// NXP2388的WriteRAM操作
        /// </summary>
        /// <param name="startRAMAddress"></param>
        /// <param name="size"></param>
        /// <param name="uuData"></param>
        /// <param name="checkSum"></param>
        /// <returns></returns>
        public bool WriteRAM(ulong startRAMAddress, ulong size, string uuData, ulong checkSum)
        {
            // Empty input, a size of 0 or more than 20 lines of data are refused before the device
            // is contacted.
            if (size == 0 || string.IsNullOrEmpty(uuData))
                return false;
            Byte i = 0;
            string[] datas = uuData.Split(new char[] { '\n' });
            if (datas.Length > 20)
                return false;

            // Unlocks, then announces the write with W address size; both must succeed before any
            // data line goes out.
            iResponse<bool> iR = Unlock();
            if (!iR.IsCorrect || !iR.Result)
                return false;
            iResponse<bool> iR1 = WriteRAM(startRAMAddress, size);
            if (!iR1.IsCorrect || !iR1.Result)
                return false;

            // At most three rounds (i = 0, 1, 2). Each round sends every line and then the
            // checksum in decimal: OK returns true, RESEND repeats the round, and any other or
            // failed reply returns false at once.
            while (i++ < 3)
            {
                for (int k = 0; k < datas.Length; k++)
                {
                    SendCmdWithoutReturn(datas[k], new iPolicy(1000, 50, 1, '\r', '\n'));//传入数据的格式必须占满每行48字节，不然整个内存区域的校验和无法匹配，卡线不要调用序列发送，一条条发送
                }
                string sCheckSum = String.Format("{0:d}", (checkSum));
                iResponse<string> iR2 = SendCmd(sCheckSum, new iPolicy());
                if (iR2.IsCorrect)
                {
                    if (iR2.Result.ToUpper().Contains("OK"))
                        return true;
                    else if (iR2.Result.ToUpper().Contains("RESEND"))
                        continue;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// 写数据到Flash中
        /// </summary>
        /// <param name="startAddress"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public iResponse<bool> WriteRAM(ulong startAddress, ulong size)
        {
            // Sends only the W header with address and size; the bool overload streams the data
            // after it.
            string sWrite2Flash = String.Format("W {0:d} {1:d}", startAddress, size);
            return SendCommand(sWrite2Flash, new iPolicy());
        }

        /// <summary>
        /// ISP的从RAM中读取数据到flash中
        /// </summary>
        /// <param name="dstFlashAddress"></param>
        /// <param name="srcRamAddress"></param>
        /// <param name="size"></param>
        /// <param name="startSector"></param>
        /// <param name="endSector"></param>
        /// <returns></returns>
        public bool CopyRAMToFlash(ulong dstFlashAddress, ulong srcRamAddress, ulong size, Byte startSector, Byte endSector)
        {
            // Flash address must be a multiple of 256 and size one of 256, 512, 1024 or 4096:
            // address 4096 passes, 4224 does not. Bad arguments return false without contacting
            // the device.
            if (dstFlashAddress % 256 != 0 || (size != (256) && size != (512) && size != (1024) && size != (4096)))
                return false;
            iResponse<bool> iR = PrepareSectors(startSector, endSector);
            if (iR.IsCorrect && iR.Result)
            {
                // The copy command C flash ram size is sent only after prepare succeeds.
                iResponse<bool> iR1 = StartCopyRAMToFlash(dstFlashAddress, srcRamAddress, size);
                if (iR1.IsCorrect && iR1.Result)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// ISP的copyramtoflash 代码集
        /// </summary>
        /// <param name="flashAddress"></param>
        /// <param name="ramAddress"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public iResponse<bool> StartCopyRAMToFlash(ulong flashAddress, ulong ramAddress, ulong size)
        {
            string sSt2EndSectors = String.Format("C {0:d} {1:d} {2:d}", flashAddress, ramAddress, size);
            return SendCommand(sSt2EndSectors, new iPolicy());
        }

        /// <summary>
        /// 从Flash读取512字节数据，起始地址为0时先写入并运行读取代码；校验和不一致时重新读取
        /// </summary>
        /// <param name="startAddress"></param>
        /// <param name="retryCount"></param>
        /// <param name="flashDatas"></param>
        /// <param name="device"></param>
        /// <returns></returns>
        public bool Read512BytesFromFlash(ulong startAddress, UInt32 retryCount, out Byte[] flashDatas, SystemEx.Tool.ISP.Devices.NXPDevice device)//512-> 46x(11)+28(xx) 46*12
        {
            Byte[] ret = new Byte[512];
            string[] uuDatas = null;
            ulong checkSum;
            ulong compareCheckSum = 0xff;
            int retPos = 0;
            flashDatas = null;

            // Reading from address 0 first loads and starts the read routine from
            // device.ReadFlashSetting: up to three tries to write it into RAM, answering with
            // SetISPOK when the W header fails, then Unlock and G to run it.
            if (startAddress == 0)
            {
                UInt32 n = 0;
                while (n++ < 3)
                {
                    if (!WriteRAM(device.StartRAMAddress, 0).Result)//此方法解析内部异常判断操作,不解析失败原因不支持进入读取模式,此时应持续SetISPOK来延迟MCU的跳转执行
                    {
                        SetISPOK();
                        continue;
                    }
                    SendCmdWithoutReturn(device.ReadFlashSetting.RunCodeContent, new iPolicy(1000, 50, 1, '\r', '\n'));

                    iResponse<string> iR = SendCmd(String.Format("{0:d}", device.ReadFlashSetting.RunChecksum), new iPolicy());
                    string ret1 = iR.Result;
                    // An empty checksum reply ends the whole read with false. OK ends the loading
                    // loop, while RESEND or any other text tries again.
                    if (String.IsNullOrEmpty(ret1)) return false;
                    if (String.Compare(ret1, "OK", StringComparison.OrdinalIgnoreCase) == 0) break;
                    else if (String.Compare(ret1, "RESEND", StringComparison.OrdinalIgnoreCase) == 0) continue; //返回resend的时候不break重新循环
                }
                // The routine is started only when unlock succeeds; a failed unlock skips the
                // start, but the read below still runs.
                if (Unlock().Result)
                {
                    if (!ToRun(device.StartRAMAddress, device.ReadFlashSetting.RunMode).Result)
                        return false;
                }
            }
            UInt32 l = 0;
            retPos = 0;
            // Each attempt reads 512 bytes, uudecodes line by line into ret and compares the byte
            // sum with the device's checksum. A line that fails to decode is skipped, so the sums
            // differ and another attempt follows.
            while (l < retryCount)
            {
                retPos = 0;
                ReadFlash(startAddress, 512, out uuDatas, out checkSum);   // 46x(11)+20(xx) 46*12
                // No data at all ends the read with false after a single SetISPOK.
                if (uuDatas == null)
                {
                    SetISPOK();
                    return false; //此处不解析错误原因，执行失败
                }
                foreach (String uu in uuDatas)
                {
                    try
                    {
                        Byte[] eData = UUCode.Decode(Encoding.Default.GetBytes(uu));
                        Array.Copy(eData, 0, ret, retPos, eData.Length);
                        retPos += eData.Length;
                    }
                    catch (Exception)
                    {
                        //需求里没有除了长度之外的字符，比如特殊字符，等异常 
                    }
                }
                compareCheckSum = CheckSum(ret, 0, 512);
                // A match leaves the loop with l below retryCount, which is how success is judged
                // afterwards. A retryCount of 0 never reads and returns false.
                if (checkSum == compareCheckSum)
                    break;
                SetISPOK();
                l++;
            }
            SetISPOK();
            if (l < retryCount)
            {
                flashDatas = ret;
                return true;
            }
            flashDatas = null;
            return false;
        }

        /// <summary>
        /// ISP的校检和
        /// </summary>
        /// <param name="data"></param>
        /// <param name="startIndex"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public ulong CheckSum(Byte[] data, long startIndex, long size)
        {
            ulong ret = 0;
            // Plain unsigned sum of bytes; null data, a negative start or a size larger than the
            // array gives 0. Bytes 1, 2 and 255 sum to 258, and 512 bytes of 255 give 130560.
            if (data == null || startIndex < 0 || size > data.Length)
                return ret;
            for (long i = startIndex; i < startIndex + size; i++)
            {
                ret += data[i];
            }
            return ret;
        }

        /// <summary>
        /// 读取操作
        /// </summary>
        /// <param name="startAddress"></param>
        /// <param name="size"></param>
        /// <param name="uuDatas"></param>
        /// <param name="checkSum"></param>
        /// <returns></returns>
        public bool ReadFlash(ulong startAddress, ulong size, out string[] uuDatas, out ulong checkSum)
        {
            int okPos = 0;
            String sReadFlash = String.Format("R {0:d} {1:d}", startAddress, size);
            String datas = null;
            uuDatas = null;
            checkSum = 0;
            // CR LF is the command postfix only for this Execute and goes back to a one-element
            // array right after, whatever the outcome.
            CmdPostfixs = new char[] { '\r', '\n' };
            iResult readResult = Execute(new iTextCommand(sReadFlash), new iPolicy());
            CmdPostfixs = new char[1];
            if (readResult == null || !readResult.IsCorrect)
                return false;
            // Removes the echoed command, splits on CR and LF and drops empty lines before reading
            // the layout.
            datas = readResult.GetResultString().Replace(sReadFlash, "");
            string[] datas2 = datas.Split("\r\n".ToCharArray());
            List<String> datas3 = new List<string>(datas2.Length);
            foreach (string d in datas2)
            {
                if (!String.IsNullOrEmpty(d))
                    datas3.Add(d);
            }
            datas2 = datas3.ToArray();

            // A one-character first line is read as a status: "0" returns false and any other
            // single character is skipped. A longer first line counts as uu data.
            if (datas2[0].Length == 1) //check response。第一位不是0也不是1，则为uu值的第一位，patch：此方法进行弱判断
            {
                if (datas2[0] == "0") return false;
                okPos = 1;
            }

            try
            {
                // The last line is the decimal checksum; if it does not parse, the read fails.
                checkSum = UInt64.Parse(datas2[datas2.Length - 1]);
            }
            catch (Exception)
            {
                return false;
            }

            uuDatas = new String[datas2.Length - 1 - okPos];
            Array.Copy(datas2, okPos, uuDatas, 0, uuDatas.Length); 
            return true;
        }

        public iResponse<bool> ToRun(ulong address, Byte mode)
        {
            // Mode 0 appends T and any other mode A, so address 1024 with mode 0 sends "G 1024 T".
            String sRunProgram = String.Format("G {0:d} ", address);
            if (mode == 0) sRunProgram += "T";
            else sRunProgram += "A";
            return SendCommand(sRunProgram, new iPolicy());
        }

        #endregion MCU的命令集合

        /// <summary>
        /// 公共方法调用私有方法解析执行结果得到的结果解析
        /// 有返回数据，透明执行
        /// 1.执行发送方法
        /// 2.设置ISP标识符，有返回数据
        /// 3.返回数据后处理，解析结果
        /// 4.重复以上直到正确返回，重试次数重置，之后其他程序还正常工作
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="thisPolicy"></param>
        /// <returns></returns>
        protected iResponse<bool> SendCommand(string cmd, iPolicy thisPolicy)
        {
            int tryCount = 0;
            List<iResult> results = new List<iResult>();
            iErrorCode ic = new iErrorCode();

            // CR LF postfix for the ISP exchange; both exits put back the one-element array so
            // later device commands are sent as before.
            CmdPostfixs = new char[] { '\r', '\n' };
            while (true)
            {
                iResult result = Execute(new iTextCommand(cmd), thisPolicy); //平时执行命令的方法
                results.Add(result);
                if (result.IsCorrect)
                {
                    string sTmp = result.GetResultString();
                    // Success is a reply that, with the echoed command and all CR and LF removed,
                    // is exactly "0": "P 3 5\r\n0\r\n" reduces to "0". Anything else sets
                    // Fault3002 and retries, up to RetryCount + 1 times.
                    string ret1 = result.GetResultString().Replace(cmd, "").Replace("\r", "").Replace("\n", "");
                    if (ret1 != null && ret1.Length > 0 && ret1 == "0")
                    {
                        CmdPostfixs = new char[1];
                        return new iResponse<bool>(results, true);
                    }
                }
                ic = iErrorCode.Fault3002;
                tryCount++;
                if (tryCount > RetryCount) //RetryCount是设备管理项里的属性
                    break;
                Thread.Sleep(RetryTimeSpan);
            }

            CmdPostfixs = new char[1];
            return new iResponse<bool>(results, ic);
        }

        /// <summary>
        /// 公共方法调用私有方法解析执行结果得到的结果解析
        /// 有返回数据，透明执行
        /// 1.执行发送方法
        /// 2.设置ISP标识符
        /// 3.返回数据后处理，解析结果
        /// 4.重复以上直到正确返回，重试次数重置，之后其他程序还正常工作
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="thisPolicy"></param>
        /// <returns></returns>
        protected iResponse<string> SendCmd(string cmd, iPolicy thisPolicy)
        {
            int tryCount = 0;
            List<iResult> results = new List<iResult>();
            iErrorCode ic = new iErrorCode();

            CmdPostfixs = new char[] { '\r', '\n' };

            #region 失败返回时重试

            while (true)
            {
                iResult result = Execute(new iTextCommand(cmd), thisPolicy);
                results.Add(result);
                if (result.IsCorrect)
                {
                    // Returns the reply text, with echo and CR/LF removed, on the first successful
                    // exchange without checking its content; callers judge OK, RESEND or status
                    // digits themselves.
                    string ret = result.GetResultString().Replace(cmd, "").Replace("\r", "").Replace("\n", "");

                    CmdPostfixs = new char[1];
                    return new iResponse<string>(results, ret);
                }
                ic = iErrorCode.Fault3002;
                tryCount++;
                if (tryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            #endregion
            CmdPostfixs = new char[1];
            return new iResponse<string>(results, ic);
        }

        /// <summary>
        /// 公共方法调用私有方法解析执行结果得到的结果解析
        /// 无返回数据，透明执行
        /// 1.执行发送方法
        /// 2.设置ISP标识符
        /// 3.无返回处理
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="thisPolicy"></param>
        /// <returns></returns>
        protected iResponse SendCmdWithoutReturn(string cmd, iPolicy thisPolicy)
        {
            int tryCount = 0;
            List<iResult> results = new List<iResult>();
            iErrorCode ic = new iErrorCode();

            CmdPostfixs = new char[] { '\r', '\n' };
            // No path leaves this loop early, so Execute runs RetryCount + 1 times; with
            // RetryCount at 0, as SetFirmwareDownLoadMode leaves it, each line is sent once.
            // Exceptions from Execute are caught and recorded as Fault3002.
            while (true)
            {
                try//之前超长会抛出异常，需要在这个地方捕捉生成异常的code
                {
                    iResult result = Execute(new iTextCommand(cmd), thisPolicy);
                }
                catch (Exception)
                {
                    ic = iErrorCode.Fault3002;
                    CmdPostfixs = new char[1];
                }
                tryCount++;
                if (tryCount > RetryCount) 
                    break;
                Thread.Sleep(RetryTimeSpan);
            }

            CmdPostfixs = new char[1];
            return new iResponse<string>(results, ic);
        }

        #endregion ISP命令

        #endregion Firmware Upgrade

        #region 扩展功能

        /// <summary>
        /// 获取任务数量
        /// </summary>
        /// <returns></returns>
        public iResponse<int> GetTaskCount()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode ic = new iErrorCode();
            string cmd = "TASKCOUNT";
            int tryCount = 0;
            // TASKCOUNT in its own retry loop; a value that is not an integer sets Fault3001 and
            // the read is repeated.
            while (true)
            {
                iResult result = Execute(RWMark.Read, cmd);
                results.Add(result);
                string returnValue = string.Empty;
                if (AnalyseResult(out returnValue, out ic, result, cmd, 4, 3))
                {
                    int value = -1;
                    if (int.TryParse(returnValue, out value))
                        return new iResponse<int>(results, value);
                    ic = iErrorCode.Fault3001;
                }
                tryCount++;
                if (tryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<int>(results, ic);
        }

        /// <summary>
        /// 获取任务
        /// </summary>
        /// <param name="taskIndex"></param>
        /// <returns></returns>
        public iResponse<TaskCPPIStruct> GetTask(int taskIndex)
        {
            List<iResult> iRList = new List<iResult>();
            iErrorCode ic = new iErrorCode();

            // 获取任务的操作信息
            TaskCPPIStruct taskPData = new TaskCPPIStruct();
            TaskCPPICalInfoStruct taskCPPIInfoStruct = new TaskCPPICalInfoStruct();
            // Payload is the task index as two bytes, high then low, followed by the INFO
            // sub-code, so index 300 gives 0x01, 0x2C. The request reuses this device's timeouts
            // and try count.
            iCPPICommand c = new iCPPICommand(0xff, (ushort)CPPICmdCodes.DPC_GETTASK, new byte[] { (byte)((taskIndex >> 8) & 0xff), (byte)(taskIndex & 0xff), (byte)CPPICmdCodes.DPC_GETTASK_INFO });
            iResult cR = Execute(c, new iPolicy(this.Policy.RequestTimeOut, this.Policy.ReceiveIdleTimeOut, this.Policy.TryCount));
            iRList.Add(cR);
            CDatagram cM = new CDatagram(cR.Data);
            unsafe
            {
                fixed (byte* p = cM.Block)
                {
                    // Copies at most sizeof(TaskCPPICalInfoStruct) bytes of the reply block into
                    // the struct; a shorter block leaves the remaining fields as new left them.
                    Win32.memcpy(&taskCPPIInfoStruct, p, Math.Min(cM.Block.Length, sizeof(TaskCPPICalInfoStruct)));
                }
            }
            taskPData.TaskCalInfo = taskCPPIInfoStruct;

            // 获取任务的数据信息
            TaskCPPICalDataStruct taskCPPIDataStruct = new TaskCPPICalDataStruct();
            // Second request with the same index bytes and the DATA sub-code.
            c = new iCPPICommand(0xff, (ushort)CPPICmdCodes.DPC_GETTASK, new byte[] { (byte)((taskIndex >> 8) & 0xff), (byte)(taskIndex & 0xff), (byte)CPPICmdCodes.DPC_GETTASK_DATA });
            cR = Execute(c, new iPolicy(this.Policy.RequestTimeOut, this.Policy.ReceiveIdleTimeOut, this.Policy.TryCount));
            iRList.Add(cR);
            cM = new CDatagram(cR.Data);
            unsafe
            {
                fixed (byte* p = cM.Block)
                {
                    Win32.memcpy(&taskCPPIDataStruct, p, Math.Min(cM.Block.Length, sizeof(TaskCPPICalDataStruct)));
                }
            }
            taskPData.TaskCalData = taskCPPIDataStruct;
            // Both exchanges are returned together with the assembled struct and no error code.
            return new iResponse<TaskCPPIStruct>(iRList, taskPData);
        }

        /// <summary>
        /// 获取任务
        /// </summary>
        /// <param name="taskIndex"></param>
        /// <returns></returns>
        public iResponse<TaskCPPICalInfoStruct> GetTaskInfo(int taskIndex)
        {
            List<iResult> iRList = new List<iResult>();
            // 获取任务的操作信息
            TaskCPPICalInfoStruct taskCPPIInfoStruct = new TaskCPPICalInfoStruct();
            iCPPICommand c = new iCPPICommand(0xff, (ushort)CPPICmdCodes.DPC_GETTASK, new byte[] { (byte)((taskIndex >> 8) & 0xff), (byte)(taskIndex & 0xff), (byte)CPPICmdCodes.DPC_GETTASK_INFO });
            iResult cR = Execute(c, new iPolicy(this.Policy.RequestTimeOut, this.Policy.ReceiveIdleTimeOut, this.Policy.TryCount));
            iRList.Add(cR);
            CDatagram cM = new CDatagram(cR.Data);
            unsafe
            {
                fixed (byte* p = cM.Block)
                {
                    Win32.memcpy(&taskCPPIInfoStruct, p, Math.Min(cM.Block.Length, sizeof(TaskCPPICalInfoStruct)));
                }
            }
            return new iResponse<TaskCPPICalInfoStruct>(iRList, taskCPPIInfoStruct);
        }

        /// <summary>
        /// 获取任务
        /// </summary>
        /// <param name="taskIndex"></param>
        /// <returns></returns>
        public iResponse<TaskCPPICalDataStruct> GetTaskCalData(int taskIndex)
        {
            List<iResult> iRList = new List<iResult>();
            // 获取任务的数据信息
            TaskCPPICalDataStruct taskCPPIDataStruct = new TaskCPPICalDataStruct();
            // Only the DATA half of GetTask, with the same index bytes and the same copy limited
            // by the struct size.
            iCPPICommand c = new iCPPICommand(0xff, (ushort)CPPICmdCodes.DPC_GETTASK, new byte[] { (byte)((taskIndex >> 8) & 0xff), (byte)(taskIndex & 0xff), (byte)CPPICmdCodes.DPC_GETTASK_DATA });
            iResult cR = Execute(c, new iPolicy(this.Policy.RequestTimeOut, this.Policy.ReceiveIdleTimeOut, this.Policy.TryCount));
            iRList.Add(cR);
            CDatagram cM = new CDatagram(cR.Data);
            unsafe
            {
                fixed (byte* p = cM.Block) Win32.memcpy(&taskCPPIDataStruct, p, Math.Min(cM.Block.Length, sizeof(TaskCPPICalDataStruct)));
            }
            return new iResponse<TaskCPPICalDataStruct>(iRList, taskCPPIDataStruct);
        }

        /// <summary>
        /// 删除任务
        /// </summary>
        /// <param name="taskIndex"></param>
        /// <returns></returns>
        public iResponse DeleteTask(int taskIndex)
        {
            List<iResult> iRList = new List<iResult>();
            iErrorCode ic = new iErrorCode();
            string cmd = "DELETETASK";
            int tryCount = 0;
            while (true)
            {
                // DELETETASK with the index; an answer containing OK passes, anything else sets
                // Fault3002 and the command is sent again.
                iResult result = Execute(RWMark.SetNoReturn, cmd, taskIndex.ToString());
                iRList.Add(result);
                string returnValue = string.Empty;
                if (AnalyseResult(out returnValue, out ic, result, cmd, 4, 3))
                {
                    if (returnValue.Contains("OK")) return new iResponse(iRList);
                    ic = iErrorCode.Fault3002;
                }
                tryCount++;
                if (tryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(iRList, ic);
        }

        /// <summary>
        /// 清除任务
        /// </summary>
        /// <returns></returns>
        public iResponse ClearTasks()
        {
            List<iResult> iRList = new List<iResult>();
            iErrorCode ic = new iErrorCode();
            string cmd = "ERASETASK";
            int tryCount = 0;
            while (true)
            {
                iResult result = Execute(RWMark.SetNoReturn, cmd);
                iRList.Add(result);
                string returnValue = string.Empty;
                // Same OK check and retry as DeleteTask, for ERASETASK with no parameter.
                if (AnalyseResult(out returnValue, out ic, result, cmd, 4, 3))
                {
                    if (returnValue.Contains("OK")) return new iResponse(iRList);
                    ic = iErrorCode.Fault3002;
                }
                tryCount++;
                if (tryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(iRList, ic);
        }

        /// <summary>
        /// 发送任务
        /// </summary>
        /// <param name="taskInfo"></param>
        /// <returns></returns>
        public iResponse SendCPPITaskInfo(Data.DPC.TaskCPPICalInfoStruct taskInfo)
        {
            List<iResult> iRList = new List<iResult>();

            iErrorCode ic = new iErrorCode();
            int iSize;
            unsafe
            {
                iSize = sizeof(Data.DPC.TaskCPPICalInfoStruct);
            }
            byte[] byteValue = new byte[iSize];
            // The struct is marshalled to bytes through a temporary unmanaged buffer sized by
            // sizeof, and the buffer is freed right after the copy.
            IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(iSize);
            System.Runtime.InteropServices.Marshal.StructureToPtr(taskInfo, ptr, false);
            System.Runtime.InteropServices.Marshal.Copy(ptr, byteValue, 0, iSize);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
            // cid is the err code, function code is to identify the operator
            iCPPICommand c = new iCPPICommand(0xff, (ushort)CPPICmdCodes.DPC_SETTASK, byteValue);
            int tryCount = 0;
            while (true)
            {
                iResult cR = Execute(c, new iPolicy(this.Policy.RequestTimeOut, this.Policy.ReceiveIdleTimeOut, this.Policy.TryCount));
                iRList.Add(cR);
                CDatagram a = new CDatagram(cR.Data);
                // Retries until the reply datagram's Response is CResponse.Success, resending the
                // same command bytes each time.
                if (a.Response == CResponse.Success) return new iResponse(iRList);
                ic = iErrorCode.Fault3002;
                tryCount++;
                if (tryCount > RetryCount)
                    break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(iRList, ic);
        }

        /// <summary>
        /// 任务开关设置
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetTaskState(TaskState state)
        {
            // The enum name is sent as text, so TaskState.TRUE goes out as "TRUE".
            return InnerSetParams("TASKENABLED", state.ToString());
        }

        /// <summary>
        /// 设置关闭任务
        /// </summary>
        /// <returns></returns>
        public iResponse SetCloseTask()
        {
            return SetTaskState(TaskState.FALSE);
        }

        /// <summary>
        /// 设置开启任务
        /// </summary>
        /// <returns></returns>
        public iResponse SetOpenTask()
        {
            return SetTaskState(TaskState.TRUE);
        }

        #endregion 扩展功能

        #region override function
        protected override iErrorCode GetDeviceErrorCode(string code)
        {
            // Known device fault codes get the dictionary's description; unknown codes keep the
            // code with an empty description.
            if (FaultIDConverter.FaultDictionary.ContainsKey(code))
                return new iErrorCode(code, FaultIDConverter.FaultDictionary[code]);
            return new iErrorCode(code, string.Empty);
        }

        /// <summary>
        /// 是否是DPC设备，只需要是DPC设备且不是DPC-EX设备即可
        /// </summary>
        /// <returns></returns>
        public override bool IsExist()
        {
            // The device counts as present when a version reply (VERSION or OVER) passes isDPC.
            iResponse<string> iR = GetVersion();
            if (iR.IsCorrect)
                if (isDPC(iR.Result)) return true;
            return false;
        }

        public override bool Test()
        {
            // Returns true with no exchange.
            return true;
        }

        /// <summary>
        /// Query device machine type，if success update info Name
        /// </summary>
        /// <returns>string.Empty is failed</returns>
        public override string GetName()
        {
            // On success the reported type replaces Name, overwriting the "DPC" default; on
            // failure Name is left unchanged.
            iResponse<string> iR = GetDevType();
            if (iR.IsCorrect)
            {
                this.Name = iR.Result;
                return iR.Result;
            }
            return string.Empty;
        }

        /// <summary>
        /// Query device series number，if success update SN
        /// </summary>
        /// <returns>string.Empty is failed</returns>
        public override string GetSN()
        {
            // SN is refreshed the same way from the serial number.
            iResponse<string> iR = GetCode();
            if (iR.IsCorrect)
            {
                this.SN = iR.Result;
                return iR.Result;
            }
            return string.Empty;
        }
        #endregion

        /// <summary>
        /// 给DPC-EX重写该函数
        /// </summary>
        /// <returns></returns>
        public virtual bool isDPC(string versionPrefix)
        {
            // DPC or CONST31 is searched in the upper-cased text, while the DPC-EX exclusion is
            // searched in the original text: "DPC 5.10" passes and "DPC-EX 1.0" does not.
            if ((versionPrefix.ToUpper().Contains("DPC") || versionPrefix.ToUpper().Contains("CONST31")) && !versionPrefix.Contains("DPC-EX"))
                return true;
            return false;
        }

        /// <summary>
        /// 设置设备的参数
        /// </summary>
        /// <param name="cmd">命令</param>
        /// <param name="commandParams">参数</param>
        /// <returns></returns>
        protected iResponse InnerSetParams(string cmd, params string[] commandParams)
        {
            // Default mark is SetNoReturn; every setter here that passes no mark comes through
            // this overload.
            return InnerSetParams(RWMark.SetNoReturn, cmd, commandParams);
        }

        /// <summary>
        /// 设置设备的参数
        /// </summary>
        /// <param name="mark">读写标识</param>
        /// <param name="cmd">命令</param>
        /// <param name="commandParams">参数</param>
        /// <returns></returns>
        protected iResponse InnerSetParams(RWMark mark, string cmd, params string[] commandParams)
        {
            AnalyseReturnValueHandler function = delegate (string[] returnValue)
            {
                // Success is any first value containing OK, read with the same (4, 3) arguments
                // the single-value getters use.
                if (returnValue[0].Contains("OK")) return true;
                return false;
            };
            return OnExecute(function, mark, cmd, 4, 3, commandParams);
        }

        private bool ParseVersion(string[] returnValue, out iVersion result)
        {
            // result always holds the parsed version, but false is returned when isDPC rejects its
            // prefix, so the read fails for other device families.
            iVersion version_t = iAnalyzer.SELVENOVersionToiVersion(returnValue[0]);

            if (isDPC(version_t.Prefix))
            {
                result = version_t;
                return true;
            }
            else
            {
                result = version_t;
                return false;
            }
        }
    }
}
