using Selbera.Comm.Core;
using Selbera.Comm.Devices.DPG2;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// The DPG3 digital pressure gauge, which the P26 adapters open and drive through the DPG2
    /// calls. The command set of the DPG3 is not in this code base, so every call is refused
    /// before anything is sent (<see cref="DPG2SCPIBase"/>).
    /// </summary>
    public class DPG3SCPI : DPG2SCPIBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DPG3SCPI"/> class.
        /// </summary>
        public DPG3SCPI(CommSettings settings)
            : base(settings)
        {
        }
    }
}
