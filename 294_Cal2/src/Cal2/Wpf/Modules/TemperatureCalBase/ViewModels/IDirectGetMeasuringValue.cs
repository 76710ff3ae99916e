/*
 * Declares one call that returns a measuring value as a PhysicalQuantity.
 */
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public interface IDirectGetMeasuringValue
    {
        PhysicalQuantity DirectGetMeasuringValue();
    }
}
