using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Driver base for instruments that speak SCPI text commands.
    /// </summary>
    [Serializable]
    public class SCPIBaseDevice : BaseDevice
    {
        public SCPIBaseDevice(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        public SCPIBaseDevice(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        public SCPIBaseDevice(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        public SCPIBaseDevice(string serialPortName, DefaultDeviceCommSettings defaultSettings)
            : base(serialPortName, defaultSettings)
        {
        }

        public SCPIBaseDevice(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
        }

        public SCPIBaseDevice(CommSettings settings)
            : base(settings)
        {
        }

        public SCPIBaseDevice(ICommClient commInstance)
            : base(commInstance)
        {
        }

        /// <summary>
        /// The characters that end every command and every reply; a line feed unless the
        /// driver sets others.
        /// </summary>
        public char[] CmdPostfixs { get; set; } = new[] { '\n' };

        /// <summary>
        /// The command-message of the given SCPI commands: joined with ';' and ended with
        /// <see cref="CmdPostfixs"/>, in the encoding of the link.
        /// </summary>
        protected iSCPICommand BuildCommand(params string[] commands)
        {
            return new iSCPICommand(CmdPostfixs, CommInstance == null ? null : CommInstance.Settings.Encoding, commands);
        }

        /// <summary>
        /// Sends the SCPI commands as one message and returns the reply.
        /// </summary>
        public iResult Execute(params string[] commands)
        {
            return Execute(Policy, commands);
        }

        /// <summary>
        /// Sends the SCPI commands as one message under <paramref name="policy"/> and returns the
        /// reply.
        /// </summary>
        public iResult Execute(iPolicy policy, params string[] commands)
        {
            return Execute(BuildCommand(commands), policy);
        }

        /// <summary>
        /// Sends the SCPI commands as one message without waiting for a reply.
        /// </summary>
        public iResult ExetuteNonQuery(params string[] commands)
        {
            return ExetuteNonQuery(BuildCommand(commands));
        }

        /// <summary>
        /// Takes the text of a reply: without NUL, CR, LF and surrounding blanks. No reply, or
        /// one that is blank, gives Fault0000.
        /// </summary>
        public virtual bool AnalyseResult(out string value, out iErrorCode errorCode, iResult result)
        {
            value = string.Empty;
            errorCode = new iErrorCode();
            if (result == null || !result.IsCorrect)
            {
                errorCode = iErrorCode.Fault0000;
                return false;
            }
            value = result.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "").Trim();
            if (value.Length == 0)
            {
                errorCode = iErrorCode.Fault0000;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends the commands and returns the reply text; repeated up to
        /// <see cref="BaseDevice.RetryCount"/> times while no reply comes.
        /// </summary>
        public iResponse<string> OnExecute(params string[] commands)
        {
            return OnExecute<string>(TakeText, Policy, 1, commands);
        }

        /// <summary>
        /// Sends the commands and turns the reply into a value with
        /// <paramref name="analyseReturnValue"/>, which gets the reply as its one field.
        /// </summary>
        public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler<T> analyseReturnValue, params string[] commands)
        {
            return OnExecute(analyseReturnValue, Policy, 1, commands);
        }

        public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler<T> analyseReturnValue, iPolicy policy, params string[] commands)
        {
            return OnExecute(analyseReturnValue, policy, 1, commands);
        }

        /// <summary>
        /// As <see cref="OnExecute{T}(AnalyseReturnValueHandler{T}, string[])"/>, for a reply of
        /// <paramref name="count"/> answers separated by ';' (one per query); the handler gets
        /// them as its fields.
        /// </summary>
        public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler<T> analyseReturnValue, int count, params string[] commands)
        {
            return OnExecute(analyseReturnValue, Policy, count, commands);
        }

        /// <summary>
        /// Sends the commands under <paramref name="policy"/> up to RetryCount + 1 times, waiting
        /// RetryTimeSpan ms between tries, until the reply splits into <paramref name="count"/>
        /// fields that <paramref name="analyseReturnValue"/> accepts. A missing reply keeps the
        /// error of <see cref="AnalyseResult"/>; too few fields give Fault2001, a rejected reply
        /// Fault3001.
        /// </summary>
        public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler<T> analyseReturnValue, iPolicy policy, int count, params string[] commands)
        {
            lock (ExecuteLock)
            {
                List<iResult> results = new List<iResult>();
                iErrorCode errorCode = new iErrorCode();
                for (int attempt = 0; ; attempt++)
                {
                    iResult result = Execute(policy, commands);
                    results.Add(result);
                    string value;
                    if (AnalyseResult(out value, out errorCode, result))
                    {
                        string[] fields = Split(value, count);
                        T parsed;
                        if (fields == null)
                            errorCode = iErrorCode.Fault2001;
                        else if (analyseReturnValue(fields, out parsed))
                            return new iResponse<T>(results, parsed);
                        else
                            errorCode = iErrorCode.Fault3001;
                    }
                    if (attempt >= RetryCount)
                        break;
                    Thread.Sleep(RetryTimeSpan);
                }
                return new iResponse<T>(results, errorCode);
            }
        }

        /// <summary>
        /// Sends the commands under <paramref name="policy"/> and returns the reply text.
        /// </summary>
        public iResponse<string> OnExecute(iPolicy policy, params string[] commands)
        {
            return OnExecute<string>(TakeText, policy, 1, commands);
        }

        /// <summary>
        /// Sends the commands and checks the reply with <paramref name="analyseReturnValue"/>,
        /// which gets the reply as its one field; a reply it rejects gives Fault3001.
        /// </summary>
        public iResponse OnExecute(AnalyseReturnValueHandler analyseReturnValue, params string[] commands)
        {
            return OnExecute(analyseReturnValue, Policy, commands);
        }

        public iResponse OnExecute(AnalyseReturnValueHandler analyseReturnValue, iPolicy policy, params string[] commands)
        {
            AnalyseReturnValueHandler<bool> check = (string[] fields, out bool accepted) =>
            {
                accepted = analyseReturnValue(fields);
                return accepted;
            };
            return OnExecute(check, policy, 1, commands);
        }

        /// <summary>
        /// Sends the commands and checks the reply against <paramref name="parameter"/> with
        /// <paramref name="analyseReturnValue"/>; a reply that does not match gives Fault3002.
        /// </summary>
        public iResponse OnExecute<T>(AnalyseReturnValueHandler_Check<T> analyseReturnValue, T parameter, params string[] commands)
        {
            return OnExecute(analyseReturnValue, parameter, 1, commands);
        }

        public iResponse OnExecute<T>(AnalyseReturnValueHandler_Check<T> analyseReturnValue, T parameter, int count, params string[] commands)
        {
            return OnExecute(analyseReturnValue, parameter, Policy, count, commands);
        }

        public iResponse OnExecute<T>(AnalyseReturnValueHandler_Check<T> analyseReturnValue, T parameter, iPolicy policy, params string[] commands)
        {
            return OnExecute(analyseReturnValue, parameter, policy, 1, commands);
        }

        public iResponse OnExecute<T>(AnalyseReturnValueHandler_Check<T> analyseReturnValue, T parameter, iPolicy policy, int count, params string[] commands)
        {
            AnalyseReturnValueHandler<bool> check = (string[] fields, out bool matched) =>
            {
                matched = analyseReturnValue(fields, parameter);
                return matched;
            };
            iResponse<bool> response = OnExecute(check, policy, count, commands);
            if (!response.IsCorrect && response.ErrorCode == iErrorCode.Fault3001)
                return new iResponse(response.Content, iErrorCode.Fault3002);
            return response;
        }

        /// <summary>
        /// Sends setting commands, then asks the error queue (<see cref="ERR()"/>) whether the
        /// instrument took them; repeated up to RetryCount + 1 times while it reports an error.
        /// </summary>
        public iResponse OnExecuteCheckError(params string[] commands)
        {
            return OnExecuteCheckError(Policy, commands);
        }

        public iResponse OnExecuteCheckError(iPolicy policy, params string[] commands)
        {
            lock (ExecuteLock)
            {
                List<iResult> results = new List<iResult>();
                iErrorCode errorCode = new iErrorCode();
                for (int attempt = 0; ; attempt++)
                {
                    iResult sent = ExetuteNonQuery(commands);
                    results.Add(sent);
                    if (sent.IsCorrect)
                    {
                        iResponse error = ERR(policy);
                        results.AddRange(error.Content);
                        if (error.IsCorrect)
                            return new iResponse(results);
                        errorCode = error.ErrorCode;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault0000;
                    }
                    if (attempt >= RetryCount)
                        break;
                    Thread.Sleep(RetryTimeSpan);
                }
                return new iResponse(results, errorCode);
            }
        }

        /// <summary>
        /// Reads the next entry of the error queue (SYST:ERR?). Correct when the instrument
        /// reports code 0 ("No error"); otherwise the error is the device code as
        /// <see cref="BaseDevice.GetDeviceErrorCode"/> describes it.
        /// </summary>
        public virtual iResponse ERR()
        {
            return ERR(Policy);
        }

        public virtual iResponse ERR(iPolicy policy)
        {
            iResult result = Execute(policy, "SYST:ERR?");
            List<iResult> results = new List<iResult> { result };
            string value;
            iErrorCode errorCode;
            if (!AnalyseResult(out value, out errorCode, result))
                return new iResponse(results, errorCode);
            string code = value.Split(',')[0].Trim();
            int number;
            if (!int.TryParse(code, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                return new iResponse(results, iErrorCode.Fault2001);
            if (number == 0)
                return new iResponse(results);
            return new iResponse(results, GetDeviceErrorCode(code));
        }

        /// <summary>
        /// Asks the instrument who it is (*IDN?): maker, model, serial number and firmware.
        /// </summary>
        public virtual iResponse<string> IDN()
        {
            return OnExecute("*IDN?");
        }

        /// <summary>
        /// Clears the status and error queue of the instrument (*CLS).
        /// </summary>
        public iResponse CLS()
        {
            iResult result = ExetuteNonQuery("*CLS");
            return new iResponse(new List<iResult> { result }, result.IsCorrect ? iErrorCode.Empty : iErrorCode.Fault0000);
        }

        private static bool TakeText(string[] fields, out string text)
        {
            text = fields[0];
            return true;
        }

        private static string[] Split(string value, int count)
        {
            if (count <= 1)
                return new[] { value };
            string[] fields = value.Split(';');
            if (fields.Length < count)
                return null;
            for (int i = 0; i < fields.Length; i++)
                fields[i] = fields[i].Trim();
            return fields;
        }
    }
}
