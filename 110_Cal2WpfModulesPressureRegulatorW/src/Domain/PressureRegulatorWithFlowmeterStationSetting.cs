/*
 * Holds one shared set of boolean switches for the station, reached through the lazily created
 * static Instance. Every setter passes its backing field by ref to the inherited SetPropertyValue,
 * together with the property's identity. The switches fall into groups: toolbar and selector
 * enables, detail-column visibility for the main and Low rows, the same for flowmeters 1 and 2,
 * and test-item panel visibility. Every flag starts false except GlobalConfigBusinessType, which
 * starts true.
 */
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.PressureRegulatorWithFlowmeterTestProgram.Domain
{
    /// <summary>
    /// Derives from SimpleViewModel for SetPropertyValue. No constructor is declared, so the
    /// default public one lets code create separate instances that do not share values with
    /// Instance.
    /// </summary>
    public class PressureRegulatorWithFlowmeterStationSetting:SimpleViewModel
    {

        /// <summary>
        /// Backing store for the singleton; it stays null until Instance is first read.
        /// </summary>
        private static PressureRegulatorWithFlowmeterStationSetting _Instance;
        public static PressureRegulatorWithFlowmeterStationSetting Instance
        {
            get
            {
                // The first read builds the object, and every later read returns that same one.
                // Values written through Instance are therefore seen by every reader of Instance.
                if (_Instance == null) _Instance = new PressureRegulatorWithFlowmeterStationSetting();
                return _Instance;
            }
        }

        #region 是否启用【测试类型选择按钮】

        /// <summary>
        /// The only flag in this class initialised to true; every other backing field starts false,
        /// either by default or explicitly.
        /// </summary>
        private bool _GlobalConfigBusinessType = true;

        /// <summary>
        /// 是否启用【测试类型选择按钮】
        /// </summary>
        public bool BusinessTypeVisibility
        {
            // BusinessTypeVisibility and GlobalConfigBusinessType are separate fields, and nothing
            // in this class keeps them in step, so a caller must set each one it needs.
            get => _BusinessTypeVisibility;
            // The lambda identifies the property to SetPropertyValue; because it is a compiled
            // expression rather than a string, renaming the property updates it too.
            set => SetPropertyValue(ref _BusinessTypeVisibility, value, () => BusinessTypeVisibility);
        }
        private bool _BusinessTypeVisibility;

        /// <summary>
        /// 测试类型选择按钮启用状态
        /// </summary>
        public bool GlobalConfigBusinessType
        {
            // Returns the field as stored, so true is reported until a setter assigns another
            // value.
            get => _GlobalConfigBusinessType;
            set => SetPropertyValue(ref _GlobalConfigBusinessType, value, () => GlobalConfigBusinessType);
        }
        #endregion

        #region 是否启用【调整类型选择按钮】
        /// <summary>
        /// Explicitly false, the same value a bool field would have anyway, so this setting is off
        /// until a caller turns it on.
        /// </summary>
        private bool _EnableSettingAdjustTypeAtStation = false;

        /// <summary>
        /// 是否启用【调整类型选择按钮】
        /// </summary>
        public bool EnableSettingAdjustTypeAtStation
        {
            get => _EnableSettingAdjustTypeAtStation;
            set => SetPropertyValue(ref _EnableSettingAdjustTypeAtStation, value, () => EnableSettingAdjustTypeAtStation);
        }
        #endregion

        /// <summary>
        /// WorkMediumVisibility and IsCalPlaceDisplayOnToolbar sit outside any region but follow
        /// the same field-plus-setter pattern and default to false.
        /// </summary>
        public bool WorkMediumVisibility
        {
            get => _WorkMediumVisibility;
            set => SetPropertyValue(ref _WorkMediumVisibility, value, () => WorkMediumVisibility);
        }
        private bool _WorkMediumVisibility;

        public bool IsCalPlaceDisplayOnToolbar
        {
            get => _IsCalPlaceDisplayOnToolbar;
            set => SetPropertyValue(ref _IsCalPlaceDisplayOnToolbar, value, () => IsCalPlaceDisplayOnToolbar);
        }
        private bool _IsCalPlaceDisplayOnToolbar;



        #region 测试明细的显示设置
        /// <summary>
        /// Eight detail-column flags for the main rows: SetPoint, ReferenceValue,
        /// NotTappedIndication, Tolerance, IndicationError, TappingChangeValue, HysteresisError and
        /// TAR. Each is an independent field with no dependency on the others.
        /// </summary>
        public bool SetPointVisibility
        {
            get => _SetPointVisibility;
            set => SetPropertyValue(ref _SetPointVisibility, value, () => SetPointVisibility);
        }
        private bool _SetPointVisibility;

        public bool ReferenceValueVisibility
        {
            get => _ReferenceValueVisibility;
            set => SetPropertyValue(ref _ReferenceValueVisibility, value, () => ReferenceValueVisibility);
        }
        private bool _ReferenceValueVisibility;

        public bool NotTappedIndicationVisibility
        {
            get => _NotTappedIndicationVisibility;
            set => SetPropertyValue(ref _NotTappedIndicationVisibility, value, () => NotTappedIndicationVisibility);
        }
        private bool _NotTappedIndicationVisibility;

        public bool ToleranceVisibility
        {
            get => _ToleranceVisibility;
            set => SetPropertyValue(ref _ToleranceVisibility, value, () => ToleranceVisibility);
        }
        private bool _ToleranceVisibility;

        public bool IndicationErrorVisibility
        {
            get => _IndicationErrorVisibility;
            set => SetPropertyValue(ref _IndicationErrorVisibility, value, () => IndicationErrorVisibility);
        }
        private bool _IndicationErrorVisibility;


        public bool TappingChangeValueVisibility
        {
            get => _TappingChangeValueVisibility;
            set => SetPropertyValue(ref _TappingChangeValueVisibility, value, () => TappingChangeValueVisibility);
        }
        private bool _TappingChangeValueVisibility;


        public bool HysteresisErrorVisibility
        {
            get => _HysteresisErrorVisibility;
            set => SetPropertyValue(ref _HysteresisErrorVisibility, value, () => HysteresisErrorVisibility);
        }
        private bool _HysteresisErrorVisibility;


        public bool TARVisibility
        {
            get => _TARVisibility;
            set => SetPropertyValue(ref _TARVisibility, value, () => TARVisibility);
        }
        private bool _TARVisibility;


        /// <summary>
        /// The Low-prefixed flags repeat the eight main detail flags one for one. Keeping the two
        /// sets parallel means adding a Low twin for any new main flag.
        /// </summary>
        public bool LowSetPointVisibility
        {
            get => _LowSetPointVisibility;
            set => SetPropertyValue(ref _LowSetPointVisibility, value, () => LowSetPointVisibility);
        }
        private bool _LowSetPointVisibility;

        public bool LowReferenceValueVisibility
        {
            get => _LowReferenceValueVisibility;
            set => SetPropertyValue(ref _LowReferenceValueVisibility, value, () => LowReferenceValueVisibility);
        }
        private bool _LowReferenceValueVisibility;

        public bool LowNotTappedIndicationVisibility
        {
            get => _LowNotTappedIndicationVisibility;
            set => SetPropertyValue(ref _LowNotTappedIndicationVisibility, value, () => LowNotTappedIndicationVisibility);
        }
        private bool _LowNotTappedIndicationVisibility;

        public bool LowToleranceVisibility
        {
            get => _LowToleranceVisibility;
            set => SetPropertyValue(ref _LowToleranceVisibility, value, () => LowToleranceVisibility);
        }
        private bool _LowToleranceVisibility;

        public bool LowIndicationErrorVisibility
        {
            get => _LowIndicationErrorVisibility;
            set => SetPropertyValue(ref _LowIndicationErrorVisibility, value, () => LowIndicationErrorVisibility);
        }
        private bool _LowIndicationErrorVisibility;


        public bool LowTappingChangeValueVisibility
        {
            get => _LowTappingChangeValueVisibility;
            set => SetPropertyValue(ref _LowTappingChangeValueVisibility, value, () => LowTappingChangeValueVisibility);
        }
        private bool _LowTappingChangeValueVisibility;


        public bool LowHysteresisErrorVisibility
        {
            get => _LowHysteresisErrorVisibility;
            set => SetPropertyValue(ref _LowHysteresisErrorVisibility, value, () => LowHysteresisErrorVisibility);
        }
        private bool _LowHysteresisErrorVisibility;


        public bool LowTARVisibility
        {
            get => _LowTARVisibility;
            set => SetPropertyValue(ref _LowTARVisibility, value, () => LowTARVisibility);
        }
        private bool _LowTARVisibility;




        #region 流量计

        /// <summary>
        /// IsEnableFlowmeterCorrection is the one enable switch in the flowmeter region; every
        /// other property there is a column visibility flag.
        /// </summary>
        public bool IsEnableFlowmeterCorrection
        {
            get => _IsEnableFlowmeterCorrection;
            // The only setter in this class that passes nameof(...) instead of a lambda to
            // SetPropertyValue; both forms follow a rename of the property.
            set => SetPropertyValue(ref _IsEnableFlowmeterCorrection, value, nameof(IsEnableFlowmeterCorrection));
        }
        private bool _IsEnableFlowmeterCorrection;



        /// <summary>
        /// Flowmeter 1 has seven flags. It shares SetPoint, ReferenceValue, Tolerance,
        /// IndicationError, HysteresisError and TAR with the pressure rows, lacks
        /// NotTappedIndication and TappingChangeValue, and adds TestValue.
        /// </summary>
        public bool Flowmeter1SetPointVisibility
        {
            get => _Flowmeter1SetPointVisibility;
            set => SetPropertyValue(ref _Flowmeter1SetPointVisibility, value, () => Flowmeter1SetPointVisibility);
        }
        private bool _Flowmeter1SetPointVisibility;

        public bool Flowmeter1ReferenceValueVisibility
        {
            get => _Flowmeter1ReferenceValueVisibility;
            set => SetPropertyValue(ref _Flowmeter1ReferenceValueVisibility, value, () => Flowmeter1ReferenceValueVisibility);
        }
        private bool _Flowmeter1ReferenceValueVisibility;

        public bool Flowmeter1TestValueVisibility
        {
            get => _Flowmeter1TestValueVisibility;
            set => SetPropertyValue(ref _Flowmeter1TestValueVisibility, value, () => Flowmeter1TestValueVisibility);
        }
        private bool _Flowmeter1TestValueVisibility;

        public bool Flowmeter1ToleranceVisibility
        {
            get => _Flowmeter1ToleranceVisibility;
            set => SetPropertyValue(ref _Flowmeter1ToleranceVisibility, value, () => Flowmeter1ToleranceVisibility);
        }
        private bool _Flowmeter1ToleranceVisibility;

        public bool Flowmeter1IndicationErrorVisibility
        {
            get => _Flowmeter1IndicationErrorVisibility;
            set => SetPropertyValue(ref _Flowmeter1IndicationErrorVisibility, value, () => Flowmeter1IndicationErrorVisibility);
        }
        private bool _Flowmeter1IndicationErrorVisibility;

        public bool Flowmeter1HysteresisErrorVisibility
        {
            get => _Flowmeter1HysteresisErrorVisibility;
            set => SetPropertyValue(ref _Flowmeter1HysteresisErrorVisibility, value, () => Flowmeter1HysteresisErrorVisibility);
        }
        private bool _Flowmeter1HysteresisErrorVisibility;


        public bool Flowmeter1TARVisibility
        {
            get => _Flowmeter1TARVisibility;
            set => SetPropertyValue(ref _Flowmeter1TARVisibility, value, () => Flowmeter1TARVisibility);
        }
        private bool _Flowmeter1TARVisibility;




        /// <summary>
        /// Flowmeter 2 mirrors flowmeter 1 flag for flag, with the same seven names under the
        /// Flowmeter2 prefix.
        /// </summary>
        public bool Flowmeter2SetPointVisibility
        {
            get => _Flowmeter2SetPointVisibility;
            set => SetPropertyValue(ref _Flowmeter2SetPointVisibility, value, () => Flowmeter2SetPointVisibility);
        }
        private bool _Flowmeter2SetPointVisibility;

        public bool Flowmeter2ReferenceValueVisibility
        {
            get => _Flowmeter2ReferenceValueVisibility;
            set => SetPropertyValue(ref _Flowmeter2ReferenceValueVisibility, value, () => Flowmeter2ReferenceValueVisibility);
        }
        private bool _Flowmeter2ReferenceValueVisibility;

        public bool Flowmeter2TestValueVisibility
        {
            get => _Flowmeter2TestValueVisibility;
            set => SetPropertyValue(ref _Flowmeter2TestValueVisibility, value, () => Flowmeter2TestValueVisibility);
        }
        private bool _Flowmeter2TestValueVisibility;

        public bool Flowmeter2ToleranceVisibility
        {
            get => _Flowmeter2ToleranceVisibility;
            set => SetPropertyValue(ref _Flowmeter2ToleranceVisibility, value, () => Flowmeter2ToleranceVisibility);
        }
        private bool _Flowmeter2ToleranceVisibility;



        public bool Flowmeter2IndicationErrorVisibility
        {
            get => _Flowmeter2IndicationErrorVisibility;
            set => SetPropertyValue(ref _Flowmeter2IndicationErrorVisibility, value, () => Flowmeter2IndicationErrorVisibility);
        }
        private bool _Flowmeter2IndicationErrorVisibility;

        public bool Flowmeter2HysteresisErrorVisibility
        {
            get => _Flowmeter2HysteresisErrorVisibility;
            set => SetPropertyValue(ref _Flowmeter2HysteresisErrorVisibility, value, () => Flowmeter2HysteresisErrorVisibility);
        }
        private bool _Flowmeter2HysteresisErrorVisibility;


        public bool Flowmeter2TARVisibility
        {
            get => _Flowmeter2TARVisibility;
            set => SetPropertyValue(ref _Flowmeter2TARVisibility, value, () => Flowmeter2TARVisibility);
        }
        private bool _Flowmeter2TARVisibility;

        #endregion

        #endregion

        #region 测试项界面
        /// <summary>
        /// The three CommonTestItemOf flags cover the Sealing, SafetyValve and Additional panels,
        /// and none of them has a Low twin.
        /// </summary>
        public bool CommonTestItemOfSealingVisibility
        {
            get => _CommonTestItemOfSealingVisibility;
            set => SetPropertyValue(ref _CommonTestItemOfSealingVisibility, value, () => CommonTestItemOfSealingVisibility);
        }
        private bool _CommonTestItemOfSealingVisibility;


        public bool CommonTestItemOfSafetyValveVisibility
        {
            get => _CommonTestItemOfSafetyValveVisibility;
            set => SetPropertyValue(ref _CommonTestItemOfSafetyValveVisibility, value, () => CommonTestItemOfSafetyValveVisibility);
        }
        private bool _CommonTestItemOfSafetyValveVisibility;


        public bool CommonTestItemOfAdditionalVisibility
        {
            get => _CommonTestItemOfAdditionalVisibility;
            set => SetPropertyValue(ref _CommonTestItemOfAdditionalVisibility, value, () => CommonTestItemOfAdditionalVisibility);
        }
        private bool _CommonTestItemOfAdditionalVisibility;


        /// <summary>
        /// IndicatorSmothness and ZeroError are the only test-item flags that also have Low
        /// counterparts further down.
        /// </summary>
        public bool TestItemOfIndicatorSmothnessVisibility
        {
            get => _TestItemOfIndicatorSmothnessVisibility;
            set => SetPropertyValue(ref _TestItemOfIndicatorSmothnessVisibility, value, () => TestItemOfIndicatorSmothnessVisibility);
        }
        private bool _TestItemOfIndicatorSmothnessVisibility;


        public bool TestItemOfZeroErrorVisibility
        {
            get => _TestItemOfZeroErrorVisibility;
            set => SetPropertyValue(ref _TestItemOfZeroErrorVisibility, value, () => TestItemOfZeroErrorVisibility);
        }
        private bool _TestItemOfZeroErrorVisibility;





        /// <summary>
        /// Low twins of the two test-item flags above; like the rest, they default to false.
        /// </summary>
        public bool LowTestItemOfIndicatorSmothnessVisibility
        {
            get => _LowTestItemOfIndicatorSmothnessVisibility;
            set => SetPropertyValue(ref _LowTestItemOfIndicatorSmothnessVisibility, value, () => LowTestItemOfIndicatorSmothnessVisibility);
        }
        private bool _LowTestItemOfIndicatorSmothnessVisibility;


        public bool LowTestItemOfZeroErrorVisibility
        {
            get => _LowTestItemOfZeroErrorVisibility;
            set => SetPropertyValue(ref _LowTestItemOfZeroErrorVisibility, value, () => LowTestItemOfZeroErrorVisibility);
        }
        private bool _LowTestItemOfZeroErrorVisibility;




        #endregion

    }
}
