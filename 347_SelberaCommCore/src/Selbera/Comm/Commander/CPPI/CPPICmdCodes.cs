using System;

namespace Selbera.Comm.Commander.CPPI
{
    /// <summary>
    /// Command codes of the CPPI frames (<see cref="iCPPICommand"/>) and the sub-codes sent in
    /// their data block.
    /// </summary>
    [Serializable]
    public enum CPPICmdCodes : ushort
    {
        /// <summary>
        /// Stands for a code the code base does not give (no caller, comment or table in it names
        /// the number).
        /// </summary>
        NotKnown = 0xFFFF,
        /// <summary>
        /// Stands for a sub-code (one byte of the data block) the code base does not give.
        /// </summary>
        NotKnownSubCode = 0xFF,
        /// <summary>
        /// The DPC's read of a stored task (task index, then the sub-code of the part asked for).
        /// Not known from the code.
        /// </summary>
        DPC_GETTASK = NotKnown,
        /// <summary>
        /// Sub-code of <see cref="DPC_GETTASK"/>: the task's calibration information. Not known
        /// from the code.
        /// </summary>
        DPC_GETTASK_INFO = NotKnownSubCode,
        /// <summary>
        /// Sub-code of <see cref="DPC_GETTASK"/>: the task's calibration data. Not known from the
        /// code.
        /// </summary>
        DPC_GETTASK_DATA = NotKnownSubCode,
        /// <summary>
        /// The DPC's write of a task (the task's information block). Not known from the code.
        /// </summary>
        DPC_SETTASK = NotKnown,
    }
}
