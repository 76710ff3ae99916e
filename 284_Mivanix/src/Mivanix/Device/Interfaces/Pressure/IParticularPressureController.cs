/*
 * A pressure controller that can also switch its WorkMode.
 */
using Cal2.MetrologyBase;

namespace Cal2.Device.Interfaces.Pressure
{
    public interface IParticularPressureController : IPressureController
    {
        bool SetWorkMode(WorkMode mode);
    }
}
