/*
 * Furnace counterpart of the dry-well class. It reports Furnace as its ITemperatureField type,
 * TemperatureRange.Empty for both rated and set-point ranges and a non-fixed range, and inherits
 * every device, communication and script call from XTemperatureSourceBase.
 */
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase;

namespace Cal2.Device.XTemperatureSource
{
    public class XTemperatureFurnace : XTemperatureSourceBase, ITemperatureField 
    {
        #region ITemperatureField 成员

        TemperatureFieldType ITemperatureField.DeviceType
        {
            get { return TemperatureFieldType.Furnace; }
        }

        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange()
        {
            return TemperatureRange.Empty;
        }

        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange()
        {
            return TemperatureRange.Empty;
        }

        bool ITemperatureField.IsFixedTemperatureRange
        {
            get { return false; }
        }
        #endregion
    }
}
