using Selbera.Comm.Devices;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Device.Interface
{
    /// <summary>
    /// A driver of a temperature controller.
    /// </summary>
    public interface ITemperatureController
    {
        /// <summary>
        /// Sets the temperature the controller drives to.
        /// </summary>
        iResponse SetTargetTemperature(Temperature targetT);
    }
}
