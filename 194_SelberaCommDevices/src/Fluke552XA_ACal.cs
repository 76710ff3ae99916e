/*
 * Drives a programmable electrical and temperature source through text commands. Each public
 * getter or setter builds a command string and hands it, with a parsing delegate, to
 * base.OnExecute, which returns an iResponse. Setters chain the setting with *CLS, OPER and a
 * query, so their Analyze* delegate can compare the queried reply with the requested value and
 * report a mismatch as Fault3002. Every parser first treats a reply starting with "Fault" as a
 * device error split by GetDeviceErrorCode, and rejects replies with too few comma-separated
 * fields as Fault2001. IsExist, GetName and GetSN all rest on the *IDN? reply, and GetName and
 * GetSN also store what they read in Name and SN.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.Fluke5500;
using CJCType = Selbera.Comm.Devices.Fluke5500.CJCType;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;
using System.IO.Ports;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// 福禄克5520
    /// </summary>
    [Serializable]
    public class Fluke552XA_ACal : FlukeBaseDevice
    {
        #region 构造函数
        /// <summary>
        /// Initializes a new instance of the <see cref="Fluke552XA_ACal"/> class.
        /// </summary>
        /// <param name="ipAddress">The ip address.</param>
        /// <param name="port">The port.</param>
        /// <param name="isConnectionOriented">if set to <c>true</c> [is connection oriented].</param>
        public Fluke552XA_ACal(IPAddress ipAddress, Int32 port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Every constructor ends with ConstructDefaultInfo after the base constructor has run.
            // The name, policy, newline command terminator, retry count, retry interval and
            // default comm settings it assigns are therefore the values the instance starts with,
            // whichever base overload was used.
            this.ConstructDefaultInfo();
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Fluke552XA_ACal"/> class.
        /// </summary>
        /// <param name="ipAddress">The ip address.</param>
        /// <param name="port">The port.</param>
        public Fluke552XA_ACal(IPAddress ipAddress, Int32 port)
            : base(ipAddress, port)
        {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Fluke552XA_ACal"/> class.
        /// </summary>
        /// <param name="serialPortName">Name of the serial port.</param>
        /// <param name="baudrate">The baudrate.</param>
        /// <param name="databits">The databits.</param>
        /// <param name="stopBits">The stop bits.</param>
        /// <param name="parity">The parity.</param>
        public Fluke552XA_ACal(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            this.ConstructDefaultInfo();
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Fluke552XA_ACal"/> class.
        /// </summary>
        /// <param name="serialPortName">Name of the serial port.</param>
        public Fluke552XA_ACal(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            // Unlike the other overloads, this one also passes the base constructor a
            // DefaultDeviceCommSettings built from the same arguments that ConstructDefaultInfo
            // sets again right after.
            this.ConstructDefaultInfo();
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Fluke552XA_ACal"/> class.
        /// </summary>
        /// <param name="settings">The settings.</param>
        public Fluke552XA_ACal(CommSettings settings)
            : base(settings)
        {
            this.ConstructDefaultInfo();
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Fluke552XA_ACal"/> class.
        /// </summary>
        /// <param name="commInstance">The comm instance.</param>
        public Fluke552XA_ACal(ICommClient commInstance)
            : base(commInstance)
        {
            this.ConstructDefaultInfo();
        }
        /// <summary>
        /// 构造默认通讯设置
        /// </summary>
        private void ConstructDefaultInfo()
        {
            //默认通讯设置（以太网、TCP、连接）或（串口通讯）
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));
            //名称
            this.Name = "Fluke552XA";
            //序列号
            this.SN = string.Empty;
            //标记
            this.Tag = new object();
            //策略
            this.Policy = new iPolicy(3000, 100, 1);
            //指令以换行符结束
            this.CmdPostfixs = new char[] { '\n' };
            //重试次数
            this.RetryCount = 3;
            //重试时间间隔
            this.RetryTimeSpan = 300;
        }
        #endregion

        #region 方法
        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {

        }
        #region GetMethod
        /// <summary>
        /// 获取设备类型
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetDevType()
        {
            // GetDevType and GetSerialNumber send the same *IDN? query and differ only in the
            // delegate that picks fields from the reply, so reading both costs two round trips.
            AnalyseReturnValueHandler_Fluke<string> handler = this.AnalyzeDevType;
            return base.OnExecute<string>(handler, "*IDN?");
        }
        /// <summary>
        /// 获取序列号
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetSerialNumber()
        {
            AnalyseReturnValueHandler_Fluke<string> handler = this.AnalyzeSerialNumber;
            return base.OnExecute<string>(handler, "*IDN?");
        }
        /// <summary>
        /// 获取操作状态
        /// </summary>
        /// <returns></returns>
        public iResponse<OperateStandbyState> GetOperationState()
        {
            AnalyseReturnValueHandler_Fluke<OperateStandbyState> handler = this.AnalyzeOperationState;
            // OPER? is read by AnalyzeOperationState, which accepts only the exact replies "0"
            // (Standby) and "1" (Operate).
            return base.OnExecute<OperateStandbyState>(handler, "OPER?");
        }
        /// <summary>
        /// 设置操作状态
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetOperationState(OperateStandbyState state)
        {
            // Any state other than Operate, including an undefined enum value, is routed to
            // Standby.
            if (state == OperateStandbyState.Operate)
                return this.Operate();
            else
                return this.Standby();
        }
        /// <summary>
        /// 启用操作状态
        /// </summary>
        /// <returns></returns>
        public iResponse Operate()
        {
            AnalyseReturnValueHandler_Fluke_Check<OperateStandbyState> handler = this.AnalyzeOperate;
            // The switch and the query go in one command string, so the reply checked by
            // AnalyzeOperate is the state right after OPER. The expected state travels as the
            // delegate's parameter.
            return base.OnExecute<OperateStandbyState>(handler, "OPER;OPER?", OperateStandbyState.Operate);
        }
        /// <summary>
        /// 启用待机状态
        /// </summary>
        /// <returns></returns>
        public iResponse Standby()
        {
            AnalyseReturnValueHandler_Fluke_Check<OperateStandbyState> handler = this.AnalyzeStandby;
            // STBY is followed by *RST, the IEEE 488.2 reset command, before OPER? is read. Every
            // standby call therefore also resets instrument settings, and the state checked is the
            // one left after the reset.
            return base.OnExecute<OperateStandbyState>(handler, "STBY;*RST;OPER?", OperateStandbyState.Standby);

        }
        /// <summary>
        /// 设置电流
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public iResponse SetSourceValue_A(Current value)
        {
            // A plain current is sent as an AC current at 0 Hz. The command therefore ends in
            // "0Hz", and AnalyzeSourceValue_AC_Cur succeeds only if the frequency field read back
            // is within 1e-10 of 0.
            return this.SetSourceValue_AC_Current(value,new Frequency(0,FrequencyUnit.Hz));
        }
        /// <summary>
        /// 设置电压
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public iResponse SetSourceValue_V(Voltage value)
        {
            // A plain voltage goes through the AC path at 0 Hz. For example, 1.5 V becomes "OUT
            // 1.5V,0Hz;*CLS;OPER;OUT?", and the read-back frequency field must parse as 0.
            return this.SetSourceValue_AC_Voltage(value, new Frequency(0, FrequencyUnit.Hz));
        }
        /// <summary>
        /// 设置电阻
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public iResponse SetSourceValue_OHM(Resistance value)
        {
            AnalyseReturnValueHandler_Fluke_Check<Resistance> handler = this.AnalyzeSourceValue_OHM;
            List<iResult> lstResult = new List<iResult>();
            // Order matters: set the output, clear status with *CLS, switch to operate, then read
            // back with OUT?, so the checked reply reflects the value just sent. The value goes
            // out in ohms through the invariant number format, e.g. 100 Ω gives "OUT
            // 100OHM,0HZ;*CLS;OPER;OUT?".
            var iresponse = base.OnExecute<Resistance>(handler, string.Format(CultureInfo.InvariantCulture, "OUT {0}OHM,0HZ;*CLS;OPER;OUT?", value.ToUnit(ResistanceUnit.Ohm).Value), value);
            lstResult.AddRange(iresponse.Content);
            // The reply's results are kept in both branches. Only a failed check also carries the
            // error code chosen by the parser or by OnExecute.
            if (!iresponse.IsCorrect)
                return new iResponse(lstResult, iresponse.ErrorCode);
            return new iResponse(lstResult);
        }
        /// <summary>
        /// 设置欧姆线制
        /// </summary>
        /// <param name="wires"></param>
        /// <returns></returns>
        public iResponse SetOHMWires(WiresType wires)
        {
            // The command text is the enum member name, e.g. "ZCOMP WIRE2". Unlike the other
            // setters, no query follows and no delegate checks the reply, so the returned response
            // holds only the single iResult of ExetuteNonQuery.
            string cmd = string.Format("ZCOMP {0}",wires);
            List<iResult> lstResult = new List<iResult>();
            var iresult = this.ExetuteNonQuery(cmd);
            lstResult.Add(iresult);
            return new iResponse(lstResult);
        }

        /// <summary>
        /// 设置交流电压
        /// </summary>
        /// <param name="voltage"></param>
        /// <param name="frequency"></param>
        /// <returns></returns>
        public iResponse SetSourceValue_AC_Voltage(Voltage voltage, Frequency frequency)
        {
            AnalyseReturnValueHandler_Fluke_Check<Tuple<Voltage, Frequency>> handler = this.AnalyzeSourceValue_AC_Vol;
            List<iResult> lstResult = new List<iResult>();
            iErrorCode iecode = iErrorCode.Empty;
            // Both values are converted to V and Hz and written with the invariant culture, so
            // decimals always use a dot. For example, 2 V at 50 Hz gives "OUT
            // 2V,50Hz;*CLS;OPER;OUT?". The voltage and frequency travel together as a Tuple, so
            // the parser can check both fields of the OUT? reply.
            var iresponse = base.OnExecute<Tuple<Voltage, Frequency>>(handler, string.Format(CultureInfo.InvariantCulture, "OUT {0}V,{1}Hz;*CLS;OPER;OUT?", voltage.ToUnit(VoltageUnit.V).Value, frequency.ToUnit(FrequencyUnit.Hz).Value), new Tuple<Voltage, Frequency>(voltage, frequency));
            lstResult.AddRange(iresponse.Content);
            if (!iresponse.IsCorrect)
                return new iResponse(lstResult, iresponse.ErrorCode);
            return new iResponse(lstResult);
        }
        /// <summary>
        /// 设置交流电流
        /// </summary>
        /// <param name="current"></param>
        /// <param name="frequency"></param>
        /// <returns></returns>
        public iResponse SetSourceValue_AC_Current(Current current, Frequency frequency)
        {
            AnalyseReturnValueHandler_Fluke_Check<Tuple<Current, Frequency>> handler = this.AnalyzeSourceValue_AC_Cur;
            List<iResult> lstResult = new List<iResult>();
            iErrorCode iecode = iErrorCode.Empty;
            // Mirrors the voltage setter with amps. For example, 0.01 A at 60 Hz gives "OUT
            // 0.01A,60Hz;*CLS;OPER;OUT?", and AnalyzeSourceValue_AC_Cur compares fields 0 and 4
            // with these values.
            var iresponse = base.OnExecute<Tuple<Current, Frequency>>(handler, string.Format(CultureInfo.InvariantCulture, "OUT {0}A,{1}Hz;*CLS;OPER;OUT?", current.ToUnit(CurrentUnit.A).Value, frequency.ToUnit(FrequencyUnit.Hz).Value), new Tuple<Current, Frequency>(current,frequency));
            lstResult.AddRange(iresponse.Content);
            if (!iresponse.IsCorrect)
                return new iResponse(lstResult, iresponse.ErrorCode);
            return new iResponse(lstResult);
        }
        /// <summary>
        /// 获取当前设置值
        /// The return is in form of nr2, nr2, nrd, nrf, nr2
        ///returns <NR2>,<CHARACTER RESPONSE DATA> if source function and output are on and not in self-test; for example, 1.23000E-2,amps. If the output is off, the output value shown is zero.
        ///If there is a fault condition, a <NRd> value and fault string is returned; the first
        ///value of 0,1002,2000,2001,2002,2003,3001,3002, or 4002 assuming the fault(s) is
        ///one of those listed in the table under *STB?. Some examples are shown below.
        ///
        ///•    Fault at factory cal point 
        ///             “1002: Factory calibration error - call service”
        ///•    During Self-Test
        ///             “2001: Self Test - Running”
        ///•    During instrument calibration with no faults   
        ///             “3002: Operate - Calibration”
        ///•    During instrument calibration when there is a DC lock error
        ///             “3002:  Operate – Calibration: 2-Wolt Dc Reference Error”
        ///•    In one of the Retray modes.
        ///             “3002: Operate - Measuring [100 Hz fixed]”
        ///     (this assumes the frequency has been set to 100 Hz))
        ///•    In Retray speed with DC voltage out (OUT 10 V,0)
        ///             “4002: Operate - Retray [1172.0 Hz fixed]”
        /// </summary>
        /// <returns></returns>
        public iResponse<ValueAndUnit> GetSourceValue()
        {
            AnalyseReturnValueHandler_Fluke<ValueAndUnit> handler = this.AnalyzeSourceValue;
            // AnalyzeSourceValue returns only the first value with its unit text. A fault reply
            // described above starts with "Fault" only if the device sends it that way; otherwise
            // it fails on field count or number parsing.
            return base.OnExecute<ValueAndUnit >(handler, "OUT?");
        }
        /// <summary>
        /// 获取当前设置值
        /// </summary>
        /// <returns></returns>
        public iResponse<List<ValueAndUnit>> GetSourceValues()
        {
            AnalyseReturnValueHandler_Fluke<List<ValueAndUnit>> handler = this.AnalyzeSourceValues;
            // Same OUT? query as GetSourceValue, but the parser also returns the frequency field
            // as a second entry.
            return base.OnExecute<List<ValueAndUnit>>(handler, "OUT?");
        }
        /// <summary>
        /// 设置参考点
        /// </summary>
        /// <param name="temperature"></param>
        /// <returns></returns>
        public iResponse SetCJCType_TC(CJCType cjc, Temperature temperature)
        {
            AnalyseReturnValueHandler_Fluke_Check<CJCType> handler = this.AnalyzeSetCJCType;
            List<iResult> lstResult = new List<iResult>();
            iErrorCode iecode = iErrorCode.Empty;
            //发送cmd 1
            string cmd = string.Format("TC_REF INT;*CLS;OPER;TC_REF?");
            // FIX and UNCOMP share EXT's value, so they also take this branch. The temperature is
            // sent in °C with the CEL unit name. For example, 23.5 °C gives "TC_REF EXT, 23.5
            // CEL;*CLS;OPER;TC_REF?".
            if (cjc == CJCType.EXT)
                cmd = string.Format(CultureInfo.InvariantCulture, "TC_REF EXT, {0} {1};*CLS;OPER;TC_REF?", temperature.ToUnit(TemperatureUnit.C).Value, Unit.CEL.ToString());
            var iresponse = base.OnExecute<CJCType>(handler, cmd, cjc);
            lstResult.AddRange(iresponse.Content);
            if (!iresponse.IsCorrect)
                return new iResponse(lstResult, iresponse.ErrorCode);
            return new iResponse(lstResult);
        }
        /// <summary>
        /// 设置传感器类型
        /// </summary>
        /// <param name="sensorType"></param>
        /// <returns></returns>
        public iResponse SetSensorType(SensorType sensorType)
        {
            AnalyseReturnValueHandler_Fluke_Check<SensorType> handler = this.AnalyzeSetSensorType;
            List<iResult> lstResult = new List<iResult>();
            iErrorCode iecode = iErrorCode.Empty;
            //发送cmd 1
            string cmd = "TSENS_TYPE TC;TC_TYPE " + sensorType.ToString()+";*CLS;OPER;TC_TYPE?";
            // The split rests on the enum's numbers. Every thermocouple member is below PT385
            // (20020000), and every RTD member is at or above it. For example, K (20010001) sends
            // "TSENS_TYPE TC;TC_TYPE K;*CLS;OPER;TC_TYPE?", while PT385_200 (20021030) takes the
            // RTD_TYPE command. Unknown (0) falls on the thermocouple side.
            if ((int)sensorType >=(int)SensorType.PT385)
                cmd = "TSENS_TYPE RTD;RTD_TYPE " + sensorType.ToString() + ";*CLS;OPER;RTD_TYPE?";
            var iresponse = base.OnExecute<SensorType>(handler, cmd, sensorType);
            lstResult.AddRange(iresponse.Content);
            if (!iresponse.IsCorrect)
                return new iResponse(lstResult, iresponse.ErrorCode);
            return new iResponse(lstResult);
        }
        /// <summary>
        /// 设置测温源温度
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public iResponse SetSourceValue_T( Temperature value)
        {
            AnalyseReturnValueHandler_Fluke_Check<Temperature> handler = this.AnalyzeSourceValue_T;
            List<iResult> lstResult = new List<iResult>();
            // The temperature is always sent in °C with the CEL suffix. For example, 100 °C gives
            // "OUT 100CEL;*CLS;OPER;OUT?", and AnalyzeSourceValue_T expects the unit field to read
            // exactly "CEL".
            iErrorCode iecode = iErrorCode.Empty;
            //发送cmd 1
            var iresponse = base.OnExecute<Temperature>(handler, string.Format(CultureInfo.InvariantCulture, "OUT {0}CEL;*CLS;OPER;OUT?", value.ToUnit(TemperatureUnit.C).Value), value);
            lstResult.AddRange(iresponse.Content);
            if (!iresponse.IsCorrect)
                return new iResponse(lstResult, iresponse.ErrorCode);
            return new iResponse(lstResult);
        }
        #endregion

        #region 其他方法
        /// <summary>
        /// 判定设备是否存在
        /// </summary>
        public override bool IsExist()
        {
            //1.读取校验位
            var iresponse = this.GetDevType();
            // A failed *IDN? query and a reply from a model that isFluke552X rejects both count as
            // not present.
            if (iresponse.IsCorrect)
            {
                if (this.isFluke552X(iresponse.Result))
                    return true;
                else
                    return false;
            }
            else
                return false;
        }
        /// <summary>
        /// 获取名称
        /// </summary>
        /// <returns></returns>
        public override string GetName()
        {
            var iresponse = this.GetDevType();
            if (iresponse.IsCorrect)
            {
                // Name is overwritten only on success; on failure the earlier Name is kept and an
                // empty string is returned.
                this.Name =  iresponse.Result ;
                return iresponse.Result;
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// 获取序列号
        /// </summary>
        /// <returns></returns>
        public override string GetSN()
        {
            var iresponse = this.GetSerialNumber();
            if (iresponse.IsCorrect)
            {
                // As with GetName, SN changes only when the *IDN? reply parses, and an empty
                // string signals failure.
                this.SN = iresponse.Result;
                return iresponse.Result;
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// 解析返回的错误信息
        /// </summary>
        /// <param name="errMsg"></param>
        protected iErrorCode GetDeviceErrorCode(string errMsg)
        {
            // The text before the first colon becomes the code and the text between the first and
            // second colon becomes the message. For example, "A:B:C" yields ("A", "B"), dropping
            // "C". A reply with no colon gives the whole text as the code with an empty message.
            string[] vMess = errMsg.Split(':');
            if (vMess.Length >1)
                return new iErrorCode(vMess[0], vMess[1]);
            else if (vMess.Length == 1)
                return new iErrorCode(vMess[0],"");
            else
                return iErrorCode.Fault2005;
        }
        /// <summary>
        /// 判定品牌 
        /// 用于创建实例，初始化
        /// </summary>
        /// <returns></returns>
        public virtual bool isFluke552X(string versionPrefix)
        {
            //返回型如FLUKE5522A 0.0.0等信息
            if (versionPrefix.ToUpper().Contains("FLUKE5522A") || versionPrefix.ToUpper().Contains("FLUKE5520A"))
                return true;
            // Reached when neither model string appears. The test is case-insensitive through
            // ToUpper and matches anywhere in the text. This lines up with AnalyzeDevType, which
            // joins the first two *IDN? fields with no separator.
            return false;
        }

        #endregion

        #region 内置解析逻辑
        /// <summary>
        /// Parses an *IDN? reply; fewer than four comma-separated fields is reported as Fault2001.
        /// </summary>
        private bool AnalyzeDevType(string returnValue, out string result, out iErrorCode errorCode)
        {
            result = string.Empty;
            errorCode = iErrorCode.Empty;
            //以Fault开始表示有错误发生
            if (returnValue.StartsWith("Fault"))
            {
                errorCode = this.GetDeviceErrorCode(returnValue);
                return false;
            }
            //解析出设备类型
            string[] vMess = returnValue.Split(',');
            //检查返回值格式是否正确
            if (vMess.Length < 4)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }
            // The first two fields are joined as-is. For example, "FLUKE,5522A,abc,1.0" yields
            // "FLUKE5522A", which is the form isFluke552X looks for.
            result = vMess[0] + vMess[1];
            return true;
        }
        private bool AnalyzeSerialNumber(string returnValue, out string result, out iErrorCode errorCode)
        {
            result = string.Empty;
            errorCode = iErrorCode.Empty;
            //以Fault开始表示有错误发生
            if (returnValue.StartsWith("Fault"))
            {
                errorCode = this.GetDeviceErrorCode(returnValue);
                return false;
            }
            //解析出序列号
            string[] vMess = returnValue.Split(',');
            //检查返回值格式是否正确
            if (vMess.Length < 4)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }
            // The serial number is the third field. In the example reply above it would be "abc".
            result = vMess[2];
            return true;
        }
        private bool AnalyzeOperationState(string returnValue, out OperateStandbyState result, out iErrorCode errorCode)
        {
            // Starts from a value cast from -1, which the 0/1 mapping below never produces, so a
            // failed parse does not hand back Standby or Operate.
            result = (OperateStandbyState)(-1);
            errorCode = iErrorCode.Empty;
            //以Fault开始表示有错误发生
            if (returnValue.StartsWith("Fault"))
            {
                errorCode = this.GetDeviceErrorCode(returnValue);
                return false;
            }
            // Matching is exact: a reply with spaces or a different form such as "+1" falls to
            // Fault3001.
            if (returnValue == "0")
            {
                result = OperateStandbyState.Standby;
            }
            else if (returnValue == "1")
            {
                result = OperateStandbyState.Operate;
            }
            else
            {
                errorCode = iErrorCode.Fault3001;
                return false;
            }
            return true;
        }
        /// <summary>
        /// The reply must equal the expected state's integer value written as text. It passes only
        /// when that value matches the "0"/"1" form read by AnalyzeOperationState; any other reply
        /// is Fault3001.
        /// </summary>
        private bool AnalyzeOperate(string returnValue,OperateStandbyState parameter, out iErrorCode errorCode)
        {
            errorCode = iErrorCode.Empty;
            //以Fault开始表示有错误发生
            if (returnValue.StartsWith("Fault"))
            {
                errorCode = this.GetDeviceErrorCode(returnValue);
                return false;
            }
            //检查返回值
            if (returnValue != ((int)parameter).ToString())
            {
                errorCode = iErrorCode.Fault3001;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Same check as AnalyzeOperate, kept as a separate delegate for the standby command.
        /// </summary>
        private bool AnalyzeStandby(string returnValue, OperateStandbyState parameter, out iErrorCode errorCode)
        {
            errorCode = iErrorCode.Empty;
            //以Fault开始表示有错误发生
            if (returnValue.StartsWith("Fault"))
            {
                errorCode = this.GetDeviceErrorCode(returnValue);
                return false;
            }
            //检查返回值
            if (returnValue != ((int)parameter).ToString())
            {
                errorCode = iErrorCode.Fault3001;
                return false;
            }
            return true;
        }
        private bool AnalyzeSourceValue_OHM(string returnValue, Resistance parameter, out iErrorCode errorCode)
        {
            errorCode = iErrorCode.Empty;
            //以Fault开始表示有错误发生
            if (returnValue.StartsWith("Fault"))
            {
                errorCode = this.GetDeviceErrorCode(returnValue);
                return false;
            }
            //解析输出设置
            string[] vMess = returnValue.Split(',');
            // The OUT? reply is expected to carry at least five comma-separated fields; the value
            // is field 0 and the unit is field 1.
            if (vMess.Length < 5)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }
            double dblRet = double.NaN;
            // The unit test ignores case here. The number is parsed by iAnalyzer.ICStringToDouble,
            // and a parse failure also ends in Fault3002.
            if (vMess[1].ToUpper() == "OHM" && iAnalyzer.ICStringToDouble(vMess[0], out dblRet))
            {
                // The match uses an absolute tolerance of 1e-10 Ω, so the device must echo the
                // value almost exactly. For example, sending 100 Ω and reading back 100.0001
                // fails.
                if (Math.Abs(dblRet - parameter.ToUnit(ResistanceUnit.Ohm).Value) < Math.Pow(10, -10))
                    return true;
            }
            errorCode = iErrorCode.Fault3002;
            return false;
        }
        private bool AnalyzeSourceValue_AC_Vol(string returnValue, Tuple<Voltage, Frequency> parameter, out iErrorCode errorCode)
        {
            errorCode = iErrorCode.Empty;
            //以Fault开始表示有错误发生
            if (returnValue.StartsWith("Fault"))
            {
                errorCode = this.GetDeviceErrorCode(returnValue);
                return false;
            }
            string[] vMess = returnValue.Split(',');
            if (vMess.Length < 5)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }
            double retVol = double.NaN;
            double retFre = double.NaN;
            // The unit must be exactly "V" (case-sensitive, unlike the resistance check). Field 4
            // is taken as the frequency. Voltage and frequency must each be within 1e-10 of the
            // requested values in V and Hz for the set to count as confirmed.
            if (vMess[1] == "V" && iAnalyzer.ICStringToDouble(vMess[0], out retVol) && iAnalyzer.ICStringToDouble(vMess[4], out retFre) &&
                Math.Abs(retVol - parameter.Item1.ToUnit(VoltageUnit.V).Value) < Math.Pow(10, -10) &&
                Math.Abs(retFre - parameter.Item2.ToUnit(FrequencyUnit.Hz).Value) < Math.Pow(10, -10))
                return true;
            errorCode = iErrorCode.Fault3002;
            return false;
        }
        private bool AnalyzeSourceValue_AC_Cur(string returnValue, Tuple<Current, Frequency> parameter, out iErrorCode errorCode)
        {
            errorCode = iErrorCode.Empty;
            //以Fault开始表示有错误发生
            if (returnValue.StartsWith("Fault"))
            {
                errorCode = this.GetDeviceErrorCode(returnValue);
                return false;
            }
            string[] vMess = returnValue.Split(',');
            if (vMess.Length < 5)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }
            double retVol = double.NaN;
            double retFre = double.NaN;
            // retVol holds the current here. The unit must be exactly "A", and field 4 must match
            // the requested frequency in Hz within 1e-10. A 0 Hz request from SetSourceValue_A
            // therefore needs a 0 frequency field.
            if (vMess[1] == "A" && iAnalyzer.ICStringToDouble(vMess[0], out retVol) && iAnalyzer.ICStringToDouble(vMess[4], out retFre) &&
                Math.Abs(retVol - parameter.Item1.ToUnit(CurrentUnit.A).Value) < Math.Pow(10, -10) &&
                Math.Abs(retFre - parameter.Item2.ToUnit(FrequencyUnit.Hz).Value) < Math.Pow(10, -10))
                return true;
            errorCode = iErrorCode.Fault3002;
            return false;
        }
        private bool AnalyzeSourceValue(string returnValue, out ValueAndUnit result, out iErrorCode errorCode)
        {
            result = ValueAndUnit.Empty;
            errorCode = iErrorCode.Empty;
            //以Fault开始表示有错误发生
            if (returnValue.StartsWith("Fault"))
            {
                errorCode = this.GetDeviceErrorCode(returnValue);
                return false;
            }
            string[] vMess = returnValue.Split(',');
            if (vMess.Length < 5)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }
            double retVol = double.NaN;
            double retFre = double.NaN;
            // The frequency field must parse even though only the value and unit text are
            // returned. A reply whose field 4 is not numeric fails with Fault3001.
            if (iAnalyzer.ICStringToDouble(vMess[0], out retVol) && iAnalyzer.ICStringToDouble(vMess[4], out retFre))
            {
                // The unit is kept as the raw text of field 1, for example "V", "A" or "CEL",
                // without mapping.
                result = new ValueAndUnit(retVol, vMess[1]);
                return true;
            }
            errorCode = iErrorCode.Fault3001;
            return false;
        }
        private bool AnalyzeSourceValues(string returnValue, out List<ValueAndUnit> results, out iErrorCode errorCode)
        {
            results = new List<ValueAndUnit>();
            errorCode = iErrorCode.Empty;
            //以Fault开始表示有错误发生
            if (returnValue.StartsWith("Fault"))
            {
                errorCode = this.GetDeviceErrorCode(returnValue);
                return false;
            }
            string[] vMess = returnValue.Split(',');
            if (vMess.Length < 5)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }
            double retVol = double.NaN;
            double retFre = double.NaN;
            // Both the value and the frequency fields must parse, or the whole reply is Fault3001
            // and the list stays empty.
            if (iAnalyzer.ICStringToDouble(vMess[0], out retVol) && iAnalyzer.ICStringToDouble(vMess[4], out retFre))
            {
                results.Add(new ValueAndUnit(retVol, vMess[1]));
                // On success the list always holds two entries. The second is the frequency in Hz
                // only when it exceeds 1e-6; otherwise it is ValueAndUnit.Empty. For example,
                // "1,V,...,...,0" gives [1 V, Empty].
                if (retFre > 0.000001)
                    results.Add(new ValueAndUnit(retFre, "Hz"));
                else
                    results.Add(ValueAndUnit.Empty);
                return true;
            }
            errorCode = iErrorCode.Fault3001;
            return false;
        }
        private bool AnalyzeSetCJCType(string returnValue, CJCType parameter, out iErrorCode errorCode)
        {
            errorCode = iErrorCode.Empty;
            //以Fault开始表示有错误发生
            if (returnValue.StartsWith("Fault"))
            {
                errorCode = this.GetDeviceErrorCode(returnValue);
                return false;
            }
            //解析输出设置
            string[] vMess = returnValue.Split(',');
            // A TC_REF? reply needs at least three comma-separated fields; only field 0, the
            // reference type name, is checked.
            if (vMess.Length < 3)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }
            CJCType retVal;
            // Parsing ignores case and goes through the enum names. Because FIX and UNCOMP equal
            // EXT, a reply of "EXT", "FIX" or "UNCOMP" all match a request of any of those three.
            if (Enum.TryParse<CJCType>(vMess[0], true, out retVal))
            {
                if (retVal == parameter)
                    return true;
            }
            errorCode = iErrorCode.Fault3002;
            return false;
        }
        private bool AnalyzeSetSensorType(string returnValue, SensorType parameter, out iErrorCode errorCode)
        {
            errorCode = iErrorCode.Empty;
            //以Fault开始表示有错误发生
            if (returnValue.StartsWith("Fault"))
            {
                errorCode = this.GetDeviceErrorCode(returnValue);
                return false;
            }
            //解析输出设置
            string[] vMess = returnValue.Split(',');
            // Split always returns at least one element, so any non-fault reply reaches the name
            // parse below.
            if (vMess.Length < 1)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }
            SensorType retVal;
            // The reply's first field must parse as a SensorType name or number and equal the
            // requested type. For example, a request for K passes on "K" or "k" and fails on any
            // other thermocouple letter.
            if (Enum.TryParse<SensorType>(vMess[0], true, out retVal))
            {
                if (retVal == parameter)
                    return true;
            }
            errorCode = iErrorCode.Fault3002;
            return false;
        }
        private bool AnalyzeSourceValue_T(string returnValue, Temperature parameter, out iErrorCode errorCode)
        {
            errorCode = iErrorCode.Empty;
            //以Fault开始表示有错误发生
            if (returnValue.StartsWith("Fault"))
            {
                errorCode = this.GetDeviceErrorCode(returnValue);
                return false;
            }
            //解析输出设置
            string[] vMess = returnValue.Split(',');
            if (vMess.Length < 5)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }
            double dblRet = double.NaN;
            // The unit must be exactly "CEL" and the value must be within 1e-10 °C of the
            // requested temperature. A reply in FAR, or an echoed value that differs slightly,
            // counts as Fault3002.
            if (vMess[1] == "CEL" && iAnalyzer.ICStringToDouble(vMess[0], out dblRet))
            {
                if (Math.Abs(dblRet - parameter.ToUnit(TemperatureUnit.C).Value) < Math.Pow(10, -10))
                    return true;
            }
            errorCode = iErrorCode.Fault3002;
            return false;
        }
        #endregion
        #endregion
    }
}
