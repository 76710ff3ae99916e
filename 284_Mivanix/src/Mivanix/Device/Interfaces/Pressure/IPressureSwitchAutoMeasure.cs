/*
 * Sets a PressureRange for switch auto-measure and starts or stops it, with a separate StopNarrow
 * variant.
 */
using Cal2.MetrologyBase;

namespace Cal2.Device.Interfaces.Pressure
{
    public interface IPressureSwitchAutoMeasure
    {
        bool SetSwitchPressureRange(PressureRange range);

        bool SetSwitchAutoMeasureStop();

        bool SetSwitchAutoMeasureStart();

        bool SetSwitchAutoMeasureStopNarrow();
    }
}
