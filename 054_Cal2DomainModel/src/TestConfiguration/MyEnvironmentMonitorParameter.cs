/*
 * Holds a user's environment monitoring settings: device ID lists for temperature-humidity and
 * barometric-pressure sources, plus enable flags, limits and units for the temperature and
 * humidity alarms. The scalar settings raise change notification through SimpleViewModel. The four
 * lists are plain auto-properties with no initializer, so they stay null until assigned. The class
 * is marked Serializable, so an instance can go through binary serialization.
 */
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;

namespace Cal2.DomainModel.TestConfiguration
{
    [Serializable]
    public class MyEnvironmentMonitorParameter : SimpleViewModel
    {
        public List<string> MyTemperatureHumidityDeviceIDList { get; set; }

        public List<string> MyBarometricPressureDeviceIDList { get; set; }

        public List<string> WatchingTemperatureHumidityDeviceIDList { get; set; }
        public List<string> WatchingBarometricPressureDeviceIDList { get; set; }

        private bool _EnableMyTemperatureAlarm;
        /// <summary>
        /// The defaults give a 15 to 25 °C alarm window, and the humidity fields below default to
        /// 20 to 80 %RH.
        /// </summary>
        private double _UpLimitTemperature = 25.0;
        private double _DownLimitTemperature = 15;
        private string _TemperatureUnit = "°C";

        public bool EnableMyTemperatureAlarm
        {
            get { return _EnableMyTemperatureAlarm; }
            set { SetPropertyValue(ref _EnableMyTemperatureAlarm, value, "EnableMyTemperatureAlarm"); }
        }
       
        public double UpLimitTemperature
        {
            get { return _UpLimitTemperature; }
            set { SetPropertyValue(ref _UpLimitTemperature, value, "UpLimitTemperature"); }
        }

        public double DownLimitTemperature
        {
            get { return _DownLimitTemperature; }
            set { SetPropertyValue(ref _DownLimitTemperature, value, "DownLimitTemperature"); }
        }

        public string TemperatureUnit
        {
            get 
            {
                // A null or empty unit, such as one set to "" or restored empty, is replaced with
                // °C on read. This write bypasses SetPropertyValue, so no change notification is
                // raised for it.
                if (string.IsNullOrEmpty(_TemperatureUnit)) _TemperatureUnit = "°C";
                return _TemperatureUnit; 
            }
            set { SetPropertyValue(ref _TemperatureUnit, value, "TemperatureUnit"); }
        }

        private bool _EnableMyHumidityAlarm;
        private double _UpLimitHumidity = 80;
        private double _DownLimitHumidity = 20;
        private string _HumidityUnit = "%RH";

        public bool EnableMyHumidityAlarm
        {
            get { return _EnableMyHumidityAlarm; }
            set { SetPropertyValue(ref _EnableMyHumidityAlarm, value, "EnableMyHumidityAlarm"); }
        }

        public double UpLimitHumidity
        {
            get { return _UpLimitHumidity; }
            set { SetPropertyValue(ref _UpLimitHumidity, value, "UpLimitHumidity"); }
        }

        public double DownLimitHumidity
        {
            get { return _DownLimitHumidity; }
            set { SetPropertyValue(ref _DownLimitHumidity, value, "DownLimitHumidity"); }
        }

        public string HumidityUnit
        {
            get
            {
                // Same fallback as TemperatureUnit, restoring %RH on read without notification.
                if (string.IsNullOrEmpty(_HumidityUnit)) _HumidityUnit = "%RH";
                return _HumidityUnit;
            }
            set { SetPropertyValue(ref _HumidityUnit, value, "HumidityUnit"); }
        }
    }
}
