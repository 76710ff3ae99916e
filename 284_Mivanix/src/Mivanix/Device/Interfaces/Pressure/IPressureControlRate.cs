/*
 * Gets and sets the pressure control rate as a ChangeRate of Pressure.
 */
using Cal2.MetrologyBase;

namespace Cal2.Device.Interfaces.Pressure
{
    public interface IPressureControlRate
    {
        ChangeRate<Cal2.MetrologyBase.Pressure> GetPressureControlRate();
        bool SetPressureControlRate(ChangeRate<Cal2.MetrologyBase.Pressure> pressureChangeRate);
    }
}
