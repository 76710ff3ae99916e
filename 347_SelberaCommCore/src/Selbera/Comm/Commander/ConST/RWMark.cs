using System;

namespace Selbera.Comm.Commander.ConST
{
    /// <summary>
    /// The access mark of a ConST command frame "&lt;address&gt;:&lt;mark&gt;:&lt;command&gt;[:&lt;argument&gt;...]":
    /// read marks go out as "R", write marks as "W". The write marks differ in how the reply is
    /// handled (checked, not checked, none awaited); <see cref="Invalid"/> and
    /// <see cref="UnSet"/> send the frame without a mark.
    /// </summary>
    [Serializable]
    public enum RWMark
    {
        /// <summary>No mark in the frame.</summary>
        Invalid,
        /// <summary>No mark in the frame.</summary>
        UnSet,
        /// <summary>Read ("R").</summary>
        Read,
        /// <summary>Write ("W"); the reply is checked.</summary>
        Write,
        /// <summary>Write ("W") of a command that also answers with data.</summary>
        ReadWrite,
        /// <summary>Write ("W") that runs an action on the device.</summary>
        Execute,
        /// <summary>Write ("W") of data.</summary>
        DataWrite,
        /// <summary>Write ("W") with no reply awaited.</summary>
        SetNoReturn,
        /// <summary>Write ("W") whose reply is not checked.</summary>
        SetWithoutCheck,
        /// <summary>Same as <see cref="Read"/>.</summary>
        R = Read,
        /// <summary>Same as <see cref="Read"/>.</summary>
        RD = Read,
        /// <summary>Same as <see cref="Read"/>.</summary>
        READ = Read,
        /// <summary>Same as <see cref="Read"/>.</summary>
        read_mark = Read,
        /// <summary>Same as <see cref="Write"/>.</summary>
        W = Write,
        /// <summary>Same as <see cref="Write"/>.</summary>
        write_mark = Write,
        /// <summary>Same as <see cref="ReadWrite"/>.</summary>
        READ_WRITE = ReadWrite,
    }
}
