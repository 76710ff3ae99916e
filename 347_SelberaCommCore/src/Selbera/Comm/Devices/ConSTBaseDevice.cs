using System;
using System.Collections.Generic;
using System.Threading;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Commander.ConST;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Driver base for instruments that speak the ConST text protocol. A command goes out as
    /// "&lt;address&gt;:&lt;R|W&gt;:&lt;command&gt;[:&lt;argument&gt;...]" ended by <see cref="CmdPostfixs"/> (NUL by
    /// default); the reply is "&lt;address&gt;:&lt;flag&gt;:&lt;command&gt;:&lt;value&gt;...", flag "F" for an answer
    /// and "E" for a device error whose code is the first value.
    /// </summary>
    [Serializable]
    public class ConSTBaseDevice : BaseDevice
    {
        public ConSTBaseDevice(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        public ConSTBaseDevice(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        public ConSTBaseDevice(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        public ConSTBaseDevice(string serialPortName, DefaultDeviceCommSettings defaultSettings)
            : base(serialPortName, defaultSettings)
        {
        }

        public ConSTBaseDevice(ushort vid, ushort pid)
            : base(vid, pid, null)
        {
        }

        public ConSTBaseDevice(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
        }

        public ConSTBaseDevice(CommSettings settings)
            : base(settings)
        {
        }

        public ConSTBaseDevice(ICommClient commInstance)
            : base(commInstance)
        {
        }

        /// <summary>
        /// The device address put at the start of each command; 255 reaches any address.
        /// </summary>
        public int Address { get; set; } = 255;

        /// <summary>
        /// The characters that end each command.
        /// </summary>
        public char[] CmdPostfixs { get; set; } = new char[1];

        /// <summary>
        /// Text sent before each command; none by default.
        /// </summary>
        public string Prefix { get; set; } = string.Empty;

        /// <summary>
        /// Whether the address goes out as the one character of its code instead of as a number.
        /// </summary>
        public bool IsOneCharAddress { get; set; }

        /// <summary>
        /// Sends the command with the mark and arguments and returns the reply; a
        /// <see cref="RWMark.SetNoReturn"/> command is sent without waiting for one.
        /// </summary>
        public iResult Execute(RWMark mark, string command, params string[] arguments)
        {
            return Execute(Policy, Address, mark, command, arguments);
        }

        public iResult Execute(iPolicy policy, RWMark mark, string command, params string[] arguments)
        {
            return Execute(policy, Address, mark, command, arguments);
        }

        /// <summary>
        /// As <see cref="Execute(RWMark, string, string[])"/>, to the given address.
        /// </summary>
        public iResult Execute(int address, RWMark mark, string command, params string[] arguments)
        {
            return Execute(Policy, address, mark, command, arguments);
        }

        /// <summary>
        /// As <see cref="Execute(int, RWMark, string, string[])"/>, ended by the given characters
        /// instead of <see cref="CmdPostfixs"/>.
        /// </summary>
        public iResult Execute(int address, RWMark mark, string command, char[] cmdPostfixs, params string[] arguments)
        {
            return Execute(Policy, address, mark, command, cmdPostfixs, arguments);
        }

        private iResult Execute(iPolicy policy, int address, RWMark mark, string command, string[] arguments)
        {
            return Execute(policy, address, mark, command, CmdPostfixs, arguments);
        }

        private iResult Execute(iPolicy policy, int address, RWMark mark, string command, char[] cmdPostfixs, string[] arguments)
        {
            iConSTCommand frame = new iConSTCommand(Prefix, IsOneCharAddress, address, mark, command, cmdPostfixs,
                CommInstance == null ? null : CommInstance.Settings.Encoding, arguments);
            if (mark == RWMark.SetNoReturn)
                return ExetuteNonQuery(frame);
            return Execute(frame, policy);
        }

        /// <summary>
        /// Sends a command given as whole text, ended by <see cref="CmdPostfixs"/>, without waiting
        /// for a reply.
        /// </summary>
        public iResult ExetuteNonQuery(string command)
        {
            return ExetuteNonQuery(new iTextCommand(command, CmdPostfixs, CommInstance == null ? null : CommInstance.Settings.Encoding));
        }

        /// <summary>
        /// The value of a one-value reply: the fourth field of "address:F:command:value".
        /// </summary>
        public bool AnalyseResult(out string response, out iErrorCode errorCode, iResult result, string command)
        {
            return AnalyseResult(out response, out errorCode, result, command, 4, 3);
        }

        /// <summary>
        /// Checks a reply to <paramref name="command"/> and takes the field at
        /// <paramref name="statusIndex"/>. No reply gives Fault0000, fewer than
        /// <paramref name="cmdWordsCount_ID"/> fields Fault2001, another command word Fault2002,
        /// an empty field Fault2003, a reply that only echoes the command Fault2004, an unknown
        /// flag Fault2005 and an "E" flag the device error of the code it carries.
        /// </summary>
        public bool AnalyseResult(out string response, out iErrorCode errorCode, iResult result, string command, int cmdWordsCount_ID, int statusIndex)
        {
            response = string.Empty;
            string[] fields;
            if (!Check(out fields, out errorCode, result, null, command, cmdWordsCount_ID, statusIndex, 1))
                return false;
            response = fields[statusIndex];
            return true;
        }

        /// <summary>
        /// The value field (the fourth) of a reply that needs at least
        /// <paramref name="cmdWordsCount_ID"/> fields.
        /// </summary>
        public bool AnalyseResult(out string response, out iErrorCode errorCode, iResult result, string command, int cmdWordsCount_ID)
        {
            return AnalyseResult(out response, out errorCode, result, command, cmdWordsCount_ID, 3);
        }

        /// <summary>
        /// As <see cref="AnalyseResult(out string, out iErrorCode, iResult, string, int, int)"/>,
        /// taking <paramref name="contentStartIndex"/> fields from <paramref name="statusIndex"/>
        /// on (e.g. value and unit).
        /// </summary>
        public bool AnalyseResult(out string[] response, out iErrorCode errorCode, iResult result, string command, int cmdWordsCount_ID, int statusIndex, int contentStartIndex)
        {
            response = new string[0];
            string[] fields;
            if (!Check(out fields, out errorCode, result, null, command, cmdWordsCount_ID, statusIndex, contentStartIndex))
                return false;
            response = Take(fields, statusIndex, contentStartIndex);
            return true;
        }

        /// <summary>
        /// For devices behind a wireless gateway: the reply starts with the device's MAC,
        /// "mac:address:F:command:value"; a reply of another device gives Fault2002.
        /// </summary>
        public bool AnalyseResult(ref string response, ref iErrorCode errorCode, iResult result, string mac, string command, int cmdWordsCount_ID, int statusIndex)
        {
            string[] fields;
            if (!Check(out fields, out errorCode, result, mac, command, cmdWordsCount_ID, statusIndex, 1))
                return false;
            response = fields[statusIndex];
            return true;
        }

        public bool AnalyseResult(ref string[] response, ref iErrorCode errorCode, iResult result, string mac, string command, int cmdWordsCount_ID, int startIndex, int valueCount)
        {
            string[] fields;
            if (!Check(out fields, out errorCode, result, mac, command, cmdWordsCount_ID, startIndex, valueCount))
                return false;
            response = Take(fields, startIndex, valueCount);
            return true;
        }

        /// <summary>
        /// For replies whose values are split by other characters as well (e.g. ':' and ';'):
        /// checks the reply as the other overloads do, splitting on <paramref name="sep"/>, and
        /// takes up to <paramref name="content"/> values from the fourth field on.
        /// </summary>
        public bool AnalyseResult(ref string[] response, ref iErrorCode errorCode, iResult result, string command, int content, char[] sep)
        {
            string[] fields;
            if (!Check(out fields, out errorCode, result, null, command, 4, 3, 1, sep))
                return false;
            response = Take(fields, 3, content);
            return true;
        }

        /// <summary>
        /// Reads a value: sends the command with a read mark, checks the reply as
        /// <see cref="AnalyseResult(out string, out iErrorCode, iResult, string, int, int)"/>
        /// does and returns the value field; up to RetryCount + 1 tries.
        /// </summary>
        public iResponse<string> OnExecute(string command, int cmdWordsCount_ID)
        {
            return OnExecute(command, cmdWordsCount_ID, 3);
        }

        public iResponse<string> OnExecute(string command, int cmdWordsCount_ID, int statusIndex)
        {
            AnalyseReturnValueHandler<string> first = (string[] values, out string value) =>
            {
                value = values[0];
                return true;
            };
            return OnExecute(first, RWMark.Read, command, cmdWordsCount_ID, statusIndex, 1);
        }

        /// <summary>
        /// Reads a value and turns the fields from the fourth on into it with
        /// <paramref name="analyseReturnValue"/>; the reply needs at least
        /// <paramref name="cmdWordsCount_ID"/> fields.
        /// </summary>
        public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler<T> analyseReturnValue, string command, int cmdWordsCount_ID, params string[] arguments)
        {
            return OnExecute(analyseReturnValue, RWMark.Read, command, cmdWordsCount_ID, 3, -1, arguments);
        }

        /// <summary>
        /// As above, with the values from <paramref name="startIndex"/> on.
        /// </summary>
        public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler<T> analyseReturnValue, string command, int cmdWordsCount_ID, int startIndex, params string[] arguments)
        {
            return OnExecute(analyseReturnValue, RWMark.Read, command, cmdWordsCount_ID, startIndex, -1, arguments);
        }

        /// <summary>
        /// As above, with <paramref name="valueCount"/> values from <paramref name="startIndex"/>.
        /// </summary>
        public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler<T> analyseReturnValue, string command, int cmdWordsCount_ID, int startIndex, int valueCount, params string[] arguments)
        {
            return OnExecute(analyseReturnValue, RWMark.Read, command, cmdWordsCount_ID, startIndex, valueCount, arguments);
        }

        /// <summary>
        /// Sends the command with <paramref name="mark"/> and turns the fields from the fourth on
        /// into the value.
        /// </summary>
        public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler<T> analyseReturnValue, RWMark mark, string command, int cmdWordsCount_ID)
        {
            return OnExecute(analyseReturnValue, mark, command, cmdWordsCount_ID, 3, -1);
        }

        public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler<T> analyseReturnValue, RWMark mark, string command, int cmdWordsCount_ID, int startIndex, params string[] arguments)
        {
            return OnExecute(analyseReturnValue, mark, command, cmdWordsCount_ID, startIndex, -1, arguments);
        }

        /// <summary>
        /// Sends the command with <paramref name="mark"/> and checks the values from
        /// <paramref name="startIndex"/> on with <paramref name="analyseReturnValue"/> (Fault3001
        /// when it rejects them); up to RetryCount + 1 tries.
        /// </summary>
        public iResponse OnExecute(AnalyseReturnValueHandler analyseReturnValue, RWMark mark, string command, int cmdWordsCount_ID, int startIndex, params string[] arguments)
        {
            AnalyseReturnValueHandler<bool> check = (string[] values, out bool accepted) =>
            {
                accepted = analyseReturnValue(values);
                return accepted;
            };
            return OnExecute(check, mark, command, cmdWordsCount_ID, startIndex, -1, arguments);
        }

        /// <summary>
        /// Sends the command with <paramref name="mark"/> up to RetryCount + 1 times, waiting
        /// RetryTimeSpan ms between tries, until the reply checks out and
        /// <paramref name="analyseReturnValue"/> accepts its values (Fault3001 when it does not);
        /// <paramref name="valueCount"/> -1 takes every field from <paramref name="startIndex"/> on.
        /// </summary>
        public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler<T> analyseReturnValue, RWMark mark, string command, int cmdWordsCount_ID, int startIndex, int valueCount, params string[] arguments)
        {
            lock (ExecuteLock)
            {
                List<iResult> results = new List<iResult>();
                iErrorCode errorCode = new iErrorCode();
                string word = CommandWord(command);
                for (int attempt = 0; ; attempt++)
                {
                    iResult result = Execute(mark, command, arguments);
                    results.Add(result);
                    string[] fields;
                    if (Check(out fields, out errorCode, result, null, word, cmdWordsCount_ID, startIndex, Math.Max(1, valueCount)))
                    {
                        T value;
                        if (analyseReturnValue(Take(fields, startIndex, valueCount), out value))
                            return new iResponse<T>(results, value);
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
        /// Calibrates the lower point of the pressure range at the given standard pressure. The
        /// ConST base holds no command for it: a gauge that can be calibrated overrides it.
        /// </summary>
        public virtual iResponse PCal_CalLower(Pressure p)
        {
            return NoCommand();
        }

        /// <summary>
        /// Calibrates the middle point of the pressure range; see <see cref="PCal_CalLower"/>.
        /// </summary>
        public virtual iResponse PCal_CalMiddle(Pressure p)
        {
            return NoCommand();
        }

        /// <summary>
        /// Calibrates the upper point of the pressure range; see <see cref="PCal_CalLower"/>.
        /// </summary>
        public virtual iResponse PCal_CalUpper(Pressure p)
        {
            return NoCommand();
        }

        /// <summary>
        /// Writes and saves a whole set of calibration points; the ConST base holds no command
        /// for it.
        /// </summary>
        public virtual iResponse PCal_SetAllCal(List<Data.DPGW.PressureCalData> calDataList)
        {
            return NoCommand();
        }

        /// <summary>
        /// Reads the calibration data of one point; the ConST base holds no command for it.
        /// </summary>
        public virtual iResponse<Data.DPGW.PressureCalData> PCal_GetOneData(PressureCalItem item)
        {
            return new iResponse<Data.DPGW.PressureCalData>(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Moves the device to another pressure range; the ConST base holds no command for it.
        /// </summary>
        public virtual iResponse ChangeToNewPressureRange(PressureRange range)
        {
            return NoCommand();
        }

        /// <summary>
        /// Turns on an offset of the given value on the reading; the ConST base holds no command
        /// for it.
        /// </summary>
        public virtual iResponse SetOffset(double value)
        {
            return NoCommand();
        }

        /// <summary>
        /// Turns the offset off; the ConST base holds no command for it.
        /// </summary>
        public virtual iResponse CloseOffset()
        {
            return NoCommand();
        }

        /// <summary>
        /// Correct when the offset is on; the ConST base holds no command for it.
        /// </summary>
        public virtual iResponse GetOffsetState()
        {
            return NoCommand();
        }

        /// <summary>
        /// The answer of a call this device holds no command for: nothing is sent (Fault6000).
        /// </summary>
        private static iResponse NoCommand()
        {
            return new iResponse(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// The command word of a command with inline arguments, e.g. "OCONT" of "OCONT:3".
        /// </summary>
        private static string CommandWord(string command)
        {
            if (command == null)
                return string.Empty;
            int colon = command.IndexOf(':');
            return colon < 0 ? command : command.Substring(0, colon);
        }

        private bool Check(out string[] fields, out iErrorCode errorCode, iResult result, string mac, string command, int wordsCount, int startIndex, int valueCount, params char[] separators)
        {
            fields = new string[0];
            errorCode = new iErrorCode();
            if (result == null || !result.IsCorrect)
            {
                errorCode = iErrorCode.Fault0000;
                return false;
            }
            string text = result.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "");
            fields = text.Split(separators.Length == 0 ? new[] { ':' } : separators);
            int offset = 0;
            if (mac != null)
            {
                if (fields.Length == 0 || fields[0] != mac)
                {
                    errorCode = iErrorCode.Fault2002;
                    return false;
                }
                offset = 1;
            }
            if (fields.Length < offset + 3)
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }
            string word = CommandWord(command);
            if (fields[offset + 2] != word)
            {
                errorCode = iErrorCode.Fault2002;
                return false;
            }
            string flag = fields[offset + 1];
            if (flag == "E")
            {
                errorCode = GetDeviceErrorCode(fields.Length > offset + 3 ? fields[offset + 3] : string.Empty);
                return false;
            }
            if (flag != "F")
            {
                errorCode = text == (result.Command == null ? null : result.Command.ToString()) ? iErrorCode.Fault2004 : iErrorCode.Fault2005;
                return false;
            }
            // The field count is checked once the reply is known to carry values: an "E" reply
            // holds only its error code.
            if (fields.Length < Math.Max(wordsCount, startIndex + Math.Max(1, valueCount)))
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }
            if (fields[startIndex].Length == 0)
            {
                errorCode = iErrorCode.Fault2003;
                return false;
            }
            return true;
        }

        private static string[] Take(string[] fields, int startIndex, int valueCount)
        {
            int count = valueCount < 0 ? fields.Length - startIndex : Math.Min(valueCount, fields.Length - startIndex);
            string[] values = new string[Math.Max(0, count)];
            Array.Copy(fields, startIndex, values, 0, values.Length);
            return values;
        }
    }
}
