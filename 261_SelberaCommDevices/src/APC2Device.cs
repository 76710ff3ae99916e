using Selbera.Comm.Core;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// The APC2 pressure calibrator with its tasks.
    /// </summary>
    public class APC2Device : APC2Base
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="APC2Device"/> class.
        /// </summary>
        public APC2Device(CommSettings settings)
            : base(settings)
        {
        }
    }
}
