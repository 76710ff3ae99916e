/*
 * Drives a calibrator over a serial or network link by sending text commands and checking the
 * replies. Each public query or setting builds a command string and hands it to OnExecute together
 * with a private parser. The AnalyseReturnValueHandler_Fluke parsers turn a reply into a typed
 * result, while the AnalyseReturnValueHandler_Fluke_Check parsers compare the read-back with the
 * requested value. Most source setters first read the present output with GetSourceValue and,
 * depending on its unit, enter standby (and reset and wait when it reports Hz) before sending the
 * new output. Replies beginning with "Fault" become error codes through GetDeviceErrorCode, and
 * each setter gathers the results of all its steps into one response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Selbera.Comm.Data.Common;
using System.IO.Ports;
using Selbera.Domain.Thermology;
using Selbera.Domain.Electricity;
using System.Windows.Forms;
using System.Net;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices.Interface;
using Selbera.Comm.Devices.Fluke5500;
using CJCType = Selbera.Comm.Devices.Fluke5500.CJCType;
using System.Threading;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Fluke5500校准器
    /// </summary>
    [Serializable]
    public class Fluke5500Base : FlukeBaseDevice,
        IDevTypeModifiable,
        ISerialNumberModifiable,
        IOperationStateModifiable,
        ISourceItemChangable_mA,
        ISourceItemChangable_mV,
        ISourceItemChangable_V,
        ISourceItemChangable_Hz,
        ISourceItemChangable_OHM,
        ISourceValueModifiable_mA ,
        ISourceValueModifiable_mV,
        ISourceValueModifiable_V,
        ISourceValueModifiable_Hz,
        ISourceValueModifiable,
        ISourceValueModifiable_OHM
    {
        #region construct

        /// <summary>
        /// Each constructor passes its transport arguments to the base class and then calls
        /// ConstructDefaultInfo, so every instance gets the same name, line terminator, retry and
        /// policy settings however the link was described.
        /// </summary>
        public Fluke5500Base(IPAddress ipAddress,int port,bool isConnectionOriented)
            : base(ipAddress,port,isConnectionOriented)
        {
            this.ConstructDefaultInfo();
        }
        public Fluke5500Base(IPAddress ipAddress,int port)
            : base(ipAddress,port)
        {
            this.ConstructDefaultInfo();
        }
        public Fluke5500Base(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            this.ConstructDefaultInfo();
        }
        /// <summary>
        /// Only the port name is given here, so the base receives 9600 baud, 8 data bits, one stop
        /// bit and no parity, the same serial defaults ConstructDefaultInfo registers afterwards.
        /// </summary>
        public Fluke5500Base(string serialPortName)
            : base(serialPortName,new DefaultDeviceCommSettings(false,false,true,9600,8,StopBits.One,Parity.None))
        {
            this.ConstructDefaultInfo();
        }
        public Fluke5500Base(CommSettings settings)
            : base(settings)
        {
            this.ConstructDefaultInfo();
        }
        public Fluke5500Base(ICommClient commInstance)
            : base(commInstance)
        {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// 初始化设备信息
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Registers the default link settings and identity fields. SN starts empty and is
            // filled only when GetSN succeeds. Name starts as a fixed text and is replaced by
            // GetName with the joined identity fields.
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));
            this.Name = "Fluke5500";
            this.SN = string.Empty;
            this.Tag = new object();
            this.Policy = new iPolicy(1000, 1000, 1);
            // Commands and replies are delimited by a single newline character.
            this.CmdPostfixs = new char[] { '\n' };
            // The retry count and spacing are only stored here; the base class applies them.
            this.RetryCount = 3;
            this.RetryTimeSpan = 300;
        }
        #endregion

        #region 命令和返回值解析
        /// <summary>
        /// 获取设备型号
        /// </summary>
        /// <returns>设备型号</returns>
        public iResponse<string> GetDevType()
        {
            // The *IDN? reply is a comma-separated list, and the private GetDevType overload joins
            // its first two fields into the model text.
            AnalyseReturnValueHandler_Fluke<string> analyser = new AnalyseReturnValueHandler_Fluke<string>(this.GetDevType);
            return this.OnExecute(analyser, "*IDN?");
        }
        /// <summary>
        /// 设置设备型号
        /// </summary>
        /// <param name="type">设备型号</param>
        /// <returns>操作状态以及错误信息</returns>
        [Obsolete("Fluke设备不允许写入设备类型，保留该方法仅为了实现接口功能", true)]
        public iResponse SetDevType(string type)
        {
            // The error-level Obsolete attribute rejects any compiled call. The method sends
            // nothing to the device and exists only to satisfy the interface.
            return new iResponse();
        }
        /// <summary>
        /// 获取设备SN号
        /// </summary>
        /// <returns>SN号</returns>
        public iResponse<string> GetSerialNumber()
        {
            // Uses the same *IDN? reply as GetDevType, but the parser keeps the third field, so
            // reading both values takes two round trips.
            AnalyseReturnValueHandler_Fluke<string> analyser = new AnalyseReturnValueHandler_Fluke<string>(this.GetSerialNumber);
            return this.OnExecute(analyser, "*IDN?");
        }
        /// <summary>
        /// 设置设备SN
        /// </summary>
        /// <param name="code">设备SN</param>
        /// <returns>操作状态以及错误信息</returns>
        [Obsolete("Fluke设备不允许写入SN号，保留该方法仅为了实现接口功能", true)]
        public iResponse SetSerialNumber(string code)
        {
            // Like SetDevType, this does no I/O and returns an empty response.
            return new iResponse();
        }

        /// <summary>
        /// 获取设备当前工作状态
        /// </summary>
        /// <returns></returns>
        public iResponse<OperateStandbyState> GetOperationState()
        {
            AnalyseReturnValueHandler_Fluke<OperateStandbyState> analyser = new AnalyseReturnValueHandler_Fluke<OperateStandbyState>(this.GetOperationState);
            // OPER? answers with a single digit, which the parser maps to Standby or Operate;
            // anything else is Fault3001.
            return this.OnExecute(analyser, "OPER?");

        }
        /// <summary>
        /// 设置设备工作状态
        /// </summary>
        /// <param name="state">0:Standby;1:Operate</param>
        /// <returns></returns>
        public iResponse SetOperationState(OperateStandbyState state)
        {
            // Any value other than Operate, including an undefined cast, goes to Standby.
            if (state == OperateStandbyState.Operate )
                return this.Operate();
            else
                return this.Standby();
        }
        /// <summary>
        /// 当前设备工作状态设置为operation状态
        /// </summary>
        /// <returns></returns>
        public iResponse Operate()
        {
            AnalyseReturnValueHandler_Fluke_Check<OperateStandbyState> processer = new AnalyseReturnValueHandler_Fluke_Check<OperateStandbyState>(this.CheckOperateResult);
            // Switches to operate and reads the state back in one exchange. CheckOperateResult
            // accepts the reply only if it equals the integer value of OperateStandbyState.Operate
            // written as text.
            return this.OnExecute(processer, "OPER;OPER?", OperateStandbyState.Operate);
        }
        /// <summary>
        /// 当前设备工作状态设置为Standby状态
        /// </summary>
        /// <returns></returns>
        public  iResponse Standby()
        {
            AnalyseReturnValueHandler_Fluke_Check<OperateStandbyState> processer = new AnalyseReturnValueHandler_Fluke_Check<OperateStandbyState>(this.CheckStandbyResult);
            // Standby also sends *RST, so entering standby resets the instrument as well. The
            // trailing OPER? must match the integer of Standby. Every setter that changes function
            // calls this, so each function change goes through a reset.
            return this.OnExecute(processer, "STBY;*RST;OPER?", OperateStandbyState.Standby);
        }

        /// <summary>
        /// 改变源项目为mA直流电流
        /// </summary>
        /// <returns></returns>
        public iResponse  ChangeToSource_mA()
        {
            // Current mode has no separate command. It is selected by sourcing 0 A through
            // SetSourceValue_mA, which does any needed standby and then re-enables output.
            return this.SetSourceValue_mA(new Current(0, CurrentUnit.A));
        }
        /// <summary>
        /// 改变源项目为mV直流电压
        /// </summary>
        /// <returns></returns>
        public  iResponse  ChangeToSource_mV()
        {
            // mV mode is entered exactly like V mode: 0 V is sourced through the volt setter.
            return this.SetSourceValue_V(new Voltage(0, VoltageUnit.V));
        }
        /// <summary>
        /// 改变源项目为V直流电压
        /// </summary>
        /// <returns></returns>
        public  iResponse  ChangeToSource_V()
        {
            return this.SetSourceValue_V(new Voltage(0, VoltageUnit.V));
        }
        public  iResponse  ChangeToSource_OHM()
        {
            // Selects resistance by sourcing 0 ohm through SetSourceValue_OHM.
            return this.SetSourceValue_OHM(new Resistance(0, ResistanceUnit.Ohm));
        }
        /// <summary>
        /// 改变源项目为Hz工频
        /// </summary>
        /// <returns></returns>
        public  iResponse  ChangeToSource_Hz()
        {
            // Frequency mode is entered with a 5 V amplitude at 0 Hz through SetSourceValue_Hz.
            return this.SetSourceValue_Hz(new Voltage(5, VoltageUnit.V),new Frequency(0, FrequencyUnit.Hz));
        }
        /// <summary>
        /// 改变源项目为mv热电偶模式
        /// </summary>
        /// <returns></returns>
        public iResponse ChangeToSource_TC()
        {
            // Thermocouple mode is entered by sourcing 10 °C through SetSourceValue_TC, which also
            // selects the internal reference junction.
            return this.SetSourceValue_TC(new Temperature(10, TemperatureUnit.C));
        }

        /// <summary>
        /// 获取直流电流mA源值
        /// </summary>
        /// <returns></returns>
        public iResponse <Current > GetSourceValue_mA()
        {
            // The OUT? reply is parsed by CheckGetSourceValue_mA. It requires the unit field to be
            // A and converts the amps to mA.
            AnalyseReturnValueHandler_Fluke<Current> analyser = new AnalyseReturnValueHandler_Fluke<Current>(CheckGetSourceValue_mA);
            return this.OnExecute(analyser, "OUT?");
        }
        /// <summary>
        /// 设置直流电流mA为源输出
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public  iResponse SetSourceValue_mA(Current value)
        {
            // The final read-back is checked by CheckSetSourceValue_mA, which compares the echoed
            // amps with value.
            AnalyseReturnValueHandler_Fluke_Check<Current> processer = new AnalyseReturnValueHandler_Fluke_Check<Current>(CheckSetSourceValue_mA);


            List<iResult> results = new List<iResult>();
            iErrorCode errorcode = iErrorCode.Empty;
            // The present output decides how much preparation is needed before the new current is
            // sent. If this read fails, the method stops and returns the read's results and error
            // code.
            iResponse<ValueAndUnit> getSourceValueRet = this.GetSourceValue();
            results.AddRange(getSourceValueRet.Content);
            if (!getSourceValueRet.IsCorrect)
                return new iResponse(results, getSourceValueRet.ErrorCode);

            iResponse ret;
            // GetSourceValue reports Hz whenever the fifth reply field is above 1e-6. In that case
            // the device is put in standby, reset, and given 6666 ms before the next command.
            if (getSourceValueRet.Result .Unit == "Hz")
            {
                ret = this.Standby();

                results.AddRange(ret.Content);
                if (!ret.IsCorrect)
                    return new iResponse(results, ret.ErrorCode);


                // The reset's results are recorded but its success is not checked, so the method
                // goes on to the output command either way.
                ret = this.RST();
                results.AddRange(ret.Content);
                // Blocks the calling thread for the full 6666 ms before the output command is
                // sent.
                Thread.Sleep(6666);
            }
            else if (getSourceValueRet.Result.Unit != "A")
            {
                // Any unit other than A means another function is active, so standby comes first.
                // When the output is already in amps, the new value is sent without leaving
                // operate.
                ret = this.Standby();

                results.AddRange(ret.Content);
                if (!ret.IsCorrect)
                    return new iResponse(results, ret.ErrorCode);

            }

            // InvariantCulture keeps the decimal point a period on any system locale. For example,
            // 12.5 mA is converted to 0.0125 and sent as "OUT 0.0125A;*CLS;OPER;OUT?". *CLS clears
            // the status before OPER enables output, and OUT? returns the read-back the checker
            // compares.
            ret = this.OnExecute(processer, string.Format(CultureInfo.InvariantCulture, "OUT {0}A;*CLS;OPER;OUT?", value.ToUnit(CurrentUnit.A  ).Value), value);
            results.AddRange(ret.Content);
            if (!ret.IsCorrect)
                return new iResponse(results, ret.ErrorCode);



            // On success every step's results are returned. Each failure path above returns the
            // results gathered so far together with that step's error code.
            return new iResponse(results);
        }

        /// <summary>
        /// 获取直流电压mV源值
        /// </summary>
        /// <returns></returns>
        public  iResponse<Voltage> GetSourceValue_mV()
        {
            // Reads the output as volts and converts to mV, so 0.05 V is returned as 50 mV. The
            // unit field must be exactly V.
            AnalyseReturnValueHandler_Fluke<Voltage> analyser = new AnalyseReturnValueHandler_Fluke<Voltage>(CheckGetSourceValue_mV);
            return this.OnExecute(analyser, "OUT?");
        }

        /// <summary>
        /// 设置直流电压mV为源输出
        /// </summary>
        /// <returns></returns>
        public  iResponse SetSourceValue_mV(Voltage value)
        {
            // The value is forwarded unchanged to SetSourceValue_V, which converts it to volts
            // before sending. For example, 12 mV goes out as 0.012 V.
            return this.SetSourceValue_V(value);
        }

        /// <summary>
        /// 获取直流电压V源值
        /// </summary>
        /// <returns></returns>
        public iResponse<Voltage> GetSourceValue_V()
        {
            // Unlike the mV getter, this returns the volts as parsed, with no conversion.
            AnalyseReturnValueHandler_Fluke<Voltage> analyser = new AnalyseReturnValueHandler_Fluke<Voltage>(CheckGetSourceValue_V);
            return this.OnExecute(analyser, "OUT?");
        }

        /// <summary>
        /// 设置直流电压V为源输出
        /// </summary>
        /// <returns>设置直流电压返回结果</returns>
        public  iResponse SetSourceValue_V(Voltage value)
        {
            // Follows the same sequence as SetSourceValue_mA, with V as the unit that lets the
            // device stay in operate.
            AnalyseReturnValueHandler_Fluke_Check<Voltage> processer = new AnalyseReturnValueHandler_Fluke_Check<Voltage>(CheckSetSourceValue_V);


            List<iResult> results = new List<iResult>();
            iErrorCode errorcode = iErrorCode.Empty;
            iResponse<ValueAndUnit> getSourceValueRet = this.GetSourceValue();
            results.AddRange(getSourceValueRet.Content);
            if (!getSourceValueRet.IsCorrect)
                return new iResponse(results, getSourceValueRet.ErrorCode);

            iResponse ret;
            if (getSourceValueRet.Result .Unit == "Hz")
            {
                ret = this.Standby();

                results.AddRange(ret.Content);
                if (!ret.IsCorrect)
                    return new iResponse(results, ret.ErrorCode);


                // As in the current setter, the reset outcome is added to the results but does not
                // stop the method.
                ret = this.RST();
                results.AddRange(ret.Content);
                Thread.Sleep(6666);
            }
            else if (getSourceValueRet.Result .Unit != "V")
            {
                ret = this.Standby();

                results.AddRange(ret.Content);
                if (!ret.IsCorrect)
                    return new iResponse(results, ret.ErrorCode);

            }

            // For 0.5 V the command is "OUT 0.5V;*CLS;OPER;OUT?". CheckSetSourceValue_V then
            // requires unit V and equality with value.
            ret = this.OnExecute(processer, string.Format(CultureInfo.InvariantCulture, "OUT {0}V;*CLS;OPER;OUT?", value.ToUnit(VoltageUnit.V).Value), value);
            results.AddRange(ret.Content);
            if (!ret.IsCorrect)
                return new iResponse(results, ret.ErrorCode);



            return new iResponse(results);
        }

        /// <summary>
        /// 获取欧姆ohm源值
        /// </summary>
        /// <returns>电阻值</returns>
        public iResponse<Resistance> GetSourceValue_OHM()
        {
            // Accepts the reply only when the unit field is exactly upper-case OHM, and returns
            // the value in ohms.
            AnalyseReturnValueHandler_Fluke<Resistance> analyser = new AnalyseReturnValueHandler_Fluke<Resistance>(CheckGetSourceValue_OHM);
            return this.OnExecute(analyser, "OUT?");
        }

        /// <summary>
        /// 设置欧姆OHM为源输出
        /// </summary>
        /// <returns>设置电阻返回结果</returns>
        public iResponse SetSourceValue_OHM(Resistance value)
        {
            // The checker compares the read-back ohms with value.
            AnalyseReturnValueHandler_Fluke_Check<Resistance> processer = new AnalyseReturnValueHandler_Fluke_Check<Resistance>(CheckSetSourceValue_OHM);


            List<iResult> results = new List<iResult>();
            iErrorCode errorcode = iErrorCode.Empty;
            iResponse<ValueAndUnit> getSourceValueRet = this.GetSourceValue();
            results.AddRange(getSourceValueRet.Content);
            if (!getSourceValueRet.IsCorrect)
                return new iResponse(results, getSourceValueRet.ErrorCode);

            iResponse ret;
            // This follows the same mode-change rules, with "Ohm" as the unit that skips standby.
            // Note that the read-back reports "OHM", which is compared against "Ohm" ignoring
            // case.
            if (getSourceValueRet.Result .Unit == "Hz")
            {
                ret = this.Standby();

                results.AddRange(ret.Content);
                if (!ret.IsCorrect)
                    return new iResponse(results, ret.ErrorCode);


                ret = this.RST();
                results.AddRange(ret.Content);
                Thread.Sleep(6666);
            }
            else if (!string.Equals(getSourceValueRet.Result.Unit, "Ohm", StringComparison.OrdinalIgnoreCase))
            {
                ret = this.Standby();

                results.AddRange(ret.Content);
                if (!ret.IsCorrect)
                    return new iResponse(results, ret.ErrorCode);

            }

            // Resistance is sent in ohms, so 100 ohm becomes "OUT 100OHM;*CLS;OPER;OUT?".
            ret = this.OnExecute(processer, string.Format(CultureInfo.InvariantCulture, "OUT {0}OHM;*CLS;OPER;OUT?", value.ToUnit(ResistanceUnit.Ohm).Value), value);
            results.AddRange(ret.Content);
            if (!ret.IsCorrect)
                return new iResponse(results, ret.ErrorCode);



            return new iResponse(results);
        }
        /// <summary>
        /// 设置欧姆电阻接线方式
        /// </summary>
        /// <param name="wires">接线方式枚举</param>
        /// <returns>错误代码以及操作信息</returns>
        public iResponse SetOHMWires(WiresType wires)
        {
            // The wiring enum's member name is used as the ZCOMP argument, so those names must be
            // the device's keywords. No culture is needed because only a name is formatted.
            string cmdStr = string.Format("ZCOMP {0}", wires);
            //发送命令
            List<iResult> results = new List<iResult>();            
            // Sent as a command with no reply, so nothing is read back or validated. The single
            // result is wrapped in the response as it is.
            iResult re=ExetuteNonQuery(cmdStr );
            results.Add(re);
            return new iResponse(results);
        }

        /// <summary>
        /// 获取频率Hz源值
        /// </summary>
        /// <returns>频率值</returns>
        public iResponse<Frequency> GetSourceValue_Hz()
        {
            // The frequency is taken from the fifth reply field (index 4), and only when the unit
            // field is V.
            AnalyseReturnValueHandler_Fluke<Frequency> analyser = new AnalyseReturnValueHandler_Fluke<Frequency>(CheckGetSourceValue_Hz);
            return this.OnExecute(analyser, "OUT?");
        }

        /// <summary>
        /// 设置频率为源输出
        /// </summary>
        /// <returns>设置频率返回结果</returns>
        public iResponse SetSourceValue_Hz(Voltage amplitude, Frequency value)
        {
            // The checker reads the fifth reply field as Hz and compares it with value.
            AnalyseReturnValueHandler_Fluke_Check<Frequency> processer = new AnalyseReturnValueHandler_Fluke_Check<Frequency>(CheckSetSourceValue_Hz);


            List<iResult> results = new List<iResult>();
            iErrorCode errorcode = iErrorCode.Empty;
            iResponse<ValueAndUnit> getSourceValueRet = this.GetSourceValue();
            results.AddRange(getSourceValueRet.Content);
            if (!getSourceValueRet.IsCorrect)
                return new iResponse(results, getSourceValueRet.ErrorCode);

            iResponse ret;
            // Only a non-frequency output triggers standby. Unlike the DC setters, an active
            // frequency output is neither reset nor waited on; the new amplitude and frequency are
            // sent directly.
            if (getSourceValueRet.Result .Unit != "Hz")
            {
                ret = this.Standby();

                results.AddRange(ret.Content);
                if (!ret.IsCorrect)
                    return new iResponse(results, ret.ErrorCode);

            }

            // Amplitude and frequency go in one OUT command as volts and hertz, so 5 V at 1000 Hz
            // becomes "OUT 5V,1000Hz;*CLS;OPER;OUT?". Only the frequency is passed to the checker,
            // so the amplitude is not compared.
            ret = this.OnExecute(processer, string.Format(CultureInfo.InvariantCulture, "OUT {0}V,{1}Hz;*CLS;OPER;OUT?", amplitude .ToUnit (VoltageUnit.V).Value , value.ToUnit(FrequencyUnit .Hz).Value), value);
            results.AddRange(ret.Content);
            if (!ret.IsCorrect)
                return new iResponse(results, ret.ErrorCode);



            return new iResponse(results);
        }
        /// <summary>
        /// 设置交流电压为源输出值
        /// </summary>
        /// <param name="voltage"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public iResponse SetSourceValue_AC_Voltage(Voltage voltage, Frequency value)
        {
            // Sends the AC voltage directly, with no prior read or standby. The checker needs unit
            // V and compares the fifth field with the requested frequency.
            AnalyseReturnValueHandler_Fluke_Check<Frequency> processer = new AnalyseReturnValueHandler_Fluke_Check<Frequency>(CheckSetSourceValue_AC_Voltage);

            List<iResult> results = new List<iResult>();
            iErrorCode errorcode = iErrorCode.Empty;

            // Same command form as SetSourceValue_Hz, with the voltage converted to volts and the
            // frequency to hertz under InvariantCulture.
            iResponse ret = this.OnExecute(processer, string.Format(CultureInfo.InvariantCulture, "OUT {0}V,{1}Hz;*CLS;OPER;OUT?", voltage .ToUnit (VoltageUnit .V ).Value , value .ToUnit(FrequencyUnit .Hz ).Value), value);
            results.AddRange(ret.Content);
            if (!ret.IsCorrect)
                return new iResponse(results, ret.ErrorCode);



            return new iResponse(results);
        }
        /// <summary>
        /// 设置交流电流为源输出值
        /// </summary>
        /// <param name="current">交流信号电流值</param>
        /// <param name="value">交流信号频率</param>
        /// <returns></returns>
        public iResponse SetSourceValue_AC_Current(Current  current, Frequency value)
        {
            // Works like the AC voltage setter but in amps. The checker requires unit A and
            // compares only the frequency.
            AnalyseReturnValueHandler_Fluke_Check<Frequency> processer = new AnalyseReturnValueHandler_Fluke_Check<Frequency>(CheckSetSourceValue_AC_Current);

            List<iResult> results = new List<iResult>();
            iErrorCode errorcode = iErrorCode.Empty;

            // For example, 2 A at 500 Hz becomes "OUT 2A,500Hz;*CLS;OPER;OUT?".
            iResponse ret = this.OnExecute(processer, string.Format(CultureInfo.InvariantCulture, "OUT {0}A,{1}Hz;*CLS;OPER;OUT?", current.ToUnit(CurrentUnit.A).Value, value.ToUnit(FrequencyUnit.Hz).Value), value);
            results.AddRange(ret.Content);
            if (!ret.IsCorrect)
                return new iResponse(results, ret.ErrorCode);



            return new iResponse(results);
        }
        /// <summary>
        /// 设置热电偶为源输出
        /// </summary>
        /// <param name="value">温度值(热电偶)</param>
        /// <returns>返回的错误信息</returns>
        public iResponse SetSourceValue_TC(Temperature value)
        {
            // The checker requires unit CEL and compares the read-back temperature with value.
            AnalyseReturnValueHandler_Fluke_Check<Temperature> processer = new AnalyseReturnValueHandler_Fluke_Check<Temperature>(CheckSetSourceValue_TC);


            List<iResult> results = new List<iResult>();
            iErrorCode errorcode = iErrorCode.Empty;
            iResponse<ValueAndUnit> getSourceValueRet = this.GetSourceValue();
            results.AddRange(getSourceValueRet.Content);
            if (!getSourceValueRet.IsCorrect)
                return new iResponse(results, getSourceValueRet.ErrorCode);

            iResponse ret;
            if (getSourceValueRet.Result.Unit == "Hz")
            {
                ret = this.Standby();

                results.AddRange(ret.Content);
                if (!ret.IsCorrect)
                    return new iResponse(results, ret.ErrorCode);


                ret = this.RST();
                results.AddRange(ret.Content);
                Thread.Sleep(6666);
            }
            else if (getSourceValueRet.Result .Unit != "CEL")
            {
                // The device reports a temperature output with unit CEL. Any other unit means a
                // function change, which goes through standby first.
                ret = this.Standby();

                results.AddRange(ret.Content);
                if (!ret.IsCorrect)
                    return new iResponse(results, ret.ErrorCode);

            }

            // The temperature is sent in Celsius, and TC_REF INT selects the internal reference
            // junction in the same command. For example, 25 °C becomes "OUT 25CEL;TC_REF
            // INT;*CLS;OPER;OUT?".
            ret = this.OnExecute(processer, string.Format(CultureInfo.InvariantCulture, "OUT {0}CEL;TC_REF INT;*CLS;OPER;OUT?", value.ToUnit(TemperatureUnit.C).Value), value);
            results.AddRange(ret.Content);
            if (!ret.IsCorrect)
                return new iResponse(results, ret.ErrorCode);



            return new iResponse(results);
        }
        /// <summary>
        /// 设置冷端补偿源类型为热电偶
        /// </summary>
        /// <param name="cjc">默认为内部参考端：INT;外部参考端：EXT</param>
        /// <param name="t">当cjc为EXT时为温度；当CJC为INT时，该参数没有意义，可以设置为任意值</param>
        /// <param name="unit">当cjc为EXT时，温度单位枚举，否则可以为任意枚举</param>
        /// <returns>返回的错误信息</returns>
        public iResponse SetCJCType_TC(CJCType cjc,double t,Unit unit )
        {
            // The checker parses the first field of the TC_REF? reply as a CJCType and compares it
            // with cjc.
            AnalyseReturnValueHandler_Fluke_Check<CJCType> processer = new AnalyseReturnValueHandler_Fluke_Check<CJCType>(CheckSetCJCType_TC);


            List<iResult> results = new List<iResult>();
            iErrorCode errorcode = iErrorCode.Empty;
            iResponse<ValueAndUnit> getSourceValueRet = this.GetSourceValue();
            results.AddRange(getSourceValueRet.Content);
            if (!getSourceValueRet.IsCorrect)
                return new iResponse(results, getSourceValueRet.ErrorCode);

            iResponse ret;
            if (getSourceValueRet.Result.Unit == "Hz")
            {
                ret = this.Standby();

                results.AddRange(ret.Content);
                if (!ret.IsCorrect)
                    return new iResponse(results, ret.ErrorCode);


                ret = this.RST();
                results.AddRange(ret.Content);
                Thread.Sleep(6666);
            }            
            else if (getSourceValueRet.Result .Unit != "CEL")
            {
                ret = this.Standby();

                results.AddRange(ret.Content);
                if (!ret.IsCorrect)
                    return new iResponse(results, ret.ErrorCode);

            }

            // INT is the default command. For INT, t and unit are ignored.
            string cmdstr = string.Format("TC_REF INT;*CLS;OPER;TC_REF?");
            if (cjc == CJCType.EXT)
                cmdstr = string.Format(CultureInfo.InvariantCulture, "TC_REF EXT, {0} {1};*CLS;OPER;TC_REF?",t,unit.ToString ());
            ret = this.OnExecute(processer, cmdstr, cjc);
            results.AddRange(ret.Content);
            if (!ret.IsCorrect)
                return new iResponse(results, ret.ErrorCode);



            return new iResponse(results);
        }
        /// <summary>
        /// 设置源输出传感器类型
        /// </summary>
        /// <param name="sensorType"></param>
        /// <returns></returns>
        public iResponse SetSensorType(SensorType sensorType)
        {
            // The checker parses the first field of the TC_TYPE? or RTD_TYPE? reply as a
            // SensorType and compares it with sensorType.
            AnalyseReturnValueHandler_Fluke_Check<SensorType> processer = new AnalyseReturnValueHandler_Fluke_Check<SensorType>(SetSensorType_TC);            

            List<iResult> results = new List<iResult>();
            iErrorCode errorcode = iErrorCode.Empty;
            iResponse<ValueAndUnit> getSourceValueRet = this.GetSourceValue();
            results.AddRange(getSourceValueRet.Content);
            if (!getSourceValueRet.IsCorrect)
                return new iResponse(results, getSourceValueRet.ErrorCode);

            iResponse ret;
            if (getSourceValueRet.Result .Unit == "Hz")
            {
                ret = this.Standby();

                results.AddRange(ret.Content);
                if (!ret.IsCorrect)
                    return new iResponse(results, ret.ErrorCode);


                ret = this.RST();
                results.AddRange(ret.Content);
                Thread.Sleep(6666);
            }
            else if (getSourceValueRet.Result .Unit != "CEL")
            {
                ret = this.Standby();

                results.AddRange(ret.Content);
                if (!ret.IsCorrect)
                    return new iResponse(results, ret.ErrorCode);

            }
            // The enum member's name is sent as the sensor keyword, so the names must match the
            // device's keywords.
            string cmd = "TC_TYPE "+sensorType .ToString () + ";*CLS;OPER;TC_TYPE?";
            // Members whose integer value is 20020000 or more are sent with RTD_TYPE instead of
            // TC_TYPE, so the enum numbering chooses the command family. A member valued 20011036,
            // for example, stays on TC_TYPE.
            if ((int)sensorType >= 20020000)
                cmd = "RTD_TYPE " + sensorType.ToString() + ";*CLS;OPER;RTD_TYPE?";
            ret = this.OnExecute(processer, cmd, sensorType);
            results.AddRange(ret.Content);
            if (!ret.IsCorrect)
                return new iResponse(results, ret.ErrorCode);



            return new iResponse(results);
        }
        /// <summary>
        /// 设置摄氏温度
        /// </summary>
        /// <param name="value">摄氏温度值　值的范围 -200°C to 850°C </param>
        /// <returns></returns>
        public iResponse SetSourceValue_T(Temperature  value)
        {
            // Same preparation as the thermocouple setter. Only OUT in Celsius is sent, without
            // touching the reference junction.
            AnalyseReturnValueHandler_Fluke_Check<Temperature> processer = new AnalyseReturnValueHandler_Fluke_Check<Temperature>(CheckSetSourceValue_T);


            List<iResult> results = new List<iResult>();
            iErrorCode errorcode = iErrorCode.Empty;
            iResponse<ValueAndUnit> getSourceValueRet = this.GetSourceValue();
            results.AddRange(getSourceValueRet.Content);
            if (!getSourceValueRet.IsCorrect)
                return new iResponse(results, getSourceValueRet.ErrorCode);

            iResponse ret;
            if (getSourceValueRet.Result .Unit == "Hz")
            {
                ret = this.Standby();

                results.AddRange(ret.Content);
                if (!ret.IsCorrect)
                    return new iResponse(results, ret.ErrorCode);


                ret = this.RST();
                results.AddRange(ret.Content);
                Thread.Sleep(6666);
            }
            else if (getSourceValueRet.Result.Unit != "CEL")
            {
                ret = this.Standby();

                results.AddRange(ret.Content);
                if (!ret.IsCorrect)
                    return new iResponse(results, ret.ErrorCode);

            }

            // For 100 °C the command is "OUT 100CEL;*CLS;OPER;OUT?".
            ret = this.OnExecute(processer, string.Format(CultureInfo.InvariantCulture, "OUT {0}CEL;*CLS;OPER;OUT?", value.ToUnit(TemperatureUnit.C).Value), value);
            results.AddRange(ret.Content);
            if (!ret.IsCorrect)
                return new iResponse(results, ret.ErrorCode);



            return new iResponse(results);
        }

        /// <summary>
        /// 获取当前输出值
        /// </summary>
        /// <returns></returns>
        public iResponse<ValueAndUnit> GetSourceValue()
        {
            // The setters use this to decide on standby. Its parser reports either the frequency
            // with unit Hz or the main value with the reply's unit.
            AnalyseReturnValueHandler_Fluke<ValueAndUnit> analyser = new AnalyseReturnValueHandler_Fluke<ValueAndUnit>(CheckGetSourceValue);
            return this.OnExecute(analyser, "OUT?");

        }

        /// <summary>
        /// 获取当前所有输出值(若无单位，则为0值)
        /// </summary>
        /// <returns>返回时，0:设置信号源输出值;1:设置信号源输出频率</returns>
        public iResponse<List<ValueAndUnit>> GetSourceValues()
        {
            // Returns two entries: the main value with its unit, then either the frequency in Hz
            // or ValueAndUnit.Empty when the frequency field is not above 1e-6.
            AnalyseReturnValueHandler_Fluke<List<ValueAndUnit>> analyser = new AnalyseReturnValueHandler_Fluke<List<ValueAndUnit>>(CheckGetSourceValues);
            return this.OnExecute(analyser, "OUT?");

        }

        /// <summary>
        /// 直接设置校准器输出值
        /// </summary>
        /// <param name="sourceValue"></param>
        /// <returns></returns>
        public iResponse SetSourceValue(double sourceValue)
        {
            // Sends a bare number with no unit, so the active function is kept. The checker
            // accepts the read-back if its first field is within 1e-6 of sourceValue.
            AnalyseReturnValueHandler_Fluke_Check<double> processer = new AnalyseReturnValueHandler_Fluke_Check<double>(CheckSourceValue);


            // For example, 2.5 becomes "OUT 2.5;OUT?". No *CLS or OPER is sent, so the operate
            // state is left as it is.
            return this.OnExecute(processer, string.Format(CultureInfo.InvariantCulture, "OUT {0};OUT?", sourceValue), sourceValue);

        }
        #endregion

        #region validate

        public override bool IsExist()
        {
            // Presence is confirmed by a successful identity query whose model text passes
            // isFluke5500. Any communication failure counts as absent.
            iResponse<string> ret = this.GetDevType();
            if (ret.IsCorrect)
            {
                if (this.isFluke5500(ret.Result))
                    return true;
                else
                    return false;
            }
            else
                return false;
        }
        public  override string GetName()
        {
            iResponse <string > ret = this.GetDevType();
            if (ret.IsCorrect)
            {
                // Name is replaced only on success. On failure the previous Name stays and an
                // empty string is returned.
                this.Name = ret.Result;
                return ret.Result;
            }
            else
                return string.Empty ;
        }
        public  override string GetSN()
        {
            iResponse<string> ret = this.GetSerialNumber();
            if (ret.IsCorrect)
            {
                // SN is cached the same way. It remains unchanged when the query fails.
                this.SN = ret.Result;
                return ret.Result;
            }
            else
                return string.Empty;
        }

        protected iErrorCode GetDeviceErrorCode(string errMsg)
        {
            // Splits the fault reply on colons. With two or more parts, the first is the code and
            // the second the message, and any further parts are dropped. With one part the message
            // is empty. For example, "X:Y" gives code X and message Y.
            string[] errInfo = errMsg.Split(new char[] { ':' });
            if (errInfo.Length > 1)
                return new iErrorCode(errInfo[0], errInfo[1]);
            else if (errInfo.Length > 0)
                return new iErrorCode(errInfo[0], "");
            else
                return iErrorCode.Fault2005;
        }
        /// <summary>
        /// 扩展的设备类型匹配方法
        /// </summary>
        /// <param name="versionPrefix"></param>
        /// <returns></returns>
        public virtual bool isFluke5500(string versionPrefix)
        {
            // Upper-cases the text before the substring check, so the match ignores case. Derived
            // types can override this to accept other model texts.
            if (versionPrefix.ToUpper().Contains("FLUKE55"))
                return true;
            return false;
        }
        #endregion

        #region 内部解析方法

        //以下开始为解析函数和检查函数
        private bool GetDevType(string returnValue, out string result, out iErrorCode errorCode)
        {
            result = string.Empty;
            errorCode = iErrorCode.Empty;

            // Device errors arrive as text beginning with Fault. The prefix check is
            // case-sensitive.
            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }

            string[] strList = returnValue.Split(new char[] { ',' });
            // A reply with fewer than four comma-separated fields is treated as malformed and
            // reported as Fault2001.
            if (strList.Length < 4)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }

            // The first two fields are joined without a separator, so fields "AB" and "CD" produce
            // "ABCD". This joined text is what isFluke5500 tests.
            result = strList[0] + strList[1];

            return true;
        }

        private bool GetSerialNumber(string returnValue, out string result, out iErrorCode errorCode)
        {
            result = string.Empty;
            errorCode = iErrorCode.Empty;

            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }

            string[] strList = returnValue.Split(new char[] { ',' });
            if (strList.Length < 4)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }

            // The third field (index 2) is taken as the serial number, after the same four-field
            // minimum.
            result = strList[2];

            return true;
        }

        private bool GetOperationState(string returnValue, out OperateStandbyState result, out iErrorCode errorCode)
        {
            // The -1 cast is the placeholder returned when parsing fails.
            result =(OperateStandbyState) (-1);
            errorCode = iErrorCode.Empty;

            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }

            // Only the exact strings "0" and "1" are accepted. Surrounding whitespace or any other
            // text gives Fault3001.
            if (returnValue == "0")
            {
                result = OperateStandbyState.Standby;
            }
            else if (returnValue == "1")
            {
                result = OperateStandbyState .Operate;
            }
            else
            {
                errorCode = iErrorCode.Fault3001;
                return false;
            }
            return true;
        }
        /// <summary>
        /// 检查 设置操作模式 返回值
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="parameter"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private bool CheckOperateResult(string returnValue, OperateStandbyState parameter, out iErrorCode errorCode)
        {
/* 
 *output:
 *1000000
 *outputindicates that the Operate mode is enabled.
 *-LIMITS ARE 0 OR 1-
 * */
            errorCode = iErrorCode.Empty;

            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }

            // Compares the reply with the enum's integer value written in decimal, so a value of 1
            // must be answered with exactly "1". Any other reply is Fault3001.
            if (returnValue != ((int)parameter).ToString())
            {
                errorCode = iErrorCode.Fault3001;
                return false;
            }
            
            return true;
        }
        /// <summary>
        /// 检查 设置待机模式 返回值
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="parameter"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private bool CheckStandbyResult(string returnValue, OperateStandbyState parameter, out iErrorCode errorCode)
        {
/* 
 *output:
 *0000000
 *OPER0indicates that the Operate mode is not enabled.
 *-LIMITS ARE 0 OR 1-
 * */
            errorCode = iErrorCode.Empty;

            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }

            // Same rule as CheckOperateResult, applied to the Standby value.
            if (returnValue != ((int)parameter).ToString())
            {
                errorCode = iErrorCode.Fault3001;
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// 获取直流电流mA源值
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private bool CheckGetSourceValue_mA(string returnValue, out Current result, out iErrorCode errorCode)
        {
/* 
 *out?
 *0.000000,A,DC
 *300.000000,A,250.000000Hz,STANDARD,3.000000,A,DC
 *
 *3.000000,A,0.000000Hz,STANDARD,
 *mA/0.000000
 * */
            result = Current.Empty;

            errorCode = iErrorCode.Empty;

            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }

            string[] strList = returnValue.Split(new char[] { ',' });
            // The reply must have at least five comma-separated fields. Shorter replies are
            // Fault2001.
            if (strList.Length < 5)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }

            double curr = double.NaN;
            // Requires unit A and a number in the first field, so "0.0125,A,..." yields 12.5 mA.
            // Any other unit or an unparsable number is Fault3001.
            if (strList[1] == "A" && iAnalyzer.ICStringToDouble(strList[0], out curr))
            {
                result = new Current(curr, CurrentUnit.A).ToUnit(CurrentUnit.mA);
                return true;
            }

            errorCode = iErrorCode.Fault3001;
            return false;
        }
        /// <summary>
        /// 检查设置mA返回值
        /// </summary>
        /// <param name="returnValue">返回值</param>
        /// <param name="parameter">输入参数</param>
        /// <param name="errorCode">出错代码</param>
        /// <returns></returns>
        private bool CheckSetSourceValue_mA(string returnValue, Current parameter, out iErrorCode errorCode)
        {
/* 
 * out? 
 * 0.000000,A,DC
 * 300.000000,A,250.000000Hz,STANDARD,3.000000,A,DC
 * 
 *3.000000,A,0.000000Hz,STANDARD,
 *mA /0.000000
 * 
 * out 0
 * 0
 * out 9.1
 * 9100
 * out 3
 * 3000
 * 
 *-----------------
 *out? 
 * 0.000000,OHM
 *0.000000,A,0.000000Hz,STANDARD,
 *
 *300.000000,OHM,Hz,A,3.000000,A,DC
 *
 * out 0
 * 0
 * out 9
 * 9
 * out 20.0
 * 20
 * 
 * --------------------
 * out? 
 * 0.000000,mV,DC
 * 50.000000,V,250.000000Hz,STANDARD,300.000000,V,DC
 * out 50
 * 50000
 * ------------------
 * out? 
 * 0.000000,A,DC
 *200.000000,A,250.000000Hz,STANDARD,3.000000,A,DC 
 *
 *outa1.101
 *1101
 * 
*/
            errorCode = iErrorCode.Empty;

            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }

            string[] strList = returnValue.Split(new char[] { ',' });
            if (strList.Length < 5)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }

            double curr = double.NaN;
            // The echoed amps become a Current and are compared with the request through Current's
            // equality. A wrong unit, an unparsable number or a mismatch all give Fault3002, which
            // marks a rejected setting as distinct from an unreadable reply.
            if (strList[1] == "A" && iAnalyzer.ICStringToDouble(strList[0], out curr))
            {
                if (new Current(curr, CurrentUnit.A) == parameter)
                    return true;
            }

            errorCode = iErrorCode.Fault3002;
            return false;

        }

        /// <summary>
        /// 直流电压mV源值
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private bool CheckGetSourceValue_mV(string returnValue, out Voltage result, out iErrorCode errorCode)
        {
/* 
 *out?
 * 0.000000,V,DC
50.000000,V,250.000000Hz,STANDARD,300.000000,V,DC 
 */
            result = Voltage.Empty;

            errorCode = iErrorCode.Empty;

            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }

            string[] strList = returnValue.Split(new char[] { ',' });
            if (strList.Length < 5)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }

            double curr = double.NaN;
            // Same layout as the current reply, so 0.05 V becomes 50 mV.
            if (strList[1] == "V" && iAnalyzer.ICStringToDouble(strList[0], out curr))
            {
                result = new Voltage(curr, VoltageUnit.V).ToUnit(VoltageUnit.mV);
                return true;
            }

            errorCode = iErrorCode.Fault3001;
            return false;
        }

        /// <summary>
        /// 直流电压V源值
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private bool CheckGetSourceValue_V(string returnValue, out Voltage result, out iErrorCode errorCode)
        {
/*             
 * out? 
 * 0.000000,V,DC
 * 15.934000,V,200.001600Hz,STANDARD,15.934000,V,DC 
 * 
 */
            result = Voltage.Empty;

            errorCode = iErrorCode.Empty;

            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }

            string[] strList = returnValue.Split(new char[] { ',' });
            if (strList.Length < 5)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }

            double curr = double.NaN;
            // Returns the volts as parsed, with no unit conversion.
            if (strList[1] == "V" && iAnalyzer.ICStringToDouble(strList[0], out curr))
            {
                result = new Voltage(curr, VoltageUnit.V);
                return true;
            }

            errorCode = iErrorCode.Fault3001;
            return false;

        }

        /// <summary>
        /// 设置直流电压V返回值
        /// </summary>
        /// <param name="returnValue">返回值</param>
        /// <param name="parameter">输入参数</param>
        /// <param name="errorCode">出错代码</param>
        /// <returns></returns>
        private bool CheckSetSourceValue_V(string returnValue, Voltage parameter, out iErrorCode errorCode)
        {
/* 
 * out? 
 * 0.000000,V,DC
 * 15.934000,V,200.001600Hz,STANDARD,15.934000,V,DC
 * 
 *0.000000,mV,DC
 * 50.000000,V,250.000000Hz,STANDARD,300.000000,V,DC
 *
 * out 0.5
 * .5000
 * out 0.5
 * .5
 * out 3
 * 3
 */
            errorCode = iErrorCode.Empty;

            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }

            string[] strList = returnValue.Split(new char[] { ',' });
            if (strList.Length < 5)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }

            double curr = double.NaN;
            // A wrong unit, an unparsable number or a value different from parameter all give
            // Fault3002.
            if (strList[1] == "V" && iAnalyzer.ICStringToDouble(strList[0], out curr))
            {
                if (new Voltage(curr, VoltageUnit.V) == parameter)
                    return true;
            }

            errorCode = iErrorCode.Fault3002;
            return false;
        }

        /// <summary>
        /// 直流电阻OHM源值
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private bool CheckGetSourceValue_OHM(string returnValue, out Resistance result, out iErrorCode errorCode)
        {
/* 
 *out? 
 *0.000000,A,DC
 *200.000000,A,250.000000Hz,STANDARD,3.000000,A,DC
 *0.000000,V,DC
 *50.000000,V,250.000000Hz,STANDARD,300.000000,V,DC
 *0.000000,OHM
 *300.000000,OHM,Hz,A,3.000000,A,DC
 *  
 * 
*/
            result = Resistance.Empty;

            errorCode = iErrorCode.Empty;

            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }

            string[] strList = returnValue.Split(new char[] { ',' });
            if (strList.Length < 5)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }

            double rest = double.NaN;
            // Requires upper-case OHM. The converted value is still in ohms.
            if (strList[1] == "OHM" && iAnalyzer.ICStringToDouble(strList[0], out rest))
            {
                result = new Resistance(rest, ResistanceUnit.Ohm).ToUnit(ResistanceUnit.Ohm);
                return true;
            }

            errorCode = iErrorCode.Fault3001;
            return false;
        }
        /// <summary>
        /// 设置直流电阻OHM返回值
        /// </summary>
        /// <param name="returnValue">返回值</param>
        /// <param name="parameter">输入参数</param>
        /// <param name="errorCode">出错代码</param>
        /// <returns></returns>
        private bool CheckSetSourceValue_OHM(string returnValue, Resistance parameter, out iErrorCode errorCode)
        {
/* 
 *out? 
 *0.000000,A,DC
 *200.000000,A,250.000000Hz,STANDARD,3.000000,A,DC
 *0.000000,V,DC
 *50.000000,V,250.000000Hz,STANDARD,300.000000,V,DC
 *0.000000,OHM
 *300.000000,OHM,Hz,A,3.000000,A,DC
 * 
 * out 9
 * 9
 * out 20.0
 * 20
 * out 300
 * 300
*/
            errorCode = iErrorCode.Empty;

            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }

            string[] strList = returnValue.Split(new char[] { ',' });
            if (strList.Length < 5)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }

            double rest = double.NaN;
            // The unit comparison is case-insensitive.
            if (strList[1].ToUpper () == "OHM" && iAnalyzer.ICStringToDouble(strList[0], out rest))
            {
                // The echoed ohms are compared with the request through Resistance's equality.
                if (new Resistance(rest, ResistanceUnit.Ohm) == parameter)
                    return true;
            }

            errorCode = iErrorCode.Fault3002;
            return false;
        }
        /// <summary>
        /// 交流频率Hz源值
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private bool CheckGetSourceValue_Hz(string returnValue,out Frequency  result, out iErrorCode errorCode)
        {
/*
* out? 
 * 0.000000,V,DC
50.000000,V,100.000000Hz,STANDARD,300.000000,V,DC 
 */
            result = Frequency.Empty;

            errorCode = iErrorCode.Empty;

            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }

            string[] strList = returnValue.Split(new char[] { ',' });
            if (strList.Length < 5)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }

            double curr = double.NaN;
            // The numeric value is read from the fifth field (index 4), not the first, and the
            // unit field must be V.
            if (strList[1] == "V" && iAnalyzer.ICStringToDouble(strList[4], out curr))
            {
                result = new Frequency(curr, FrequencyUnit.Hz);
                return true;
            }

            errorCode = iErrorCode.Fault3001;
            return false;
        }

        /// <summary>
        /// 设置频率Hz返回值
        /// </summary>
        /// <param name="returnValue">返回值</param>
        /// <param name="parameter">输入参数</param>
        /// <param name="errorCode">出错代码</param>
        /// <returns></returns>
        private bool CheckSetSourceValue_Hz(string returnValue, Frequency parameter, out iErrorCode errorCode)
        {
/* 
 * out? 
 * 0.000000,V,DC
 * 15.934000,V,200.001600Hz,STANDARD,15.934000,V,DC
 * 
 * out 
 * 0.000000,V,DC
 * 50.000000,V,250.000000Hz,STANDARD,300.000000,V,DC
 *
 * out 0.400,1000
 * 400,1000
 * out 0.5,50K
 * .5,50000
 *50.000000,V,5.000000Hz,STANDARD,300.000000,V,DC 

 */
            errorCode = iErrorCode.Empty;

            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }

            string[] strList = returnValue.Split(new char[] { ',' });
            if (strList.Length < 5)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }

            double curr = double.NaN;
            // A reply whose fifth field is 1000.000000 yields 1000 Hz, which must equal parameter.
            if (strList[1] == "V" && iAnalyzer.ICStringToDouble(strList[4], out curr))
            {
                if (new Frequency  (curr, FrequencyUnit.Hz) == parameter)
                    return true;
            }

            errorCode = iErrorCode.Fault3002;
            return false;
        }

        /// <summary>
        /// 设置交流电压为源输出
        /// </summary>
        /// <param name="returnValue">返回值</param>
        /// <param name="parameter">输入参数</param>
        /// <param name="errorCode">出错代码</param>
        /// <returns></returns>
        private bool CheckSetSourceValue_AC_Voltage(string returnValue, Frequency parameter, out iErrorCode errorCode)
        {
/* 
 * out?
 * 0.000000,V,DC
 * 50.000000,V,250.000000Hz,STANDARD,300.000000,V,DC
 * out
 * 70.88,mV,1000
 * 50,V,1000
 */
            errorCode = iErrorCode.Empty;

            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }

            string[] strList = returnValue.Split(new char[] { ',' });
            if (strList.Length < 5)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }

            double curr = double.NaN;
            // Only the frequency is compared. The amplitude in the first field is not checked.
            if (strList[1] == "V" && iAnalyzer.ICStringToDouble(strList[4], out curr))
            {
                if (new Frequency(curr, FrequencyUnit.Hz) == parameter)
                    return true;
            }

            errorCode = iErrorCode.Fault3002;
            return false;
        }
        /// <summary>
        /// 设置交流电流为源输出
        /// </summary>
        /// <param name="returnValue">返回值</param>
        /// <param name="parameter">输入参数</param>
        /// <param name="errorCode">出错代码</param>
        /// <returns></returns>
        private bool CheckSetSourceValue_AC_Current(string returnValue, Frequency parameter, out iErrorCode errorCode)
        {
/* 
 * out?
 * 0.000000,A,DC
 * 3.000000,A,250.000000Hz,STANDARD,3.000000,A,DC
 *
 * 0.000000,A,DC
 * 3.000000,A,1000.000000Hz,STANDARD,3.000000,A,DC
 * out
 * 4,uA,500
 * 3,A,500
 */
            errorCode = iErrorCode.Empty;

            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }

            string[] strList = returnValue.Split(new char[] { ',' });
            if (strList.Length < 5)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }

            double curr = double.NaN;
            // Requires unit A. The fifth field is read as Hz and compared with the requested
            // frequency.
            if (strList[1] == "A" && iAnalyzer.ICStringToDouble(strList[4], out curr))
            {
                if (new Frequency(curr, FrequencyUnit.Hz) == parameter)
                    return true;
            }

            errorCode = iErrorCode.Fault3002;
            return false;
        }
        /// <summary>
        /// 设置摄氏温度返回值
        /// </summary>
        /// <param name="returnValue">返回值</param>
        /// <param name="parameter">输入参数</param>
        /// <param name="errorCode">出错代码</param>
        /// <returns></returns>
        private bool CheckSetSourceValue_T(string returnValue, Temperature parameter, out iErrorCode errorCode)
        {
/* 
 * out?
 * 0.000000,A,DC
 * 3.000000,A,250.000000Hz,STANDARD,3.000000,A,DC
 * out
 * 19.000000,CEL
 * 19,CEL
 */
            errorCode = iErrorCode.Empty;

            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }

            string[] strList = returnValue.Split(new char[] { ',' });
            if (strList.Length < 5)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }

            double curr = double.NaN;
            // Needs unit CEL and the first field read as Celsius. Temperature equality decides the
            // match.
            if (strList[1] == "CEL" && iAnalyzer.ICStringToDouble(strList[0], out curr))
            {
                if (new Temperature(curr, TemperatureUnit.C) == parameter)
                    return true;
            }

            errorCode = iErrorCode.Fault3002;
            return false;
        }
        /// <summary>
        /// 设置冷端补偿源类型为热电偶返回值
        /// </summary>
        /// <param name="returnValue">返回值</param>
        /// <param name="parameter">输入参数</param>
        /// <param name="errorCode">出错代码</param>
        /// <returns></returns>
        private bool CheckSetCJCType_TC(string returnValue, CJCType parameter, out iErrorCode errorCode)
        {
/*   out CEL;TC_REF INT;*CLS;OPER;TC_REF?
 * 19.000000,CEL
 * INT,19,CEL
 * out?
 * 0.000000,A,DC
 * 200.000000,A,250.000000Hz,STANDARD,3.000000,A,DC
 * out
 * 19.000000,CEL
 * 19,CEL
 */
            errorCode = iErrorCode.Empty;

            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }

            string[] strList = returnValue.Split(new char[] { ',' });
            // Only three fields are required here, against five for the OUT? parsers.
            if (strList.Length < 3)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }
            CJCType cjc;
            // The first field is parsed ignoring case, so "int" and "INT" both match INT.
            if (Enum.TryParse<CJCType>(strList[0], true, out cjc))
            {
                if (cjc == parameter)
                    return true;
            }

            errorCode = iErrorCode.Fault3002;
            return false;
        }
        /// <summary>
        ///设置源输出传感器类型返回值
        /// </summary>
        /// <param name="returnValue">返回值</param>
        /// <param name="parameter">输入参数</param>
        /// <param name="errorCode">出错代码</param>
        /// <returns></returns>
        private bool SetSensorType_TC(string returnValue, SensorType parameter, out iErrorCode errorCode)
        {
/* 
 *out TC_TYPE B;*CLS;OPER;TC_TYPE?   //out 20011036
 * B,19,CEL
 */
            errorCode = iErrorCode.Empty;

            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }

            string[] strList = returnValue.Split(new char[] { ',' });
            if (strList.Length < 1)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }
            SensorType  sensorType;
            // The first field is parsed ignoring case as a SensorType name. A reply beginning "B,"
            // maps to a member named B if one exists.
            if (Enum.TryParse<SensorType>(strList[0], true, out sensorType))
            {
                if (sensorType == parameter)
                    return true;
            }

            errorCode = iErrorCode.Fault3002;
            return false;
        }
        /// <summary>
        /// 设置摄氏温度返回值
        /// </summary>
        /// <param name="returnValue">返回值</param>
        /// <param name="parameter">输入参数</param>
        /// <param name="errorCode">出错代码</param>
        /// <returns></returns>
        private bool CheckSetSourceValue_TC(string returnValue, Temperature parameter, out iErrorCode errorCode)
        {
/* 
 * out?
 * 0.000000,A,DC
 * 3.000000,A,250.000000Hz,STANDARD,3.000000,A,DC
 * out
 * 19.000000,CEL
 * 19,CEL
 * 
 *out?
 *0.000000,mV,DC
 *50.000000,V,250.000000Hz,STANDARD,300.000000,V,DC
      * outa1.101
      * 1101
*/
            errorCode = iErrorCode.Empty;

            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }

            string[] strList = returnValue.Split(new char[] { ',' });
            if (strList.Length < 5)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }

            double curr = double.NaN;
            // Same rule as CheckSetSourceValue_T: unit CEL, first field in Celsius, equality with
            // parameter.
            if (strList[1] == "CEL" && iAnalyzer.ICStringToDouble(strList[0], out curr))
            {
                if (new Temperature(curr, TemperatureUnit.C) == parameter)
                    return true;
            }

            errorCode = iErrorCode.Fault3002;
            return false;
        }

        /// <summary>
        /// 当前输出值
        /// 0:设置信号源输出值
        /// 1:当前单位
        /// 2:校准器当前状态
        /// 3:设置信号源输出频率DC,1000Hz 300V(fluke5500) 1000(fluke9100)
        /// 4:单位
        /// 5:设置交流信号源输出值（300V 作为保护电位器量程，设置成100V 时，表示230 左右电压（方法如下求算））
        /// 6:最大单位方式
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private bool CheckGetSourceValue(string returnValue, out ValueAndUnit result, out iErrorCode errorCode)
        {
  /*       
 *out? 
 *0.000000,A,DC //out 0
 *
1000.000000,A,250.000000Hz,STANDARD,3.000000,A,DC //out 1A,df

 * 
 *3000.000000,A,252000.000000Hz,STANDARD,3000.000000,A,DC //out 3A,250k
 *
 * 
 *9.000000,OHM //out 9
 *
 * 
 *0.000000,A,0.000000Hz,STANDARD  //out 0V^
 *
 * 
 *659.000000,V,1000.000000Hz,STANDARD,300.000000,V,DC //out 659V^,df
 *
 *out?       //停止输出
 *0.000000,V,DC
 * 
 *out?     //out 0.3V,df
 *316.000000,mV,1000.000000Hz,STANDARD,300.000000,V,DC
 * 
 *out? 
 *0.000000,OHM
 *
*/
            result = ValueAndUnit.Empty ;

            errorCode = iErrorCode.Empty;

            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }

            string[] strList = returnValue.Split(new char[] { ',' });
            if (strList.Length < 5)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }

            double value = double.NaN;
            double hzValue = double.NaN;
            // Both the first and the fifth fields must parse as numbers. If either fails, the
            // result is Fault3001.
            if (iAnalyzer.ICStringToDouble(strList[0], out value)
                && iAnalyzer.ICStringToDouble(strList[4], out hzValue))
            {
                // A fifth field above 1e-6 makes the result that number labelled Hz. Otherwise the
                // first field is returned with the unit from the second field. So fields 2.5, V,
                // ..., 0 give (2.5, "V"), while a fifth field of 50 gives (50, "Hz").
                if (hzValue > 0.000001)
                    result = new ValueAndUnit(hzValue, "Hz");
                else
                    result = new ValueAndUnit(value, strList[1]);
                return true;
            }

            errorCode = iErrorCode.Fault3001;
            return false;
        }
        /// <summary>
        /// 当前所有输出值
        /// 0:设置信号源输出值
        /// 1:当前单位
        /// 2:校准器当前状态
        /// 3:设置信号源输出频率DC,1000Hz 300V(fluke5500) 1000(fluke9100)
        /// 4:单位
        /// 5:设置交流信号源输出值（300V 作为保护电位器量程，设置成100V 时，表示230 左右电压（方法如下求算））
        /// 6:最大单位方式
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="results"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private bool CheckGetSourceValues(string returnValue, out List<ValueAndUnit> results, out iErrorCode errorCode)
        {
            /*       
        *out? 
        *0.000000,A,DC //out 0

       1000.000000,A,250.000000Hz,STANDARD,3.000000,A,DC //out 1A,df

        * 
        *3000.000000,A,252000.000000Hz,STANDARD,3000.000000,A,DC //out 3A,250k
        *
        * 
        *9.000000,OHM //out 9
        *
        * 
        *0.000000,A,0.000000Hz,STANDARD  //out 0V^
        *
        * 
        *659.000000,V,1000.000000Hz,STANDARD,300.000000,V,DC //out 659V^,df
        *
        *out?       //停止输出
        *0.000000,V,DC
        * 
        *out?     //out 0.3V,df
        *316.000000,mV,1000.000000Hz,STANDARD,300.000000,V,DC
        * 
        *out? 
        *0.000000,OHM
        *
       */
            results = new List<ValueAndUnit>();

            errorCode = iErrorCode.Empty;

            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }

            string[] strList = returnValue.Split(new char[] { ',' });
            if (strList.Length < 5)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }

            double value = double.NaN;
            double hzValue = double.NaN;
            if (iAnalyzer.ICStringToDouble(strList[0], out value)
                && iAnalyzer.ICStringToDouble(strList[4], out hzValue))
            {
                // The main value always comes first, so callers read index 0 for the output and
                // index 1 for the frequency slot.
                results.Add(new ValueAndUnit(value, strList[1]));
                // The frequency slot is ValueAndUnit.Empty when the fifth field is 1e-6 or less,
                // so the list always has two entries on success.
                if (hzValue > 0.000001)
                    results.Add(new ValueAndUnit(hzValue, "Hz"));
                else
                    results.Add(ValueAndUnit.Empty);
                return true;
            }

            errorCode = iErrorCode.Fault3001;
            return false;
        }
        /// <summary>
        /// Checks the reply to SetSourceValue. The first field must be a number, and the unit field
        /// is ignored.
        /// </summary>
        private bool CheckSourceValue(string returnValue, double parameter, out iErrorCode errorCode)
        {
/* 
 *out?
 * 0.000000,A,DC
 * 3.000000,A,250.000000Hz,STANDARD,3.000000,A,DC
 * out
 * 19.000000,CEL
 * 19,CEL
 */
            errorCode = iErrorCode.Empty;

            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }

            string[] strList = returnValue.Split(new char[] { ',' });
            if (strList.Length < 5)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }

            double curr = double.NaN;
            if (iAnalyzer.ICStringToDouble(strList[0], out curr))
            {
                // Uses an absolute tolerance of 1e-6. A request of 2.5 passes with a read-back of
                // 2.5000004 and fails with 2.5001, which gives Fault3002.
                if (Math.Abs(curr - parameter) < 0.000001)
                    return true;
            }

            errorCode = iErrorCode.Fault3002;
            return false;
        }

        #endregion
    }
}
