/*
 * Drives two SCPI bench multimeters, HP34401A and HP34420A, on top of SCPIBaseDevice. The base
 * class supplies the transport, Execute, OnExecute, ExetuteNonQuery, AnalyseResult and the
 * RetryCount and RetryTimeSpan settings. Each constructor lets the base build or adopt the
 * communication client, then applies per-model defaults such as the command terminator and retry
 * limits. Initialize should run once the link is open to put the meter into remote lock, and Close
 * sends the local-mode command before the base closes the link. Reads, mode switches and
 * zero-state changes are polling loops: a command is repeated until the reply parses, and the raw
 * results come back with a value or an error code.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Text;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Driver for the HP34401A. Commands end with a newline, a mode switch sends CONFigure followed
    /// by INITiate, and the zero state is the single CALCulate:STATe setting, which needs no
    /// knowledge of the active function.
    /// </summary>
    [Serializable]
    public class HP34401A : SCPIBaseDevice
    {
        #region Override

        /// <summary>
        /// The five constructors differ only in how the base obtains its client: a network
        /// endpoint, serial port parameters, a settings object or an existing ICommClient. Each
        /// then runs ConstructDefaultInfo, so the per-model defaults are the same whichever path
        /// was used.
        /// </summary>
        public HP34401A(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Runs after the base constructor has finished, so CommInstance already exists when
            // ConstructDefaultInfo checks whether it is a serial client.
            ConstructDefaultInfo();
        }

        public HP34401A(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public HP34401A(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        public HP34401A(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public HP34401A(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Sets the values every later call depends on. It overwrites whatever the base constructor
        /// left in Name, SN, Tag, Policy, the terminator and the retry settings.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // The serial defaults are 9600 baud, 8 data bits, two stop bits and no parity. The
            // three leading flags are passed to DefaultDeviceCommSettings unchanged.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true,  9600, 8, StopBits.Two, Parity.None));

            Name = "HP34401A";
            SN = string.Empty;
            Tag = new object();
            Policy = new iPolicy();

            // Appended to every command built with CmdPostfixs, including the *IDN? query in IDN.
            // The HP34420A uses a carriage return here instead.
            CmdPostfixs = new char[] { '\n' }; //数据流指令终结符

            //为了提高工序的Yield，重试次数和时间调短
            RetryCount = 2;
            // With RetryCount 2, each polling loop below makes at most three attempts, because the
            // counter is incremented and then compared with "greater than". The loop waits 500 ms
            // between attempts, so a GetMeasureValue that fails every time spends at least one
            // second asleep.
            RetryTimeSpan = 500;

            //################################## RS232 - (Interface Configuration) DTR ON = Modem busy  OFF = Modem ready ####################################//
            if (CommInstance is iSerialPortClient)
            {
                (CommInstance as iSerialPortClient).Client.DtrEnable = true;
            }
            //################################## RS232 - (Interface Configuration) DTR ON = Modem busy  OFF = Modem ready ####################################//
        }

        /// <summary>
        /// 初始化（原始接口）
        /// </summary>
        public void Init()
        {
            List<iResult> allResult = new List<iResult>();
            iErrorCode errcode = new iErrorCode();

            // Over a GPIB client nothing is sent and the method returns at once. Every other
            // transport gets the remote-lock command.
            if (CommInstance is GPIBClient) return;

            //用远程接口做通讯的话，切换到REMOTE模式
            string[] setCmds = new string[] { "SYST:RWLock"};

            foreach (var setCmd in setCmds)
            {
                // The one-second pause comes before each command, so even a single command delays
                // the caller by a full second. The HP34420A version waits 50 ms after the command
                // instead.
                System.Threading.Thread.Sleep(1000);
                OnExecute(setCmd);
            }
        }

        /// <summary>
        /// base.Initialize runs first, so the link is ready before the remote-lock command is
        /// written. As in Init, GPIB clients skip that command.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            if (!(CommInstance is GPIBClient))
                OnExecute("SYST:RWLock");
        }

        public override iResponse<string> IDN()
        {
            // Builds the query explicitly, using the model's terminator and the client's
            // configured encoding, instead of passing a plain string to Execute.
            iResult result = Execute(new iSCPICommand(CmdPostfixs, CommInstance.Settings.Encoding, "*IDN?"));
            // NUL characters are removed before trimming, so transport padding never reaches the
            // identification text that IsExist and GetSN inspect.
            if (result.IsCorrect)
                return new iResponse<string>(new List<iResult>() { result }, result.GetResultString().Replace("\0", "").Trim());
            else
                return new iResponse<string>(new List<iResult>() { result }, iErrorCode.Fault0000);
        }

        /// <summary>
        /// Returns true only when *IDN? succeeds and its reply contains the model-number substring.
        /// A transport error, or a reply from any other instrument, gives false.
        /// </summary>
        public override bool IsExist()
        {
            var respons = IDN();
            if (respons.IsCorrect)
            {
                if (respons.Result.Contains("34401")) 
                    return true;
                else
                    return false; 
            }
            else
                return false;
        }

        public override string GetName()
        {
            return Name;
        }

        /// <summary>
        /// Splits the *IDN? reply on commas; the IEEE 488.2 identification layout puts the serial
        /// number in the third field. For a reply A,B,C,D where A and B pass the checks, the result
        /// is C. Fewer than three fields, a failed check or a failed query all return an empty
        /// string.
        /// </summary>
        public override string GetSN()
        {
            var respons = IDN();
            if (respons.IsCorrect)
            {
                var ittm = respons.Result.Split(',');

                if (ittm.Length >= 3 
                        && ittm[0].Contains("HEWLETT")
                        && ittm[1].Contains("34401"))
                {
                    // Returned exactly as split, so any space that followed the comma stays in the
                    // value.
                    return ittm[2];
                }
                else
                    return string.Empty;
            }
            else
                return string.Empty;
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// 切换到本地模式
        /// </summary>
        public override void Close()
        {
            // The local-mode command goes out while the link is still open, and base.Close runs
            // afterwards, so the meter is handed back to front-panel use before the link closes.
            // GPIB clients skip it, as they do in Initialize.
            if (!(CommInstance is GPIBClient))
                OnExecute("SYST:LOCal");

            base.Close();
        }

        #endregion

        /// <summary>
        /// 获取表头当前读数
        /// </summary>
        /// <returns></returns>
        public iResponse<double> GetMeasureValue()
        {
            // Collects the raw result of every READ? attempt, successful or not, so the caller can
            // inspect the whole history.
            List<iResult> allResult = new List<iResult>();
            string value = string.Empty;
            iErrorCode errcode = new iErrorCode();

            int reTryCount = 0;
            while (true)
            {
                // READ? asks the meter to take a reading in whatever function is currently
                // configured and return it.
                var result = base.Execute("READ?");
                allResult.Add(result);
                // AnalyseResult yields the reply text and an error code. If no later attempt
                // succeeds, the error code from the last failed attempt is the one returned.
                if (base.AnalyseResult(out value, out errcode, result))
                {
                    double icValue = double.NaN;
                    // A reply that arrives but does not parse as a number is recorded as Fault3001
                    // and retried, in the same way as a transport failure.
                    if (iAnalyzer.ICStringToDouble(value, out icValue))
                    {
                        return new iResponse<double>(allResult, icValue);
                    }
                    else
                        errcode = iErrorCode.Fault3001;
                }

                reTryCount++;
                if (reTryCount > base.RetryCount)
                    break;

                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }
            // On failure the value is NaN, which is the signal the ChangeToMeasure methods test
            // for. The error code reflects only the final attempt.
            return new iResponse<double>(allResult, errcode, double.NaN);
        }

        /// <summary>
        /// 切换测量模式
        /// </summary>
        public iResponse<bool> ChangeToMeasure_Current()
        {
            List<iResult> allResult = new List<iResult>();
            iErrorCode errcode = new iErrorCode();

            // DEF,DEF leaves range and resolution at the instrument defaults. INITiate follows
            // CONFigure, so the meter is armed in the new function before the reading check.
            string[] setCmds = new string[] { "CONFigure:CURRent:DC DEF,DEF", "INITiate" };

            int reTryCount = 0;
            while (true)
            {
                // Both commands are writes with a 100 ms gap after each, and nothing is checked
                // from them. Success is decided only by the reading that follows.
                foreach (var setCmd in setCmds)
                {
                    base.ExetuteNonQuery(setCmd);
                    System.Threading.Thread.Sleep(100);
                }

                // Counted before the success check, so with RetryCount 2 the configure sequence is
                // sent at most three times.
                reTryCount++;

                // Extra settling time before this attempt's reading. One attempt therefore sleeps
                // at least 650 ms before GetMeasureValue runs.
                System.Threading.Thread.Sleep(450);
                // Proves only that a number came back, not which function is active. Each call
                // runs GetMeasureValue's own retry loop, so a complete failure issues up to nine
                // READ? queries.
                if (!double.IsNaN(GetMeasureValue().Result))
                {
                    return new iResponse<bool>(allResult, true);
                }

                if (reTryCount > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }

            return new iResponse<bool>(allResult, false);
        }

        public iResponse<bool> ChangeToMeasure_AC_Current()
        {
            List<iResult> allResult = new List<iResult>();
            iErrorCode errcode = new iErrorCode();

            // Same sequence and timing as ChangeToMeasure_Current, with the AC current function.
            string[] setCmds = new string[] { "CONFigure:CURRent:AC DEF,DEF", "INITiate" };

            int reTryCount = 0;
            while (true)
            {
                foreach (var setCmd in setCmds)
                {
                    base.ExetuteNonQuery(setCmd);
                    System.Threading.Thread.Sleep(100);
                }

                reTryCount++;

                System.Threading.Thread.Sleep(450);
                if (!double.IsNaN(GetMeasureValue().Result))
                {
                    return new iResponse<bool>(allResult, true);
                }

                if (reTryCount > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }

            return new iResponse<bool>(allResult, false);
        }

        /// <summary>
        /// 切换测量模式
        /// </summary>
        public iResponse<bool> ChangeToMeasure_Voltage()
        {
            List<iResult> allResult = new List<iResult>();
            iErrorCode errcode = new iErrorCode();

            // Same sequence and timing as the current switch, with the DC voltage function.
            string[] setCmds = new string[] { "CONFigure:VOLTage:DC DEF,DEF", "INITiate" };

            int reTryCount = 0;
            while (true)
            {
                foreach (var setCmd in setCmds)
                {
                    base.ExetuteNonQuery(setCmd);
                    System.Threading.Thread.Sleep(100);
                }

                reTryCount++;

                System.Threading.Thread.Sleep(450);
                if (!double.IsNaN(GetMeasureValue().Result))
                    return new iResponse<bool>(allResult, true);

                if (reTryCount > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }

            return new iResponse<bool>(allResult, false);
        }

        public iResponse<bool> ChangeToMeasure_AC_Voltage()
        {
            List<iResult> allResult = new List<iResult>();
            iErrorCode errcode = new iErrorCode();

            // Same sequence and timing, with the AC voltage function.
            string[] setCmds = new string[] { "CONFigure:VOLTage:AC DEF,DEF", "INITiate" };

            int reTryCount = 0;
            while (true)
            {
                foreach (var setCmd in setCmds)
                {
                    base.ExetuteNonQuery(setCmd);
                    System.Threading.Thread.Sleep(100);
                }

                reTryCount++;

                System.Threading.Thread.Sleep(450);
                if (!double.IsNaN(GetMeasureValue().Result))
                    return new iResponse<bool>(allResult, true);

                if (reTryCount > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }

            return new iResponse<bool>(allResult, false);
        }

        public iResponse<bool> ChangeToMeasure_Resistance(OhmWires wires)
        {
            List<iResult> allResult = new List<iResult>();
            iErrorCode errcode = new iErrorCode();

            string[] setCmds = new string[0];
            // OhmWires.Four selects four-wire resistance. Every other value falls through to
            // two-wire RESistance.
            if (wires == OhmWires.Four)
            {
                // This branch sends the four-wire resistance command.
                setCmds = new string[] { "CONFigure:FRESistance DEF,DEF", "INITiate" };
            }
            else
            {
                // This branch sends the two-wire resistance command for any other wiring value.
                setCmds = new string[] { "CONFigure:RESistance DEF,DEF", "INITiate" };
            }

            int reTryCount = 0;
            while (true)
            {
                foreach (var setCmd in setCmds)
                {
                    base.ExetuteNonQuery(setCmd);
                    System.Threading.Thread.Sleep(100);
                }

                reTryCount++;

                System.Threading.Thread.Sleep(450);
                // As in the other switches, any numeric reading counts as success, whichever
                // resistance mode the meter actually entered.
                if (!double.IsNaN(GetMeasureValue().Result))
                    return new iResponse<bool>(allResult, true);

                if (reTryCount > base.RetryCount)
                    break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }

            return new iResponse<bool>(allResult, false);
        }

        #region 2010.05.03 -- Add

        /// <summary>
        /// 打开归零状态
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> OpenZero()
        {
            // The result, including retries and read-back, comes entirely from SetZeroState.
            return SetZeroState(true);
        }

        /// <summary>
        /// 关闭归零状态
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> CloseZero()
        {
            // Same path as OpenZero with the request reversed.
            return SetZeroState(false);
        }


        /// <summary>
        /// 获取归零状态
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> GetZeroState()
        {
            List<iResult> allResult = new List<iResult>();
            string value = string.Empty;
            iErrorCode errcode = new iErrorCode();

            int reTryCount = 0;
            while (true)
            {
                // Queries the same CALCulate state that SetZeroState writes.
                var result = base.Execute("CALCulate:STATe?");
                allResult.Add(result);
                if (base.AnalyseResult(out value, out errcode, result))
                {
                    // Uses substring tests rather than equality, so a reply such as "+1" still
                    // counts. "1" is tested first, so a reply containing both digits reads as
                    // enabled. Any other text is Fault3001 and is retried.
                    if (value.Contains("1"))
                        return new iResponse<bool>(allResult, true);
                    else if (value.Contains("0"))
                        return new iResponse<bool>(allResult, false);
                    else
                        errcode = iErrorCode.Fault3001;

                }
                reTryCount++;
                if (reTryCount > base.RetryCount)
                    break;

                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }
            return new iResponse<bool>(allResult, errcode, false);
        }

        /// <summary>
        /// 0 disable ; 1 enable
        /// </summary>
        /// <param name="isEnable"></param>
        /// <returns></returns>
        public iResponse<bool> SetZeroState(bool isEnable)
        {
            List<iResult> allResult = new List<iResult>();
            string value = string.Empty;
            iErrorCode errcode = new iErrorCode();

            int reTryCount = 0;
            while (true)
            {
                // Sends ON or OFF as a write that expects no reply. Success is judged only by the
                // read-back below.
                base.ExetuteNonQuery("CALCulate:STATe " + (isEnable ? "ON" : "OFF"));

                // A short 20 ms pause before the read-back. GetZeroState has its own retry loop,
                // so one attempt here can issue up to three queries.
                System.Threading.Thread.Sleep(20);
                reTryCount++;
                var ret = GetZeroState();
                // Success needs both a readable state and a match with the request. Reading ON
                // after asking for OFF counts as a miss.
                if (ret.IsCorrect && (isEnable == ret.Result))
                    return new iResponse<bool>(allResult, true);


                // Any miss on this attempt, whether a failed query or a mismatched state, is
                // reported as Fault3002. This replaces the error code from the query itself.
                errcode = iErrorCode.Fault3002;
                if (reTryCount > base.RetryCount)
                    break;

                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }
            return new iResponse<bool>(allResult, errcode, false);
        }

        #endregion
    }

    /// <summary>
    /// Driver for the HP34420A. Commands end with a carriage return, and a mode switch sends
    /// CONFigure followed by READ?. The zero state is a per-function NULL:STATe setting, so
    /// SetZeroState first has to read the active function.
    /// </summary>
    public class HP34420A : SCPIBaseDevice
    {
        #region Override

        /// <summary>
        /// Same five construction paths as HP34401A, each followed by ConstructDefaultInfo.
        /// </summary>
        public HP34420A(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public HP34420A(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public HP34420A(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        public HP34420A(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public HP34420A(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Same defaults as the HP34401A apart from the terminator. This model does not change DTR
        /// on serial links.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.Two, Parity.None));

            Name = "HP34420A";
            SN = string.Empty;
            Tag = new object();
            Policy = new iPolicy();

            // Carriage return terminator, used by IDN and by every command built with CmdPostfixs.
            CmdPostfixs = new char[] { '\r' }; //数据流指令终结符

            //为了提高工序的Yield，重试次数和时间调短
            RetryCount = 2;
            RetryTimeSpan = 500;
        }

        /// <summary>
        /// 初始化（原始接口）
        /// </summary>
        public void Init()
        {
            List<iResult> allResult = new List<iResult>();
            iErrorCode errcode = new iErrorCode();

            // GPIB clients return at once without sending anything.
            if (CommInstance is GPIBClient) return;

            //用远程接口做通讯的话，切换到REMOTE模式
            string[] setCmds = new string[] { "SYST:RWLock" };

            foreach (var setCmd in setCmds)
            {
                OnExecute(setCmd);
                // Here the pause follows the command and lasts 50 ms.
                System.Threading.Thread.Sleep(50);
            }
        }

        public override void Initialize()
        {
            // Opens through the base, then sends remote lock unless the client is GPIB.
            base.Initialize();

            if (!(CommInstance is GPIBClient))
                OnExecute("SYST:RWLock");
        }

        public override iResponse<string> IDN()
        {
            // Same explicit *IDN? construction as the HP34401A, with this model's terminator.
            iResult result = Execute(new iSCPICommand(CmdPostfixs, CommInstance.Settings.Encoding, "*IDN?"));
            if (result.IsCorrect)
                return new iResponse<string>(new List<iResult>() { result }, result.GetResultString().Replace("\0", "").Trim());
            else
                return new iResponse<string>(new List<iResult>() { result }, iErrorCode.Fault0000);
        }

        public override bool IsExist()
        {
            var respons = IDN();
            if (respons.IsCorrect)
            {
                // Requires both a maker substring and the model substring in the identification
                // reply, which is stricter than the HP34401A check on the model alone.
                if (respons.Result.Contains("AGILENT") &&  respons.Result.Contains("34420A"))
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        public override string GetName()
        {
            return Name;
        }

        public override string GetSN()
        {
            var respons = IDN();
            if (respons.IsCorrect)
            {
                // Same field layout and fallbacks as HP34401A.GetSN, with the model check adjusted
                // for this instrument.
                var ittm = respons.Result.Split(',');

                if (ittm.Length >= 3
                        && ittm[0].Contains("HEWLETT")
                        && ittm[1].Contains("34420"))
                {
                    return ittm[2];
                }
                else
                    return string.Empty;
            }
            else
                return string.Empty;
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// 切换到本地模式
        /// </summary>
        public override void Close()
        {
            // Sends local mode before base.Close while the link is still usable. GPIB clients skip
            // it.
            if (!(CommInstance is GPIBClient))
                OnExecute("SYST:LOCal");

            base.Close();
        }

        #endregion

        /// <summary>
        /// 获取表头当前读数
        /// </summary>
        /// <returns></returns>
        public iResponse<double> GetMeasureValue()
        {
            List<iResult> allResult = new List<iResult>();
            string value = string.Empty;
            iErrorCode errcode = new iErrorCode();

            int reTryCount = 0;
            while (true)
            {
                // Same READ? polling as the HP34401A, reading the retry settings through this
                // instance.
                var result = Execute("READ?");
                allResult.Add(result);
                if (AnalyseResult(out value, out errcode, result))
                {
                    double icValue = double.NaN;
                    if (iAnalyzer.ICStringToDouble(value, out icValue))
                    {
                        return new iResponse<double>(allResult, icValue);
                    }
                    else
                        errcode = iErrorCode.Fault3001;
                }

                reTryCount++;
                if (reTryCount > RetryCount)
                    break;

                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            // NaN together with the last attempt's error code when all attempts fail.
            return new iResponse<double>(allResult, errcode, double.NaN);
        }

        /// <summary>
        /// 切换测量模式
        /// </summary>
        public iResponse<bool> ChangeToMeasure_Current()
        {
            List<iResult> allResult = new List<iResult>();
            iErrorCode errcode = new iErrorCode();

            // READ? is sent as part of the configure sequence through OnExecute. GetMeasureValue
            // then issues its own READ? and parses only that reply.
            string[] setCmds = new string[] { "CONFigure:CURRent:DC DEF,DEF", "READ?" };

            int reTryCount = 0;
            while (true)
            {
                foreach (var setCmd in setCmds)
                {
                    // The current switches use OnExecute, while the voltage and resistance
                    // switches use ExetuteNonQuery. Every command is followed by 50 ms.
                    OnExecute(setCmd);
                    System.Threading.Thread.Sleep(50);
                }

                // There is no extra settling delay here, unlike the HP34401A. The counter is
                // bumped after the check, but the total is still three attempts with RetryCount 2.
                if (!double.IsNaN(GetMeasureValue().Result))
                {
                    return new iResponse<bool>(allResult, true);
                }

                reTryCount++;
                if (reTryCount > base.RetryCount)
                    break;

                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }

            return new iResponse<bool>(allResult, false);
        }

        public iResponse<bool> ChangeToMeasure_AC_Current()
        {
            List<iResult> allResult = new List<iResult>();
            iErrorCode errcode = new iErrorCode();

            string[] setCmds = new string[] { "CONFigure:CURRent:AC DEF,DEF", "READ?" };

            int reTryCount = 0;
            while (true)
            {
                foreach (var setCmd in setCmds)
                {
                    OnExecute(setCmd);
                    System.Threading.Thread.Sleep(50);
                }

                if (!double.IsNaN(GetMeasureValue().Result))
                {
                    return new iResponse<bool>(allResult, true);
                }

                reTryCount++;
                if (reTryCount > base.RetryCount)
                    break;

                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }

            return new iResponse<bool>(allResult, false);
        }

        /// <summary>
        /// 切换测量模式
        /// </summary>
        public iResponse<bool> ChangeToMeasure_Voltage()
        {
            List<iResult> allResult = new List<iResult>();
            iErrorCode errcode = new iErrorCode();

            // Same pattern as the current switch, with the DC voltage function.
            string[] setCmds = new string[] { "CONFigure:VOLTage:DC DEF,DEF", "READ?" };

            int reTryCount = 0;
            while (true)
            {
                foreach (var setCmd in setCmds)
                {
                    base.ExetuteNonQuery(setCmd);
                    System.Threading.Thread.Sleep(50);
                }

                if (!double.IsNaN(GetMeasureValue().Result))
                    return new iResponse<bool>(allResult, true);

                reTryCount++;
                if (reTryCount > base.RetryCount)
                    break;

                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }

            return new iResponse<bool>(allResult, false);
        }

        public iResponse<bool> ChangeToMeasure_AC_Voltage()
        {
            List<iResult> allResult = new List<iResult>();
            iErrorCode errcode = new iErrorCode();

            // Same pattern, with the AC voltage function.
            string[] setCmds = new string[] { "CONFigure:VOLTage:AC DEF,DEF", "READ?" };

            int reTryCount = 0;
            while (true)
            {
                foreach (var setCmd in setCmds)
                {
                    base.ExetuteNonQuery(setCmd);
                    System.Threading.Thread.Sleep(50);
                }

                if (!double.IsNaN(GetMeasureValue().Result))
                    return new iResponse<bool>(allResult, true);

                reTryCount++;
                if (reTryCount > base.RetryCount)
                    break;

                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }

            return new iResponse<bool>(allResult, false);
        }

        public iResponse<bool> ChangeToMeasure_Resistance(OhmWires wires)
        {
            List<iResult> allResult = new List<iResult>();
            iErrorCode errcode = new iErrorCode();

            string[] setCmds = new string[0];
            if (wires == OhmWires.Four)
            {
                // The range argument is fixed at 1000 in both branches instead of DEF, while
                // resolution stays at the default.
                setCmds = new string[] { "CONFigure:FRESistance 1000,DEF", "READ?" };
            }
            else
            {
                setCmds = new string[] { "CONFigure:RESistance 1000,DEF", "READ?" };
            }

            int reTryCount = 0;
            while (true)
            {
                foreach (var setCmd in setCmds)
                {
                    base.ExetuteNonQuery(setCmd);
                    System.Threading.Thread.Sleep(50);
                }

                if (!double.IsNaN(GetMeasureValue().Result))
                    return new iResponse<bool>(allResult, true);

                reTryCount++;
                if (reTryCount > base.RetryCount)
                    break;

                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }

            return new iResponse<bool>(allResult, false);
        }

        #region 2010.05.03 -- Add

        /// <summary>
        /// 打开归零状态
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> OpenZero()
        {
            return SetZeroState(true);
        }

        /// <summary>
        /// 关闭归零状态
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> CloseZero()
        {
            return SetZeroState(false);
        }

        /// <summary>
        /// 获取归零状态
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> GetZeroState(string functionType)
        {
            List<iResult> allResult = new List<iResult>();
            string value = string.Empty;
            iErrorCode errcode = new iErrorCode();

            int reTryCount = 0;
            while (true)
            {
                // Builds the function-specific query, for example functionType "VOLT" gives
                // "VOLT:NULL:STATe?". The argument must be a function mnemonic of the kind
                // GetFunctionType returns.
                var result = Execute(functionType + @":NULL:STATe?");
                allResult.Add(result);
                if (AnalyseResult(out value, out errcode, result))
                {
                    // Uses exact comparison, so unlike the HP34401A substring test, a reply with a
                    // sign or spaces is Fault3001 unless AnalyseResult has already removed them.
                    if (value == "1")
                        return new iResponse<bool>(allResult, true);
                    else if (value == "0")
                        return new iResponse<bool>(allResult, false);
                    else
                        errcode = iErrorCode.Fault3001;
                }
                reTryCount++;
                if (reTryCount > RetryCount)
                    break;

                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<bool>(allResult, errcode, false);
        }

        /// <summary>
        /// 0 disable ; 1 enable
        /// </summary>
        /// <param name="isEnable"></param>
        /// <returns></returns>
        public iResponse<bool> SetZeroState(bool isEnable)
        {
            // Reads the active function first, because the null state is kept per function. If
            // that query fails, its results and error code are returned unchanged and nothing is
            // written.
            var pr = GetFunctionType();
            if (!pr.IsCorrect)
                return new iResponse<bool>(pr.Content, pr.ErrorCode, false);

            List<iResult> allResult = new List<iResult>();
            string value = string.Empty;
            iErrorCode errcode = new iErrorCode();

            int reTryCount = 0;
            while (true)
            {
                // For example, with active function "CURR:DC" and isEnable true, this sends
                // "CURR:DC:NULL:STATe ON".
                ExetuteNonQuery(pr.Result + @":NULL:STATe " + (isEnable ? "ON" : "OFF"));

                System.Threading.Thread.Sleep(20);
                reTryCount++;
                // Reads back with the same function prefix that was written, so the check covers
                // the setting just changed.
                var ret = GetZeroState(pr.Result);
                if (ret.IsCorrect && (isEnable == ret.Result))
                    return new iResponse<bool>(allResult, true);


                // Any failed read-back or mismatch on this attempt is reported as Fault3002.
                errcode = iErrorCode.Fault3002;
                if (reTryCount > RetryCount)
                    break;

                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<bool>(allResult, errcode, false);
        }

        /// <summary>
        /// 获取当前测量功能
        /// </summary>
        /// <returns></returns>
        private iResponse<string> GetFunctionType()
        {
            List<iResult> allResult = new List<iResult>();
            string value = string.Empty;
            iErrorCode errcode = new iErrorCode();

            // The replies accepted after quote removal. The array is searched with LINQ Contains,
            // so matching is exact and case-sensitive.
            string[] funcs = new string[] { "VOLT:AC", "VOLT:DC", "VOLT", "RES", "FRES", "CURR:AC", "CURR:DC", "CURR", "FREQ", "TEMP", "PER", "DIOD", "CONT" };

            int reTryCount = 0;
            while (true)
            {
                // The leading colon starts the query from the root of the SCPI command tree.
                var result = Execute(@":FUNCtion?");
                allResult.Add(result);
                if (AnalyseResult(out value, out errcode, result))
                {
                    // The reply arrives quoted, so "VOLT" with its quotes becomes VOLT and then
                    // passes the list check.
                    value = value.Replace("\"", "");
                    if (funcs.Contains(value))
                        return new iResponse<string>(allResult,value);
                    else
                        errcode = iErrorCode.Fault3001;
                }
                reTryCount++;
                if (reTryCount > RetryCount)
                    break;

                System.Threading.Thread.Sleep(RetryTimeSpan);
            }
            // On failure the function text is empty, and SetZeroState returns on the error instead
            // of sending a command without a prefix.
            return new iResponse<string>(allResult, errcode, string.Empty);
        }

        #endregion
    }
}
