using System;
using System.Collections.Generic;
using System.Threading;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Driver base for Fluke instruments: text commands ended by <see cref="CmdPostfixs"/>, one
    /// text reply per query, which the driver's handler turns into a value or checks.
    /// </summary>
    [Serializable]
    public class FlukeBaseDevice : BaseDevice
    {
        public FlukeBaseDevice(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        public FlukeBaseDevice(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        public FlukeBaseDevice(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        public FlukeBaseDevice(string serialPortName, DefaultDeviceCommSettings defaultSettings)
            : base(serialPortName, defaultSettings)
        {
        }

        public FlukeBaseDevice(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
        }

        public FlukeBaseDevice(CommSettings settings)
            : base(settings)
        {
        }

        public FlukeBaseDevice(ICommClient commInstance)
            : base(commInstance)
        {
        }

        /// <summary>
        /// The characters that end every command; a line feed unless the driver sets others.
        /// </summary>
        public char[] CmdPostfixs { get; set; } = new[] { '\n' };

        /// <summary>
        /// Sends the command and returns the reply.
        /// </summary>
        public iResult Execute(string command)
        {
            return Execute(command, Policy);
        }

        public iResult Execute(string command, iPolicy policy)
        {
            return Execute(new iTextCommand(command, CmdPostfixs, CommInstance == null ? null : CommInstance.Settings.Encoding), policy);
        }

        /// <summary>
        /// Sends the command without waiting for a reply.
        /// </summary>
        public iResult ExetuteNonQuery(string command)
        {
            return ExetuteNonQuery(new iTextCommand(command, CmdPostfixs, CommInstance == null ? null : CommInstance.Settings.Encoding));
        }

        /// <summary>
        /// Takes the text of the reply to <paramref name="command"/>: without NUL, CR, LF and
        /// surrounding blanks. No reply, or a blank one, gives Fault0000.
        /// </summary>
        public bool AnalyseResult(ref string returnValue, ref iErrorCode errorCode, iResult result, string command)
        {
            if (result == null || !result.IsCorrect)
            {
                errorCode = iErrorCode.Fault0000;
                return false;
            }
            string text = result.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "").Trim();
            if (text.Length == 0)
            {
                errorCode = iErrorCode.Fault0000;
                return false;
            }
            returnValue = text;
            return true;
        }

        /// <summary>
        /// Sends the query up to RetryCount + 1 times, waiting RetryTimeSpan ms between tries,
        /// until <paramref name="analyseReturnValue"/> turns the reply into a value; a rejected
        /// reply keeps the error the handler gives.
        /// </summary>
        public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler_Fluke<T> analyseReturnValue, string command)
        {
            return OnExecute(analyseReturnValue, command, Policy);
        }

        public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler_Fluke<T> analyseReturnValue, string command, iPolicy policy)
        {
            lock (ExecuteLock)
            {
                List<iResult> results = new List<iResult>();
                iErrorCode errorCode = new iErrorCode();
                for (int attempt = 0; ; attempt++)
                {
                    iResult result = Execute(command, policy);
                    results.Add(result);
                    string text = string.Empty;
                    if (AnalyseResult(ref text, ref errorCode, result, command))
                    {
                        T value;
                        iErrorCode handlerError;
                        if (analyseReturnValue(text, out value, out handlerError))
                            return new iResponse<T>(results, value);
                        errorCode = handlerError == null || handlerError.IsEmpty() ? iErrorCode.Fault3001 : handlerError;
                    }
                    if (attempt >= RetryCount)
                        break;
                    Thread.Sleep(RetryTimeSpan);
                }
                return new iResponse<T>(results, errorCode);
            }
        }

        /// <summary>
        /// Sends a command and checks its reply with <paramref name="analyseReturnValue"/>; up to
        /// RetryCount + 1 tries.
        /// </summary>
        public iResponse OnExecute(AnalyseReturnValueHandler_Fluke analyseReturnValue, string command)
        {
            AnalyseReturnValueHandler_Fluke<bool> check = (string text, out bool accepted, out iErrorCode errorCode) =>
            {
                accepted = analyseReturnValue(text, out errorCode);
                return accepted;
            };
            iResponse<bool> response = OnExecute(check, command, Policy);
            return new iResponse(response.Content, response.IsCorrect, response.ErrorCode);
        }

        /// <summary>
        /// Sends a setting command whose reply reports the new state, and checks that reply
        /// against <paramref name="parameter"/> with <paramref name="analyseReturnValue"/>; up to
        /// RetryCount + 1 tries.
        /// </summary>
        public iResponse OnExecute<T>(AnalyseReturnValueHandler_Fluke_Check<T> analyseReturnValue, string command, T parameter)
        {
            AnalyseReturnValueHandler_Fluke<bool> check = (string text, out bool matched, out iErrorCode errorCode) =>
            {
                matched = analyseReturnValue(text, parameter, out errorCode);
                return matched;
            };
            iResponse<bool> response = OnExecute(check, command, Policy);
            return new iResponse(response.Content, response.IsCorrect, response.ErrorCode);
        }

        /// <summary>
        /// Resets the instrument (*RST); no reply is awaited.
        /// </summary>
        public iResponse RST()
        {
            iResult result = ExetuteNonQuery("*RST");
            return new iResponse(new List<iResult> { result }, result.IsCorrect ? iErrorCode.Empty : iErrorCode.Fault0000);
        }

        /// <summary>
        /// Asks the instrument who it is (*IDN?); the reply text, or Fault0000 when none comes.
        /// </summary>
        public virtual iResponse<string> IDN()
        {
            return OnExecute((string text, out string value, out iErrorCode errorCode) =>
            {
                value = text;
                errorCode = new iErrorCode();
                return true;
            }, "*IDN?");
        }
    }
}
