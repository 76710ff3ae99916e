/*
 * Marks a temperature source as a dry-well field. It reports DryWell as its field type, empty
 * rated and set-point ranges and a non-fixed range, and takes all device and communication
 * behaviour from XTemperatureSourceBase.
 */
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;

namespace Cal2.Device.XTemperatureSource
{
    public class XTemperatureDryWell : XTemperatureSourceBase, ITemperatureField
    {
        #region ITemperatureField 成员

        TemperatureFieldType ITemperatureField.DeviceType
        {
            get { return TemperatureFieldType.DryWell; }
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
