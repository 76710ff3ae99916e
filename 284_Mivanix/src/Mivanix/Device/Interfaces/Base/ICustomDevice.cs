/*
 * Declares a device that holds an XDeviceConfig and a script contract, which can be loaded from a
 * config, checked, read and unloaded.
 */
using Cal2.Device.Base;

namespace Cal2.Device.Interfaces.Base
{
    public interface ICustomDevice
    {
        XDeviceConfig DeviceConfig { get; set; }

        bool LoadedScriptContract { get; }

        XDeviceScriptContract ScriptContract { get; }

        bool LoadScriptContract(XDeviceConfig userDeviceConfig);

        void UnloadScriptContract();
    }
}
