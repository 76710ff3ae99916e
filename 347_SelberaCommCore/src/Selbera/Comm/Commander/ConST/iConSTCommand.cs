using System;
using System.Collections.Generic;
using System.Text;

namespace Selbera.Comm.Commander.ConST
{
    /// <summary>
    /// A ConST text command: "&lt;address&gt;:&lt;mark&gt;:&lt;command&gt;[:&lt;argument&gt;...]" followed by the
    /// terminator, e.g. "255:R:OVER" or "1:W:OUNIT:3". The device answers
    /// "&lt;address&gt;:F:&lt;command&gt;:&lt;value&gt;..." ("E" instead of "F" with an error code).
    /// </summary>
    [Serializable]
    public class iConSTCommand : iTextCommand
    {
        public iConSTCommand(int address, RWMark mark, string command, char[] postfixs, Encoding encoding, params string[] arguments)
            : this(string.Empty, false, address, mark, command, postfixs, encoding, arguments)
        {
        }

        /// <summary>
        /// A command led by <paramref name="prefix"/>, whose address goes out as the one character
        /// of that code when <paramref name="isOneCharAddress"/> is set.
        /// </summary>
        public iConSTCommand(string prefix, bool isOneCharAddress, int address, RWMark mark, string command, char[] postfixs, Encoding encoding, params string[] arguments)
            : base((prefix ?? string.Empty) + Format(isOneCharAddress, address, mark, command, arguments), postfixs, encoding)
        {
            Address = address;
            Mark = mark;
            Command = command;
            Arguments = arguments ?? new string[0];
        }

        public int Address { get; private set; }

        public RWMark Mark { get; private set; }

        /// <summary>
        /// The command word, e.g. OVER.
        /// </summary>
        public string Command { get; private set; }

        public string[] Arguments { get; private set; }

        /// <summary>
        /// The letter a mark is sent as; empty for no mark.
        /// </summary>
        public static string MarkText(RWMark mark)
        {
            switch (mark)
            {
                case RWMark.Read:
                    return "R";
                case RWMark.Invalid:
                case RWMark.UnSet:
                    return string.Empty;
                default:
                    return "W";
            }
        }

        private static string Format(bool isOneCharAddress, int address, RWMark mark, string command, string[] arguments)
        {
            List<string> fields = new List<string> { isOneCharAddress ? ((char)address).ToString() : address.ToString() };
            string markText = MarkText(mark);
            if (markText.Length > 0)
                fields.Add(markText);
            fields.Add(command ?? string.Empty);
            if (arguments != null)
                fields.AddRange(arguments);
            return string.Join(":", fields);
        }
    }
}
