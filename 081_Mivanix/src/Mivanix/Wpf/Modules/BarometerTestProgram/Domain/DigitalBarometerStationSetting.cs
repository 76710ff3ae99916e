/*
 * Shared station-level settings for digital barometer testing: a lazily created instance reached
 * through Instance, a set of boolean switches, and two collections. One collection lists
 * communicable device types and the other holds per-station communication configs. Every setter
 * goes through SetPropertyValue with its own property name. Only GlobalConfigBusinessType starts
 * true; every other switch starts false, and both collections start null until assigned.
 */
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.Wpf.Modules.BarometerTestProgram.Domain
{
    public class DigitalBarometerStationSetting : SimpleViewModel
    {
        /// <summary>
        /// Null until Instance is first read.
        /// </summary>
        private static DigitalBarometerStationSetting _Instance;

        public static DigitalBarometerStationSetting Instance
        {
            get
            {
                // Creates the object on the first read and returns that same object afterwards;
                // the class keeps the implicit public constructor, so separate instances can still
                // be made with new.
                if (_Instance == null) _Instance = new DigitalBarometerStationSetting();
                return _Instance;
            }
        }

        /// <summary>
        /// These Visibility-suffixed members are bools, not Visibility values, and start false.
        /// </summary>
        private bool _BusinessTypeVisibility;
        public bool BusinessTypeVisibility
        {
            get { return _BusinessTypeVisibility; }
            set
            {
                SetPropertyValue(ref _BusinessTypeVisibility, value, () => this.BusinessTypeVisibility);
            }
        }

        /// <summary>
        /// The one switch initialised to true.
        /// </summary>
        private bool _GlobalConfigBusinessType = true;
        public bool GlobalConfigBusinessType
        {
            get { return _GlobalConfigBusinessType; }
            set
            {
                SetPropertyValue(ref _GlobalConfigBusinessType, value, () => this.GlobalConfigBusinessType);
            }
        }

        /// <summary>
        /// Explicitly false, the same as the type default.
        /// </summary>
        private bool _EnableSettingAdjustTypeAtStation = false;
        public bool EnableSettingAdjustTypeAtStation
        {
            get { return _EnableSettingAdjustTypeAtStation; }
            set
            {
                SetPropertyValue(ref _EnableSettingAdjustTypeAtStation, value, () => this.EnableSettingAdjustTypeAtStation);
            }
        }

        private bool _WorkMediumVisibility;
        public bool WorkMediumVisibility
        {
            get { return _WorkMediumVisibility; }
            set
            {
                SetPropertyValue(ref _WorkMediumVisibility, value, () => this.WorkMediumVisibility);
            }
        }

        private bool _IsCalPlaceDisplayOnToolbar;
        public bool IsCalPlaceDisplayOnToolbar
        {
            get { return _IsCalPlaceDisplayOnToolbar; }
            set
            {
                SetPropertyValue(ref _IsCalPlaceDisplayOnToolbar, value, () => this.IsCalPlaceDisplayOnToolbar);
            }
        }

        private bool _SetPointVisibility;
        public bool SetPointVisibility
        {
            get { return _SetPointVisibility; }
            set
            {
                SetPropertyValue(ref _SetPointVisibility, value, () => this.SetPointVisibility);
            }
        }

        private bool _ReferenceValueVisibility;
        public bool ReferenceValueVisibility
        {
            get { return _ReferenceValueVisibility; }
            set
            {
                SetPropertyValue(ref _ReferenceValueVisibility, value, () => this.ReferenceValueVisibility);
            }
        }

        private bool _IndicationErrorVisibility;
        public bool IndicationErrorVisibility
        {
            get { return _IndicationErrorVisibility; }
            set
            {
                SetPropertyValue(ref _IndicationErrorVisibility, value, () => this.IndicationErrorVisibility);
            }
        }

        private bool _HysteresisErrorVisibility;
        public bool HysteresisErrorVisibility
        {
            get { return _HysteresisErrorVisibility; }
            set
            {
                SetPropertyValue(ref _HysteresisErrorVisibility, value, () => this.HysteresisErrorVisibility);
            }
        }

        private bool _TARVisibility;
        public bool TARVisibility
        {
            get { return _TARVisibility; }
            set
            {
                SetPropertyValue(ref _TARVisibility, value, () => this.TARVisibility);
            }
        }

        /// <summary>
        /// The three TestItemOf flags are independent; setting one changes no other.
        /// </summary>
        private bool _TestItemOfAppearanceVisibility;
        public bool TestItemOfAppearanceVisibility
        {
            get { return _TestItemOfAppearanceVisibility; }
            set
            {
                SetPropertyValue(ref _TestItemOfAppearanceVisibility, value, () => this.TestItemOfAppearanceVisibility);
            }
        }

        private bool _TestItemOfFunctionVisibility;
        public bool TestItemOfFunctionVisibility
        {
            get { return _TestItemOfFunctionVisibility; }
            set
            {
                SetPropertyValue(ref _TestItemOfFunctionVisibility, value, () => this.TestItemOfFunctionVisibility);
            }
        }

        private bool _TestItemOfStabilityVisibility;
        public bool TestItemOfStabilityVisibility
        {
            get { return _TestItemOfStabilityVisibility; }
            set
            {
                SetPropertyValue(ref _TestItemOfStabilityVisibility, value, () => this.TestItemOfStabilityVisibility);
            }
        }

        /// <summary>
        /// Null until assigned. Replacing the collection goes through SetPropertyValue, while
        /// adding or removing items raises the collection's own CollectionChanged instead.
        /// </summary>
        private ObservableCollection<CommunicableDUTDeviceInfo> _ScopeOfCommunicableDigitalBarometer;
        public ObservableCollection<CommunicableDUTDeviceInfo> ScopeOfCommunicableDigitalBarometer
        {
            get { return _ScopeOfCommunicableDigitalBarometer; }
            set
            {
                SetPropertyValue(ref _ScopeOfCommunicableDigitalBarometer, value, () => this.ScopeOfCommunicableDigitalBarometer);
            }
        }

        /// <summary>
        /// Each item carries its own communication type, address, port and device model key;
        /// readers of Instance all see this same collection.
        /// </summary>
        private ObservableCollection<DigitalBarometerCommunicationConfig> _StationCommunicationConfigs;
        public ObservableCollection<DigitalBarometerCommunicationConfig> StationCommunicationConfigs
        {
            get { return _StationCommunicationConfigs; }
            set
            {
                SetPropertyValue(ref _StationCommunicationConfigs, value, () => this.StationCommunicationConfigs);
            }
        }
    }
}
