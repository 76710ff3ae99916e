/*
 * A dialog view model for the environment alarm settings: an on/off flag plus lower and upper
 * bounds for humidity, atmosphere and temperature. The constructor fills every property from the
 * caller's values, and each property setter goes through SetPropertyValue so bound controls see
 * changes. OK and Cancel both close the dialog through RaiseCloseRequest, differing only in the
 * true or false they pass. Neither command stores or checks the values here, and nothing compares
 * a lower bound with its upper.
 */
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.Helpers;
using Cal2.UserPlugin;

namespace Cal2.Wpf.Business.ViewModels
{
    public class EnvironmentDeviceAlarmSettingViewModel : ViewModel
    {
        private bool _IsEnableEnvironmentInfoOverRangeAlarm = false;
        public bool IsEnableEnvironmentInfoOverRangeAlarm
        {
            get
            {
                return _IsEnableEnvironmentInfoOverRangeAlarm;
            }
            set
            {
                // The lambda names the property for change notification, so it must be kept in
                // step if the property is renamed.
                SetPropertyValue(ref _IsEnableEnvironmentInfoOverRangeAlarm, value, () => IsEnableEnvironmentInfoOverRangeAlarm);
            }
        }

        /// <summary>
        /// These field defaults (0/85, 50/110, 19/21) apply only before construction, because the
        /// constructor assigns every property from its arguments.
        /// </summary>
        private double _HumidityAlarmLower = 0;
        public double HumidityAlarmLower
        {
            get
            {
                return _HumidityAlarmLower;
            }
            set
            {
                SetPropertyValue(ref _HumidityAlarmLower, value, () => HumidityAlarmLower);
            }
        }
        private double _HumidityAlarmUpper = 85;
        public double HumidityAlarmUpper
        {
            get
            {
                return _HumidityAlarmUpper;
            }
            set
            {
                SetPropertyValue(ref _HumidityAlarmUpper, value, () => HumidityAlarmUpper);
            }
        }

        private double _AtmosphereAlarmLower = 50;
        public double AtmosphereAlarmLower
        {
            get
            {
                return _AtmosphereAlarmLower;
            }
            set
            {
                SetPropertyValue(ref _AtmosphereAlarmLower, value, () => AtmosphereAlarmLower);
            }
        }
        private double _AtmosphereAlarmUpper = 110;
        public double AtmosphereAlarmUpper
        {
            get
            {
                return _AtmosphereAlarmUpper;
            }
            set
            {
                SetPropertyValue(ref _AtmosphereAlarmUpper, value, () => AtmosphereAlarmUpper);
            }
        }

        private double _TemperatureAlarmLower = 19;
        public double TemperatureAlarmLower
        {
            get
            {
                return _TemperatureAlarmLower;
            }
            set
            {
                SetPropertyValue(ref _TemperatureAlarmLower, value, () => TemperatureAlarmLower);
            }
        }
        private double _TemperatureAlarmUpper = 21;
        public double TemperatureAlarmUpper
        {
            get
            {
                return _TemperatureAlarmUpper;
            }
            set
            {
                SetPropertyValue(ref _TemperatureAlarmUpper, value, () => TemperatureAlarmUpper);
            }
        }

        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// The parameters come in the order atmosphere, humidity, temperature, unlike the field
        /// order of humidity, atmosphere, temperature, so positional callers must follow this list.
        /// </summary>
        public EnvironmentDeviceAlarmSettingViewModel(bool isEnableEnvironmentInfoOverRangeAlarm,
            double atmosphereAlarmLower, double atmosphereAlarmUpper,
            double humidityAlarmLower, double humidityAlarmUpper,
            double temperatureAlarmLower, double temperatureAlarmUpper)
        {
            OKCommand = new DelegateCommand(Save);
            CancelCommand = new DelegateCommand(Cancel);

            // Values are assigned through the setters, not the fields, so a change notification
            // can fire for each one during construction.
            IsEnableEnvironmentInfoOverRangeAlarm = isEnableEnvironmentInfoOverRangeAlarm;
            AtmosphereAlarmLower = atmosphereAlarmLower;
            AtmosphereAlarmUpper = atmosphereAlarmUpper;
            HumidityAlarmLower = humidityAlarmLower;
            HumidityAlarmUpper = humidityAlarmUpper;
            TemperatureAlarmLower = temperatureAlarmLower;
            TemperatureAlarmUpper = temperatureAlarmUpper;

        }

        public void Save()
        {
            // The dialog closes with true; the edited values stay only in this object's
            // properties.
            this.RaiseCloseRequest(true);
        }

        public void Cancel()
        {
            // The dialog closes with false, but any edits already made remain in the properties,
            // so the close handler must ignore them itself.
            this.RaiseCloseRequest(false);
        }
    }
}
