/*
 * Declares scan control for a controller: switching scanning on or off, and setting and reading
 * the scan rate as a Temperature.
 */
using Selbera.Domain.Thermology;
using Selbera.Comm.Core;

namespace Selbera.Comm.Devices.FlukeTemperatureController.Interface
{
    public interface IFlukeTemperatureControllerScanRate
    {
        iResponse SetScanFunction(bool isOpen);
        iResponse SetScanRate(Temperature targetT);
        iResponse<Temperature> GetScanRate();
    }
}
