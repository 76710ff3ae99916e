using System.Collections.ObjectModel;
using System.Linq;
using Cal2.MetrologyBase;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.BarometerTestProgram.Domain;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Modules.BarometerTestProgram.ViewModels
{
    /// <summary>
    /// Dialog view model of the digital barometers' station communication: one entry per test
    /// station, as the digital pressure gauge's dialog builds them.
    /// </summary>
    public class DigitalBarometerCommunicationConfigViewModel : ViewModel
    {
        private readonly string _StationPref = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION");
        private ObservableCollection<DigitalBarometerCommunicationConfig> _StationConfigList;

        /// <summary>
        /// Builds the entries in station order ("Station1-A", "Station2-B" ...). A saved entry is
        /// matched by full name, then by bare name, and copied, so editing leaves the saved list
        /// untouched; a device outside the communicable scope becomes the unknown device. A
        /// station without a saved entry gets a new one carrying only its name.
        /// </summary>
        public DigitalBarometerCommunicationConfigViewModel(ObservableCollection<DigitalBarometerCommunicationConfig> stationConfigList,
            ObservableCollection<CommunicableDUTDeviceInfo> scopeOfCommunicableDigitalBarometer,
            ObservableCollection<PressureStationInfo> pressureStationInfomation)
        {
            ConfirmCommand = new DelegateCommand(Confirm);
            StationConfigList = new ObservableCollection<DigitalBarometerCommunicationConfig>();
            var i = 1;
            foreach (PressureStationInfo item in pressureStationInfomation)
            {
                var stationName = string.Format("{0}{1}", _StationPref, i);
                var stationFullName = stationName + "-" + item.StationCustomName;
                DigitalBarometerCommunicationConfig matchedConfig = null;
                if (stationConfigList != null)
                {
                    matchedConfig = stationConfigList.FirstOrDefault(m => m.StationName == stationFullName)
                        ?? stationConfigList.FirstOrDefault(m => m.StationName == stationName);
                }

                if (matchedConfig == null)
                {
                    StationConfigList.Add(new DigitalBarometerCommunicationConfig { StationName = stationFullName });
                }
                else
                {
                    var cloneConfig = (DigitalBarometerCommunicationConfig)matchedConfig.Clone();
                    cloneConfig.StationName = stationFullName;
                    if (scopeOfCommunicableDigitalBarometer == null
                        || scopeOfCommunicableDigitalBarometer.FirstOrDefault(m => m.PrimaryKey == cloneConfig.CommunicationDUTModel?.PrimaryKey) == null)
                    {
                        cloneConfig.CommunicationDUTModel = MeteorologicalDeviceHelper.UnknownDevice;
                    }
                    StationConfigList.Add(cloneConfig);
                }

                i++;
            }
        }

        /// <summary>
        /// The stations' communication entries.
        /// </summary>
        public ObservableCollection<DigitalBarometerCommunicationConfig> StationConfigList
        {
            get { return _StationConfigList; }
            set { SetPropertyValue(ref _StationConfigList, value, () => StationConfigList); }
        }

        /// <summary>
        /// Closes the dialog with a true result; the callers then apply StationConfigList.
        /// </summary>
        public IDelegateCommand ConfirmCommand { get; private set; }

        private void Confirm()
        {
            RaiseCloseRequest(true);
        }
    }
}
