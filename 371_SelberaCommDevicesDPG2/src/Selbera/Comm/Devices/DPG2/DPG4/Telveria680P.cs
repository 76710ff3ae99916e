using Selbera.Comm.Core;

namespace Selbera.Comm.Devices.DPG2.DPG4
{
    /// <summary>
    /// The Telveria 680P digital pressure gauge of the DPG4 line. The command set of this instrument
    /// is not in this code base, so every call is refused before anything is sent
    /// (<see cref="DPG2SCPIBase"/>).
    /// </summary>
    public class Telveria680P : DPG2SCPIBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Telveria680P"/> class.
        /// </summary>
        public Telveria680P(CommSettings settings)
            : base(settings)
        {
        }
    }
}
