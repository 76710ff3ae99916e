using System;
using System.Text;

namespace Selbera.Comm.Commander
{
    /// <summary>
    /// One or more SCPI commands sent as one message: joined with ';' (the SCPI separator) and
    /// followed by the terminator.
    /// </summary>
    [Serializable]
    public class iSCPICommand : iTextCommand
    {
        public iSCPICommand(char[] postfixs, Encoding encoding, params string[] commands)
            : base(Join(commands), postfixs, encoding)
        {
            Commands = commands ?? new string[0];
        }

        /// <summary>
        /// Commands terminated by a line feed, the SCPI default.
        /// </summary>
        public iSCPICommand(Encoding encoding, params string[] commands)
            : this(new[] { '\n' }, encoding, commands)
        {
        }

        /// <summary>
        /// The single commands.
        /// </summary>
        public string[] Commands { get; private set; }

        private static string Join(string[] commands)
        {
            return commands == null ? string.Empty : string.Join(";", commands);
        }
    }
}
