/*
 * Holds one shared set of boolean switches for the atmospheric pressure sensor station views. Most
 * of them say whether a field or test item should be shown; two say whether business type is
 * configured globally and whether adjust type can be set at each station. The object is created
 * lazily on the first read of Instance, and every reader of that property then gets the same
 * object and values. Each setter goes through the base helper SetPropertyValue, passing the
 * backing field by ref and a lambda that names the property. No flag depends on another, and no
 * method sets any of them.
 */
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.UUT.Views;


namespace Cal2.Wpf.Modules.AtmosphericPressureSensorTestProgram.Domain
{
    public class AtmosphericPressureSensorStationSetting : SimpleViewModel 
    {
        /// <summary>
        /// This is the only flag that starts true; every other backing field starts false.
        /// </summary>
        bool _GlobalConfigBusinessType = true;
        bool _EnableSettingAdjustTypeAtStation = false;
        static AtmosphericPressureSensorStationSetting _Instance;
        /// <summary>
        /// Builds the object on first access and returns the stored one after that, so settings
        /// changed through Instance are seen by every later reader.
        /// </summary>
        public static AtmosphericPressureSensorStationSetting Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new AtmosphericPressureSensorStationSetting();
                return _Instance;
            }
        }
        
        bool _BusinessTypeVisibility;
        public bool BusinessTypeVisibility
        {
            get { return _BusinessTypeVisibility; }
            // The lambda names the property in a form the compiler checks, so a rename cannot
            // leave a stale string behind in the notification.
            set { SetPropertyValue(ref _BusinessTypeVisibility, value, () => BusinessTypeVisibility); }
        }
        public bool GlobalConfigBusinessType
        {
            get { return _GlobalConfigBusinessType; }
            set { SetPropertyValue(ref _GlobalConfigBusinessType, value, () => GlobalConfigBusinessType); }
        }
        public bool EnableSettingAdjustTypeAtStation
        {
            get { return _EnableSettingAdjustTypeAtStation; }
            set { SetPropertyValue(ref _EnableSettingAdjustTypeAtStation, value, () => EnableSettingAdjustTypeAtStation); }
        }
        bool _WorkMediumVisibility;
        public bool WorkMediumVisibility
        {
            get { return _WorkMediumVisibility; }
            set { SetPropertyValue(ref _WorkMediumVisibility, value, () => WorkMediumVisibility); }
        }

        

        /// <summary>
        /// Like the remaining flags, this keeps the bool default of false until a setter assigns
        /// it.
        /// </summary>
        bool _IsCalPlaceDisplayOnToolbar;
        public bool IsCalPlaceDisplayOnToolbar
        {
            get { return _IsCalPlaceDisplayOnToolbar; }
            set { SetPropertyValue(ref _IsCalPlaceDisplayOnToolbar, value, () => IsCalPlaceDisplayOnToolbar); }
        }
        bool _SetPointVisibility;
        public bool SetPointVisibility
        {
            get { return _SetPointVisibility; }
            set { SetPropertyValue(ref _SetPointVisibility, value, () => SetPointVisibility); }
        }

        bool _IndicationErrorVisibility;
        public bool IndicationErrorVisibility
        {
            get { return _IndicationErrorVisibility; }
            set { SetPropertyValue(ref _IndicationErrorVisibility, value, () => IndicationErrorVisibility); }
        }
        bool _AverageValueOfAscDescAverageVisibility;
        public bool AverageValueOfAscDescAverageVisibility
        {
            get { return _AverageValueOfAscDescAverageVisibility; }
            set { SetPropertyValue(ref _AverageValueOfAscDescAverageVisibility, value, () => AverageValueOfAscDescAverageVisibility); }
        }
        bool _AverageRefValueVisibility;
        public bool AverageRefValueVisibility
        {
            get { return _AverageRefValueVisibility; }
            set { SetPropertyValue(ref _AverageRefValueVisibility, value, () => AverageRefValueVisibility); }
        }
        /// <summary>
        /// This flag belongs to this settings object and has no code link to the IsShowTAR property
        /// on the station view control.
        /// </summary>
        bool _TARVisibility;
        public bool TARVisibility
        {
            get { return _TARVisibility; }
            set { SetPropertyValue(ref _TARVisibility, value, () => TARVisibility); }
        }
        bool _TestItemOfAppearanceVisibility;
        public bool TestItemOfAppearanceVisibility
        {
            get { return _TestItemOfAppearanceVisibility; }
            set { SetPropertyValue(ref _TestItemOfAppearanceVisibility, value, () => TestItemOfAppearanceVisibility); }
        }
        bool _TestItemOfFunctionVisibility;
        public bool TestItemOfFunctionVisibility
        {
            get { return _TestItemOfFunctionVisibility; }
            set { SetPropertyValue(ref _TestItemOfFunctionVisibility, value, () => TestItemOfFunctionVisibility); }
        }
        /// <summary>
        /// Passing the same value again still goes through SetPropertyValue; whether that raises a
        /// notification depends on that helper.
        /// </summary>
        bool _TestItemOfStabilityVisibility;
        public bool TestItemOfStabilityVisibility
        {
            get { return _TestItemOfStabilityVisibility; }
            set { SetPropertyValue(ref _TestItemOfStabilityVisibility, value, () => TestItemOfStabilityVisibility); }
        }
    }
}
