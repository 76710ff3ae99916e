using Mivanix.MetrologyBase;

namespace Mivanix.Device.Interfaces.Pressure
{
    /// <summary>
    /// Pressure change rate the controller uses while driving toward a target.
    /// </summary>
    public interface IPressureControlRate
    {
        ChangeRate<Mivanix.MetrologyBase.Pressure> GetPressureControlRate();
        bool SetPressureControlRate(ChangeRate<Mivanix.MetrologyBase.Pressure> pressureChangeRate);
    }
}
