/*
 * Bundles a temperature gauge value, the data of the standard sensor channel and a list of switch
 * channel data into one bindable object. Every setter goes through SetPropertyValue.
 */
using Cal2.MetrologyBase.Temperatures;
using Cal2.Windows.Mvvm;
using System.Collections.Generic;

namespace Cal2.Device.Base.TemperatureMultipexSwitch
{
    public class MultiSwitchCalibrationData : SimpleViewModel
    {

        Temperature _TemperatureGaugeValue;
        public Temperature TemperatureGaugeValue
        {
            get
            {
                return _TemperatureGaugeValue;
            }
            set
            {
                SetPropertyValue(ref _TemperatureGaugeValue, value, () => TemperatureGaugeValue);
            }
        }

        DataAcquisitionChannelData _StandardSensorChannelData;
        public DataAcquisitionChannelData StandardSensorChannelData
        {
            get
            {
                return _StandardSensorChannelData;
            }
            set
            {
                SetPropertyValue(ref _StandardSensorChannelData, value, () => StandardSensorChannelData);
            }
        }

        /// <summary>
        /// The constructor fills this with an empty list so callers can add entries at once. The
        /// setter still accepts a replacement.
        /// </summary>
        List<DataAcquisitionChannelData> _SwitchChannelData;
        public List<DataAcquisitionChannelData> SwitchChannelData
        {
            get
            {
                return _SwitchChannelData;
            }
            set
            {
                SetPropertyValue(ref _SwitchChannelData, value, () => SwitchChannelData);
            }
        }
        /// <summary>
        /// Assigns through the property rather than the field, so the initial list also passes
        /// through SetPropertyValue.
        /// </summary>
        public MultiSwitchCalibrationData()
        {
            SwitchChannelData = new List<DataAcquisitionChannelData>();
        }
    }
}
