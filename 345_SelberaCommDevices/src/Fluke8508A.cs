/*
 * Drives a precision multimeter over a network link, a serial port or a supplied comm client. It
 * uses SCPIBaseDevice's Execute and ExetuteNonQuery to send function-select text commands and to
 * poll readings with "X?". The ChangeToMeasure_* methods send a mode command and then confirm it
 * by taking readings through GetMeasureValue, repeating whole passes up to RetryCount times with
 * RetryTimeSpan between them. The GetMeasureValue_* methods turn one reading into a domain
 * quantity. Reads send no mode of their own, so callers switch mode first and read afterwards, all
 * under the retry settings fixed in ConstructDefaultInfo.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain.Electricity;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Implements the five IMeasureItemChangable_* interfaces with one shared send-then-verify
    /// pattern; the range, resolution and zero members further down are plain public methods built
    /// on the same reading path.
    /// </summary>
    [Serializable]
    public class Fluke8508A : SCPIBaseDevice, Interface.IMeasureItemChangable_mA, Interface.IMeasureItemChangable_V, Interface.IMeasureItemChangable_mV, Interface.IMeasureItemChangable_Hz, Interface.IMeasureItemChangable_OHM
    {
        /// <summary>
        /// Guards the one-time creation of _FaultDictionary when several threads reach it first at
        /// the same time.
        /// </summary>
        static object _lock = new object();
        /// <summary>
        /// Created lazily and shared by every instance; GetDeviceErrorCode reads it to attach a
        /// description to a device error code.
        /// </summary>
        static Dictionary<string, string> _FaultDictionary;

        #region Constructor
        /// <summary>
        /// Each constructor hands the transport to the base class and then calls
        /// ConstructDefaultInfo, so every instance starts with the same name, terminators and retry
        /// settings whatever link it uses.
        /// </summary>
        public Fluke8508A(IPAddress ipAddress, Int32 port, Boolean isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public Fluke8508A(IPAddress ipAddress, Int32 port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public Fluke8508A(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// With only a port name, the serial link is opened at 9600 baud, 8 data bits, one stop bit
        /// and no parity, the same defaults that ConstructDefaultInfo records.
        /// </summary>
        public Fluke8508A(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false,false,true,9600,8,StopBits.One,Parity.None))
        {
            ConstructDefaultInfo();
        }

        public Fluke8508A(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public Fluke8508A(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Runs after the base constructor and overwrites base properties. With RetryCount at 0,
        /// every retry loop in this class makes exactly one attempt; setting it to 2 would allow
        /// three. Each command is terminated with CR LF.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false,false,true,9600,8,StopBits.One,Parity.None));
            this.Name = "Fluke8508A";
            this.SN = string.Empty;
            this.Tag = new Object();
            this.Policy = new Selbera.Comm.Commander.iPolicy();
            this.CmdPostfixs = new char[] { '\r', '\n' };
            this.RetryCount = 0;
            // RetryTimeSpan is passed to Thread.Sleep, so TIME_SPAN gives a 300 ms pause between
            // attempts.
            this.RetryTimeSpan = TIME_SPAN;
        }
        #endregion

        ///<summary>
        ///Private contants
        ///</summary>
        const int TIME_SPAN = 300;

        #region IMeasureItemChangable_mA
        /// <summary>
        /// Each pass sends the DC-current autorange command, waits 100 ms and takes a reading, then
        /// sends and reads once more. Only when both readings parse does it wait a further 2 s and
        /// return success. The parameterless GetMeasureValue sleeps 1 s before querying, so one
        /// successful pass takes at least 100+1000+100+1000+2000 = 4.2 s. A failed pass keeps the
        /// reading's error code, and after the last allowed pass that code is returned along with
        /// every collected result.
        /// </summary>
        public iResponse ChangeToMeasure_mA()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode ic = new iErrorCode();
            string[] cmds = new string[] { "OUTPUT 722;DCI AUTO" };

            for(int count = 0; ;)
            {
                bool SuccessFlag = true;
                // The command results go into the list but are not checked; success depends only
                // on the readings.
                result.Add(this.ExetuteNonQuery(cmds[0]));
                System.Threading.Thread.Sleep(100);
                var res = GetMeasureValue();
                result.AddRange(res.Content);
                if (!res.IsCorrect)
                {
                    ic = res.ErrorCode;
                    SuccessFlag = false;
                }
                // The second send-and-read runs only when the first reading succeeded.
                if (SuccessFlag)
                {
                    result.Add(this.ExetuteNonQuery(cmds[0]));
                    System.Threading.Thread.Sleep(100);
                    res = GetMeasureValue();
                    result.AddRange(res.Content);
                    if (!res.IsCorrect)
                    {
                        ic = res.ErrorCode;
                        SuccessFlag = false;
                    }
                }      
                if (SuccessFlag)
                {
                    // The final 2 s wait happens only on success, before returning.
                    System.Threading.Thread.Sleep(2000);
                    return new iResponse(result);
                }
                // count holds the number of finished passes; with RetryCount at 0 the first failed
                // pass breaks out here.
                count++;
                if (count > this.RetryCount) break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, ic);
        }
        #endregion

        #region IMeasureItemChangable_V
        /// <summary>
        /// Same two-round send-and-verify sequence as ChangeToMeasure_mA, using the DC-voltage
        /// autorange command.
        /// </summary>
        public iResponse ChangeToMeasure_V()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode ic = new iErrorCode();
            string[] cmds = new string[] { "OUTPUT 722;DCV AUTO" };
            for (int count = 0; ;)
            {
                bool SuccessFlag = true;
                result.Add(this.ExetuteNonQuery(cmds[0]));
                System.Threading.Thread.Sleep(100);
                var res = GetMeasureValue();
                result.AddRange(res.Content);
                if (!res.IsCorrect)
                {
                    ic = res.ErrorCode;
                    SuccessFlag = false;
                }
                if (SuccessFlag)
                {
                    result.Add(this.ExetuteNonQuery(cmds[0]));
                    System.Threading.Thread.Sleep(100);
                    res = GetMeasureValue();
                    result.AddRange(res.Content);
                    if (!res.IsCorrect)
                    {
                        ic = res.ErrorCode;
                        SuccessFlag = false;
                    }
                }
                if (SuccessFlag)
                {
                    System.Threading.Thread.Sleep(2000);
                    return new iResponse(result);
                }
                count++;
                if (count > this.RetryCount) break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, ic);
        }
        #endregion

        #region IMeasureItemChangable_mV
        /// <summary>
        /// Sends the same DC-voltage autorange command as ChangeToMeasure_V; millivolt values come
        /// only from the scaling in GetMeasureValue_mV.
        /// </summary>
        public iResponse ChangeToMeasure_mV()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode ic = new iErrorCode();
            string[] cmds = new string[] { "OUTPUT 722;DCV AUTO" };

            for (int count = 0; ; )
            {
                bool SuccessFlag = true;
                result.Add(this.ExetuteNonQuery(cmds[0]));
                System.Threading.Thread.Sleep(100);
                var res = GetMeasureValue();
                result.AddRange(res.Content);
                if (!res.IsCorrect)
                {
                    ic = res.ErrorCode;
                    SuccessFlag = false;
                }
                if (SuccessFlag)
                {
                    result.Add(this.ExetuteNonQuery(cmds[0]));
                    System.Threading.Thread.Sleep(100);
                    res = GetMeasureValue();
                    result.AddRange(res.Content);
                    if (!res.IsCorrect)
                    {
                        ic = res.ErrorCode;
                        SuccessFlag = false;
                    }
                }
                if (SuccessFlag)
                {
                    System.Threading.Thread.Sleep(2000);
                    return new iResponse(result);
                }
                count++;
                if (count > this.RetryCount) break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, ic);
        }
        #endregion

        #region IMeasureItemChangable_Hz
        /// <summary>
        /// Same two-round sequence with the frequency autorange command; success is judged only by
        /// whether the "X?" reading parses as a number.
        /// </summary>
        public iResponse ChangeToMeasure_Hz()
        {
            List<iResult> result = new List<iResult>();
            iErrorCode ic = new iErrorCode();
            string[] cmds = new string[] {"OUTPUT 722;FREQ AUTO" };
            
            for (int count = 0; ; )
            {
                bool SuccessFlag = true;
                result.Add(this.ExetuteNonQuery(cmds[0]));
                System.Threading.Thread.Sleep(100);
                var res = GetMeasureValue();
                result.AddRange(res.Content);
                if (!res.IsCorrect)
                {
                    ic = res.ErrorCode;
                    SuccessFlag = false;
                }
                if (SuccessFlag)
                {
                    result.Add(this.ExetuteNonQuery(cmds[0]));
                    System.Threading.Thread.Sleep(100);
                    res = GetMeasureValue();
                    result.AddRange(res.Content);
                    if (!res.IsCorrect)
                    {
                        ic = res.ErrorCode;
                        SuccessFlag = false;
                    }
                }
                if (SuccessFlag)
                {
                    System.Threading.Thread.Sleep(2000);
                    return new iResponse(result);
                }
                count++;
                if (count > this.RetryCount) break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, ic);
        }
        #endregion

        #region IMeasureItemChangable_OHM
        /// <summary>
        /// Only two-wire and four-wire selections build a command. Any other OhmWires value returns
        /// Fault4000 at once, before anything is sent, with an empty result list. The chosen
        /// command then goes through the same two-round verify and retry sequence as the other
        /// autorange methods.
        /// </summary>
        public iResponse ChangeToMeasure_OHM(OhmWires wires)
        {
            List<iResult> result = new List<iResult>();
            iErrorCode ic = new iErrorCode();
            string cmd = string.Empty;
            if (wires == OhmWires._2) cmd = "OUTPUT 722;OHMS AUTO,TWO_WR";
            else if (wires == OhmWires._4) cmd = "OUTPUT 722;OHMS AUTO,FOUR_WR";
            else return new iResponse(result, iErrorCode.Fault4000);

            for (int count = 0; ; )
            {
                bool successFlag = true;
                result.Add(this.ExetuteNonQuery(cmd));
                System.Threading.Thread.Sleep(100);
                var res = GetMeasureValue();
                result.AddRange(res.Content);
                if (!res.IsCorrect)
                {
                    ic = res.ErrorCode;
                    successFlag = false;
                }
                if (successFlag)
                {
                    result.Add(this.ExetuteNonQuery(cmd));
                    System.Threading.Thread.Sleep(100);
                    res = GetMeasureValue();
                    result.AddRange(res.Content);
                    if (!res.IsCorrect)
                    {
                        ic = res.ErrorCode;
                        successFlag = false;
                    }
                }
                if (successFlag)
                {
                    System.Threading.Thread.Sleep(2000);
                    return new iResponse(result);
                }
                count++;
                if (count > this.RetryCount) break;
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(result, ic);
        }
        #endregion

        #region IMeasureItemChangable
        /// <summary>
        /// Waits 1000 ms before the first query and paces retries 1500 ms apart.
        /// </summary>
        public iResponse<Double> GetMeasureValue()
        {
            return this.GetMeasureValue(1000,1500);
        }

        /// <summary>
        /// Polls the present reading: sends "X?", lets AnalyseResult extract the reply text and
        /// error code, then parses the text with iAnalyzer.ICStringToDouble. A reply that
        /// AnalyseResult accepts but that does not parse is reported as Fault3001. Every raw result
        /// is kept in the response; after the last failed attempt the value is NaN and the last
        /// error code is returned.
        /// </summary>
        public iResponse<Double> GetMeasureValue(int beforeCollectionDelay_ms, int afterCollectiondelay_ms)
        {
            Thread.Sleep(beforeCollectionDelay_ms);
            List<iResult> results = new List<iResult>();
            String val = String.Empty;
            iErrorCode ic = new iErrorCode();
            for (int count = 0; ; )
            {
                // Start time of this attempt, used to space attempts at least
                // afterCollectiondelay_ms apart.
                DateTime now1 = DateTime.Now;
                var res = this.Execute("X?");
                results.Add(res);
                if (this.AnalyseResult(out val, out ic, res))
                {
                    Double temp = double.NaN;
                    if (iAnalyzer.ICStringToDouble(val, out temp))
                    {
                        return new iResponse<Double>(results, temp);
                    }
                    else
                    {
                        ic = iErrorCode.Fault3001;
                    }
                }
                count++;
                if (count > this.RetryCount) break;
                var span = DateTime.Now - now1;
                // Sleeps only for the remainder: with 1500 ms and a query that took 400 ms it
                // waits 1100 ms, and a query slower than 1500 ms gets no wait. The check sits
                // after the break, so with RetryCount at 0 this pacing never runs.
                if (span.TotalSeconds < afterCollectiondelay_ms * 0.001) Thread.Sleep(afterCollectiondelay_ms - (Int32)span.TotalMilliseconds);
            }
            return new iResponse<double>(results, ic, double.NaN);
        }
        #endregion

        #region IDevice
        /// <summary>
        /// Queries "*IDN?" and returns the reply text, pausing RetryTimeSpan between attempts.
        /// After the last failure the response carries the last error code and whatever text
        /// AnalyseResult left in val.
        /// </summary>
        public iResponse<string> GetID()
        {
            List<iResult> iresults = new List<iResult>();
            String val = "";
            iErrorCode ic = new iErrorCode();
            for (int count = 0; ; )
            {
                var res = this.Execute("*IDN?");
                iresults.Add(res);
                if (this.AnalyseResult(out val, out ic, res)) return new iResponse<string>(iresults, val);
                count++;
                if (count > this.RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<string>(iresults, ic, val);
        }

        /// <summary>
        /// Takes one reading with the default delays. A failed read, a NaN, or a value exactly
        /// equal to 2.0E+35 all yield a parameterless Voltage instead of a value.
        /// </summary>
        public Voltage GetMeasureValue_V()
        {
            Double d = double.NaN;
            var res1 = this.GetMeasureValue();
            if (res1.IsCorrect)
            {
                d = res1.Result;
                if (d == 2.0E+35) d = Double.NaN;
            }
            if (Double.IsNaN(d)) return new Voltage();
            else return new Voltage(d, VoltageUnit.V);
        }

        /// <summary>
        /// Same checks as GetMeasureValue_V, then scaled by 1000: a reading of 0.0125 becomes 12.5
        /// mV.
        /// </summary>
        public Voltage GetMeasureValue_mV()
        {
            Double d = double.NaN;
            var res1 = this.GetMeasureValue();
            if (res1.IsCorrect)
            {
                d = res1.Result;
                if (d == 2.0E+35) d = Double.NaN;
            }
            if (Double.IsNaN(d)) return new Voltage();
            else return new Voltage(d * 1000.0, VoltageUnit.mV);
        }

        /// <summary>
        /// Same checks; the reading is scaled by 1000, so 0.0042 becomes 4.2 mA.
        /// </summary>
        public Current GetMeasureValue_mA()
        {
            Double d = double.NaN;
            var res1 = GetMeasureValue();
            if (res1.IsCorrect)
            {
                d = res1.Result;
                if (d == 2.0E+35) d = Double.NaN;
            }
            if (Double.IsNaN(d)) return new Current();
            else return new Current(d * 1000.0, CurrentUnit.mA);
        }

        /// <summary>
        /// Same checks; the reading is used unscaled as ohms.
        /// </summary>
        public Resistance GetMeasureValue_OHM()
        {
            Double d = double.NaN;
            var res1 = GetMeasureValue();
            if (res1.IsCorrect)
            {
                d = res1.Result;
                if (d == 2.0E+35) d = Double.NaN;
            }
            if (Double.IsNaN(d)) return new Resistance();
            else return new Resistance(d, ResistanceUnit.Ohm);
        }

        public Frequency GetMeasureValue_Hz()
        {
            return new Frequency();
        }

        /// <summary>
        /// Double-checked lazy creation under _lock, so threads that arrive first at the same time
        /// still share one instance.
        /// </summary>
        public static Dictionary<string, string> FaultDictionary
        {
            get
            {
                if (_FaultDictionary == null)
                {
                    lock (_lock)
                    {
                        if (_FaultDictionary == null)
                        {
                            _FaultDictionary = new Dictionary<string, string>();
                        }
                    }
                }
                return _FaultDictionary;
            }
        }

        /// <summary>
        /// Turns a device code into an iErrorCode; a code not in FaultDictionary still produces
        /// one, with an empty description.
        /// </summary>
        protected override iErrorCode GetDeviceErrorCode(string code)
        {
            if(FaultDictionary.ContainsKey(code)) return new iErrorCode(code, FaultDictionary[code]);
            else return new iErrorCode(code, string.Empty);
        }

        /// <summary>
        /// Accepts the device only if its identification reply contains "8508A"; a failed query
        /// counts as absent rather than as an error.
        /// </summary>
        public override bool IsExist()
        {
            var res = GetID();
            if (res.IsCorrect)
            {
                if (res.Result.Contains("8508A")) return true;
                else return false;
            }
            else return false;
        }

        public override string GetName()
        {
            return this.Name;
        }
        /// <summary>
        /// Returns the third comma-separated field of the IDN reply: "A,B,C,D" gives "C". A reply
        /// with fewer than three fields, or a failed query, gives an empty string.
        /// </summary>
        public override string GetSN()
        {
            var res = this.IDN();
            if (res.IsCorrect)
            {
                var temps = res.Result.Split(',');
                if (temps.Length >= 3)
                {
                    return temps[2];
                }
                else return string.Empty;
            }
            else return string.Empty;
        }

        public override string ToString()
        {
            return this.Name;
        }
        #endregion

        #region IAgM
        public iResponse<Boolean> GetZeroState()
        {
            return new iResponse<Boolean>(new List<iResult>(), true);
        }
        /// <summary>
        /// Sends "C LAST_RDG" and then "SUB_C ON" or "SUB_C OFF", with a 50 ms pause after each.
        /// </summary>
        public iResponse<Boolean> SetZeroState(Boolean isEnable)
        {
            List<iResult> result = new List<iResult>();
            String val = "";
            iErrorCode ic = new iErrorCode();

            this.ExetuteNonQuery("C LAST_RDG");
            Thread.Sleep(50);
            this.ExetuteNonQuery("SUB_C " + (isEnable ? "ON" : "OFF"));
            Thread.Sleep(50);
            return new iResponse<bool>(result, true);
        }

        public iResponse<Boolean> OpenZero()
        {
            return this.SetZeroState(true);
        }

        public iResponse<Boolean> CloseZero()
        {
            return this.SetZeroState(false);
        }
        #endregion

        #region Current
        /// <summary>
        /// Defaults to fast mode on and the filter off.
        /// </summary>
        public iResponse<Boolean> ChangeToMeasure_Current(CurrentRange nrf, CurrentReslution resl)
        {
            return ChangeToMeasure_Current(nrf, resl, true, false);
        }
        /// <summary>
        /// Builds the range command from RangeInfo.CurrentRangeDictionary. The resolution enum is
        /// formatted by member name, so _20mA, _6, fast on and filter off give "OUTPUT 722;DCI
        /// 0.019,FILT_OFF,RESL_6,FAST_ON". A range missing from the dictionary throws
        /// KeyNotFoundException before anything is sent. Unlike the autorange methods, each attempt
        /// verifies with one reading and no delays through GetMeasureValue(0, 0), and success also
        /// needs a non-NaN value.
        /// </summary>
        public iResponse<Boolean> ChangeToMeasure_Current(CurrentRange nrf, CurrentReslution resl, Boolean fast, Boolean flit)
        {
            List<iResult> result = new List<iResult>();
            iErrorCode ic = new iErrorCode();
            var cmd = "OUTPUT 722;DCI ";
            cmd += RangeInfo.CurrentRangeDictionary[nrf];
            cmd += "," + (flit ? "FILT_ON" : "FILT_OFF");
            cmd += "," + String.Format("RESL{0}", resl);
            cmd += "," + (fast ? "FAST_ON" : "FAST_OFF");
            for (int count = 0; ;)
            {
                var res = this.ExetuteNonQuery(cmd);
                result.Add(res);
                Thread.Sleep(100);
                var res1 = GetMeasureValue(0, 0);
                result.AddRange(res1.Content);
                if (res1.IsCorrect && !double.IsNaN(res1.Result)) return new iResponse<bool>(result, true);
                ic = res1.ErrorCode;
                count++;
                if (count > this.RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<bool>(result, ic, false);
        }
        /// <summary>
        /// Reads with no delays, so the mode should already be set and settled. It applies the same
        /// NaN and 2.0E+35 handling and scales by 1000 to mA.
        /// </summary>
        public Current GetMeasureValue_Current()
        {
            Double d = double.NaN;
            var res1 = GetMeasureValue(0, 0);
            if (res1.IsCorrect)
            {
                d = res1.Result;
                if (d == 2.0E+35) d = Double.NaN;
            }
            if (Double.IsNaN(d)) return new Current();
            else return new Current(d * 1000.0, CurrentUnit.mA);
        }
        #endregion

        #region Voltage
        public iResponse<Boolean> ChangeToMeasure_Voltage(VoltageRange nrf, VoltageReslution resl)
        {
            return ChangeToMeasure_Voltage(nrf, resl, true, false);
        }
        /// <summary>
        /// Same build-and-verify sequence as ChangeToMeasure_Current, using the DC-voltage command
        /// and RangeInfo.VoltageRangeDictionary, whose entries are appended exactly as stored after
        /// the command's trailing space.
        /// </summary>
        public iResponse<Boolean> ChangeToMeasure_Voltage(VoltageRange nrf, VoltageReslution resl, Boolean fast, Boolean flit)
        {
            List<iResult> result = new List<iResult>();
            iErrorCode ic = new iErrorCode();
            var cmd = "OUTPUT 722;DCV ";
            cmd += RangeInfo.VoltageRangeDictionary[nrf];
            cmd += "," + (flit ? "FILT_ON" : "FILT_OFF");
            cmd += "," + String.Format("RESL{0}", resl);
            cmd += "," + (fast ? "FAST_ON" : "FAST_OFF");
            for (int count = 0; ; )
            {
                var res = this.ExetuteNonQuery(cmd);
                result.Add(res);
                Thread.Sleep(100);
                var res1 = GetMeasureValue(0, 0);
                result.AddRange(res1.Content);
                if (res1.IsCorrect && !double.IsNaN(res1.Result)) return new iResponse<bool>(result, true);
                ic = res1.ErrorCode;
                count++;
                if (count > this.RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<bool>(result, ic, false);
        }
        /// <summary>
        /// Zero-delay reading in volts, unscaled, with the same NaN and 2.0E+35 handling.
        /// </summary>
        public Voltage GetMeasureValue_Voltage()
        {
            Double d = double.NaN;
            var res1 = GetMeasureValue(0, 0);
            if (res1.IsCorrect)
            {
                d = res1.Result;
                if (d == 2.0E+35) d = Double.NaN;
            }
            if (Double.IsNaN(d)) return new Voltage();
            else return new Voltage(d, VoltageUnit.V);
        }
        #endregion

        #region Resistance
        public iResponse<Boolean> ChangeToMeasure_Resistance(ResistanceRange nrf, ResistanceReslution resl, OhmWires wires)
        {
            return ChangeToMeasure_Resistance(nrf, resl, true, false, wires);
        }
        /// <summary>
        /// Three-wire is rejected with Fault4000 before any command is built. _2 selects TWO_WR and
        /// every other value, _4 included, selects FOUR_WR. The command then goes through the same
        /// single-reading verify loop as ChangeToMeasure_Current.
        /// </summary>
        public iResponse<Boolean> ChangeToMeasure_Resistance(ResistanceRange nrf, ResistanceReslution resl, Boolean fast, Boolean flit, OhmWires wires)
        {
            List<iResult> result = new List<iResult>();
            iErrorCode ic = new iErrorCode();
            if (wires == OhmWires._3) return new iResponse<bool>(result, iErrorCode.Fault4000, false);

            var cmd = "OUTPUT 722;OHMS ";
            cmd += RangeInfo.ResistanceRangeDictionary[nrf];
            cmd += "," + (flit ? "FILT_ON" : "FILT_OFF");
            cmd += "," + String.Format("RESL{0}", resl);
            cmd += "," + (fast ? "FAST_ON" : "FAST_OFF");
            cmd += "," + (wires == OhmWires._2 ? "TWO_WR" : "FOUR_WR");
            for (int count = 0; ; )
            {
                var res = this.ExetuteNonQuery(cmd);
                result.Add(res);
                Thread.Sleep(100);
                var res1 = GetMeasureValue(0, 0);
                result.AddRange(res1.Content);
                if (res1.IsCorrect && !double.IsNaN(res1.Result)) return new iResponse<bool>(result, true);
                ic = res1.ErrorCode;
                count++;
                if (count > this.RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<bool>(result, ic, false);
        }
        /// <summary>
        /// Zero-delay reading in ohms, unscaled, with the same NaN and 2.0E+35 handling.
        /// </summary>
        public Resistance GetMeasureValue_Resistance()
        {
            Double d = double.NaN;
            var res1 = GetMeasureValue(0, 0);
            if (res1.IsCorrect)
            {
                d = res1.Result;
                if (d == 2.0E+35) d = Double.NaN;
            }
            if (Double.IsNaN(d)) return new Resistance();
            else return new Resistance(d, ResistanceUnit.Ohm);
        }

        /// <summary>
        /// Like ChangeToMeasure_Resistance, but it uses the TRUE_OHMS command, has no filter or
        /// wiring field and does no OhmWires check.
        /// </summary>
        public iResponse<Boolean> ChangeToMeasure_TrueResistance(ResistanceRange nrf, ResistanceReslution resl, Boolean fast)
        {
            List<iResult> result = new List<iResult>();
            iErrorCode ic = new iErrorCode();
            var cmd = "OUTPUT 722;TRUE_OHMS ";
            cmd += RangeInfo.ResistanceRangeDictionary[nrf];
            cmd += "," + String.Format("RESL{0}", resl);
            cmd += "," + (fast ? "FAST_ON" : "FAST_OFF");
            for (int count = 0; ; )
            {
                var res = this.ExetuteNonQuery(cmd);
                result.Add(res);
                Thread.Sleep(100);
                var res1 = GetMeasureValue(0, 0);
                result.AddRange(res1.Content);
                if (res1.IsCorrect && !double.IsNaN(res1.Result)) return new iResponse<bool>(result, true);
                ic = res1.ErrorCode;
                count++;
                if (count > this.RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<bool>(result, ic, false);
        }
        #endregion
    }
}
