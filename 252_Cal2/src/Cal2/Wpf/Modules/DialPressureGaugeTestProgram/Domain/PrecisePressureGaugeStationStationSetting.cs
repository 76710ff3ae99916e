/*
 * Holds the display and behavior switches for the precise pressure gauge station screen in one
 * object, created on the first read of Instance and returned by every later read. It carries
 * sixteen bool switches with the same names and defaults as the first sixteen of
 * DialPressureGaugeStationSetting, but not that class's oxygen, test-indicator and
 * double-indicator test-item switches. Each setter passes its private field by reference to
 * SimpleViewModel.SetPropertyValue with a lambda naming the property. The two classes keep
 * separate static fields, so setting a switch on one Instance leaves the other unchanged.
 */
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.Domain
{
    public class PrecisePressureGaugeStationStationSetting : SimpleViewModel
    {
        /// <summary>
        /// Stays null until Instance is first read; nothing here clears it, so switch values last
        /// for the rest of the process.
        /// </summary>
        static PrecisePressureGaugeStationStationSetting _Instance;
        public static PrecisePressureGaugeStationStationSetting Instance
        {
            // The class keeps the default public constructor, so an object made with new holds its
            // own switches apart from Instance.
            get { if (_Instance == null) _Instance = new PrecisePressureGaugeStationStationSetting(); return _Instance; }
        }

        // ISO 壓力錶畫面調整
        private bool _BusinessTypeVisibility;
        /// <summary>
        /// 是否顯示 業務類別
        /// </summary>
        public bool BusinessTypeVisibility
        {
            get { return _BusinessTypeVisibility; }
            set
            {
                // The setter hands the field by reference to SetPropertyValue instead of assigning
                // it, with a lambda that names the property without a string literal.
                SetPropertyValue(ref _BusinessTypeVisibility, value, () => BusinessTypeVisibility);
            }
        }

        /// <summary>
        /// Starts true, unlike every other switch here; per its summary, true selects the
        /// sent-for-calibration business type and false the original-manufacturer one.
        /// </summary>
        private bool _GlobalConfigBusinessType = true;

        /// <summary>
        /// 畫面顯示【業務類別】下拉是原廠或送校
        /// true: 送校
        /// false: 原廠
        /// </summary>
        public bool GlobalConfigBusinessType
        {
            get { return _GlobalConfigBusinessType; }
            set
            {
                SetPropertyValue(ref _GlobalConfigBusinessType, value, () => GlobalConfigBusinessType);
            }
        }

        /// <summary>
        /// Initialized explicitly to false, the value a bool field would hold anyway.
        /// </summary>
        private bool _EnableSettingAdjustTypeAtStation = false;
        // Allows setting the adjust type at the test program UI.
        public bool EnableSettingAdjustTypeAtStation
        {
            get { return _EnableSettingAdjustTypeAtStation; }
            set
            {
                SetPropertyValue(ref _EnableSettingAdjustTypeAtStation, value, () => EnableSettingAdjustTypeAtStation);
            }
        }

        /// <summary>
        /// Each setter from here to the end follows the same pattern and touches only its own
        /// field, so switches can be set in any order without one changing another.
        /// </summary>
        private bool _WorkMediumVisibility;
        /// <summary>
        /// 是否顯示 壓力輸入流體
        /// </summary>
        public bool WorkMediumVisibility
        {
            get { return _WorkMediumVisibility; }
            set
            {
                SetPropertyValue(ref _WorkMediumVisibility, value, () => WorkMediumVisibility);
            }
        }

        private bool _IsCalPlaceDisplayOnToolbar;
        /// <summary>
        /// 是否顯示 設備位址
        /// </summary>
        public bool IsCalPlaceDisplayOnToolbar
        {
            get { return _IsCalPlaceDisplayOnToolbar; }
            set
            {
                SetPropertyValue(ref _IsCalPlaceDisplayOnToolbar, value, () => IsCalPlaceDisplayOnToolbar);
            }
        }

        /// <summary>
        /// By their summaries, the switches from SetPointVisibility through TARVisibility toggle
        /// the display of single values such as the reference value, tolerance, tapping change and
        /// hysteresis error.
        /// </summary>
        private bool _SetPointVisibility;
        /// <summary>
        /// 是否顯示 設定壓力
        /// </summary>
        public bool SetPointVisibility
        {
            get { return _SetPointVisibility; }
            set
            {
                SetPropertyValue(ref _SetPointVisibility, value, () => SetPointVisibility);
            }
        }

        private bool _ReferenceValueVisibility;
        /// <summary>
        /// 是否顯示 基準值
        /// </summary>
        public bool ReferenceValueVisibility
        {
            get { return _ReferenceValueVisibility; }
            set
            {
                SetPropertyValue(ref _ReferenceValueVisibility, value, () => ReferenceValueVisibility);
            }
        }

        private bool _NotTappedIndicationVisibility;
        /// <summary>
        /// 是否顯示 未輕敲指示值
        /// </summary>
        public bool NotTappedIndicationVisibility
        {
            get { return _NotTappedIndicationVisibility; }
            set
            {
                SetPropertyValue(ref _NotTappedIndicationVisibility, value, () => NotTappedIndicationVisibility);
            }
        }

        private bool _ToleranceVisibility;
        /// <summary>
        /// 是否顯示 容許誤差
        /// </summary>
        public bool ToleranceVisibility
        {
            get { return _ToleranceVisibility; }
            set
            {
                SetPropertyValue(ref _ToleranceVisibility, value, () => ToleranceVisibility);
            }
        }

        private bool _IndicationErrorVisibility;
        /// <summary>
        /// 是否顯示 示值誤差
        /// </summary>
        public bool IndicationErrorVisibility
        {
            get { return _IndicationErrorVisibility; }
            set
            {
                SetPropertyValue(ref _IndicationErrorVisibility, value, () => IndicationErrorVisibility);
            }
        }

        private bool _TappingChangeValueVisibility;
        /// <summary>
        /// 是否顯示 輕敲變化值
        /// </summary>
        public bool TappingChangeValueVisibility
        {
            get { return _TappingChangeValueVisibility; }
            set
            {
                SetPropertyValue(ref _TappingChangeValueVisibility, value, () => TappingChangeValueVisibility);
            }
        }

        private bool _HysteresisErrorVisibility;
        /// <summary>
        /// 是否顯示 遲滯誤差
        /// </summary>
        public bool HysteresisErrorVisibility
        {
            get { return _HysteresisErrorVisibility; }
            set
            {
                SetPropertyValue(ref _HysteresisErrorVisibility, value, () => HysteresisErrorVisibility);
            }
        }

        /// <summary>
        /// Independent of the IsShowTAR dependency properties on the data views; the two only agree
        /// if a binding links them.
        /// </summary>
        private bool _TARVisibility;
        /// <summary>
        /// 是否顯示 測試不合格比
        /// </summary>
        public bool TARVisibility
        {
            get { return _TARVisibility; }
            set
            {
                SetPropertyValue(ref _TARVisibility, value, () => TARVisibility);
            }
        }

        /// <summary>
        /// TestItemOf switches toggle, per their summaries, test items such as appearance and
        /// pointer smoothness rather than single values.
        /// </summary>
        private bool _TestItemOfAppearanceVisibility;
        /// <summary>
        /// 是否顯示 外觀
        /// </summary>
        public bool TestItemOfAppearanceVisibility
        {
            get { return _TestItemOfAppearanceVisibility; }
            set
            {
                SetPropertyValue(ref _TestItemOfAppearanceVisibility, value, () => TestItemOfAppearanceVisibility);
            }
        }

        private bool _TestItemOfIndicatorSmothnessVisibility;
        /// <summary>
        /// 是否顯示 指針運轉平穩度
        /// </summary>
        public bool TestItemOfIndicatorSmothnessVisibility
        {
            get { return _TestItemOfIndicatorSmothnessVisibility; }
            set
            {
                SetPropertyValue(ref _TestItemOfIndicatorSmothnessVisibility, value, () => TestItemOfIndicatorSmothnessVisibility);
            }
        }

        /// <summary>
        /// Last switch here; the dial gauge class adds three more test-item switches after this
        /// one, which callers working with this class cannot read from it.
        /// </summary>
        private bool _TestItemOfZeroErrorVisibility;
        /// <summary>
        /// 是否顯示 零點誤差
        /// </summary>
        public bool TestItemOfZeroErrorVisibility
        {
            get { return _TestItemOfZeroErrorVisibility; }
            set
            {
                SetPropertyValue(ref _TestItemOfZeroErrorVisibility, value, () => TestItemOfZeroErrorVisibility);
            }
        }
    }
}
