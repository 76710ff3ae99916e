/*
 * Adds the ITemperatureField members to the base temperature source, reporting the device as a
 * bath whose range is not fixed and whose rated and set-point ranges are empty.
 */
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;

namespace Cal2.Device.XTemperatureSource {
    public class XTemperatureBath : XTemperatureSourceBase, ITemperatureField {
        #region Implementation of ITemperatureField

        TemperatureFieldType ITemperatureField.DeviceType {
            get { return TemperatureFieldType.Bath; }
        }

        bool ITemperatureField.IsFixedTemperatureRange {
            get { return false; }
        }

        /// <summary>
        /// Neither range query reads device state; each returns the shared empty range.
        /// </summary>
        TemperatureRange ITemperatureField.GetTemperatureFieldRatedRange() {
            return TemperatureRange.Empty;
        }

        TemperatureRange ITemperatureField.GetTemperatureFieldSetPointRange() {
            return TemperatureRange.Empty;
        }

        #endregion
    }
}
