using Selbera.Comm.Core;

namespace Selbera.Comm.Devices.DPG2.DPG4
{
    /// <summary>
    /// The Telveria 601 digital pressure gauge of the DPG4 line. The command set of this instrument
    /// is not in this code base, so every call is refused before anything is sent
    /// (<see cref="DPG2SCPIBase"/>).
    /// </summary>
    public class Telveria601 : DPG2SCPIBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Telveria601"/> class.
        /// </summary>
        public Telveria601(CommSettings settings)
            : base(settings)
        {
        }
    }
}
