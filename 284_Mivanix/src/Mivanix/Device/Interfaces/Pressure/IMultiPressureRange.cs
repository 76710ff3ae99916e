/*
 * One call, with no arguments, that returns the device's MultiPressureRange.
 */
using Cal2.MetrologyBase;

namespace Cal2.Device.Interfaces.Pressure
{
    public interface IMultiPressureRange
    {
        MultiPressureRange GetMultiPressureRange();
    }
}
