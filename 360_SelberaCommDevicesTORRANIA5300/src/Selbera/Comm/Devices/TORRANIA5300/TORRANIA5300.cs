using Selbera.Comm.Core;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.TORRANIA5300
{
    /// <summary>
    /// The TORRANIA5300 dew point generator: target and current dew point, and cooling. The command
    /// set of the TORRANIA5300 is not in this code base, so every call is refused before anything is
    /// sent (<see cref="UnknownCommand"/>).
    /// </summary>
    public class TORRANIA5300 : SCPIBaseDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TORRANIA5300"/> class.
        /// </summary>
        public TORRANIA5300(CommSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Reads the current dew point.
        /// </summary>
        public iResponse<Temperature> GetCurDew()
        {
            return UnknownCommand.Response<Temperature>();
        }

        /// <summary>
        /// Reads the target dew point.
        /// </summary>
        public iResponse<Temperature> GetTargetDew()
        {
            return UnknownCommand.Response<Temperature>();
        }

        /// <summary>
        /// Sets the target dew point.
        /// </summary>
        public iResponse SetTargetDewpoint(Temperature dewpoint)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches cooling on or off.
        /// </summary>
        public iResponse SetCoolStatus(bool on)
        {
            return UnknownCommand.Response();
        }
    }
}
