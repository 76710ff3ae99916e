/*
 * Holds the calibration data for a pressure regulator tested under JJF 1328-2011 as two inner
 * gauge datasets, high and low, plus two visual checks: tightness and safety valve. Most
 * operations fan out to both gauges and merge their answers with AND. When the device info says
 * so, the low gauge is skipped and counted as passing. Calculate runs the gauges first and then
 * the two checks, which copy their status from bound result items, and it gathers failure text
 * into NoPassContent. Uncertainty results are written onto the gauge set points, then condensed
 * into the device info as per-gauge and overall maxima.
 */
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.Core;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.HistoricalError;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using System.Text;
using Cal2.Core.Extensions;
using System.Linq.Expressions;


namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// The root object of the record. The constructors build the high and low gauges before calling
    /// Initialize, so initialization reaches both. Each public operation passes a null gauge by
    /// without failing.
    /// </summary>
    [Serializable]
    /// <summary>
    /// 规程名称及编号：JJF 1328-2011压力表校准器校准规范
    /// 功能描述： 压力表校准器校准规范数据处理类
    /// </summary>
    public class JJF1328_2011_TestData : TestDataBase
    {
        #region << Properties >>

        /// <summary>
        /// Dataset for the high pressure gauge. Its IsHigh flag is set to true by both
        /// constructors.
        /// </summary>
        private JJF1328_2011_InnerDevice_TestData _HighTestData;
        public JJF1328_2011_InnerDevice_TestData HighTestData
        {
            get
            {
                return _HighTestData;
            }
            set
            {
                _HighTestData = value;
            }
        }

        /// <summary>
        /// Dataset for the low pressure gauge. Its IsHigh flag is set to false by both
        /// constructors.
        /// </summary>
        private JJF1328_2011_InnerDevice_TestData _LowTestData;
        public JJF1328_2011_InnerDevice_TestData LowTestData
        {
            get
            {
                return _LowTestData;
            }
            set
            {
                _LowTestData = value;
            }
        }

        /// <summary>
        /// A new list is built on every read, so changing the returned list never changes either
        /// check's status. The order is tightness, then safety valve.
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                return new List<CalibrationRecordTestItemStatus>() { TestItemOfTightnessCheck, TestItemOfSafetyValveCheck };
            }
        }

        /// <summary>
        /// Holds the same two statuses as TestItemStatusList. GetIsVisualTestItemPass uses it as
        /// this level's visual checks.
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> VisualTestItemStatusList
        {
            get
            {
                return new List<CalibrationRecordTestItemStatus>() { TestItemOfTightnessCheck, TestItemOfSafetyValveCheck };
            }
        }

        /// <summary>
        /// Status of the tightness check, which starts as Pass. DoTightnessCheck overwrites it from
        /// the bound result item.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfTightnessCheck = CalibrationRecordTestItemStatus.Pass;
        public CalibrationRecordTestItemStatus TestItemOfTightnessCheck
        {
            get
            {
                return _TestItemOfTightnessCheck;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfTightnessCheck, value);
            }
        }

        private TestResultItemWithBool _TestItemOfTightnessCheckWithCode;
        public TestResultItemWithBool TestItemOfTightnessCheckWithCode
        {
            get
            {
                // Built lazily on first read, with IsPass seeded from the current
                // TestItemOfTightnessCheck. It is then bound to that property by an expression,
                // and the result is cast back to TestResultItemWithBool.
                return _TestItemOfTightnessCheckWithCode ??=
                       new TestResultItemWithBool("Tightness")
                       {
                           IsCheck = true,
                           IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfTightnessCheck)
                       }.TestItemStatusBinding(() => TestItemOfTightnessCheck) as TestResultItemWithBool;
            }
            set
            {
                // The reverse binding is attached only when SetPropertyValue reports that the
                // stored item changed. Assigning the same item again adds no second binding.
                if (SetPropertyValue(ref _TestItemOfTightnessCheckWithCode, value, () => TestItemOfTightnessCheckWithCode))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfTightnessCheck);
                }
            }
        }

        /// <summary>
        /// Returns true without touching anything when the check is NotCalibration. Otherwise it
        /// copies the item's status into TestItemOfTightnessCheck and returns whether that status
        /// is Pass. For example, an item status of UnPass stores UnPass and returns false.
        /// </summary>
        public bool DoTightnessCheck()
        {
            if (TestItemOfTightnessCheck == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            else
            {
                TestItemOfTightnessCheck = TestItemOfTightnessCheckWithCode.TestItemStatus;
                return TestItemOfTightnessCheckWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
            }
        }

        /// <summary>
        /// Status of the safety valve check, which starts as Pass. DoSafetyValveCheck overwrites it
        /// from the bound result item.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfSafetyValveCheck = CalibrationRecordTestItemStatus.Pass;
        public CalibrationRecordTestItemStatus TestItemOfSafetyValveCheck
        {
            get
            {
                return _TestItemOfSafetyValveCheck;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfSafetyValveCheck, value);
            }
        }

        private TestResultItemWithBool _TestItemOfSafetyValveCheckWithCode;
        public TestResultItemWithBool TestItemOfSafetyValveCheckWithCode
        {
            get
            {
                // Works like the tightness item: built lazily, seeded from
                // TestItemOfSafetyValveCheck and bound to it.
                return _TestItemOfSafetyValveCheckWithCode ??=
                   new TestResultItemWithBool("SafetyValve")
                   {
                       IsCheck = true,
                       IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfSafetyValveCheck)
                   }.TestItemStatusBinding(() => TestItemOfSafetyValveCheck) as TestResultItemWithBool;
            }
            set
            {
                // The reverse binding is attached only when SetPropertyValue reports a change.
                if (SetPropertyValue(ref _TestItemOfSafetyValveCheckWithCode, value, () => TestItemOfSafetyValveCheckWithCode))
                {
                    value.TestItemStatusReverseBinding(() => TestItemOfSafetyValveCheck);
                }
            }
        }

        /// <summary>
        /// Mirrors DoTightnessCheck. NotCalibration returns true and leaves the status alone;
        /// otherwise the item status is copied back and the result is true only for Pass.
        /// </summary>
        public bool DoSafetyValveCheck()
        {
            if (TestItemOfSafetyValveCheck == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            else
            {
                TestItemOfSafetyValveCheck = TestItemOfSafetyValveCheckWithCode.TestItemStatus;
                return TestItemOfSafetyValveCheckWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
            }
        }

        /// <summary>
        /// Computed from the device info with no backing field. It is true only when UUTInfo is a
        /// PressureRegulatorInfo whose IgnoreLowPressureGauge() returns true. A null UUTInfo or any
        /// other info type gives false. Initialize raises its change notice by hand because nothing
        /// sets it.
        /// </summary>
        public bool IsIgnoreLowPressureGauge
        {
            get
            {
                return (UUTInfo as PressureRegulatorInfo)?.IgnoreLowPressureGauge() == true;
            }
        }

        /// <summary>
        /// Chooses which gauge GetIndicationRepeatabiletyData reads: true uses the low gauge and
        /// false uses the high gauge.
        /// </summary>
        private bool _IsLow = false;
        public bool IsLow
        {
            get
            {
                return _IsLow;
            }
            set
            {
                SetPropertyValue(ref _IsLow, value, () => IsLow);
            }
        }

        #endregion

        /// <summary>
        /// Parameterless constructor. It creates empty gauges and flags them before Initialize,
        /// because Initialize only forwards to gauges that are non-null.
        /// </summary>
        public JJF1328_2011_TestData()
        {
            HighTestData = new JJF1328_2011_InnerDevice_TestData();
            HighTestData.IsHigh = true;
            LowTestData = new JJF1328_2011_InnerDevice_TestData();
            LowTestData.IsHigh = false;
            Initialize();
        }

        /// <summary>
        /// Gives both gauges the same device info, profile and accuracy setting as this object.
        /// IsHigh is the only thing that tells them apart.
        /// </summary>
        public JJF1328_2011_TestData(UUTBaseInfo uutInfo, Profiles.CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            HighTestData = new JJF1328_2011_InnerDevice_TestData(uutInfo, profile, accuracy);
            HighTestData.IsHigh = true;
            LowTestData = new JJF1328_2011_InnerDevice_TestData(uutInfo, profile, accuracy);
            LowTestData.IsHigh = false;
            Initialize();
        }


        #region << Public Functions >>

        /// <summary>
        /// 导入其他项目数据 用于核查
        /// </summary>
        public override void ImportOtherItemTestData(TestDataBase testdata)
        {
            // Null input, or data of any other type, is ignored silently.
            if (testdata != null)
            {
                var data = testdata as JJF1328_2011_TestData;
                if (data != null)
                {
                    // The source's check items go through this object's setters, which bind them
                    // in reverse to this object's status properties.
                    TestItemOfTightnessCheckWithCode = data.TestItemOfTightnessCheckWithCode;
                    TestItemOfSafetyValveCheckWithCode = data.TestItemOfSafetyValveCheckWithCode;
                    if (HighTestData != null)
                    {
                        HighTestData.ImportOtherItemTestData(data.HighTestData);
                    }
                    if (LowTestData != null)
                    {
                        LowTestData.ImportOtherItemTestData(data.LowTestData);
                    }
                }
            }

        }

        /// <summary>
        /// The override always treats the items as existing, not new. Call the two-argument
        /// overload with true for a fresh record.
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationItem> calItemsSetting)
        {
            InitialCalibrationItems(false, calItemsSetting);
        }

        /// <summary>
        /// 初始化项目附加项的设置
        /// </summary>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationItem> calItemsSetting)
        {
            // Gauges are set up first, then the tightness item from the shared settings.
            if (HighTestData != null)
                HighTestData.InitialCalibrationItems(isNew, calItemsSetting);
            if (LowTestData != null)
                LowTestData.InitialCalibrationItems(isNew, calItemsSetting);
            TestItemOfTightnessCheckWithCode.Initialize(calItemsSetting);
            // When the device info says the regulator has no safety valve (SafeValve holds false),
            // the safety valve item is set up from a single NeverCalibration item instead of the
            // shared settings. For example, SafeValve = false takes the first branch, while
            // SafeValve = true or null uses calItemsSetting.
            if ((UUTInfo as PressureRegulatorInfo)?.SafeValve.HasValue == true && !(UUTInfo as PressureRegulatorInfo)?.SafeValve.Value == true)
            {
                Cal2.DomainModel.TestConfiguration.CalibrationItem item = new Cal2.DomainModel.TestConfiguration.CalibrationItem()
                {
                    SelectedStatus = Cal2.DomainModel.TestConfiguration.CalibrationItemConfig.NeverCalibration
                };
                TestItemOfSafetyValveCheckWithCode.Initialize(item);
            }
            else
            {
                TestItemOfSafetyValveCheckWithCode.Initialize(calItemsSetting);
            }
        }

        /// <summary>
        /// Each gauge computes its own tolerances. Nothing is merged at this level.
        /// </summary>
        public void CalculateToleranceOfPressureData()
        {
            if (HighTestData != null)
                HighTestData.CalculateToleranceOfPressureData();
            if (LowTestData != null)
                LowTestData.CalculateToleranceOfPressureData();
        }

        /// <summary>
        /// Both flags start false, so a null high gauge makes the result false. A null low gauge
        /// does the same unless the low gauge is ignored.
        /// </summary>
        public bool IsValidPressureData()
        {
            bool facthigh = false, factlow = false;
            if (HighTestData != null)
                facthigh = HighTestData.IsValidPressureData();
            // An ignored low gauge counts as valid without being asked. With high valid and low
            // ignored, the result is true.
            if (IsIgnoreLowPressureGauge)
            {
                factlow = true;
            }
            else
            {
                if (LowTestData != null)
                    factlow = LowTestData.IsValidPressureData();
            }

            return facthigh && factlow;
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        public override void Initialize()
        {
            // The base runs first, then the notice for the computed IsIgnoreLowPressureGauge so
            // bound views refresh it, then the gauges.
            base.Initialize();
            base.RaisePropertyChanged("IsIgnoreLowPressureGauge");

            if (HighTestData != null)
                HighTestData.Initialize();
            if (LowTestData != null)
                LowTestData.Initialize();
        }

        /// <summary>
        /// 清空数据
        /// </summary>
        public override void Clear()
        {
            // Only the gauges are cleared. The tightness and safety valve statuses keep their
            // values.
            if (HighTestData != null)
                HighTestData.Clear();
            if (LowTestData != null)
                LowTestData.Clear();
        }


        /// <summary>
        /// 检查数据是否有效
        /// </summary>
        /// <returns></returns>
        public override bool IsValidData()
        {
            // 不合格判断，进入了下一项的判定计算，则认为不合格
            // 根据计算得到的压力值，与设定值进行比较判断是否超差（误差）
            if (!GetIsVisualTestItemPass())
                return true;
            // Reached only when every visual check passes. From here the result needs a valid high
            // gauge and a valid or ignored low gauge.
            bool facthigh = false, factlow = false;
            if (HighTestData != null)
                facthigh = HighTestData.IsValidData();
            if (IsIgnoreLowPressureGauge)
            {
                factlow = true;
            }
            else
            {
                if (LowTestData != null)
                    factlow = LowTestData.IsValidData();
            }

            return facthigh && factlow;
        }

        /// <summary>
        /// 检查目视检查是否都通过了,false定义为未通过，true定义为未校准或合格
        /// </summary>
        /// <returns></returns>
        public override bool GetIsVisualTestItemPass()
        {
            // Counts statuses that are neither NotCalibration nor Pass. For example, {Pass,
            // UnPass} gives 1, and this level reports failure before either gauge is asked.
            var count = VisualTestItemStatusList.Count(status => status != CalibrationRecordTestItemStatus.NotCalibration && status != CalibrationRecordTestItemStatus.Pass);
            if (count > 0)
            {
                return false;
            }
            // After this level's checks, each gauge's own visual checks are consulted, high first.
            // A null gauge is passed over and does not fail the result.
            if (HighTestData != null)
            {
                //如果高压部分目视检查没通过
                if (HighTestData.GetIsVisualTestItemPass() == false)
                {
                    return false;
                }
            }
            if (LowTestData != null)
            {
                //如果低压部分目视检查没通过
                if (LowTestData.GetIsVisualTestItemPass() == false)
                {
                    return false;
                }
            }

            return true;
        }

        public override bool Calculate()
        {
            // Both gauge results start false, so a null gauge counts as failing unless it is the
            // ignored low gauge.
            bool factHigh = false, factLow = false;
            if (HighTestData != null)
            {
                factHigh = HighTestData.Calculate();
            }
            if (IsIgnoreLowPressureGauge)
            {
                factLow = true;
            }
            else
            {
                if (LowTestData != null)
                {
                    factLow = LowTestData.Calculate();
                }
            }
            // The gauges are calculated before the visual checks. The text below is collected only
            // after both, so NoPassContent reflects this run.
            StringBuilder sb = new StringBuilder();
            // A NotCalibration check is passed over. Otherwise DoTightnessCheck also writes the
            // item's status back, which TestItemStatusList reads further down.
            if (TestItemOfTightnessCheck != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!DoTightnessCheck())
                {
                    // The localized template gets the check's setting text, then the item's
                    // additional note is appended.
                    sb.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TIGHTNESSUNQUALIFIED_WITHTEXT"), GetCalItemSettingTxt(TestItemOfTightnessCheckWithCode, true)) + TestItemOfTightnessCheckWithCode.AdditionalNote);
                }
            }
            if (TestItemOfSafetyValveCheck != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!DoSafetyValveCheck())
                {
                    sb.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SAFETYVALVEUNQUALIFIED_WITHTEXT"), GetCalItemSettingTxt(TestItemOfSafetyValveCheckWithCode, true)) + TestItemOfSafetyValveCheckWithCode.AdditionalNote);
                }
            }
            // A gauge section, with its localized heading and a full-width colon, is added only
            // when the gauge failed and left failure text. An ignored low gauge never adds one
            // because factLow is true.
            if (!factHigh && !string.IsNullOrEmpty(HighTestData.NoPassContent))
            {
                sb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTHIGHPRESSUREGAUGE") + "：");
                sb.AppendLine(HighTestData.NoPassContent);
            }
            if (!factLow && !string.IsNullOrEmpty(LowTestData.NoPassContent))
            {
                sb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTLOWPRESSUREGAUGE") + "：");
                sb.AppendLine(LowTestData.NoPassContent);
            }
            // Replaced on every run, so failure text from an earlier calculation does not linger.
            NoPassContent = sb.ToString();
            // The two check statuses are read after the Do methods have updated them. Any status
            // other than Pass or NotCalibration fails the record, as does a failing gauge.
            var isAllTestItemPass = TestItemStatusList.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration);
            isAllTestItemPass = (isAllTestItemPass && factHigh && factLow);
            if (isAllTestItemPass)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }
            return isAllTestItemPass;
        }

        /// <summary>
        /// 这里面使用实际值进行计算，最后一步模块与模块的数据交换。
        /// </summary>
        public override void AssignmentData()
        {
            // Each gauge runs its own final data exchange, high then low.
            if (HighTestData != null)
                HighTestData.AssignmentData();
            if (LowTestData != null)
                LowTestData.AssignmentData();
        }

        /// <summary>
        /// The same set point is handed to both gauges.
        /// </summary>
        public override void AssignmentData(SetPointData.SetPointDataBase setPointData)
        {
            if (HighTestData != null)
                HighTestData.AssignmentData(setPointData);
            if (LowTestData != null)
                LowTestData.AssignmentData(setPointData);
        }

        /// <summary>
        /// Judges from the stored statuses without recalculating. A failed check returns UnPass at
        /// once and leaves the gauges unasked.
        /// </summary>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            bool isNotPass = false;
            for (int i = 0; i < TestItemStatusList.Count; i++)
            {
                if (TestItemStatusList[i] != CalibrationRecordTestItemStatus.NotCalibration && TestItemStatusList[i] != CalibrationRecordTestItemStatus.Pass)
                {
                    isNotPass = true;
                    break;
                }
            }
            if (isNotPass)
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
                return TestResult;
            }

            // Both start as UnPass, so a missing gauge makes the verdict UnPass. An ignored low
            // gauge becomes NotCalibration, which does not fail the record.
            var highpass = CalibrationRecordTestItemStatus.UnPass;
            var lowpass = CalibrationRecordTestItemStatus.UnPass;
            if (HighTestData != null)
            {
                highpass = HighTestData.IsPass();
            }
            if (IsIgnoreLowPressureGauge)
            {
                lowpass = CalibrationRecordTestItemStatus.NotCalibration;
            }
            else
            {
                if (LowTestData != null)
                {
                    lowpass = LowTestData.IsPass();
                }
            }
            // Only UnPass from either gauge fails the record. For example, high Pass with low
            // NotCalibration gives Pass, and the verdict is stored in TestResult as well as
            // returned.
            TestResult = (highpass == CalibrationRecordTestItemStatus.UnPass || lowpass == CalibrationRecordTestItemStatus.UnPass) ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
            return TestResult;
        }

        /// <summary>
        /// Returns the text built by the last Calculate. It is empty or stale until Calculate runs.
        /// </summary>
        public override string GetNoPassItem()
        {
            return NoPassContent;
        }

        public override void DataMapping()
        {
            if (HighTestData != null)
                HighTestData.DataMapping();
            if (LowTestData != null)
                LowTestData.DataMapping();
        }

        /// <summary>
        /// The same set point is checked against both gauges and the answers are combined with AND.
        /// An ignored low gauge counts as valid.
        /// </summary>
        public override bool ValidSingleSetPoint(SetPointData.SetPointDataBase spData)
        {
            bool facthigh = false, factlow = false;
            if (HighTestData != null)
                facthigh = HighTestData.ValidSingleSetPoint(spData);
            if (IsIgnoreLowPressureGauge)
            {
                factlow = true;
            }
            else
            {
                if (LowTestData != null)
                    factlow = LowTestData.ValidSingleSetPoint(spData);
            }

            return facthigh && factlow;
        }

        /// <summary>
        /// Always returns 0, whatever point is passed.
        /// </summary>
        public override double GetSingleSetPointTolerance(SetPointData.SetPointDataBase spData)
        {
            return 0;
        }

        /// <summary>
        /// Both gauges initialize the same set point, including the ignored low gauge.
        /// </summary>
        public override void InitialSingleSetPoint(SetPointData.SetPointDataBase spData)
        {
            if (HighTestData != null)
                HighTestData.InitialSingleSetPoint(spData);
            if (LowTestData != null)
                LowTestData.InitialSingleSetPoint(spData);
        }

        public override bool CalculateSingleSetPoint(SetPointData.SetPointDataBase spData)
        {
            bool facthigh = false, factlow = false;
            // Each point is calculated only by the gauge that owns it; the other gauge only checks it.
            if (HighTestData != null)
                facthigh = spData.TestData == LowTestData ? HighTestData.ValidSingleSetPoint(spData) : HighTestData.CalculateSingleSetPoint(spData);
            if (IsIgnoreLowPressureGauge)
            {
                factlow = true;
            }
            else
            {
                if (LowTestData != null)
                    factlow = spData.TestData == LowTestData ? LowTestData.CalculateSingleSetPoint(spData) : LowTestData.ValidSingleSetPoint(spData);
            }
            return facthigh && factlow;
        }

        public override void InitGetItemSetting(UUTConfiguration configuration, BusinessType businessType)
        {
            base.InitGetItemSetting(configuration, businessType);
            if (HighTestData != null && HighTestData.Profile != null)
            {
                HighTestData.Profile.UUTConfiguration = configuration;
                HighTestData.BusinessType = businessType;
            }
            if (LowTestData != null && LowTestData.Profile != null)
            {
                LowTestData.Profile.UUTConfiguration = configuration;
                LowTestData.BusinessType = businessType;
            }
        }

        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // IsLow picks the gauge, and setpointIndex is not passed on to it.
            if (IsLow)
            {
                return LowTestData.GetUncertaintyRepeatabiletyInnerDeviceData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID);
            }
            else
            {
                return HighTestData.GetUncertaintyRepeatabiletyInnerDeviceData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID);
            }
        }

        public override string GetUncertaintyModelID(UncertaintyCalibrationItemType calibrationItemType, double setpoint)
        {
            // Only IndicationErrorOfLow selects the low gauge. Every other item type gets the high
            // gauge's model ID.
            if (calibrationItemType == UncertaintyCalibrationItemType.IndicationErrorOfLow)
            {
                return LowTestData.GetInnerUncertaintyModelID();
            }
            else
            {
                return HighTestData.GetInnerUncertaintyModelID();
            }
        }

        public override void SetUncertainty(UncertaintyEvaluationRecord uRecord, UncertaintyCalibrationItemType calibrationItemType)
        {
            PressureRange pr;
            // If the device range string does not parse, nothing is written, because the range
            // unit is needed for conversion.
            if (!PressureRange.TryParse(this.UUTInfo.UUTRangeStr, out pr)) return;
            // IndicationError maps to the high gauge and IndicationErrorOfLow to the low gauge.
            // Any other type yields null, which the loop treats as an empty list.
            var results =
                calibrationItemType == UncertaintyCalibrationItemType.IndicationError ? HighTestData?.SetPointResult :
                calibrationItemType == UncertaintyCalibrationItemType.IndicationErrorOfLow ? LowTestData?.SetPointResult :
                null;
            if (uRecord != null)
            {
                foreach (var item in results ?? new ObservableCollection<SetPointData.PressureRegulatorSetPointFinalResult>())
                {
                    // Set points are matched by exact equality of SetPoint values, so a point with
                    // no identical evaluation entry keeps its previous uncertainty.
                    var evalItem = uRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == item.CalibrationPoint.SetPoint);
                    if (evalItem != null)
                    {
                        // The expanded uncertainty is converted from the evaluation's unit into
                        // the device range unit before it is stored. For example, a value in kPa
                        // on a range in MPa is converted to MPa first.
                        Pressure pressure = new Pressure(evalItem.ExpandedUncertainty, evalItem.UncertaintyUnit);
                        item.Uncertainty = new SetPointUncertainty(Pressure.ConvertTo(pressure, pr.Unit), evalItem.InclusionFactor, "");
                        item.UncertaintyModelID = evalItem.EvaluationModel.ID;
                    }
                }
                // Runs whenever a record is given, even if no point matched, so the device summary
                // is refreshed from whatever the points now hold.
                SetUUTUncertainty();
            }
        }

        /// <summary>
        /// Takes the largest uncertainty per gauge, then the larger of the two overall. For
        /// example, a high maximum of 0.02 and a low maximum of 0.05 give uItem = 0.05, from the
        /// low gauge.
        /// </summary>
        private void SetUUTUncertainty()
        {
            var highItem = HighTestData?.SetPointResult
                    ?.Where(p => p.Uncertainty != null)
                    ?.Select(p => p.Uncertainty)
                    ?.OrderByDescending(p => p.Uncertainty.Value)
                    ?.FirstOrDefault();
            var lowItem = LowTestData?.SetPointResult
                    ?.Where(p => p.Uncertainty != null)
                    ?.Select(p => p.Uncertainty)
                    ?.OrderByDescending(p => p.Uncertainty.Value)
                    ?.FirstOrDefault();
            // Null entries are dropped first, so one missing gauge still lets the other supply the
            // overall value.
            var uItem = new List<SetPointUncertainty>() { highItem, lowItem }
                .Where(p => p?.Uncertainty != null)
                ?.OrderByDescending(p => p.Uncertainty.Value)
                ?.FirstOrDefault();
            // The high gauge's largest value becomes Uncertainty1/EUncertainty1 and the low
            // gauge's becomes Uncertainty2/EUncertainty2. Fields for a gauge without values are
            // left unchanged.
            if (highItem != null)
            {
                ((this.UUTInfo as PressureRegulatorInfo).Uncertainty1, (this.UUTInfo as PressureRegulatorInfo).EUncertainty1) = (highItem.UncertaintyString, highItem.EUncertaintyString);
            }
            if (lowItem != null)
            {
                ((this.UUTInfo as PressureRegulatorInfo).Uncertainty2, (this.UUTInfo as PressureRegulatorInfo).EUncertainty2) = (lowItem.UncertaintyString, lowItem.EUncertaintyString);
            }
            if (uItem != null)
            {
                (this.UUTInfo.Uncertainty, this.UUTInfo.EUncertainty) = (uItem.UncertaintyString, uItem.EUncertaintyString);
            }
        }

        public override List<SetPointData.SetPointDataBase> GetUncertaintyResultPoints(UncertaintyCalibrationItemType calibrationItemType)
        {
            // Only IndicationErrorOfLow selects the low gauge's points. Any other type returns the
            // high gauge's points, or null when that gauge or its results are missing.
            if (calibrationItemType == UncertaintyCalibrationItemType.IndicationErrorOfLow)
            {
                return LowTestData?.SetPointResult?.Select(t => t as SetPointData.SetPointDataBase)?.ToList();
            }
            else
            {
                return HighTestData?.SetPointResult?.Select(t => t as SetPointData.SetPointDataBase)?.ToList();
            }
        }

        public override void SetUncertainty(Dictionary<SetPointData.SetPointDataBase, SetPointUncertainty> udics, UncertaintyCalibrationItemType calibrationItemType)
        {
            // A null or empty dictionary changes nothing and skips the device summary.
            if (udics != null && udics.Keys.Count > 0)
            {
                foreach (var item in udics.Keys)
                {
                    // Only keys that are pressure regulator final results take a value. Other keys
                    // are passed over.
                    var pp1 = item as SetPointData.PressureRegulatorSetPointFinalResult;
                    if (pp1 != null)
                    {
                        pp1.Uncertainty = udics[item];
                    }
                }
                SetUUTUncertainty();
            }
        }

        public override Dictionary<TestItemType, List<HistoricalData>> GetHistoricalErrorData(CalibrationRecord record)
        {
            // High and low entries go into one dictionary under separate item types, so the two
            // gauges' histories stay apart.
            Dictionary<TestItemType, List<HistoricalData>> dics = new Dictionary<TestItemType, List<HistoricalData>>();

            dics.AddRange(GetHistoricalErrorDataInternal(record, HighTestData.SetPointResult, GetTestItemType()));
            dics.AddRange(GetHistoricalErrorDataInternal(record, LowTestData.SetPointResult, GetTestItemType(false)));
            return dics;
        }

        /// <summary>
        /// Each gauge maps to two item types, indication error and hysteresis, with high and low
        /// variants.
        /// </summary>
        protected List<TestItemType> GetTestItemType(bool isHigh = true)
        {
            var values = new List<TestItemType>();
            if (isHigh)
            {
                values.Add(TestItemType.SetPointIndicatorErrorOfHigh);
                values.Add(TestItemType.SetPointIndicatorErrorHysteresisOfHigh);
            }
            else
            {
                values.Add(TestItemType.SetPointIndicatorErrorOfLow);
                values.Add(TestItemType.SetPointIndicatorErrorHysteresisOfLow);
            }
            return values;
        }

        /// <summary>
        /// The indication error is the point's largest reading error. Any other point type gives
        /// NaN through the implicit conversion from double.
        /// </summary>
        protected override ErrorResult GetSetPointIndicatorError(SetPointData.SetPointDataBase dataBase)
        {
            var point = dataBase as SetPointData.PressureRegulatorSetPointFinalResult;
            if (point != null)
                return new ErrorResult(point.MaxReadingError, double.NaN, null);
            return double.NaN;
        }

        /// <summary>
        /// Same pattern as the indication error, using the largest hysteresis error.
        /// </summary>
        protected override ErrorResult GetSetPointHysteresisError(SetPointData.SetPointDataBase dataBase)
        {
            var point = dataBase as SetPointData.PressureRegulatorSetPointFinalResult;
            if (point != null)
                return new ErrorResult(point.MaxHysteresisError, double.NaN, null);
            return double.NaN;
        }

        /// <summary>
        /// Item types not listed leave the tolerance as constructed.
        /// </summary>
        protected override ToleranceValue GetErrorToleranceByType(SetPointData.SetPointDataBase dataBase, TestItemType type)
        {
            var t = new ToleranceValue();
            var point = dataBase as SetPointData.PressureRegulatorSetPointFinalResult;
            if (point != null)
            {
                switch (type)
                {
                    case TestItemType.SetPointIndicatorError:
                    case TestItemType.SetPointIndicatorErrorOfHigh:
                    case TestItemType.SetPointIndicatorErrorOfLow:
                        // Indication tolerance is symmetric about zero. For example, a
                        // ToleranceOfReading of 0.1 gives −0.1 to 0.1.
                        t.SetSingleToleranceValue(-point.ToleranceOfReading, point.ToleranceOfReading, 15);
                        break;
                    case TestItemType.SetPointIndicatorErrorHysteresis:
                    case TestItemType.SetPointIndicatorErrorHysteresisOfHigh:
                    case TestItemType.SetPointIndicatorErrorHysteresisOfLow:
                        // Hysteresis can only be positive, so its band runs from 0 up to the
                        // point's hysteresis tolerance.
                        t.SetSingleToleranceValue(0, point.ToleranceOfHysteresisError, 15);
                        break;
                }
            }
            return t;
        }

        #endregion Public Functions

        #region verdicts of the data program's items

        /// <summary>
        /// Starts as Pass. Change notices use the literal property name, which must stay equal to
        /// the property name.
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
        /// <summary>
        /// Starts as Pass, with a literal name for its change notice like the first item.
        /// </summary>
        private CalibrationRecordTestItemStatus _IsPassSecondItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Whether the second appearance guidance item passed.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassSecondItem
        {
            get { return _IsPassSecondItem; }
            set { SetPropertyValue(ref _IsPassSecondItem, value, "IsPassSecondItem"); }
        }
        /// <summary>
        /// Starts as Pass. It is separate from TestItemOfSafetyValveCheck, and the verdict code
        /// above reads that other property.
        /// </summary>
        private CalibrationRecordTestItemStatus _IsPassSafetyValve = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Whether the safety valve item passed.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassSafetyValve
        {
            get { return _IsPassSafetyValve; }
            set { SetPropertyValue(ref _IsPassSafetyValve, value, "IsPassSafetyValve"); }
        }
        #endregion
    }
}
