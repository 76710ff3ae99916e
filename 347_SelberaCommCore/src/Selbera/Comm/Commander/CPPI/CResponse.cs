using System;

namespace Selbera.Comm.Commander.CPPI
{
    /// <summary>
    /// The answer code a CPPI reply carries in its control byte: 0 when the instrument carried
    /// out the command, otherwise the code of its refusal.
    /// </summary>
    [Serializable]
    public enum CResponse : byte
    {
        /// <summary>
        /// No refusal: the command was carried out.
        /// </summary>
        CppiNAckNone = 0,

        /// <summary>
        /// Same as <see cref="CppiNAckNone"/>.
        /// </summary>
        Success = CppiNAckNone,
    }
}
