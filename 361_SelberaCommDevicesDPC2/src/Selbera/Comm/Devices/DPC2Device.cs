using Selbera.Comm.Core;
using Selbera.Comm.Devices.DPC2;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// The DPC2 documenting process calibrator.
    /// </summary>
    public class DPC2Device : DPC2Base
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DPC2Device"/> class.
        /// </summary>
        public DPC2Device(CommSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Checks that the calibrator answers: it does when its version can be read.
        /// </summary>
        public override bool Test()
        {
            return GetVersion().IsCorrect;
        }
    }
}
