using Selbera.Comm.Core;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.Zoglab
{
    /// <summary>
    /// The Zoglab TM1000 multichannel thermometer. The command set of the TM1000 is not in this
    /// code base, so every call is refused before anything is sent (<see cref="UnknownCommand"/>).
    /// </summary>
    public class LorranoTM1000 : SCPIBaseDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LorranoTM1000"/> class.
        /// </summary>
        public LorranoTM1000(CommSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Reads the temperature of a channel.
        /// </summary>
        public iResponse<Temperature> GetTemperature(int channel)
        {
            return UnknownCommand.Response<Temperature>();
        }
    }
}
