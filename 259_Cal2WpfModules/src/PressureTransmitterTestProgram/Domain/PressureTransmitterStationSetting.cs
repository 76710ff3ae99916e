/*
 * A single shared object of bool flags that control which optional fields and test items the
 * station screen shows. Each setter goes through SimpleViewModel.SetPropertyValue, so bound views
 * get change notification. Every flag starts false except GlobalConfigBusinessType, which starts
 * true. Although most are named Visibility, they are bool, so binding them to a
 * UIElement.Visibility needs a bool-to-visibility converter.
 */
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram.Domain
{
    /// <summary>
    /// 尾项界面显示控制类
    /// </summary>
    public class PressureTransmitterStationSetting : SimpleViewModel
    {
        /// <summary>
        /// Backing store for the shared instance, which is built on first access and then kept for
        /// the life of the process.
        /// </summary>
        private static PressureTransmitterStationSetting _Instance;

        /// <summary>
        /// Every caller gets the same object, so a flag set from one screen is seen by every
        /// binding to Instance.
        /// </summary>
        public static PressureTransmitterStationSetting Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new PressureTransmitterStationSetting();
                return _Instance;
            }
        }

        /// <summary>
        /// Starts false, so the business type field is hidden until code sets it.
        /// </summary>
        private bool _BusinessTypeVisibility;

        public bool BusinessTypeVisibility
        {
            get { return _BusinessTypeVisibility; }
            set
            {
                // The lambda names the property for the change notification, so the expression
                // must point to this same property or the notification goes out under the wrong
                // name.
                SetPropertyValue(ref _BusinessTypeVisibility, value, () => BusinessTypeVisibility);
            }
        }

        /// <summary>
        /// This is the only flag that starts true, so business type is treated as globally
        /// configured unless code clears it.
        /// </summary>
        private bool _GlobalConfigBusinessType = true;

        public bool GlobalConfigBusinessType
        {
            get { return _GlobalConfigBusinessType; }
            set
            {
                SetPropertyValue(ref _GlobalConfigBusinessType, value, () => GlobalConfigBusinessType);
            }
        }

        /// <summary>
        /// Explicitly false, which is the same as the default, so setting the adjust type at the
        /// station is off until turned on.
        /// </summary>
        private bool _EnableSettingAdjustTypeAtStation = false;

        public bool EnableSettingAdjustTypeAtStation
        {
            get { return _EnableSettingAdjustTypeAtStation; }
            set
            {
                SetPropertyValue(ref _EnableSettingAdjustTypeAtStation, value, () => EnableSettingAdjustTypeAtStation);
            }
        }

        private bool _WorkMediumVisibility;

        public bool WorkMediumVisibility
        {
            get { return _WorkMediumVisibility; }
            set
            {
                SetPropertyValue(ref _WorkMediumVisibility, value, () => WorkMediumVisibility);
            }
        }

        /// <summary>
        /// Like the other flags, it only raises a change notification, and any toolbar that binds
        /// to it must read the new value.
        /// </summary>
        private bool _IsCalPlaceDisplayOnToolbar;
        /// <summary>
        /// 是否显示标定地点在工具栏
        /// </summary>
        public bool IsCalPlaceDisplayOnToolbar
        {
            get { return _IsCalPlaceDisplayOnToolbar; }
            set
            {
                SetPropertyValue(ref _IsCalPlaceDisplayOnToolbar, value, () => IsCalPlaceDisplayOnToolbar);
            }
        }

        private bool _SetPointVisibility;

        public bool SetPointVisibility
        {
            get { return _SetPointVisibility; }
            set
            {
                SetPropertyValue(ref _SetPointVisibility, value, () => SetPointVisibility);
            }
        }

        /// <summary>
        /// The reference, tolerance, indication error, hysteresis error and TAR flags below follow
        /// the same pattern and all start hidden.
        /// </summary>
        private bool _ReferenceValueVisibility;
    
        public bool ReferenceValueVisibility
        {
            get { return _ReferenceValueVisibility; }
            set
            {
                SetPropertyValue(ref _ReferenceValueVisibility, value, () => ReferenceValueVisibility);
            }
        }

        private bool _ToleranceVisibility;

        public bool ToleranceVisibility
        {
            get { return _ToleranceVisibility; }
            set
            {
                SetPropertyValue(ref _ToleranceVisibility, value, () => ToleranceVisibility);
            }
        }

        private bool _IndicationErrorVisibility;

        public bool IndicationErrorVisibility
        {
            get { return _IndicationErrorVisibility; }
            set
            {
                SetPropertyValue(ref _IndicationErrorVisibility, value, () => IndicationErrorVisibility);
            }
        }

        private bool _HysteresisErrorVisibility;

        public bool HysteresisErrorVisibility
        {
            get { return _HysteresisErrorVisibility; }
            set
            {
                SetPropertyValue(ref _HysteresisErrorVisibility, value, () => HysteresisErrorVisibility);
            }
        }

        private bool _TARVisibility;

        public bool TARVisibility
        {
            get { return _TARVisibility; }
            set
            {
                SetPropertyValue(ref _TARVisibility, value, () => TARVisibility);
            }
        }

        /// <summary>
        /// Each test-item flag below (appearance, insulation resistance, insulation strength,
        /// tightness, static pressure) starts false, so every optional test item is hidden until
        /// configured.
        /// </summary>
        private bool _TestItemOfAppearanceVisibility;

        public bool TestItemOfAppearanceVisibility
        {
            get { return _TestItemOfAppearanceVisibility; }
            set
            {
                SetPropertyValue(ref _TestItemOfAppearanceVisibility, value, () => TestItemOfAppearanceVisibility);
            }
        }
        
        private bool _TestItemOfInsulationResistanceVisibility;

        public bool TestItemOfInsulationResistanceVisibility
        {
            get { return _TestItemOfInsulationResistanceVisibility; }
            set
            {
                SetPropertyValue(ref _TestItemOfInsulationResistanceVisibility, value, () => TestItemOfInsulationResistanceVisibility);
            }
        }

        private bool _TestItemOfInsulationStrengthVisibility;

        public bool TestItemOfInsulationStrengthVisibility
        {
            get { return _TestItemOfInsulationStrengthVisibility; }
            set
            {
                SetPropertyValue(ref _TestItemOfInsulationStrengthVisibility, value, () => TestItemOfInsulationStrengthVisibility);
            }
        }
        
        private bool _TestItemOfTightnessVisibility;

        public bool TestItemOfTightnessVisibility
        {
            get { return _TestItemOfTightnessVisibility; }
            set
            {
                SetPropertyValue(ref _TestItemOfTightnessVisibility, value, () => TestItemOfTightnessVisibility);
            }
        }

        private bool _TestItemOfStaticPressureVisibility;

        public bool TestItemOfStaticPressureVisibility
        {
            get { return _TestItemOfStaticPressureVisibility; }
            set
            {
                SetPropertyValue(ref _TestItemOfStaticPressureVisibility, value, () => TestItemOfStaticPressureVisibility);
            }
        }
    }
}
