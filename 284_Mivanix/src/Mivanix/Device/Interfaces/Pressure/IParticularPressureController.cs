using Mivanix.MetrologyBase;

namespace Mivanix.Device.Interfaces.Pressure
{
    /// <summary>
    /// Controller with selectable work modes.
    /// </summary>
    public interface IParticularPressureController : IPressureController
    {
        bool SetWorkMode(WorkMode mode);
    }
}
