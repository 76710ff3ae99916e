/*
 * A solution device that sets a temperature source output from a sensor type, temperature, CJC
 * mode and a fixed double value, and reports its output info.
 */
using Cal2.Device.Interfaces.Base;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.ModuleBase;
using Cal2.Device.Base.Multimeters;

namespace Cal2.Device.Interfaces.Electrics
{
    public interface ITemperatureMultiSource : ISolutionDevice
    {
        bool SetSourceOutput(UUTType sensorType, Temperature temperature, TemperatureSourceCJCMode cjcMode, double fixValue);
        TemperatureSourceOutputInfo GetTemperatureSourceOutputInfo();
    }
}
