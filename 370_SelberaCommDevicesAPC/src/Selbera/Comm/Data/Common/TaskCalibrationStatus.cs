using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// Which tests of a pressure calibrator task have been run, with the codes of
    /// <see cref="Selbera.Comm.Common.Data.DataEnumeration.TestDataType"/>.
    /// </summary>
    public enum TaskCalibrationStatus
    {
        /// <summary>
        /// No test has been run (the code is an assumption: the import screens name no code for it).
        /// </summary>
        Unexecuted = -1,
        /// <summary>
        /// Only the as-found test.
        /// </summary>
        AsFounded = 0,
        /// <summary>
        /// Only the as-left test.
        /// </summary>
        AsLefted = 1,
        /// <summary>
        /// The as-found and the as-left test.
        /// </summary>
        Both = 2
    }
}
