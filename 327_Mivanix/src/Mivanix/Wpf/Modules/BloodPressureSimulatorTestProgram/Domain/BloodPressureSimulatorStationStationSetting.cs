/*
 * Holds station-level display and behaviour flags for the blood pressure simulator test program as
 * one shared, lazily created instance. Each property stores a bool in a backing field and writes
 * it through SetPropertyValue from SimpleViewModel, naming the property with a lambda expression.
 * Every flag starts false except GlobalConfigBusinessType, which starts true.
 */
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.BloodPressureSimulatorTestProgram.Domain
{
    public class BloodPressureSimulatorStationStationSetting : SimpleViewModel
    {
        #region 单例控制

        /// <summary>
        /// Backing field for the shared instance. It stays null until Instance is first read.
        /// </summary>
        private static BloodPressureSimulatorStationStationSetting _Instance;
        /// <summary>
        /// The instance is created on first read and the same one is returned after that. The
        /// constructor is still public, so objects made with new are separate and do not share
        /// these values.
        /// </summary>
        public static BloodPressureSimulatorStationStationSetting Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new BloodPressureSimulatorStationStationSetting();

                return _Instance;
            }
        }

        #endregion
        private bool _BusinessTypeVisibility;
        public bool BusinessTypeVisibility
        {
            get
            {
                return _BusinessTypeVisibility;
            }
            set
            {
                // The lambda refers to this property so the setter can name it without a string
                // literal. Every setter below follows the same pattern.
                SetPropertyValue(ref _BusinessTypeVisibility, value, () => this.BusinessTypeVisibility);
            }
        }

        /// <summary>
        /// The only flag that starts true.
        /// </summary>
        private bool _GlobalConfigBusinessType = true;
        public bool GlobalConfigBusinessType
        {
            get
            {
                return _GlobalConfigBusinessType;
            }
            set
            {
                SetPropertyValue(ref _GlobalConfigBusinessType, value, () => this.GlobalConfigBusinessType);
            }
        }

        /// <summary>
        /// Set to false explicitly, which is the same as the default the other fields get.
        /// </summary>
        private bool _EnableSettingAdjustTypeAtStation = false;
        public bool EnableSettingAdjustTypeAtStation
        {
            get
            {
                return _EnableSettingAdjustTypeAtStation;
            }
            set
            {
                SetPropertyValue(ref _EnableSettingAdjustTypeAtStation, value, () => this.EnableSettingAdjustTypeAtStation);
            }
        }

        /// <summary>
        /// This is a plain bool despite the Visibility suffix, so any conversion to a WPF
        /// Visibility value has to happen where it is bound.
        /// </summary>
        private bool _WorkMediumVisibility;
        public bool WorkMediumVisibility
        {
            get
            {
                return _WorkMediumVisibility;
            }
            set
            {
                SetPropertyValue(ref _WorkMediumVisibility, value, () => this.WorkMediumVisibility);
            }
        }




        private bool _IsCalPlaceDisplayOnToolbar;

        /// <summary>
        /// 控制调整地点是否在台位工具栏的菜单上显示
        /// </summary>
        public bool IsCalPlaceDisplayOnToolbar
        {
            get
            {
                return _IsCalPlaceDisplayOnToolbar;
            }
            set
            {
                SetPropertyValue(ref _IsCalPlaceDisplayOnToolbar, value, () => this.IsCalPlaceDisplayOnToolbar);
            }
        }

        private bool _SetPointVisibility;
        public bool SetPointVisibility
        {
            get
            {
                return _SetPointVisibility;
            }
            set
            {
                SetPropertyValue(ref _SetPointVisibility, value, () => this.SetPointVisibility);
            }
        }
        private bool _ReferenceValueVisibility;
        public bool ReferenceValueVisibility
        {
            get
            {
                return _ReferenceValueVisibility;
            }
            set
            {
                SetPropertyValue(ref _ReferenceValueVisibility, value, () => this.ReferenceValueVisibility);
            }
        }

        private bool _ToleranceVisibility;
        public bool ToleranceVisibility
        {
            get
            {
                return _ToleranceVisibility;
            }
            set
            {
                SetPropertyValue(ref _ToleranceVisibility, value, () => this.ToleranceVisibility);
            }
        }
        private bool _IndicationErrorVisibility;
        public bool IndicationErrorVisibility
        {
            get
            {
                return _IndicationErrorVisibility;
            }
            set
            {
                SetPropertyValue(ref _IndicationErrorVisibility, value, () => this.IndicationErrorVisibility);
            }
        }

        /// <summary>
        /// This flag and TestItemOfStaticRangeCheckVisibility below are independent. No setter in
        /// this class reads or changes another flag.
        /// </summary>
        private bool _TestItemOfAppearanceVisibility;
        public bool TestItemOfAppearanceVisibility
        {
            get
            {
                return _TestItemOfAppearanceVisibility;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfAppearanceVisibility, value, () => this.TestItemOfAppearanceVisibility);
            }
        }
        private bool _TestItemOfStaticRangeCheckVisibility;
        public bool TestItemOfStaticRangeCheckVisibility
        {
            get
            {
                return _TestItemOfStaticRangeCheckVisibility;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfStaticRangeCheckVisibility, value, () => this.TestItemOfStaticRangeCheckVisibility);
            }
        }

    }
}
