using Selbera.Comm.Core;

namespace Selbera.Comm.Devices.DM9200
{
    /// <summary>
    /// The DM9200 chilled-mirror dew point meter: temperature, relative humidity and dew point.
    /// The command set of the DM9200 is not in this code base, so every call is refused before
    /// anything is sent (<see cref="UnknownCommand"/>).
    /// </summary>
    public class DM9200 : SCPIBaseDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DM9200"/> class.
        /// </summary>
        public DM9200(CommSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Reads the temperature, the relative humidity and the dew point.
        /// </summary>
        public iResponse<DeviceCurrentInfo> GetCurrentData()
        {
            return UnknownCommand.Response<DeviceCurrentInfo>();
        }
    }
}
