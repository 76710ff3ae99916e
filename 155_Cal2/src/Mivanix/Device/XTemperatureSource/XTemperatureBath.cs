using Mivanix.Device.Interfaces.Base;
using Mivanix.Device.Interfaces.Temperatures;
using Mivanix.MetrologyBase.Temperatures;

namespace Mivanix.Device.XTemperatureSource {
    public class XTemperatureBath : XTemperatureSourceBase, ITemperatureField {
        #region Implementation of ITemperatureField

        TemperatureFieldType ITemperatureField.DeviceType {
            get { return TemperatureFieldType.Bath; }
        }

        /// <summary>
        /// False because a bath's temperature is not fixed.
        /// </summary>
        bool ITemperatureField.IsFixedTemperatureRange {
            get { return false; }
        }

        /// <summary>
        /// Empty rather than null: callers get a range object either way, and an empty range
        /// signals the bath reports no rated range of its own.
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
