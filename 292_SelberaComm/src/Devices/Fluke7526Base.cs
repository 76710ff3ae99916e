/*
 * Drives a calibrator, one whose identity reply contains "7526", over a serial port or an IP link,
 * and turns its text replies into typed results. Most query operations build one command string,
 * often several commands joined by semicolons, and pass it with a private parser delegate to the
 * inherited OnExecute. The parser receives the reply text, returns success, and fills a result and
 * an iErrorCode. Write-only steps go through ExetuteNonQuery, and their iResult objects are
 * gathered into an iResponse, sometimes with fixed 500 ms pauses and a closing OUT? read-back.
 * Measuring follows a set-then-read order: a Set... method picks the function, then a
 * GetMeasureValue_... call reads VAL? with a parser that knows which comma fields to use. Replies
 * starting with "Fault" are turned into error codes by GetDeviceErrorCode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.Fluke7526;
using Selbera.Comm.Devices.Fluke7526.Data;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Thermology;
using Selbera.Domain.Mechanics;


namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Fluke7526设备型号
    /// </summary>
    [Serializable]
    public class Fluke7526Base : FlukeBaseDevice, IDevTypeModifiable, ISerialNumberModifiable, IOperationStateModifiable, IVersionStringReadable
    {
        #region 构造函数

        /// <summary>
        /// Like every constructor here, this one passes its arguments straight to the base class
        /// and then runs ConstructDefaultInfo, so the Fluke7526 defaults are applied after the base
        /// has finished its own setup.
        /// </summary>
        public Fluke7526Base(System.Net.IPAddress ipAddress, int port, 
            bool isConnectionOriented) : base(ipAddress, port, 
            isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public Fluke7526Base(System.Net.IPAddress ipAddress, int port) : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }


        /// <summary>
        /// Explicit serial settings go to the base, but ConstructDefaultInfo afterwards still
        /// registers 9600 baud, 8 data bits, one stop bit and no parity as the default comm
        /// settings, whatever values were passed here.
        /// </summary>
        public Fluke7526Base(string serialPortName, int baudrate, int databits, System.IO.Ports.StopBits stopBits, System.IO.Ports.Parity parity) : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Only the port name is given, so the base receives the same 9600 baud, 8 data bits, one
        /// stop bit, no parity settings that ConstructDefaultInfo registers again right after.
        /// </summary>
        public Fluke7526Base(string serialPortName) : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, System.IO.Ports.StopBits.One , System.IO.Ports.Parity.None))
        {
            ConstructDefaultInfo();
        }

        public Fluke7526Base(CommSettings settings) : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Wraps an existing communication client; the defaults are applied exactly as in the other
        /// constructors.
        /// </summary>
        public Fluke7526Base(ICommClient commInstance) : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造方法调用之后立即调用的内部构造方法，用于构造Fluke7526的默认属性
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Runs once at the end of every constructor. Because it runs after the base
            // constructor, the values set below replace any the base gave these members, so a
            // change here affects every construction path at once.
            base.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, System.IO.Ports.StopBits.One, System.IO.Ports.Parity.None));
            // Name starts as a fixed label; GetName later overwrites it with the type string read
            // from the device, which is "FLUKE7526A" whenever that read succeeds.
            this.Name = "Fluke7526";
            // SN stays empty until GetSN reads a serial number successfully.
            this.SN = string.Empty;
            this.Tag = new object();
            //默认操作策略
            this.Policy = new iPolicy(1000, 1000, 1);
            // CmdPostfixs holds only the line-feed character (0x0A).
            this.CmdPostfixs = new char[] { (char)0x0A };
            //命令分隔符是分号

            this.RetryCount = 3;
            this.RetryTimeSpan = 300;
        }

        #endregion

        #region IDevTypeModifiable 接口
        /// <summary>
        /// 获取设备类型；设备在连接成功之后能立即获取该属性，该属性用于判断设备连接是否正常，如果设备连接是正常的，该方法将返回正常而不会是空
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetDevType()
        {
            // Sends the identity query twice in one command string and lets AnalyseDevType reduce
            // the reply to a fixed type string. IsExist and GetName both depend on this call, so
            // changing the command or the parser changes connection detection and the stored Name.
            AnalyseReturnValueHandler_Fluke<string> analyseHandler
                = new AnalyseReturnValueHandler_Fluke<string>(AnalyseDevType);
            return base.OnExecute<string>(analyseHandler,
                "*IDN?;*IDN?");
        }
        /// <summary>
        /// Fluke设备不允许写入设备类型，保留该方法仅为了实现接口功能
        /// </summary>
        /// <returns></returns>
        [Obsolete("Fluke设备不允许写入设备类型，保留该方法仅为了实现接口功能", true)]
        public iResponse SetDevType(string type)
        {
            // The Obsolete attribute has its error flag set, so any compiled call to this method
            // fails to build; the body only returns a new iResponse and never contacts the device.
            return new iResponse();
        }
        /// <summary>
        /// 解析设备类型
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private bool AnalyseDevType(string returnValue,out string result,out iErrorCode errorCode)
        {
            // Result stays empty on every failing path. A reply starting with "Fault" becomes a
            // device error code. A reply without "7526A" fails with errorCode left Empty, so
            // callers see failure without a code. Any reply containing "7526A" yields the fixed
            // text "FLUKE7526A", not the reply itself.
            result = string.Empty;
            errorCode = iErrorCode.Empty;
            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }
            else//没有出错
            {
                if (returnValue.Contains("7526A"))
                {
                    result = "FLUKE7526A";
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        #endregion

        #region ISerialNumberModifiable 接口
        /// <summary>
        /// 获取设备的SN号
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetSerialNumber()
        {
            // Uses the same doubled identity query as GetDevType but parses it with
            // AnalyseGetSerialNumber, which takes a comma field of the reply instead of a fixed
            // string.
            AnalyseReturnValueHandler_Fluke<string> analyseHandler
                = new AnalyseReturnValueHandler_Fluke<string>(AnalyseGetSerialNumber);
            return base.OnExecute<string>(analyseHandler,
                "*IDN?;*IDN?");
        }
        /// <summary>
        /// Fluke设备不允许写入SN号，保留该方法仅为了实现接口功能
        /// </summary>
        /// <returns></returns>
        [Obsolete("Fluke设备不允许写入SN号，保留该方法仅为了实现接口功能", true)]
        public iResponse SetSerialNumber(string code)
        {
            return new iResponse();
        }
        /// <summary>
        /// 解析设备SN号
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private bool AnalyseGetSerialNumber(string returnValue, out string result, out iErrorCode errorCode)
        {
            // The reply is accepted when it contains "7526" or "3001". The serial number is the
            // third comma-separated field, taken as is without trimming, so "a,b,c,d" gives "c". A
            // reply that mentions neither text falls through to a false return with errorCode
            // Empty.
            result = string.Empty;
            errorCode = iErrorCode.Empty;
            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }
            else
            {
               if((returnValue.Contains("7526") ||returnValue.Contains("3001")))
                {
                    result = returnValue.Split(',')[2];
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region IOperationStateModifiable 接口
        /// <summary>
        /// 获取操作状态
        /// </summary>
        /// <returns></returns>
        public iResponse<OperateStandbyState> GetOperationState()
        {
            // Queries OPER? twice in one command and maps the reply to Standby or Operate through
            // AnalyseGetOperationState.
            AnalyseReturnValueHandler_Fluke<OperateStandbyState> analyseHandler
                = new AnalyseReturnValueHandler_Fluke<OperateStandbyState>(AnalyseGetOperationState);
            return base.OnExecute<OperateStandbyState>(analyseHandler,
                "OPER?;OPER?");
        }
        /// <summary>
        /// 设置操作状态
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetOperationState(OperateStandbyState state)
        {
            // Any value other than Operate, including a value outside the enum, is treated as a
            // request for Standby.
            if (state == OperateStandbyState.Operate)
                return Operate();
            else
                return Standby();
        }
        /// <summary>
        /// 设置操作状态
        /// </summary>
        /// <returns></returns>
        public iResponse Operate()
        {
            // Sends the operate command twice, then two state queries. The check handler receives
            // OperateStandbyState.Operate as its parameter and accepts the reply only if it
            // contains that enum's integer value as text. On success the handler also issues an
            // OUT? query before returning.
            AnalyseReturnValueHandler_Fluke_Check<OperateStandbyState> analyseHandler
                = new AnalyseReturnValueHandler_Fluke_Check<OperateStandbyState>(AnalyseSetValueToDevice_Oper);
            return OnExecute<OperateStandbyState>(analyseHandler,
                "OPER;OPER;OPER?;OPER?",
                OperateStandbyState.Operate);
        }

        /// <summary>
        /// 设置操作状态
        /// </summary>
        /// <returns></returns>
        public iResponse Standby()
        {
            // Mirrors Operate with STBY. The reply must contain the integer value of
            // OperateStandbyState.Standby as text.
            AnalyseReturnValueHandler_Fluke_Check<OperateStandbyState> analyseHandler
                = new AnalyseReturnValueHandler_Fluke_Check<OperateStandbyState>(AnalyseSetValueToDevice_Stby);
            return OnExecute<OperateStandbyState>(analyseHandler,
                "STBY;STBY;OPER?;OPER?",
                OperateStandbyState.Standby); 
        }

        /// <summary>
        /// 解析操作状态返回值
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private bool AnalyseGetOperationState(string returnValue, out OperateStandbyState result, out iErrorCode errorCode)
        {
            // -1 is a placeholder outside the named states, and it stays in result whenever the
            // method returns false.
            result =(OperateStandbyState) (-1);
            errorCode = iErrorCode.Empty;

            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }
            else//没有出错
            {
                // The test for "0" runs before the test for "1", so any reply containing a zero is
                // read as Standby, even one that also contains a one. A reply with neither digit
                // fails with Fault3001.
                if (returnValue.Contains("0"))
                {
                    result = OperateStandbyState.Standby;
                }
                else if(returnValue.Contains("1"))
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
        }
        /// <summary>
        /// 处理对设备进行写入的返回值，以判定写入是否正确,是否操作
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="parameter"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private bool AnalyseSetValueToDevice_Oper(string returnValue, OperateStandbyState parameter, out iErrorCode errorCode)
        {
            // Success needs no "Fault" prefix and the text form of (int)parameter somewhere in the
            // reply. A reply without it gives Fault3001.
            errorCode = iErrorCode.Empty;

            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }
            else
            {
                //"1,1"说明操作是成功的 
                if (!returnValue.Contains(((int)parameter).ToString()))
                {
                    errorCode = iErrorCode.Fault3001;
                    return false;
                }
                else
                {
                    //必须执行，否则会导致下一层的解析错误
                    GetSourceValue();
                    // The iResponse returned by the GetSourceValue call just above is not kept, so
                    // the outcome of that OUT? query does not change this true result.
                    return true;
                }                
            }
        }
        /// <summary>
        /// 处理对设备进行写入的返回值，以判定写入是否正确，是否待机
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="parameter"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private bool AnalyseSetValueToDevice_Stby(string returnValue, OperateStandbyState parameter, out iErrorCode errorCode)
        {
            // Same checks as the operate handler: a "Fault" prefix yields the device code, and
            // otherwise the reply must contain (int)parameter as text.
            errorCode = iErrorCode.Empty;

            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }
            else
            {
                if (!returnValue.Contains(((int)parameter).ToString()))
                {
                    errorCode = iErrorCode.Fault3001;
                    return false;
                }
                else
                {
                    //必须执行，否则会导致下一层的解析错误
                    GetSourceValue();
                    // As in the operate handler, the OUT? result fetched just above is not used
                    // and true is returned.
                    return true;
                }
            }
        }

   
        #endregion

        #region ISourceValueModifiable 接口
        /// <summary>
        /// 从设备里获取校准数值
        /// </summary>
        /// <returns></returns>
        public iResponse<ValueAndUnit> GetSourceValue()
        {
            // Sends a single OUT? and parses it with AnalyseGetSourceValue, which accepts either a
            // short value,unit reply or a longer one whose fifth field can turn the result into a
            // frequency. The operate and standby handlers also call this after a confirmed state
            // change.
            AnalyseReturnValueHandler_Fluke<ValueAndUnit> analyseHandler
                = new AnalyseReturnValueHandler_Fluke<ValueAndUnit>(AnalyseGetSourceValue);
            return OnExecute<ValueAndUnit>(analyseHandler, "OUT?");

        }

        /// <summary>
        /// 设置设备里的校准数值
        /// </summary>
        /// <param name="sourceValue"></param>
        /// <returns></returns>
        public iResponse SetSourceValue(double sourceValue)
        {
            // Writes the value and reads it back in one command string. SetSourceValue(5) sends
            // "OUT 5;OUT?", and AnalyseSetSourceValue then needs the first field of the reply to
            // be within 1e-06 of 5. No unit is appended to the value.
            AnalyseReturnValueHandler_Fluke_Check<double> analyseHandler
                = new AnalyseReturnValueHandler_Fluke_Check<double>(AnalyseSetSourceValue);
            return OnExecute<double>(analyseHandler, string.Format("OUT {0};OUT?", sourceValue), sourceValue);
        }
        /// <summary>
        /// 获取设备版本
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetVersion()
        {
            // A single identity query; AnalyseVersion returns the fourth comma-separated field of
            // the reply.
            AnalyseReturnValueHandler_Fluke<string> analyseHandler
                = new AnalyseReturnValueHandler_Fluke<string>(AnalyseVersion);
            return base.OnExecute<string>(analyseHandler, "*IDN?");
        }
        #region print RTD
        public iResponse TransformRTD_Types(RTD_Types type)
        {
            // Sets the RTD type by the enum's name and then queries it twice; RTD_Types.OHMS_HIGH
            // sends "RTD_TYPE OHMS_HIGH;RTD_TYPE?;RTD_TYPE?". AnalyseSetCommand accepts any
            // non-empty reply without a "Fault" prefix, so the type read back is not compared with
            // the one requested.
            AnalyseReturnValueHandler_Fluke analyseHandler
                = new AnalyseReturnValueHandler_Fluke(AnalyseSetCommand);
            return base.OnExecute(analyseHandler,
                string.Format("RTD_TYPE {0};RTD_TYPE?;RTD_TYPE?", type.ToString()));
        }

        public void TransformRTD( )
        {
            // Switches the temperature sensor type to RTD through ExetuteNonQuery; the call's
            // result is not returned to the caller.
            this.ExetuteNonQuery("TSENS_TYPE RTD");

        }

        
        public iResponse Source_OHM(double value)
        {
            // Sources a resistance and queries OUT? twice; Source_OHM(100) sends "OUT 100
            // OHM;OUT?;OUT?". AnalyseSource_OHM accepts the reply when its first field is numeric
            // and its second contains "OHM". The number is not compared with value.
            AnalyseReturnValueHandler_Fluke analyseHandler
                = new AnalyseReturnValueHandler_Fluke(AnalyseSource_OHM);
            return base.OnExecute(analyseHandler,
                string.Format("OUT {0} OHM;OUT?;OUT?", value.ToString()));            
        }

        public iResponse Source_CEL(double value)
        {
            // Celsius counterpart of Source_OHM: the reply passes when its first field parses as a
            // number and its second contains "CEL".
            AnalyseReturnValueHandler_Fluke analyseHandler
                = new AnalyseReturnValueHandler_Fluke(AnalyseSource_CEL);
            return base.OnExecute(analyseHandler,
               string.Format("OUT {0} CEL;OUT?;OUT?", value.ToString()));            
        }
        
        public iResponse SetMeasure_CELState()
        {
            // RTD_MEAS is sent first as a separate non-query, and its result is not kept. Then
            // RTD_TYPE PT385_100 goes through OnExecute, and AnalyseRTD_Type succeeds only if the
            // reply contains "PT385_100". The string.Format call has no arguments and simply
            // returns the literal.
            this.ExetuteNonQuery("RTD_MEAS");
            AnalyseReturnValueHandler_Fluke analyseHandler
                = new AnalyseReturnValueHandler_Fluke(AnalyseRTD_Type);

            return base.OnExecute(analyseHandler,
                string.Format("RTD_TYPE PT385_100"));            
        }

        #endregion
        
        public iResponse<Temperature> GetMeasureValue_CEL()
        {
            // Reads VAL? and returns a Celsius Temperature built by AnalyseTemperature from the
            // third and fourth comma fields. A fourth field containing "OVER", or one without
            // "CEL", counts as a failure.
            AnalyseReturnValueHandler_Fluke<Temperature> analyseHandler
                = new AnalyseReturnValueHandler_Fluke<Temperature>(AnalyseTemperature);
            return base.OnExecute<Temperature>(analyseHandler, "VAL?");            
        }
        #region print -- KTC
        
        public iResponse Source_KTC(double value)
        {
            // Builds a type K thermocouple output in steps: thermocouple type K, internal
            // reference, TC measure mode, then the output value in CEL. Each step is a separate
            // non-query followed by a 500 ms pause, so the call blocks for at least two seconds
            // before reading OUT? back. Every step's iResult is collected in order.
            List<iResult> results = new List<iResult>();
            results.Add(this.ExetuteNonQuery("TC_TYPE K"));
            System.Threading.Thread.Sleep(500);
            results.Add(this.ExetuteNonQuery("TC_REF INT"));
            System.Threading.Thread.Sleep(500);
            results.Add(this.ExetuteNonQuery("TC_MEAS"));
            System.Threading.Thread.Sleep(500);            
            // The value is appended with double.ToString(), so 25.5 becomes "OUT 25.5 CEL" under a
            // culture whose decimal separator is a point.
            results.Add(this.ExetuteNonQuery("OUT " + value.ToString() + " " + "CEL"));

            System.Threading.Thread.Sleep(500);

            AnalyseReturnValueHandler_Fluke analyseHandler
                = new AnalyseReturnValueHandler_Fluke(this.AnalyseSource_KTC );
            iResponse response = base.OnExecute(analyseHandler, "OUT?");
            // The read-back results are appended after the write results. Only the read-back's
            // ErrorCode is passed on when it fails, so the returned response lists every step but
            // carries the OUT? failure code.
            results.AddRange(response.Content);
            if (!response.IsCorrect) return new iResponse(results, response.ErrorCode);
            return new iResponse(results);
           

        }

        public iResponse Source_V(double value)
        {
            // Writes the output in volts, waits 500 ms, then checks OUT? with AnalyseSource_V. The
            // write's iResult and the read-back results are returned together, with the
            // read-back's error code when it fails.
            List<iResult> results = new List<iResult>();
            results.Add(this.ExetuteNonQuery("OUT " + value.ToString() + " " + "V"));
            System.Threading.Thread.Sleep(500);
            AnalyseReturnValueHandler_Fluke analyseHandler
                = new AnalyseReturnValueHandler_Fluke(this.AnalyseSource_V );
            iResponse response = base.OnExecute(analyseHandler, "OUT?");
            results.AddRange(response.Content);
            if (!response.IsCorrect) return new iResponse(results, response.ErrorCode);
            return new iResponse(results);
        }

        public iResponse Source_mV(double value)
        {
            // Same write, pause and read-back pattern as Source_V with the mV suffix;
            // AnalyseSource_mV accepts a reply in either mV or V.
            List<iResult> results = new List<iResult>();
            results.Add(this.ExetuteNonQuery("OUT " + value.ToString() + " " + "mV"));
            System.Threading.Thread.Sleep(500);
            AnalyseReturnValueHandler_Fluke analyseHandler
                = new AnalyseReturnValueHandler_Fluke(this.AnalyseSource_mV );
            iResponse response = base.OnExecute(analyseHandler, "OUT?");
            results.AddRange(response.Content);
            if (!response.IsCorrect) return new iResponse(results, response.ErrorCode);
            return new iResponse(results);
        }

        public iResponse Source_mA(double value)
        {
            // Same pattern with the mA suffix; AnalyseSource_mA accepts a reply whose unit field
            // contains "mA" or just "A".
            List<iResult> results = new List<iResult>();
            results.Add(this.ExetuteNonQuery("OUT " + value.ToString() + " " + "mA"));
            System.Threading.Thread.Sleep(500);
            AnalyseReturnValueHandler_Fluke analyseHandler
                = new AnalyseReturnValueHandler_Fluke(this.AnalyseSource_mA );
            iResponse response = base.OnExecute(analyseHandler, "OUT?");
            results.AddRange(response.Content);
            if (!response.IsCorrect) return new iResponse(results, response.ErrorCode);
            return new iResponse(results);
        }

        public iResponse SetMeasure_KTC_State()
        {
            // Selects type K with internal reference back to back, pauses 500 ms, selects TC
            // measurement and pauses again, about one second in all. Nothing is read back, and the
            // three non-query results are returned as they are. GetMeasureValue_KTC is the
            // matching read.
            List<iResult> results = new List<iResult>();
            results.Add(this.ExetuteNonQuery("TC_TYPE K"));
            results.Add(this.ExetuteNonQuery("TC_REF INT"));
            //目前采用内部补偿方式进行测试
            System.Threading.Thread.Sleep(500);
            results.Add(this.ExetuteNonQuery("TC_MEAS"));
            System.Threading.Thread.Sleep(500);
            return new iResponse(results);
        }
        #endregion

        public iResponse<Temperature> GetMeasureValue_KTC()
        {
            // Reads VAL? after SetMeasure_KTC_State; AnalyseTemperature_KTC applies the same field
            // rules as AnalyseTemperature.
            AnalyseReturnValueHandler_Fluke<Temperature> analyseHandler
                = new AnalyseReturnValueHandler_Fluke<Temperature>(AnalyseTemperature_KTC );
            return base.OnExecute<Temperature>(analyseHandler, "VAL?");
        }

        #endregion

        #region 方法集
        /// <summary>
        /// 重启 Fluke7526
        /// </summary>
        public void Reset()
        {
            // Sends *RST and blocks for 500 ms before returning. No reply is read, and the result
            // of the send is not kept.
            ExetuteNonQuery("*RST");
            System.Threading.Thread.Sleep(500);
        }
        /// <summary>
        /// 设置测量类型
        /// </summary>
        /// <param name="measurementType"></param>
        /// <returns></returns>
        public iResponse SetMeasurementType(Fluke7526.MeasurementType measurementType)
        {
            // Maps the four listed measurement types to their command words, so DC100V sends
            // "ISO_MEAS DC100V". Any other value leaves the word empty, and "ISO_MEAS " is then
            // sent with nothing after it.
            string measurementTypeStr = string.Empty;
            switch (measurementType)
            {
                case Fluke7526.MeasurementType.DC10V:
                    measurementTypeStr = "DC10V"; 
                    break;
                case Fluke7526.MeasurementType.DC100V:
                    measurementTypeStr = "DC100V";
                    break;
                case Fluke7526.MeasurementType.DCI:
                    measurementTypeStr = "DCI";
                    break;
                case Fluke7526.MeasurementType.PRESSURE:
                    measurementTypeStr = "PRESSURE";
                    break;
                default:
                    break;
            }

            // Only the non-query result is returned; the device is not asked to confirm the new
            // mode.
            List<iResult> response = new List<iResult>() { this.ExetuteNonQuery("ISO_MEAS " + measurementTypeStr) };
            return new iResponse(response);
        }
        /// <summary>
        /// 设置测量类型为DCI
        /// </summary>
        /// <returns></returns>
        public iResponse SetDCIMeasurementType()
        {
            // Loop power is switched off before the type is set to DCI. If that step's response is
            // not correct, the DCI command is never sent and the loop-power response is returned
            // instead.
            iResponse disablesLoopPowerResult = DisablesLoopPower();
            if (disablesLoopPowerResult.IsCorrect)
            {
                return SetMeasurementType(Fluke7526.MeasurementType.DCI);
            }
            else
            {
                return disablesLoopPowerResult;
            }
        }

        /// <summary>
        /// 设置测量类型为RTD
        /// </summary>
        /// <returns></returns>
        public iResponse SetRTDMeasurementType(RTD_Types rTD_Type)
        {
            // Sets Celsius RTD measurement and the RTD type in one command string, using the
            // enum's name: OHMS_HIGH gives "RTD_MEAS CEL;RTD_TYPE OHMS_HIGH".
            // SetSwitchMeasurementType reuses this method.
            List<iResult> response = new List<iResult>() { this.ExetuteNonQuery(string.Format("RTD_MEAS CEL;RTD_TYPE {0}",rTD_Type)) };
            return new iResponse(response);
        }

        /// <summary>
        /// 设置测量类型为TC
        /// </summary>
        /// <returns></returns>
        public iResponse SetTCMeasurementType(TC_Types tC_Type, ColdJunctionCompensation coldJunctionCompensation)
        {
            // Sends measure mode, cold-junction setting and thermocouple type as one string in
            // that order. With ColdJunctionCompensation.INT the middle part reads "TC_REF INT".
            List<iResult> response = new List<iResult>() { this.ExetuteNonQuery(string.Format("TC_MEAS CEL;TC_REF {0};TC_TYPE {1}", coldJunctionCompensation, tC_Type)) };
            return new iResponse(response);
        }

        /// <summary>
        /// 判断是否处于Hart阶段
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> IsHartOn()
        {
            // HART? and LOOP_POWER? share AnalyseIsStateOn, which reports true only for a reply
            // equal to "ON", ignoring case.
            AnalyseReturnValueHandler_Fluke<bool> analyseHandler
                = new AnalyseReturnValueHandler_Fluke<bool>(AnalyseIsStateOn);
            return base.OnExecute(analyseHandler, "HART?");
        }
        /// <summary>
        /// 打开Hart
        /// </summary>
        /// <returns></returns>
        public iResponse EnablesHart()
        {
            // HART_ON, HART_OFF and the loop-power switches below are non-queries. Each returns a
            // one-item response without reading the state back; IsHartOn and IsLoopPowerOn are the
            // matching reads.
            List<iResult> response = new List<iResult>() { this.ExetuteNonQuery("HART_ON") };
            return new iResponse(response);
        }
        /// <summary>
        /// 关闭Hart
        /// </summary>
        /// <returns></returns>
        public iResponse DisablesHart()
        {
            List<iResult> response = new List<iResult>() { this.ExetuteNonQuery("HART_OFF") };
            return new iResponse(response);
        }

        /// <summary>
        /// 判断是否处于LoopPower阶段
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> IsLoopPowerOn()
        {
            AnalyseReturnValueHandler_Fluke<bool> analyseHandler
                = new AnalyseReturnValueHandler_Fluke<bool>(AnalyseIsStateOn);
            return base.OnExecute(analyseHandler, "LOOP_POWER?");
        }
        /// <summary>
        /// 打开LoopPower
        /// </summary>
        /// <returns></returns>
        public iResponse EnablesLoopPower()
        {
            List<iResult> response = new List<iResult>() { this.ExetuteNonQuery("LOOP_POWER_ON") };
            return new iResponse(response);
        }
        /// <summary>
        /// 关闭LoopPower
        /// </summary>
        /// <returns></returns>
        public iResponse DisablesLoopPower()
        {
            List<iResult> response = new List<iResult>() { this.ExetuteNonQuery("LOOP_POWER_OFF") };
            return new iResponse(response);
        }

        /// <summary>
        /// 压力单位
        /// </summary>
        /// <returns></returns>
        public iResponse<Unit> GetPressureUnit()
        {
            // Queries the pressure unit and parses the whole reply with Unit.TryParse. An
            // unparsable reply gives Fault2003 and Unit.unknown.
            AnalyseReturnValueHandler_Fluke<Unit> analyseHandler
                = new AnalyseReturnValueHandler_Fluke<Unit>(AnalysePressureUnit);
            return base.OnExecute(analyseHandler, "ISO_PRES_UNIT?");
        }
        /// <summary>
        /// 压力单位
        /// </summary>
        /// <returns></returns>
        public iResponse SetPressureUnit(Unit unit)
        {
            // The unit is formatted into the command through its ToString output, so the text sent
            // depends on how Unit renders itself. Nothing is read back.
            List<iResult> response = new List<iResult>() { this.ExetuteNonQuery(string.Format("ISO_PRES_UNIT {0}", unit)) };
            return new iResponse(response);
        }

        /// <summary>
        /// 获取测量值
        /// </summary>
        /// <returns></returns>
        private iResponse<IPhysicalQuantity> GetMeasureValue(AnalyseReturnValueHandler_Fluke<IPhysicalQuantity> analyseHandler)
        {
            // Shared VAL? query for the typed getters below. The handler passed in decides which
            // comma fields are read and which quantity type is built.
            return base.OnExecute(analyseHandler, "VAL?");
        }

        /// <summary>
        /// 获取测量值 -- V
        /// </summary>
        /// <returns></returns>
        public iResponse<IPhysicalQuantity> GetMeasureValue_V()
        {
            // Voltage comes from the first two comma fields, the value and then the unit.
            AnalyseReturnValueHandler_Fluke<IPhysicalQuantity> analyseHandler
                = new AnalyseReturnValueHandler_Fluke<IPhysicalQuantity>(AnalyseMeasureValue_V);
            return GetMeasureValue(analyseHandler);
        }

        /// <summary>
        /// 获取测量值 -- mA
        /// </summary>
        /// <returns></returns>
        public iResponse<IPhysicalQuantity> GetMeasureValue_mA()
        {
            // Current is read from the first two fields and then converted to mA, whatever unit
            // the reply names.
            AnalyseReturnValueHandler_Fluke<IPhysicalQuantity> analyseHandler
                = new AnalyseReturnValueHandler_Fluke<IPhysicalQuantity>(AnalyseMeasureValue_mA);
            return GetMeasureValue(analyseHandler);
        }

        /// <summary>
        /// 获取测量值 -- 压力
        /// </summary>
        /// <returns></returns>
        public iResponse<IPhysicalQuantity> GetMeasureValue_P()
        {
            // Pressure comes from the first two fields, in the unit the reply names.
            AnalyseReturnValueHandler_Fluke<IPhysicalQuantity> analyseHandler
                = new AnalyseReturnValueHandler_Fluke<IPhysicalQuantity>(AnalyseMeasureValue_P);
            return GetMeasureValue(analyseHandler);
        }

        /// <summary>
        /// 获取测量值 -- 欧姆
        /// </summary>
        /// <returns></returns>
        public iResponse<IPhysicalQuantity> GetMeasureValue_OHM()
        {
            // Resistance is read from the third field and accepted only when the fourth is exactly
            // "OHM".
            AnalyseReturnValueHandler_Fluke<IPhysicalQuantity> analyseHandler
                = new AnalyseReturnValueHandler_Fluke<IPhysicalQuantity>(AnalyseMeasureValue_OHM);
            return GetMeasureValue(analyseHandler);
        }

        /// <summary>
        /// 获取测量值 -- 温度
        /// </summary>
        /// <returns></returns>
        public iResponse<IPhysicalQuantity> GetMeasureValue_Temperature()
        {
            // Temperature comes from the third field, in F or C depending on whether the fourth
            // field is FAR or CEL.
            AnalyseReturnValueHandler_Fluke<IPhysicalQuantity> analyseHandler
                = new AnalyseReturnValueHandler_Fluke<IPhysicalQuantity>(AnalyseMeasureValue_Temperature);
            return GetMeasureValue(analyseHandler);
        }

        /// <summary>
        /// 获取测量值 -- mV
        /// </summary>
        /// <returns></returns>
        public iResponse<IPhysicalQuantity> GetMeasureValue_mV()
        {
            // Reads the third and fourth fields, unlike GetMeasureValue_V, which reads the first
            // two; the unit is whatever Unit.TryParse makes of the fourth field.
            AnalyseReturnValueHandler_Fluke<IPhysicalQuantity> analyseHandler
                = new AnalyseReturnValueHandler_Fluke<IPhysicalQuantity>(AnalyseMeasureValue_mV);
            return GetMeasureValue(analyseHandler);
        }

        /// <summary>
        /// 设置校准测量清零
        /// </summary>
        /// <returns></returns>
        public iResponse SetCalibrationMeasureZero(double value = 0)
        {
            // The value is appended only when it is greater than zero. The default 0, or any
            // negative value, sends a bare "ZERO_MEAS", while 2.5 sends "ZERO_MEAS 2.5".
            string command = "ZERO_MEAS";
            if (value > 0)
            {
                command += string.Format(" {0}", value);
            }
            List<iResult> response = new List<iResult>() { this.ExetuteNonQuery(command) };
            return new iResponse(response);
        }
        /// <summary>
        /// 设置温载输出Mode
        /// </summary>
        /// <param name="temperatureMode"></param>
        /// <returns></returns>
        public iResponse SetTemperatureOutputMode(TemperatureMode temperatureMode)
        {
            // None is rejected with Fault4000 before anything is sent. TC and RTD become
            // "TSENS_TYPE TC" and "TSENS_TYPE RTD".
            if (temperatureMode == TemperatureMode.None)
            {
                return new iResponse(null, false, iErrorCode.Fault4000);
            }
            string command = string.Empty;

            switch (temperatureMode)
            {
                case TemperatureMode.TC:
                    command = ParseSetTensTypeCommand("TC");
                    break;
                case TemperatureMode.RTD:
                    command = ParseSetTensTypeCommand("RTD");
                    break;
                default:
                    break;
            }

            // A mode other than None, TC or RTD leaves the command empty, and that empty string is
            // still passed to ExetuteNonQuery.
            List<iResult> response = new List<iResult>() { this.ExetuteNonQuery(command) };
            return new iResponse(response);
        }

        /// <summary>
        /// 获取设置温载输出Mode
        /// </summary>
        /// <returns></returns>
        public iResponse<TemperatureMode> GetTemperatureOutputMode()
        {
            AnalyseReturnValueHandler_Fluke<TemperatureMode> analyseHandler
                = new AnalyseReturnValueHandler_Fluke<TemperatureMode>(AnalyseTemperatureMode);
            // The TSENS_TYPE? reply must be exactly "TC" or "RTD" for AnalyseTemperatureMode to
            // succeed.
            return base.OnExecute(analyseHandler, "TSENS_TYPE?");
        }
        /// <summary>
        /// 切换为TC温载输出
        /// </summary>
        public iResponse ChangeToSource_TC(TC_Types tC_Type, ColdJunctionCompensation coldJunctionCompensation, Temperature temperature)
        {
            // Joins four settings into one semicolon-separated non-query: TSENS_TYPE TC, TC_REF,
            // TC_TYPE, then OUT in Celsius. The temperature is converted to Celsius first, so 77
            // °F gives "OUT 25 CEL". Nothing is read back.
            StringBuilder command = new StringBuilder();
            command.Append(ParseSetTensTypeCommand("TC"));
            command.Append(";");
            command.Append(string.Format("TC_REF {0}", coldJunctionCompensation));
            command.Append(";");
            command.Append(string.Format("TC_TYPE {0}", tC_Type));
            command.Append(";");
            command.Append(string.Format("OUT {0} CEL", temperature.ToUnit(TemperatureUnit.C).Value));
            List<iResult> response = new List<iResult>() { this.ExetuteNonQuery(command.ToString()) };

            return new iResponse(response);
        }

        /// <summary>
        /// 切换为RTD温载输出
        /// </summary>
        public iResponse ChangeToSource_RTD(RTD_Types rTD_Type, Temperature temperature)
        {
            // Same as the TC variant without the reference setting: TSENS_TYPE RTD, RTD_TYPE by
            // enum name, then OUT in Celsius.
            StringBuilder command = new StringBuilder();
            command.Append(ParseSetTensTypeCommand("RTD"));
            command.Append(";");
            command.Append(string.Format("RTD_TYPE {0}", rTD_Type));
            command.Append(";");
            command.Append(string.Format("OUT {0} CEL", temperature.ToUnit(TemperatureUnit.C).Value));
            List<iResult> response = new List<iResult>() { this.ExetuteNonQuery(command.ToString()) };

            return new iResponse(response);
        }

        /// <summary>
        /// 获取温载输出信息
        /// </summary>
        /// <returns></returns>
        public iResponse<TemperatureSourceInfo> GetTemperatureSourceInfo()
        {
            // Asks five queries in one string. AnalyseTemperatureSourceInfo expects one
            // semicolon-separated part per query, in this order, and the TC and RTD parsers read
            // those parts by position, so reordering or adding queries here shifts every index
            // they use.
            AnalyseReturnValueHandler_Fluke<TemperatureSourceInfo> analyseHandler
                = new AnalyseReturnValueHandler_Fluke<TemperatureSourceInfo>(AnalyseTemperatureSourceInfo);
            return base.OnExecute(analyseHandler, "TSENS_TYPE?;TC_REF?;TC_TYPE?;RTD_TYPE?;OUT?");
        }

        /// <summary>
        /// 解析设置TensType命令
        /// </summary>
        /// <param name="temperatureMode"></param>
        /// <returns></returns>
        private string ParseSetTensTypeCommand(string temperatureMode)
        {
            // Builds the sensor-type command prefix used by SetTemperatureOutputMode and both
            // ChangeToSource methods.
            return "TSENS_TYPE " + temperatureMode;
        }
        /// <summary>
        /// 解析TC温载设置
        /// </summary>
        private TemperatureSourceInfo ParseTCTemperatureSourceInfo(string[] result)
        {
            // Reads part 1 as the cold-junction setting (INT or EXT; anything else leaves the
            // property at its default), part 2 as the thermocouple type text, and part 4 as the
            // output value and unit.
            TemperatureSourceInfo temperatureSourceInfo = new TemperatureSourceInfo()
            {
                Mode = TemperatureMode.TC
            };
            switch (result[1])
            {
                case "INT":
                    temperatureSourceInfo.ColdJunctionCompensation = ColdJunctionCompensation.INT;
                    break;
                case "EXT":
                    temperatureSourceInfo.ColdJunctionCompensation = ColdJunctionCompensation.EXT;
                    break;
                default:
                    break;
            }

            temperatureSourceInfo.SourceItemSubType = result[2];

            // Part 4 is split again on commas: the first field is the value, the second the unit.
            // "25,CEL" gives 25 °C and "77,FAR" gives 77 °F. An unparsable value sets
            // Temperature.Empty, while an unknown unit or fewer than two fields leaves Temperature
            // unassigned.
            string[] temperatures = result[4].Split(',');
            if (temperatures != null && temperatures.Length >= 2)
            {
                double value;
                if (DataConverter.ICStringToDouble(temperatures[0], out value))
                {
                    switch (temperatures[1])
                    {
                        case "FAR":
                            temperatureSourceInfo.Temperature = Temperature.Parse(value, TemperatureUnit.F);
                            break;
                        case "CEL":
                            temperatureSourceInfo.Temperature = Temperature.Parse(value, TemperatureUnit.C);
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    temperatureSourceInfo.Temperature = Temperature.Empty;
                }
            }
            // Electric is set to Empty for every thermocouple result, whatever the reply holds.
            temperatureSourceInfo.Electric = PhysicalQuantity.Empty;
            return temperatureSourceInfo;
        }
        /// <summary>
        /// 解析RTD温载设置
        /// </summary>
        private TemperatureSourceInfo ParseRTDTemperatureSourceInfo(string[] result)
        {
            // Skips the TC parts and takes the RTD type text from part 3, then splits part 4 on
            // commas into value and unit.
            TemperatureSourceInfo temperatureSourceInfo = new TemperatureSourceInfo()
            {
                Mode = TemperatureMode.RTD
            };

            temperatureSourceInfo.SourceItemSubType = result[3];

            string[] temperatures = result[4].Split(',');
            if (temperatures != null && temperatures.Length >= 2)
            {
                double value;
                if (DataConverter.ICStringToDouble(temperatures[0], out value))
                {
                    // OHM fills Electric with a resistance and empties Temperature; FAR and CEL do
                    // the reverse. With an unparsable value or an unknown unit, neither property
                    // is assigned here.
                    switch (temperatures[1])
                    {
                        case "FAR":
                            temperatureSourceInfo.Temperature = Temperature.Parse(value, TemperatureUnit.F);
                            temperatureSourceInfo.Electric = PhysicalQuantity.Empty;
                            break;
                        case "CEL":
                            temperatureSourceInfo.Temperature = Temperature.Parse(value, TemperatureUnit.C);
                            temperatureSourceInfo.Electric = PhysicalQuantity.Empty;
                            break;
                        case "OHM":
                            temperatureSourceInfo.Electric = PhysicalQuantity.Parse(value, ResistanceUnit.Ohm);
                            temperatureSourceInfo.Temperature = Temperature.Empty;
                            break;
                        default:
                            break;
                    }
                }
            }
            return temperatureSourceInfo;
        }

        #endregion

        #region Switch

        /// <summary>
        /// 设置测量类型为RTD
        /// </summary>
        /// <returns></returns>
        public iResponse SetSwitchMeasurementType()
        {
            // Switch sensing uses RTD measurement with the OHMS_HIGH type; GetMeasureValue_Switch
            // then reads VAL? under that setting.
            return SetRTDMeasurementType(RTD_Types.OHMS_HIGH);
        }

        /// <summary>
        /// 获取Switch状态
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetMeasureValue_Switch()
        {
            // AnalyseMeasureValue_Switch maps a fourth field of exactly "OVER" to Open and any
            // other fourth field to Close.
            AnalyseReturnValueHandler_Fluke<OpenCloseState> analyseHandler
                = new AnalyseReturnValueHandler_Fluke<OpenCloseState>(AnalyseMeasureValue_Switch);
            return base.OnExecute(analyseHandler, "VAL?");

        }

        #endregion

        /// <summary>
        /// 检查设备连接是否正常
        /// </summary>
        /// <returns></returns>
        public override bool IsExist()
        {
            // True only when GetDevType succeeds and its result passes isFluke7526. AnalyseDevType
            // succeeds only with the fixed string "FLUKE7526A", so any successful GetDevType
            // passes that check unless a derived class overrides it.
            iResponse<string> response = GetDevType();
            if (response.IsCorrect)
            {
                if (isFluke7526(response.Result))
                    return true;
                else
                    return false;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 获取设备名称
        /// </summary>
        /// <returns></returns>
        public override string GetName()
        {
            // Stores the device type in Name on success. On failure Name keeps its previous value
            // and an empty string is returned.
            iResponse<string> response = GetDevType();
            if (response.IsCorrect)
            {
                this.Name = response.Result;
                return response.Result;
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// 获取设备序列号
        /// </summary>
        /// <returns></returns>
        public override string GetSN()
        {
            // Same pattern for the serial number: SN is updated only on success.
            iResponse<string> response = GetSerialNumber();
            if (response.IsCorrect)
            {
                this.SN = response.Result;
                return response.Result;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// 解析设备返回的错误信息
        /// </summary>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        protected iErrorCode GetDeviceErrorCode(string errMsg)
        {
            // Splits the fault text on ':' and uses the first part as the code and the second as
            // the message, so "X:Y" gives ("X","Y") and text without a colon gives (text, ""). Any
            // further parts are dropped: "X:Y:Z" keeps only "Y" as the message.
            string[] values = errMsg.Split(':');
            if (values.Length > 1)
                return new iErrorCode(values[0], values[1]);
            else if (values.Length > 0)
                return new iErrorCode(values[0], "");
            else
                return iErrorCode.Fault2005;
        }
        /// <summary>
        /// 检测该对象标识的设备对象是否是该类型的设备
        /// </summary>
        /// <param name="versionPrefix"></param>
        /// <returns></returns>
        public virtual bool isFluke7526(string versionPrefix)
        {
            // Case-insensitive substring test, so "fluke7526a" and "FLUKE7526A" both pass. The
            // method is virtual, so a derived device can change which identity strings are
            // accepted.
            if (versionPrefix.ToUpper().Contains("7526"))
                return true;
            else
                return false;
        }


        #region 私有方法
        #region 常规
        #region 操作部分
        #region SourceValue部分

        /// <summary>
        /// 解析校准数值
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private bool AnalyseGetSourceValue(string returnValue, out ValueAndUnit result, out iErrorCode errorCode)
        {
            // Result stays ValueAndUnit.Empty on every failing path.
            result = ValueAndUnit.Empty;
            errorCode = iErrorCode.Empty;
            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }
            else
            {
                string[] values = returnValue.Split(',');
                // Fewer than five fields are accepted only as a two-field value,unit reply. The
                // unit goes through Unit.TryParse and its Display text is stored. Three or four
                // fields, or a pair that does not parse, give Fault2001.
                if (values.Length < 5)
                {
                    double shortValue;
                    Unit unit;
                    if (values.Length == 2 && iAnalyzer.ICStringToDouble(values[0], out shortValue) && Unit.TryParse(values[1], out unit))
                    {
                        result = new ValueAndUnit(shortValue, unit.Display);
                        return true;
                    }
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }

                double value = double.NaN;
                double frequency = double.NaN;
                // With five or more fields, the first is the value and the fifth a frequency. A
                // frequency above 1e-06 replaces the value, giving that frequency in Hz; otherwise
                // the value is kept with the raw second field as its unit. "1.5,V,a,b,0" gives 1.5
                // V, while "1.5,V,a,b,50" gives 50 Hz. If either number fails to parse, the result
                // is Fault3001.
                if (iAnalyzer.ICStringToDouble(values[0], out value) && iAnalyzer.ICStringToDouble(values[4], out frequency))
                {
                    if (frequency > 1e-06)
                        result = new ValueAndUnit(frequency, "Hz");
                    else
                        result = new ValueAndUnit(value, values[1]);
                    return true;
                }
                errorCode = iErrorCode.Fault3001;
                return false;
            }
        }

        /// <summary>
        /// 处理设置校准数值的返回值，以判定写入是否正确
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="parameter"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private bool AnalyseSetSourceValue(string returnValue, double parameter, out iErrorCode errorCode)
        {
            // Unlike AnalyseGetSourceValue, a short reply is never accepted here: fewer than five
            // comma fields fails with Fault2001.
            errorCode = iErrorCode.Empty;
            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }
            else
            {
                string[] values = returnValue.Split(',');
                if (values.Length < 5)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }

                double value = double.NaN;
                // The read-back must match the requested value within an absolute 1e-06. For a
                // request of 10, a reply of 10.0000005 passes and 10.00001 fails with Fault3002.
                if (iAnalyzer.ICStringToDouble(values[0], out value) && Math.Abs(value - parameter) < 1e-06)
                    return true;

                errorCode = iErrorCode.Fault3002;
                return false;
            }
        }
        #endregion
        #endregion
        #endregion

        #region 解析测量值
        /// <summary>
        /// 解析版本
        /// </summary>
        /// <returns></returns>
        private bool AnalyseVersion(string returnValue, out string result, out iErrorCode errorCode)
        {
            result = string.Empty;
            errorCode = iErrorCode.Empty;
            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }
            else
            {
                // Needs at least four comma fields, so "a,b,c,d" yields "d". Fewer fields give
                // Fault2003.
                string[] values = returnValue.Split(',');
                if (values != null && values.Length >= 4)
                {
                    result = values[3];
                    return true;
                }
                errorCode = iErrorCode.Fault2003;
                return false;
            }
        }

        private bool AnalyseSetCommand(string returnValue, out iErrorCode errorCode)
        {
            // Any non-empty reply without the "Fault" prefix counts as success; an empty reply
            // fails with errorCode left Empty.
            errorCode = iErrorCode.Empty;
            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }
            else
            {
                if (!string.IsNullOrEmpty(returnValue))
                {
                    return true;
                }
            }
            return false;
        }

        private bool AnalyseSource_OHM(string returnValue, out iErrorCode errorCode)
        {
            errorCode = iErrorCode.Empty;
            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }
            else
            {
                // Needs at least two comma fields. The first must parse as a number after trimming
                // and the second must contain "OHM"; the number is not compared with the requested
                // value. Fewer fields give Fault2001, other mismatches Fault3001.
                string[] values = returnValue.Split(',');

                if (values.Length < 2)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                double value = double.NaN;
                if (DataConverter.ICStringToDouble(values[0].Trim(), out value))
                {
                    if (values[1].Contains("OHM"))
                        return true;
                }

                errorCode = iErrorCode.Fault3001;
                return false;
            }
        }

        private bool AnalyseSource_CEL(string returnValue, out iErrorCode errorCode)
        {
            errorCode = iErrorCode.Empty;
            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }
            else
            {
                // Same rules as AnalyseSource_OHM, with "CEL" as the required unit text.
                string[] values = returnValue.Split(',');

                if (values.Length < 2)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                double value = double.NaN;
                if (DataConverter.ICStringToDouble(values[0].Trim(), out value))
                {
                    if (values[1].Contains("CEL"))
                        return true;
                }

                errorCode = iErrorCode.Fault3001;
                return false;
            }
        }

        private bool AnalyseRTD_Type(string returnValue, out iErrorCode errorCode)
        {
            errorCode = iErrorCode.Empty;
            if (returnValue.StartsWith("Fault"))
            {
                errorCode = GetDeviceErrorCode(returnValue);
                return false;
            }
            else
            {
                // Accepts any reply containing "PT385_100". Every other non-Fault reply, an empty
                // one included, fails with Fault3001.
                if (returnValue.Contains("PT385_100"))
                {
                    return true;
                }
            }

            errorCode = iErrorCode.Fault3001;
            return false;
        }

        private bool AnalyseTemperatureSourceInfo(string returnValue, out TemperatureSourceInfo result, out iErrorCode errorCode)
        {
            result = null;
            errorCode = iErrorCode.Empty;
            // The reply is split on ';' into the answers to the five queries sent by
            // GetTemperatureSourceInfo. Fewer than five parts give Fault2001, and an empty reply
            // gives Fault0000. No "Fault" prefix check is made here.
            if (!string.IsNullOrEmpty(returnValue))
            {
                string[] results = returnValue.Split(';');
                if (results != null && results.Length < 5)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                // Part 0 is the sensor-type answer and chooses the parser. Only an exact "TC" or
                // "RTD" is accepted; anything else gives Fault2002 with a null result.
                switch (results[0])
                {
                    case "TC":
                        result = ParseTCTemperatureSourceInfo(results);
                        return true;
                    case "RTD":
                        result = ParseRTDTemperatureSourceInfo(results);
                        return true;
                    default:
                        errorCode = iErrorCode.Fault2002;
                        return false;
                }
            }
            else
            {
                errorCode = iErrorCode.Fault0000;
                return false;
            }
        }
        #region print --  AnalyseTemperature_KTC
        private bool AnalyseTemperature(string returnValue, out Temperature result, out iErrorCode errorCode)
        {
            result = Temperature.Empty ;
            errorCode = iErrorCode. Empty ;

            // The reply needs four comma fields: the third carries the value and the fourth must
            // contain "CEL", so "a,b,21.3,CEL" yields 21.3 °C. A fourth field containing "OVER" is
            // rejected with Fault2001 before any parsing.
            string[] strs = returnValue.Split(',');
            if (strs.Length < 4 || strs[3].Contains("OVER"))
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }


            double value = double.NaN;
            if (DataConverter.ICStringToDouble(strs[2], out value )
                && strs[3].Contains("CEL"))
            {
                result = Temperature.Parse(value , TemperatureUnit.C );
                return true;
            }
            errorCode = iErrorCode.Fault3001;
            return false;
        }

        private bool AnalyseSource_KTC(string returnValue, out iErrorCode errorCode)
        {
            errorCode = iErrorCode.Empty;

            // Checks the OUT? reply after Source_KTC: at least two comma fields, a numeric first
            // field after trimming, and "CEL" in the second. The value is not compared with the
            // one requested.
            string[] strs = returnValue.Split(',');

            if (strs.Length < 2)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }

            double value = double.NaN;
            if (DataConverter.ICStringToDouble(strs[0].Trim(), out  value)
                && strs[1].Contains("CEL"))
                return true;
            errorCode = iErrorCode.Fault3001;
            return false;
        }

        private bool AnalyseSource_V(string returnValue, out iErrorCode errorCode)
        {
            errorCode = iErrorCode.Empty;

            string[] strs = returnValue.Split(',');

            if (strs.Length < 2)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }

            double value = double.NaN;
            // Contains("V") also matches "mV", so a reply in millivolts passes this check as well.
            if (DataConverter.ICStringToDouble(strs[0].Trim(), out  value)
                && strs[1].Contains("V"))
                return true;
            errorCode = iErrorCode.Fault3001;
            return false;
        }

        private bool AnalyseSource_mV(string returnValue, out iErrorCode errorCode)
        {
            errorCode = iErrorCode.Empty;

            string[] strs = returnValue.Split(',');

            if (strs.Length < 2)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }

            double value = double.NaN;
            // Either test passes for a unit field containing "V", and "mV" contains it, so replies
            // in mV or V are both accepted.
            if (DataConverter.ICStringToDouble(strs[0].Trim(), out  value)
                && strs[1].Contains("mV"))
                return true;
            if (DataConverter.ICStringToDouble(strs[0].Trim(), out  value)
               && strs[1].Contains("V"))
                return true;
            errorCode = iErrorCode.Fault3001;
            return false;
        }

        private bool AnalyseSource_mA(string returnValue, out iErrorCode errorCode)
        {
            errorCode = iErrorCode.Empty;

            string[] strs = returnValue.Split(',');

            if (strs.Length < 2)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }

            double value = double.NaN;
            // Together the two tests accept any unit field containing "A", so both "mA" and "A"
            // replies pass.
            if (DataConverter.ICStringToDouble(strs[0].Trim(), out  value)
                    && strs[1].Contains("mA") )
                return true;
            if (DataConverter.ICStringToDouble(strs[0].Trim(), out  value)
                   && strs[1].Contains("A"))
                return true;
            errorCode = iErrorCode.Fault3001;
            return false;
        }

        private bool AnalyseTemperature_KTC(string returnValue, out Temperature result, out iErrorCode errorCode)
        {
            result = Temperature.Empty;
            errorCode = iErrorCode.Empty;

            // Same field rules as AnalyseTemperature: four fields, no "OVER" in the fourth, a
            // numeric third field and "CEL" in the fourth.
            string[] strs = returnValue.Split(',');
            if (strs.Length < 4 || strs[3].Contains("OVER"))
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }


            double value = double.NaN;
            if (DataConverter.ICStringToDouble(strs[2], out value)
                && strs[3].Contains("CEL"))
            {
                result = Temperature.Parse(value, TemperatureUnit.C);
                return true;
            }
            errorCode = iErrorCode.Fault3001;
            return false;
        }

        #endregion

        #region Switch
        private bool AnalyseMeasureValue_Switch(string returnValue, out OpenCloseState result, out iErrorCode errorCode)
        {
            result = (OpenCloseState)(-1);
            errorCode = iErrorCode.Empty;

            // Needs at least four comma fields, and only the fourth is examined. An exact "OVER"
            // means Open; any other text there, empty or numeric, means Close.
            if (!string.IsNullOrEmpty(returnValue))
            {
                string[] BoolStrs = returnValue.Split(',');
                if (BoolStrs != null && BoolStrs.Length < 4)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                result = BoolStrs[3] == "OVER" ? OpenCloseState.Open : OpenCloseState.Close;
                return true;
            }
            else
            {
                errorCode = iErrorCode.Fault0000;
                return false;
            }
        }
        #endregion
        #region hart/LoopPower

        /// <summary>
        /// Only an exact, case-insensitive "ON" gives true; "OFF" or any other text gives false. An
        /// empty reply still returns true with a false result, but sets Fault0000 as the error
        /// code.
        /// </summary>
        private bool AnalyseIsStateOn(string returnValue, out bool result, out iErrorCode errorCode)
        {
            result = false;
            if (!string.IsNullOrEmpty(returnValue))
            {
                errorCode = iErrorCode.Empty;
                result = returnValue.Equals("ON", StringComparison.OrdinalIgnoreCase);
                return true;
            }
            else
            {
                errorCode = iErrorCode.Fault0000;
                return true;
            }
        }
        #endregion
        #region 压力Unit
        /// <summary>
        /// 解析压力
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private bool AnalysePressureUnit(string returnValue, out Unit result, out iErrorCode errorCode)
        {
            // An empty reply returns true with Unit.unknown and Fault0000. A non-empty reply that
            // Unit.TryParse rejects returns false with Fault2003.
            result = Unit.unknown;
            errorCode = iErrorCode.Empty;

            if (!string.IsNullOrEmpty(returnValue))
            {
                Unit unitResult;
                if (Unit.TryParse(returnValue, out unitResult))
                {
                    errorCode = iErrorCode.Empty;
                    result = unitResult;
                    return true;
                }
                errorCode = iErrorCode.Fault2003;
                return false;
            }
            else
            {
                errorCode = iErrorCode.Fault0000;
                return true;
            }
        }
        #endregion
        #region 测量值
        /// <summary>
        /// 解析V
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private bool AnalyseMeasureValue_V(string returnValue, out IPhysicalQuantity result, out iErrorCode errorCode)
        {
            result = Voltage.Empty;
            errorCode = iErrorCode.Empty;

            // Every failing path reaches the final return false with its code set: Fault0000 for
            // an empty reply, Fault2001 for a single field, and Fault2003 when the value or unit
            // fails to parse. "5.0,V" yields a Voltage of 5.0 in whatever unit Unit.TryParse makes
            // of "V".
            if (!string.IsNullOrEmpty(returnValue))
            {
                string[] results = returnValue.Split(',');
                if (results != null && results.Length < 2)
                {
                    errorCode = iErrorCode.Fault2001;
                }
                else
                {
                    double value;
                    Unit unit;
                    if (DataConverter.ICStringToDouble(results[0], out value) && Unit.TryParse(results[1], out unit))
                    {
                        result = Voltage.Parse(value, unit);
                        return true;
                    }
                    errorCode = iErrorCode.Fault2003;
                }
            }
            else
            {
                errorCode = iErrorCode.Fault0000;
            }
            return false;
        }
        /// <summary>
        /// 解析mA
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private bool AnalyseMeasureValue_mA(string returnValue, out IPhysicalQuantity result, out iErrorCode errorCode)
        {
            result = Current.Empty;
            errorCode = iErrorCode.Empty;

            if (!string.IsNullOrEmpty(returnValue))
            {
                string[] results = returnValue.Split(',');
                if (results != null && results.Length < 2)
                {
                    errorCode = iErrorCode.Fault2001;
                }
                else
                {
                    double value;
                    Unit unit;
                    // A reply of "4,mA" yields 4 mA. A reply in another current unit is converted,
                    // so a successful result is expressed in mA.
                    if (DataConverter.ICStringToDouble(results[0], out value) && Unit.TryParse(results[1], out unit))
                    {
                        result = Current.Parse(value, unit).ToUnit(CurrentUnit.mA);
                        return true;
                    }
                    errorCode = iErrorCode.Fault2003;
                }
            }
            else
            {
                errorCode = iErrorCode.Fault0000;
            }
            return false;
        }
        /// <summary>
        /// 解析压力
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private bool AnalyseMeasureValue_P(string returnValue, out IPhysicalQuantity result, out iErrorCode errorCode)
        {
            result = Pressure.Empty;
            errorCode = iErrorCode.Empty;

            if (!string.IsNullOrEmpty(returnValue))
            {
                string[] results = returnValue.Split(',');
                if (results != null && results.Length < 2)
                {
                    errorCode = iErrorCode.Fault2001;
                }
                else
                {
                    double value;
                    Unit unit;
                    // Same structure as the voltage parser, building a Pressure in the unit named
                    // by the second field.
                    if (DataConverter.ICStringToDouble(results[0], out value) && Unit.TryParse(results[1], out unit))
                    {
                        result = Pressure.Parse(value, unit);
                        return true;
                    }
                    errorCode = iErrorCode.Fault2003;
                }
            }
            else
            {
                errorCode = iErrorCode.Fault0000;
            }
            return false;
        }
        /// <summary>
        /// 解析OHM
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private bool AnalyseMeasureValue_OHM(string returnValue, out IPhysicalQuantity result, out iErrorCode errorCode)
        {
            result = Resistance.Empty;
            errorCode = iErrorCode.Empty;

            if (!string.IsNullOrEmpty(returnValue))
            {
                string[] results = returnValue.Split(',');
                // Reads the third and fourth fields rather than the first two. The value is the
                // third field and the fourth must be exactly "OHM", so "a,b,100.2,OHM" gives 100.2
                // Ω; other text in the fourth field gives Fault2003.
                if (results != null && results.Length < 4)
                {
                    errorCode = iErrorCode.Fault2001;
                }
                else
                {
                    double value;
                    if (DataConverter.ICStringToDouble(results[2], out value) && results[3] == "OHM")
                    {
                        result = Resistance.Parse(value, ResistanceUnit.Ohm);
                        return true;
                    }
                    errorCode = iErrorCode.Fault2003;
                }
            }
            else
            {
                errorCode = iErrorCode.Fault0000;
            }
            return false;
        }
        /// <summary>
        /// 解析温度
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private bool AnalyseMeasureValue_Temperature(string returnValue, out IPhysicalQuantity result, out iErrorCode errorCode)
        {
            result = Temperature.Empty;
            errorCode = iErrorCode.Empty;

            if (!string.IsNullOrEmpty(returnValue))
            {
                string[] results = returnValue.Split(',');
                if (results != null && results.Length < 4)
                {
                    errorCode = iErrorCode.Fault2001;
                }
                else
                {
                    double value;
                    // A parsed value with a unit other than FAR or CEL returns Fault2002 at once.
                    // An unparsable value falls out of the if and gets Fault2003.
                    if (DataConverter.ICStringToDouble(results[2], out value))
                    {
                        switch (results[3])
                        {
                            case "FAR":
                                result = Temperature.Parse(value, TemperatureUnit.F);
                                return true;
                            case "CEL":
                                result = Temperature.Parse(value, TemperatureUnit.C);
                                return true;
                            default:
                                errorCode = iErrorCode.Fault2002;
                                return false;
                        }
                    }
                    errorCode = iErrorCode.Fault2003;
                }
            }
            else
            {
                errorCode = iErrorCode.Fault0000;
            }
            return false;
        }
        /// <summary>
        /// 解析mV
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private bool AnalyseMeasureValue_mV(string returnValue, out IPhysicalQuantity result, out iErrorCode errorCode)
        {
            result = Voltage.Empty;
            errorCode = iErrorCode.Empty;

            if (!string.IsNullOrEmpty(returnValue))
            {
                string[] results = returnValue.Split(',');
                if (results != null && results.Length < 4)
                {
                    errorCode = iErrorCode.Fault2001;
                }
                else
                {
                    double value;
                    Unit unit;
                    // Uses the third field as the value and the fourth as the unit, the same
                    // positions as the resistance and temperature parsers.
                    if (DataConverter.ICStringToDouble(results[2], out value) && Unit.TryParse(results[3], out unit))
                    {
                        result = Voltage.Parse(value, unit);
                        return true;
                    }
                    errorCode = iErrorCode.Fault2003;
                }
            }
            else
            {
                errorCode = iErrorCode.Fault0000;
            }
            return false;
        }
        #endregion

        #region 温载输出
        /// <summary>
        /// 解析释放温载输出模式
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private bool AnalyseTemperatureMode(string returnValue, out TemperatureMode result, out iErrorCode errorCode)
        {
            result = TemperatureMode.None;
            errorCode = iErrorCode.Empty;

            // Only an exact "TC" or "RTD" matches, with no trimming. Other text fails with
            // Fault2003, while an empty reply returns true with TemperatureMode.None and
            // Fault0000.
            if (!string.IsNullOrEmpty(returnValue))
            {
                switch (returnValue)
                {
                    case "TC":
                        result = TemperatureMode.TC;
                        return true;
                    case "RTD":
                        result = TemperatureMode.RTD;
                        return true;
                    default:
                        errorCode = iErrorCode.Fault2003;
                        return false;
                }
            }
            else
            {
                errorCode = iErrorCode.Fault0000;
                return true;
            }
        }
        #endregion


        #endregion
        #endregion
    }
}
