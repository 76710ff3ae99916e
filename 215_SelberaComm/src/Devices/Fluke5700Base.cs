/*
 * Drives a precision calibrator over a serial or network link by sending text commands and
 * checking the comma-separated replies, and exposes this through the device interfaces the class
 * implements. The typed setters for current, voltage, resistance and frequency follow one path:
 * read the present output with OUT?, go to standby when that reading shows a different function,
 * then send an OUT command chained with *CLS, OPER and OUT? to OnExecute along with a delegate
 * that parses the read-back and accepts or rejects it. Operate and Standby confirm each switch by
 * reading the status register through GetISR, and they wrap that work in retry loops driven by
 * RetryCount and RetryTimeSpan. Most calls return every communication result they collected, so
 * callers see each exchange. All constructors finish by loading the same defaults through
 * ConstructDefaultInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Net;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Threading;

using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain.Electricity;

using Selbera.Comm.Data.Fluke5720;

namespace Selbera.Comm.Devices
{
    #region Fluke5700基础系列电源校准器

    /// <summary>
    /// Fluke5700设备支持设备基础类
    /// </summary>
    [Serializable]
    public class Fluke5700Base : FlukeBaseDevice,
        IDevTypeModifiable, ISerialNumberModifiable, IOperationStateModifiable,
        ISourceItemChangable_mA, ISourceItemChangable_mV, ISourceItemChangable_V, ISourceItemChangable_Hz,
        ISourceValueModifiable_mA, ISourceValueModifiable_mV, ISourceValueModifiable_V, ISourceValueModifiable_Hz,
        ISourceValueModifiable
    {
        #region Constructors
        /// <summary>
        /// Fluke5700 设备构造方法
        /// </summary>
        /// <param name="ipAddress">IP地址</param>
        /// <param name="port">端口号</param>
        /// <param name="isConnectionOriented">是否具有有向连接特性</param>
        public Fluke5700Base(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Runs after the base constructor, so the name, serial number, policy and retry values
            // set there replace whatever the base assigned.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Fluke5700 设备构造方法
        /// </summary>
        /// <param name="ipAddress">IP地址</param>
        /// <param name="port">端口号</param>
        public Fluke5700Base(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Fluke5700 设备构造方法
        /// </summary>
        /// <param name="serialPortName">串口名称</param>
        /// <param name="baudrate">波特率</param>
        /// <param name="databits">数据长度 有效值为[5,6,7,8]</param>
        /// <param name="stopBits">停止位大小</param>
        /// <param name="parity">附加停止位信息</param>
        public Fluke5700Base(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            // The explicit serial parameters go to the base, and ConstructDefaultInfo still
            // registers the 9600 baud, 8 data bit, one stop bit, no parity defaults afterwards.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Fluke5700 设备构造方法
        /// </summary>
        /// <param name="serialPortName">串口名称</param>
        public Fluke5700Base(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            // Without explicit settings the port uses 9600 baud, 8 data bits, one stop bit and no
            // parity, the same values that ConstructDefaultInfo registers as defaults.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Fluke5700 设备构造方法
        /// </summary>
        /// <param name="settings">通信设置</param>
        public Fluke5700Base(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Fluke5700 设备构造方法
        /// </summary>
        /// <param name="commInstance">通信接口实例</param>
        public Fluke5700Base(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造默认信息
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Called by every constructor, including the ones given explicit settings, so these
            // defaults are always registered.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));
            Name = "Fluke5700";
            SN = string.Empty;
            Tag = new Object();
            Policy = new iPolicy(1000, 1000, 1);
            // Sets a single line-feed character as the command postfix.
            CmdPostfixs = new char[] { '\n' };
            // With RetryCount 0, the retry loops in GetOperationState, Operate and Standby each
            // make exactly one attempt. RetryTimeSpan is passed to Thread.Sleep, so it is the
            // pause in milliseconds between attempts, 300 ms here.
            RetryCount = 0;
            RetryTimeSpan = 300;
        }
        #endregion

        /// <summary>
        /// Fluke5700 设备硬件初始化接口方法（FLUKE5700不需要初始化）
        /// </summary>
        public override void Initialize()
        {
            
        }

        #region IDevType
        /// <summary>
        /// Fluke5700设备的 GetDevType 接口(*IDN 返回设备型号 SN)
        /// </summary>
        /// <returns>设备类型信息</returns>
        public iResponse<string> GetDevType()
        {
            // The *IDN? reply is split on commas and needs at least four fields. This delegate is
            // passed to OnExecute along with the query.
            AnalyseReturnValueHandler_Fluke<string> validation = delegate(string returnValue, out string result, out iErrorCode errorCode)
            {
                string[] strs = returnValue.Split(',');
                if (strs.Length < 4)
                {
                    result = string.Empty;
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                else
                {
                    // Joins the first two fields with no separator, so a reply of "M,X5,123,1.0"
                    // gives "MX5". IsExist and GetName use this joined text, and isFluke5700
                    // searches it.
                    result = strs[0] + strs[1];
                    errorCode = iErrorCode.Empty;
                    return true;
                }
            };

            return OnExecute(validation, "*IDN?");
        }

        /// <summary>
        /// Fluke5700设备禁止操作SetDevType接口
        /// </summary>
        /// <param name="type">设备类型信息</param>
        /// <returns>执行结果</returns>
        [Obsolete("Fluke设备不允许写入设备类型，保留该方法仅为了实现接口功能", true)]
        public iResponse SetDevType(string type)
        {
            // Marked obsolete as an error, so a call through the class type fails to compile. A
            // call through the interface still compiles and gets an empty iResponse.
            return new iResponse();
        }
        #endregion

        #region ISerialNumberModifiable
        /// <summary>
        /// Fluke5700设备的 GetSerialNumber 接口(*IDN 返回设备型号 SN)
        /// </summary>
        /// <returns>备SN号信息</returns>
        public iResponse<string> GetSerialNumber()
        {
            AnalyseReturnValueHandler_Fluke<string> validation = delegate(string returnValue, out string result, out iErrorCode errorCode)
            {
                string[] strs = returnValue.Split(',');
                if (strs.Length < 4)
                {
                    errorCode = iErrorCode.Fault2001;
                    result = string.Empty;
                    return false;
                }
                else
                {
                    // Takes the third field of the same *IDN? reply. A reply with fewer than four
                    // fields fails even though the serial number is at index 2.
                    result = strs[2];
                    errorCode = iErrorCode.Empty;
                    return true;
                }
            };
            // Sends its own *IDN? query, separate from the one in GetDevType.
            return OnExecute(validation, "*IDN?");            
        }

        /// <summary>
        /// Fluke5700设备禁止操作SetSerialNumber接口
        /// </summary>
        /// <param name="code">SN号信息</param>
        /// <returns>执行结果</returns>
        [Obsolete("Fluke设备不允许写入SN号，保留该方法仅为了实现接口功能", true)]
        public iResponse SetSerialNumber(string code)
        {
            return new iResponse();
        }

        #endregion

        #region OperationState
        /// <summary>
        /// Fluke5700设备的 GetOperationState 接口
        /// </summary>
        /// <returns>源设备的输出状态</returns>
        public iResponse<OperateStandbyState> GetOperationState()
        {
            // Collects the communication results of every ISR read, failed ones included, so the
            // caller gets the whole history.
            List<iResult> results = new List<iResult>();
            string returnValue = string.Empty;
            iErrorCode error = new iErrorCode();
            int retryTimes = 0;
            // Makes at most RetryCount + 1 attempts. With the default RetryCount of 0 there is one
            // read and no sleep.
            while (true)
            {
                iResponse<ISR> rsp = GetISR();
                results.AddRange(rsp.Content);
                if (rsp.IsCorrect)
                {
                    // Only the OPER flag of the decoded status register decides the state: set
                    // means Operate and clear means Standby.
                    return new iResponse<OperateStandbyState>(results, rsp.Result.OPER ? OperateStandbyState.Operate : OperateStandbyState.Standby);
                }
                else
                {
                    error = rsp.ErrorCode;
                }
                retryTimes++;
                if (retryTimes > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            // After the last failed read, the result is OperateStandbyState.logic_false together
            // with the error code of that final attempt.
            return new iResponse<OperateStandbyState>(results, error, OperateStandbyState.logic_false);
        }

        /// <summary>
        /// Fluke5700设备的 SetOperationState 接口 
        /// </summary>
        /// <param name="state">机内部件运行状态</param>
        /// <returns>设备执行结果</returns>
        public iResponse SetOperationState(OperateStandbyState state)
        {
            // Any state other than Operate sends the instrument to standby, not only Standby
            // itself.
            if (state == OperateStandbyState.Operate)
                return Operate();
            else
                return Standby();
        }

        /// <summary>
        /// Fluke5700设备进入工作状态
        /// </summary>
        /// <returns>设备执行结果</returns>
        public iResponse Operate()
        {
            List<iResult> results = new List<iResult>();
            string returnValue = string.Empty;
            iErrorCode error = new iErrorCode();
			// The outer loop repeats the whole send-and-verify cycle up to RetryCount + 1 times
			// and pauses RetryTimeSpan between cycles.
			int retrytimes = 0;
			while (true)
			{
				// Trace of the inner loop: the command is sent and after 2 s times drops from 2 to
				// 1, then the state is checked. If the state is not yet Operate, the command is
				// sent again, times drops to 0 and a second check runs. On the third pass the
				// command is sent, the wait runs, times reaches -1 and the cycle ends with
				// Fault3002. So one cycle sends the command three times and checks the state
				// twice.
				int times = 2;
				while(true)
				{
					// Only the iResult of this send is kept. Whether the switch worked is judged
					// by the GetOperationState check that follows.
					results.Add(ExetuteNonQuery("*CLS;OPER;OUT?"));
					// Every send is followed by a fixed 2000 ms wait, so one full cycle lasts at
					// least 6 s.
					Thread.Sleep (2000);
					if(--times < 0){
						error = iErrorCode.Fault3002;
						break;
					}
					// GetOperationState has its own retry loop, so each check here can itself take
					// RetryCount + 1 ISR reads.
					iResponse<OperateStandbyState> response = GetOperationState();
					results.AddRange(response.Content);
					if (response.IsCorrect)
					{
						// Returns success with all collected results as soon as a check reports
						// Operate. A check that reads Standby records Fault3002, and a failed read
						// records its own error code.
						if(response.Result == OperateStandbyState.Operate ){
							return new iResponse(results);
						}
						else
							error = iErrorCode.Fault3002;
					}
					else
						error = response.ErrorCode;
				}
				retrytimes++;
				if (retrytimes > RetryCount)
				{
					break;
				}

				Thread.Sleep(RetryTimeSpan);
			}
			// The inner loop only exits through the counter branch, which sets Fault3002. So a
			// failed Operate always reports Fault3002, even when the last status read failed with
			// another code.
			return new iResponse(results, error);
        }

        /// <summary>
        /// Fluke5700设备进入待机状态
        /// </summary>
        /// <returns>设备执行结果</returns>
        public iResponse Standby()
        {
			List<iResult> results = new List<iResult>();
			string returnValue = string.Empty;
			iErrorCode error = new iErrorCode();
			int retrytimes = 0;
			while (true)
			{
				// Same cycle as Operate but with STBY: three sends and two checks per cycle, at
				// least 6 s per cycle, and success as soon as a check reads Standby.
				int times = 2;
				while (true)
				{
					results.Add(ExetuteNonQuery("*CLS;STBY;OUT?"));
					Thread.Sleep(2000);
					if (--times < 0)
					{
						error = iErrorCode.Fault3002;
						break;
					}
					iResponse<OperateStandbyState> response = GetOperationState();
					results.AddRange(response.Content);
					if (response.IsCorrect)
					{
						if (response.Result == OperateStandbyState.Standby)
						{
							return new iResponse(results);
						}
						else
							error = iErrorCode.Fault3002;
					}
					else
						error = response.ErrorCode;
				}
				retrytimes++;
				if (retrytimes > RetryCount)
				{
					break;
				}

				Thread.Sleep(RetryTimeSpan);
			}
			// As in Operate, the error returned here is always Fault3002 from the exhausted inner
			// counter.
			return new iResponse(results, error);
        }

        /// <summary>
        /// Fluke5700设备解锁电源量程
        /// </summary>
        /// <returns>执行结果</returns>
        public iResponse UnlockRange()
        {
            List<iResult> results = new List<iResult>();
            iResult result = ExetuteNonQuery("RANGELCK OFF");   //解锁设置命令
            results.Add(result);
            return new iResponse(results);
        }

        /// <summary>
        /// Fluke5700设备锁定电压源量程
        /// </summary>
        /// <param name="value">电压源源数值</param>
        /// <returns>执行结果</returns>
        public iResponse LockVoltageRange(Voltage value)
        {
            List<iResult> results = new List<iResult>();
            // The value is formatted with the invariant number format. Locking only takes
            // effect once the output is on the range chosen for this value.
            iResult result = ExetuteNonQuery(string.Format(CultureInfo.InvariantCulture, "OUT {0}{1};RANGELCK ON", value.Value, value.Unit.ToString())); //按最小量程上限锁定设置命令
            results.Add(result);
            return new iResponse(results);
        }

        /// <summary>
        /// Fluke5700设备锁定电流源量程
        /// </summary>
        /// <param name="value">电流源量程数值</param>
        /// <returns>执行结果</returns>
        public iResponse LockCurrentRange(Current value)
        {
            List<iResult> results = new List<iResult>();
            // Same command form as LockVoltageRange. The value is sent in its own unit without
            // conversion to amperes, so Current(20, CurrentUnit.mA) becomes "OUT 20mA;RANGELCK
            // ON".
            iResult result = ExetuteNonQuery(string.Format(CultureInfo.InvariantCulture, "OUT {0}{1};RANGELCK ON", value.Value, value.Unit.ToString())); //按最小量程上限锁定设置命令   
            results.Add(result);
            return new iResponse(results);
        }
        #endregion

        #region ISourceItem
        /// <summary>
        /// Fluke5700设备的 ChangeSource_mA 接口
        /// </summary>
        /// <returns>执行结果</returns>
        public iResponse ChangeToSource_mA()
        {
            // Switching to current writes 0 A through SetSourceValue_mA. That command includes
            // OPER, so when it succeeds the output is on at this point.
            iResponse rsp = SetSourceValue_mA(new Current(0, CurrentUnit.A));
            // If the instrument then reports Operate, it is put into Standby. The Standby result
            // and a failed state read are both ignored, and only the response of the value write
            // is returned.
            iResponse<OperateStandbyState> state = GetOperationState();
            if (state.IsCorrect)
            {
                if (state.Result == OperateStandbyState.Operate)
                {
                    Standby();
                }
            }
            return rsp;
        }

        /// <summary>
        /// Fluke5700设备的 ChangeSource_mV 接口 
        /// </summary>
        /// <returns>执行结果</returns>
        public iResponse ChangeToSource_mV()
        {
            // Uses the overload without OPER, so 0 V is written while the output state is left as
            // it was. The standby step below still runs.
            iResponse rsp = SetSourceValue_V(new Voltage(0, VoltageUnit.V),false);
            iResponse<OperateStandbyState> state = GetOperationState();
            if (state.IsCorrect)
            {
                if (state.Result == OperateStandbyState.Operate)
                {
                    Standby();
                }
            }
            return rsp;
        }

        /// <summary>
        /// Fluke5700设备的 ChangeSource_V 接口
        /// </summary>
        /// <returns>执行结果</returns>
        public iResponse ChangeToSource_V()
        {
            // Writes 0 V through the overload whose command includes OPER. The standby check below
            // then turns the output off again.
            iResponse rsp = SetSourceValue_V(new Voltage(0, VoltageUnit.V));
            iResponse<OperateStandbyState> state = GetOperationState();
            if (state.IsCorrect)
            {
                if (state.Result == OperateStandbyState.Operate)
                {
                    Standby();
                }
            }
            return rsp;
        }

        /// <summary>
        /// Fluke5700设备的 ChangeSource_OHM 接口
        /// </summary>
        /// <returns>执行结果</returns>
        public iResponse ChangeToSource_OHM()
        {
            // Writes 0 Ω. SetSourceValue_OHM accepts any resistance read-back when the request is
            // zero or below.
            iResponse rsp = SetSourceValue_OHM(new Resistance(0, ResistanceUnit.Ohm));
            iResponse<OperateStandbyState> state = GetOperationState();
            if (state.IsCorrect)
            {
                if (state.Result == OperateStandbyState.Operate)
                {
                    Standby();
                }
            }
            return rsp;
        }

        /// <summary>
        /// Fluke5700设备的 ChangeSource_Hz 接口 
        /// </summary>
        /// <returns>执行结果</returns>
        public iResponse ChangeToSource_Hz()
        {
            // Selects an AC output by writing 5 V at 10 Hz, then goes to standby like the other
            // switches.
            iResponse rsp = SetSourceValue_Hz(new Voltage(5, VoltageUnit.V), new Frequency(10, FrequencyUnit.Hz));
            iResponse<OperateStandbyState> state = GetOperationState();
            if (state.IsCorrect)
            {
                if (state.Result == OperateStandbyState.Operate)
                {
                    Standby();
                }
            }
            return rsp;
        }
        #endregion
                
        #region ISourceItemChangable_mA 实现

        /// <summary>
        /// Fluke5700设备 SetmASourceType 接口，切换电流源
        /// </summary>
        /// <param name="type">电流源类型</param>
        /// <returns>设备操作结果</returns>
        public iResponse SetmASourceType(CurrentTypes type)
        {
            // The reply must exactly equal the name of the requested enum member. An empty reply
            // gives Fault2001 and any other text gives Fault3002. The comparison uses the captured
            // type, which is the same value passed to OnExecute as parameter.
            AnalyseReturnValueHandler_Fluke_Check<CurrentTypes> validation = (string returnValue, CurrentTypes parameter, out iErrorCode errorCode) =>
               {
                   errorCode = iErrorCode.Empty;
                   if (string.IsNullOrEmpty(returnValue))
                   {
                       errorCode = iErrorCode.Fault2001;
                       return false;
                   }
                   else
                   {
                       if (returnValue == type.ToString())
                           return true;
                       else
                       {
                           errorCode = iErrorCode.Fault3002;
                           return false;
                       }
                   }
               };

            // Sets the current output terminal and reads it back in one command string, for
            // example "CUR_POST AUX;CUR_POST?".
            return OnExecute(validation, "CUR_POST " + type.ToString() + ";CUR_POST?", type);
        }

        /// <summary>
        /// Fluke5700设备 GetCurrentSourceType 接口，获得电流源类型
        /// </summary>
        /// <returns>电流源类型</returns>
        public iResponse<CurrentTypes> GetCurrentSourceType()
        {
            AnalyseReturnValueHandler_Fluke<CurrentTypes> validation = delegate(string returnValue, out CurrentTypes result, out iErrorCode errorCode)
            {
                // IB5725 is the result whenever the reply is rejected, so callers must check
                // IsCorrect before trusting the value.
                result = CurrentTypes.IB5725;
                errorCode = iErrorCode.Empty;
                if (string.IsNullOrEmpty(returnValue))
                {
                    // An empty reply gives Fault0000 here, unlike the Fault2001 used by
                    // SetmASourceType.
                    errorCode = iErrorCode.Fault0000;
                    return false;
                }
                else
                {
                    // Matching is exact and case-sensitive against the names AUX, NORMAL and
                    // IB5725. Any other text gives Fault3001.
                    if (returnValue == CurrentTypes.AUX.ToString())
                    {
                        result = CurrentTypes.AUX;
                        return true;
                    }
                    else if (returnValue == CurrentTypes.NORMAL.ToString())
                    {
                        result = CurrentTypes.NORMAL;
                        return true;
                    }
                    else if (returnValue == CurrentTypes.IB5725.ToString())
                    {
                        result = CurrentTypes.IB5725;
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                }
            };

            return OnExecute(validation, "CUR_POST?");
        }

        /// <summary>
        /// Fluke5700 设备的 GetSoueceValue_mA 接口
        /// </summary>
        /// <returns>电流源源数值</returns>
        public iResponse<Current> GetSourceValue_mA()
        {
            // OUT? replies are read as value, unit, frequency, and at least three fields are
            // required.
            AnalyseReturnValueHandler_Fluke<Current> validation = delegate(string returnValue, out Current result, out iErrorCode errorCode)
            {
                result = Current.Empty;
                errorCode = iErrorCode.Empty;
                string[] strs = returnValue.Split(',');
                if (strs.Length < 3)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                else
                {
                    double val = double.NaN;
                    // Only a reply in amperes is accepted, so a voltage or resistance output gives
                    // Fault3001 instead of a converted number.
                    if (strs[1] == "A" && iAnalyzer.ICStringToDouble(strs[0], out val))
                    {
                        // The value is converted to milliamperes: a reply of 0.02 A yields 20 mA.
                        result = (new Current(val, CurrentUnit.A)).ToUnit(CurrentUnit.mA);
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                }
            };

            return OnExecute(validation, "OUT?");
        }

        /// <summary>
        /// Fluke5700 设备的 SetSoueceValue_mA 接口 
        /// </summary>
        /// <param name="value">电流源输出数值</param>
        /// <returns>电流源执行结果</returns>
        /// <remarks>该接口设置设备输出使用单位为A，其他单位通过计算实现</remarks>
        public iResponse SetSourceValue_mA(Current value)
        {

            // Accepts the read-back only when the unit field is A and the parsed amperes equal the
            // request under Current's == operator. Anything else, including a number that fails to
            // parse, gives Fault3002.
            AnalyseReturnValueHandler_Fluke_Check<Current> validation = (string returnValue, Current parameter, out iErrorCode errorCode) =>
            {
                errorCode = iErrorCode.Empty;
                string[] strs = returnValue.Split(',');
                if (strs.Length < 3)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                else
                {
                    double val = double.NaN;
                    if (strs[1] == "A" && iAnalyzer.ICStringToDouble(strs[0], out val))
                    {
                        if (new Current(val, CurrentUnit.A) == parameter)
                            return true;
                    }
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };

            List<iResult> results = new List<iResult>();
            iErrorCode error = iErrorCode.Empty;

            // Reads the present output first, so that a change of function can be preceded by
            // standby.
            iResponse<ValueAndUnit> rsp = GetSourceValue();
            results.AddRange(rsp.Content);
            if (!rsp.IsCorrect)
                return new iResponse(results, rsp.ErrorCode);

            // GetSourceValue reports "Hz" for any output with a frequency above 0.000001. So
            // moving from AC current to DC current also goes to standby first.
            if (rsp.Result.Unit != "A")
            {
                iResponse rsp1 = Standby();
                results.AddRange(rsp1.Content);
                if (!rsp1.IsCorrect)
                    return new iResponse(results, rsp1.ErrorCode);
            }
            // The value is always sent in amperes at 0 Hz, in the invariant number format: 20 mA
            // becomes "OUT 0.02A,0HZ;*CLS;OPER;OUT?". OPER turns the output on, and the trailing
            // OUT? provides the reply that the validation checks.
            iResponse rsp2 = OnExecute(validation, string.Format(CultureInfo.InvariantCulture, "OUT {0}A,0HZ;*CLS;OPER;OUT?", value.ToUnit(CurrentUnit.A).Value), value);
            results.AddRange(rsp2.Content);
            if (!rsp2.IsCorrect)
                return new iResponse(results, rsp2.ErrorCode);
            // Each step's results are added in order, and the first step that fails ends the call
            // with its own error code.
            return new iResponse(results);
        }
        #endregion

        #region ISourceItemChangable_mV
        /// <summary>
        /// Fluke5700 设备 GetSoueceValue_mV 接口 
        /// </summary>
        /// <returns>电压源源数值</returns>
        public iResponse<Voltage> GetSourceValue_mV()
        {
            // Same parsing as GetSourceValue_V, but the value is converted to millivolts, so 0.5 V
            // becomes 500 mV. A reply whose unit is not V gives Fault3001.
            AnalyseReturnValueHandler_Fluke<Voltage> validation = delegate(string returnValue, out Voltage result, out iErrorCode errorCode)
            {
                result = Voltage.Empty;
                errorCode = iErrorCode.Empty;
                string[] strs = returnValue.Split(',');
                if (strs.Length < 3)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                else
                {
                    double val = double.NaN;
                    if (strs[1] == "V" && iAnalyzer.ICStringToDouble(strs[0], out val))
                    {
                        result = (new Voltage(val, VoltageUnit.V)).ToUnit(VoltageUnit.mV);
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                }
            };

            return OnExecute(validation, "OUT?");
        }

        /// <summary>
        /// Fluke5700 设备 SetSoueceValue_mV 参数 
        /// </summary>
        /// <param name="value">电压源输出数值</param>
        /// <returns>执行结果</returns>
        /// <remarks>该接口设置设备输出使用单位为V，其他单位通过计算实现</remarks>
        public iResponse SetSourceValue_mV(Voltage value)
        {
            // Delegates unchanged. The Voltage carries its own unit, and SetSourceValue_V converts
            // it to volts before sending.
            return SetSourceValue_V(value);
        }
        #endregion

        #region ISoufceItemChangable_V
        /// <summary>
        /// Fluke5700设备的 GetSourceValue_V 接口
        /// </summary>
        /// <returns>电压源源数值</returns>
        public iResponse<Voltage> GetSourceValue_V()
        {
            // Requires at least three fields and the unit V, and returns the value in volts. An AC
            // voltage output also passes, because only the unit field is checked.
            AnalyseReturnValueHandler_Fluke<Voltage> validation = delegate(string returnValue, out Voltage result, out iErrorCode errorCode)
            {
                result = Voltage.Empty;
                errorCode = iErrorCode.Empty;
                string[] strs = returnValue.Split(',');
                if (strs.Length < 3)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                else
                {
                    double val = double.NaN;
                    if (strs[1] == "V" && iAnalyzer.ICStringToDouble(strs[0], out val))
                    {
                        result = new Voltage(val, VoltageUnit.V);
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                }
            };
            return OnExecute(validation, "OUT?");
        }

        /// <summary>
        /// Fluke5700设备的 SetSourceValue_V 接口
        /// </summary>
        /// <param name="value">电压源输出数值</param>
        /// <returns>执行结果</returns>
        /// <remarks>该接口设置设备输出使用单位为V，其他单位通过计算实现</remarks>
        public iResponse SetSourceValue_V(Voltage value)
        {
            // Accepts the read-back when the unit field is V and the parsed volts equal the
            // request under Voltage's == operator. Anything else gives Fault3002.
            AnalyseReturnValueHandler_Fluke_Check<Voltage> validation = (string returnValue, Voltage parameter, out iErrorCode errorCode) =>
            {
                errorCode = iErrorCode.Empty;
                string[] strs = returnValue.Split(',');
                if (strs.Length < 3)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                else
                {
                    double val = double.NaN;
                    if (strs[1] == "V" && iAnalyzer.ICStringToDouble(strs[0], out val))
                    {
                        if (new Voltage(val, VoltageUnit.V) == parameter)
                            return true;
                    }
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            List<iResult> results = new List<iResult>();
            iErrorCode error = iErrorCode.Empty;

            iResponse<ValueAndUnit> rsp = GetSourceValue();
            results.AddRange(rsp.Content);
            if (!rsp.IsCorrect)
                return new iResponse(results, rsp.ErrorCode);

            // Standby comes first whenever the present output is not DC volts. That includes AC
            // voltage, which GetSourceValue reports as Hz.
            if (rsp.Result.Unit != "V")
            {
                iResponse rsp1 = Standby();
                results.AddRange(rsp1.Content);
                if (!rsp1.IsCorrect)
                    return new iResponse(results, rsp1.ErrorCode);
            }
            // For example, 500 mV is sent as "OUT 0.5V,0HZ;*CLS;OPER;OUT?". The frequency part is
            // always 0 Hz.
            iResponse rsp2 = OnExecute(validation, string.Format(CultureInfo.InvariantCulture, "OUT {0}V,0HZ;*CLS;OPER;OUT?", value.ToUnit(VoltageUnit.V).Value), value);
            results.AddRange(rsp2.Content);
            if (!rsp2.IsCorrect)
                return new iResponse(results, rsp2.ErrorCode);
            return new iResponse(results);
        }
        #endregion

        #region Fluke5700 可选择是否进入工作状态的电压设置

        /// <summary>
        /// Uses the same read-back check and standby step as SetSourceValue_V(Voltage). isOperate
        /// decides whether OPER is part of the command.
        /// </summary>
        public iResponse SetSourceValue_V(Voltage value,bool isOperate)
        {
            AnalyseReturnValueHandler_Fluke_Check<Voltage> validation = (string returnValue, Voltage parameter, out iErrorCode errorCode) =>
            {
                errorCode = iErrorCode.Empty;
                string[] strs = returnValue.Split(',');
                if (strs.Length < 3)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                else
                {
                    double val = double.NaN;
                    if (strs[1] == "V" && iAnalyzer.ICStringToDouble(strs[0], out val))
                    {
                        if (new Voltage(val, VoltageUnit.V) == parameter)
                            return true;
                    }
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            List<iResult> results = new List<iResult>();
            iErrorCode error = iErrorCode.Empty;

            iResponse<ValueAndUnit> rsp = GetSourceValue();
            results.AddRange(rsp.Content);
            if (!rsp.IsCorrect)
                return new iResponse(results, rsp.ErrorCode);

            if (rsp.Result.Unit != "V")
            {
                iResponse rsp1 = Standby();
                results.AddRange(rsp1.Content);
                if (!rsp1.IsCorrect)
                    return new iResponse(results, rsp1.ErrorCode);
            }
            // With isOperate false the command is "OUT {0}V,0HZ;*CLS;OUT?". The value is written
            // and read back, but this call does not switch the output on.
            iResponse rsp2 = OnExecute(validation, string.Format(isOperate?"OUT {0}V,0HZ;*CLS;OPER;OUT?":"OUT {0}V,0HZ;*CLS;OUT?", value.ToUnit(VoltageUnit.V).Value), value);
            results.AddRange(rsp2.Content);
            if (!rsp2.IsCorrect)
                return new iResponse(results, rsp2.ErrorCode);
            return new iResponse(results);
        }

        #endregion

        #region ISourceItemChangable_OHM
        /// <summary>
        /// Fluke5700设备的 GetSoureceValue_OHM 接口 
        /// </summary>
        /// <returns>电阻源源数值</returns>
        public iResponse<Resistance> GetSourceValue_OHM()
        {
            // Requires the unit field OHM and returns the value in ohms. Any other function gives
            // Fault3001.
            AnalyseReturnValueHandler_Fluke<Resistance> validation = delegate(string returnValue, out Resistance result, out iErrorCode errorCode)
            {
                result = Resistance.Empty;
                errorCode = iErrorCode.Empty;
                string[] strs = returnValue.Split(',');
                if (strs.Length < 3)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                else
                {
                    double val = double.NaN;
                    if (strs[1] == "OHM" && iAnalyzer.ICStringToDouble(strs[0], out val))
                    {
                        result = new Resistance(val, ResistanceUnit.Ohm);
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                }
            };

            return OnExecute(validation, "OUT?");
        }

        /// <summary>
        /// Fluke5700设备的 SetSourceValue_OHM 接口 
        /// </summary>
        /// <param name="value">电阻源输出数值</param>
        /// <returns>电阻源执行结果</returns>
        public iResponse SetSourceValue_OHM(Resistance value)
        {
            AnalyseReturnValueHandler_Fluke_Check<Resistance> validation = (string returnValue, Resistance parameter, out iErrorCode errorCode) =>
            {
                errorCode = iErrorCode.Empty;
                string[] strs = returnValue.Split(',');
                if (strs.Length < 3)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                else
                {
                    double val = double.NaN;
                    if (strs[1] == "OHM" && iAnalyzer.ICStringToDouble(strs[0], out val))
                    {
                        // A request of zero or below skips the ratio, which would divide by zero,
                        // and any parsed OHM reply is then accepted.
                        if (parameter.Value > 0)
                        {
                            // The relative difference is taken in either direction, so read-backs
                            // more than 5 % below or above the request fail. Example: requesting
                            // 100 Ω with a reply of 94 or 106 gives 0.06, which is rejected.
                            if (Math.Abs((parameter.Value - val) / parameter.Value) < 0.05)
                                return true;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };

            List<iResult> results = new List<iResult>();
            iErrorCode error = iErrorCode.Empty;

            iResponse<ValueAndUnit> rsp = GetSourceValue();
            results.AddRange(rsp.Content);
            if (!rsp.IsCorrect)
                return new iResponse(results, rsp.ErrorCode);

            // Standby comes before the write whenever the present output is not resistance.
            if (rsp.Result.Unit != "OHM")
            {
                iResponse rsp1 = Standby();
                results.AddRange(rsp1.Content);
                if (!rsp1.IsCorrect)
                    return new iResponse(results, rsp1.ErrorCode);
            }
            // The value is converted to ohms and sent at 0 Hz in the invariant number format. OPER
            // turns the output on, and OUT? provides the reply that is checked.
            iResponse rsp2 = OnExecute(validation, string.Format(CultureInfo.InvariantCulture, "OUT {0}OHM,0HZ;*CLS;OPER;OUT?", value.ToUnit(ResistanceUnit.Ohm).Value), value);
            results.AddRange(rsp2.Content);
            if (!rsp2.IsCorrect)
                return new iResponse(results, rsp2.ErrorCode);
            return new iResponse(results);
        }
		
		/// <summary>
        /// Fluke5700设备的 开启/关闭补偿线路 接口 
        /// </summary>
        /// <param name="isOpen">开启/关闭补偿线路</param>
        /// <returns>执行结果</returns>
        public iResult Set_2WiresCompensationCircuit(bool isOpen)
        {
            // Sends RCOMP ON or RCOMP OFF. Unlike most setters, the bare iResult is returned
            // without being wrapped in an iResponse.
            string execString = string.Empty;
            if (isOpen)
            {
                execString = "RCOMP ON";
            }
            else
            {
                execString = "RCOMP OFF";
            }
            return ExetuteNonQuery(execString);
        }

        /// <summary>
        /// 打开/关闭外部交流电压敏感输入
        /// </summary>
        /// <param name="isOpen">是否打开</param>
        /// <returns>结果</returns>
        public iResponse SetExtsenseState(bool isOpen)
        {
            // Sends EXTSENSE ON or EXTSENSE OFF and wraps the single result. No read-back is
            // checked.
            string strCmd = "";
            if (isOpen)
            {
                strCmd = "EXTSENSE ON";
            }
            else 
            {
                strCmd = "EXTSENSE OFF";
            }
            List<iResult> results = new List<iResult>();
            iResult result = ExetuteNonQuery(strCmd);
            results.Add(result);
            return new iResponse(results);
        }

        #endregion

        #region ISourceItemChangable_Hz
        /// <summary>
        /// Fluke5700设备的 GetSourceValue_Hz 接口
        /// </summary>
        /// <returns>执行结果</returns>
        public iResponse<Frequency> GetSourceValue_Hz()
        {
            // The frequency comes from the third field, and the unit field must be V, so an AC
            // current output gives Fault3001. A DC voltage output also passes and returns its
            // frequency field.
            AnalyseReturnValueHandler_Fluke<Frequency> validation = delegate(string returnValue, out Frequency result, out iErrorCode errorCode)
            {
                result = Frequency.Empty;
                errorCode = iErrorCode.Empty;
                string[] strs = returnValue.Split(',');
                if (strs.Length < 3)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                else
                {
                    double val = double.NaN;
                    if (strs[1] == "V" && iAnalyzer.ICStringToDouble(strs[2], out val))
                    {
                        result = new Frequency(val, FrequencyUnit.Hz);
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                }
            };

            return OnExecute(validation, "OUT?");
        }

        /// <summary>
        ///  Fluke5700设备的 SetSourceValue_Hz 接口
        /// </summary>
        /// <param name="amplitude">输出信号电压参数</param>
        /// <param name="value">输出信号频率参数</param>
        /// <returns>执行结果</returns>
        public iResponse SetSourceValue_Hz(Voltage amplitude, Frequency value)
        {
            // Only the frequency read-back is compared, under Frequency's == operator, and the
            // unit field must be V. The amplitude is not checked.
            AnalyseReturnValueHandler_Fluke_Check<Frequency> validation = (string returnValue, Frequency parameter, out iErrorCode errorCode) =>
            {
                errorCode = iErrorCode.Empty;
                string[] strs = returnValue.Split(',');
                if (strs.Length < 3)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                else
                {
                    double val = double.NaN;
                    if (strs[1] == "V" && iAnalyzer.ICStringToDouble(strs[2], out val))
                    {
                        if (new Frequency(val, FrequencyUnit.Hz) == parameter)
                            return true;
                    }
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };

            List<iResult> results = new List<iResult>();
            iErrorCode error = iErrorCode.Empty;

            iResponse<ValueAndUnit> rsp = GetSourceValue();
            results.AddRange(rsp.Content);
            if (!rsp.IsCorrect)
                return new iResponse(results, rsp.ErrorCode);

            // Standby comes first unless the present output already has a frequency above
            // 0.000001. So moving from AC current to AC voltage leaves the output on during the
            // write.
            if (rsp.Result.Unit != "Hz")
            {
                iResponse rsp1 = Standby();
                results.AddRange(rsp1.Content);
                if (!rsp1.IsCorrect)
                    return new iResponse(results, rsp1.ErrorCode);
            }

            // For example, 5 V at 10 Hz is sent as "OUT 5V,10HZ;*CLS;OPER;OUT?".
            iResponse rsp2 = OnExecute(validation, string.Format(CultureInfo.InvariantCulture, "OUT {0}V,{1}HZ;*CLS;OPER;OUT?", amplitude.ToUnit(VoltageUnit.V).Value, value.ToUnit(FrequencyUnit.Hz).Value), value);
            results.AddRange(rsp2.Content);
            if (!rsp2.IsCorrect)
                return new iResponse(results, rsp2.ErrorCode);
            return new iResponse(results);
        }
        #endregion

        #region ISourceItemChangable_ACVT
        /// <summary>
        /// 设置源交流电压输出值
        /// </summary>
        /// <param name="voltage">输出电压幅值</param>
        /// <param name="value">输出信号频率</param>
        /// <returns>执行结果</returns>
        public iResponse SetSourceValue_AC_Voltage(Voltage voltage, Frequency value)
        {
            // Unlike SetSourceValue_Hz, there is no read of the present output and no standby
            // step. Only the frequency and the V unit field of the read-back are checked.
            AnalyseReturnValueHandler_Fluke_Check<Frequency> validation = (string returnValue, Frequency parameter, out iErrorCode errorCode) =>
            {
                errorCode = iErrorCode.Empty;
                string[] strs = returnValue.Split(',');
                if (strs.Length < 3)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                else
                {
                    double val = double.NaN;
                    if (strs[1] == "V" && iAnalyzer.ICStringToDouble(strs[2], out val))
                    {
                        if (new Frequency(val, FrequencyUnit.Hz) == parameter)
                            return true;
                    }
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };

            List<iResult> results = new List<iResult>();
            iErrorCode error = iErrorCode.Empty;

            iResponse rsp2 = OnExecute(validation, string.Format(CultureInfo.InvariantCulture, "OUT {0}V,{1}HZ;*CLS;OPER;OUT?", voltage.ToUnit(VoltageUnit.V).Value, value.ToUnit(FrequencyUnit.Hz).Value), value);
            results.AddRange(rsp2.Content);
            if (!rsp2.IsCorrect)
                return new iResponse(results, rsp2.ErrorCode);
            return new iResponse(results);
        }
        #endregion 

        #region ISourceItemChangable_ACCT
        /// <summary>
        /// 设置源交流电流输出值
        /// </summary>
        /// <param name="current">输出电流幅值</param>
        /// <param name="value">输出信号频率</param>
        /// <returns>执行结果</returns>
        public iResponse SetSourceValue_AC_Current(Current current, Frequency value)
        {
            // Same as the AC voltage setter, except the read-back unit field must be A. The
            // current amplitude is not compared.
            AnalyseReturnValueHandler_Fluke_Check<Frequency> validation = (string returnValue, Frequency parameter, out iErrorCode errorCode) =>
            {
                errorCode = iErrorCode.Empty;
                string[] strs = returnValue.Split(',');
                if (strs.Length < 3)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                else
                {
                    double val = double.NaN;
                    if (strs[1] == "A" && iAnalyzer.ICStringToDouble(strs[2], out val))
                    { 
                        if (new Frequency(val, FrequencyUnit.Hz) == parameter)
                            return true;
                    }
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };

            List<iResult> results = new List<iResult>();
            iErrorCode error = iErrorCode.Empty;

            // For example, 20 mA at 50 Hz becomes "OUT 0.02A,50HZ;*CLS;OPER;OUT?".
            iResponse rsp2 = OnExecute(validation, string.Format(CultureInfo.InvariantCulture, "OUT {0}A,{1}HZ;*CLS;OPER;OUT?", current.ToUnit(CurrentUnit.A).Value, value.ToUnit(FrequencyUnit.Hz).Value), value);
            results.AddRange(rsp2.Content);
            if (!rsp2.IsCorrect)
                return new iResponse(results, rsp2.ErrorCode);
            return new iResponse(results);
        }
        #endregion

        #region GetSourceValue
        /// <summary>
        /// Fluke5700设备的 GetSourceValue 接口
        /// </summary>
        /// <returns>输出源数值和单位</returns>
        public iResponse<ValueAndUnit> GetSourceValue()
        {
            // The typed setters use this to learn the present function before they write.
            AnalyseReturnValueHandler_Fluke<ValueAndUnit> validation = delegate(string returnValue, out ValueAndUnit result, out iErrorCode errorCode)
            {
                result = ValueAndUnit.Empty;
                errorCode = iErrorCode.Empty;
                string[] strs = returnValue.Split(',');
                if (strs.Length < 3)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                else
                {
                    double dcVal = double.NaN;
                    double acVal = double.NaN;
                    // Both the value field and the frequency field must parse. If either fails,
                    // the result is Fault3001.
                    if (iAnalyzer.ICStringToDouble(strs[0], out dcVal) && iAnalyzer.ICStringToDouble(strs[2], out acVal))
                    {
                        // A frequency above 0.000001 marks an AC output: the result becomes the
                        // frequency with unit "Hz" and the amplitude is dropped. So "5,V,10" gives
                        // 10 Hz, while "0.02,A,0" gives 0.02 with unit A.
                        if (acVal > 0.000001)
                            result = new ValueAndUnit(acVal, "Hz");
                        else
                            result = new ValueAndUnit(dcVal, strs[1]);
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                }
            };

            return OnExecute(validation, "OUT?");
        }

        /// <summary>
        /// Fluke5700设备的 GetSourceValues 接口
        /// </summary>
        /// <returns>输出源数值和单位</returns>
        public iResponse<List<ValueAndUnit>> GetSourceValues()
        {
            // Returns two entries: the value with its unit field, then either the frequency in Hz
            // or ValueAndUnit.Empty when the frequency is 0.000001 or below. So "5,V,10" gives [5
            // V, 10 Hz].
            AnalyseReturnValueHandler_Fluke<List<ValueAndUnit>> validation = delegate(string returnValue, out List<ValueAndUnit> results, out iErrorCode errorCode)
            {
                results = new List<ValueAndUnit>();
                errorCode = iErrorCode.Empty;
                string[] strs = returnValue.Split(',');
                if (strs.Length < 3)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                else
                {
                    double dcVal = double.NaN;
                    double acVal = double.NaN;
                    if (iAnalyzer.ICStringToDouble(strs[0], out dcVal) && iAnalyzer.ICStringToDouble(strs[2], out acVal))
                    {
                        results.Add(new ValueAndUnit(dcVal,strs[1]));
                        if (acVal > 0.000001)
                            results.Add(new ValueAndUnit(acVal, "Hz"));
                        else
                            results.Add(ValueAndUnit.Empty);
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                }
            };
            return OnExecute(validation, "OUT?");
        }
        #endregion

        #region SetSourceValue
        /// <summary>
        /// 设置输出电压
        /// </summary>
        /// <param name="sourceValue">输出量</param>
        /// <returns>执行结果</returns>
        public iResponse SetSourceValue(double sourceValue)
        {
            // A bare number is written, so the check compares only the value field and looks at
            // the unit only to see whether it is OHM.
            AnalyseReturnValueHandler_Fluke_Check<Double> validation = (string returnValue, double parameter, out iErrorCode errorCode) =>
            {
                errorCode = iErrorCode.Empty;
                string[] strs = returnValue.Split(',');
                if (strs.Length < 3)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                else
                {
                    double val = double.NaN;
                    if (iAnalyzer.ICStringToDouble(strs[0], out val))
                    {
                        if (strs[1] == "OHM")
                        {
                            // For resistance, the read-back passes when its magnitude is below
                            // twice the request: a request of 100 with a reply of 150 gives 1.5
                            // and passes. A request of 0 makes the ratio infinite or NaN, which
                            // never passes, so only the absolute test below remains.
                            if (Math.Abs(val / parameter) < 2)
                                return true;
                        }
                        // Otherwise the value must match within 0.000001 in absolute terms, so 1.0
                        // requested with 1.0000005 read back passes.
                        if (Math.Abs(val - parameter) < 0.000001)
                            return true;
                    }
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            // No unit is sent, so the instrument keeps its present function and unit. The number
            // is written in the invariant number format.
            return OnExecute(validation, string.Format(CultureInfo.InvariantCulture, "OUT {0};OUT?", sourceValue), sourceValue);
        }
        #endregion

        #region GetCurrentRange
        /// <summary>
        /// 获得源当前范围
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetCurrentRange()
        {
            // Any non-empty RANGE? reply is returned as it stands, without parsing. An empty reply
            // gives Fault2001.
            AnalyseReturnValueHandler_Fluke<string> validation = delegate(string returnValue, out string result, out iErrorCode errorCode)
            {
                if (string.IsNullOrEmpty(returnValue))
                {
                    result = string.Empty;
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                else
                {
                    result = returnValue;
                    errorCode = iErrorCode.Empty;
                    return true;
                }
            };

            return OnExecute(validation, "RANGE?");
        }
        #endregion

        /// <summary>
        /// 设置工作状态为远程控制状态
        /// </summary>
        public void SetRemoteState()
        {
            // Calls the base Execute and discards its result, so a failed send is not reported to
            // the caller.
            base.Execute("REMOTE");
        }

        #region Private Method

        /// <summary>
        /// 获得Fluke5700的ISR读回值
        /// </summary>
        /// <returns>ISR读回值</returns>
        private iResponse<ISR> GetISR()
        {
            // Reads the ISR? reply as a decimal integer and spreads its bits over a 64-byte
            // buffer. That buffer is then marshalled into the ISR structure, whose layout decides
            // which bytes feed which flags.
            List<iResult> results = new List<iResult>();
            ISR isr = new ISR();
            iResult rst = Execute("ISR?");
            results.Add(rst);
            // A failed query gives Fault0000 with a default ISR. A reply that int.TryParse rejects
            // gives Fault3001.
            if (!rst.IsCorrect)
                return new iResponse<ISR>(results, iErrorCode.Fault0000, isr);
            int num = 0;
            if (!int.TryParse(rst.GetResultString(), out num))
                return new iResponse<ISR>(results, iErrorCode.Fault3001, isr);
            // The loop makes sixteen passes of four bytes each. Bit 0 of the value fills bytes 60
            // to 63, bit 1 fills bytes 56 to 59, and so on back to bit 15 in bytes 0 to 3. For
            // example, 5 (binary 101) sets bytes 60 to 63 and 52 to 55 to 1 and leaves 56 to 59 at
            // 0. Bits above 15 are never read.
            byte[] bitsbytes = new byte[64];
            for (int i = 0; i < bitsbytes.Length; i += 4)
            {
                int bit = num & 0x1;
                bitsbytes[bitsbytes.Length - i - 1] = (byte)bit;
                bitsbytes[bitsbytes.Length - i - 2] = (byte)bit;
                bitsbytes[bitsbytes.Length - i - 3] = (byte)bit;
                bitsbytes[bitsbytes.Length - i - 4] = (byte)bit;
                num >>= 1;
            }

            Type obj = typeof(ISR);
            int rawsize = Marshal.SizeOf(obj);
            // The unmanaged buffer is released in the finally block even if marshalling throws.
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            try
            {
                Marshal.Copy(bitsbytes, 0, buffer, bitsbytes.Length);
                isr = (ISR)Marshal.PtrToStructure(buffer, obj);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
            return new iResponse<ISR>(results, isr);
        }

        /// <summary>
        /// 获得Fluke5700的ESR读回值
        /// </summary>
        /// <returns>ESR读回值</returns>
        private iResponse<ESR> GetESR()
        {
            // Decodes the *ESR? reply into the ESR structure in the same way GetISR decodes its
            // reply, with the same error codes on failure.
            List<iResult> results = new List<iResult>();
            ESR esr = new ESR();
            iResult rst = Execute("*ESR?");
            results.Add(rst);
            if (!rst.IsCorrect)
                return new iResponse<ESR>(results, iErrorCode.Fault0000, esr);
            int num = 0;
            if (!int.TryParse(rst.GetResultString(), out num))
                return new iResponse<ESR>(results, iErrorCode.Fault3001, esr);
            byte[] bitsbytes = new byte[64];
            for (int i = 0; i < bitsbytes.Length; i += 4)
            {
                int bit = num & 0x1;
                bitsbytes[bitsbytes.Length - i - 1] = (byte)bit;
                bitsbytes[bitsbytes.Length - i - 2] = (byte)bit;
                bitsbytes[bitsbytes.Length - i - 3] = (byte)bit;
                bitsbytes[bitsbytes.Length - i - 4] = (byte)bit;
                num >>= 1;
            }

            Type obj = typeof(ESR);
            int rawsize = Marshal.SizeOf(obj);
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            try
            {
                Marshal.Copy(bitsbytes, 0, buffer, bitsbytes.Length);
                esr = (ESR)Marshal.PtrToStructure(buffer, obj);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
            return new iResponse<ESR>(results, esr);
        }
        /// <summary>
        /// 是否有故障(EXE或CME或DDE)
        /// </summary>
        /// <param name="results">通信结果</param>
        /// <returns>是否有故障:是 true;否false</returns>
        public bool IsFault(out List<iResult> results)
        {
            // A failed ESR read returns false, so a communication failure is reported as no fault.
            // results then holds that failed exchange.
            iResponse<ESR> rsp = GetESR();
            results = rsp.Content;
            if (!rsp.IsCorrect)
                return false;
            // While EXE or CME stays set, ESR is read again, up to 11 more reads. The method
            // returns true whether or not the flags cleared, and results keeps only the exchange
            // from the last read.
            if (rsp.Result.EXE || rsp.Result.CME)
            {
                int count = 0;
                do
                {
                    rsp = GetESR();
                    results = rsp.Content;
                    count++;
                    if (count > 10)
                    {
                        break;
                    }
                } while ((rsp.Result.EXE || rsp.Result.CME));
                return true;
            }
            else if (rsp.Result.DDE)
            {
                // DDE alone counts as a fault, and no further reads are made.
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region 设置设备配置参数
		
		/// <summary>
        /// Fluke5700设备复位操作
        /// </summary>
        /// <returns>设备执行结果</returns>
        public iResponse ResetConfig()
        {
            List<iResult> results = new List<iResult>();
            // *RST resets the instrument settings. Its result is wrapped without any check of the
            // state afterwards.
            iResult operationresult = ExetuteNonQuery("*RST");
            results.Add(operationresult);
            return new iResponse(results);
        }

        /// <summary>
        /// 打开/关闭外部接口
        /// </summary>
        /// <param name="isOpen">是否打开</param>
        /// <returns></returns>
        public iResponse SetEXTGUARDState(bool isOpen)
        {
            // Sends EXTGUARD ON or EXTGUARD OFF and wraps the single result, with no read-back.
            string strCmd = "";
            if (isOpen)
            {
                strCmd = "EXTGUARD ON";
            }
            else
            {
                strCmd = "EXTGUARD OFF";
            }
            List<iResult> results = new List<iResult>();
            iResult result = ExetuteNonQuery(strCmd);
            results.Add(result);
            return new iResponse(results);
        }
        #endregion

        #region FlukeBaseDevice

        /// <summary>
        /// 判断设备是否存在
        /// </summary>
        /// <returns>True：存在，False：不存在</returns>
        public override bool IsExist()
        {            
            // The device exists only when *IDN? returns at least four fields and the joined first
            // two fields pass isFluke5700. Any failure gives false.
            iResponse<string> rstVersion = GetDevType();
            if (rstVersion.IsCorrect)//读到不为空，判断读到的设备类型是否为Fluke57系列
            {               
                if (isFluke5700(rstVersion.Result))
                {
                    return true;
                }
                else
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
        /// 获取设备型号信息
        /// </summary>
        /// <returns>型号信息</returns>
        public override string GetName()
        {
            iResponse<string> rstVersion = GetDevType();
            if (rstVersion.IsCorrect)
            {
                // A successful read also overwrites Name, replacing the default set at
                // construction.
                Name = rstVersion.Result;
                return rstVersion.Result;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取序列号
        /// </summary>
        /// <returns>序列号</returns>
        public override string GetSN()
        {
            iResponse<string> rstSN = GetSerialNumber();
            if (rstSN.IsCorrect)
            {
                // Stores the serial number in SN. On failure SN keeps its previous value and an
                // empty string is returned.
                SN = rstSN.Result;
                return rstSN.Result;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 根据出错信息返回错误信息
        /// </summary>
        /// <param name="errMsg">设备返回的错误信息</param>
        /// <returns>设备故障信息</returns>
        protected iErrorCode GetDeviceErrorCode(string errMsg)
        {
            // Splits on colons into code and text, so "12:Bad value" gives code 12 with text Bad
            // value. With more colons the rest is dropped, and text without a colon gets an empty
            // message.
            string[] strs = errMsg.Split(':');
            if (strs.Length > 1)
                return new iErrorCode(strs[0], strs[1]);
            else if (strs.Length > 0)
                return new iErrorCode(strs[0], "");
            else
                return iErrorCode.Fault2005;
        }

        /// <summary>
        /// Virtual, so a derived class may replace the check. The match ignores case through
        /// ToUpper and finds FLUKE57 anywhere in the text.
        /// </summary>
        public virtual bool isFluke5700(string versionPrefix)
        {
            if (versionPrefix.ToUpper().Contains("FLUKE57"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion
    }

    #endregion 
}
