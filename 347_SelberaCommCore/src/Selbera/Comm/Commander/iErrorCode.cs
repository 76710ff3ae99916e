using System;

namespace Selbera.Comm.Commander
{
    /// <summary>
    /// The error a device call ended with: a code and a description. <see cref="Empty"/> (also what
    /// <c>new iErrorCode()</c> gives) means no error. The FaultNNNN instances are the codes the
    /// drivers share; drivers make their own for device-specific codes.
    /// </summary>
    [Serializable]
    public class iErrorCode
    {
        /// <summary>No error.</summary>
        public static readonly iErrorCode Empty = new iErrorCode();
        /// <summary>No reply, or an empty one: the exchange itself failed.</summary>
        public static readonly iErrorCode Fault0000 = new iErrorCode("0000", "No reply from the device");
        /// <summary>A reply came but could not be read (missing or empty field).</summary>
        public static readonly iErrorCode Fault2001 = new iErrorCode("2001", "The reply could not be read");
        /// <summary>The reply does not belong to the command (wrong prefix or echo).</summary>
        public static readonly iErrorCode Fault2002 = new iErrorCode("2002", "The reply does not match the command");
        /// <summary>A value in the reply could not be parsed.</summary>
        public static readonly iErrorCode Fault2003 = new iErrorCode("2003", "A value in the reply could not be parsed");
        /// <summary>The reply is incomplete.</summary>
        public static readonly iErrorCode Fault2004 = new iErrorCode("2004", "The reply is incomplete");
        /// <summary>The unit in the reply is not known.</summary>
        public static readonly iErrorCode Fault2005 = new iErrorCode("2005", "The unit in the reply is not known");
        /// <summary>A parameter is out of its range.</summary>
        public static readonly iErrorCode Fault2011 = new iErrorCode("2011", "Parameter error");
        /// <summary>The device reports a state that does not allow the command.</summary>
        public static readonly iErrorCode Fault2021 = new iErrorCode("2021", "The device state does not allow the command");
        /// <summary>The reply could not be analysed.</summary>
        public static readonly iErrorCode Fault3001 = new iErrorCode("3001", "The reply could not be analysed");
        /// <summary>The device refused the command.</summary>
        public static readonly iErrorCode Fault3002 = new iErrorCode("3002", "The device refused the command");
        /// <summary>The device answered, but is not in the state asked about.</summary>
        public static readonly iErrorCode Fault3003 = new iErrorCode("3003", "The device is not in the expected state");
        /// <summary>Every attempt failed.</summary>
        public static readonly iErrorCode Fault3004 = new iErrorCode("3004", "Every attempt failed");
        /// <summary>An argument is not valid; nothing was sent.</summary>
        public static readonly iErrorCode Fault4000 = new iErrorCode("4000", "Invalid argument");
        /// <summary>The value read back differs from the value written.</summary>
        public static readonly iErrorCode Fault5000 = new iErrorCode("5000", "The value read back differs from the value written");
        /// <summary>There was no command to send.</summary>
        public static readonly iErrorCode Fault6000 = new iErrorCode("6000", "No command");
        /// <summary>The reply is too short or malformed.</summary>
        public static readonly iErrorCode Fault9000 = new iErrorCode("9000", "Malformed reply");

        /// <summary>
        /// No error.
        /// </summary>
        public iErrorCode()
            : this(string.Empty, string.Empty)
        {
        }

        public iErrorCode(string code)
            : this(code, string.Empty)
        {
        }

        public iErrorCode(string code, string description)
        {
            Code = code ?? string.Empty;
            Description = description ?? string.Empty;
        }

        /// <summary>
        /// The code; empty for no error.
        /// </summary>
        public string Code { get; private set; }

        /// <summary>
        /// What the code means.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// True when this is no error: neither a code nor a description.
        /// </summary>
        public bool IsEmpty()
        {
            return Code.Length == 0 && Description.Length == 0;
        }

        public override bool Equals(object obj)
        {
            iErrorCode other = obj as iErrorCode;
            return !ReferenceEquals(other, null) && other.Code == Code && other.Description == Description;
        }

        public override int GetHashCode()
        {
            return Code.GetHashCode() ^ Description.GetHashCode();
        }

        public static bool operator ==(iErrorCode a, iErrorCode b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return false;
            return a.Equals(b);
        }

        public static bool operator !=(iErrorCode a, iErrorCode b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            if (IsEmpty())
                return string.Empty;
            if (Description.Length == 0)
                return Code;
            if (Code.Length == 0)
                return Description;
            return Code + ": " + Description;
        }
    }
}
