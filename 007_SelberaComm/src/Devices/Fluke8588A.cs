/*
 * Drives a DC digital multimeter over a text command channel. Every action is built as a command
 * string and sent through the base device's Execute (which returns a reply) or ExetuteNonQuery
 * (which does not). Setup methods select a function, range, resolution, aperture, integration time
 * or filter, then usually take a reading with GetMeasureValue to confirm the meter answers with a
 * number. Range queries and the GetDigitsByRangeAndResolution helpers turn the active range and a
 * digit count into a resolution value. The shortcut readers wrap GetMeasureValue into Voltage,
 * Current and Resistance values. Retry loops use the RetryCount and RetryTimeSpan set in
 * ConstructDefaultInfo.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.Fluke8588A;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain.Electricity;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Device class for the 8588A meter, built on SCPIBaseDevice. It implements the interfaces that
    /// switch between mA, V, mV, Hz and ohm measurement. Settings applied by one method stay in
    /// effect on the instrument for later calls, so the order of calls matters: resolution helpers
    /// query the current range first, so they depend on the range that is set at that moment.
    /// </summary>
    [Serializable]
    public class Fluke8588A : SCPIBaseDevice
                            , IMeasureItemChangable_mA
                            , IMeasureItemChangable_V
                            , IMeasureItemChangable_mV
                            , IMeasureItemChangable_Hz
                            , IMeasureItemChangable_OHM
    {
        #region 构造器

        /// <summary>
        /// Network constructor that passes the connection-oriented choice to the base class. Like
        /// every constructor here, it then calls ConstructDefaultInfo, so retry and terminator
        /// defaults are the same however the device is created.
        /// </summary>
        public Fluke8588A(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Network constructor that leaves the connection kind to the base class default.
        /// </summary>
        public Fluke8588A(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Serial constructor where the caller gives every port parameter. ConstructDefaultInfo
        /// still records the 9600-8-One-None defaults as the device's default settings, separate
        /// from the settings passed here.
        /// </summary>
        public Fluke8588A(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Serial constructor that only takes a port name and hands the base class the same default
        /// settings that ConstructDefaultInfo registers again afterwards.
        /// </summary>
        public Fluke8588A(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Constructor taking a prepared settings object.
        /// </summary>
        public Fluke8588A(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Constructor that wraps an existing communication client.
        /// </summary>
        public Fluke8588A(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// Sets the per-instance defaults that every other method relies on. It runs from each
        /// constructor after the base constructor, so these values override anything the base set
        /// for the same members.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // These arguments match the ones the port-name constructor passes to the base class.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, System.IO.Ports.StopBits.One, System.IO.Ports.Parity.None));
            Name = "Fluke8588A";
            SN = string.Empty;
            Tag = new object();
            // The three arguments are passed through unchanged. GetMeasureValue uses them only
            // when its caller passes no policy of its own.
            Policy = new iPolicy(12000, 300, 1);
            // Commands and replies are delimited by a carriage return followed by a line feed.
            CmdPostfixs = new char[] { '\r', '\n' };
            // With RetryCount at 0, each retry loop makes exactly one attempt: counter becomes 1
            // after the first failure, 1 > 0 ends the loop, and no RetryTimeSpan sleep happens.
            RetryCount = 0;
            // Pause in milliseconds between failed attempts in loops that sleep. GetMeasureValue
            // and ClearZero retry without this pause.
            RetryTimeSpan = 300;
        }

        #endregion






        #region IMeasureItemChangable_mA
        /// <summary>
        /// Switches to DC current with autorange and confirms the switch by reading a value. Only
        /// the reading decides success. A failed FUNCtion or RANGe write is kept in the result list
        /// but does not fail the attempt by itself. Results from every attempt pile up in one list,
        /// so after retries the response carries all of them.
        /// </summary>
        public iResponse ChangeToMeasure_mA()
        {
            var result = new List<iResult>();
            var error = new iErrorCode();

            //设置Function
            var selectFunctionCmd = "FUNCtion \"" + FunctionInfo.FunctionTypeDictionary[FunctionType_Fluke8588A.DCI] + "\"";
            //开启自动量程
            var autoRangeCmd = "CURRent:DC:RANGe:AUTO ON";

            // Counts failed attempts. The loop exits once counter exceeds RetryCount, giving
            // RetryCount + 1 attempts in total.
            var counter = 0;
            while (true)
            {
                var flag = true;

                //1.function
                result.Add(ExetuteNonQuery(selectFunctionCmd));
                Thread.Sleep(100);
                //2.range
                result.Add(ExetuteNonQuery(autoRangeCmd));
                Thread.Sleep(100);
                //3.read
                var readRet = GetMeasureValue();
                // The reply records of the read are merged into the same list as the command
                // writes, so the caller sees the full exchange in order.
                result.AddRange(readRet.Content);
                if (!readRet.IsCorrect)
                {
                    error = readRet.ErrorCode;
                    flag = false;
                }

                // On success the method waits a further 2000 ms before returning. Every successful
                // ChangeToMeasure call in the five interface methods therefore costs at least
                // about 2.2 seconds.
                if (flag)
                {
                    Thread.Sleep(2000);
                    return new iResponse(result);
                }

                counter++;
                if (counter > RetryCount)
                {
                    break;
                }
                // Waits before repeating the whole function, range and read sequence.
                Thread.Sleep(RetryTimeSpan);
            }


            // Reached only after all attempts failed. It carries the error of the last failed
            // reading.
            return new iResponse(result, error);
        }
        #endregion

        #region IMeasureItemChangable_V
        /// <summary>
        /// Switches to DC voltage with autorange and confirms with a reading. The retry, 100 ms
        /// pauses and 2000 ms settle wait work as in ChangeToMeasure_mA.
        /// </summary>
        public iResponse ChangeToMeasure_V()
        {
            var result = new List<iResult>();
            var error = new iErrorCode();
            //设置Function
            var selectFunctionCmd = "FUNCtion \"" + FunctionInfo.FunctionTypeDictionary[FunctionType_Fluke8588A.DCV] + "\"";
            //开启自动量程
            var autoRangeCmd = "VOLTage:DC:RANGe:AUTO ON";

            var counter = 0;
            while (true)
            {
                var flag = true;

                //1.function
                result.Add(ExetuteNonQuery(selectFunctionCmd));
                Thread.Sleep(100);
                //2.range
                result.Add(ExetuteNonQuery(autoRangeCmd));
                Thread.Sleep(100);
                //3.read
                var readRet = GetMeasureValue();
                result.AddRange(readRet.Content);
                if (!readRet.IsCorrect)
                {
                    error = readRet.ErrorCode;
                    flag = false;
                }

                if (flag)
                {
                    Thread.Sleep(2000);
                    return new iResponse(result);
                }

                counter++;
                if (counter > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(result, error);
        }
        #endregion

        #region IMeasureItemChangable_mV
        /// <summary>
        /// Sends the same DC voltage function and autorange commands as ChangeToMeasure_V. The
        /// meter is put in the same state, and any millivolt scaling is left to the reading
        /// methods, such as GetMeasureValue_mV.
        /// </summary>
        public iResponse ChangeToMeasure_mV()
        {
            var result = new List<iResult>();
            var error = new iErrorCode();

            //设置Function
            var selectFunctionCmd = "FUNCtion \"" + FunctionInfo.FunctionTypeDictionary[FunctionType_Fluke8588A.DCV] + "\"";
            //开启自动量程
            var autoRangeCmd = "VOLTage:DC:RANGe:AUTO ON";

            var counter = 0;
            while (true)
            {
                var flag = true;

                //1.function
                result.Add(ExetuteNonQuery(selectFunctionCmd));
                Thread.Sleep(100);
                //2.range
                result.Add(ExetuteNonQuery(autoRangeCmd));
                Thread.Sleep(100);
                //3.read
                var readRet = GetMeasureValue();
                result.AddRange(readRet.Content);
                if (!readRet.IsCorrect)
                {
                    error = readRet.ErrorCode;
                    flag = false;
                }

                if (flag)
                {
                    Thread.Sleep(2000);
                    return new iResponse(result);
                }

                counter++;
                if (counter > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(result, error);
        }
        #endregion

        #region IMeasureItemChangable_Hz
        /// <summary>
        /// Switches to frequency measurement and confirms it with two readings. No range or
        /// autorange command is sent, so the meter's existing frequency range setting is kept.
        /// </summary>
        public iResponse ChangeToMeasure_Hz()
        {
            var result = new List<iResult>();

            var error = new iErrorCode();

            //设置Function
            var selectFunctionCmd = "FUNCtion \"" + FunctionInfo.FunctionTypeDictionary[FunctionType_Fluke8588A.Frequency] + "\"";



            var counter = 0;
            while (true)
            {
                var flag = true;

                //1.function
                result.Add(ExetuteNonQuery(selectFunctionCmd));
                Thread.Sleep(100);
                //2.read
                var readRet = GetMeasureValue();
                result.AddRange(readRet.Content);
                if (!readRet.IsCorrect)
                {
                    error = readRet.ErrorCode;
                    flag = false;
                }

                //第二次测量，因为频率波动
                if (flag)
                {
                    // The function command is sent again before the second reading. The attempt
                    // only succeeds if both readings succeed, and a failure here replaces the
                    // error from the first read.
                    result.Add(ExetuteNonQuery(selectFunctionCmd));
                    Thread.Sleep(100);
                    //read
                    readRet = GetMeasureValue();
                    result.AddRange(readRet.Content);
                    if (!readRet.IsCorrect)
                    {
                        error = readRet.ErrorCode;
                        flag = false;
                    }
                }

                // flag is true only when both readings were correct.
                if (flag)
                {
                    Thread.Sleep(2000);
                    return new iResponse(result);
                }

                counter++;
                if (counter > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(result, error);
        }

        #endregion


        #region IMeasureItemChangable_OHM
        /// <summary>
        /// 变成测量电阻
        /// </summary>
        /// <param name="wires">测试几根线</param>
        public iResponse ChangeToMeasure_OHM(OhmWires wires)
        {
            // Chooses the commands from the wire count. Two wires use the RESistance subsystem and
            // four wires use FRESistance. Any other value returns Fault4000 with an empty result
            // list and sends nothing.
            var result = new List<iResult>();
            var error = new iErrorCode();
            //电阻
            var autoRangeCmd = string.Empty;
            var modeCmd = string.Empty;
            var selectFunctionCmd = string.Empty; ;
            // Range and mode are written before the function is selected. Each attempt repeats all
            // three writes before reading.
            if (wires == OhmWires.Two)
            {
                //开启自动量程
                autoRangeCmd = "RESistance:RANGe:AUTO ON";
                modeCmd = "RESistance:MODE NORMal";
                //设置Function
                selectFunctionCmd = "FUNCtion \"" + FunctionInfo.FunctionTypeDictionary[FunctionType_Fluke8588A.Resistance] + "\"";
            }
            else if (wires == OhmWires.Four)
            {
                //开启自动量程
                autoRangeCmd = "FRESistance:RANGe:AUTO ON";
                modeCmd = "FRESistance:MODE NORMal";
                //设置Function
                selectFunctionCmd = "FUNCtion \"" + FunctionInfo.FunctionTypeDictionary[FunctionType_Fluke8588A.Fresistance] + "\"";
            }
            else
                return new iResponse(result, iErrorCode.Fault4000);

            var counter = 0;
            while (true)
            {
                // Steps run as range, mode, function, read, with 100 ms between writes. Only the
                // read result decides success, as in the other interface methods.
                var flag = true;

                //1.range
                result.Add(ExetuteNonQuery(autoRangeCmd));
                Thread.Sleep(100);
                //2.mode
                result.Add(ExetuteNonQuery(modeCmd));
                Thread.Sleep(100);
                //3.function
                result.Add(ExetuteNonQuery(selectFunctionCmd));
                Thread.Sleep(100);
                //4.read
                var readRet = GetMeasureValue();
                result.AddRange(readRet.Content);
                if (!readRet.IsCorrect)
                {
                    error = readRet.ErrorCode;
                    flag = false;
                }



                if (flag)
                {
                    Thread.Sleep(2000);
                    return new iResponse(result);
                }

                counter++;
                if (counter > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse(result, error);
        }
        #endregion
        /// <summary>
        /// 获取测量结果
        /// </summary>
        public iResponse<double> GetMeasureValue(iPolicy iPolicy = null)
        {
            // Sends READ? and parses the reply into a double. The caller's policy is used when one
            // is given, otherwise Execute without a policy. Failed attempts are repeated without
            // any pause, up to RetryCount extra times. Every reply record is collected in
            // resultsRet, whatever the outcome.
            var resultsRet = new List<iResult>();
            var strResult = string.Empty;
            var error = new iErrorCode();
            var counter = 0;
            while (true)
            {
                // Passing a policy lets a caller change how this single query is carried out, for
                // example for slow readings, without touching the device-wide Policy.
                var result = iPolicy == null
                    ? Execute("READ?")
                    : Execute(iPolicy, "READ?");
                resultsRet.Add(result);

                // AnalyseResult, from the base class, extracts the reply text and reports whether
                // the exchange succeeded. Its error output is kept as the failure reason for this
                // attempt.
                if (AnalyseResult(out strResult, out error, result))
                {
                    double double3 = double.NaN;
                    if (iAnalyzer.ICStringToDouble(strResult, out double3))
                    {
                        // A reading of exactly zero is returned as NaN inside a correct response.
                        // Callers that treat NaN as failure, such as the ChangeToMeasure_Current,
                        // Voltage and Resistance helpers, therefore count a zero reading as a
                        // failed attempt.
                        if (double3 == 0)
                        {
                            double3 = double.NaN;
                        }

                        return new iResponse<double>(resultsRet, double3);
                    }

                    // The reply arrived but was not a number, so this attempt is marked as a parse
                    // fault and the loop goes on.
                    error = iErrorCode.Fault3001;
                }

                // No sleep here. Retries of READ? follow one another at once, unlike the setup
                // loops.
                counter++;
                if (counter > RetryCount)
                {
                    break;
                }
            }

            //result
            return new iResponse<double>(resultsRet, error, double.NaN);
        }


        /// <summary>
        /// Sends *IDN? and returns the raw reply text. On failure it retries after RetryTimeSpan.
        /// When all attempts fail, it returns the last error together with whatever text
        /// AnalyseResult gave for the last attempt.
        /// </summary>
        public iResponse<string> GetID()
        {
            var resultsRet = new List<iResult>();
            var strResult = string.Empty;
            var error = new iErrorCode();
            var counter = 0;
            while (true)
            {
                var result = Execute("*IDN?");
                resultsRet.Add(result);

                // The identification text is returned unchanged. IsExist looks for the model
                // inside it.
                if (AnalyseResult(out strResult, out error, result))
                {
                    return new iResponse<string>(resultsRet, strResult);
                }

                counter++;
                if (counter > RetryCount)
                {
                    break;
                }
                // Pause between identification attempts. With RetryCount 0 it is never reached.
                Thread.Sleep(RetryTimeSpan);
            }

            //result
            return new iResponse<string>(resultsRet, error, strResult);
        }


        #region Shortcut
        /// <summary>
        /// Reads a value and scales it into the unit that fits the current DC voltage range. Each
        /// call therefore makes two exchanges: READ? and then a range query. A failed read, a NaN
        /// (including a zero reading, see GetMeasureValue) or the out-of-band value gives an empty
        /// Voltage, and in that case no range query is sent.
        /// </summary>
        public Voltage GetMeasureValue_V()
        {
            var ret = double.NaN;
            var response = GetMeasureValue();
            if (response.IsCorrect)
            {
                ret = response.Result;
                // A reading whose magnitude equals exactly 9.91E+37 is treated like a missing
                // reading.
                if (Math.Abs(ret) == 9.91E+37) ret = double.NaN;
            }

            if (double.IsNaN(ret))
            {
                return new Voltage();
            }

            // The range is queried after the reading, so it must still be the range that produced
            // it. The result is compared without checking rangeResp.IsCorrect.
            var rangeResp = GetVoltageRange_Fluke8588A();

            //转换
            if (rangeResp.Result == VoltageRange_Fluke8588A._100mV)
            {
                //从V转成mV
                var mv = new Voltage(ret, VoltageUnit.V);
                return mv.ToUnit(VoltageUnit.mV);
            }

            // For 1 V, 10 V and 100 V ranges the raw value is already in volts and is returned as
            // is. For example, 2.5 from the meter becomes 2.5 V.
            if (rangeResp.Result == VoltageRange_Fluke8588A._1V || rangeResp.Result == VoltageRange_Fluke8588A._10V
                || rangeResp.Result == VoltageRange_Fluke8588A._100V)
            {
                return new Voltage(ret, VoltageUnit.V);
            }

            // For the 1 kV range the volt reading is expressed in kV through ToUnit.
            if (rangeResp.Result == VoltageRange_Fluke8588A._1KV)
            {
                //从V转成kV
                var mv = new Voltage(ret, VoltageUnit.V);
                return mv.ToUnit(VoltageUnit.kV);
            }


            // Ranges that none of the checks above name are returned in volts.
            return new Voltage(ret, VoltageUnit.V);
        }

        /// <summary>
        /// Reads a value and returns it in millivolts by multiplying by 1000, with no range query.
        /// For example, 0.0123 becomes 12.3 mV. An optional policy is passed straight to
        /// GetMeasureValue.
        /// </summary>
        public Voltage GetMeasureValue_mV(iPolicy policy = null)
        {
            var ret = double.NaN;
            var response = GetMeasureValue(policy);
            if (response.IsCorrect)
            {
                ret = response.Result;
                if (Math.Abs(ret) == 9.91E+37) ret = double.NaN;
            }

            if (double.IsNaN(ret)) return new Voltage();

            //转换
            return new Voltage(ret * 1000, VoltageUnit.mV);
        }


        /// <summary>
        /// Current counterpart of GetMeasureValue_V. It reads, then queries the DC current range
        /// and picks μA, mA or A from it. Failed, NaN or out-of-band readings give an empty
        /// Current, and no range query is made.
        /// </summary>
        public Current GetMeasureValue_A()
        {
            var ret = double.NaN;
            var response = GetMeasureValue();
            if (response.IsCorrect)
            {
                ret = response.Result;
                if (Math.Abs(ret) == 9.91E+37) ret = double.NaN;
            }

            if (double.IsNaN(ret))
            {
                return new Current();
            }

            // 10 μA and 100 μA ranges map to uA, the three milliamp ranges to mA, and the ampere
            // ranges stay in A. Any other range also ends up in A.
            var rangeResp = GetCurrentRange_Fluke8588A();
            //转换
            if (rangeResp.Result == CurrentRange_Fluke8588A._10μA || rangeResp.Result == CurrentRange_Fluke8588A._100μA)
            {
                //从A转成uA
                var mv = new Current(ret, CurrentUnit.A);
                return mv.ToUnit(CurrentUnit.uA);
            }

            if (rangeResp.Result == CurrentRange_Fluke8588A._1mA || rangeResp.Result == CurrentRange_Fluke8588A._10mA
                || rangeResp.Result == CurrentRange_Fluke8588A._100mA)
            {
                var mv = new Current(ret, CurrentUnit.A);
                return mv.ToUnit(CurrentUnit.mA);
            }

            if (rangeResp.Result == CurrentRange_Fluke8588A._1A || rangeResp.Result == CurrentRange_Fluke8588A._10A
                || rangeResp.Result == CurrentRange_Fluke8588A._30A)
            {
                return new Current(ret, CurrentUnit.A);
            }


            return new Current(ret, CurrentUnit.A);
        }

        /// <summary>
        /// Reads a value and returns it times 1000 as mA, whatever the range. For example, 0.004
        /// becomes 4 mA.
        /// </summary>
        public Current GetMeasureValue_mA()
        {
            var ret = double.NaN;
            var response = GetMeasureValue();
            if (response.IsCorrect)
            {
                ret = response.Result;
                if (Math.Abs(ret) == 9.91E+37) ret = double.NaN;
            }

            if (double.IsNaN(ret)) return new Current();

            //转换
            return new Current(ret * 1000, CurrentUnit.mA);
        }

        /// <summary>
        /// Reads a value and returns it in ohms without any range lookup. Failed, NaN or
        /// out-of-band readings give an empty Resistance.
        /// </summary>
        public Resistance GetMeasureValue_OHM()
        {
            var ret = double.NaN;
            var response = GetMeasureValue();
            if (response.IsCorrect)
            {
                ret = response.Result;
                if (Math.Abs(ret) == 9.91E+37) ret = double.NaN;
            }

            if (double.IsNaN(ret)) return new Resistance();

            return new Resistance(ret, ResistanceUnit.Ohm);
        }

        /// <summary>
        /// Returns an empty Frequency without talking to the meter.
        /// </summary>
        public Frequency GetMeasureValue_Hz()
        {
            return new Frequency();
        }



        #endregion
        #region 防腐解析方式

        /// <summary>
        /// Static, so all instances share this one lock while creating the fault table.
        /// </summary>
        private static object _lock = new object();

        /// <summary>
        /// Maps device error codes to descriptions. It is created on first access and shared by
        /// every instance.
        /// </summary>
        private static Dictionary<string, string> _FaultDictionary;
        public static Dictionary<string, string> FaultDictionary
        {
            get
            {
                // Double-checked creation: the null test is repeated inside the lock, so two
                // threads that both saw null still create the dictionary only once.
                if (_FaultDictionary == null)
                {
                    lock (_lock)
                    {
                        if (_FaultDictionary == null)
                        {
                            // The table is created empty. Unless callers add entries through the
                            // public property, GetDeviceErrorCode finds no match.
                            _FaultDictionary = new Dictionary<string, string>()
                        {
                        };
                        }
                    }

                }
                return _FaultDictionary;
            }
        }

        /// <summary>
        /// Turns a device error code into an iErrorCode. Known codes get their description from
        /// FaultDictionary, and unknown codes get an empty description.
        /// </summary>
        protected override iErrorCode GetDeviceErrorCode(string code)
        {
            return FaultDictionary.ContainsKey(code) ?
                new iErrorCode(code, FaultDictionary[code]) : new iErrorCode(code, string.Empty);
        }

        #endregion

        #region iDevice
        /// <summary>
        /// 判断是否在线
        /// </summary>
        public override bool IsExist()
        {
            // The device counts as present only when *IDN? succeeds and its reply contains the
            // text 8588A. Any communication failure or a different model gives false.
            var resp = GetID();
            if (resp.IsCorrect)
            {
                if (resp.Result.Contains(@"8588A"))
                {
                    return true;
                }

                return false;
            }
            return false;
        }

        /// <summary>
        /// Returns the Name set in ConstructDefaultInfo without asking the device.
        /// </summary>
        public override string GetName()
        {
            return Name;
        }


        public override string GetSN()
        {
            // IDN is a base-class query. Its reply is split on commas and the third field is taken
            // as the serial number.
            var response = IDN();
            if (response.IsCorrect)
            {
                // For a reply like "A,B,C,D" the split gives four fields and fields[2] is "C".
                // With fewer than three fields, or a failed query, the method returns an empty
                // string.
                var fields = response.Result.Split(new char[] { ',' });
                if (fields.Length >= 3) return fields[2];
            }
            return string.Empty;
        }

        /// <summary>
        /// Uses the fixed Name, so the text is the same for every instance that keeps the default
        /// name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
        #endregion


        #region 电流专用方法
        /// <summary>
        /// 清0
        /// </summary>
        public iResponse<bool> ClearZero()
        {
            // Sends the query ZERO? RANGe and maps its reply to a bool: "0" gives true, "1" gives
            // false, and any other text is a parse fault. Retries follow immediately without
            // RetryTimeSpan.
            var resultsRet = new List<iResult>();
            var strResult = string.Empty;
            var error = new iErrorCode();
            var counter = 0;
            while (true)
            {
                // The command is sent through Execute, so a reply is expected and parsed.
                var result = Execute("ZERO? RANGe");
                resultsRet.Add(result);

                if (AnalyseResult(out strResult, out error, result))
                {
                    // The reply text must match exactly. Any other text, for example one with
                    // extra spaces, falls to the parse fault.
                    switch (strResult)
                    {
                        case "0": return new iResponse<bool>(resultsRet, true);
                        case "1": return new iResponse<bool>(resultsRet, false);
                        default: error = iErrorCode.Fault3001; break;
                    }

                }

                // After the last failed attempt the response holds false and the last error.
                counter++;
                if (counter > RetryCount)
                {
                    break;
                }
            }


            //result
            return new iResponse<bool>(resultsRet, error, false);
        }


        #region 测量
        /// <summary>
        /// 设置电流量程
        /// </summary>
        /// <param name="nrf">量程</param>
        public iResponse<bool> ChangeToMeasure_Current(CurrentRange_Fluke8588A nrf)
        {
            // Selects DC current, sets a fixed range and reads to confirm. nrf must be a key of
            // CurrentRangeDictionary, otherwise the dictionary indexer throws before anything is
            // sent. The range value is appended with its default ToString text.
            var result = new List<iResult>();
            var error = new iErrorCode();

            //设置Function
            var selectFunctionCmd = "FUNCtion \"" + FunctionInfo.FunctionTypeDictionary[FunctionType_Fluke8588A.DCI] + "\"";
            //设置Range
            var rangeCmd = "CURRent:DC:RANGe " + RangeInfo_Fluke8588A.CurrentRangeDictionary[nrf].ToString();

            var counter = 0;
            while (true)
            {

                //1.function
                result.Add(ExetuteNonQuery(selectFunctionCmd));
                Thread.Sleep(100);
                //2.range
                result.Add(ExetuteNonQuery(rangeCmd));
                Thread.Sleep(100);
                //3.read
                var readRet = GetMeasureValue();
                result.AddRange(readRet.Content);
                // Success needs a correct read that is also not NaN. Because GetMeasureValue turns
                // zero into NaN, a zero reading is treated as a failure and retried.
                if (readRet.IsCorrect && !double.IsNaN(readRet.Result)) return new iResponse<bool>(result, true);
                error = readRet.ErrorCode;

                // After the last attempt the bool response is false. The error saved from the
                // reading is not put into the returned response.
                counter++;
                if (counter > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }

            //result
            return new iResponse<bool>(result, false);
        }

        /// <summary>
        /// 变成测量电流
        /// </summary>
        /// <param name="mode"></param>
        public iResponse<bool> ChangeToMeasure_Current(ApertureMode mode)
        {
            // Sets the DC current aperture mode and confirms with a reading. The enum's name is
            // used as the command word, so ApertureMode.MANual produces "CURRent:DC:APERture:MODE
            // MANual".
            var result = new List<iResult>();
            var error = new iErrorCode();

            //设置APERture:MODE
            var modeCmd = "CURRent:DC:APERture:MODE ";
            modeCmd += mode.ToString();

            var counter = 0;
            while (true)
            {

                //1.mode
                result.Add(ExetuteNonQuery(modeCmd));
                Thread.Sleep(100);
                //2.read
                var readRet = GetMeasureValue();
                result.AddRange(readRet.Content);
                if (readRet.IsCorrect && !double.IsNaN(readRet.Result)) return new iResponse<bool>(result, true);
                error = readRet.ErrorCode;

                counter++;
                if (counter > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }

            //result
            return new iResponse<bool>(result, false);
        }

        /// <summary>
        /// 变成测量电流
        /// </summary>
        /// <param name="nplc"></param>
        public iResponse<bool> ChangeToMeasure_Current(double nplc)
        {
            // Sets the DC current integration time in power-line cycles and confirms with a
            // reading. For example, nplc 0.2 produces "CURRent:DC:NPLC 0.2".
            var result = new List<iResult>();
            var error = new iErrorCode();

            //设置积分时间
            var nplcCmd = "CURRent:DC:NPLC ";
            // The NPLC value is formatted with the invariant culture, so the decimal separator
            // does not depend on the machine's locale.
            nplcCmd += nplc.ToString(System.Globalization.CultureInfo.InvariantCulture);

            var counter = 0;
            while (true)
            {

                result.Add(ExetuteNonQuery(nplcCmd));
                Thread.Sleep(100);
                //read
                var readRet = GetMeasureValue();
                result.AddRange(readRet.Content);
                if (readRet.IsCorrect && !double.IsNaN(readRet.Result)) return new iResponse<bool>(result, true);
                error = readRet.ErrorCode;

                counter++;
                if (counter > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }

            //result
            return new iResponse<bool>(result, false);
        }
        #endregion

        /// <summary>
        /// Queries the DC current range and maps the numeric reply back to an enum key. Parse
        /// failures set Fault3001, and failed exchanges are reported as Fault2005, replacing
        /// AnalyseResult's own error.
        /// </summary>
        public iResponse<CurrentRange_Fluke8588A> GetCurrentRange_Fluke8588A()
        {
            var resultsRet = new List<iResult>();
            var strResult = string.Empty;
            var error = new iErrorCode();

            var cmd = "CURRent:DC:RANGe?";
            var counter = 0;
            while (true)
            {
                var result = Execute(cmd);
                resultsRet.Add(result);

                if (AnalyseResult(out strResult, out error, result))
                {
                    double dstrResult = double.NaN;
                    if (iAnalyzer.ICStringToDouble(strResult, out dstrResult))
                    {
                        // Reverse lookup by exact double equality. If no dictionary value equals
                        // the reply, FirstOrDefault gives a default pair, so the response is still
                        // correct but its Result is the enum's default value.
                        var key = RangeInfo_Fluke8588A.CurrentRangeDictionary.FirstOrDefault(q => q.Value == dstrResult).Key;
                        return new iResponse<CurrentRange_Fluke8588A>(resultsRet, key);
                    }
                    else error = iErrorCode.Fault3001;

                }
                else error = iErrorCode.Fault2005;

                // Range queries pause RetryTimeSpan between attempts. With RetryCount 0 there is
                // one attempt.
                counter++;
                if (counter > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }

            //result
            return new iResponse<CurrentRange_Fluke8588A>(resultsRet, error);
        }


        /// <summary>
        /// 只设置分辨率
        /// </summary>
        /// <param name="resl">分辨率</param>
        public iResponse<bool> ChangeToMeasure_Current(CurrentReslution_Fluke8588A resl)
        {
            // Sets only the DC current resolution, derived from the range the meter is in now. If
            // the range query fails, false is returned with an empty result list and no command is
            // sent.
            var result = new List<iResult>();
            var error = new iErrorCode();

            var rangeResponse = GetCurrentRange_Fluke8588A();
            var digits = 0.0;
            if (rangeResponse.IsCorrect)
            {
                // Turns range and digit count into a resolution value in amperes. For example, the
                // 10 mA range with _6 gives 1E-08.
                GetDigitsByRangeAndResolution(rangeResponse.Result, resl, out digits);
            }
            else
            {
                return new iResponse<bool>(result, false);
            }

            //设置分辨率
            var reslCmd = "CURRent:DC:RESolution " + digits.ToString(System.Globalization.CultureInfo.InvariantCulture);

            var counter = 0;
            while (true)
            {

                result.Add(ExetuteNonQuery(reslCmd));
                Thread.Sleep(100);
                //read
                var readRet = GetMeasureValue();
                result.AddRange(readRet.Content);
                if (readRet.IsCorrect && !double.IsNaN(readRet.Result)) return new iResponse<bool>(result, true);
                error = readRet.ErrorCode;

                counter++;
                if (counter > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }

            //result
            return new iResponse<bool>(result, false);
        }


        /// <summary>
        /// 变成测量电流
        /// </summary>
        /// <param name="nrf">量程</param>
        /// <param name="resl">分辨率</param>
        /// <param name="nplc"></param>
        public iResponse<bool> ChangeToMeasure_Current(CurrentRange_Fluke8588A nrf, CurrentReslution_Fluke8588A resl, double nplc)
        {
            // Applies range, resolution, manual aperture and NPLC in that order and stops at the
            // first failing step, returning that step's response. Each step takes its own reading,
            // so a full success involves at least four READ? exchanges and the 100 ms pauses
            // between them.
            var result = new List<iResult>();
            var error = new iErrorCode();

            //Range 改变会影响Resl，所以先改Range
            var rangeRet = ChangeToMeasure_Current(nrf);
            if (rangeRet.IsCorrect)
            {
                //Reslution 必须先于NPLC设置；
                var reslRet = ChangeToMeasure_Current(resl);
                if (reslRet.IsCorrect)
                {
                    // Aperture is switched to manual before NPLC is written, so the NPLC value set
                    // in the last step is the one that governs the integration time.
                    var apertureModeRet = ChangeToMeasure_Current(ApertureMode.MANual);
                    if (apertureModeRet.IsCorrect)
                    {
                        // The final response is that of the NPLC step alone. Results from earlier
                        // steps are not merged into it.
                        return ChangeToMeasure_Current(nplc);
                    }
                    else
                    {
                        return apertureModeRet;
                    }
                }
                else
                {
                    return reslRet;
                }
            }
            else
            {
                return rangeRet;
            }
        }

        /// <summary>
        /// 变成测量电流，不读回结果
        /// </summary>
        /// <param name="nrf">量程</param>
        /// <param name="resl">分辨率</param>
        /// <param name="nplc"></param>
        public iResponse<bool> ChangeToMeasure_Current_NoMeasure(CurrentRange_Fluke8588A nrf, CurrentReslution_Fluke8588A resl, double nplc)
        {
            // Sends the whole DC current setup as five writes with no pauses, no readings and no
            // retries. Success means every write reported IsCorrect. Each write is sent even when
            // an earlier one failed.
            var result = new List<iResult>();

            //设置Function
            var funcCmd = "FUNCtion \"" + FunctionInfo.FunctionTypeDictionary[FunctionType_Fluke8588A.DCI] + "\"";
            //设置Range
            string rangeCmd;
            // _Auto turns autorange on instead of looking up a fixed range, so _Auto is allowed
            // here even though the dictionary lookup is skipped for it.
            if (nrf == CurrentRange_Fluke8588A._Auto)
                rangeCmd = "CURRent:DC:RANGe:AUTO:STATe ON";
            else
                rangeCmd = "CURRent:DC:RANGe " + RangeInfo_Fluke8588A.CurrentRangeDictionary[nrf].ToString();

            //设置分辨率
            var reslCmd = "CURRent:DC:RESolution " + Math.Pow(10, -((int)resl - 5)).ToString(System.Globalization.CultureInfo.InvariantCulture);
            //设置APERture:MODE MANual
            var modeCmd = "CURRent:DC:APERture:MODE MANual";
            //设置积分时间
            var nplcCmd = "CURRent:DC:NPLC " + nplc.ToString(System.Globalization.CultureInfo.InvariantCulture);

            // Order is function, range, resolution, aperture mode, NPLC. It keeps range before
            // resolution and manual aperture before NPLC, as the step-by-step method does.
            result.Add(ExetuteNonQuery(funcCmd));
            result.Add(ExetuteNonQuery(rangeCmd));
            result.Add(ExetuteNonQuery(reslCmd));
            result.Add(ExetuteNonQuery(modeCmd));
            result.Add(ExetuteNonQuery(nplcCmd));

            return new iResponse<bool>(result, result.All(t => t.IsCorrect));
        }



        /// <summary>
        /// 获取电流
        /// </summary>
        /// <param name="policy">通信策略</param>
        public Current GetMeasureValue_Current(iPolicy policy)
        {
            // Reads with the given policy and returns the value times 1000 in mA, with no range
            // query. For example, 0.0025 becomes 2.5 mA. Failed, NaN or out-of-band readings give
            // an empty Current.
            var ret = double.NaN;
            var response = GetMeasureValue(policy);
            if (response.IsCorrect)
            {
                ret = response.Result;
                if (Math.Abs(ret) == 9.91E+37) ret = double.NaN;
            }

            if (double.IsNaN(ret))
            {
                return new Current();
            }

            //转换

            return new Current(ret * 1000, CurrentUnit.mA);

        }


        #endregion


        #region 电压专用方法
        #region 测量
        /// <summary>
        /// 设置电压量程
        /// </summary>
        /// <param name="nrf">量程</param>
        public iResponse<bool> ChangeToMeasure_Voltage(VoltageRange_Fluke8588A nrf)
        {
            // Selects DC voltage, sets a fixed range and reads to confirm. nrf must be a key of
            // VoltageRangeDictionary, otherwise the indexer throws. A NaN reading, including a
            // zero, counts as failure.
            var result = new List<iResult>();
            var error = new iErrorCode();

            //设置Function
            var selectFunctionCmd = "FUNCtion \"" + FunctionInfo.FunctionTypeDictionary[FunctionType_Fluke8588A.DCV] + "\"";
            //设置Range
            var rangeCmd = "VOLTage:DC:RANGe " + RangeInfo_Fluke8588A.VoltageRangeDictionary[nrf].ToString();

            var counter = 0;
            while (true)
            {

                //1.function
                result.Add(ExetuteNonQuery(selectFunctionCmd));
                Thread.Sleep(100);
                //2.range
                result.Add(ExetuteNonQuery(rangeCmd));
                Thread.Sleep(100);
                //3.read
                var readRet = GetMeasureValue();
                result.AddRange(readRet.Content);
                if (readRet.IsCorrect && !double.IsNaN(readRet.Result)) return new iResponse<bool>(result, true);
                error = readRet.ErrorCode;

                counter++;
                if (counter > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }

            //result
            return new iResponse<bool>(result, false);
        }

        /// <summary>
        /// 变成测量电压
        /// </summary>
        /// <param name="mode"></param>
        public iResponse<bool> ChangeToMeasure_Voltage(ApertureMode mode)
        {
            // Sets the DC voltage aperture mode from the enum name and confirms with a reading.
            // The command keyword is written in mixed case as "Voltage:DC".
            var result = new List<iResult>();
            var error = new iErrorCode();

            //设置APERture:MODE
            var modeCmd = "Voltage:DC:APERture:MODE ";
            // For example, ApertureMode.MANual produces "Voltage:DC:APERture:MODE MANual".
            modeCmd += mode.ToString();

            var counter = 0;
            while (true)
            {

                //1.mode
                result.Add(ExetuteNonQuery(modeCmd));
                Thread.Sleep(100);
                //2.read
                var readRet = GetMeasureValue();
                result.AddRange(readRet.Content);
                if (readRet.IsCorrect && !double.IsNaN(readRet.Result)) return new iResponse<bool>(result, true);
                error = readRet.ErrorCode;

                counter++;
                if (counter > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }

            //result
            return new iResponse<bool>(result, false);
        }

        /// <summary>
        /// 变成测量电压
        /// </summary>
        /// <param name="nplc"></param>
        public iResponse<bool> ChangeToMeasure_Voltage(double nplc)
        {
            // Sets the DC voltage integration time in power-line cycles, formatted with the
            // invariant culture, then confirms with a reading.
            var result = new List<iResult>();
            var error = new iErrorCode();

            //设置积分时间
            var nplcCmd = "Voltage:DC:NPLC ";
            nplcCmd += nplc.ToString(System.Globalization.CultureInfo.InvariantCulture);

            var counter = 0;
            while (true)
            {

                result.Add(ExetuteNonQuery(nplcCmd));
                Thread.Sleep(100);
                //read
                var readRet = GetMeasureValue();
                result.AddRange(readRet.Content);
                if (readRet.IsCorrect && !double.IsNaN(readRet.Result)) return new iResponse<bool>(result, true);
                error = readRet.ErrorCode;

                counter++;
                if (counter > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }

            //result
            return new iResponse<bool>(result, false);
        }
        #endregion
        /// <summary>
        /// Queries the DC voltage range and maps the numeric reply back to an enum key. Parse and
        /// exchange failures become Fault3001 and Fault2005, as in the current range query.
        /// </summary>
        public iResponse<VoltageRange_Fluke8588A> GetVoltageRange_Fluke8588A()
        {
            var resultsRet = new List<iResult>();
            var strResult = string.Empty;
            var error = new iErrorCode();

            var cmd = "Voltage:DC:RANGe?";
            var counter = 0;
            while (true)
            {
                var result = Execute(cmd);
                resultsRet.Add(result);

                if (AnalyseResult(out strResult, out error, result))
                {
                    double dstrResult = double.NaN;
                    if (iAnalyzer.ICStringToDouble(strResult, out dstrResult))
                    {
                        // Exact double match against VoltageRangeDictionary. A reply with no
                        // matching value yields a correct response whose Result is the enum's
                        // default value.
                        var key = RangeInfo_Fluke8588A.VoltageRangeDictionary.FirstOrDefault(q => q.Value == dstrResult).Key;
                        return new iResponse<VoltageRange_Fluke8588A>(resultsRet, key);
                    }
                    else error = iErrorCode.Fault3001;

                }
                else error = iErrorCode.Fault2005;

                counter++;
                if (counter > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }

            //result
            return new iResponse<VoltageRange_Fluke8588A>(resultsRet, error);
        }
        /// <summary>
        /// 只设置分辨率
        /// </summary>
        /// <param name="resl">分辨率</param>
        public iResponse<bool> ChangeToMeasure_Voltage(VoltageReslution_Fluke8588A resl)
        {
            // Sets only the resolution, computed from the present voltage range. If the range
            // query fails, false is returned at once and nothing is sent. The command used is
            // "Voltage:RESolution", with no DC level.
            var result = new List<iResult>();
            var error = new iErrorCode();

            var currentRangeresults = GetVoltageRange_Fluke8588A();
            var digits = 0.0;
            if (currentRangeresults.IsCorrect)
            {
                // For example, the 10 V range with _6 gives 1E-05 V, as traced in the voltage
                // GetDigitsByRangeAndResolution.
                GetDigitsByRangeAndResolution(currentRangeresults.Result, resl, out digits);
            }
            else
            {
                return new iResponse<bool>(result, false);
            }

            //设置分辨率
            var reslCmd = "Voltage:RESolution " + digits.ToString(System.Globalization.CultureInfo.InvariantCulture);

            var counter = 0;
            while (true)
            {

                result.Add(ExetuteNonQuery(reslCmd));
                Thread.Sleep(100);
                //read
                var readRet = GetMeasureValue();
                result.AddRange(readRet.Content);
                if (readRet.IsCorrect && !double.IsNaN(readRet.Result)) return new iResponse<bool>(result, true);
                error = readRet.ErrorCode;

                counter++;
                if (counter > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }

            //result
            return new iResponse<bool>(result, false);
        }
        /// <summary>
        /// 变成测量电压
        /// </summary>
        /// <param name="nrf">量程</param>
        /// <param name="resl">分辨率</param>
        /// <param name="nplc"></param>
        public iResponse<bool> ChangeToMeasure_Voltage(VoltageRange_Fluke8588A nrf, VoltageReslution_Fluke8588A resl, double nplc)
        {
            // Voltage version of the four-step setup: range, resolution, manual aperture, then
            // NPLC. It returns the first failing step's response, or the NPLC step's response when
            // all succeed.
            var result = new List<iResult>();
            var error = new iErrorCode();

            //Range 改变会影响Resl，所以先改Range
            var rangeRet = ChangeToMeasure_Voltage(nrf);
            if (rangeRet.IsCorrect)
            {
                //Reslution 必须先于NPLC设置；
                var reslRet = ChangeToMeasure_Voltage(resl);
                if (reslRet.IsCorrect)
                {
                    // Manual aperture goes after resolution and before NPLC, so the later NPLC
                    // write sets the integration time.
                    var apertureModeRet = ChangeToMeasure_Voltage(ApertureMode.MANual);
                    if (apertureModeRet.IsCorrect)
                    {
                        return ChangeToMeasure_Voltage(nplc);
                    }
                    else
                    {
                        return apertureModeRet;
                    }
                }
                else
                {
                    return reslRet;
                }
            }
            else
            {
                return rangeRet;
            }
        }

        /// <summary>
        /// 变成测量电压，不读回结果
        /// </summary>
        /// <param name="nrf">量程</param>
        /// <param name="resl">分辨率</param>
        /// <param name="nplc"></param>
        public iResponse<bool> ChangeToMeasure_Voltage_NoMeasure(VoltageRange_Fluke8588A nrf, VoltageReslution_Fluke8588A resl, double nplc)
        {
            // Sends the DC voltage setup as five writes with no pauses, readings or retries. The
            // response is true only if every write reported IsCorrect.
            var result = new List<iResult>();

            //设置Function
            var funcCmd = "FUNCtion \"" + FunctionInfo.FunctionTypeDictionary[FunctionType_Fluke8588A.DCV] + "\"";
            //设置Range
            string rangeCmd;
            // _Auto turns on autorange. Any other value must be a key of VoltageRangeDictionary.
            if (nrf == VoltageRange_Fluke8588A._Auto)
                rangeCmd = "VOLTage:DC:RANGe:AUTO:STATe ON";
            else
                rangeCmd = "VOLTage:DC:RANGe " + RangeInfo_Fluke8588A.VoltageRangeDictionary[nrf].ToString();

            //设置分辨率
            var reslCmd = "Voltage:RESolution " + Math.Pow(10, -((int)resl - 5)).ToString(System.Globalization.CultureInfo.InvariantCulture);
            //设置APERture:MODE MANual
            var modeCmd = "Voltage:DC:APERture:MODE MANual";
            //设置积分时间
            var nplcCmd = "Voltage:DC:NPLC " + nplc.ToString(System.Globalization.CultureInfo.InvariantCulture);

            // Order is function, range, resolution, aperture mode, NPLC, the same sequence as the
            // step-by-step voltage setup.
            result.Add(ExetuteNonQuery(funcCmd));
            result.Add(ExetuteNonQuery(rangeCmd));
            result.Add(ExetuteNonQuery(reslCmd));
            result.Add(ExetuteNonQuery(modeCmd));
            result.Add(ExetuteNonQuery(nplcCmd));

            return new iResponse<bool>(result, result.All(t => t.IsCorrect));
        }



        /// <summary>
        /// 获取测量电压结果
        /// </summary>
        public Voltage GetMeasureValue_Voltage()
        {
            // Reads a value and returns it in volts with no range-based scaling, unlike
            // GetMeasureValue_V. Failed, NaN or out-of-band readings give an empty Voltage.
            var ret = double.NaN;
            var response = GetMeasureValue();
            if (response.IsCorrect)
            {
                ret = response.Result;
                if (Math.Abs(ret) == 9.91E+37) ret = double.NaN;
            }

            if (double.IsNaN(ret)) return new Voltage();

            //转换

            return new Voltage(ret, VoltageUnit.V);

        }


        #endregion


        #region 电阻专用方法
        #region 测量
        /// <summary>
        /// 设置电阻量程
        /// </summary>
        /// <param name="nrf">量程</param>
        /// <param name="wires"></param>
        public iResponse<bool> ChangeToMeasure_Resistance(ResistanceRange_Fluke8588A nrf, OhmWires wires)
        {
            // Selects two- or four-wire resistance and sets a fixed range, then reads to confirm.
            // Three wires are rejected with Fault4000 before anything is sent.
            var result = new List<iResult>();
            var error = new iErrorCode();

            //设置Function+Range
            var selectFunctionCmd = string.Empty;
            var rangeCmd = string.Empty;

            // Only Two and Four fill in the commands. For Two the command prefix is RESistance,
            // for Four it is FRESistance.
            if (wires == OhmWires.Three)
            {
                return new iResponse<bool>(result, iErrorCode.Fault4000, false);
            }
            else
            {
                if (wires == OhmWires.Two)
                {
                    selectFunctionCmd = "FUNCtion \"" + FunctionInfo.FunctionTypeDictionary[FunctionType_Fluke8588A.Resistance] + "\"";
                    rangeCmd = "RESistance:RANGe ";
                }
                if (wires == OhmWires.Four)
                {
                    selectFunctionCmd = "FUNCtion \"" + FunctionInfo.FunctionTypeDictionary[FunctionType_Fluke8588A.Fresistance] + "\"";
                    rangeCmd = "FRESistance:RANGe ";
                }

            }

            // nrf must be a key of ResistanceRangeDictionary, otherwise the indexer throws here,
            // after the wire check but before any command.
            rangeCmd += RangeInfo_Fluke8588A.ResistanceRangeDictionary[nrf].ToString();
            var counter = 0;
            while (true)
            {

                //1.function
                result.Add(ExetuteNonQuery(selectFunctionCmd));
                Thread.Sleep(100);
                //2.range
                result.Add(ExetuteNonQuery(rangeCmd));
                Thread.Sleep(100);

                //3.read
                var readRet = GetMeasureValue();
                result.AddRange(readRet.Content);
                if (readRet.IsCorrect && !double.IsNaN(readRet.Result)) return new iResponse<bool>(result, true);
                error = readRet.ErrorCode;

                counter++;
                if (counter > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }

            //result
            return new iResponse<bool>(result, false);
        }

        /// <summary>
        /// 设置电阻量程和模式
        /// </summary>
        /// <param name="nrf">量程</param>
        /// <param name="wires"></param>
        /// <param name="mode"></param>
        public iResponse<bool> ChangeToMeasure_Resistance(ResistanceRange_Fluke8588A nrf, OhmWires wires, ResistanceWireMode mode)
        {
            // Sets range and then the measurement mode for the given wire count. The range call
            // makes its own reading and returns early on failure, so a full success involves two
            // readings.
            var result = new List<iResult>();
            var error = new iErrorCode();

            //设置Mode
            var modeCmd = string.Empty;

            if (wires == OhmWires.Three)
            {
                return new iResponse<bool>(result, iErrorCode.Fault4000, false);
            }
            else
            {
                if (wires == OhmWires.Two)
                {
                    modeCmd = "RESistance:MODE ";
                }
                if (wires == OhmWires.Four)
                {
                    modeCmd = "FRESistance:MODE ";
                }

            }
            // The enum name becomes the command word, for example "RESistance:MODE " plus the name
            // of the ResistanceWireMode value.
            modeCmd += mode.ToString();
            //1.1
            var ret1 = ChangeToMeasure_Resistance(nrf, wires);
            if (!ret1.IsCorrect) return ret1;


            // Only the mode write and its confirming reading are retried here. The range step is
            // not repeated.
            var counter = 0;
            while (true)
            {

                //1.mode
                result.Add(ExetuteNonQuery(modeCmd));
                Thread.Sleep(100);

                //2.read
                var readRet = GetMeasureValue();
                result.AddRange(readRet.Content);
                if (readRet.IsCorrect && !double.IsNaN(readRet.Result)) return new iResponse<bool>(result, true);
                error = readRet.ErrorCode;

                counter++;
                if (counter > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }

            //result
            return new iResponse<bool>(result, false);
        }

        /// <param name="wires"></param>
        /// <param name="mode"></param>
        public iResponse<bool> ChangeToMeasure_Resistance(OhmWires wires, ApertureMode mode)
        {
            // Sets the resistance aperture mode for two or four wires and confirms with a reading.
            // Three wires return Fault4000 without sending anything.
            var result = new List<iResult>();
            var error = new iErrorCode();

            //设置APERture:MODE
            var modeCmd = string.Empty;

            if (wires == OhmWires.Three)
            {
                return new iResponse<bool>(result, iErrorCode.Fault4000, false);
            }
            else
            {
                if (wires == OhmWires.Two)
                {
                    modeCmd = "RESistance:APERture:MODE ";
                }
                if (wires == OhmWires.Four)
                {
                    modeCmd = "FRESistance:APERture:MODE ";
                }

            }

            // For example, four wires with ApertureMode.MANual produce "FRESistance:APERture:MODE
            // MANual".
            modeCmd += mode.ToString();

            var counter = 0;
            while (true)
            {

                //1.mode
                result.Add(ExetuteNonQuery(modeCmd));
                Thread.Sleep(100);
                //2.read
                var readRet = GetMeasureValue();
                result.AddRange(readRet.Content);
                if (readRet.IsCorrect && !double.IsNaN(readRet.Result)) return new iResponse<bool>(result, true);
                error = readRet.ErrorCode;

                counter++;
                if (counter > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }

            //result
            return new iResponse<bool>(result, false);
        }

        /// <param name="wires"></param>
        /// <param name="flit">是否使用滤波器</param>
        public iResponse<bool> ChangeToMeasure_Resistance_Flit(OhmWires wires, bool flit)
        {
            // Switches the resistance filter on or off for the given wire count and confirms with
            // a reading. Three wires return Fault4000 at once.
            var result = new List<iResult>();
            var error = new iErrorCode();

            //设置滤波器, RESistance:FILTer OFF|ON|1|0
            var fliterCmd = string.Empty;

            if (wires == OhmWires.Three)
            {
                return new iResponse<bool>(result, iErrorCode.Fault4000, false);
            }
            else
            {
                if (wires == OhmWires.Two)
                {
                    fliterCmd = "RESistance:FILTer ";
                }
                if (wires == OhmWires.Four)
                {
                    fliterCmd = "FRESistance:FILTer ";
                }

            }

            // The bool becomes the word ON or OFF. For example, four wires with true produce
            // "FRESistance:FILTer ON".
            if (flit)
            {
                fliterCmd += "ON";
            }
            else
            {
                fliterCmd += "OFF";
            }


            var counter = 0;
            while (true)
            {

                //1.filter
                result.Add(ExetuteNonQuery(fliterCmd));
                Thread.Sleep(100);
                //2.read
                var readRet = GetMeasureValue();
                result.AddRange(readRet.Content);
                if (readRet.IsCorrect && !double.IsNaN(readRet.Result)) return new iResponse<bool>(result, true);
                error = readRet.ErrorCode;

                counter++;
                if (counter > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }

            //result
            return new iResponse<bool>(result, false);
        }
        #endregion
        /// <summary>
        /// Queries the resistance range for two or four wires and maps the numeric reply back to an
        /// enum key. Three wires return Fault4000 without a query.
        /// </summary>
        public iResponse<ResistanceRange_Fluke8588A> GetResistanceRange_Fluke8588A(OhmWires wires)
        {
            var resultsRet = new List<iResult>();
            var strResult = string.Empty;
            var error = new iErrorCode();

            var cmd = string.Empty;
            // Only Two and Four set the query text.
            if (wires == OhmWires.Three)
            {
                return new iResponse<ResistanceRange_Fluke8588A>(resultsRet, iErrorCode.Fault4000);
            }
            else
            {
                if (wires == OhmWires.Two)
                {
                    cmd = "RESistance:RANGe?";
                }
                if (wires == OhmWires.Four)
                {
                    cmd = "FRESistance:RANGe?";
                }
            }

            var counter = 0;
            while (true)
            {
                var result = Execute(cmd);
                resultsRet.Add(result);

                if (AnalyseResult(out strResult, out error, result))
                {
                    double dstrResult = double.NaN;
                    if (iAnalyzer.ICStringToDouble(strResult, out dstrResult))
                    {
                        // Exact double match against ResistanceRangeDictionary. With no matching
                        // value, the response is correct but holds the enum's default value.
                        var key = RangeInfo_Fluke8588A.ResistanceRangeDictionary.FirstOrDefault(q => q.Value == dstrResult).Key;
                        return new iResponse<ResistanceRange_Fluke8588A>(resultsRet, key);
                    }
                    else error = iErrorCode.Fault3001;

                }
                else error = iErrorCode.Fault2005;

                counter++;
                if (counter > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }

            //result
            return new iResponse<ResistanceRange_Fluke8588A>(resultsRet, error);
        }

        /// <summary>
        /// 只设置分辨率
        /// </summary>
        /// <param name="wires"></param>
        /// <param name="resl">分辨率</param>
        public iResponse<bool> ChangeToMeasure_Resistance(OhmWires wires, ResistanceReslution_Fluke8588A resl)
        {
            // Sets only the resistance resolution, derived from the range currently active for the
            // same wire count. If the range query fails, false is returned and no resolution
            // command is sent.
            var result = new List<iResult>();
            var error = new iErrorCode();

            var selectFunctionCmd = string.Empty;
            if (wires == OhmWires.Three)
            {
                return new iResponse<bool>(result, iErrorCode.Fault4000, false);
            }
            else
            {
                if (wires == OhmWires.Two)
                {
                    selectFunctionCmd = "RESistance:RESolution ";
                }
                if (wires == OhmWires.Four)
                {
                    selectFunctionCmd = "FRESistance:RESolution ";
                }
            }

            // The range is queried with the same wire count, so the resolution fits the two- or
            // four-wire function being configured.
            var currentRangeresults = GetResistanceRange_Fluke8588A(wires);
            var digits = 0.0;
            if (currentRangeresults.IsCorrect)
            {
                // For example, the 10 kohm range with _6 gives 0.01, as traced in the resistance
                // helper.
                GetDigitsByRangeAndResolution(currentRangeresults.Result, resl, out digits);
            }
            else
            {
                return new iResponse<bool>(result, false);
            }

            //设置分辨率
            selectFunctionCmd += digits.ToString(System.Globalization.CultureInfo.InvariantCulture);

            var counter = 0;
            while (true)
            {

                result.Add(ExetuteNonQuery(selectFunctionCmd));
                Thread.Sleep(100);
                //read
                var readRet = GetMeasureValue();
                result.AddRange(readRet.Content);
                if (readRet.IsCorrect && !double.IsNaN(readRet.Result)) return new iResponse<bool>(result, true);
                error = readRet.ErrorCode;

                counter++;
                if (counter > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }

            //result
            return new iResponse<bool>(result, false);
        }
        /// <summary>
        ///         设置PLC
        /// </summary>
        /// <param name="wires"></param>
        /// <param name="nplc"></param>
        public iResponse<bool> ChangeToMeasure_Resistance(OhmWires wires, double nplc)
        {
            // Sets the resistance integration time in power-line cycles for two or four wires,
            // formatted with the invariant culture, and confirms with a reading.
            var result = new List<iResult>();
            var error = new iErrorCode();

            var selectFunctionCmd = string.Empty;
            if (wires == OhmWires.Three)
            {
                return new iResponse<bool>(result, iErrorCode.Fault4000, false);
            }
            else
            {
                if (wires == OhmWires.Two)
                {
                    selectFunctionCmd = "RESistance:NPLC ";
                }
                if (wires == OhmWires.Four)
                {
                    selectFunctionCmd = "FRESistance:NPLC ";
                }
            }

            //设置积分时间
            selectFunctionCmd += nplc.ToString(System.Globalization.CultureInfo.InvariantCulture);

            var counter = 0;
            while (true)
            {

                result.Add(ExetuteNonQuery(selectFunctionCmd));
                Thread.Sleep(100);
                //read
                var readRet = GetMeasureValue();
                result.AddRange(readRet.Content);
                if (readRet.IsCorrect && !double.IsNaN(readRet.Result)) return new iResponse<bool>(result, true);
                error = readRet.ErrorCode;

                counter++;
                if (counter > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }

            //result
            return new iResponse<bool>(result, false);
        }



        /// <summary>
        /// 变成测量电阻
        /// </summary>
        /// <param name="nrf">量程</param>
        /// <param name="resl">分辨率</param>
        /// <param name="nplc"></param>
        /// <param name="flit">是否使用滤波器</param>
        /// <param name="wires"></param>
        /// <param name="resistanceWireMode"></param>
        public iResponse<bool> ChangeToMeasure_Resistance(ResistanceRange_Fluke8588A nrf, ResistanceReslution_Fluke8588A resl, double nplc
                                                , bool flit, OhmWires wires, ResistanceWireMode resistanceWireMode)
        {
            // Full resistance setup in five steps: range and wire mode, resolution, manual
            // aperture, NPLC, filter. It stops at the first failing step and returns its response.
            // Every step takes its own reading, so a full success involves at least six READ?
            // exchanges.
            var result = new List<iResult>();
            if (wires == OhmWires.Three) return new iResponse<bool>(result, iErrorCode.Fault4000, false);
            //Range 改变会影响Resl，所以先改Range
            var rangeRet = ChangeToMeasure_Resistance(nrf, wires, resistanceWireMode);
            if (!rangeRet.IsCorrect) return rangeRet;

            //Resl 设置必须先于NPLC设置；
            var reslRet = ChangeToMeasure_Resistance(wires, resl);
            if (!reslRet.IsCorrect)
            {
                return reslRet;
            }

            // Manual aperture is set before NPLC, so the NPLC written next governs the integration
            // time.
            var apertureModeRet = ChangeToMeasure_Resistance(wires, ApertureMode.MANual);
            if (!apertureModeRet.IsCorrect) return apertureModeRet;

            var nplcRet = ChangeToMeasure_Resistance(wires, nplc);
            if (!nplcRet.IsCorrect) return nplcRet;

            // The filter is applied last. Its response, with only its own results, is what the
            // caller receives on success.
            return ChangeToMeasure_Resistance_Flit(wires, flit);
        }

        /// <summary>
        /// 变成测量电阻，不读回结果
        /// </summary>
        public iResponse<bool> ChangeToMeasure_Resistance_NoMeasure(ResistanceRange_Fluke8588A nrf, ResistanceReslution_Fluke8588A resl, double nplc
                                                    , bool flit, OhmWires wires, ResistanceWireMode resistanceWireMode)
        {
            // Sends the resistance setup as seven writes without pauses, readings or retries.
            // Success means every write reported IsCorrect.
            var result = new List<iResult>();
            if (wires == OhmWires.Three) return new iResponse<bool>(result, iErrorCode.Fault4000, false);

            // Two wires select RESistance. Every other value that passed the Three check,
            // including Four, selects FRESistance.
            var func = wires == OhmWires.Two ? "RESistance" : "FRESistance";

            //设置Function
            var funcCmd = "FUNCtion \"" + func + "\"";

            //设置 Mode APERture
            var modeCmd = func + ":APERture:MODE MANual";

            //设置Range
            string rangeCmd;
            // _Auto turns on autorange. Any other value must be a key of
            // ResistanceRangeDictionary.
            if (nrf == ResistanceRange_Fluke8588A._Auto)
                rangeCmd = func + ":RANGe:AUTO:STATe ON";
            else
                rangeCmd = func + ":RANGe " + RangeInfo_Fluke8588A.ResistanceRangeDictionary[nrf].ToString();

            //Resl 设置必须先于NPLC设置；
            var reslCmd = func + ":RESolution " + Math.Pow(10, -((int)resl - 5)).ToString(System.Globalization.CultureInfo.InvariantCulture);

            //设置 FILTer
            //OFF|ON|1|0
            var fliterCmd = func + ":FILTer " + (flit ? "ON" : "OFF");

            //设置 Mode
            var modeCmd1 = func + ":MODE " + resistanceWireMode.ToString();

            //设置 NPLC
            var nplcCmd = func + ":NPLC " + nplc.ToString(System.Globalization.CultureInfo.InvariantCulture);

            // Order is function, aperture mode, range, resolution, filter, wire mode, NPLC.
            // Resolution still comes before NPLC, and the manual aperture is already set when NPLC
            // is written.
            result.Add(ExetuteNonQuery(funcCmd));
            result.Add(ExetuteNonQuery(modeCmd));
            result.Add(ExetuteNonQuery(rangeCmd));
            result.Add(ExetuteNonQuery(reslCmd));
            result.Add(ExetuteNonQuery(fliterCmd));
            result.Add(ExetuteNonQuery(modeCmd1));
            result.Add(ExetuteNonQuery(nplcCmd));


            // Every write is attempted even after a failure. The bool only summarizes whether all
            // of them succeeded.
            return new iResponse<bool>(result, result.All(t => t.IsCorrect));
        }


        /// <summary>
        /// 获取电阻
        /// </summary>
        /// <param name="policy">通信策略</param>
        public Resistance GetMeasureValue_Resistance(iPolicy policy = null)
        {
            // Reads with the optional policy and returns the value in ohms. Failed, NaN or
            // out-of-band readings give an empty Resistance.
            var ret = double.NaN;
            var response = GetMeasureValue(policy);
            if (response.IsCorrect)
            {
                ret = response.Result;
                if (Math.Abs(ret) == 9.91E+37) ret = double.NaN;
            }

            if (double.IsNaN(ret))
            {
                return new Resistance();
            }

            //转换

            return new Resistance(ret, ResistanceUnit.Ohm);

        }

        #endregion


        #region 通用部分

        /// <summary>
        /// Computes the DC current resolution in amperes from a range and a digit count. First it
        /// finds the range's decimal exponent, then subtracts it from the digit count, then scales
        /// by the range's unit. A range in none of the unit groups leaves digits at 0.
        /// </summary>
        private void GetDigitsByRangeAndResolution(CurrentRange_Fluke8588A range, CurrentReslution_Fluke8588A reslution, out double digits)
        {
            //初始化位数
            var rangeExponent = 2.00;
            digits = 0.00;

            // The exponent is the power of ten of the range within its unit. 100 mA and 100 μA
            // give 2. Ranges not listed, such as _Auto, keep the starting value of 2.
            if (range == CurrentRange_Fluke8588A._100mA || range == CurrentRange_Fluke8588A._100μA)
            {
                rangeExponent = 2.00;
            }
            else if (range == CurrentRange_Fluke8588A._10A ||
                    range == CurrentRange_Fluke8588A._10mA ||
                    range == CurrentRange_Fluke8588A._10μA ||
                    range == CurrentRange_Fluke8588A._30A)
            {
                rangeExponent = 1.00;
            }
            else if (range == CurrentRange_Fluke8588A._1A ||
                    range == CurrentRange_Fluke8588A._1mA)
            {
                rangeExponent = 0.00;
            }

            // Subtracting the exponent gives the power of ten of the finest digit within the unit.
            // For example, the 10 mA range (exponent 1) with _6 gives 5. An unlisted resolution
            // value leaves the range exponent unchanged.
            switch (reslution)
            {
                case CurrentReslution_Fluke8588A._4:
                    rangeExponent = 4.00 - rangeExponent;
                    break;
                case CurrentReslution_Fluke8588A._5:
                    rangeExponent = 5.00 - rangeExponent;
                    break;
                case CurrentReslution_Fluke8588A._6:
                    rangeExponent = 6.00 - rangeExponent;
                    break;
                case CurrentReslution_Fluke8588A._7:
                    rangeExponent = 7.00 - rangeExponent;
                    break;
                default:
                    break;
            }

            // Ampere ranges use 10^-exponent directly. For example, the 1 A range with _5 gives
            // 1E-05 A.
            if (range == CurrentRange_Fluke8588A._1A ||
                range == CurrentRange_Fluke8588A._10A ||
                range == CurrentRange_Fluke8588A._30A)
            {
                digits = 1.00 * Math.Pow(10.00, -rangeExponent);
            }
            else if (range == CurrentRange_Fluke8588A._1mA ||
                range == CurrentRange_Fluke8588A._10mA ||
                range == CurrentRange_Fluke8588A._100mA)
            {
                // Milliamp ranges shift by three more decades. For example, the 10 mA range with
                // _6 gives 10^-(5+3) = 1E-08 A.
                digits = 1.00 * Math.Pow(10.00, -(rangeExponent + 3.00));
            }
            else if (range == CurrentRange_Fluke8588A._10μA ||
                range == CurrentRange_Fluke8588A._100μA)
            {
                // Microamp ranges shift by six decades. For example, the 100 μA range with _5
                // gives 10^-(3+6) = 1E-09 A.
                digits = 1.00 * Math.Pow(10.00, -(rangeExponent + 6.00));
            }

        }

        /// <summary>
        /// Computes the DC voltage resolution in volts with the same three steps as the current
        /// version: range exponent, digits minus exponent, then unit scaling. A range in none of
        /// the groups leaves digits at 0.
        /// </summary>
        private void GetDigitsByRangeAndResolution(VoltageRange_Fluke8588A range, VoltageReslution_Fluke8588A reslution, out double digits)
        {
            //初始化位数
            var rangeExponent = 2.00;
            digits = 0.00;

            // 100 mV and 100 V give 2, 10 V gives 1, and 1 V and 1 kV give 0. Unlisted ranges keep
            // 2.
            if (range == VoltageRange_Fluke8588A._100mV ||
                range == VoltageRange_Fluke8588A._100V)
            {
                rangeExponent = 2.00;
            }
            else if (range == VoltageRange_Fluke8588A._10V)
            {
                rangeExponent = 1.00;
            }
            else if (range == VoltageRange_Fluke8588A._1KV ||
                    range == VoltageRange_Fluke8588A._1V)
            {
                rangeExponent = 0.00;
            }

            // Accepts digit counts from _4 to _8. For example, the 100 mV range with _7 gives 7 -
            // 2 = 5.
            switch (reslution)
            {
                case VoltageReslution_Fluke8588A._4:
                    rangeExponent = 4.00 - rangeExponent;
                    break;
                case VoltageReslution_Fluke8588A._5:
                    rangeExponent = 5.00 - rangeExponent;
                    break;
                case VoltageReslution_Fluke8588A._6:
                    rangeExponent = 6.00 - rangeExponent;
                    break;
                case VoltageReslution_Fluke8588A._7:
                    rangeExponent = 7.00 - rangeExponent;
                    break;
                case VoltageReslution_Fluke8588A._8:
                    rangeExponent = 8.00 - rangeExponent;
                    break;
                default:
                    break;
            }

            // Volt ranges use 10^-exponent. For example, 10 V with _6 gives 6 - 1 = 5 and so 1E-05
            // V.
            if (range == VoltageRange_Fluke8588A._100V ||
                range == VoltageRange_Fluke8588A._10V ||
                range == VoltageRange_Fluke8588A._1V)
            {
                digits = 1.00 * Math.Pow(10.00, -rangeExponent);
            }
            else if (range == VoltageRange_Fluke8588A._100mV)
            {
                // The 100 mV range adds three decades. For example, _7 gives exponent 5 and a
                // resolution of 1E-08 V.
                digits = 1.00 * Math.Pow(10.00, -(rangeExponent + 3.00));
            }
            else if (range == VoltageRange_Fluke8588A._1KV)
            {
                // The 1 kV range removes three decades instead. For example, _6 gives exponent 6
                // and 10^-(6-3) = 0.001 V.
                digits = 1.00 * Math.Pow(10.00, -(rangeExponent - 3.00));
            }

        }
        /// <summary>
        /// Computes the resistance resolution in ohms from range and digit count with the same
        /// three steps. Kilo-, mega- and giga-ohm groups subtract 3, 6 and 9 decades from the
        /// exponent because their unit is larger than one ohm.
        /// </summary>
        private void GetDigitsByRangeAndResolution(ResistanceRange_Fluke8588A range, ResistanceReslution_Fluke8588A reslution, out double digits)
        {
            //初始化位数
            var rangeExponent = 2.00;
            digits = 0.00;

            // 100-type ranges give 2, 10-type give 1, and 1-type ranges from 1 ohm to 1 Gohm give
            // 0. Unlisted ranges keep 2.
            if (range == ResistanceRange_Fluke8588A._100Kohm ||
                range == ResistanceRange_Fluke8588A._100Mohm ||
                range == ResistanceRange_Fluke8588A._100ohm)
            {
                rangeExponent = 2.00;
            }
            else if (range == ResistanceRange_Fluke8588A._10Kohm ||
                    range == ResistanceRange_Fluke8588A._10Mohm ||
                    range == ResistanceRange_Fluke8588A._10ohm)
            {
                rangeExponent = 1.00;
            }
            else if (range == ResistanceRange_Fluke8588A._1Gohm ||
                    range == ResistanceRange_Fluke8588A._1Kohm ||
                    range == ResistanceRange_Fluke8588A._1Mohm ||
                    range == ResistanceRange_Fluke8588A._1ohm)
            {
                rangeExponent = 0.00;
            }

            // Accepts digit counts from _4 to _8. For example, the 10 kohm range with _6 gives 6 -
            // 1 = 5.
            switch (reslution)
            {
                case ResistanceReslution_Fluke8588A._4:
                    rangeExponent = 4.00 - rangeExponent;
                    break;
                case ResistanceReslution_Fluke8588A._5:
                    rangeExponent = 5.00 - rangeExponent;
                    break;
                case ResistanceReslution_Fluke8588A._6:
                    rangeExponent = 6.00 - rangeExponent;
                    break;
                case ResistanceReslution_Fluke8588A._7:
                    rangeExponent = 7.00 - rangeExponent;
                    break;
                case ResistanceReslution_Fluke8588A._8:
                    rangeExponent = 8.00 - rangeExponent;
                    break;
                default:
                    break;
            }

            // Plain ohm ranges use 10^-exponent. For example, 100 ohm with _6 gives 6 - 2 = 4 and
            // so 1E-04 ohm.
            if (range == ResistanceRange_Fluke8588A._1ohm ||
                range == ResistanceRange_Fluke8588A._10ohm ||
                range == ResistanceRange_Fluke8588A._100ohm)
            {
                digits = 1.00 * Math.Pow(10.00, -rangeExponent);
            }
            else if (range == ResistanceRange_Fluke8588A._1Kohm ||
                range == ResistanceRange_Fluke8588A._10Kohm ||
                range == ResistanceRange_Fluke8588A._100Kohm)
            {
                // Kilo-ohm ranges subtract three decades. For example, 10 kohm with _6 gives
                // exponent 5 and 10^-(5-3) = 0.01 ohm.
                digits = 1.00 * Math.Pow(10.00, -(rangeExponent - 3.00));
            }
            else if (range == ResistanceRange_Fluke8588A._1Mohm ||
                range == ResistanceRange_Fluke8588A._10Mohm ||
                range == ResistanceRange_Fluke8588A._100Mohm)
            {
                // Mega-ohm ranges subtract six decades. For example, 1 Mohm with _6 gives exponent
                // 6 and 10^-(6-6) = 1 ohm.
                digits = 1.00 * Math.Pow(10.00, -(rangeExponent - 6.00));
            }
            else if (range == ResistanceRange_Fluke8588A._1Gohm)
            {
                // The 1 Gohm range subtracts nine decades. For example, _6 gives 10^-(6-9) = 1000
                // ohm.
                digits = 1.00 * Math.Pow(10.00, -(rangeExponent - 9.00));
            }

        }
        #endregion
    }
}
