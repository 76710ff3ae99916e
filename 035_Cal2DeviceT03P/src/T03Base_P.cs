using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.T03;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Comm.Devices;

namespace Cal2.Device.T03_P
{
    /// <summary>
    /// Base of the T03 baths of this part: the T03 base, where each model says whether it takes
    /// external control and how it sends a target temperature.
    /// </summary>
    public abstract class T03Base_P : T03Base, ITemperatureController
    {
        /// <summary>
        /// Whether the bath can be controlled through an external probe; as the T03 base, no.
        /// </summary>
        protected virtual bool IsSupportExternalControlTemperature()
        {
            return false;
        }

        /// <summary>
        /// Sends the target temperature; as the T03 base, within a limit of 1000 in the target's
        /// unit.
        /// </summary>
        protected virtual bool SetTargetTemperautureWithinLimit(Temperature t)
        {
            iResponse response = this._DeviceCommInstance.SetTargetTemperatureWithinLimit(new Selbera.Domain.Thermology.Temperature(t.Value, t.Unit), new Selbera.Domain.Thermology.Temperature(1000, t.Unit));
            return response.IsCorrect;
        }

        bool ITemperatureController.SupportExternalControlTemperature
        {
            get { return IsSupportExternalControlTemperature(); }
        }

        bool ITemperatureController.SetTargetTemperature(Temperature t)
        {
            return SetTargetTemperautureWithinLimit(t);
        }
    }
}
