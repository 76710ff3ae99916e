/*
 * Holds a pressure switch calibration record and turns operator readings into verdicts for seven
 * test items: appearance, pressure control range, set point deviation, repeatability, differential
 * gap, insulation resistance and insulation strength. Initialize clears old results and builds
 * PressureData from the profile, with one round-trip entry per point per cycle and one
 * PressureSwitchSetPointFinalResult per point. AssignmentData parses the bound text into numbers,
 * IsValidData decides whether a run is possible, and Calculate checks every item, folding cycles
 * into per-point aggregates in CalculateAllSetpointsError. Most numeric properties have a text
 * twin that their setter refreshes, and the item statuses feed TestItemStatusList, which decides
 * TestResult.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.DomainModel.HistoricalError;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.DomainModel.Utils.TestData;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Localization = Cal2.Wpf.ModuleBase.Localization;
using System.Windows.Data;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// Serializable, so every field not marked NonSerialized travels with the record, including
    /// PressureData, the final results and the symbol handler. The grouped view does not, and it
    /// has to be rebuilt with InitilizeGroupedTestDataList after the record is restored.
    /// </summary>
    [Serializable]
    public class JJG544_2011_TestData : TestDataBase
    {
        /// <summary> 压力开关校验点是否显示原始值
        /// 
        /// </summary>
        public bool IsOnlyShowOriginalData
        {
            get
            {
                return _IsOnlyShowOriginalData;
            }
            set
            {
                SetPropertyValue(ref _IsOnlyShowOriginalData, value, "IsOnlyShowOriginalData");
            }
        }

        /// <summary> 差动是否校验，且校验方式选择是调定
        /// 
        /// </summary>
        public bool IsUseRegulateDiferentialGap
        {
            get
            {
                // True only when the differential gap item is anything but NotCalibration and the
                // UUT is set to Regulate its gap. UUTInfo must be a PressureSwitchInfo here,
                // because the cast result is dereferenced without a null check.
                return TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.NotCalibration
                    && (this.UUTInfo as PressureSwitchInfo).RegulateDifferentGap == RegulateType.Regulate;
            }
        }

        /// <summary>
        /// Starts from the global pressure switch setting, so a new record inherits it. While it is
        /// true, the IsCheck setters for deviation, repeatability and gap force their own value to
        /// false, whatever they are given.
        /// </summary>
        private bool _IsOnlyShowOriginalData = GlobalParam.Instance.PressureSwitch.IsOnlyShowOriginalData;

        /// <summary>
        /// Appearance and insulation strength start at Pass and follow their bool items. The range
        /// and reading-based items start InCalibration until InitialCalibrationItems or a
        /// calculation decides them.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
        private TestResultItemWithBool _TestItemOfAppearanceCheckWithCode;
        private bool _IsCheckPressureControlRange = false;
        private CalibrationRecordTestItemStatus _TestItemOfPressureControlRange = CalibrationRecordTestItemStatus.InCalibration;
        /// <summary>
        /// Each double in this group has a string twin. The double setters write the twin for
        /// display, and AssignmentData parses the text-bound strings back into the doubles before a
        /// calculation.
        /// </summary>
        private double _PressureControlRangeLower;
        private string _PressureControlRangeLowerStr;
        private double _PressureControlRangeUpper;
        private string _PressureControlRangeUpperStr;
        private double _ToleranceOfPressureControlRangeLower;
        private string _ToleranceOfPressureControlRangeLowerStr;
        private double _ToleranceOfPressureControlRangeUpper;
        private string _ToleranceOfPressureControlRangeUpperStr;
        /// <summary>
        /// Filled by Initialize as "Down~Up" from the UUT's set point range, e.g. "1~8".
        /// </summary>
        private string _SetPointRangeString;
        private string _RealPressureControlRangePercentStr;
        /// <summary>
        /// Tri-state mirror of TestItemOfPressureControlRange: true for Pass, false for UnPass and
        /// null for anything else. Only that status setter writes it.
        /// </summary>
        private bool? _PressureControlRangePassed = null;

        /// <summary>
        /// One entry per set point per cycle, stored point by point. SequenceNumber is 1-based and
        /// ties each entry both to its profile point and to the final result that aggregates it.
        /// </summary>
        private ObservableCollection<RoundTripPressureSwitchSetPointData> _PressureData;

        /// <summary>
        /// The view is NonSerialized, so after the record is restored it is null until
        /// InitilizeGroupedTestDataList runs again.
        /// </summary>
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;

        private bool _IsCheckSetPointDeviation = false;
        private bool _IsCheckRepeatabilityError = false;
        private bool _IsCheckDifferentialGap = false;
        private CalibrationRecordTestItemStatus _TestItemOfSetPointDeviation = CalibrationRecordTestItemStatus.InCalibration;
        private CalibrationRecordTestItemStatus _TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.InCalibration;
        private CalibrationRecordTestItemStatus _TestItemOfDifferentialGap = CalibrationRecordTestItemStatus.InCalibration;
        /// <summary>
        /// One aggregate per profile point. InitilizeProfile replaces the collection, and
        /// CalculateAllSetpointsError clears and refills its members in place.
        /// </summary>
        private ObservableCollection<PressureSwitchSetPointFinalResult> _PressureDataFinalResult = new ObservableCollection<PressureSwitchSetPointFinalResult>();
        private double _MaxErrorOfSetPoint;
        private string _MaxErrorOfSetPointStr;

        /// <summary>
        /// 设定点偏差符号逻辑
        /// </summary>
        private NumericWithSymbolHandler _MaxErrorOfSetPointSymbolHandler;
        /// <summary>
        /// Worst set point deviation in pressure units, copied from the final result with the
        /// largest absolute percent. Its setter also writes the rounded text twin.
        /// </summary>
        private double _MaxErrorOfSetPointValue;
        private string _MaxErrorOfSetPointValueStr;

        /// <summary>
        /// 设定点最大偏差的符号处理
        /// </summary>
        public NumericWithSymbolHandler MaxErrorOfSetPointSymbolHandler
        {
            get
            {
                // Created on first read, so the handler exists even when nothing has been assigned
                // yet.
                if (_MaxErrorOfSetPointSymbolHandler == null)
                {
                    _MaxErrorOfSetPointSymbolHandler = new NumericWithSymbolHandler();
                }
                // Source stays null on a fresh or newly assigned handler, so the first read after
                // either attaches this record and registers the two text properties the handler
                // acts on.
                if (_MaxErrorOfSetPointSymbolHandler.Source == null)
                {
                    _MaxErrorOfSetPointSymbolHandler.Source = this;
                    _MaxErrorOfSetPointSymbolHandler.AddProperty(() => this.MaxErrorOfSetPointStr);
                    _MaxErrorOfSetPointSymbolHandler.AddProperty(() => this.MaxErrorOfSetPointValueStr);
                }
                return _MaxErrorOfSetPointSymbolHandler;
            }
            set
            {
                // Assigning a new handler does not wire it; the getter does that on the next read,
                // when it sees Source still null.
                SetPropertyValue(ref _MaxErrorOfSetPointSymbolHandler, value, () => MaxErrorOfSetPointSymbolHandler);
            }
        }

        public double MaxErrorOfSetPointValue
        {
            get
            {
                return _MaxErrorOfSetPointValue;
            }
            set
            {
                // NaN shows as "/". Other values are rounded to ReferenceDecimalDigits, e.g. 3
                // digits when the UUT's own digits are 2.
                if (double.IsNaN(value))
                    MaxErrorOfSetPointValueStr = "/";
                else
                    MaxErrorOfSetPointValueStr = DecimalDigitsRound.Round(value, this.ReferenceDecimalDigits);

                // The text twin is written before the field, so its change notice fires before the
                // one for the number.
                SetPropertyValue(ref _MaxErrorOfSetPointValue, value, () => MaxErrorOfSetPointValue);
            }
        }

        public string MaxErrorOfSetPointValueStr
        {
            get
            {
                return _MaxErrorOfSetPointValueStr;
            }
            set
            {
                SetPropertyValue(ref _MaxErrorOfSetPointValueStr, value, () => MaxErrorOfSetPointValueStr);
            }
        }

        private double _MaxErrorOfRepeatability;
        private string _MaxErrorOfRepeatabilityStr;
        /// <summary>
        /// These pairs hold per-side repeatability and gap results in pressure units, beside the
        /// percentage values held in the fields without "Value" in their names.
        /// </summary>
        private double _MaxErrorOfHighSwitchingRepeatabilityValue;
        private string _MaxErrorOfHighSwitchingRepeatabilityValueStr;
        private double _MaxErrorOfLowSwitchingRepeatabilityValue;
        private string _MaxErrorOfLowSwitchingRepeatabilityValueStr;
        private double _MaxErrorOfMinDifferentialGap;
        private double _MaxErrorOfMaxDifferentialGap;
        private string _MaxErrorOfMinDifferentialGapStr;
        private double _MaxErrorOfMinDifferentialGapValue;
        private string _MaxErrorOfMinDifferentialGapValueStr;
        private string _MaxErrorOfMaxDifferentialGapStr;
        private double _MaxErrorOfMaxDifferentialGapValue;
        private string _MaxErrorOfMaxDifferentialGapValueStr;

        /// <summary>
        /// Set point tolerance is kept as a percent of span, as that percent turned into pressure,
        /// and as several display strings, all written from the ToleranceOfSetPoint and
        /// ToleranceOfSetPointValue setters.
        /// </summary>
        private double _ToleranceOfSetPoint;
        private string _ToleranceOfSetPointStr;
        private double _ToleranceOfSetPointValue;
        private string _ToleranceOfSetPointValueStr;
        private string _ToleranceOfSetPointDoubleStr;
        private double _ToleranceOfRepeatability;
        private string _ToleranceOfRepeatabilityStr;
        private string _ToleranceOfRepeatabilityValueStr;
        /// <summary>
        /// Default percentage bounds for the differential gap, 10 and 30, which Clear restores.
        /// CalculateToleranceOfPressureData replaces them from the UUT whenever the gap item is not
        /// NotCalibration.
        /// </summary>
        private double _ToleranceOfMinDifferentialGap = 10d;
        private double _ToleranceOfMaxDifferentialGap = 30d;
        private string _ToleranceOfMinDifferentialGapStr;
        private string _ToleranceOfMinDifferentialGapValueStr;
        private string _ToleranceOfMaxDifferentialGapStr;
        private string _ToleranceOfMaxDifferentialGapValueStr;

        private bool _IsCheckInsulationResistance = false;
        private CalibrationRecordTestItemStatus _TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Each reading starts at 21, above the threshold of 20 used by IsPassInsulationResistance,
        /// so an untouched record passes that item.
        /// </summary>
        private double _InsulationResistanceFirstValue = 21;
        private double _InsulationResistanceSecondValue = 21;
        private double _InsulationResistanceThirdValue = 21;

        private CalibrationRecordTestItemStatus _TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Pass;
        private TestResultItemWithBool _TestItemOfInsulationStrengthWithCode;

        /// <summary>
        /// The four flags start true. Each of their setters recomputes IsCalibrationDataPass and
        /// its status.
        /// </summary>
        private bool _IsSetPointErrorPass = true;
        private bool _IsRepeateErrorPass = true;
        private bool _IsMinDeadBandErrorPass = true;
        private bool _IsMaxDeadBandErrorPass = true;
        private bool _isCalibrationDataPass = true;
        /// <summary>
        /// Unknown until a flag setter runs or Clear resets it to Unknown again.
        /// </summary>
        private CalibrationRecordTestItemStatus _isCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;


        /// <summary>
        /// Without UUT info, Initialize stops after base initialization and Clear, so this record
        /// has no PressureData until it is initialized again with a UUT and a profile.
        /// </summary>
        public JJG544_2011_TestData() : base()
        {
            Initialize();
        }

        /// <summary>
        /// Runs the full Initialize: digits, range bounds, PressureData from the profile and the
        /// grouped view.
        /// </summary>
        public JJG544_2011_TestData(UUTBaseInfo uutInfo, Profiles.CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            Initialize();
        }

        /// <summary> 校验项目状态集合
        /// 
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                // Builds a new list on each read, with the seven statuses in a fixed order.
                // Calculate, IsPass and IsValidData all judge the record from this list, so an
                // item left out of it counts toward none of them.
                return new List<CalibrationRecordTestItemStatus>() { 
                    TestItemOfAppearanceCheck, TestItemOfPressureControlRange , TestItemOfSetPointDeviation,
                    TestItemOfRepeatabilityError, TestItemOfDifferentialGap,
                    TestItemOfInsulationResistance, TestItemOfInsulationStrength };
            }
        }

        public override List<CalibrationRecordTestItemStatus> VisualTestItemStatusList
        {
            get
            {
                // Lists only the appearance and the two insulation statuses, leaving out the range
                // item and the three items computed from PressureData.
                return new List<CalibrationRecordTestItemStatus>() { 
                    TestItemOfAppearanceCheck, 
                    TestItemOfInsulationResistance, TestItemOfInsulationStrength };
            }
        }

        /// <summary>
        /// Set by CalculateAllSetpointsError to the localized pass text, to a
        /// tolerance-versus-maximum text, or to "/" when the readings are invalid.
        /// </summary>
        public string SetPointErrorResultMessage { get; set; }
        public string RepeatabilityErrorResultMessage { get; set; }
        public string DifferentialGapResultMessage { get; set; }

        /// <summary>
        /// 设置校验项目
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // The base entry point always treats the record as already saved, so item statuses
            // that are already Pass or UnPass are kept.
            InitialCalibrationItems(false, calItemsSetting);
        }

        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            //初始化校验状态
            CalibrationItem item = null;

            // The two bool-driven items read their own settings through Initialize.
            TestItemOfAppearanceCheckWithCode.Initialize(calItemsSetting);

            // A set point that is not regulated switches the control range item to NotCalibration,
            // whatever the settings say.
            if ((this.UUTInfo as PressureSwitchInfo).RegulateSetPoint == RegulateType.UnRegulate)
            {
                IsCheckPressureControlRange = false;
                TestItemOfPressureControlRange = CalibrationRecordTestItemStatus.NotCalibration;
            }
            else
            {
                // Items are matched by code. A code missing from the settings leaves that item's
                // flag and status as they were.
                item = calItemsSetting.Where(t => t.Code == "PressureControlRange").FirstOrDefault();
                if (item != null)
                {
                    if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                    {
                        IsCheckPressureControlRange = true;
                        // A new record, or a saved one whose status is still undecided, is reset
                        // to InCalibration. For example, a saved record whose range item is UnPass
                        // keeps UnPass when isNew is false.
                        if (isNew
                            || (TestItemOfPressureControlRange != CalibrationRecordTestItemStatus.Pass        // 如果是已保存的记录，并且计算状态已经是通过或者不通过，就不需要再覆盖
                             && TestItemOfPressureControlRange != CalibrationRecordTestItemStatus.UnPass
                            )
                        )
                        {
                            TestItemOfPressureControlRange = CalibrationRecordTestItemStatus.InCalibration;
                        }
                    }
                    else
                    {
                        IsCheckPressureControlRange = false;
                        // Any other selected status, such as NotCalibration, is copied from the
                        // setting by its ID, and the check flag is cleared.
                        TestItemOfPressureControlRange = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                    }
                }
            }

            item = calItemsSetting.Where(t => t.Code == "InsulationResistance").FirstOrDefault();
            if (item != null)
            {
                if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckInsulationResistance = true;

                    if (isNew
                        || (TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.Pass        // 如果是已保存的记录，并且计算状态已经是通过或者不通过，就不需要再覆盖
                             && TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.UnPass
                            )
                    )
                    {
                        // Unlike the other items, a checked insulation resistance item starts at
                        // Pass. This matches the default readings of 21, which already clear the
                        // threshold of 20.
                        TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
                    }
                }
                else
                {
                    IsCheckInsulationResistance = false;
                    TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                }
            }

            // Insulation strength, like appearance, takes its settings through its bool item
            // rather than by a code lookup here.
            TestItemOfInsulationStrengthWithCode.Initialize(calItemsSetting);

            item = calItemsSetting.Where(t => t.Code == "SetPointDeviation").FirstOrDefault();
            if (item != null)
            {
                if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    // The setter turns this into false while IsOnlyShowOriginalData is on, yet the
                    // status below still becomes InCalibration.
                    IsCheckSetPointDeviation = true;

                    if (isNew
                       || (TestItemOfSetPointDeviation != CalibrationRecordTestItemStatus.Pass       // 如果是已保存的记录，并且计算状态已经是通过或者不通过，就不需要再覆盖
                            && TestItemOfSetPointDeviation != CalibrationRecordTestItemStatus.UnPass
                        )
                    )
                    {
                        TestItemOfSetPointDeviation = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    IsCheckSetPointDeviation = false;
                    // Parsing the selected status ID gives the same status object kinds that the
                    // equality checks elsewhere compare against.
                    TestItemOfSetPointDeviation = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                }
            }

            item = calItemsSetting.Where(t => t.Code == "RepeatabilityError").FirstOrDefault();
            if (item != null)
            {
                if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckRepeatabilityError = true;

                    if (isNew
                        || (TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.Pass        // 如果是已保存的记录，并且计算状态已经是通过或者不通过，就不需要再覆盖
                             && TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.UnPass
                            )
                    )
                    {
                        TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    IsCheckRepeatabilityError = false;

                    TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                }
            }

            item = calItemsSetting.Where(t => t.Code == "DifferentialGap").FirstOrDefault();
            if (item != null)
            {
                if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckDifferentialGap = true;

                    if (isNew
                        || (TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.Pass        // 如果是已保存的记录，并且计算状态已经是通过或者不通过，就不需要再覆盖
                             && TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.UnPass
                            )
                    )
                    {
                        TestItemOfDifferentialGap = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    IsCheckDifferentialGap = false;

                    TestItemOfDifferentialGap = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                }
            }
        }

        public override void ImportOtherItemTestData(TestDataBase testdata)
        {
            if (testdata != null)
            {
                // Only a record of this same type contributes; any other record is ignored without
                // notice.
                JJG544_2011_TestData data = testdata as JJG544_2011_TestData;
                if (data != null)
                {
                    // The bool items are reference objects and are shared with the source record,
                    // and each setter re-binds the shared item to this record's status. The
                    // insulation readings go through their setters, so each changed value re-runs
                    // IsPassInsulationResistance.
                    TestItemOfAppearanceCheckWithCode = data.TestItemOfAppearanceCheckWithCode;
                    TestItemOfInsulationStrengthWithCode = data.TestItemOfInsulationStrengthWithCode;
                    InsulationResistanceFirstValue = data.InsulationResistanceFirstValue;
                    InsulationResistanceSecondValue = data.InsulationResistanceSecondValue;
                    InsulationResistanceThirdValue = data.InsulationResistanceThirdValue;
                }
            }
        }

        #region 外观检查
        /// <summary> 外观检查状态
        /// 
        /// 说明：界面数据绑定需与外观检查是否通过的选择一致
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfAppearanceCheck
        {
            get
            {
                return _TestItemOfAppearanceCheck;
            }
            set
            {
                // Changes are announced through SetPropertyValue. DoAppearanceCheck writes this
                // status from the bool item.
                SetPropertyValue(ref _TestItemOfAppearanceCheck, value, () => TestItemOfAppearanceCheck,
                    true);
            }
        }

        /// <summary> 外观是否检查校验项目与文字绑定
        /// 
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheckWithCode
        {
            get
            {
                if (_TestItemOfAppearanceCheckWithCode == null)
                {
                    // Created on first read, with IsPass derived from the current status, and then
                    // linked to TestItemOfAppearanceCheck by TestItemStatusBinding. That call
                    // returns a less specific type, so it is cast back.
                    _TestItemOfAppearanceCheckWithCode = new TestResultItemWithBool("AppearanceCheck")
                    {
                        IsCheck = true,
                        IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfAppearanceCheck)
                    }.TestItemStatusBinding(() => this.TestItemOfAppearanceCheck)
                     as TestResultItemWithBool;
                }
                return _TestItemOfAppearanceCheckWithCode;
            }
            set
            {
                // The reverse binding is set up only when SetPropertyValue returns true, so
                // assigning the same instance again does not bind it twice.
                if (SetPropertyValue(ref _TestItemOfAppearanceCheckWithCode, value,
                    () => TestItemOfAppearanceCheckWithCode))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfAppearanceCheck);
                }
            }
        }

        /// <summary> 进行外观检查
        /// 
        /// </summary>
        public bool DoAppearanceCheck()
        {
            // An item that is switched off counts as passed and keeps its status.
            if (TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            // The status is copied from the bool item before it is judged, so a tick in the UI
            // reaches TestItemStatusList only when this runs, as it does inside Calculate.
            TestItemOfAppearanceCheck = TestItemOfAppearanceCheckWithCode.TestItemStatus;
            return TestItemOfAppearanceCheckWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
        }
        #endregion
        #region 压力控制范围
        /// <summary> 是否检查压力控制
        /// 
        /// </summary>
        public bool IsCheckPressureControlRange
        {
            get
            {
                return _IsCheckPressureControlRange;
            }
            set
            {
                SetPropertyValue<bool>(ref _IsCheckPressureControlRange, value, "IsCheckPressureControlRange");
            }
        }

        /// <summary> 压力控制校验状态
        /// 
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfPressureControlRange
        {
            get
            {
                return _TestItemOfPressureControlRange;
            }
            set
            {
                // The Passed mirror is written before the status itself, so both agree by the time
                // the status change is announced.
                if (value == CalibrationRecordTestItemStatus.Pass)
                {
                    PressureControlRangePassed = true;
                }
                else if (value == CalibrationRecordTestItemStatus.UnPass)
                {
                    PressureControlRangePassed = false;
                }
                else
                {
                    PressureControlRangePassed = null;
                }

                SetPropertyValue(ref _TestItemOfPressureControlRange, value, () => TestItemOfPressureControlRange,
                    true);
            }
        }

        /// <summary> 压力控制范围是否校验项目与文字绑定
        /// 
        /// </summary>
        public TestResultItemWithBool TestItemOfPressureControlRangeWithCode
        {
            get
            {
                // Returns a fresh snapshot on every read. It is used only to label failure
                // messages, and changing it does not touch the status.
                return new TestResultItemWithBool("PressureControlRange")
                {
                    TestItemStatus = this.TestItemOfPressureControlRange
                };
            }
        }

        public void CalculateToleranceOfPressureControlRange()
        {
            PressureSwitchInfo uut = this.UUTInfo as PressureSwitchInfo;
            // The span is an absolute difference, so its size does not depend on which end is
            // larger; e.g. Down 0 and Up 10 give 10.
            double uutRange = Math.Abs(uut.Range.Up.P - uut.Range.Down.P);

            // NotCalibration and Unknown both set the bounds to NaN, which also blanks their text
            // twins.
            if (
                this.TestItemOfPressureControlRange != CalibrationRecordTestItemStatus.NotCalibration
                && this.TestItemOfPressureControlRange != CalibrationRecordTestItemStatus.Unknown
                )
            {
                if (uut.Range.RangeType == PressureRangeType.Positive)
                {
                    // Positive range: the required window runs from 15% to 95% of span above Down,
                    // so a 0..10 range gives 1.5 and 9.5.
                    ToleranceOfPressureControlRangeLower = uut.Range.Down.P + 0.15 * uutRange;
                    ToleranceOfPressureControlRangeUpper = uut.Range.Down.P + 0.95 * uutRange;
                }
                else if (uut.Range.RangeType == PressureRangeType.Negative)
                {
                    // Negative range swaps the factors. For example, Down -100 and Up 0 give a
                    // span of 100, a lower bound of -5 and an upper bound of -85.
                    ToleranceOfPressureControlRangeLower = uut.Range.Down.P + 0.95 * uutRange;
                    ToleranceOfPressureControlRangeUpper = uut.Range.Down.P + 0.15 * uutRange;
                }
                else if (uut.Range.RangeType == PressureRangeType.Gauge)
                {
                    // Gauge uses the same window as Positive. Any other range type leaves the
                    // previous bounds in place.
                    ToleranceOfPressureControlRangeLower = uut.Range.Down.P + 0.15 * uutRange;
                    ToleranceOfPressureControlRangeUpper = uut.Range.Down.P + 0.95 * uutRange;
                }
            }
            else
            {
                ToleranceOfPressureControlRangeLower = ToleranceOfPressureControlRangeUpper = double.NaN;
            }
        }

        /// <summary> 压力控制范围是否校验合格
        /// 
        /// </summary>
        public bool IsPassPressureControlRange()
        {
            // An item that is switched off counts as passed, and the percent text and bounds are
            // left alone.
            if (TestItemOfPressureControlRange == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }

            PressureSwitchInfo uut = (UUTInfo as PressureSwitchInfo);

            double uutRange = Math.Abs(uut.Range.Up.P - uut.Range.Down.P);

            // Percent of span is measured from Down; e.g. a 0..10 range with readings 1.2 and 9.8
            // gives "12.00~98.00". The division is in doubles, so a zero span yields infinity or
            // NaN text rather than an exception.
            double percentLower = (PressureControlRangeLower - uut.Range.Down.P) / uutRange * 100d;
            double percentUpper = (PressureControlRangeUpper - uut.Range.Down.P) / uutRange * 100d;

            this.RealPressureControlRangePercentStr = percentLower.ToString("F2") + "~" + percentUpper.ToString("F2");

            // The bounds are refreshed here. With a status of Unknown they become NaN, both
            // comparisons below are false, and the item becomes UnPass.
            CalculateToleranceOfPressureControlRange();

            // Passing needs the switch to cover the whole window: a lower reading at or below the
            // lower bound and an upper reading at or above the upper bound. On 0..10, readings 1.2
            // and 9.8 pass, while 2.0 and 9.8 fail.
            if (PressureControlRangeLower <= ToleranceOfPressureControlRangeLower && PressureControlRangeUpper >= ToleranceOfPressureControlRangeUpper)
            {
                TestItemOfPressureControlRange = CalibrationRecordTestItemStatus.Pass;
                //压力控制范围合格
                return true;
            }
            else
            {
                TestItemOfPressureControlRange = CalibrationRecordTestItemStatus.UnPass;
                //压力控制范围不合格
                return false;
            }
        }

        /// <summary> 压力范围的下限值,数值绑定
        /// 
        /// </summary>
        public double PressureControlRangeLower
        {
            get
            {
                return _PressureControlRangeLower;
            }
            set
            {
                // NaN shows as empty text. Other values are converted through decimal so the text
                // has no exponent notation, e.g. 0.00001 rather than 1E-05; an infinite value
                // would make that cast throw.
                if (double.IsNaN(value)) PressureControlRangeLowerStr = "";
                else PressureControlRangeLowerStr = ((decimal)value).ToString();
                SetPropertyValue(ref _PressureControlRangeLower, value, () => PressureControlRangeLower);
            }
        }

        /// <summary> 压力范围的下限值,前台文字绑定
        /// 
        /// </summary>
        public string PressureControlRangeLowerStr
        {
            get
            {
                return _PressureControlRangeLowerStr;
            }
            set
            {
                SetPropertyValue(ref _PressureControlRangeLowerStr, value, () => PressureControlRangeLowerStr);
            }
        }

        /// <summary> 压力范围的上限值,数值绑定
        /// 
        /// </summary>
        public double PressureControlRangeUpper
        {
            get
            {
                return _PressureControlRangeUpper;
            }
            set
            {
                // Uses the same NaN-to-empty and decimal conversion as the lower bound.
                if (double.IsNaN(value)) PressureControlRangeUpperStr = "";
                else PressureControlRangeUpperStr = ((decimal)value).ToString();
                SetPropertyValue(ref _PressureControlRangeUpper, value, () => PressureControlRangeUpper);
            }
        }

        /// <summary> 压力范围的上限值,前台文字绑定
        /// 
        /// </summary>
        public string PressureControlRangeUpperStr
        {
            get
            {
                return _PressureControlRangeUpperStr;
            }
            set
            {
                SetPropertyValue(ref _PressureControlRangeUpperStr, value, () => PressureControlRangeUpperStr);
            }
        }

        /// <summary> 压力范围的下限值的容差,容差绑定
        /// 
        /// </summary>
        public double ToleranceOfPressureControlRangeLower
        {
            get
            {
                return _ToleranceOfPressureControlRangeLower;
            }
            set
            {
                // Uses the same conversion rules. Only CalculateToleranceOfPressureControlRange
                // writes these bounds; the user does not.
                if (double.IsNaN(value)) ToleranceOfPressureControlRangeLowerStr = "";
                else ToleranceOfPressureControlRangeLowerStr = ((decimal)value).ToString();

                SetPropertyValue(ref _ToleranceOfPressureControlRangeLower, value, () => ToleranceOfPressureControlRangeLower);
            }
        }

        /// <summary> 压力范围的下限值的容差,容差文字绑定
        /// 
        /// </summary>
        public string ToleranceOfPressureControlRangeLowerStr
        {
            get
            {
                return _ToleranceOfPressureControlRangeLowerStr;
            }
            set
            {
                SetPropertyValue(ref _ToleranceOfPressureControlRangeLowerStr, value, () => ToleranceOfPressureControlRangeLowerStr);
            }
        }

        /// <summary> 压力范围的上限值的容差,容差绑定
        /// 
        /// </summary>
        public double ToleranceOfPressureControlRangeUpper
        {
            get
            {
                return _ToleranceOfPressureControlRangeUpper;
            }
            set
            {
                if (double.IsNaN(value)) ToleranceOfPressureControlRangeUpperStr = "";
                else ToleranceOfPressureControlRangeUpperStr = ((decimal)value).ToString();
                SetPropertyValue(ref _ToleranceOfPressureControlRangeUpper, value, () => ToleranceOfPressureControlRangeUpper);
            }
        }

        /// <summary> 压力范围的上限值的容差,容差文字绑定
        /// 
        /// </summary>
        public string ToleranceOfPressureControlRangeUpperStr
        {
            get
            {
                return _ToleranceOfPressureControlRangeUpperStr;
            }
            set
            {
                SetPropertyValue(ref _ToleranceOfPressureControlRangeUpperStr, value, () => ToleranceOfPressureControlRangeUpperStr);
            }
        }

        /// <summary> 设定点范围的下限值和上限值的字符串
        /// 
        /// </summary>
        public string SetPointRangeString
        {
            get
            {
                return _SetPointRangeString;
            }
            set
            {
                SetPropertyValue(ref _SetPointRangeString, value, () => SetPointRangeString);
            }
        }

        /// <summary> 比较压力范围结果时,相对于量程的百分比
        /// 
        /// </summary>
        public string RealPressureControlRangePercentStr
        {
            get
            {
                return _RealPressureControlRangePercentStr;
            }
            set
            {
                // Written by IsPassPressureControlRange, and cleared by Initialize or by Calculate
                // when a range reading is missing.
                SetPropertyValue(ref _RealPressureControlRangePercentStr, value, () => RealPressureControlRangePercentStr);
            }
        }

        /// <summary> 压力控制范围校验是否通过
        /// 
        /// </summary>
        public bool? PressureControlRangePassed
        {
            get
            {
                return _PressureControlRangePassed;
            }
            set
            {
                SetPropertyValue(ref _PressureControlRangePassed, value, () => PressureControlRangePassed);
            }
        }
        #endregion
        #region 设定点偏差
        /// <summary> 压力开关设定上下限后的校验点集合
        /// 
        /// </summary>
        public ObservableCollection<RoundTripPressureSwitchSetPointData> PressureData
        {
            get
            {
                return _PressureData;
            }

            set
            {
                // Replacing the collection does not rebuild GroupedTestDataList, so
                // InitilizeGroupedTestDataList must follow any new assignment.
                SetPropertyValue(ref _PressureData, value, () => PressureData);
            }
        }

        /// <summary> 对校验点集合进行分组处理集合
        /// 
        /// </summary>
        public ListCollectionView GroupedTestDataList
        {
            get
            {
                return _GroupedTestDataList;
            }
            set
            {
                // The view is built by InitilizeGroupedTestDataList through
                // CreateGroupedTestDataList.
                SetPropertyValue(ref _GroupedTestDataList, value, () => GroupedTestDataList);
            }
        }

        /// <summary> 是否检查设定点偏差
        /// 
        /// </summary>
        public bool IsCheckSetPointDeviation
        {
            get
            {
                return _IsCheckSetPointDeviation;
            }
            set
            {
                // Original-data-only mode overrides any request to check this item.
                if (IsOnlyShowOriginalData) value = false;
                SetPropertyValue(ref _IsCheckSetPointDeviation, value, () => IsCheckSetPointDeviation);
            }
        }

        /// <summary> 是否检查重复性偏差
        /// 
        /// </summary>
        public bool IsCheckRepeatabilityError
        {
            get
            {
                return _IsCheckRepeatabilityError;
            }
            set
            {
                if (IsOnlyShowOriginalData) value = false;
                SetPropertyValue(ref _IsCheckRepeatabilityError, value, () => IsCheckRepeatabilityError);
            }
        }

        /// <summary> 是否检查差动
        /// 
        /// </summary>
        public bool IsCheckDifferentialGap
        {
            get
            {
                return _IsCheckDifferentialGap;
            }
            set
            {
                if (IsOnlyShowOriginalData) value = false;
                SetPropertyValue(ref _IsCheckDifferentialGap, value, () => IsCheckDifferentialGap);
            }
        }

        /// <summary> 设定点偏差校验状态
        /// 
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfSetPointDeviation
        {
            get
            {
                return _TestItemOfSetPointDeviation;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfSetPointDeviation, value, () => TestItemOfSetPointDeviation,
                    true);
            }
        }

        /// <summary> 设定点偏差是否校验项目与文字绑定
        /// 
        /// </summary>
        public TestResultItemWithBool TestItemOfSetPointDeviationWithCode
        {
            get
            {
                return new TestResultItemWithBool("SetPointDeviation")
                {
                    TestItemStatus = this.TestItemOfSetPointDeviation
                };
            }
        }

        /// <summary> 重复性偏差校验状态
        /// 
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfRepeatabilityError
        {
            get
            {
                return _TestItemOfRepeatabilityError;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfRepeatabilityError, value, () => TestItemOfRepeatabilityError,
                    true);
            }
        }

        /// <summary> 重复性偏差是否校验项目与文字绑定
        /// 
        /// </summary>
        public TestResultItemWithBool TestItemOfRepeatabilityErrorWithCode
        {
            get
            {
                return new TestResultItemWithBool("RepeatabilityError")
                {
                    TestItemStatus = this.TestItemOfRepeatabilityError
                };
            }
        }

        /// <summary> 差动状态
        /// 
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfDifferentialGap
        {
            get
            {
                return _TestItemOfDifferentialGap;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfDifferentialGap, value, () => TestItemOfDifferentialGap,
                    true);
            }
        }

        /// <summary> 差动是否校验项目与文字绑定
        /// 
        /// </summary>
        public TestResultItemWithBool TestItemOfDifferentialGapWithCode
        {
            get
            {
                return new TestResultItemWithBool("DifferentialGap")
                {
                    TestItemStatus = this.TestItemOfDifferentialGap
                };
            }
        }

        /// <summary> 所有校验点集合关于每一个设定点的最终结果
        /// 
        /// </summary> 
        public ObservableCollection<PressureSwitchSetPointFinalResult> PressureDataFinalResult
        {
            get
            {
                return _PressureDataFinalResult;
            }

            set
            {
                // A plain setter with no change notice, unlike the other properties.
                // InitilizeProfile assigns a new collection through it.
                _PressureDataFinalResult = value;
            }
        }

        /// <summary> 设定点偏差校验中的最大偏差结果，百分比
        /// 
        /// </summary>
        public double MaxErrorOfSetPoint
        {
            get
            {
                return _MaxErrorOfSetPoint;
            }
            set
            {
                // Any new value turns the symbol handler off. CalculateAllSetpointsError turns it
                // back on after this assignment when a NaN appears among the per-point
                // percentages.
                MaxErrorOfSetPointSymbolHandler.IsAvailable = false;
                if (double.IsNaN(value))
                {
                    MaxErrorOfSetPointStr = "/";
                }
                else
                {
                    // Formats the raw double with a percent sign, e.g. 0.35 becomes "0.35%".
                    MaxErrorOfSetPointStr = string.Format("{0}%", value);
                }
                SetPropertyValue(ref _MaxErrorOfSetPoint, value, "MaxErrorOfSetPoint");
            }
        }

        /// <summary> 设定点偏差校验中的最大偏差结果，百分比字符串
        /// 
        /// </summary>
        public string MaxErrorOfSetPointStr
        {
            get
            {
                return _MaxErrorOfSetPointStr;
            }
            set
            {
                SetPropertyValue(ref _MaxErrorOfSetPointStr, value, "MaxErrorOfSetPointStr");
            }
        }

        /// <summary> 设定点偏差校验中的最大重复性偏差结果，大值转换
        /// 
        /// </summary>
        public double MaxErrorOfRepeatability
        {
            get
            {
                return _MaxErrorOfRepeatability;
            }
            set
            {
                // Only NaN refreshes the text here. For numbers, CalculateAllSetpointsError writes
                // the combined two-sided text itself after setting this value.
                if (double.IsNaN(value))
                {
                    MaxErrorOfRepeatabilityStr = "/";
                }
                SetPropertyValue(ref _MaxErrorOfRepeatability, value, "MaxErrorOfRepeatability");
            }
        }

        /// <summary> 设定点偏差校验中的最大重复性偏差结果，大值转换,字符串
        /// 
        /// </summary>
        public string MaxErrorOfRepeatabilityStr
        {
            get
            {
                return _MaxErrorOfRepeatabilityStr;
            }
            set
            {
                SetPropertyValue(ref _MaxErrorOfRepeatabilityStr, value, "MaxErrorOfRepeatabilityStr");
            }
        }

        /// <summary> 设定点偏差校验中的最大高值的重复性偏差值
        /// 
        /// </summary>
        public double MaxErrorOfHighSwitchingRepeatabilityValue
        {
            get
            {
                return _MaxErrorOfHighSwitchingRepeatabilityValue;
            }
            set
            {
                // Uses the same "/" for NaN and rounding to ReferenceDecimalDigits as the other
                // pressure-valued maxima.
                if (double.IsNaN(value))
                    MaxErrorOfHighSwitchingRepeatabilityValueStr = "/";
                else
                    MaxErrorOfHighSwitchingRepeatabilityValueStr = DecimalDigitsRound.Round(value, this.ReferenceDecimalDigits);
                SetPropertyValue(ref _MaxErrorOfHighSwitchingRepeatabilityValue, value, () => MaxErrorOfHighSwitchingRepeatabilityValue);
            }
        }

        public string MaxErrorOfHighSwitchingRepeatabilityValueStr
        {
            get
            {
                return _MaxErrorOfHighSwitchingRepeatabilityValueStr;
            }
            set
            {
                SetPropertyValue(ref _MaxErrorOfHighSwitchingRepeatabilityValueStr, value, () => MaxErrorOfHighSwitchingRepeatabilityValueStr);
            }
        }

        /// <summary> 设定点偏差校验中的最大低值的重复性偏差值
        /// 
        /// </summary>
        public double MaxErrorOfLowSwitchingRepeatabilityValue
        {
            get
            {
                return _MaxErrorOfLowSwitchingRepeatabilityValue;
            }
            set
            {
                if (double.IsNaN(value))
                    MaxErrorOfLowSwitchingRepeatabilityValueStr = "/";
                else
                    MaxErrorOfLowSwitchingRepeatabilityValueStr = DecimalDigitsRound.Round(value, this.ReferenceDecimalDigits);
                SetPropertyValue(ref _MaxErrorOfLowSwitchingRepeatabilityValue, value, () => MaxErrorOfLowSwitchingRepeatabilityValue);
            }
        }

        public string MaxErrorOfLowSwitchingRepeatabilityValueStr
        {
            get
            {
                return _MaxErrorOfLowSwitchingRepeatabilityValueStr;
            }
            set
            {
                SetPropertyValue(ref _MaxErrorOfLowSwitchingRepeatabilityValueStr, value, () => MaxErrorOfLowSwitchingRepeatabilityValueStr);
            }
        }

        /// <summary> 差动校验中的最小差动，百分比
        /// 
        /// </summary>
        public double MaxErrorOfMinDifferentialGap
        {
            get
            {
                return _MaxErrorOfMinDifferentialGap;
            }
            set
            {
                if (double.IsNaN(value))
                {
                    MaxErrorOfMinDifferentialGapStr = "/";
                }
                else
                {
                    // Formats the raw percent, e.g. 5.2 becomes "5.2%", and NaN becomes "/".
                    MaxErrorOfMinDifferentialGapStr = string.Format("{0}%", value);
                }
                SetPropertyValue(ref _MaxErrorOfMinDifferentialGap, value, "MaxErrorOfMinDifferentialGap");
            }
        }

        /// <summary> 差动校验中的最大差动，百分比
        /// 
        /// </summary>
        public double MaxErrorOfMaxDifferentialGap
        {
            get
            {
                return _MaxErrorOfMaxDifferentialGap;
            }
            set
            {
                if (double.IsNaN(value))
                {
                    MaxErrorOfMaxDifferentialGapStr = "/";
                }
                else
                {
                    MaxErrorOfMaxDifferentialGapStr = string.Format("{0}%", value);
                }
                SetPropertyValue(ref _MaxErrorOfMaxDifferentialGap, value, "MaxErrorOfMaxDifferentialGap");
            }
        }

        /// <summary> 差动校验中的最小差动，百分比为字符串形式
        /// 
        /// </summary>
        public string MaxErrorOfMinDifferentialGapStr
        {
            get
            {
                return _MaxErrorOfMinDifferentialGapStr;
            }
            set
            {
                SetPropertyValue(ref _MaxErrorOfMinDifferentialGapStr, value, "MaxErrorOfMinDifferentialGapStr");
            }
        }

        /// <summary> 差动校验中的最小差动的压力值
        /// 
        /// </summary>
        public double MaxErrorOfMinDifferentialGapValue
        {
            get
            {
                return _MaxErrorOfMinDifferentialGapValue;
            }
            set
            {
                // NaN shows as "/"; other values are rounded to ReferenceDecimalDigits.
                if (double.IsNaN(value))
                    MaxErrorOfMinDifferentialGapValueStr = "/";
                else
                    MaxErrorOfMinDifferentialGapValueStr = DecimalDigitsRound.Round(value, this.ReferenceDecimalDigits);
                SetPropertyValue(ref _MaxErrorOfMinDifferentialGapValue, value, () => MaxErrorOfMinDifferentialGapValue);
            }
        }

        public string MaxErrorOfMinDifferentialGapValueStr
        {
            get
            {
                return _MaxErrorOfMinDifferentialGapValueStr;
            }
            set
            {
                SetPropertyValue(ref _MaxErrorOfMinDifferentialGapValueStr, value, () => MaxErrorOfMinDifferentialGapValueStr);
            }
        }

        /// <summary> 差动校验中的最大差动，百分比为字符串形式
        /// 
        /// </summary>
        public string MaxErrorOfMaxDifferentialGapStr
        {
            get
            {
                return _MaxErrorOfMaxDifferentialGapStr;
            }
            set
            {
                SetPropertyValue(ref _MaxErrorOfMaxDifferentialGapStr, value, "MaxErrorOfMaxDifferentialGapStr");
            }
        }

        /// <summary> 差动校验中的最大差动的压力值
        /// 
        /// </summary>
        public double MaxErrorOfMaxDifferentialGapValue
        {
            get
            {
                return _MaxErrorOfMaxDifferentialGapValue;
            }
            set
            {
                if (double.IsNaN(value))
                { MaxErrorOfMaxDifferentialGapValueStr = "/"; }
                else
                    MaxErrorOfMaxDifferentialGapValueStr = DecimalDigitsRound.Round(value, this.ReferenceDecimalDigits);
                SetPropertyValue(ref _MaxErrorOfMaxDifferentialGapValue, value, () => MaxErrorOfMaxDifferentialGapValue);
            }
        }

        public string MaxErrorOfMaxDifferentialGapValueStr
        {
            get
            {
                return _MaxErrorOfMaxDifferentialGapValueStr;
            }
            set
            {
                SetPropertyValue(ref _MaxErrorOfMaxDifferentialGapValueStr, value, () => MaxErrorOfMaxDifferentialGapValueStr);
            }
        }

        /// <summary> 设定点偏差的容差，百分比
        /// 
        /// </summary>
        public double ToleranceOfSetPoint
        {
            get
            {
                return _ToleranceOfSetPoint;
            }
            set
            {
                // NaN clears both texts and the pressure value. Otherwise the percent of span
                // becomes a pressure through FullSpanMultiplyPressureRange, so 0.5 on a 0..10 span
                // gives "±0.5%" and 0.05.
                if (double.IsNaN(value))
                {
                    ToleranceOfSetPointStr = string.Empty;
                    ToleranceOfSetPointValue = double.NaN;
                }
                else
                {
                    ToleranceOfSetPointStr = string.Format("±{0}%", value);
                    ToleranceOfSetPointValue = FullSpanMultiplyPressureRange(value);
                }
                SetPropertyValue(ref _ToleranceOfSetPoint, value, "ToleranceOfSetPoint");
            }
        }

        /// <summary> 设定点偏差的容差，百分比字符串
        /// 
        /// </summary>
        public string ToleranceOfSetPointStr
        {
            get
            {
                return _ToleranceOfSetPointStr;
            }
            set
            {
                SetPropertyValue(ref _ToleranceOfSetPointStr, value, "ToleranceOfSetPointStr");
            }
        }

        /// <summary> 设定点偏差的容差，压力值
        /// 
        /// </summary>
        public double ToleranceOfSetPointValue
        {
            get
            {
                return _ToleranceOfSetPointValue;
            }
            set
            {
                if (double.IsNaN(value))
                {
                    ToleranceOfSetPointValueStr = string.Empty;
                    ToleranceOfSetPointDoubleStr = string.Empty;
                }
                else
                {
                    ToleranceOfSetPointValueStr = "±" + value.ToString();
                    // Adds the range unit's text to form the display string, e.g. "±0.05" followed
                    // by the unit. UUTInfo must be a PressureSwitchInfo here.
                    ToleranceOfSetPointDoubleStr = "±" + value.ToString() + (this.UUTInfo as PressureSwitchInfo).Range.Unit.ToString();
                }
                SetPropertyValue(ref _ToleranceOfSetPointValue, value, () => ToleranceOfSetPointValue);
            }
        }

        /// <summary> 设定点偏差的容差，压力值字符串
        /// 
        /// </summary>
        public string ToleranceOfSetPointValueStr
        {
            get
            {
                return _ToleranceOfSetPointValueStr;
            }
            set
            {
                SetPropertyValue(ref _ToleranceOfSetPointValueStr, value, () => ToleranceOfSetPointValueStr);
            }
        }

        /// <summary> 设定点偏差的容差，压力值字符串double形式
        /// 
        /// </summary>
        public string ToleranceOfSetPointDoubleStr
        {
            get
            {
                return _ToleranceOfSetPointDoubleStr;
            }
            set
            {
                SetPropertyValue(ref _ToleranceOfSetPointDoubleStr, value, "ToleranceOfSetPointDoubleStr");
            }
        }

        /// <summary> 重复性偏差的容差，百分比
        /// 
        /// </summary>
        public double ToleranceOfRepeatability
        {
            get
            {
                return _ToleranceOfRepeatability;
            }
            set
            {
                if (double.IsNaN(value))
                {
                    ToleranceOfRepeatabilityStr = string.Empty;
                    ToleranceOfRepeatabilityValueStr = string.Empty;
                }
                else
                {
                    ToleranceOfRepeatabilityStr = string.Format("{0}%", value);
                    // The pressure text comes from the span, so 0.5 on a 0..10 span gives "0.05"
                    // beside "0.5%".
                    ToleranceOfRepeatabilityValueStr = FullSpanMultiplyPressureRange(value).ToString();
                }
                SetPropertyValue(ref _ToleranceOfRepeatability, value, "ToleranceOfRepeatability");
            }
        }

        /// <summary> 重复性偏差的容差，百分比字符串
        /// 
        /// </summary>
        public string ToleranceOfRepeatabilityStr
        {
            get
            {
                return _ToleranceOfRepeatabilityStr;
            }
            set
            {
                SetPropertyValue(ref _ToleranceOfRepeatabilityStr, value, "ToleranceOfRepeatabilityStr");
            }
        }

        /// <summary> 重复性偏差的容差，压力值字符串
        /// 
        /// </summary>
        public string ToleranceOfRepeatabilityValueStr
        {
            get
            {
                return _ToleranceOfRepeatabilityValueStr;
            }
            set
            {
                SetPropertyValue(ref _ToleranceOfRepeatabilityValueStr, value, () => ToleranceOfRepeatabilityValueStr);
            }
        }

        /// <summary> 开关差的容差最小值，百分比
        /// 
        /// </summary>
        public double ToleranceOfMinDifferentialGap
        {
            get
            {
                return _ToleranceOfMinDifferentialGap;
            }
            set
            {
                if (double.IsNaN(value))
                {
                    ToleranceOfMinDifferentialGapStr = "";
                    ToleranceOfMinDifferentialGapValueStr = "";
                }
                else
                {
                    // For example, the default 10 on a 0..10 span gives "10%" and "1".
                    ToleranceOfMinDifferentialGapStr = string.Format("{0}%", value);
                    ToleranceOfMinDifferentialGapValueStr = FullSpanMultiplyPressureRange(value).ToString();
                }
                SetPropertyValue(ref _ToleranceOfMinDifferentialGap, value, "ToleranceOfMinDifferentialGap");
            }
        }

        /// <summary> 开关差的容差最小值，百分比字符串
        /// 
        /// </summary>
        public string ToleranceOfMinDifferentialGapStr
        {
            get
            {
                return _ToleranceOfMinDifferentialGapStr;
            }
            set
            {
                SetPropertyValue(ref _ToleranceOfMinDifferentialGapStr, value, "ToleranceOfMinDifferentialGapStr");
            }
        }

        /// <summary> 开关差的容差最小值，压力值字符串
        /// 
        /// </summary>
        public string ToleranceOfMinDifferentialGapValueStr
        {
            get
            {
                return _ToleranceOfMinDifferentialGapValueStr;
            }
            set
            {
                SetPropertyValue(ref _ToleranceOfMinDifferentialGapValueStr, value, () => ToleranceOfMinDifferentialGapValueStr);
            }
        }

        /// <summary> 开关差的容差最大值，百分比
        /// 
        /// </summary>
        public double ToleranceOfMaxDifferentialGap
        {
            get
            {
                return _ToleranceOfMaxDifferentialGap;
            }
            set
            {
                if (double.IsNaN(value))
                {
                    ToleranceOfMaxDifferentialGapStr = "";
                    ToleranceOfMaxDifferentialGapValueStr = "";
                }
                else
                {
                    // For example, the default 30 on a 0..10 span gives "30%" and "3".
                    ToleranceOfMaxDifferentialGapStr = string.Format("{0}%", value);
                    ToleranceOfMaxDifferentialGapValueStr = FullSpanMultiplyPressureRange(value).ToString();
                }
                SetPropertyValue(ref _ToleranceOfMaxDifferentialGap, value, "ToleranceOfMaxDifferentialGap");
            }
        }

        /// <summary> 开关差的容差最大值，百分比字符串
        /// 
        /// </summary>
        public string ToleranceOfMaxDifferentialGapStr
        {
            get
            {
                return _ToleranceOfMaxDifferentialGapStr;
            }
            set
            {
                SetPropertyValue(ref _ToleranceOfMaxDifferentialGapStr, value, "ToleranceOfMaxDifferentialGapStr");
            }
        }

        /// <summary> 开关差的容差最大值，压力值字符串
        /// 
        /// </summary>
        public string ToleranceOfMaxDifferentialGapValueStr
        {
            get
            {
                return _ToleranceOfMaxDifferentialGapValueStr;
            }
            set
            {
                SetPropertyValue(ref _ToleranceOfMaxDifferentialGapValueStr, value, () => ToleranceOfMaxDifferentialGapValueStr);
            }
        }

        /// <summary> 计算设定点偏差和差动的容差，在加载默认配置信息时调用
        /// 重复性偏差校验项的容差与设定点偏差相同
        /// </summary>
        public void CalculateToleranceOfPressureData()
        {
            // UUTInfo must be a PressureSwitchInfo with an Accuracy, because both are dereferenced
            // unchecked.
            PressureSwitchInfo uut = this.UUTInfo as PressureSwitchInfo;

            if (TestItemOfSetPointDeviation != CalibrationRecordTestItemStatus.NotCalibration
                && TestItemOfSetPointDeviation != CalibrationRecordTestItemStatus.Unknown)
            {
                // The set point tolerance is the UUT's full-scale percent when the item is on or
                // InCalibration. NotCalibration and Unknown give NaN.
                ToleranceOfSetPoint = uut.Accuracy.FSPercent;
            }
            else
            {
                ToleranceOfSetPoint = double.NaN;
            }

            // Gap bounds come from the UUT unless the item is off. When it is off they keep their
            // earlier values, which are the defaults after Clear.
            if (TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.NotCalibration)
            {
                ToleranceOfMinDifferentialGap = uut.DifferentGapToleranceMin;
                ToleranceOfMaxDifferentialGap = uut.DifferentGapToleranceMax;
            }

            if (TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.Unknown
                && TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Repeatability reuses the magnitude of the set point percent, so it follows
                // ToleranceOfSetPoint, including NaN when the set point item is off.
                ToleranceOfRepeatability = Math.Abs(ToleranceOfSetPoint);
            }
            else
            {
                ToleranceOfRepeatability = double.NaN;
            }
        }
        /// <summary>
        /// 判断所有校验点是否都满足单个设定点的校验条件
        /// </summary>
        public bool IsValidPressureData()
        {
            // All returns true for an empty PressureData and throws when it is null.
            return PressureData.All(spData =>
            {
                return ValidSingleSetPoint(spData);
            });
        }
        #endregion
        #region 绝缘性能
        /// <summary> 是否检查绝缘阻值
        /// 
        /// </summary>
        public bool IsCheckInsulationResistance
        {
            get
            {
                return _IsCheckInsulationResistance;
            }
            set
            {
                SetPropertyValue(ref _IsCheckInsulationResistance, value, () => IsCheckInsulationResistance);
            }
        }

        /// <summary> 绝缘阻值是否合格
        /// 
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfInsulationResistance
        {
            get
            {
                return _TestItemOfInsulationResistance;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfInsulationResistance, value, () => TestItemOfInsulationResistance,
                    true);
            }
        }

        /// <summary> 绝缘阻值是否校验项目与文字绑定
        /// 
        /// </summary>
        public TestResultItemWithBool TestItemOfInsulationResistanceWithCode
        {
            get
            {
                return new TestResultItemWithBool("InsulationResistance")
                {
                    TestItemStatus = TestItemOfInsulationResistance
                };
            }
        }

        /// <summary> 绝缘阻值是否合格
        /// 
        /// </summary>
        public bool IsPassInsulationResistance()
        {
            // An item that is switched off counts as passed and its status is left alone.
            if (TestItemOfInsulationResistance == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            // All three readings must be at least 20; e.g. 21, 19.5 and 30 fail because of the
            // second reading.
            if (InsulationResistanceFirstValue < 20
                || InsulationResistanceSecondValue < 20
                || InsulationResistanceThirdValue < 20)
            {
                TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.UnPass;
                return false;
            }
            else
            {
                TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
                return true;
            }
        }

        /// <summary> 第一次的绝缘阻值
        /// 
        /// </summary>
        public double InsulationResistanceFirstValue
        {
            get
            {
                return _InsulationResistanceFirstValue;
            }
            set
            {
                // The item is judged again only when SetPropertyValue returns true, so each new
                // reading updates the status at once.
                if (SetPropertyValue(ref _InsulationResistanceFirstValue, value, () => InsulationResistanceFirstValue))
                    IsPassInsulationResistance();
            }
        }

        /// <summary> 第二次的绝缘阻值
        /// 
        /// </summary>
        public double InsulationResistanceSecondValue
        {
            get
            {
                return _InsulationResistanceSecondValue;
            }
            set
            {
                if (SetPropertyValue(ref _InsulationResistanceSecondValue, value, () => InsulationResistanceSecondValue))
                    IsPassInsulationResistance();
            }
        }

        /// <summary> 第三次的绝缘阻值
        /// 
        /// </summary>
        public double InsulationResistanceThirdValue
        {
            get
            {
                return _InsulationResistanceThirdValue;
            }
            set
            {
                if (SetPropertyValue(ref _InsulationResistanceThirdValue, value, () => InsulationResistanceThirdValue))
                    IsPassInsulationResistance();
            }
        }

        /// <summary> 绝缘强度状态
        /// 
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfInsulationStrength
        {
            get
            {
                return _TestItemOfInsulationStrength;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfInsulationStrength, value, () => TestItemOfInsulationStrength,
                    true);
            }
        }

        /// <summary> 绝缘强度，文字校验点项目绑定
        /// 
        /// </summary>
        public TestResultItemWithBool TestItemOfInsulationStrengthWithCode
        {
            get
            {
                if (_TestItemOfInsulationStrengthWithCode == null)
                {
                    // Created lazily in the same way as the appearance item, and linked to
                    // TestItemOfInsulationStrength.
                    _TestItemOfInsulationStrengthWithCode = new TestResultItemWithBool("InsulationStrength")
                    {
                        IsCheck = true,
                        IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfInsulationStrength)
                    }.TestItemStatusBinding(() => this.TestItemOfInsulationStrength)
                     as TestResultItemWithBool;
                }
                return _TestItemOfInsulationStrengthWithCode;
            }
            set
            {
                if (SetPropertyValue(ref _TestItemOfInsulationStrengthWithCode, value,
                    () => TestItemOfInsulationStrengthWithCode))
                {
                    // Re-binding happens only when SetPropertyValue returns true.
                    value.TestItemStatusReverseBinding(() => TestItemOfInsulationStrength);
                }
            }
        }

        /// <summary> 绝缘强度是否合格
        /// 
        /// 说明：绝缘强度为外观项目
        /// </summary>
        public bool IsPassInsulationStrength()
        {
            if (TestItemOfInsulationStrength == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }

            // The status is taken from the bool item before it is judged, as in DoAppearanceCheck.
            TestItemOfInsulationStrength = TestItemOfInsulationStrengthWithCode.TestItemStatus;
            return TestItemOfInsulationStrengthWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
        }
        #endregion

        /// <summary>
        /// 该操作不是拷贝操作！
        /// </summary>
        public override void Initialize()
        {
            // Base initialization comes first. Clear then resets results and the readings of the
            // current entries before the profile replaces those entries.
            base.Initialize();  //继承父类变量的初始化
            Clear();

            // Without UUT info nothing else can be derived, so the record is left with cleared
            // results and no new PressureData.
            if (this.UUTInfo == null)
                return;

            PressureSwitchInfo uut = this.UUTInfo as PressureSwitchInfo;
            this.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uut.Resolution);
            // Reference digits are one more than the UUT's, e.g. 3 when the resolution gives 2.
            // Every rounding of results and parsed readings below uses them.
            this.ReferenceDecimalDigits = this.UUTDecimalDigits + 1;
            // For example, a set point range from 1 to 8 shows as "1~8".
            this.SetPointRangeString = string.Format("{0}~{1}", uut.SetPointRange.Down.P, uut.SetPointRange.Up.P);
            this.RealPressureControlRangePercentStr = string.Empty;
            // Computed before the profile is loaded, so the range bounds reflect the item status
            // already set.
            CalculateToleranceOfPressureControlRange();

            //初始化配置信息和校验点集合
            InitilizeProfile();
            InitilizeGroupedTestDataList();
        }

        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            // Starts a fresh result set. Both collections are replaced rather than cleared, and
            // each new entry gets this record as its TestData.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            PressureData = new ObservableCollection<RoundTripPressureSwitchSetPointData>();
            PressureDataFinalResult = new ObservableCollection<PressureSwitchSetPointFinalResult>();

            if (Profile != null && Profile.Points != null)
            {
                PressureSwitchInfo uut = this.UUTInfo as PressureSwitchInfo;
                // For example, 3 points and 2 cycles give 6 entries: sequence numbers 1,1,2,2,3,3
                // with cycle indices 0 and 1 in each pair. Each final result holds its own point's
                // 2 entries.
                for (int i = 0; i < Profile.Points.Count; i++)
                {
                    PressureSwitchSetPointFinalResult finalResult = new PressureSwitchSetPointFinalResult();
                    for (int j = 0; j < Profile.Cycles; j++)
                    {
                        // Each profile point must be a SwitchCalibrationPointInfo, because the
                        // result of the as-cast is used without a null check.
                        SwitchCalibrationPointInfo calPoint = Profile.Points[i] as SwitchCalibrationPointInfo;
                        RoundTripPressureSwitchSetPointData pData = new RoundTripPressureSwitchSetPointData();
                        pData.TestData = this;
                        pData.CycleIndex = j;
                        pData.SequenceNumber = i + 1;
                        pData.SetPoint = calPoint.SetPoint;
                        pData.SetPointTolerance = calPoint.SetPointTolerance;
                        pData.CalibrationPoint = calPoint;

                        PressureSwitchHighLowCalibrationPointInfo calPointEx = calPoint as PressureSwitchHighLowCalibrationPointInfo;
                        // High and low set points and their tolerances are copied only for points
                        // of type HighAndLow.
                        if (calPointEx != null && calPointEx.Type == PressureSwitchSetPointControlType.HighAndLow)
                        {
                            pData.IsHighLowSetPoint = calPointEx.IsHighLowSetPoint;
                            pData.HighSetPoint = calPointEx.HighSetPoint;
                            pData.LowSetPoint = calPointEx.LowSetPoint;
                            pData.HighSetPointTolerance = calPointEx.HighSetPointTolerance;
                            pData.LowSetPointTolerance = calPointEx.LowSetPointTolerance;
                        }

                        finalResult.SetPointDataList.Add(pData);
                        this.PressureData.Add(pData);
                    }
                    // The final result carries the profile point itself, which
                    // CalculateAllSetpointsError later matches by SequenceNumber.
                    finalResult.SetPoint = this.Profile.Points[i].SetPoint;
                    finalResult.CalibrationPoint = this.Profile.Points[i];
                    this.PressureDataFinalResult.Add(finalResult);
                }

                //将校验点的设定点数值，按照和设定点范围的关系，进行小数点位数处理(使用四舍五入取整)
                this.Profile.RoundSetPoint(this.PressureData.Select(t => t.CalibrationPoint),this);
                //对最终结果集合设置序号
                SequencingService.SetCollectionSequence(this.PressureDataFinalResult);

                //根据第一个校验点的类型设置开关类型
                if (this.Profile?.Points != null && this.Profile.Points.Count > 0)
                    uut.TripType = PressureSwitchTripType.GetPressureSwitchTripTypetems().FirstOrDefault(
                        t => t.ID == (this.Profile.Points.First() as SwitchCalibrationPointInfo).Type.ID);
            }
        }

        public void InitilizeGroupedTestDataList()
        {
            // There is nothing to group until PressureData exists.
            if (PressureData == null) return;
            // Grouping by SequenceNumber shows all cycles of one set point together.
            GroupedTestDataList = CreateGroupedTestDataList(PressureData, "SequenceNumber");
        }

        /// <summary>
        /// 清空测试数据
        /// </summary>
        public override void Clear()
        {
            // Resets the overall verdict to Unknown and the record to InCalibration, with no
            // failure text.
            IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;

            // Chained assignment passes the same NaN to every setter, from right to left. Each
            // setter also refreshes its text twin to "/" or empty, and ToleranceOfSetPoint also
            // sets ToleranceOfSetPointValue to NaN.
            PressureControlRangeUpper = PressureControlRangeLower = ToleranceOfPressureControlRangeUpper = ToleranceOfPressureControlRangeLower
                = ToleranceOfRepeatability = ToleranceOfSetPoint = MaxErrorOfMaxDifferentialGap = MaxErrorOfMinDifferentialGap
                = MaxErrorOfRepeatability = MaxErrorOfSetPoint = MaxErrorOfMinDifferentialGapValue
                = MaxErrorOfMaxDifferentialGapValue = MaxErrorOfLowSwitchingRepeatabilityValue
                = MaxErrorOfHighSwitchingRepeatabilityValue = MaxErrorOfSetPointValue
                = double.NaN;

            // Gap bounds go back to their defaults rather than to NaN, so a later gap check still
            // has bounds.
            ToleranceOfMinDifferentialGap = 10d;
            ToleranceOfMaxDifferentialGap = 30d;

            if (PressureData != null)
            {
                foreach (var t in PressureData)
                {
                    // Each entry clears its own readings; the entries themselves stay in place.
                    t.ClearTestData();
                }
            }
        }

        /// <summary>
        /// 功能说明：数据目前的有效性验证
        /// </summary>
        public override bool IsValidData()
        {
            bool isValid = true;

            //TestItemStatusList 里面检测校验项目是否全部为未校验
            int unCalibrationItemCount = this.TestItemStatusList.Count(
            (status) =>
            {
                return status == CalibrationRecordTestItemStatus.NotCalibration;
            });
            // A record with every item switched off has nothing to save.
            if (TestItemStatusList.Count == unCalibrationItemCount)
            {
                return false;
            }
            //这个判断用来筛选
            if (!this.GetIsVisualTestItemPass())
            {
                // When a visual item does not pass, the record counts as valid without any reading
                // being checked.
                return true;
            }

            //当校验项目中是否有设定点偏差、重复性、最小压差、最大压差的一个或者多个，则进入该分支；
            //否则，执行else分支，设置校验不合格
            if (this.TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.NotCalibration
                           || this.TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.NotCalibration
                           || this.TestItemOfSetPointDeviation != CalibrationRecordTestItemStatus.NotCalibration)
            {
                //如果校验点集合不为空并且校验点的数量不为零，则执行以下代码块
                //否则，执行else分支，设置校验不合格
                if (PressureData != null && PressureData.Count > 0)
                {

                    foreach (var spData in PressureData)
                    {
                        // Each entry is re-attached to this record before its ValidData runs, and
                        // the loop stops at the first invalid entry.
                        spData.TestData = this;
                        if (!spData.ValidData())
                        {
                            //如果遍历到有无效压力值，则退出循环，返回无效结果
                            isValid = false;
                            break;
                        }
                    }

                }
                else
                {
                    return false;
                }
            }

            //执行到这里不会再判断较验点的状态，判断压力控制范围和绝缘电阻项目的状态
            //在做完校验后，压力控制范围和绝缘电阻项目的压力值也会变化
            //这里的判断针对的是设定点偏差、重复性、最小压差、最大压差全部不做校验的情况
            if (TestItemOfPressureControlRange != CalibrationRecordTestItemStatus.NotCalibration)
            {
                //压力控制范围的上限值和下限值不为空
                isValid = isValid 
                       && !double.IsNaN(this.PressureControlRangeLower) 
                       && !double.IsNaN(this.PressureControlRangeUpper);
            }
            if (this.TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.NotCalibration)
            {
                //三次绝缘阻值都判断是否为NaN
                isValid = isValid
                       && !double.IsNaN(this.InsulationResistanceFirstValue)
                       && !double.IsNaN(this.InsulationResistanceSecondValue)
                       && !double.IsNaN(this.InsulationResistanceThirdValue);
            }
            return isValid;
        }

        /// <summary>
        /// Gives each entry a chance to repair its data, stopping at the first entry that can't.
        /// With none of the three reading-based items on, or with no PressureData, it returns true.
        /// </summary>
        public bool TryMakeDataValid()
        {
            //检查校验点
            bool valid = true;
            if (this.TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.NotCalibration
                || this.TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.NotCalibration
                || this.TestItemOfSetPointDeviation != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (PressureData != null && PressureData.Count > 0)
                {
                    foreach (var spData in PressureData)
                    {
                        valid = spData.TryMakeDataValid();
                        if (!valid)
                        {
                            break;
                        }
                    }
                }
            }
            return valid;
        }

        /// <summary>
        /// 进行校验点数据计算
        /// </summary>
        public override bool Calculate()
        {
            StringBuilder strInfos = new StringBuilder();

            bool isPass;
            // The four aggregate values are cleared first, so skipped work leaves "/" text rather
            // than stale numbers. CalculateAllSetpoints recomputes the two tolerances.
            ToleranceOfRepeatability = ToleranceOfSetPoint = MaxErrorOfRepeatability = MaxErrorOfSetPoint = double.NaN;

            //先进行外观筛选，如果筛选结果为不合格，显示“表面质量不合格”；如果筛选结果为合格，进行压力控制范围校验
            if (TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!DoAppearanceCheck())
                {
                    // The bool item's note text follows the localized message.
                    strInfos.AppendLine(string.Format(Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED_WITHTEXT"), GetCalItemSettingTxt(TestItemOfAppearanceCheckWithCode, true)) + TestItemOfAppearanceCheckWithCode.AdditionalNote);
                }
            }

            if (TestItemOfPressureControlRange != CalibrationRecordTestItemStatus.NotCalibration)
            {
                
                // Missing range readings fail the item outright, without going through
                // IsPassPressureControlRange.
                if (double.IsNaN(PressureControlRangeLower) || double.IsNaN(PressureControlRangeUpper))
                {
                    RealPressureControlRangePercentStr = string.Empty;
                    TestItemOfPressureControlRange = CalibrationRecordTestItemStatus.UnPass;
                    strInfos.AppendLine(string.Format(Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INVALIDPRESSURERANGEERROR")));
                }
                else if (!IsPassPressureControlRange())
                {
                    // The message takes both bounds, both readings, the range unit and the item's
                    // setting text, in that order.
                    strInfos.AppendLine(string.Format(Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRESSURERANGEUNQUALIFIED_WITHTEXT"),
                        this.ToleranceOfPressureControlRangeLower,
                        this.ToleranceOfPressureControlRangeUpper,
                        this.PressureControlRangeLower, this.PressureControlRangeUpper,
                        (this.UUTInfo as PressureSwitchInfo).Range.Unit.ToString(),
                        GetCalItemSettingTxt(TestItemOfPressureControlRangeWithCode, true)));
                }
            }
            
            // Set point, repeatability and gap messages come from CalculateAllSetpoints and land
            // between the range and insulation messages.
            strInfos.Append(CalculateAllSetpoints());

            // Because of the short circuit, IsPassInsulationResistance runs only when the item is
            // on.
            if (TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.NotCalibration
                && !IsPassInsulationResistance())
            {
                strInfos.AppendLine(string.Format(Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTEDRESUNQUALIFIED_WITHTEXT"),
                    GetCalItemSettingTxt(TestItemOfInsulationResistanceWithCode, true)));
            }

            if (TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.NotCalibration
                && !IsPassInsulationStrength())
            {
                strInfos.AppendLine(string.Format(Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSULATIONSTRENGTHUNQUALIFIED_WITHTEXT"),
                    GetCalItemSettingTxt(TestItemOfInsulationStrengthWithCode, true)) + TestItemOfInsulationStrengthWithCode.AdditionalNote);
            }

            this.NoPassContent = strInfos.ToString();

            // InCalibration or Unknown anywhere makes the record fail, so every item that is on
            // must reach Pass. For example, range Pass, gap NotCalibration and all others Pass
            // gives Pass.
            isPass = this.TestItemStatusList.All(
                b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration);

            if (isPass)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }
            return isPass;
        }

        /// <summary>
        /// 功能说明：获取数据是否都做了校验并且全部合格
        /// </summary>
        public override bool GetIsDataCalcPass()
        {
            // Only set point deviation and gap are checked here, and InCalibration counts as
            // acceptable. The result is false only when one of them is UnPass or another status
            // such as Unknown.
            bool isPass = new List<CalibrationRecordTestItemStatus>()
            {
                TestItemOfSetPointDeviation,
                TestItemOfDifferentialGap
            }.All(
            // 要求所有的设定点偏差项目当中没有不合格的情况
            b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration
                || b == CalibrationRecordTestItemStatus.InCalibration);

            return isPass;
        }

        /// <summary>
        /// 根据文本框的内容，赋值相应的变量。每次开始做数据时调用，防止手动输入的数据丢失
        /// </summary>
        public override void AssignmentData()
        {
            // With no entries this returns before the range fields are parsed too.
            if (PressureData == null) return;
            foreach (RoundTripPressureSwitchSetPointData spData in PressureData)
            {
                spData.AssignmentData();
            }

            //压力控制范围
            if (TestItemOfPressureControlRange != CalibrationRecordTestItemStatus.NotCalibration)
            {
                double temp = double.NaN;
                // Parsing uses the current culture. Text that does not parse, including empty
                // text, becomes NaN; otherwise the value is rounded to ReferenceDecimalDigits.
                if (double.TryParse(PressureControlRangeLowerStr, out temp))
                    PressureControlRangeLower = DecimalDigitsRound.RoundDouble45(temp, ReferenceDecimalDigits);
                else
                    PressureControlRangeLower = double.NaN;
                if (double.TryParse(PressureControlRangeUpperStr, out temp))
                    PressureControlRangeUpper = DecimalDigitsRound.RoundDouble45(temp, ReferenceDecimalDigits);
                else
                    PressureControlRangeUpper = double.NaN;
            }
        }

        public override void AssignmentData(SetPointDataBase spData)
        {
            // Only round-trip entries are handled; any other entry type is ignored.
            if (spData is RoundTripPressureSwitchSetPointData)
            {
                RoundTripPressureSwitchSetPointData pSpData = spData as RoundTripPressureSwitchSetPointData;

                double temp = double.NaN;

                //与压力开关偏差差动比较相关的数值转换到数值类型,设定压力到数值类型不进行
                if (double.TryParse(pSpData.HighSwitchingValueOfMinDifferentialGapStr, out temp))
                    pSpData.HighSwitchingValueOfMinDifferentialGap = DecimalDigitsRound.RoundDouble45(temp, ReferenceDecimalDigits);
                else
                    pSpData.HighSwitchingValueOfMinDifferentialGap = double.NaN;

                if (double.TryParse(pSpData.LowSwitchingValueOfMinDifferentialGapStr, out temp))
                    pSpData.LowSwitchingValueOfMinDifferentialGap = DecimalDigitsRound.RoundDouble45(temp, ReferenceDecimalDigits);
                else
                    pSpData.LowSwitchingValueOfMinDifferentialGap = double.NaN;

                if (double.TryParse(pSpData.HighSwitchingValueOfMaxDifferentialGapStr, out temp))
                    pSpData.HighSwitchingValueOfMaxDifferentialGap = DecimalDigitsRound.RoundDouble45(temp, ReferenceDecimalDigits);
                else
                    pSpData.HighSwitchingValueOfMaxDifferentialGap = double.NaN;

                if (double.TryParse(pSpData.LowSwitchingValueOfMaxDifferentialGapStr, out temp))
                    pSpData.LowSwitchingValueOfMaxDifferentialGap = DecimalDigitsRound.RoundDouble45(temp, ReferenceDecimalDigits);
                else
                    pSpData.LowSwitchingValueOfMaxDifferentialGap = double.NaN;

                // The range fields are parsed again on every call for an entry as well.
                if (TestItemOfPressureControlRange != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    //压力控制范围
                    double temp2 = double.NaN;
                    if (double.TryParse(PressureControlRangeLowerStr, out temp2))
                        PressureControlRangeLower = DecimalDigitsRound.RoundDouble45(temp2, ReferenceDecimalDigits);
                    else
                        PressureControlRangeLower = double.NaN;
                    if (double.TryParse(PressureControlRangeUpperStr, out temp2))
                        PressureControlRangeUpper = DecimalDigitsRound.RoundDouble45(temp2, ReferenceDecimalDigits);
                    else
                        PressureControlRangeUpper = double.NaN;
                }
            }
        }

        /// <summary>
        /// 对最终结果集合(每一个设定点做一次最终结果)
        /// </summary>
        public string CalculateAllSetpoints()
        {
            // Old per-point aggregates are cleared first, so a run on invalid data leaves them
            // empty.
            foreach (PressureSwitchSetPointFinalResult finalResult in PressureDataFinalResult)
            {
                finalResult.ClearTestData();
            }
            StringBuilder strInfos = new StringBuilder();
            CalculateToleranceOfPressureData();
            // There must be at least one entry and every entry must be valid; a single bad reading
            // skips all computation.
            bool valid = PressureData.Count > 0 && PressureData.All(spData =>
               {
                   return spData.ValidData();
               });
            if (valid)
            {
                foreach (RoundTripPressureSwitchSetPointData pData in PressureData)
                {
                    // Each entry computes its own per-cycle values before the aggregates are built
                    // from them.
                    pData.Calculate();
                }
                strInfos = CalculateAllSetpointsError();
            }
            else
            {
                // Items that are on go back to InCalibration, which makes the overall result in
                // Calculate UnPass.
                if (this.TestItemOfSetPointDeviation != CalibrationRecordTestItemStatus.NotCalibration)
                    this.TestItemOfSetPointDeviation = CalibrationRecordTestItemStatus.InCalibration;
                 if (this.TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.NotCalibration)
                    this.TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.InCalibration;
                 if (this.TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.NotCalibration)
                    this.TestItemOfDifferentialGap = CalibrationRecordTestItemStatus.InCalibration;
                 // "/" marks all three result messages as not computed.
                 this.RepeatabilityErrorResultMessage =
                 this.DifferentialGapResultMessage =
                 this.SetPointErrorResultMessage = "/";
                strInfos.AppendLine(string.Format(Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INVALIDSETPOINTERROR")));
            }
            return strInfos.ToString();
        }

        public StringBuilder CalculateAllSetpointsError()
        {
            if (this.PressureDataFinalResult != null)
            {
                // Duplicate sequence numbers among final results mean the collection no longer
                // matches the profile, so it is cleared and rebuilt from the profile below.
                bool hasDupSetPoint = PressureDataFinalResult.GroupBy(p => p.CalibrationPoint.SequenceNumber).Any(g => g.Count() > 1);
                if (hasDupSetPoint)
                {
                    //设定点重复多次的话，要清除掉
                    this.PressureDataFinalResult.Clear();
                }
            }
            StringBuilder strInfos = new StringBuilder();
            // Tolerances are refreshed here because CalculateSingleSetPoint also calls this method
            // directly.
            CalculateToleranceOfPressureData();
            PressureSwitchInfo uut = this.UUTInfo as PressureSwitchInfo;
            double uutRange = Math.Abs(uut.Range.Up.P - uut.Range.Down.P);
            // Profile point i is paired with the entries whose SequenceNumber is i+1, so
            // PressureData must follow the numbering from InitilizeProfile. An index with no
            // entries makes Average throw.
            for (int i = 0; i < Profile.SetPointNumber; i++)
            {
                // An existing final result is found by the point's own SequenceNumber and cleared;
                // a missing one is created and appended.
                PressureSwitchSetPointFinalResult finalResult = PressureDataFinalResult.FirstOrDefault(p => p.CalibrationPoint.SequenceNumber == Profile.Points[i].SequenceNumber);
                if (finalResult == null)
                {
                    finalResult = new PressureSwitchSetPointFinalResult();
                    finalResult.SetPoint = Profile.Points[i].SetPoint;
                    PressureDataFinalResult.Add(finalResult);
                }
                else
                {
                    finalResult.ClearTestData();
                }
                // The point is reassigned even on an existing result, so the result always refers
                // to the current profile point.
                finalResult.CalibrationPoint = Profile.Points[i];

                SwitchCalibrationPointInfo pointInfo = finalResult.CalibrationPoint as SwitchCalibrationPointInfo;

                //计算压力开关设定点的高开关和低开关的平均值
                finalResult.HighSwitchingAverageValue = DecimalDigitsRound.RoundDouble(
                    PressureData.Where(pData => pData.SequenceNumber == i + 1).Average(pData => pData.HighSwitchingValueOfMinDifferentialGap),
                    this.ReferenceDecimalDigits);
                // For example, high readings of 10.02, 10.04 and 10.00 over three cycles average
                // to 10.02, kept both as a rounded double and as text.
                finalResult.HighSwitchingAverageValueString = DecimalDigitsRound.Round45(finalResult.HighSwitchingAverageValue, this.ReferenceDecimalDigits);

                finalResult.LowSwitchingAverageValue = DecimalDigitsRound.RoundDouble(
                    PressureData.Where(pData => pData.SequenceNumber == i + 1).Average(pData => pData.LowSwitchingValueOfMinDifferentialGap),
                    this.ReferenceDecimalDigits);
                // The low side is averaged the same way from the low readings of the same cycles.
                finalResult.LowSwitchingAverageValueString = DecimalDigitsRound.Round45(finalResult.LowSwitchingAverageValue, this.ReferenceDecimalDigits);

                // Set by the GetAbsMaxValue overloads that take it, and used below to turn on the
                // per-point symbol handler.
                bool hasNaN = false;

                PressureSwitchHighLowCalibrationPointInfo highCalInfo = pointInfo as PressureSwitchHighLowCalibrationPointInfo;
                // HighAndLow points judge each side against its own set point and tolerance. The
                // worst single cycle, not the average, becomes the deviation.
                if (highCalInfo != null && highCalInfo.Type == PressureSwitchSetPointControlType.HighAndLow)
                {
                    // The tolerances of the first entry for this point are written back onto the
                    // calibration point.
                    highCalInfo.HighSetPointTolerance = PressureData.FirstOrDefault(pData => pData.SequenceNumber == i + 1).HighSetPointTolerance;
                    highCalInfo.LowSetPointTolerance = PressureData.FirstOrDefault(pData => pData.SequenceNumber == i + 1).LowSetPointTolerance;
                    double maxHighDeviation = PressureDataCalculator.GetAbsMaxValue(
                        PressureData.Where(pData => pData.SequenceNumber == i + 1).Select(pData => pData.HighSetPointDeviation).ToList());
                    double maxLowDeviation = PressureDataCalculator.GetAbsMaxValue(
                        PressureData.Where(pData => pData.SequenceNumber == i + 1).Select(pData => pData.LowSetPointDeviation).ToList());
                    // Finds the entry whose deviation equals the value GetAbsMaxValue returned. If
                    // no entry matches, the deviation for this point is not set here.
                    RoundTripPressureSwitchSetPointData maxHighDeviationSetPoint =
                          PressureData.FirstOrDefault(pData => pData.SequenceNumber == i + 1 && pData.HighSetPointDeviation == maxHighDeviation);
                    RoundTripPressureSwitchSetPointData maxLowDeviationSetPoint =
                          PressureData.FirstOrDefault(pData => pData.SequenceNumber == i + 1 && pData.LowSetPointDeviation == maxLowDeviation);

                    if (maxHighDeviationSetPoint != null && maxLowDeviationSetPoint != null)
                    {
                        double absHighDeviation = Math.Abs(maxHighDeviationSetPoint.HighSetPointDeviation);
                        double absLowDeviation = Math.Abs(maxLowDeviationSetPoint.LowSetPointDeviation);
                        // When both sides are within tolerance or both are out, the larger
                        // deviation wins; when exactly one is out, the failing side wins. For
                        // example, high 0.03 and low -0.06 with tolerances of 0.05 take the low
                        // side's -0.06 and 0.05.
                        if (absHighDeviation <= highCalInfo.HighSetPointTolerance
                            && absLowDeviation <= highCalInfo.LowSetPointTolerance)
                        {
                            // 两个都合格的情况
                            HighAndLowSetPointBothPassOrFailedDivisionAndTolerance(maxHighDeviationSetPoint, maxLowDeviationSetPoint, ref finalResult);
                        }
                        else if (absHighDeviation > highCalInfo.HighSetPointTolerance && absLowDeviation > highCalInfo.LowSetPointTolerance)
                        {
                            // 两个都不合格的情况
                            HighAndLowSetPointBothPassOrFailedDivisionAndTolerance(maxHighDeviationSetPoint, maxLowDeviationSetPoint, ref finalResult);
                        }
                        else
                        {
                            HighAndLowSetPointOneFailedDivisionAndTolerance(maxHighDeviationSetPoint, maxLowDeviationSetPoint, ref finalResult);
                        }

                        // For these points the maximum is the chosen deviation itself.
                        finalResult.SetPointDevistionMaxValue = finalResult.SetPointDeviation;
                    }
                }
                else if (finalResult.CalibrationPoint is SwitchCalibrationPointInfo)
                {
                    // Single-sided points use the average of their own side minus the set point,
                    // e.g. 10.02 - 10 = 0.02 for a High point; any other type uses the low side.
                    finalResult.SetPointDeviation = DecimalDigitsRound.RoundDouble((pointInfo.Type == PressureSwitchSetPointControlType.High ?
                        finalResult.HighSwitchingAverageValue : finalResult.LowSwitchingAverageValue)
                        - finalResult.CalibrationPoint.SetPoint, this.ReferenceDecimalDigits);
                    // The tolerance comes from the first entry. The worst cycle's deviation is
                    // kept apart from the averaged one.
                    pointInfo.SetPointTolerance = PressureData.FirstOrDefault(pData => pData.SequenceNumber == i + 1).SetPointTolerance;
                    finalResult.SetPointTolerance = pointInfo.SetPointTolerance;
                    finalResult.SetPointDevistionMaxValue = PressureDataCalculator.GetAbsMaxValue(
                        PressureData.Where(pData => pData.SequenceNumber == i + 1).Select(pData =>
                        pointInfo.Type == PressureSwitchSetPointControlType.High ? pData.HighSetPointDeviation : pData.LowSetPointDeviation).ToList(), ref hasNaN);
                }
                else
                {
                    //旧数据兼容性处理；设定点偏差和差动判断
                    switch (uut.TripType.ID)
                    {
                        // Points without a switch point type fall back to the UUT's trip type ID.
                        // An ID not listed here leaves the deviation unset in this step.
                        case 100://高量程点
                            finalResult.SetPointDeviation = DecimalDigitsRound.RoundDouble(finalResult.HighSwitchingAverageValue
                                    - finalResult.CalibrationPoint.SetPoint, this.ReferenceDecimalDigits);
                            finalResult.SetPointDevistionMaxValue = PressureDataCalculator.GetAbsMaxValue(
                                PressureData.Where(pData => pData.SequenceNumber == i + 1).Select(pData => pData.HighSetPointDeviation).ToList(), ref hasNaN);
                            break;
                        case 200://低量程点
                            finalResult.SetPointDeviation = DecimalDigitsRound.RoundDouble(finalResult.LowSwitchingAverageValue
                               - finalResult.CalibrationPoint.SetPoint, this.ReferenceDecimalDigits);
                            finalResult.SetPointDevistionMaxValue = PressureDataCalculator.GetAbsMaxValue(
                              PressureData.Where(pData => pData.SequenceNumber == i + 1).Select(pData => pData.LowSetPointDeviation).ToList(), ref hasNaN);
                            break;
                        // Takes whichever averaged side lies further from the set point, then
                        // takes the worst cycle from whichever side GetAbsMaxValue ranks higher.
                        case 300:
                            //高开关和低开关的平均值与设定点之差，取绝对值最大者
                            finalResult.SetPointDeviation = DecimalDigitsRound.RoundDouble(PressureDataCalculator.GetAbsMaxValue(
                                new List<double> { finalResult.HighSwitchingAverageValue - finalResult.CalibrationPoint.SetPoint, 
                                finalResult.LowSwitchingAverageValue - finalResult.CalibrationPoint.SetPoint }),
                                this.ReferenceDecimalDigits);
                            //求高开关的设定偏差最大值和低开关的设定偏差最大值
                            double maxHighCalcOfSetPoint = PressureDataCalculator.GetAbsMaxValue(
                                PressureData.Where(pData => pData.SequenceNumber == i + 1).Select(pData => pData.HighSetPointDeviation).ToList());
                            double maxLowCalcOfSetPoint = PressureDataCalculator.GetAbsMaxValue(
                                PressureData.Where(pData => pData.SequenceNumber == i + 1).Select(pData => pData.LowSetPointDeviation).ToList());
                            if (maxHighCalcOfSetPoint > maxLowCalcOfSetPoint)
                            {
                                finalResult.SetPointDevistionMaxValue = PressureDataCalculator.GetAbsMaxValue(
                                    PressureData.Where(pData => pData.SequenceNumber == i + 1).Select(pData => pData.HighSetPointDeviation).ToList(), ref hasNaN);
                            }
                            else
                            {
                                finalResult.SetPointDevistionMaxValue = PressureDataCalculator.GetAbsMaxValue(
                                    PressureData.Where(pData => pData.SequenceNumber == i + 1).Select(pData => pData.LowSetPointDeviation).ToList(), ref hasNaN);
                            }
                            break;
                    }
                }
                // Text versions use the same reference digits as the numbers.
                finalResult.SetPointDeviationString = DecimalDigitsRound.Round45(finalResult.SetPointDeviation, this.ReferenceDecimalDigits);
                // Percentages are of span, to two decimals; e.g. 0.02 on a 0..10 span gives 0.2.
                finalResult.SetPointDeviationPercent = DecimalDigitsRound.RoundDouble(finalResult.SetPointDeviation / uutRange * 100, 2);
                finalResult.SetPointDeviationMaxPercent = DecimalDigitsRound.RoundDouble(finalResult.SetPointDevistionMaxValue / uutRange * 100, 2);
                finalResult.SetPointDevistionMaxValueString = DecimalDigitsRound.Round45(finalResult.SetPointDevistionMaxValue, this.ReferenceDecimalDigits);

                // Judged on the averaged or chosen deviation against this point's own tolerance.
                finalResult.IsSetPointDeviationPass = Math.Abs(finalResult.SetPointDeviation) <= finalResult.SetPointTolerance;

                if (hasNaN)
                {
                    //找出因为有无数值产生的压力值依赖，将依赖设置为可用
                    finalResult.SetPointDevistionMaxValueSymbolHandler.IsAvailable = true;
                    finalResult.SetPointDevistionMaxValueSymbolHandler.ProcessIfIsAvailable();
                }
                //重复性偏差只有高开关或只有低开关ToleranceOfRepeatability则是开关差的容差，如果是对称开关则不变
                finalResult.HighSwitchingRepeatabilityError = DecimalDigitsRound.RoundDouble(PressureData.Where(pData => pData.SequenceNumber == i + 1)
                    .Max(pData => pData.HighSwitchingValueOfMinDifferentialGap) - PressureData.Where(pData => pData.SequenceNumber == i + 1)
                    .Min(pData => pData.HighSwitchingValueOfMinDifferentialGap), this.ReferenceDecimalDigits);

                // Repeatability is the spread of one side across cycles, max minus min; e.g.
                // 10.02, 10.04 and 10.00 give 0.04, which is 0.4% of a 0..10 span.
                finalResult.LowSwitchingRepeatabilityError = DecimalDigitsRound.RoundDouble(PressureData.Where(pData => pData.SequenceNumber == i + 1)
                    .Max(pData => pData.LowSwitchingValueOfMinDifferentialGap) - PressureData.Where(pData => pData.SequenceNumber == i + 1)
                    .Min(pData => pData.LowSwitchingValueOfMinDifferentialGap), this.ReferenceDecimalDigits);

                finalResult.HighSwitchingRepeatabilityErrorString = DecimalDigitsRound.Round45(finalResult.HighSwitchingRepeatabilityError, this.ReferenceDecimalDigits);
                finalResult.LowSwitchingRepeatabilityErrorString = DecimalDigitsRound.Round45(finalResult.LowSwitchingRepeatabilityError, this.ReferenceDecimalDigits);

                finalResult.HighSwitchingRepeatabilityErrorPercent = DecimalDigitsRound.RoundDouble(
                    finalResult.HighSwitchingRepeatabilityError / uutRange * 100, 2);
                finalResult.LowSwitchingRepeatabilityErrorPercent = DecimalDigitsRound.RoundDouble(
                    finalResult.LowSwitchingRepeatabilityError / uutRange * 100, 2);

                // Both sides must stay within ToleranceOfRepeatability, which is a percent of span
                // like these values.
                finalResult.IsRepeatabilityErrorPass = Math.Abs(finalResult.HighSwitchingRepeatabilityErrorPercent) <= ToleranceOfRepeatability && Math.Abs(finalResult.LowSwitchingRepeatabilityErrorPercent) <= ToleranceOfRepeatability;

                // Each cycle entry gets the percent of the side its point switches on, for display
                // row by row: the high side for High, the low side otherwise.
                foreach (var pData in PressureData)
                {
                    if (pData.SequenceNumber == i + 1)
                    {
                        if (finalResult.CalibrationPoint is SwitchCalibrationPointInfo)
                            pData.RepeatabilityErrorPercent = (finalResult.CalibrationPoint as SwitchCalibrationPointInfo).Type == PressureSwitchSetPointControlType.High ?
                                finalResult.HighSwitchingRepeatabilityErrorPercent : finalResult.LowSwitchingRepeatabilityErrorPercent;
                        else
                            pData.RepeatabilityErrorPercent = uut.TripType == PressureSwitchTripType.High ?
                                finalResult.HighSwitchingRepeatabilityErrorPercent : finalResult.LowSwitchingRepeatabilityErrorPercent;
                    }
                }
                // The minimum gap is the distance between the two averages; e.g. 10.02 and 9.50
                // give 0.52, which is 5.2% of a 0..10 span.
                finalResult.DifferentialGapMin = DecimalDigitsRound.RoundDouble(Math.Abs(finalResult.HighSwitchingAverageValue - finalResult.LowSwitchingAverageValue
                     ), this.ReferenceDecimalDigits);
                finalResult.DifferentialGapPercentMin = DecimalDigitsRound.RoundDouble((finalResult.DifferentialGapMin) / uutRange * 100, 2);
                finalResult.DifferentialGapPercentMinStr = DecimalDigitsRound.Round45((finalResult.DifferentialGapPercentMin), 2);


                finalResult.DifferentialGapMinString = DecimalDigitsRound.Round45(finalResult.DifferentialGapMin, this.ReferenceDecimalDigits);

                if (uut.RegulateDifferentGap == RegulateType.Regulate)
                {
                    // With a regulated gap, the maximum gap comes from the averages of the max-gap
                    // readings and must reach the upper bound, while the minimum gap must stay at
                    // or below the lower bound. For example, 5.2% and 32% pass against 10 and 30.
                    finalResult.DifferentialGapMax = Math.Abs(DecimalDigitsRound.RoundDouble(PressureData.Where(pData => pData.SequenceNumber == i + 1).Average(pData => pData.HighSwitchingValueOfMaxDifferentialGap) -
                        PressureData.Where(pData => pData.SequenceNumber == i + 1).Average(pData => pData.LowSwitchingValueOfMaxDifferentialGap), this.ReferenceDecimalDigits));
                    finalResult.DifferentialGapPercentMax = DecimalDigitsRound.RoundDouble(finalResult.DifferentialGapMax / uutRange * 100, 2);
                    finalResult.DifferentialGapPercentMaxStr = DecimalDigitsRound.Round45(finalResult.DifferentialGapPercentMax, 2);
                    finalResult.DifferentialGapMaxString = DecimalDigitsRound.Round45(finalResult.DifferentialGapMax, this.ReferenceDecimalDigits);
                    finalResult.IsSwitchingErrorPass = Math.Abs(finalResult.DifferentialGapPercentMin) <= ToleranceOfMinDifferentialGap && Math.Abs(finalResult.DifferentialGapPercentMax) >= ToleranceOfMaxDifferentialGap;
                }
                else
                {
                    // Without regulation only the minimum gap is judged.
                    finalResult.IsSwitchingErrorPass = Math.Abs(finalResult.DifferentialGapPercentMin) <= ToleranceOfMinDifferentialGap;
                }
            }
            //将校验点的设定点数值，按照和设定点范围的关系，进行小数点位数处理(使用四舍五入取整)
            this.Profile.RoundSetPoint(this.PressureDataFinalResult.Select(t => t.CalibrationPoint),this);

            if (TestItemOfSetPointDeviation != CalibrationRecordTestItemStatus.NotCalibration)
            {
                //这里的绝对值要求大，只要有一组大的偏差不满足容差，就不合格
                PressureSwitchSetPointFinalResult floatFinalResult = this.PressureDataFinalResult.OrderByDescending(p => Math.Abs(p.SetPointDeviationPercent)).FirstOrDefault();

                // The result with the largest absolute percent supplies the value, e.g. -0.3% wins
                // over 0.2%. PressureDataFinalResult must not be empty here, because the result is
                // dereferenced unchecked.
                MaxErrorOfSetPoint = floatFinalResult.SetPointDeviationPercent;
                MaxErrorOfSetPointValue = floatFinalResult.SetPointDeviation;
                // This replaces the full-scale tolerance from CalculateToleranceOfPressureData
                // with that point's own tolerance, in pressure units, before the comparison below.
                ToleranceOfSetPointValue = floatFinalResult.SetPointTolerance;
                //设备定点偏差误差值是否有待定的数字，将其更新
                bool hasSETNaN = false;
                // Called only for its NaN flag; the returned value is discarded.
                PressureDataCalculator.GetAbsMaxValue(
                     PressureDataFinalResult.Select(pData => pData.SetPointDeviationPercent).ToList(), ref hasSETNaN);
                if (hasSETNaN)
                {
                    this.MaxErrorOfSetPointSymbolHandler.IsAvailable = true;
                    this.MaxErrorOfSetPointSymbolHandler.ProcessIfIsAvailable();
                }

                // Compared in pressure units; e.g. -0.03 against a tolerance of 0.05 passes.
                if (Math.Abs(MaxErrorOfSetPointValue) > ToleranceOfSetPointValue)
                {
                    this.IsSetPointErrorPass = false;
                    this.TestItemOfSetPointDeviation = CalibrationRecordTestItemStatus.UnPass;

                    SetPointErrorResultMessage = Localization.LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + ToleranceOfSetPointValue.ToString()
                                               + "  " + Localization.LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + MaxErrorOfSetPointValueStr;

                    strInfos.AppendLine(string.Format(Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRONEW_SETPOINT_UNQUALIFIED_WITHTEXT"),
                        ToleranceOfSetPointValue,
                        MaxErrorOfSetPointValueStr,
                        uut.Range.Unit.ToString(),
                        GetCalItemSettingTxt(TestItemOfSetPointDeviationWithCode, true)));
                }
                else
                {
                    this.IsSetPointErrorPass = true;
                    this.TestItemOfSetPointDeviation = CalibrationRecordTestItemStatus.Pass;

                    this.SetPointErrorResultMessage = Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                }
            }

            if (TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                List<double> structHighSwitchingError = new List<double>();
                List<double> structLowSwitchingError = new List<double>();
                double absMaxHighSwitchingRepeatabilityError = double.NaN;
                double absMaxLowSwitchingRepeatabilityError = double.NaN;
                // Collects the per-point percentages of each side separately.
                structHighSwitchingError.AddRange(this.PressureDataFinalResult.Select(pData => pData.HighSwitchingRepeatabilityErrorPercent).ToList());
                structLowSwitchingError.AddRange(this.PressureDataFinalResult.Select(pData => pData.LowSwitchingRepeatabilityErrorPercent).ToList());
                absMaxHighSwitchingRepeatabilityError = PressureDataCalculator.GetAbsMaxValue(structHighSwitchingError);
                absMaxLowSwitchingRepeatabilityError = PressureDataCalculator.GetAbsMaxValue(structLowSwitchingError);

                // The larger magnitude of the two sides becomes the reported maximum.
                MaxErrorOfRepeatability = PressureDataCalculator.GetAbsMaxValue(new List<double>() { absMaxHighSwitchingRepeatabilityError, 
                    absMaxLowSwitchingRepeatabilityError });

                // The combined two-sided text is written only when both sides have numbers.
                if (!double.IsNaN(absMaxHighSwitchingRepeatabilityError) && !double.IsNaN(absMaxLowSwitchingRepeatabilityError))
                {
                    MaxErrorOfRepeatabilityStr = Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASC") + ":" + string.Format("{0}%", absMaxHighSwitchingRepeatabilityError)
                       + " " + Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DESC") + ":" + string.Format("{0}%", absMaxLowSwitchingRepeatabilityError);
                }

                // The pressure-valued maxima are kept for display beside the percentages.
                MaxErrorOfHighSwitchingRepeatabilityValue = PressureDataCalculator.GetAbsMaxValue(this.PressureDataFinalResult.Select(pData => pData.HighSwitchingRepeatabilityError).ToList());
                MaxErrorOfLowSwitchingRepeatabilityValue = PressureDataCalculator.GetAbsMaxValue(this.PressureDataFinalResult.Select(pData => pData.LowSwitchingRepeatabilityError).ToList());

                // Compares percent with percent; e.g. 0.4 against a tolerance of 0.5 passes.
                if (Math.Abs(MaxErrorOfRepeatability) > this.ToleranceOfRepeatability)
                {
                    this.IsRepeateErrorPass = false;
                    this.TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.UnPass;

                    this.RepeatabilityErrorResultMessage = Localization.LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + ToleranceOfRepeatabilityStr
                                                         + "  " + Localization.LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + MaxErrorOfRepeatabilityStr;
                    strInfos.AppendLine(string.Format(Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REPEATMAXERROR_WITHTEXT"),
                        this.ToleranceOfRepeatability, this.MaxErrorOfRepeatability,
                        GetCalItemSettingTxt(TestItemOfRepeatabilityErrorWithCode, true)));
                }
                else
                {
                    this.IsRepeateErrorPass = true;
                    this.TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.Pass;

                    this.RepeatabilityErrorResultMessage = Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                }
            }

            if (TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // The worst minimum gap across points, by magnitude, must not exceed the lower
                // bound; e.g. 5.2% against 10 passes.
                this.MaxErrorOfMinDifferentialGap = PressureDataCalculator.GetAbsMaxValue(this.PressureDataFinalResult.Select(pData => pData.DifferentialGapPercentMin).ToList());
                this.MaxErrorOfMinDifferentialGapValue = PressureDataCalculator.GetAbsMaxValue(this.PressureDataFinalResult.Select(pData => pData.DifferentialGapMin).ToList());

                if (Math.Abs(this.MaxErrorOfMinDifferentialGap) > this.ToleranceOfMinDifferentialGap)
                {
                    this.IsMinDeadBandErrorPass = false;
                    this.TestItemOfDifferentialGap = CalibrationRecordTestItemStatus.UnPass;

                    this.DifferentialGapResultMessage = Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_MINDEADBANDTORRENCE") + ":" + ToleranceOfMinDifferentialGapStr
                                                      + "  " + Localization.LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALERROR") + ":" + MaxErrorOfMinDifferentialGapStr;
                    strInfos.AppendLine(string.Format(Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SWITCHACTUALLOWERMAXERROR_WITHTEXT"),
                        this.ToleranceOfMinDifferentialGap,
                        this.MaxErrorOfMinDifferentialGap,
                        GetCalItemSettingTxt(TestItemOfDifferentialGapWithCode, true)));
                }
                else
                {
                    this.IsMinDeadBandErrorPass = true;
                    this.TestItemOfDifferentialGap = CalibrationRecordTestItemStatus.Pass;

                    this.DifferentialGapResultMessage = Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                }
                // For a regulated gap the value from GetAbsMinValue over the max-gap percentages
                // is checked, since every point must reach the upper bound. The minimum check is
                // repeated, so either failure fails the item.
                if (uut.RegulateDifferentGap == RegulateType.Regulate)
                {
                    this.MaxErrorOfMaxDifferentialGap = PressureDataCalculator.GetAbsMinValue(this.PressureDataFinalResult.Select(pData => pData.DifferentialGapPercentMax).ToList());
                    this.MaxErrorOfMaxDifferentialGapValue = PressureDataCalculator.GetAbsMaxValue(this.PressureDataFinalResult.Select(pData => pData.DifferentialGapMax).ToList());

                    if (Math.Abs(this.MaxErrorOfMinDifferentialGap) > this.ToleranceOfMinDifferentialGap
                        || Math.Abs(this.MaxErrorOfMaxDifferentialGap) < this.ToleranceOfMaxDifferentialGap)
                    {
                        this.IsMaxDeadBandErrorPass = false;
                        this.TestItemOfDifferentialGap = CalibrationRecordTestItemStatus.UnPass;

                        // Adds to any earlier min-gap text rather than replacing it.
                        if (!string.IsNullOrEmpty(DifferentialGapResultMessage))
                            DifferentialGapResultMessage += "  ";
                        DifferentialGapResultMessage += Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_MAXDEADBANDTORRENCE") + ":" + ToleranceOfMaxDifferentialGapStr
                                                        + "  " + Localization.LanguageHelper.Instance.GetString("LANG_UUT_ACTRUALERROR") + ":" + MaxErrorOfMaxDifferentialGapStr;
                        strInfos.AppendLine(string.Format(Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SWITCHLOWERMAXERROR"),
                       this.ToleranceOfMaxDifferentialGap, this.MaxErrorOfMaxDifferentialGap));
                    }
                    else
                    {
                        // This branch is reached only when the minimum check also passed.
                        this.IsMaxDeadBandErrorPass = true;
                        this.TestItemOfDifferentialGap = CalibrationRecordTestItemStatus.Pass;
                    }
                }
            }
            return strInfos;
        }

        /// <summary> 设定点偏差和差动的计算被放在了每个设定点对应的RoundTripPressureSwitchSetPointData的每一次循环的Calculate方法当中，而不是
        /// 每个设定点的最终结果，这样就需要根据最大设定点偏差和差动判断容差是否合格，而不是按照设定点最终结果是否合格
        /// 
        /// </summary>
        /// <param name="maxHighDeviationSetPoint"></param>
        /// <param name="maxLowDeviationSetPoint"></param>
        /// <param name="result"></param>
        private void HighAndLowSetPointBothPassOrFailedDivisionAndTolerance(RoundTripPressureSwitchSetPointData maxHighDeviationSetPoint, RoundTripPressureSwitchSetPointData maxLowDeviationSetPoint,
            ref PressureSwitchSetPointFinalResult result)
        {
            double absHighDeviation = Math.Abs(maxHighDeviationSetPoint.HighSetPointDeviation);
            double absLowDeviation = Math.Abs(maxLowDeviationSetPoint.LowSetPointDeviation);

            // Equal magnitudes pick the side with the tighter tolerance, and high wins a tie. For
            // example, both sides at 0.04 with high tolerance 0.05 and low 0.08 pick high.
            bool isHigh = true;
            if (absHighDeviation > absLowDeviation)
            {
                isHigh = true;
            }
            else if (absHighDeviation < absLowDeviation)
            {
                isHigh = false;
            }
            else
            {
                //偏差相等时比较高低点的容差,高点容差不大于低点容差时取高点
                if (maxHighDeviationSetPoint.HighSetPointTolerance <= maxLowDeviationSetPoint.LowSetPointTolerance)
                {
                    isHigh = true;
                }
                else
                {
                    isHigh = false;
                }
            }

            //设置最终结果的设定点偏差和容差
            if (isHigh)
            {
                result.SetPointDeviation = maxHighDeviationSetPoint.HighSetPointDeviation;
                result.SetPointTolerance = maxHighDeviationSetPoint.HighSetPointTolerance;
            }
            else
            {
                result.SetPointDeviation = maxLowDeviationSetPoint.LowSetPointDeviation;
                result.SetPointTolerance = maxLowDeviationSetPoint.LowSetPointTolerance;
            }
        }

        /// <summary>
        /// Used when exactly one side is out of tolerance: the failing side supplies the deviation
        /// and the tolerance.
        /// </summary>
        private void HighAndLowSetPointOneFailedDivisionAndTolerance(RoundTripPressureSwitchSetPointData maxHighDeviationSetPoint, RoundTripPressureSwitchSetPointData maxLowDeviationSetPoint,
            ref PressureSwitchSetPointFinalResult result)
        {
            double absHighDeviation = Math.Abs(maxHighDeviationSetPoint.HighSetPointDeviation);
            double absLowDeviation = Math.Abs(maxLowDeviationSetPoint.LowSetPointDeviation);

            bool isHigh = true;
            // The high side is checked first. If neither side fails, isHigh keeps its initial
            // true.
            if (absHighDeviation > maxHighDeviationSetPoint.HighSetPointTolerance)
            {
                isHigh = true;
            }
            else if (absLowDeviation > maxLowDeviationSetPoint.LowSetPointTolerance)
            {
                isHigh = false;
            }

            //设置最终结果的设定点偏差和容差
            if (isHigh)
            {
                result.SetPointDeviation = maxHighDeviationSetPoint.HighSetPointDeviation;
                result.SetPointTolerance = maxHighDeviationSetPoint.HighSetPointTolerance;
            }
            else
            {
                result.SetPointDeviation = maxLowDeviationSetPoint.LowSetPointDeviation;
                result.SetPointTolerance = maxLowDeviationSetPoint.LowSetPointTolerance;
            }
        }

        /// <summary>
        /// 进行数字符号的设定
        /// </summary>
        public void ApplyNumericalSymbolSettings()
        {
            // Per-point handlers run first, each only when its CanProcess allows.
            foreach (PressureSwitchSetPointFinalResult finalResult in PressureDataFinalResult)
            {
                if (finalResult.SetPointDevistionMaxValueSymbolHandler.CanProcess(null))
                {
                    finalResult.SetPointDevistionMaxValueSymbolHandler.Process(null);
                }
            }
            // The record-level handler runs last, under the same CanProcess rule.
            if (MaxErrorOfSetPointSymbolHandler.CanProcess(null))
            {
                MaxErrorOfSetPointSymbolHandler.Process(null);
            }
        }
        /// <summary>
        /// 判断数据最终合格否（判断是否可进行保存操作，不判断使用合格）
        /// </summary>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            // pass becomes true when some item is neither NotCalibration nor Pass, and that maps
            // to UnPass below; InCalibration therefore fails the record here too.
            bool pass = false;
            //如果校验状态集合中有一个值不合格，则为校验不合格
            for (int i = 0; i < TestItemStatusList.Count; i++)
            {
                if (TestItemStatusList[i] != CalibrationRecordTestItemStatus.NotCalibration
                   && TestItemStatusList[i] != CalibrationRecordTestItemStatus.Pass)
                {
                    pass = true;
                    break;
                }
            }
            // TestResult is stored as well as returned, replacing whatever Calculate set.
            TestResult = pass ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
            return TestResult;
        }

        /// <summary> 返回不合格项目的原因
        /// 
        /// </summary>
        public override string GetNoPassItem()
        {
            // The text gathered by the last Calculate; Clear empties it.
            return NoPassContent;
        }

        /// <summary>
        /// 为所有的校验点设置校验数据
        /// </summary>
        public override void DataMapping()
        {
            if (PressureData != null)
            {
                foreach (var spData in PressureData)
                {
                    // Re-attaches every entry to this record, as IsValidData also does before each
                    // ValidData.
                    spData.TestData = this;
                }
            }
        }

        /// <summary>
        /// 功能说明：获取设定点校验数据的容差
        /// </summary>
        /// <returns>设定点校验数据的容差</returns>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            PressureSwitchInfo uut = this.UUTInfo as PressureSwitchInfo;

            if (spData is RoundTripPressureSwitchSetPointData)
            {
                RoundTripPressureSwitchSetPointData pSpData = spData as RoundTripPressureSwitchSetPointData;
                // Both arguments are the entry's set point. Other entry types get NaN.
                return uut.GetTolerance(pSpData.SetPoint, pSpData.SetPoint);
            }
            else
            {
                return double.NaN;
            }
        }

        /// <summary>
        /// 功能说明：一个设定点数据的初始化
        /// </summary>
        /// <param name="spData">设定点数据</param>
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
            // The entry must be a RoundTripPressureSwitchSetPointData, because the result of the
            // as-cast is used unchecked.
            RoundTripPressureSwitchSetPointData pSpData = spData as RoundTripPressureSwitchSetPointData;
            pSpData.IsValidData
            = pSpData.Passed = null;
            // Every computed value is reset to NaN in one chained assignment.
            pSpData.HighSwitchingValueOfMaxDifferentialGap = pSpData.HighSwitchingValueOfMinDifferentialGap
                = pSpData.LowSwitchingValueOfMaxDifferentialGap = pSpData.LowSwitchingValueOfMinDifferentialGap
                = pSpData.HighSetPointDeviationPercent = pSpData.LowSetPointDeviationPercent
                = pSpData.HighSetPointDeviation = pSpData.LowSetPointDeviation
                = pSpData.DifferentialGapPercentMin = pSpData.DifferentialGapMin
                = pSpData.DifferentialGapPercentMax = pSpData.DifferentialGapMax = double.NaN;
            pSpData.Passed = null;
        }


        /// <summary>
        /// 功能说明：验证设定点数据的有效性
        /// </summary>
        /// <returns>设定点数据是否有效</returns>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            // Collects the values that must be numbers and the tolerances that must be non-zero;
            // e.g. a set point tolerance of 0 or a missing low reading makes the entry invalid.
            bool isValid = true;
            List<double> checkNaNList = new List<double>();
            List<double> check0List = new List<double>();
            PressureSwitchInfo uut = this.UUTInfo as PressureSwitchInfo;
            RoundTripPressureSwitchSetPointData pSpData = spData as RoundTripPressureSwitchSetPointData;

            //检查设定点，高开关定点差动容差值，低开关定点差动容差值，不能为NaN
            checkNaNList.Add(pSpData.CalibrationPoint.SetPoint);
            checkNaNList.Add(pSpData.HighSwitchingValueOfMinDifferentialGap);
            checkNaNList.Add(pSpData.LowSwitchingValueOfMinDifferentialGap);
            // Max-gap readings are required only with a regulated gap and the gap item on.
            if (uut.RegulateDifferentGap == RegulateType.Regulate && this.TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.NotCalibration)
            {
                checkNaNList.Add(pSpData.HighSwitchingValueOfMaxDifferentialGap);
                checkNaNList.Add(pSpData.LowSwitchingValueOfMaxDifferentialGap);
            }
            checkNaNList.Add(pSpData.SetPointTolerance);
            //所有设定点的容差，都不能为零
            check0List.Add(pSpData.SetPointTolerance);

            // The high and low tolerances join both checks only for entries flagged
            // IsHighLowSetPoint.
            if (pSpData.IsHighLowSetPoint)
            {
                checkNaNList.Add(pSpData.HighSetPointTolerance);
                checkNaNList.Add(pSpData.LowSetPointTolerance);
                check0List.Add(pSpData.HighSetPointTolerance);
                check0List.Add(pSpData.LowSetPointTolerance);
            }
            //判断不是NaN的值
            isValid = isValid && !PressureDataCalculator.ContainNaN(checkNaNList);
            //判断各个容差是不是0
            isValid = isValid && check0List.All(v => v != 0);
            return isValid;
        }

        /// <summary>
        /// 功能说明：一个设定点数据的数据计算
        /// </summary>
        /// <param name="spData">设定点数据</param>
        /// <returns>设定点数据是否计算成功</returns>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            List<bool> deviBool = new List<bool>();

            // With the set point item off nothing is computed, not even the gap, and the entry
            // passes.
            if (TestItemOfSetPointDeviation == CalibrationRecordTestItemStatus.NotCalibration)
            {
                //不进行校验，则不计算设定点偏差和差动，则将结果设置为合格
                spData.Passed = true;
                return true;
            }

            // Tolerances are refreshed because the gap bounds below depend on them.
            this.CalculateToleranceOfPressureData();

            PressureSwitchInfo uut = this.UUTInfo as PressureSwitchInfo;
            double uutRange = Math.Abs(uut.Range.Up.P - uut.Range.Down.P);

            RoundTripPressureSwitchSetPointData pSpData = spData as RoundTripPressureSwitchSetPointData;
            PressureCalibrationProfile pressureProfileInfo = Profile as PressureCalibrationProfile;

            //首先计算高度差修正值
            if (!pressureProfileInfo.IsEnableAltitudeCorrection)
            {
                // The correction is zero when disabled. It is added to both deviations below.
                pSpData.AltitudeCorrection = DecimalDigitsRound.RoundDouble(0, this.ReferenceDecimalDigits);
            }
            else
            {
                // The correction is computed from the rounded set point and the range unit's name.
                double setpointEx = DecimalDigitsRound.RoundDouble(pSpData.CalibrationPoint.SetPoint, this.ReferenceDecimalDigits);
                pSpData.AltitudeCorrection = DecimalDigitsRound.RoundDouble(
                    pressureProfileInfo.CalAltitudeDiffCorrectionValue(setpointEx, (this.UUTInfo as PressureGaugeInfo).Range.Unit.Name), this.ReferenceDecimalDigits);
            }
            pSpData.AltitudeCorrectionString = DecimalDigitsRound.Round(pSpData.AltitudeCorrection, this.ReferenceDecimalDigits);
            /*
             * 注意: 这里因为涉及到高低开关设定点与，高低值两个设定点偏差计算值，所有压力开关类型的pointInfo也要判断
             */
            SwitchCalibrationPointInfo pointInfo = pSpData.CalibrationPoint as SwitchCalibrationPointInfo;
            bool isHighLow = false;
            PressureSwitchHighLowCalibrationPointInfo highLowPointInfo = pointInfo as PressureSwitchHighLowCalibrationPointInfo;
            // Only HighAndLow points flagged IsHighLowSetPoint use separate high and low set
            // points.
            if (highLowPointInfo != null && highLowPointInfo.Type == PressureSwitchSetPointControlType.HighAndLow)
            {
                isHighLow = highLowPointInfo.IsHighLowSetPoint;
            }
            //首先计算设定点和差动
            if (TestItemOfSetPointDeviation != CalibrationRecordTestItemStatus.NotCalibration)
            {
                double setPoint = isHighLow ? highLowPointInfo.HighSetPoint : pSpData.CalibrationPoint.SetPoint;
                // For example, a high reading of 10.03, a set point of 10 and a correction of 0.01
                // give 0.04, which is 0.4% of a 0..10 span.
                pSpData.HighSetPointDeviation = DecimalDigitsRound.RoundDouble(
                   pSpData.HighSwitchingValueOfMinDifferentialGap - setPoint, this.ReferenceDecimalDigits);
                pSpData.HighSetPointDeviation = pSpData.HighSetPointDeviation + pSpData.AltitudeCorrection;
                pSpData.HighSetPointDeviationPercent = DecimalDigitsRound.RoundDouble(pSpData.HighSetPointDeviation / uutRange * 100, 2);

                setPoint = isHighLow ? highLowPointInfo.LowSetPoint : pSpData.CalibrationPoint.SetPoint;
                pSpData.LowSetPointDeviation = DecimalDigitsRound.RoundDouble(
                    pSpData.LowSwitchingValueOfMinDifferentialGap - setPoint, this.ReferenceDecimalDigits);
                pSpData.LowSetPointDeviation = pSpData.LowSetPointDeviation + pSpData.AltitudeCorrection;
                pSpData.LowSetPointDeviationPercent = DecimalDigitsRound.RoundDouble(pSpData.LowSetPointDeviation / uutRange * 100, 2);

                // One verdict is added per applicable check. Low points judge the low side; High
                // points and other types judge the high side.
                if (isHighLow)
                {
                    deviBool.Add(Math.Abs(pSpData.HighSetPointDeviation) <= highLowPointInfo.HighSetPointTolerance);
                    deviBool.Add(Math.Abs(pSpData.LowSetPointDeviation) <= highLowPointInfo.LowSetPointTolerance);
                }
                else if (pSpData.CalibrationPoint is SwitchCalibrationPointInfo)
                    deviBool.Add(pointInfo.Type == PressureSwitchSetPointControlType.Low
                       ? Math.Abs(pSpData.LowSetPointDeviation) <= pointInfo.SetPointTolerance
                       : Math.Abs(pSpData.HighSetPointDeviation) <= pointInfo.SetPointTolerance);
                else
                    deviBool.Add(uut.TripType == PressureSwitchTripType.Low
                       ? Math.Abs(pSpData.LowSetPointDeviation) <= pSpData.SetPointTolerance
                       : Math.Abs(pSpData.HighSetPointDeviation) <= pSpData.SetPointTolerance);
            }

            if (this.TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // The per-cycle gap between this entry's two min-gap readings; e.g. 10.03 and 9.53
                // give 0.5, which is 5% of a 0..10 span and passes a 10% bound.
                pSpData.DifferentialGapMin = DecimalDigitsRound.RoundDouble(Math.Abs(pSpData.HighSwitchingValueOfMinDifferentialGap - pSpData.LowSwitchingValueOfMinDifferentialGap
                    ), this.ReferenceDecimalDigits);
                pSpData.DifferentialGapPercentMin = DecimalDigitsRound.RoundDouble(pSpData.DifferentialGapMin / uutRange * 100, 2);
                //该条件不满足返回false
                deviBool.Add(pSpData.DifferentialGapPercentMin <= this.ToleranceOfMinDifferentialGap);

                if (uut.RegulateDifferentGap == RegulateType.Regulate)
                {
                    pSpData.DifferentialGapMax = DecimalDigitsRound.RoundDouble(Math.Abs(pSpData.HighSwitchingValueOfMaxDifferentialGap - pSpData.LowSwitchingValueOfMaxDifferentialGap
                        ), this.ReferenceDecimalDigits);
                    pSpData.DifferentialGapPercentMax = DecimalDigitsRound.RoundDouble(pSpData.DifferentialGapMax / uutRange * 100, 2);
                    //该条件不满足返回false
                    deviBool.Add(pSpData.DifferentialGapPercentMax >= this.ToleranceOfMaxDifferentialGap);
                }
            }
            //进行最终结果的计算，查找每个设定点的最大设定点偏差，进入每一个设定点的最终结果进行设定点偏差和容差的计算以及合格与否的判断
            this.CalculateAllSetpointsError();

            // Passed is reset before validation, so an invalid entry is left with null and returns
            // false.
            pSpData.Passed = null;
            //判断是否能够进行最后是否合格的校验
            if (!this.ValidSingleSetPoint(spData))
            {
                return false;
            }
            // All on an empty list is true, so an entry with no applicable check passes.
            pSpData.Passed = deviBool.All(b => b);
            return (bool)pSpData.Passed;
        }

        /// <summary> 计算压力开关当中的满量程*百分比(fullSpanValue)的结果(用于计算压力开关的容差)
        /// 
        /// </summary>
        /// <returns></returns>
        protected double FullSpanMultiplyPressureRange(double fullSpanValue)
        {
            PressureSwitchInfo uut = this.UUTInfo as PressureSwitchInfo;
            // Turns a percent of span into pressure; e.g. 0.5 on a 0..10 span gives 0.05.
            double ret = fullSpanValue * 0.01d * Math.Abs(uut.Range.Up.P - uut.Range.Down.P);

            return ret;
        }

        #region 开关压力信号校准规范相关属性增加
        /// <summary> 检测结论是否合格
        /// 
        /// </summary>
        public bool IsSetPointErrorPass
        {
            get
            {
                return _IsSetPointErrorPass;
            }
            set
            {
                SetPropertyValue(ref _IsSetPointErrorPass, value, () => IsSetPointErrorPass);
                // Every flag setter recomputes the combined verdict, so the status always reflects
                // the last flag written.
                SetIsCalibrationDataPass();
            }
        }

        /// <summary> 检测结论是否合格
        /// 
        /// </summary>
        public bool IsRepeateErrorPass
        {
            get
            {
                return _IsRepeateErrorPass;
            }
            set
            {
                SetPropertyValue(ref _IsRepeateErrorPass, value, () => IsRepeateErrorPass);
                SetIsCalibrationDataPass();
            }
        }

        /// <summary> 检测结论是否合格
        /// 
        /// </summary>
        public bool IsMinDeadBandErrorPass
        {
            get
            {
                return _IsMinDeadBandErrorPass;
            }
            set
            {
                SetPropertyValue(ref _IsMinDeadBandErrorPass, value, () => IsMinDeadBandErrorPass);
                SetIsCalibrationDataPass();
            }
        }

        /// <summary> 检测结论是否合格
        /// 
        /// </summary>
        public bool IsMaxDeadBandErrorPass
        {
            get
            {
                return _IsMaxDeadBandErrorPass;
            }
            set
            {
                SetPropertyValue(ref _IsMaxDeadBandErrorPass, value, () => IsMaxDeadBandErrorPass);
                SetIsCalibrationDataPass();
            }
        }

        /// <summary> 检测结论是否合格
        /// 
        /// </summary>
        public bool IsCalibrationDataPass
        {
            get
            {
                return _isCalibrationDataPass;
            }
            set
            {
                SetPropertyValue(ref _isCalibrationDataPass, value, () => IsCalibrationDataPass);
            }
        }

        /// <summary> 检测结论的几个状态
        /// 
        /// </summary>
        public CalibrationRecordTestItemStatus IsCalibrationDataPassStatus
        {
            get
            {
                return _isCalibrationDataPassStatus;
            }
            set
            {
                SetPropertyValue(ref _isCalibrationDataPassStatus, value,
                    "IsCalibrationDataPassStatus", true);
            }
        }

        /// <summary> 设置检测结论(开关压力信号校准规范)
        /// 根据 设定点偏差合格 + 重复性偏差合格 + 差动下限合格 + 差动上限合格
        /// </summary>
        public void SetIsCalibrationDataPass()
        {
            // All four flags must be true; e.g. a failed max gap alone makes the status UnPass.
            IsCalibrationDataPass = IsSetPointErrorPass && IsRepeateErrorPass
                && IsMinDeadBandErrorPass && IsMaxDeadBandErrorPass;

            if (IsCalibrationDataPass)
                IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Pass;
            else
                IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.UnPass;
        }
        #endregion

        /// <summary> 返回设定点偏差的重复性数据，最终用于校准证书的显示
        /// 
        /// </summary>
        /// <param name="setpoint">设定点值</param>
        /// <param name="uncertaintyUnit">uncertainty的单位</param>
        /// <returns>返回设定点偏差的重复性数据</returns>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetSetPointDeviationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            ObservableCollection<SingleGroupRepeatabiletyData> ret = new ObservableCollection<SingleGroupRepeatabiletyData>();
            // No entries give an empty collection rather than null.
            if (this.PressureData == null || this.PressureData.Count == 0)
                return ret;

            // Entries are matched to the set point by exact double equality, so the caller must
            // pass the same value stored on the calibration point.
            List<RoundTripPressureSwitchSetPointData> pDatas = this.PressureData.Where(p => p.CalibrationPoint.SetPoint == setpoint).ToList();
            SingleGroupRepeatabiletyData singleData = new SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit,
                pDatas.Count, this.UUTDecimalDigits);
            singleData.Datas = new ObservableCollection<Calibration.SetPointData.Temperatures.SetPointDataValue>();
            for (int i = 0; i < pDatas.Count; i++)
            {
                // Each cycle's value is the midpoint of its two switching readings, e.g. 10.04 and
                // 9.96 give 10.00. It is rounded to the UUT's digits and converted from the set
                // point unit to the uncertainty unit.
                double val = (pDatas[i].HighSwitchingValueOfMinDifferentialGap + pDatas[i].LowSwitchingValueOfMinDifferentialGap) / 2d;
                val = DecimalDigitsRound.RoundDouble45(val, UUTDecimalDigits);
                singleData.Datas.Add(new Calibration.SetPointData.Temperatures.SetPointDataValue()
                {
                    DecimalDigits = UUTDecimalDigits,
                    Value = Pressure.ConvertTo(new Pressure(val, setpointUnit), PressureUnit.Parse(uncertaintyUnit)).P,
                });
            }
            ret.Add(singleData);
            // Numbers the single group before it is returned.
            ret = SequencingService.SetCollectionSequence(ret);
            return ret;
        }

        /// <summary> 返回差动的重复性数据，最终用于校准证书的显示
        /// 
        /// </summary>
        /// <param name="setpoint">设定点值</param>
        /// <param name="uncertaintyUnit">uncertainty的单位</param>
        /// <returns>返回差动的重复性数据</returns>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetDifferentialGapRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            ObservableCollection<SingleGroupRepeatabiletyData> ret = new ObservableCollection<SingleGroupRepeatabiletyData>();
            if (this.PressureData == null || this.PressureData.Count == 0)
                return ret;

            List<RoundTripPressureSwitchSetPointData> pDatas = this.PressureData.Where(p => p.CalibrationPoint.SetPoint == setpoint).ToList();
            SingleGroupRepeatabiletyData singleData = new SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit,
                pDatas.Count, this.UUTDecimalDigits);
            singleData.Datas = new ObservableCollection<Calibration.SetPointData.Temperatures.SetPointDataValue>();
            for (int i = 0; i < pDatas.Count; i++)
            {
                // Here each cycle's value is the gap, e.g. 10.04 and 9.96 give 0.08.
                double val = Math.Abs(pDatas[i].HighSwitchingValueOfMinDifferentialGap - pDatas[i].LowSwitchingValueOfMinDifferentialGap);
                val = DecimalDigitsRound.RoundDouble45(val, UUTDecimalDigits);
                singleData.Datas.Add(new Calibration.SetPointData.Temperatures.SetPointDataValue()
                {
                    DecimalDigits = UUTDecimalDigits,
                    Value = Pressure.ConvertTo(new Pressure(val, setpointUnit), PressureUnit.Parse(uncertaintyUnit)).P,
                });
            }
            ret.Add(singleData);
            ret = SequencingService.SetCollectionSequence(ret);
            return ret;
        }

        /// <summary> 获取结果在数据库当中对应的不确定度模块的ID，用于校验时处理历史误差数据
        /// 
        /// </summary>
        public override string GetUncertaintyModelID(UncertaintyCalibrationItemType calibrationItemType, double setpoint)
        {
            if (calibrationItemType == UncertaintyCalibrationItemType.SetPointDeviation)
            {
                // Returns only the first final result's ID, whatever the set point argument is,
                // and null when there are no results.
                return this.PressureDataFinalResult?.FirstOrDefault()?.SetPointUncertaintyModelID;
            }
            else if (calibrationItemType == UncertaintyCalibrationItemType.DifferentialGap)
            {
                return this.PressureDataFinalResult?.FirstOrDefault()?.DifferentialGapUncertaintyModelID;
            }
            else return string.Empty;
        }

        public override void SetUncertainty(Cal2.DomainModel.Uncertainty.EvaluationDatas.UncertaintyEvaluationRecord uRecord, UncertaintyCalibrationItemType calibrationItemType)
        {
            PressureRange range;
            // A range text that does not parse leaves everything unchanged.
            if (!PressureRange.TryParse(this.UUTInfo.UUTRangeStr, out range))
                return;

            var finalResults = this.PressureDataFinalResult;
            if (uRecord != null)
            {
                foreach (var item in finalResults)
                {
                    if (calibrationItemType == UncertaintyCalibrationItemType.DifferentialGap)
                    {
                        // Evaluation rows are matched by exact set point, and the expanded
                        // uncertainty is converted into the range's unit.
                        var evalData = uRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == item.CalibrationPoint.SetPoint);
                        if (evalData != null)
                        {
                            Pressure u = new Pressure(evalData.ExpandedUncertainty, evalData.UncertaintyUnit);
                            item.DifferentialGapUncertainty = new SetPointUncertainty(Pressure.ConvertTo(u, range.Unit),
                                evalData.InclusionFactor, "");
                            item.DifferentialGapUncertaintyModelID = evalData.EvaluationModel.ID;
                        }
                    }
                    if (calibrationItemType == UncertaintyCalibrationItemType.SetPointDeviation)
                    {
                        var evalData = uRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == item.CalibrationPoint.SetPoint);
                        if (evalData != null)
                        {
                            Pressure u = new Pressure(evalData.ExpandedUncertainty, evalData.UncertaintyUnit);
                            item.SetPointUncertainty = new SetPointUncertainty(Pressure.ConvertTo(u, range.Unit),
                                evalData.InclusionFactor, "");
                            item.SetPointUncertaintyModelID = evalData.EvaluationModel.ID;
                        }
                    }
                }

                // The largest uncertainty of each kind is found over all points, and the larger of
                // the two is written to the UUT, whichever item type was passed in.
                SetPointUncertainty tempAbsSetPointUncertainty = finalResults.Where(p => p.SetPointUncertainty != null)
                    .Select(p => p.SetPointUncertainty).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();

                SetPointUncertainty tempAbsDiffGapUncertainty = finalResults.Where(p => p.DifferentialGapUncertainty != null)
                    .Select(p => p.DifferentialGapUncertainty).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();

                SetPointUncertainty maxAbsUncertainty = new List<SetPointUncertainty>()
                         { tempAbsSetPointUncertainty, tempAbsDiffGapUncertainty }
                    .Where(p => p != null).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();

                if (maxAbsUncertainty != null)
                {
                    // Both the plain and the expanded text come from the same chosen uncertainty.
                    this.UUTInfo.Uncertainty = maxAbsUncertainty.UncertaintyString;
                    this.UUTInfo.EUncertainty = maxAbsUncertainty.EUncertaintyString;
                }
            }
        }

        public override List<SetPointDataBase> GetUncertaintyResultPoints(UncertaintyCalibrationItemType calibrationItemType)
        {
            if (calibrationItemType == UncertaintyCalibrationItemType.SetPointDeviation)
            {
                // Both item types expose the same final results; any other type gets null.
                return this.PressureDataFinalResult?.Select(t => t as SetPointDataBase).ToList();
            }
            else if (calibrationItemType == UncertaintyCalibrationItemType.DifferentialGap)
            {
                return this.PressureDataFinalResult?.Select(t => t as SetPointDataBase).ToList();
            }
            else return null;
        }

        public override void SetUncertainty(Dictionary<SetPointDataBase,
            SetPointUncertainty> udics, UncertaintyCalibrationItemType calibrationItemType)
        {
            // Null or empty dictionaries change nothing, and keys that are not final results are
            // skipped.
            if (udics != null && udics.Keys.Count > 0)
            {
                foreach (var item in udics.Keys)
                {
                    if (calibrationItemType == UncertaintyCalibrationItemType.SetPointDeviation)
                    {
                        PressureSwitchSetPointFinalResult result = item as PressureSwitchSetPointFinalResult;
                        if (result != null)
                        {
                            result.SetPointUncertainty = udics[item];
                        }
                    }
                    else if (calibrationItemType == UncertaintyCalibrationItemType.DifferentialGap)
                    {
                        PressureSwitchSetPointFinalResult result = item as PressureSwitchSetPointFinalResult;
                        if (result != null)
                        {
                            result.DifferentialGapUncertainty = udics[item];
                        }
                    }
                }

                // Picks the largest uncertainty the same way as the record-based overload.
                SetPointUncertainty tempAbsSetPointUncertainty = PressureDataFinalResult.Where(p => p.SetPointUncertainty != null)
                    .Select(p => p.SetPointUncertainty).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();

                SetPointUncertainty tempAbsDiffGapUncertainty = PressureDataFinalResult.Where(p => p.DifferentialGapUncertainty != null)
                    .Select(p => p.DifferentialGapUncertainty).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();

                SetPointUncertainty maxAbsUncertainty = new List<SetPointUncertainty>()
                         { tempAbsSetPointUncertainty, tempAbsDiffGapUncertainty }
                    .Where(p => p != null).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();

                if (maxAbsUncertainty != null)
                {
                    this.UUTInfo.Uncertainty = maxAbsUncertainty.UncertaintyString;
                    this.UUTInfo.EUncertainty = maxAbsUncertainty.EUncertaintyString;
                }
            }
        }

        /// <summary>
        /// 应用校验结果当中的数据，得到校验的历史误差数据
        /// </summary>
        /// <param name="record">数据源</param>
        /// <returns></returns>
        public override Dictionary<TestItemType, List<HistoricalData>> GetHistoricalErrorData(CalibrationRecord record)
        {
            return GetHistoricalErrorDataInternal(record, PressureDataFinalResult);
        }

        /// <summary>
        /// 返回需要执行的校验项目
        /// </summary>
        /// <returns></returns>
        protected override List<TestItemType> GetTestItemType()
        {
            // Adds the three reading-based items after the base ones, each only when IsCalibration
            // accepts its status.
            var resultList = base.GetTestItemType();
            if (IsCalibration(TestItemOfSetPointDeviation)) resultList.Add(TestItemType.SetPointDeviation);
            if (IsCalibration(TestItemOfDifferentialGap)) resultList.Add(TestItemType.DifferentialGap);
            if (IsCalibration(TestItemOfRepeatabilityError)) resultList.Add(TestItemType.Repeatability);
            return resultList;
        }

        /// <summary>
        /// 获取历史误差需要获取的误差容差，与当前误差类型相关
        /// </summary>
        /// <param name="dataBase"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        protected override ToleranceValue GetErrorToleranceByType(SetPointDataBase dataBase, TestItemType type)
        {
            PressureSwitchSetPointFinalResult finalResult = dataBase as PressureSwitchSetPointFinalResult;
            if (finalResult != null)
            {
                ToleranceValue tv = new ToleranceValue();
                switch (type)
                {
                    case TestItemType.SetPointDeviation:
                        // The set point tolerance is symmetric, e.g. 0.05 gives -0.05 to 0.05.
                        tv.SetSingleToleranceValue(-finalResult.SetPointTolerance, finalResult.SetPointTolerance, 15);
                        return tv;
                    case TestItemType.DifferentialGap:
                        // The gap bound runs from zero to its percent of span, e.g. 10% of a 0..10
                        // span gives 0 to 1.
                        double differentialGapTolerance = FullSpanMultiplyPressureRange(ToleranceOfMinDifferentialGap);
                        tv.SetSingleToleranceValue(0, differentialGapTolerance, 15);
                        return tv;
                    case TestItemType.Repeatability:
                        // The repeatability bound also starts at zero; a NaN tolerance makes the
                        // upper end NaN.
                        double repeatabilityTolerance = FullSpanMultiplyPressureRange(ToleranceOfRepeatability);
                        tv.SetSingleToleranceValue(0, repeatabilityTolerance, 15);
                        return tv;
                }
            }
            return base.GetErrorToleranceByType(dataBase, type);
        }

        protected override ErrorResult GetSetPointDeviationError(SetPointDataBase dataBase)
        {
            PressureSwitchSetPointFinalResult finalResult = dataBase as PressureSwitchSetPointFinalResult;
            // Reports the worst cycle's deviation and its percent. Other data types fall back to
            // NaN through the conversion from double to ErrorResult.
            if (finalResult != null)
                return new ErrorResult(finalResult.SetPointDevistionMaxValue, finalResult.SetPointDeviationMaxPercent, null);
            return double.NaN;
        }

        protected override ErrorResult GetSwitchingDifferenceError(SetPointDataBase dataBase)
        {
            PressureSwitchSetPointFinalResult finalResult = dataBase as PressureSwitchSetPointFinalResult;
            if (finalResult != null)
                return new ErrorResult(finalResult.DifferentialGapMin, finalResult.DifferentialGapPercentMin, null);
            return double.NaN;
        }

        protected override ErrorResult GetRepeatabilityError(SetPointDataBase dataBase)
        {
            PressureSwitchSetPointFinalResult finalResult = dataBase as PressureSwitchSetPointFinalResult;
            if (finalResult != null)
            {
                // Math.Max returns NaN if either side is NaN, so the value needs both sides, while
                // the percent falls back to whichever side has a number; e.g. NaN and 0.4 give a
                // percent of 0.4.
                double val = Math.Max(finalResult.HighSwitchingRepeatabilityError, finalResult.LowSwitchingRepeatabilityError);
                double? percent = null;
                if (!double.IsNaN(finalResult.HighSwitchingRepeatabilityErrorPercent) && !double.IsNaN(finalResult.LowSwitchingRepeatabilityErrorPercent))
                {
                    percent = Math.Max(finalResult.HighSwitchingRepeatabilityErrorPercent, finalResult.LowSwitchingRepeatabilityErrorPercent);
                }
                else if (!double.IsNaN(finalResult.HighSwitchingRepeatabilityErrorPercent))
                {
                    percent = finalResult.HighSwitchingRepeatabilityErrorPercent;
                }
                else if (!double.IsNaN(finalResult.LowSwitchingRepeatabilityErrorPercent))
                {
                    percent = finalResult.LowSwitchingRepeatabilityErrorPercent;
                }
                return new ErrorResult(val, percent, null);
            }
            return double.NaN;
        }

        protected override ErrorResult GetSetPointIndicatorError(SetPointDataBase dataBase)
        {
            // Always NaN for this record.
            return double.NaN;
        }

        protected override ErrorResult GetSetPointHysteresisError(SetPointDataBase dataBase)
        {
            return double.NaN;
        }

        #region verdicts of the data program's items

        /// <summary>
        /// These three statuses default to Pass and are only stored and announced here; nothing
        /// else in this class reads them.
        /// </summary>
        private CalibrationRecordTestItemStatus _IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Whether the first appearance guidance item passed.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassFirstItem
        {
            get { return _IsPassFirstItem; }
            set { SetPropertyValue(ref _IsPassFirstItem, value, "IsPassFirstItem"); }
        }
        private CalibrationRecordTestItemStatus _IsPassSecondItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Whether the second appearance guidance item passed.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassSecondItem
        {
            get { return _IsPassSecondItem; }
            set { SetPropertyValue(ref _IsPassSecondItem, value, "IsPassSecondItem"); }
        }
        private CalibrationRecordTestItemStatus _IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Whether the insulation strength item passed.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassInsulationStrengthItem
        {
            get { return _IsPassInsulationStrengthItem; }
            set { SetPropertyValue(ref _IsPassInsulationStrengthItem, value, "IsPassInsulationStrengthItem"); }
        }
        #endregion
    }
}
