/*
 * Drives a pressure instrument with text commands sent through the inherited Execute and
 * ExetuteNonQuery. It identifies the device, reads pressure, unit, range and internal temperature,
 * sets the unit, and switches to measure or zero mode. Most queries share one loop: send, keep
 * each raw iResult, check it with AnalyseResult, parse, and on failure sleep RetryTimeSpan and
 * retry until RetryCount extra attempts are spent. The loop returns all results with either the
 * value or the last error. GetPressureRange, Measure, SetStartZero and Zero call the simpler
 * queries and merge their Content. Every constructor ends in ConstructDefaultInfo, which sets the
 * retry defaults.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.Fluke7050;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;
namespace Selbera.Comm.Devices
{
    [Serializable]
    public class Fluke7050 : SCPIBaseDevice
    {
        /// <summary>
        /// Guards the one-time build of _FaultDictionary. _FaultDictionaryReady is volatile, so a
        /// reader that already sees it true skips the lock.
        /// </summary>
        private static object _lock=new object();
        private static Dictionary<string,string> _FaultDictionary;
        private static volatile bool _FaultDictionaryReady;
        /// <summary>
        /// Maps device fault codes to messages. It is built under the lock on the first read and
        /// returned without locking after that; it holds one entry, for code "1001".
        /// </summary>
        public static Dictionary<string, string> FaultDictionary
        {
            get {
                if(!_FaultDictionaryReady)
                {
                    lock(_lock)
                    {
                        if(_FaultDictionary==null)
                        {
                            _FaultDictionary = new Dictionary<string, string>();
                            _FaultDictionary.Add("1001", "标准器温度不在50℃±0.05℃范围内，无法获取标准值");
                            _FaultDictionaryReady = true;
                        }
                    }
                
                }
                return _FaultDictionary;
            }
        }
        #region Constructor
        /// <summary>
        /// Each constructor hands the transport to the base class and then calls
        /// ConstructDefaultInfo. Every instance therefore starts with the same name, postfix and
        /// retry settings, whatever the transport.
        /// </summary>
        public Fluke7050(IPAddress ipAddress, int port, bool isConnectionOriented) : base(ipAddress, port, isConnectionOriented) 
        {
            ConstructDefaultInfo();
        }
        public Fluke7050(IPAddress ipAddress, int port) : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }
        public Fluke7050(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity): base(serialPortName, baudrate, databits, stopBits, parity) 
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// Opens the named serial port at 9600 baud, 8 data bits, one stop bit and no parity, the
        /// same values ConstructDefaultInfo then registers as defaults.
        /// </summary>
        public Fluke7050(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }
        public Fluke7050(CommSettings settings)
            : base(settings) 
        {
            ConstructDefaultInfo();
        }
        public Fluke7050(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// Sets the defaults that the methods below depend on. RetryCount 0 means each retry loop
        /// makes a single attempt. RetryTimeSpan is passed to Thread.Sleep between attempts, so 300
        /// is milliseconds. '\n' is set as the command postfix character.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));
            this.Name = "Fluke7050";
            this.SN = string.Empty;
            this.Tag = new object();
            this.Policy = new Selbera.Comm.Commander.iPolicy();
            this.CmdPostfixs = new char[] { '\n' };
            this.RetryCount = 0;
            this.RetryTimeSpan = 300;
        }
        #endregion

        /// <summary>
        /// Turns a device code into an iErrorCode. A code missing from FaultDictionary keeps the
        /// code with an empty message instead of failing.
        /// </summary>
        protected override iErrorCode GetDeviceErrorCode(string code)
        {
            if (FaultDictionary.ContainsKey(code)) return new iErrorCode(code, FaultDictionary[code]);
            return new iErrorCode(code, string.Empty);
        }
        #region FC接口
        /// <summary>
        /// Reports presence only when *IDN? succeeds and its second comma field contains "7050i".
        /// Any communication or parse failure gives false instead of an error.
        /// </summary>
        public override bool IsExist()
        {
            
            iResponse<string>devType= GetDevType();
            if(devType.IsCorrect)
            {
                if(devType.Result.Contains("7050i"))
                {
                    return true;
                }
                else return false;
            }
            return false;
        }
        public override string GetName()
        {
            return Name;
        }
        public override string GetSN()
        {
            // Returns the third *IDN? field when the query succeeds, otherwise an empty string.
            iResponse<string> code = GetCode();
            if(code.IsCorrect) return code.Result;
            return string.Empty ;
        }
        #endregion
        #region Function
        /// <summary>
        /// 获取电子型号
        /// </summary>
        /// <returns>elect type: MODEL 7050i</returns>
        public iResponse<string> GetVersion()
        {
            List<iResult> results = new List<iResult>();
            string result = string.Empty;
            iErrorCode error = new iErrorCode();
            int retryCount = 0;
            while (true)
            {
                iResult tempResult = this.Execute("*IDN?");
                results.Add(tempResult);
                if (AnalyseResult(out result, out error, tempResult))
                {
                    // Returns the whole *IDN? reply with CR, LF and NUL removed, without splitting
                    // it into fields.
                    return new iResponse<string>(results, result.Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\0", string.Empty));
                }
                // With RetryCount 0, the first failure makes retryCount 1, which is above 0, so
                // the loop ends with no sleep. With RetryCount 2 there are three attempts and two
                // sleeps.
                retryCount++;
                if (retryCount > this.RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            // After the last failed attempt, the last reply text is returned together with the
            // error that attempt produced.
            return new iResponse<string>(results, error, result);
        }
        /// <summary>
        /// 获取设备编码
        /// </summary>
        /// <returns>e.g.FLUKE,7050i,49940654,*</returns>
        public iResponse<string> GetCode()
        {
            List<iResult> results = new List<iResult>();
            string result = string.Empty;
            iErrorCode error = new iErrorCode();
            int retryCount = 0;
            while (true)
            {
                iResult tempResult = this.Execute("*IDN?");
                results.Add(tempResult);
                if (AnalyseResult(out result, out error, tempResult))
                {
                    // A reply with fewer than four comma fields is Fault2001 and is retried.
                    // Otherwise the third field, index 2, is the result, so "A,B,C,D" gives "C".
                    string[] values = result.Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\0", string.Empty).Split(new char[] { ',' });
                    if (values.Length < 4) error = iErrorCode.Fault2001;
                    else return new iResponse<string>(results, values[2]);
                }
                retryCount++;
                if (retryCount > this.RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<string>(results, error, result);
        }

        /// <summary>
        ///取设备类型
        /// </summary>
        /// <returns>e.g.FLUKE,7050i,49940654,*</returns>
        public iResponse<string> GetDevType()
        {
            List<iResult> results = new List<iResult>();
            string result = string.Empty;
            iErrorCode error = new iErrorCode();
            int retryCount = 0;
            while (true)
            {
                iResult tempResult = this.Execute("*IDN?");
                results.Add(tempResult);
                if (AnalyseResult(out result, out error, tempResult))
                {
                    // Same split as GetCode, but it returns the second field with double quotes
                    // removed; this is the field IsExist tests for "7050i".
                    string[] values = result.Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\0", string.Empty).Split(new char[]{','});
                    if (values.Length < 4) error = iErrorCode.Fault2001;
                    else return new iResponse<string>(results, values[1].Replace("\"",string.Empty));
                }
                retryCount++;
                if (retryCount > this.RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<string>(results, error, result);
        }
        /// <summary>
        /// 查询量程
        /// </summary>
        /// <returns>32</returns>
        public iResponse<PressureRange> GetPressureRange()
        {
            List<iResult> results = new List<iResult>();
            string result = string.Empty;
            iErrorCode error = new iErrorCode();
            Unit unit = PressureUnit.unknown;
            int retryCount = 0;
            while (true)
            {
                bool isContinue=true;
                // Each attempt first reads the unit, which has its own retry loop. With RetryCount
                // n, the unit query can therefore run up to (n+1)×(n+1) times.
                iResponse<Unit>unitResponse= GetPressureUnit();
                results.AddRange(unitResponse.Content);
                if(unitResponse.IsCorrect)
                {
                    unit=unitResponse.Result;
                }
                else
                {
                    // A Fault0000 from the unit read ends the method at once, with no further
                    // retry. Any other unit error is kept, and the range query is skipped for this
                    // attempt only.
                    if(unitResponse.ErrorCode==iErrorCode.Fault0000) return new iResponse<PressureRange>(results,unitResponse.ErrorCode);
                    error = unitResponse.ErrorCode;
                    isContinue=false;
                }
                if(isContinue)
                {
                    iResult tempResult = this.Execute("SENSE:PRESSure:RANGE?");
                    results.Add(tempResult);
                    if (AnalyseResult(out result, out error, tempResult))
                    {
                        Double value = Double.NaN;
                        // The reply is one number taken as full scale, and the range is symmetric
                        // about zero. A reply of 32 gives -32 to 32 in the unit just read.
                        if (Comm.Data.Common.iAnalyzer.ICStringToDouble(result, out value)) return new iResponse<PressureRange>(results, new PressureRange(-value, value, unit));
                        else error = iErrorCode.Fault3001;
                    }
                }
                
                retryCount++;
                if (retryCount > this.RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            // PressureRange.Empty comes back on every failure path except the early Fault0000
            // return, which uses the error-only constructor.
            return new iResponse<PressureRange>(results, error,PressureRange.Empty);
        }
        /// <summary>
        /// 获取压力
        /// </summary>
        /// <returns>0.000084;MBAR;0.000000;MBAR</returns>
        public iResponse<Pressure> GetPressure()
        {
            List<iResult> results = new List<iResult>();
            string result = string.Empty;
            iErrorCode error = new iErrorCode();
            Pressure pressure = Pressure.Empty;
            int retryCount = 0;
            while (true)
            {
                // One combined query returns the reading and the unit separated by ';'. Only the
                // first two fields are used; any further fields are ignored.
                iResult tempResult = this.Execute("MEASure?;UNIT?");
                results.Add(tempResult);
                if (AnalyseResult(out result, out error, tempResult))
                {
                    string[] values=null;
                    // Replies containing "0C" hold unit names with a space, such as "MMHG 0C", so
                    // they are only trimmed. The other branch deletes every space as well as NUL,
                    // CR and LF.
                    if (result.Contains("0C"))
                    {
                        values = result.Trim().Split(new char[] { ';' });
                    }
                    else
                    {
                        values = result.Replace("\0", string.Empty).Replace(" ", string.Empty).Replace("\r", "").Replace("\n", "").Split(new char[] { ';' });
                    }
                    if (values.Length < 2) error = iErrorCode.Fault2001;
                    else
                    {
                        Double dvalue=Double.NaN;
                        if (!Comm.Data.Common.iAnalyzer.ICStringToDouble(values[0], out dvalue)) error = iErrorCode.Fault3001;
                        else
                        {
                            // An unrecognised unit gives Fault2003 and a retry. If attempts run
                            // out, the pressure built with the unknown unit is still returned
                            // alongside the error.
                            Unit unit =PressureUnit.Parse( values[1]);
                            pressure = new Pressure(dvalue, unit);
                            if (unit!=PressureUnit.unknown) return new iResponse<Pressure>(results, pressure);
                            else error = iErrorCode.Fault2003;
                        }
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<Pressure>(results, error, pressure);
        }
        /// <summary>
        /// 获取气压值
        /// </summary>
        /// <returns>0.000084;MBAR;0.000000;MBAR</returns>
        public iResponse<Pressure> GetATMPressure()
        {
            List<iResult> results = new List<iResult>();
            string result = string.Empty;
            iErrorCode error = new iErrorCode();
            Pressure pressure = Pressure.Empty;
            int retryCount = 0;
            while (true)
            {
                // Same parse as GetPressure, applied to the reply of the PRESsure3 query.
                iResult tempResult = this.Execute("MEASure:PRESsure3?;UNIT?");
                results.Add(tempResult);
                if (AnalyseResult(out result, out error, tempResult))
                {
                    string[] values = null;
                    if (result.Contains("0C"))
                    {
                        values = result.Trim().Split(new char[] { ';' });
                    }
                    else
                    {
                        values = result.Replace("\0", string.Empty).Replace(" ", string.Empty).Replace("\r", "").Replace("\n", "").Split(new char[] { ';' });
                    }
                    if (values.Length < 2) error = iErrorCode.Fault2001;
                    else
                    {
                        Double dvalue = Double.NaN;
                        if (!Comm.Data.Common.iAnalyzer.ICStringToDouble(values[0], out dvalue)) error = iErrorCode.Fault3001;
                        else
                        {
                            Unit unit = PressureUnit.Parse(values[1]);
                            pressure = new Pressure(dvalue, unit);
                            if (unit != PressureUnit.unknown) return new iResponse<Pressure>(results, pressure);
                            else error = iErrorCode.Fault2003;
                        }
                    }
                }
                retryCount++;
                if (retryCount > this.RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<Pressure>(results, error, pressure);
        }
        /// <summary>
        /// 设置压力单位
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public iResponse SetPressureUnit(Unit unit)
        {
            List<iResult> results = new List<iResult>();
            string result = string.Empty;
            iErrorCode error = new iErrorCode();
            string unitString = string.Empty;
            // A unit without an entry in UnitIDConverter fails at once with Fault4000, and nothing
            // is sent to the device.
            if (UnitIDConverter.UnitStringDictionary.ContainsKey(unit)) unitString = UnitIDConverter.UnitStringDictionary[unit];
            else return new iResponse(results, iErrorCode.Fault4000);
            int retryCount = 0;
            while (true)
            {
                // Each attempt writes the unit, waits 50 ms, then reads it back. Success needs the
                // trimmed read-back to equal the sent name ignoring case: PressureUnit.mmHg sends
                // "UNIT MMHG 0C" and expects "MMHG 0C". A mismatch is Fault3001, and the write is
                // repeated on the next attempt.
                iResult tempResult1 = this.ExetuteNonQuery("UNIT " + unitString);
                results.Add(tempResult1);
                System.Threading.Thread.Sleep(50);
                iResult tempResult = this.Execute("UNIT?");
                results.Add(tempResult);
                if (AnalyseResult(out result, out error, tempResult))
                {
                    string m_result = string.Empty;
                    if (result.Contains("0C"))
                    {
                        m_result = result.Trim();
                    }
                    else
                    {
                        m_result = result.Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\0", string.Empty);
                    }
                    if (m_result.Trim().ToUpper() == unitString.ToUpper() ) return new iResponse(results);
                    else error = iErrorCode.Fault3001;
                }
                retryCount++;
                if (retryCount > this.RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, error);
    
        }
        /// <summary>
        /// 获取压力单位
        /// </summary>
        /// <returns>EN-7 PA</returns>
        public iResponse<Unit> GetPressureUnit()
        {
            List<iResult> results = new List<iResult>();
            string result = string.Empty;
            iErrorCode error = new iErrorCode();
            Unit unit = PressureUnit.unknown;
            int retryCount = 0;
            while (true)
            {
                iResult tempResult = this.Execute("UNIT?");
                results.Add(tempResult);
                if (AnalyseResult(out result, out error, tempResult))
                {
                    string pressureString = string.Empty;
                    // Same "0C" split as GetPressure: such names keep their inner space, while
                    // others lose all spaces before PressureUnit.IsUnit checks them.
                    if (result.Contains("0C"))
                    {
                        pressureString = result.Trim();
                    }
                    else
                    {
                        pressureString = result.Replace("\0", string.Empty).Replace(" ", string.Empty).Replace("\r", "").Replace("\n", "");
                    }
                    if (PressureUnit.IsUnit(pressureString)) return new iResponse<Unit>(results, PressureUnit.Parse(pressureString));
                    else error = iErrorCode.Fault3001;
                }
                retryCount++;
                if (retryCount > this.RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            // After the last failed attempt, the unit returned is PressureUnit.unknown.
            return new iResponse<Unit>(results, error, unit);
        }
        /// <summary>
        /// 获取内部温度
        /// </summary>
        /// <returns>(@200056.01;C;50.000000;C</returns>
        public iResponse<InnerTemperature> GetInnerTemperature()
        {
            List<iResult> results = new List<iResult>();
            string result = string.Empty;
            iErrorCode error = new iErrorCode();
            int retryCount = 0;
            while (true)
            {
                iResult tempResult = this.Execute("MEASure:TEMPerature2?");
                results.Add(tempResult);
                if (AnalyseResult(out result, out error, tempResult))
                {
                    // Only the first ';' field is read, as a value in degrees Celsius.
                    string[] values = result.Replace("\0", string.Empty).Replace(" ", string.Empty).Replace("\r", "").Replace("\n", "").Split(new char[] { ';' });
                    if (values.Length < 1) error = iErrorCode.Fault2001;
                    else
                    {
                        Double dvalue=Double.NaN;
                        if (Comm.Data.Common.iAnalyzer.ICStringToDouble(values[0], out dvalue))
                        {
                            // The reading is judged against a fixed 50 C standard with a 0.5 C
                            // limit; InnerTemperature computes the deviation and the pass flag
                            // from these.
                            return new iResponse<InnerTemperature>(results, new InnerTemperature(new Temperature(dvalue, TemperatureUnit.C), new Temperature(50d, TemperatureUnit.C), new Temperature(0.5, TemperatureUnit.C)));
                        }
                        else error = iErrorCode.Fault3001;
                    }
                   
                }
                retryCount++;
                if (retryCount > this.RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            // On failure, a reading of 0 C is reported with the same standard and limit, next to
            // the error.
            return new iResponse<InnerTemperature>(results, error, new InnerTemperature(new Temperature(0d, TemperatureUnit.C), new Temperature(50d, TemperatureUnit.C), new Temperature(0.5, TemperatureUnit.C)));
        }
        /// <summary>
        /// 清空错误信息
        /// </summary>
        /// <returns></returns>
        public iResponse ClearErrorInfo()
        {
            List<iResult> results = new List<iResult>();
            // Makes a single SYSTem:ERRor? read with no retry and no check of the reply, and
            // builds the response from the results alone. Under SCPI, each such read removes one
            // entry from the error queue.
            results.Add(this.Execute("SYSTem:ERRor?"));
            return new iResponse(results);
        }
        /// <summary>
        /// 开始测量
        /// </summary>
        /// <returns></returns>
        public iResponse Measure()
        {
            List<iResult> results = new List<iResult>();
            string result = string.Empty;
            iErrorCode error = new iErrorCode();
          
            // Sends the mode change without reading a reply, waits 50 ms, then confirms it by
            // reading the mode. Only a read of MEASURE counts as success; any other mode is
            // Fault3002, and a failed read passes on its error. There is no retry beyond the one
            // inside GetControlMode.
            iResult tempResult = ExetuteNonQuery("OUTP:MODE MEASURE");
            results.Add(tempResult);
            System.Threading.Thread.Sleep(50);
            iResponse<PressureControlMode> response = this.GetControlMode();
            results.AddRange(response.Content);
            if(response.IsCorrect)
            {
                if (response.Result == PressureControlMode.MEASURE)
                {
                    return new iResponse(results);
                }
                else
                {
                    error=iErrorCode.Fault3002;
                }
            }
            else error = response.ErrorCode;
            return new iResponse(results, error);

        }
        /// <summary>
        /// 获取状态
        /// </summary>
        /// <returns>NOTIFY;VENT</returns>
        public iResponse<PressureControlMode> GetControlMode()
        {
            List<iResult> results = new List<iResult>();
            string result = string.Empty;
            iErrorCode error = new iErrorCode();
            int retryCount = 0;
            while (true)
            {
                iResult tempResult = this.Execute("OUTP:MODE?");
                results.Add(tempResult);
                if (AnalyseResult(out result, out error, tempResult))
                {
                    // Checks are case-insensitive substring tests in the order VENT, MEASURE,
                    // ZEROSET, so a reply holding more than one of these words takes the first
                    // match. ZEROSET maps to ZERO, and a reply with none of them is Fault3001.
                    if (result.ToUpper().Contains("VENT")) return new iResponse<PressureControlMode>(results, PressureControlMode.VENT);
                    else if (result.ToUpper().Contains("MEASURE")) return new iResponse<PressureControlMode>(results, PressureControlMode.MEASURE);
                    else if (result.ToUpper().Contains("ZEROSET")) return new iResponse<PressureControlMode>(results, PressureControlMode.ZERO);
                    else error = iErrorCode.Fault3001;
                }
                retryCount++;
                if (retryCount > this.RetryCount) break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            // UNKNOWN is returned only together with an error.
            return new iResponse<PressureControlMode>(results, error, PressureControlMode.UNKNOWN);
        }
        /// <summary>
        /// 开始归零
        /// </summary>
        /// <returns></returns>
        public iResponse SetStartZero()
        {
            List<iResult> results = new List<iResult>();
            string result = string.Empty;
            iErrorCode error = new iErrorCode();
      
            // Reads the mode first. If the device already reports ZERO, the method returns
            // Fault3002 without sending anything.
            iResponse<PressureControlMode> tempResponse = this.GetControlMode();
            System.Threading.Thread.Sleep(500);
            results.AddRange(tempResponse.Content);
            if(tempResponse.IsCorrect)
            {
                if(tempResponse.Result!=PressureControlMode.ZERO)
                {
                    // Starts zeroing with INIT and then RUN, 500 ms apart, then waits 1 s. It
                    // succeeds only if the mode now reads ZERO.
                    iResult tempResult = ExetuteNonQuery("CAL:ZERO:INIT");
                    results.Add(tempResult);
                    System.Threading.Thread.Sleep(500);
                    iResult tempResult1 = ExetuteNonQuery("CAL:ZERO:RUN");
                    results.Add(tempResult1);
                    System.Threading.Thread.Sleep(1000);
                    iResponse<PressureControlMode> response = this.GetControlMode();
                    results.AddRange(response.Content);
                    if(response.IsCorrect)
                    {
                        if (response.Result == PressureControlMode.ZERO)
                        {
                            return new iResponse(results); 
                        }
                        else
                        {
                            return new iResponse(results, iErrorCode.Fault3002); 
                        }
                    }
                    else error = response.ErrorCode;
                }
                else 
                {
                    return new iResponse(results, iErrorCode.Fault3002);
                }
            }
            else error=tempResponse.ErrorCode;
            return new iResponse(results, error);
        }
        public iResponse Zero()
        {
            List<iResult> results = new List<iResult>();
            string result = string.Empty;
            iErrorCode error = new iErrorCode();
            // Blocks the calling thread until zeroing ends. After SetStartZero succeeds it waits
            // 60 s, then polls the mode every 2 s. It succeeds as soon as the mode reads anything
            // other than ZERO.
            iResponse response = this.SetStartZero();
            System.Threading.Thread.Sleep(500);
            results.AddRange(response.Content);
            if (response.IsCorrect)
            {
                System.Threading.Thread.Sleep(60000);
                int retryCount = 0;
                int timer = 0;
                #region retry
                while (true)
                {
                    // timer is checked before it is incremented, so at most 30 polls run, and the
                    // 31st pass returns Fault3002. That happens after at least 60 s plus 30 × 2 s,
                    // about two minutes.
                    if (timer > 29) return new iResponse(results, iErrorCode.Fault3002);
                    timer++;
                    System.Threading.Thread.Sleep(2000);
                    iResponse<PressureControlMode> ret = this.GetControlMode();
                    results.AddRange(ret.Content);
                    if (ret.IsCorrect)
                    {
                        // Only consecutive read failures are counted. A good read resets the
                        // count, and the third failure in a row returns that read's error. Failed
                        // reads still use up polls toward the 30-poll limit.
                        retryCount = 0;
                        if (ret.Result != PressureControlMode.ZERO) return new iResponse(results);
                    }
                    else
                    {
                        retryCount++;
                        if (retryCount > 2) return new iResponse(results, ret.ErrorCode);
                        
                    }
                }
                #endregion
            }
            // Reached only when SetStartZero failed; its error is passed on.
            return new iResponse(results, response.ErrorCode);
        }
        #endregion
        public override string ToString()
        {
            // Returns Name, which ConstructDefaultInfo sets to "Fluke7050".
            return Name;
        }
    }
}
