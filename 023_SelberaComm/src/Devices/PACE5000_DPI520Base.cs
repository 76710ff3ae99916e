/*
 * Drives a pressure device over a network endpoint or a serial port by sending short text commands
 * and parsing the text replies. Every constructor finishes in ConstructDefaultInfo, which sets
 * serial defaults of 9600 baud, 8 data bits, one stop bit and no parity, a CR LF terminator, a
 * timing policy and zero retries. Queries go through the generic OnExecute, which holds
 * ExecuteLock, sends the command and strips NUL, CR and LF from the reply. It then passes the
 * reply to a per-query parser delegate and retries while attempts remain. Set commands use the
 * string overload instead, which sends once and returns the raw reply without parsing it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO.Ports;
using System.Text.RegularExpressions;
using Selbera.Comm.Commander;
using Selbera.Comm.Common;
using Selbera.Comm.Core;
using Selbera.Comm.Devices.Interface;
using Selbera.Comm.Devices.PACE;
using Selbera.Comm.Data.Common;
using Selbera.Domain;

namespace Selbera.Comm.Devices
{
    [Serializable]
    public class PACE5000_DPI520Base : BaseDevice, IKeyboardLockable, IPressureUnitModifiable, IPressureSetValueModifiable, IPressureControlModeModifiable
    {
        #region 构造函数

        public PACE5000_DPI520Base(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public PACE5000_DPI520Base(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public PACE5000_DPI520Base(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// The serial-only constructor gives the base class the same 9600-8-N-1 settings that
        /// ConstructDefaultInfo later records as the defaults.
        /// </summary>
        public PACE5000_DPI520Base(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Runs after the base constructor, so it replaces anything the base set in these members.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.One, Parity.None));
            Name = "PACE";
            SN = string.Empty;
            Tag = new object();
            Policy = new iPolicy(2000, 200, 1);
            // Appended to every command sent by Execute; AnalyseResult strips CR and LF from
            // replies again.
            CmdPostfixs = new char[] { '\r', '\n' };
            // With RetryCount 0 the retry loop makes exactly one attempt: retryCount becomes 1, 1
            // > 0, and the loop breaks. RetryTimeSpan is the pause in milliseconds passed to
            // Thread.Sleep.
            RetryCount = 0;
            RetryTimeSpan = 300;
        }

        #endregion 构造函数

        /// <summary>
        /// 命令后缀
        /// </summary>
        private char[] _cmdPostfixs = new char[] { };

        #region 属性

        /// <summary>
        /// 获取或设置命令后缀
        /// </summary>
        public char[] CmdPostfixs
        {
            get
            {
                return _cmdPostfixs;
            }
            set
            {
                _cmdPostfixs = value;
            }
        }

        #endregion 属性

        #region 私有方法

        /// <summary>
        /// The command objects here are built without CmdPostfixs or the connection encoding,
        /// unlike Execute. The returned iResult is newly built from CommInstance, a second
        /// iTextCommand for the same text, and Policy.
        /// </summary>
        protected iResult ExetuteNonQuery(string cmd)
        {
            base.ExetuteNonQuery(new iTextCommand(cmd));
            return new iResult(CommInstance, new iTextCommand(cmd), Policy);
        }

        /// <summary>
        /// Adds the terminator and the connection's text encoding to the command before
        /// base.Execute sends it.
        /// </summary>
        protected iResult Execute(string cmd)
        {
            return base.Execute(new iTextCommand(cmd, CmdPostfixs, CommInstance.Settings.Encoding));
        }

        /// <summary>
        /// Makes one attempt with no parsing and no retry. The response carries the reply string as
        /// returned, without NUL, CR or LF removed. All set commands in this class go through here.
        /// </summary>
        protected iResponse<string> OnExecute(string cmd)
        {
            List<iResult> results = new List<iResult>();
            iResult result = Execute(cmd);
            results.Add(result);
            return new iResponse<string>(results, result.GetResultString());
        }

        /// <summary>
        /// Only a non-null result with IsCorrect gives true. A null or failed result gives an empty
        /// value and Fault0000. Every NUL, CR and LF is removed, not only the trailing ones, so
        /// "A|\r\n" becomes "A|".
        /// </summary>
        protected bool AnalyseResult(out string returnValue, out iErrorCode errCode, iResult result)
        {
            returnValue = string.Empty;
            errCode = new iErrorCode();
            if (result != null && result.IsCorrect)
            {
                returnValue = result.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "");
                return true;
            }
            else
            {
                errCode = iErrorCode.Fault0000;
                return false;
            }
        }

        #endregion 私有方法

        #region 重载方法

        public virtual iResponse<T> OnExecute<T>(AnalyseReturnValueHandler<T> analyseReturnValue, string command)
        {
            return OnExecute(analyseReturnValue, Policy, command);
        }

        public virtual iResponse<T> OnExecute<T>(AnalyseReturnValueHandler<T> analyseReturnValue, iPolicy policy, string command)
        {
            // The lock is held across all attempts and sleeps, so other commands on this device
            // wait until the retries finish.
            lock (ExecuteLock)
            {
                List<iResult> results = new List<iResult>();
                iErrorCode errCode = new iErrorCode();
                int retryCount = 0;
                while (true)
                {
                    var result = Execute(command);
                    results.Add(result);
                    string returnValue = string.Empty;
                    if (AnalyseResult(out returnValue, out errCode, result))
                    {
                        T tResult;
                        // The parser gets a one-element array. If it rejects the reply the error
                        // is Fault3001, while a transport failure keeps Fault0000 from
                        // AnalyseResult.
                        if (analyseReturnValue(new string[] { returnValue }, out tResult))
                            return new iResponse<T>(results, tResult);
                        else
                            errCode = iErrorCode.Fault3001;
                    }
                    // Total attempts equal RetryCount + 1; for example, RetryCount 2 gives three
                    // attempts with two sleeps between them.
                    retryCount++;
                    if (retryCount > RetryCount)
                    {
                        break;
                    }
                    System.Threading.Thread.Sleep(RetryTimeSpan);
                }

                // Returns every attempt's result together with the error code from the last
                // attempt.
                return new iResponse<T>(results, errCode);
            }
        }

        #endregion 重载方法

        #region IKeyboardLockable

        /// <summary>
        /// Open sends R1 and any other state sends R0; the reply is not parsed.
        /// </summary>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            string command;
            if (state == OpenCloseState.Open)
                command = "R1";
            else
                command = "R0";
            return OnExecute(command);
        }

        public iResponse LockKeyboard()
        {
            return SetKeyboardState(OpenCloseState.Close);
        }

        public iResponse UnlockKeyboard()
        {
            return SetKeyboardState(OpenCloseState.Open);
        }

        #endregion IKeyboardLockable

        #region IPressureUnitModifiable

        public iResponse<Unit> GetPressureUnit()
        {
            string command = "N4";
            AnalyseReturnValueHandler<Unit> handler = new AnalyseReturnValueHandler<Unit>(delegate(string[] returnValue, out Unit result)
            {
                result = Unit.unknown;
                // The regex needs at least 15 characters before 'U', skips any whitespace, then
                // captures characters in the 0x00-0xFF range or Ω, stopping before ',' or ';'. The
                // capture is greedy and can include '|', so it ends at the last '|' reachable. For
                // "abcdefghijklmnoU kPa|" the unit is "kPa".
                string patten = @".{15}U\s*(?<unit>((?![,;])[\x00-\xff\u03A9])+)\|";
                Regex r = new Regex(patten);
                Match match = r.Match(returnValue[0]);
                if (!(match.Success))
                    return false;
                try
                {
                    // Both an exception and a result of unknown count as parse failure, which
                    // triggers a retry if any attempts remain.
                    result = Unit.Parse(match.Groups["unit"].Value);
                    if (result == Unit.unknown)
                        return false;
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            });
            return OnExecute(handler, command);
        }

        public iResponse SetPressureUnit(Unit unit)
        {
            // The unit becomes a numeric index, so index 5 sends "S3,U5".
            int unitIndex = ParameterMapping.PressureUnit2Index(unit);
            string command = string.Format("S3,U{0}", unitIndex);
            return OnExecute(command);
        }

        #endregion IPressureUnitModifiable

        #region IPressureSetValueModifiable

        public iResponse<Domain.Mechanics.Pressure> GetTargetPressure()
        {
            return null;
        }

        public iResponse SetTargetPressure(Domain.Mechanics.Pressure p)
        {
            return null;
        }

        #endregion IPressureSetValueModifiable

        #region IPressureControlModeModifiable

        public iResponse<PressureControlMode> GetPressureControlMode()
        {
            string command = "N2";
            AnalyseReturnValueHandler<PressureControlMode> handler = new AnalyseReturnValueHandler<PressureControlMode>(delegate(string[] returnValue, out PressureControlMode result)
            {
                // A cast of -1 is the value left in result whenever parsing fails.
                result = (PressureControlMode)(-1);
                // The regex needs at least 9 characters before the first "C0" or "C1" and a later
                // '|'; the lazy .*? stops at the nearest '|'.
                string patten = @".{9}(?<control>C0|C1).*?\|";
                Regex r = new Regex(patten);
                Match match = r.Match(returnValue[0]);
                if (!(match.Success))
                    return false;
                try
                {
                    result = ParameterMapping.String2PressureControlMode(match.Groups["control"].Value);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            });
            return OnExecute(handler, command);
        }

        public iResponse SetPressureControlMode(PressureControlMode mode)
        {
            var command = ParameterMapping.PressureControlMode2String(mode);
            // If the mapping returns null, an empty command string is sent instead.
            return OnExecute(command ?? "");
        }

        public iResponse ChangeToPressureControl()
        {
            return SetPressureControlMode(PressureControlMode.Control);
        }

        public iResponse ChangeToPressureMeasure()
        {
            return SetPressureControlMode(PressureControlMode.Measure);
        }

        #endregion IPressureControlModeModifiable
    }
}
