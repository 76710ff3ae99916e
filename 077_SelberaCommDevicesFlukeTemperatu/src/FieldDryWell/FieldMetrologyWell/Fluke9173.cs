/*
 * Drives a dry-well controller through SCPI-style text queries over a serial link. Every query
 * goes through OnExecute, which holds ExecuteLock, sends the command, cleans the raw reply with
 * AnalyseResult and hands the text to a per-query parser, retrying on failure.
 * SetTargetTemperature, SetScanRate and SetHighLimit share one pattern: send a unit command, send
 * the value, read it back and return Fault5000 when the read-back differs. The temperature parsers
 * issue a nested UNIT:TEMP? query to fill in the unit, so one temperature read takes two
 * exchanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;

using Selbera.Comm.Core;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices.FlukeTemperatureController.Interface;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.FlukeTemperatureController;

namespace Selbera.Comm.Devices.FlukeTemperatureController.FieldDryWell.FieldMetrologyWell
{
    public class Fluke9173 : DryWellBase, IFlukeTemperatureControllerScanRate
    {
        public Fluke9173(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity) : base(serialPortName, baudrate, databits, stopBits, parity) { }

        public Fluke9173(string serialPortName) : base(serialPortName) { }

        public Fluke9173(CommSettings settings) : base(settings) { }

        public Fluke9173(ICommClient commInstance) : base(commInstance) { }

        /// <summary>
        /// The passcode that Initialize sends (SYST:PASS:CEN) to enable the protected settings;
        /// the factory passcode of the well unless the owner changed it.
        /// </summary>
        public string Password { get; set; } = "1234";

        protected override void ConstructDefaultInfo()
        {
            // Default link: 9600 baud, 8 data bits, one stop bit, no parity.
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));
            this.Name = "9173";
            this.SN = string.Empty;
            this.Tag = new object();

            this.Policy = new iPolicy(1000, 500, 1);
            this.CmdPostfixs = new char[] { '\r' };
            // OnExecute makes RetryCount + 1 attempts, here four, sleeping RetryTimeSpan
            // milliseconds (300) between them but not after the last.
            this.RetryCount = 3;
            this.RetryTimeSpan = 300;
        }

        public override iResponse Standby()
        {
            // The cleaned reply must be exactly the echoed text "OUTP:STAT 0"; anything else is
            // Fault2005 and is retried by OnExecute.
            AnalyseReturnValueHandler_Fluke<bool> h1 = delegate(string returnValue, out bool result, out iErrorCode errorCode)
            {
                result = false;
                errorCode = iErrorCode.Empty;
                if (returnValue != "OUTP:STAT 0")
                {
                    errorCode = iErrorCode.Fault2005;
                    return false;
                }
                result = true;
                return true;
            };

            return this.OnExecute(h1, "OUTP:STAT 0");
        }

        /// <summary>
        /// Counterpart of Standby: it switches the output on and expects "OUTP:STAT 1" back.
        /// </summary>
        public iResponse StartControl()
        {
            AnalyseReturnValueHandler_Fluke<bool> h1 = delegate(string returnValue, out bool result, out iErrorCode errorCode)
            {
                result = false;
                errorCode = iErrorCode.Empty;
                if (returnValue != "OUTP:STAT 1")
                {
                    errorCode = iErrorCode.Fault2005;
                    return false;
                }
                result = true;
                return true;
            };

            return this.OnExecute(h1, "OUTP:STAT 1");
        }

        #region IFlukeTemperatureControllerScanRate 成员

        public iResponse SetScanFunction(bool isOpen)
        {
            // Sends nothing and returns an empty response, so callers of the shared interface can
            // call it on this model without effect.
            return new iResponse();
        }

        public iResponse SetScanRate(Temperature targetT)
        {
            List<iResult> results = new List<iResult>();

            // An empty rate is rejected with Fault4000 before any command is sent.
            if (Temperature.IsEmpty(targetT)) return new iResponse(results, iErrorCode.Fault4000);

            Temperature temp = targetT;
            // Units other than C and F are converted to C with ToUnit_Span, so the value is
            // treated as a rate.
            if (targetT.Unit != TemperatureUnit.C && targetT.Unit != TemperatureUnit.F) temp = targetT.ToUnit_Span(TemperatureUnit.C);

            // The rate is rounded to one decimal, e.g. 2.46 becomes 2.5, and the read-back is
            // compared with this rounded value.
            temp.Value = iAnalyzer.Round(temp.Value, 1);

            if (temp.Unit == TemperatureUnit.C)
                results.Add(Execute("UNIT:TEMP C"));
            else if (temp.Unit == TemperatureUnit.F)
                results.Add(Execute("UNIT:TEMP F"));

            // The slew rate is sent with DataConverter, like the setpoint, so its number format
            // does not depend on the host locale.
            results.Add(Execute("SOUR[1]:SLEW " + Selbera.Domain.DataProcessing.DataConverter.DoubleToICString(temp.Value)));

            // The read-back calls GetTemperatureUnit again inside its parser, so the unit compared
            // is the one the well reports after the UNIT:TEMP command.
            iResponse<Temperature> resp = this.GetScanRate();
            results.AddRange(resp.Content);

            if (temp == resp.Result)
            {
                return new iResponse(results);
            }
            else
            {
                return new iResponse(results, iErrorCode.Fault5000);
            }
        }

        public iResponse<Temperature> GetScanRate()
        {
            // The parser is a named method because its unit lookup is shared in form with the
            // other temperature parsers below.
            AnalyseReturnValueHandler_Fluke<Temperature> h1 = AnalyseScanRateReturnValue;

            return this.OnExecute(h1, "SOUR[1]:SLEW?");
        }

        #endregion

        /// <summary>
        /// eg: UNIT:TEMP F
        /// </summary>
        public iResponse<Unit> GetTemperatureUnit()
        {
            AnalyseReturnValueHandler_Fluke<Unit> h1 = delegate(string returnValue, out Unit result, out iErrorCode errorCode)
            {
                result = Unit.unknown;
                errorCode = iErrorCode.Empty;

                // The reply must be a single character; a longer reply gives Fault2002 before any
                // unit letter is looked at.
                if (returnValue.Length != 1)
                {
                    errorCode = iErrorCode.Fault2002;
                    return false;
                }

                if (returnValue.Contains("C"))
                {
                    result = TemperatureUnit.C;
                }
                else if (returnValue.Contains("F"))
                {
                    result = TemperatureUnit.F;
                }
                else
                {
                    errorCode = iErrorCode.Fault2003;
                    return false;
                }

                return true;
            };

            return this.OnExecute(h1, "UNIT:TEMP?");
        }

        #region 静态成员
        /// <summary>
        /// 标定炉
        /// </summary>
        public iResponse SetTargetTemperature(Temperature targetT)
        {
            // All iResults of the unit command, the setpoint command and the read-back are
            // collected into the one response.
            List<iResult> results = new List<iResult>();

            if (Temperature.IsEmpty(targetT)) return new iResponse(results, iErrorCode.Fault4000);

            Temperature temp = targetT;
            // Absolute conversion with ToUnit, unlike the scan rate, because this is a
            // temperature, not a rate.
            if (targetT.Unit != TemperatureUnit.C && targetT.Unit != TemperatureUnit.F) temp = targetT.ToUnit(TemperatureUnit.C);
            
            if (temp.Unit == TemperatureUnit.C) 
                results.Add(Execute("UNIT:TEMP C"));
            else if (temp.Unit == TemperatureUnit.F)
                results.Add(Execute("UNIT:TEMP F"));

            // Three decimals are kept, e.g. 25.12345 becomes 25.123, and sent as "SOUR[1]:SPO
            // 25.123" through DataConverter.
            temp.Value = iAnalyzer.Round(temp.Value, 3);
            results.Add(Execute("SOUR[1]:SPO " + Selbera.Domain.DataProcessing.DataConverter.DoubleToICString(temp.Value)));

            iResponse<Temperature> resp = this.GetCurrentSetTemperature();
            results.AddRange(resp.Content);

            // A mismatch between the rounded value sent and the setpoint read back gives
            // Fault5000.
            if (temp == resp.Result)
            {
                return new iResponse(results);
            }
            else
            {
                return new iResponse(results, iErrorCode.Fault5000);
            }
        }

        public iResponse<Temperature> GetCurrentSetTemperature()
        {
            AnalyseReturnValueHandler_Fluke<Temperature> h2 = AnalyseTemperatureReturnValue;

            return this.OnExecute(h2, "SOUR[1]:SPO?");
        }

        public iResponse<string> GetVersion()
        {
            // The version is the third comma-separated field of the *IDN? reply: "A,B,C,D" gives
            // "C"; fewer than three fields gives Fault2001.
            AnalyseReturnValueHandler_Fluke<string> h1 = delegate(string returnValue, out string result, out iErrorCode errorCode)
            {
                result = string.Empty;
                errorCode = iErrorCode.Empty;
                string[] value = returnValue.Split(',');
                if (value.Length < 3)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }

                result = value[2];

                return true;
            };

            return this.OnExecute(h1, "*IDN?");
        }

        /// <summary>
        /// 序列号
        /// </summary>
        public override string GetSN()
        {
            // The serial number is the same third *IDN? field that GetVersion returns.
            return GetVersion().Result;
        }
        
        public iResponse<Temperature> GetCurrentTemperature()
        {
            AnalyseReturnValueHandler_Fluke<Temperature> h = AnalyseTemperatureResult;
            return this.OnExecute(h, "SOUR:SENS:DAT?");
        }

        public iResponse<string> GetDevType()
        {
            AnalyseReturnValueHandler_Fluke<string> h1 = delegate(string returnValue, out string result, out iErrorCode errorCode)
            {
                result = string.Empty;
                errorCode = iErrorCode.Empty;
                // The type is the second comma-separated field of the *IDN? reply: "A,B,C,D" gives
                // "B"; fewer than two fields gives Fault2001.
                string[] value = returnValue.Split(',');
                if (value.Length < 2)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }

                result = value[1];

                return true;
            };

            return this.OnExecute(h1, "*IDN?");
        }

        /// <summary>
        /// 设备是否存在
        /// </summary>
        public override bool IsExist()
        {
            // A failed query and a reply whose type does not pass isEqualDevType both count as
            // absent.
            iResponse<string> resp = GetDevType();
            if (resp.IsCorrect)
            {
                if (isEqualDevType(resp.Result)) return true;
                else return false;
            }
            else
                return false;
        }

        public iResponse<double> GetPWM()
        {
            // The reply is parsed as a plain number with DataConverter; no unit is attached.
            AnalyseReturnValueHandler_Fluke<double> h1 = delegate(string returnValue, out double result, out iErrorCode errorCode)
            {
                result = 0.0;
                errorCode = iErrorCode.Empty;

                double val = double.NaN;

                if (!Selbera.Domain.DataProcessing.DataConverter.ICStringToDouble(returnValue, out val))
                {
                    errorCode = iErrorCode.Fault2003;
                    return false;
                }

                result = val;

                return true;
            };

            return this.OnExecute(h1, "OUTP[1]:DAT?");
        }

        public iResponse<Temperature> GetHighLimit()
        {
            List<iResult> ress = new List<iResult>();
            // The limit is parsed without a unit here; the unit comes from a second query further
            // down.
            AnalyseReturnValueHandler_Fluke<double> h1 = delegate(string returnValue, out double result, out iErrorCode errorCode)
            {
                result = double.NaN;
                errorCode = iErrorCode.Empty;

                double val = double.NaN;

                if (!Selbera.Domain.DataProcessing.DataConverter.ICStringToDouble(returnValue, out val))
                {
                    errorCode = iErrorCode.Fault2003;
                    return false;
                }

                result = val;

                return true;
            };
            iResponse<double> resp = this.OnExecute(h1, "SOUR[1]:PROT?");
            ress.AddRange(resp.Content);

            // On the first failed query the method stops, returning every iResult gathered so far
            // and that query's error code.
            if (!resp.IsCorrect) return new iResponse<Temperature>(ress, resp.ErrorCode);

            iResponse<Unit> tunitResp = this.GetTemperatureUnit();
            ress.AddRange(tunitResp.Content);
            if (!tunitResp.IsCorrect) return new iResponse<Temperature>(ress, tunitResp.ErrorCode);

            // Example: a limit reply "150" with unit reply "C" gives 150 °C.
            return new iResponse<Temperature>(ress, new Temperature(resp.Result, tunitResp.Result));
        }

        public iResponse SetHighLimit(Temperature highLimit)
        {
            List<iResult> results = new List<iResult>();

            // An empty limit is rejected with Fault4000 before any command is sent.
            if (Temperature.IsEmpty(highLimit)) return new iResponse(results, iErrorCode.Fault4000);

            Temperature temp = highLimit;
            if (highLimit.Unit != TemperatureUnit.C && highLimit.Unit != TemperatureUnit.F) temp = highLimit.ToUnit(TemperatureUnit.C);

            // The cast truncates toward zero, so 150.9 becomes 150 and -10.7 becomes -10; the
            // read-back must equal this whole number.
            temp.Value = (int)temp.Value;

            if (temp.Unit == TemperatureUnit.C)
                results.Add(Execute("UNIT:TEMP C"));
            else if (temp.Unit == TemperatureUnit.F)
                results.Add(Execute("UNIT:TEMP F"));

            // Since the value is whole, ToString writes it with no decimal part.
            results.Add(Execute("SOUR[1]:PROT " + temp.Value.ToString()));

            // GetHighLimit sends its own unit query, so the comparison uses the unit the well
            // reports after the UNIT:TEMP command.
            iResponse<Temperature> resp = this.GetHighLimit();
            results.AddRange(resp.Content);

            if (temp == resp.Result)
            {
                return new iResponse(results);
            }
            else
            {
                return new iResponse(results, iErrorCode.Fault5000);
            }
        }
        #endregion
        /// <summary>
        /// The three commands go through Execute with their results discarded; the passcode is sent
        /// last.
        /// </summary>
        public override void Initialize()
        {
            Execute("du=1");// display unit F
            Execute("sa=0");// stability test threshold = 0.05
            Execute("SYST:PASS:CEN " + Password);
        }

        

        /// <summary>
        /// Turns a raw iResult into the text a parser expects. Lines are split on CRLF; when there
        /// are more than two pieces, the first must contain the command echo. Example:
        /// "SOUR[1]:SPO?\r\n25.000\r\n" splits into "SOUR[1]:SPO?", "25.000" and "", giving
        /// "25.000".
        /// </summary>
        protected bool AnalyseResult(out string returnValue, out iErrorCode errCode, iResult result, string command)
        {
            returnValue = string.Empty;
            errCode = new iErrorCode();
            
            if (result != null && result.IsCorrect)
            {
                // Replacing CRLF with '|' before splitting leaves lone CR or LF inside the pieces;
                // they are stripped one by one below.
                string[] resParts = result.GetResultString().Replace("\r\n", "|").Split('|');

                if (resParts.Length > 2)
                {
                    // A missing echo gives Fault2002, which lets OnExecute retry the exchange.
                    if (!resParts[0].Contains(command))
                    {
                        errCode = iErrorCode.Fault2002;
                        return false;
                    }

                    returnValue = resParts[1].Replace("\r", "").Replace("\n", "").Replace("\0", "").Trim();
                    // The middle pieces are joined with commas and the last piece is skipped, e.g.
                    // "cmd|a|b|" gives "a,b".
                    for (int i = 2; i < resParts.Length - 1; i++)
                        returnValue += "," + resParts[i].Replace("\r", "").Replace("\n", "").Replace("\0", "").Trim();
                }
                else
                {
                    // With two pieces or fewer there is no echo check and only the first piece is
                    // used.
                    returnValue = resParts[0].Replace("\r", "").Replace("\n", "").Replace("\0", "").Trim();
                }


                // An empty cleaned reply counts as failure, with the same Fault0000 as a null or
                // failed result.
                if (string.IsNullOrEmpty(returnValue))
                {
                    errCode = iErrorCode.Fault0000;
                    return false;
                }
                return true;
            }
            else
            {
                errCode = iErrorCode.Fault0000;
                return false;
            }
        }

        public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler_Fluke<T> analyseReturnValue, string command)
        {
            return OnExecute<T>(analyseReturnValue, command, this.Policy);
        }

        public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler_Fluke<T> analyseReturnValue, string command, iPolicy policy)
        {
            // The lock is held across every attempt and sleep, so exchanges from other threads
            // cannot come in between. Parsers that issue a nested query re-enter this lock on the
            // same thread, which C# lock permits.
            lock (ExecuteLock)
            {
                List<iResult> results = new List<iResult>();
                iErrorCode retErrorCode = new iErrorCode();

                // The loop runs from 0 to RetryCount inclusive, so RetryCount = 3 means four
                // attempts.
                for (int i = 0; i <= RetryCount; i++)
                {
                    iResult tempResult = Execute(command, policy);
                    results.Add(tempResult);

                    string returnValue = string.Empty;
                    // retErrorCode is overwritten on each attempt, first by AnalyseResult and then
                    // by the parser, so the returned code is from the last attempt.
                    if (AnalyseResult(out returnValue, out retErrorCode, tempResult, command))
                    {
                        T tempResult2;
                        // On the first parse that succeeds, the response returns at once with the
                        // results of every attempt so far.
                        if (analyseReturnValue(returnValue, out tempResult2, out retErrorCode))
                            return new iResponse<T>(results, tempResult2);
                    }

                    if (i < RetryCount)
                        System.Threading.Thread.Sleep(this.RetryTimeSpan);
                }
                return new iResponse<T>(results, retErrorCode);
            }
        }

        #region 分析返回值

        private bool AnalyseScanRateReturnValue(string returnValue, out Temperature result, out iErrorCode errorCode)
        {
            result = Temperature.Empty;
            errorCode = iErrorCode.Empty;
            string value = returnValue;

            double val = double.NaN;
            // An empty string or a value DataConverter cannot parse gives Fault2003.
            if (value.Count() == 0 || !Selbera.Domain.DataProcessing.DataConverter.ICStringToDouble(value, out val))
            {
                errorCode = iErrorCode.Fault2003;
                return false;
            }

            // A failed unit query does not fail the parse; the unit then stays as in
            // Temperature.Empty.
            iResponse<Unit> tunitResp = this.GetTemperatureUnit();
            if (tunitResp.IsCorrect)
            {
                result.Unit = tunitResp.Result;
            }
            result.Value = val;

            return true;
        }

        /// <summary>
        /// Set Target Temperature: 
        /// <para>eg: Sends- SOUR[1]:SPO -15.0 </para>
        /// <para>      Receives- -15.000</para>
        /// <para> OR                     </para>
        /// <para>      Sends- SOUR[1]:SPO </para>
        /// <para>      Receives- 0.00</para>
        /// </summary>
        private bool AnalyseTemperatureReturnValue(string returnValue, out Temperature result, out iErrorCode errorCode)
        {
            // Parses the setpoint read-back, e.g. "-15.000" gives -15, and attaches the unit from
            // a separate UNIT:TEMP? query.
            result = Temperature.Empty;
            errorCode = iErrorCode.Empty;

            string valString = returnValue;
            double val = double.NaN;

            if (!Selbera.Domain.DataProcessing.DataConverter.ICStringToDouble(valString, out val))
            {
                errorCode = iErrorCode.Fault2003;
                return false;
            }

            // If the unit query fails, the value is still returned with the unit from
            // Temperature.Empty, so a setter's comparison can fail on the unit alone.
            iResponse<Unit> tunitResp = this.GetTemperatureUnit();
            if (tunitResp.IsCorrect)
            {
                result.Unit = tunitResp.Result;
            }
            result.Value = val;

            return true;
        }        

        /// <summary>
        /// <para>Sends-SOUR:SENS:DAT? </para>
        /// <para>Receives- -15.000</para>
        /// </summary>
        private bool AnalyseTemperatureResult(string returnValue, out Temperature result, out iErrorCode errorCode)
        {
            // Parses the measured temperature, e.g. "-15.000" gives -15; the unit comes from a
            // second exchange.
            result = Temperature.Empty;
            errorCode = iErrorCode.Empty;

            string valString = returnValue;
            double val = double.NaN;

            if (!Selbera.Domain.DataProcessing.DataConverter.ICStringToDouble(valString, out val))
            {
                errorCode = iErrorCode.Fault2003;
                return false;
            }

            // As in the other temperature parsers, a failed unit query still leaves the value
            // valid and the parse successful.
            iResponse<Unit> tunitResp = this.GetTemperatureUnit();
            if (tunitResp.IsCorrect)
            {
                result.Unit = tunitResp.Result;
            }

            result.Value = val;

            return true;
        }
        #endregion
    }
}
