/*
 * Drives a precision temperature controller through text commands sent with the base device's
 * Execute and checked with AnalyseResult against the command's key. Every constructor hands the
 * transport (TCP/UDP, serial port, settings object or an existing comm client) to the base class
 * and then calls ConstructDefaultInfo, so all instances share the same name, addressing and ASCII
 * encoding. Each device method runs the same retry loop, driven by the base members RetryCount and
 * RetryTimeSpan, and returns every attempt's iResult with either a parsed value or the last error.
 * IsExist, GetName and GetSN build on GetDevType and GetCode, and isConST40012 decides whether a
 * reply names this model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO.Ports;
using Selbera.Comm.Core;
using Selbera.Comm.Device.Interface;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Commander;
using Selbera.Comm.Commander.ConST;
using Selbera.Domain.Thermology;
using Selbera.Domain.DataProcessing;
using Selbera.Domain;
namespace Selbera.Comm.Devices
{
    /// <summary>
    /// 精密测温温控仪
    /// </summary>
    public class ConST40012 : ConSTBaseDevice, ITemperatureController
    {
        #region Constructure
        /// <summary>
        /// tcp/ip
        /// </summary>
        /// <param name="ipAddress">ip address</param>
        /// <param name="port">port</param>
        /// <param name="isConnectionOriented">if tcp OR udp</param>
        public ConST40012(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Runs only after the base constructor has set up CommInstance, which
            // ConstructDefaultInfo then modifies.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// tcp of default
        /// </summary>
        /// <param name="ipAddress">ip address</param>
        /// <param name="port">port</param>
        public ConST40012(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// serial port
        /// </summary>
        /// <param name="serialPortName">serial port name</param>
        /// <param name="baudrate">baud rate</param>
        /// <param name="databits">data bits</param>
        /// <param name="stopBits">stop bits</param>
        /// <param name="parity">parity</param>
        public ConST40012(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// default serial port
        /// </summary>
        /// <param name="serialPortName">serial port name</param>
        public ConST40012(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 38400, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }


        /// <summary>
        /// 使用设置进行构造
        /// </summary>
        /// <param name="settings">需要为设备指定特殊设定</param>
        public ConST40012(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 使用一个已经实例化的通信对象构造
        /// </summary>
        /// <param name="commInstance">commInstance of communication, tcp or serial port</param>
        public ConST40012(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Shared tail of every constructor. It registers default settings of 4800 baud, 8 data
        /// bits, one stop bit and no parity, and it fixes the name and one-character addressing.
        /// </summary>
        void ConstructDefaultInfo()
        {
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 4800, 8, StopBits.One, Parity.None));
            this.Name = "ConST40012";
            this.IsOneCharAddress = true;
            // The encoding is changed on the current settings object and then passed back through
            // SetCommSettings, so the comm instance applies ASCII to later traffic.
            this.CommInstance.Settings.Encoding = Encoding.ASCII;
            this.CommInstance.SetCommSettings(this.CommInstance.Settings);
        }
        #endregion

        /// <summary>
        /// Only stores the address on the device object. Nothing is sent to the instrument here.
        /// </summary>
        public void SetAddress(int address)
        {
            this.Address = address;
        }

        /// <summary>
        /// Reads the "OVER" reply and parses it into an iVersion. A reply that parses but whose
        /// prefix fails isConST40012 is returned at once with Fault3001 and the parsed version,
        /// without retrying.
        /// </summary>
        public iResponse<iVersion> GetiVersion()
        {
            string command = "OVER";

            List<iResult> results = new List<iResult>();
            string _result = string.Empty;
            iErrorCode error = new iErrorCode();

            // Retry pattern used throughout the class: count is raised after each failed attempt
            // and the loop ends once it exceeds RetryCount. With RetryCount = 2 that gives three
            // attempts and two sleeps of RetryTimeSpan.
            int count = 0;
            while (true)
            {
                iResult result = this.Execute(RWMark.Read, command + "::");
                results.Add(result);

                if (this.AnalyseResult(out _result, out error, result, command))
                {
                    iVersion iversion = iAnalyzer.SELVENOVersionToiVersion(_result);
                    if (this.isConST40012(iversion.Prefix))
                        return new iResponse<iVersion>(results, iversion);
                    return new iResponse<iVersion>(results, iErrorCode.Fault3001, iversion);
                }

                count++;
                if (count > RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            // Every attempt failed: the last error from AnalyseResult is returned with
            // iVersion.Empty and all collected results.
            return new iResponse<iVersion>(results, error, iVersion.Empty);
        }
        /// <summary>
        /// Same "OVER" query as GetiVersion, but returns the raw reply text without checking the
        /// model prefix.
        /// </summary>
        public iResponse<string> GetVersion()
        {
            string command = "OVER";

            List<iResult> results = new List<iResult>();
            string _result = string.Empty;
            iErrorCode error = new iErrorCode();

            int count = 0;
            while (true)
            {
                iResult result = this.Execute(RWMark.Read, command + "::");
                results.Add(result);

                if (this.AnalyseResult(out _result, out error, result, command))
                    return new iResponse<string>(results, _result);

                count++;
                if (count > RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            // On failure the string passed back is whatever the last AnalyseResult call wrote into
            // _result, not necessarily empty.
            return new iResponse<string>(results, error, _result);
        }


        /// <summary>
        /// Queries "OTYPE". IsExist and GetName both rely on this reply.
        /// </summary>
        public iResponse<string> GetDevType()
        {
            string command = "OTYPE";

            List<iResult> results = new List<iResult>();
            string _result = string.Empty;
            iErrorCode error = new iErrorCode();

            int count = 0;
            while (true)
            {
                iResult result = this.Execute(RWMark.Read, command + "::");
                results.Add(result);

                if (this.AnalyseResult(out _result, out error, result, command))
                    return new iResponse<string>(results, _result);

                count++;
                if (count > RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<string>(results, error, _result);
        }

        /// <summary>
        /// Marked obsolete with error set to true, so any call to it fails at compile time. The
        /// body never reaches the device.
        /// </summary>
        [Obsolete("ConST40012不可设置设备类型", true)]
        public iResponse SetDevType(string type)
        {
            return new iResponse();
        }

        /// <summary>
        /// Queries "OCODE" and returns the reply text unchanged. GetCode and, through it, GetSN use
        /// this.
        /// </summary>
        public iResponse<string> GetSerialNumber()
        {
            string command = "OCODE";

            List<iResult> results = new List<iResult>();
            string _result = string.Empty;
            iErrorCode error = new iErrorCode();

            int count = 0;
            while (true)
            {
                iResult result = this.Execute(RWMark.Read, command + "::");
                results.Add(result);

                if (this.AnalyseResult(out _result, out error, result, command))
                    return new iResponse<string>(results, _result);

                count++;
                if (count > RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<string>(results, error, _result);
        }

        /// <summary>
        /// Also a compile-time error to call. Kept only to satisfy the member's signature.
        /// </summary>
        [Obsolete("ConST40012不可设置设备编号", true)]
        public iResponse SetSerialNumber(string code)
        {
            return new iResponse();
        }

        /// <summary>
        /// Alias kept alongside GetSerialNumber. Both send the same "OCODE" query.
        /// </summary>
        public iResponse<string> GetCode()
        {
            return this.GetSerialNumber();
        }

        /// <summary>
        /// Writes a new set point. The value is formatted with precision 3 and followed by "@", the
        /// marker that GetCurrentControlData reads as Celsius. Note that targetT.Value is used as
        /// given, without checking its unit.
        /// </summary>
        public iResponse SetTargetTemperature(Temperature targetT)
        {
            string command = string.Format("OSV:{0}:@", targetT.Value.DoubleToICString(3));

            List<iResult> results = new List<iResult>();
            string _result = string.Empty;
            iErrorCode error = new iErrorCode();

            int count = 0;
            while (true)
            {
                iResult result = this.Execute(RWMark.Write, command);
                results.Add(result);
                // The reply is matched against the key "OSV" rather than the full command, because
                // the command string carries the value.
                if (this.AnalyseResult(out _result, out error, result, "OSV"))
                {
                    // A reply that passes AnalyseResult but lacks "OK" counts as a refusal:
                    // Fault3002 is recorded and the write is retried like a communication failure.
                    if (_result.Contains("OK"))
                        return new iResponse(results);
                    else
                        error = iErrorCode.Fault3002;
                }

                count++;
                if (count > RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, error);
        }

        /// <summary>
        /// Reads the measured value with "MPV:". The returned Temperature is always tagged Celsius,
        /// whatever unit the device is using.
        /// </summary>
        public iResponse<Temperature> GetCurrentTemperature()
        {
            string command = string.Format("MPV:");

            List<iResult> results = new List<iResult>();
            string _result = string.Empty;
            iErrorCode error = new iErrorCode();

            int count = 0;
            double value = double.NaN;
            while (true)
            {
                iResult result = this.Execute(RWMark.Read, command);
                results.Add(result);
                if (this.AnalyseResult(out _result, out error, result, "MPV"))
                {
                    // A value that does not parse is treated as Fault2003 and retried.
                    if (iAnalyzer.ICStringToDouble(_result,out value))
                        return new iResponse<Temperature>(results, new Temperature(value, TemperatureUnit.C));
                    error = iErrorCode.Fault2003;
                }
                count++;
                if (count > RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<Temperature>(results, error);
        }

        /// <summary>
        /// Reads back the set point with "OSV:", the same key that SetTargetTemperature writes
        /// with. The value is always reported in Celsius.
        /// </summary>
        public iResponse<Temperature> GetCurrentSetTemperature()
        {
            string command = string.Format("OSV:");

            List<iResult> results = new List<iResult>();
            string _result = string.Empty;
            iErrorCode error = new iErrorCode();

            int count = 0;
            double value = double.NaN;
            while (true)
            {
                iResult result = this.Execute(RWMark.Read, command);
                results.Add(result);
                if (this.AnalyseResult(out _result, out error, result, "OSV"))
                {
                    // As with the measured value, a failed parse is treated as Fault2003 and
                    // retried.
                    if (iAnalyzer.ICStringToDouble(_result, out value))
                        return new iResponse<Temperature>(results, new Temperature(value, TemperatureUnit.C));
                    error = iErrorCode.Fault2003;
                }
                count++;
                if (count > RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<Temperature>(results, error);
        }

        /// <summary>
        /// Puts the controller into standby: the set point is first written as 0 °C, then
        /// "ODJKW:1:" selects the mode.
        /// </summary>
        public iResponse Standby()
        {
            ((ITemperatureController)this).SetTargetTemperature(new Temperature(0, TemperatureUnit.C));
            // The set-point write above is not checked, and its results are not part of this
            // response. A failure there does not stop the mode change, and only the ODJKW attempts
            // are reported.
            string command = string.Format("ODJKW:1:");

            List<iResult> results = new List<iResult>();
            string _result = string.Empty;
            iErrorCode error = new iErrorCode();

            int count = 0;
            while (true)
            {
                iResult result = this.Execute(RWMark.Write, command);
                results.Add(result);
                if (this.AnalyseResult(out _result, out error, result, "ODJKW"))
                {
                    if (_result.Contains("OK"))
                        return new iResponse(results);
                    else
                        error = iErrorCode.Fault3002;
                }

                count++;
                if (count > RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, error);
        }

        /// <summary>
        /// Sends "ODJKW:2:", the same mode command as Standby with a different value. Unlike
        /// Standby, the set point is not touched.
        /// </summary>
        public iResponse SetManualControlMode()
        {
            string command = string.Format("ODJKW:2:");

            List<iResult> results = new List<iResult>();
            string _result = string.Empty;
            iErrorCode error = new iErrorCode();

            int count = 0;
            while (true)
            {
                iResult result = this.Execute(RWMark.Write, command);
                results.Add(result);
                if (this.AnalyseResult(out _result, out error, result, "ODJKW"))
                {
                    if (_result.Contains("OK"))
                        return new iResponse(results);
                    else
                        error = iErrorCode.Fault3002;
                }

                count++;
                if (count > RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, error);
        }

        /// <summary>
        /// Writes a PWM output value after rounding it to three decimals, so 12.34567 is sent as
        /// 12.346. Success again requires "OK" in the reply.
        /// </summary>
        public iResponse SetPWM(double value)
        {
            string command = string.Format("OPWM:{0}:", Math.Round(value, 3).DoubleToICString());

            List<iResult> results = new List<iResult>();
            string _result = string.Empty;
            iErrorCode error = new iErrorCode();

            int count = 0;
            while (true)
            {
                iResult result = this.Execute(RWMark.Write, command);
                results.Add(result);
                if (this.AnalyseResult(out _result, out error, result, "OPWM"))
                {
                    if (_result.Contains("OK"))
                        return new iResponse(results);
                    else
                        error = iErrorCode.Fault3002;
                }

                count++;
                if (count > RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse(results, error);
        }

        /// <summary>
        /// Reads the PWM output by sending "OPWM::" and parsing the reply as a double.
        /// </summary>
        public iResponse<double> GetPWM()
        {
            string command = string.Format("OPWM");

            List<iResult> results = new List<iResult>();
            string _result = string.Empty;
            iErrorCode error = new iErrorCode();

            int count = 0;
            while (true)
            {
                iResult result = this.Execute(RWMark.Read, command+"::");
                results.Add(result);

                if (this.AnalyseResult(out _result, out error, result, "OPWM"))
                {
                    double value = 0;
                    // As with the temperature reads, a reply that does not parse here is treated as
                    // Fault2003 and retried.
                    if (iAnalyzer.ICStringToDouble(_result,out value))
                    {
                        return new iResponse<double>(results, value);
                    }
                    else
                        error = iErrorCode.Fault2003;        
                }

                count++;
                if (count > RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<double>(results, error);
        }

        /// <summary>
        /// 获取当前控温数据
        /// </summary>
        public iResponse<TemperatureControllerProcessValue> GetCurrentControlData()
        {
            // Reads a combined status record. The reply is split on ':' and ';' and must hold at
            // least five fields for AnalyseResult to succeed.
            string command = string.Format("OKWMK");

            List<iResult> results = new List<iResult>();
            string[] _result = null;
            iErrorCode error = new iErrorCode();

            int count = 0;
            while (true)
            {
                iResult result = this.Execute(RWMark.Read, command + ":");
                results.Add(result);
                if (this.AnalyseResult(ref _result, ref error, result, command, content: 5,sep:new char[] {':',';'}))
                {
                    TemperatureControllerProcessValue controllerValue = null;
                    // Guards the highest index used below, _result[4].
                    if (_result.Length > 4)
                    {
                        Unit u = TemperatureUnit.unknown;
                        controllerValue = new TemperatureControllerProcessValue();
                        // Field 1 is the unit marker: "@" for Celsius, "&" for Fahrenheit, "K" for
                        // Kelvin. Any other marker leaves u unknown, and the reply falls through
                        // to Fault2003.
                        if (_result[1] == "@") u = TemperatureUnit.C;
                        else if (_result[1] == "&") u = TemperatureUnit.F;
                        else if (_result[1] == "K") u = TemperatureUnit.K;

                        if (u != TemperatureUnit.unknown)
                        {
                            double measureValue = 0;
                            // An unparsable field 0 does not fail the read: MeasureTemperature is
                            // simply left unset while the rest of the record is still returned.
                            if (iAnalyzer.ICStringToDouble(_result[0],out measureValue))
                            {
                                controllerValue.MeasureTemperature = new Temperature(measureValue, u);
                            }
                            // Field 2 is the control state: "1" standby, "0" controlling, "2"
                            // fault. Standby returns before fields 3 and 4 are read, so stability
                            // flags and heating power keep their defaults.
                            if (_result[2] == "1")
                            {
                                controllerValue.ControlState = ControllingTemperatureState.Standby;
                                return new iResponse<TemperatureControllerProcessValue>(results, controllerValue);
                            }
                            else if(_result[2] == "0")
                            {
                                // Example: fields ["25.001", "@", "0", "1", "37.5"] give 25.001
                                // °C, Controlling, IsStable and IsArrivedSetPoint both true, and
                                // HeatingPower 37.5.
                                controllerValue.ControlState = ControllingTemperatureState.Controlling;
                                // Both flags are taken from the same field 3, so they are always
                                // equal in this state.
                                controllerValue.IsStable = _result[3].Equals("1");
                                controllerValue.IsArrivedSetPoint = _result[3].Equals("1");

                                double pwm = 0;
                                if(iAnalyzer.ICStringToDouble(_result[4],out pwm))
                                {
                                    controllerValue.HeatingPower = pwm;
                                }
                                return new iResponse<TemperatureControllerProcessValue>(results, controllerValue); 
                            }
                            else if (_result[2] == "2")
                            {
                                // In the fault state both flags are forced to false, but the
                                // heating power is still reported if field 4 parses.
                                controllerValue.ControlState = ControllingTemperatureState.Fault;
                                controllerValue.IsStable = false;
                                controllerValue.IsArrivedSetPoint = false;
                                double pwm = 0;
                                if (iAnalyzer.ICStringToDouble(_result[4], out pwm))
                                {
                                    controllerValue.HeatingPower = pwm;
                                }
                                return new iResponse<TemperatureControllerProcessValue>(results, controllerValue); 
                            }
                        }
                    }
                    // Reached when the record is too short, the unit marker is unknown or the
                    // state is not 0, 1 or 2. Each case is treated as a bad value and retried.
                    error = iErrorCode.Fault2003;
                }

                count++;
                if (count > RetryCount)
                    break;
                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<TemperatureControllerProcessValue>(results, error);
        }

        /// <summary>
        /// Identifies the device by asking for its type. Returns true only if the query succeeds
        /// within the retries and the reply contains the model text checked by isConST40012. Any
        /// communication failure gives false.
        /// </summary>
        public override bool IsExist()
        {
            iResponse<string> ret = this.GetDevType();
            if (ret.IsCorrect)
            {
                if (this.isConST40012(ret.Result))
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Replaces the fixed name set in ConstructDefaultInfo with the type string the device
        /// reports. On failure Name is left unchanged and an empty string is returned.
        /// </summary>
        public override string GetName()
        {
            iResponse<string> ret = this.GetDevType();
            if (ret.IsCorrect)
            {
                this.Name = ret.Result;
                return ret.Result;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Caches the serial number in SN on success. On failure SN keeps its previous value and an
        /// empty string is returned.
        /// </summary>
        public override string GetSN()
        {
            iResponse<string> ret = this.GetCode();
            if (ret.IsCorrect)
            {
                this.SN = ret.Result;
                return ret.Result;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Shared model check used by GetiVersion, on the parsed version prefix, and by IsExist, on
        /// the raw type reply.
        /// </summary>
        bool isConST40012(string versionPrefix)
        {
            // The match is case-insensitive and checks for a substring, so any type or version
            // text containing "SELVENO4001-2" is accepted. A null argument would throw.
            if (versionPrefix.ToUpper().Contains("SELVENO4001-2"))
                return true;
            else
                return false;
        }
    }
}
