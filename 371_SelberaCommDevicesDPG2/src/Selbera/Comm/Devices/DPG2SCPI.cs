using Selbera.Comm.Core;
using Selbera.Comm.Devices.DPG2;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// The DPG2 digital pressure gauge. The command set of the DPG2 is not in this code base, so
    /// every call is refused before anything is sent (<see cref="DPG2SCPIBase"/>).
    /// </summary>
    public class DPG2SCPI : DPG2SCPIBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DPG2SCPI"/> class.
        /// </summary>
        public DPG2SCPI(CommSettings settings)
            : base(settings)
        {
        }
    }
}
