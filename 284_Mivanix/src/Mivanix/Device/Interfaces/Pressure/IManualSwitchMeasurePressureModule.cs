/*
 * Reads and lists switchable measure modules and selects one. GetMultiMeasureModule returns a
 * separate PressureModuleInfo list.
 */
using System.Collections.Generic;
using Cal2.MetrologyBase;

namespace Cal2.Device.Interfaces.Pressure
{
    public interface IManualSwitchMeasurePressureModule
    {
        SwitchableMeasureModuleInfo GetCurrentMeasureModuleInfo();
        List<SwitchableMeasureModuleInfo> GetMeasureModulesInfo();
        bool SetMeasureModule(SwitchableMeasureModuleInfo module);

        List<PressureModuleInfo> GetMultiMeasureModule();
    }
}
