using Selbera.Comm.Core;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.VaisalaHMP155
{
    /// <summary>
    /// The Vaisala HMP155 humidity and temperature probe. The command set of the HMP155 is not in
    /// this code base, so every call is refused before anything is sent (<see cref="UnknownCommand"/>).
    /// </summary>
    public class HMP155 : SCPIBaseDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HMP155"/> class.
        /// </summary>
        public HMP155(CommSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Reads the relative humidity.
        /// </summary>
        public iResponse<Humidity> GetHumidity()
        {
            return UnknownCommand.Response<Humidity>();
        }
    }
}
