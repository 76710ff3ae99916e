/*
 * Furnace variant of the Jaldatro3002 system. It takes all communication, channel switching and
 * controller commands from the base class. It changes only the controller type that those commands
 * send and the fixed temperature ranges it reports through ITemperatureField.
 */
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Base.Multimeters;
using Selbera.Comm.Devices.Cspmk;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Device.Interfaces.Base;
using Selbera.Domain.Thermology;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.Device.BRILALIO.Temperatures
{
    [ConfigurableDeviceAttribute("6531")]
    public class Jaldatro3002FurnaceSystem : Jaldatro3002SystemBase, ITemperatureField, ISolutionDevice
    {
        /// <summary>
        /// 测温仪的类型
        /// </summary>
        protected override TemperatureControllerType TempControllerType
        {
            // The base-class standby and set-point commands pass this value, so they address the
            // furnace controller.
            get { return TemperatureControllerType.Furnace; }
        }

        #region ITemperatureField 成员

        TemperatureFieldType ITemperatureField.DeviceType
        {
            get { return TemperatureFieldType.FurnaceHA300C1200C; }
        }

        bool ITemperatureField.IsFixedTemperatureRange
        {
            get { return true; }
        }

        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange()
        {
            // The rated range is 300 to 1205 °C. The set-point range below is 0 to 1215 °C, so a
            // target may go 10 degrees above the rated top.
            return new TemperatureRange(300, 1205, TemperatureUnit.C);
        }

        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange()
        {
            return new TemperatureRange(0, 1215, TemperatureUnit.C);
        }
        #endregion

    }
}
