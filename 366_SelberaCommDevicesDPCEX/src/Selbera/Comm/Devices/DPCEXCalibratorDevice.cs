using Selbera.Comm.Core;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// The DPC-EX in calibrator mode. Its command set is not in the code base, so every call is refused
    /// before anything is sent (<see cref="UnknownCommand"/>); it adds nothing to <see cref="DPCEXBase"/>.
    /// </summary>
    public class DPCEXCalibratorDevice : DPCEXBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DPCEXCalibratorDevice"/> class.
        /// </summary>
        public DPCEXCalibratorDevice(CommSettings settings)
            : base(settings)
        {
        }
    }
}
