using Selbera.Comm.Core;

namespace Selbera.Comm.Devices.ATCU
{
    /// <summary>
    /// The ATCU temperature calibrator.
    /// </summary>
    public class ATCU : ATCUBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ATCU"/> class.
        /// </summary>
        public ATCU(CommSettings settings)
            : base(settings)
        {
        }
    }
}
