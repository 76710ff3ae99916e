using Selbera.Comm.Core;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// The ATCU temperature calibrator (device ID "UTC"), the driver the T01U ATCU adapters
    /// create; its calls are those of <see cref="ATCUBase"/>, as the RTC's are.
    /// </summary>
    public class UTC : ATCUBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UTC"/> class.
        /// </summary>
        public UTC(CommSettings settings)
            : base(settings)
        {
        }
    }
}
