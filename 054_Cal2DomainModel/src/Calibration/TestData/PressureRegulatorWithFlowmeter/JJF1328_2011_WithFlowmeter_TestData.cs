/*
 * Combines the calibration test data of a pressure regulator with flowmeter: child data objects
 * for a high and a low pressure gauge and for two flowmeters, plus three common pass/fail checks
 * (tightness, safety valve and an additional check). Most overrides pass the same call on to the
 * four children in a fixed order (high, low, flowmeter 1, flowmeter 2), skipping any that are
 * null. Calculation, set-point validation and IsPass join the child results with AND. They skip
 * the low gauge when the UUT info says to ignore it, and skip flowmeter 2 unless the UUT's
 * extended info includes it. Each common check keeps a status enum plus a lazily created bool
 * result item that is bound to that status in both directions. The uncertainty methods write
 * per-point uncertainties into the gauges' set-point results and then copy the largest values into
 * the UUT info.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase.Localization;

using Cal2.DomainModel.Calibration.SetPointData.PressureRegulatorWithFlowmeter;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.TestConfiguration;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;

namespace Cal2.DomainModel.Calibration.TestData.PressureRegulatorWithFlowmeter
{
    [Serializable]
    public class JJF1328_2011_WithFlowmeter_TestData : TestDataBase
       {
        #region 数据成员

        /// <summary>
        /// The constructor creates the high gauge with the flag true and the low gauge with false;
        /// the flowmeters use the same flag to tell flowmeter 1 (true) from flowmeter 2 (false).
        /// </summary>
        InnerDevice_PressureGauge_TestData _HighTestData;
        InnerDevice_PressureGauge_TestData _LowTestData;
        InnerDevice_Flowmeter_TestData _Flowmeter1TestData;
        InnerDevice_Flowmeter_TestData _Flowmeter2TestData;

        /// <summary>
        /// Defaults to Pass, so a check that is never set counts as passing, and its result item
        /// starts with IsPass derived from Pass.
        /// </summary>
        CalibrationRecordTestItemStatus _CommonTestItemOfSealing = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Stays null until CommonTestItemOfSealingWithCode is first read or assigned.
        /// </summary>
        TestResultItemWithBool _CommonTestItemOfSealingWithCode;

        CalibrationRecordTestItemStatus _CommonTestItemOfSafetyValve = CalibrationRecordTestItemStatus.Pass;
        TestResultItemWithBool _CommonTestItemOfSafetyValveWithCode;

        CalibrationRecordTestItemStatus _CommonTestItemOfAdditional = CalibrationRecordTestItemStatus.Pass;
        TestResultItemWithBool _CommonTestItemOfAdditionalWithCode;
        #endregion

        #region 属性成员

        public InnerDevice_PressureGauge_TestData HighTestData
        {
            get { return _HighTestData; }
            set { _HighTestData = value;}
        }

        public InnerDevice_PressureGauge_TestData LowTestData
        {
            get { return _LowTestData; }
            set { _LowTestData = value;}
        }

        public InnerDevice_Flowmeter_TestData Flowmeter1TestData
        {
            get { return _Flowmeter1TestData; }
            set { _Flowmeter1TestData = value;}
        }

        public InnerDevice_Flowmeter_TestData Flowmeter2TestData
        {
            get { return _Flowmeter2TestData; }
            set { _Flowmeter2TestData = value;}
        }

        /// <summary>
        /// False when UUTInfo is not a PressureRegulatorWithFlowmeterInfo, so in that case the low
        /// gauge takes part in every combined result.
        /// </summary>
        public bool IsIgnoreLowPressureGauge
        {
            get
            {
                var uut = UUTInfo as PressureRegulatorWithFlowmeterInfo;
                return uut is not null && uut.IgnoreLowPressureGauge();
            }
        }

        /// <summary>
        /// False when UUTInfo is of another type, which leaves flowmeter 2 out of Calculate, IsPass
        /// and the single set-point checks.
        /// </summary>
        public bool IsIncludeFlowmeter2
        {
            get
            {
                var uut = UUTInfo as PressureRegulatorWithFlowmeterInfo;
                return uut is not null && uut.ExtendInfo.IsIncludeFlowmeter2;
            }
        }

        /// <summary>
        /// Goes through SetPropertyValue with the property name; the result item below is bound to
        /// this status by TestItemStatusBinding.
        /// </summary>
        public CalibrationRecordTestItemStatus CommonTestItemOfSealing
        {
            get { return _CommonTestItemOfSealing; }
            set
            {
                SetPropertyValue(ref _CommonTestItemOfSealing, value, "CommonTestItemOfSealing");
            }
        }

        /// <summary>
        /// On first read this creates an item named "Tightness" with IsCheck set and IsPass taken
        /// from the current status, binds it to CommonTestItemOfSealing, and caches the cast
        /// result. If the binding returns anything other than a TestResultItemWithBool, the `as`
        /// cast yields null and the next read tries again.
        /// </summary>
        public TestResultItemWithBool CommonTestItemOfSealingWithCode
        {
            get
            {
                return _CommonTestItemOfSealingWithCode ?? (_CommonTestItemOfSealingWithCode =
                    new TestResultItemWithBool("Tightness")
                    {
                        IsCheck = true,
                        IsPass = TestResultItemWithBool.TestItemStatusToIsPass(CommonTestItemOfSealing),
                    }.TestItemStatusBinding(() => CommonTestItemOfSealing) as TestResultItemWithBool);
            }
            // The new item is bound back to the status only when SetPropertyValue reports that the
            // value was stored. ImportOtherItemTestData assigns through this path, so imported
            // items are re-bound to this object's status.
            set
            {
                if (SetPropertyValue(ref _CommonTestItemOfSealingWithCode, value, () => CommonTestItemOfSealingWithCode))
                {
                    value.TestItemStatusReverseBinding(() => CommonTestItemOfSealing);
                }
            }
        }

        /// <summary>
        /// Status of the safety-valve check; it starts as Pass and feeds the result item below.
        /// </summary>
        public CalibrationRecordTestItemStatus CommonTestItemOfSafetyValve
        {
            get { return _CommonTestItemOfSafetyValve; }
            set
            {
                SetPropertyValue(ref _CommonTestItemOfSafetyValve, value, "CommonTestItemOfSafetyValve");
            }
        }

        /// <summary>
        /// Lazily built like the tightness item, but named "SafetyValve" and bound to
        /// CommonTestItemOfSafetyValve.
        /// </summary>
        public TestResultItemWithBool CommonTestItemOfSafetyValveWithCode
        {
            get
            {
                return _CommonTestItemOfSafetyValveWithCode ?? (_CommonTestItemOfSafetyValveWithCode =
                    new TestResultItemWithBool("SafetyValve")
                    {
                        IsCheck = true,
                        IsPass = TestResultItemWithBool.TestItemStatusToIsPass(CommonTestItemOfSafetyValve),
                    }.TestItemStatusBinding(() => CommonTestItemOfSafetyValve) as TestResultItemWithBool);
            }
            // Re-binds an assigned item to CommonTestItemOfSafetyValve only when SetPropertyValue
            // reports a stored value.
            set
            {
                if (SetPropertyValue(ref _CommonTestItemOfSafetyValveWithCode, value, () => CommonTestItemOfSafetyValveWithCode))
                {
                    value.TestItemStatusReverseBinding(() => CommonTestItemOfSafetyValve);
                }
            }
        }

        /// <summary>
        /// Status of the additional check; Calculate and IsPass never read it, so it affects only
        /// its own result item.
        /// </summary>
        public CalibrationRecordTestItemStatus CommonTestItemOfAdditional
        {
            get { return _CommonTestItemOfAdditional; }
            set
            {
                SetPropertyValue(ref _CommonTestItemOfAdditional, value, "CommonTestItemOfAdditional");
            }
        }

        /// <summary>
        /// Lazily built item named "AdditionalCheck", bound to CommonTestItemOfAdditional.
        /// </summary>
        public TestResultItemWithBool CommonTestItemOfAdditionalWithCode
        {
            get
            {
                return _CommonTestItemOfAdditionalWithCode ?? (_CommonTestItemOfAdditionalWithCode =
                    new TestResultItemWithBool("AdditionalCheck")
                    {
                        IsCheck = true,
                        IsPass = TestResultItemWithBool.TestItemStatusToIsPass(CommonTestItemOfAdditional),
                    }.TestItemStatusBinding(() => CommonTestItemOfAdditional) as TestResultItemWithBool);
            }
            set
            {
                // Re-binds an assigned item to CommonTestItemOfAdditional only when the value was
                // stored.
                if (SetPropertyValue(ref _CommonTestItemOfAdditionalWithCode, value, () => CommonTestItemOfAdditionalWithCode))
                {
                    value.TestItemStatusReverseBinding(() => CommonTestItemOfAdditional);
                }
            }
        }

        #endregion

        /// <summary>
        /// All four children are created before Initialize runs, so its null-conditional calls
        /// reach each of them instead of skipping.
        /// </summary>
        public JJF1328_2011_WithFlowmeter_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            HighTestData = new InnerDevice_PressureGauge_TestData(uutInfo, profile, accuracy, true);
            LowTestData = new InnerDevice_PressureGauge_TestData(uutInfo, profile, accuracy, false);
            Flowmeter1TestData = new InnerDevice_Flowmeter_TestData(uutInfo, profile, accuracy, true);
            Flowmeter2TestData = new InnerDevice_Flowmeter_TestData(uutInfo, profile, accuracy, false);
            Initialize();
        }
        
        #region 方法
        /// <summary>
        /// The common items are set up before the children, each from the same settings collection.
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            InitialCommonCalibrationItems(calItemsSetting);
            HighTestData?.InitialCalibrationItems(calItemsSetting);
            LowTestData?.InitialCalibrationItems(calItemsSetting);
            Flowmeter1TestData?.InitialCalibrationItems(calItemsSetting);
            Flowmeter2TestData?.InitialCalibrationItems(calItemsSetting);
        }

        /// <summary>
        /// Reading each WithCode property here also creates the item if it does not exist yet, so
        /// after this call all three are non-null.
        /// </summary>
        private void InitialCommonCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            CommonTestItemOfSealingWithCode.Initialize(calItemsSetting);
            CommonTestItemOfSafetyValveWithCode.Initialize(calItemsSetting);
            CommonTestItemOfAdditionalWithCode.Initialize(calItemsSetting);
        }
        /// <summary>
        /// The base initializes first. The change notification for IsIgnoreLowPressureGauge is
        /// raised because that value is derived from UUTInfo and has no setter of its own. The
        /// children are initialized before InitilizeProfile runs.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            RaisePropertyChanged("IsIgnoreLowPressureGauge");

            HighTestData?.Initialize();
            LowTestData?.Initialize();
            Flowmeter1TestData?.Initialize();
            Flowmeter2TestData?.Initialize();

            InitilizeProfile();
        }

        /// <summary>
        /// Copies only the three common result items, by reference, from another instance of this
        /// same type. A null argument or one of another type changes nothing, and the gauge and
        /// flowmeter data are not copied.
        /// </summary>
        public override void ImportOtherItemTestData(TestDataBase testdata)
        {
            if (testdata != null)
            {
                var data = testdata as JJF1328_2011_WithFlowmeter_TestData;
                if (data != null)
                {
                    CommonTestItemOfSealingWithCode = data.CommonTestItemOfSealingWithCode;
                    CommonTestItemOfSafetyValveWithCode = data.CommonTestItemOfSafetyValveWithCode;
                    CommonTestItemOfAdditionalWithCode = data.CommonTestItemOfAdditionalWithCode;
                }
            }
        }

        /// <summary>
        /// Clears only the four children; the common check statuses and their result items keep
        /// their values.
        /// </summary>
        public override void Clear()
        {
            HighTestData?.Clear();
            LowTestData?.Clear();
            Flowmeter1TestData?.Clear();
            Flowmeter2TestData?.Clear();
        }
            
        /// <summary>
        /// When the visual checks fail, this returns true at once without looking at the measured
        /// data. Otherwise the high gauge must be valid, and the low gauge too unless it is
        /// ignored. A null high gauge makes the result false, and the flowmeters are not consulted
        /// here.
        /// </summary>
        public override bool IsValidData()
        {
            if (GetIsVisualTestItemPass() == false) return true;
            var value1 = false;
            var value2 = false;
            if (HighTestData != null) value1 = HighTestData.IsValidData();
            if (IsIgnoreLowPressureGauge)
            {
                value2 = true;
            }
            else
            {
                if (LowTestData != null) value2 = LowTestData.IsValidData();
            }
            return value1 && value2;
        }
        /// <summary>
        /// Any visual status other than NotCalibration or Pass fails the whole check. For example,
        /// {Pass, NotCalibration} passes on to the children, while {Pass, UnPass} returns false.
        /// After that, each non-null child must report its own visual checks as passing.
        /// </summary>
        public override bool GetIsVisualTestItemPass()
        {
            var count = VisualTestItemStatusList.Count(status =>
                {
                    return status != CalibrationRecordTestItemStatus.NotCalibration && status != CalibrationRecordTestItemStatus.Pass;
                });

            if (count > 0)
            {
                return false;
            }

            if (HighTestData != null)
            {
                if (!HighTestData.GetIsVisualTestItemPass()) { return false; }
            }
            if (LowTestData != null)
            {
                if (!LowTestData.GetIsVisualTestItemPass()) { return false; }
            }
            if (Flowmeter1TestData != null)
            {
                if (!Flowmeter1TestData.GetIsVisualTestItemPass()) { return false; }
            }
            if (Flowmeter2TestData != null)
            {
                if (!Flowmeter2TestData.GetIsVisualTestItemPass()) { return false; }
            }

            return true;
        }
        /// <summary>
        /// Every flag starts false, so a null child that is not skipped counts as a failure. A
        /// skipped low gauge or an excluded flowmeter 2 counts as passing.
        /// </summary>
        public override bool Calculate()
        {
            var value1 = false;
            var value2 = false;
            var value3 = false;
            var value4 = false;
            var value5 = false;
            var value6 = false;
            if (HighTestData != null) value1 = HighTestData.Calculate();

            if (IsIgnoreLowPressureGauge)
            {
                value2 = true;
            }
            else
            {
                if (LowTestData != null) value2 = LowTestData.Calculate();
            }
            if (Flowmeter1TestData != null) value3 = Flowmeter1TestData.Calculate();
            if (IsIncludeFlowmeter2)
            {
                if (Flowmeter2TestData != null) value4 = Flowmeter2TestData.Calculate();
            }
            else value4 = true;

            // A check with status NotCalibration counts as passing; otherwise the bound item's
            // IsPass decides.
            if (CommonTestItemOfSealing == CalibrationRecordTestItemStatus.NotCalibration) value5 = true;
            else value5 = CommonTestItemOfSealingWithCode.IsPass;

            if (CommonTestItemOfSafetyValve == CalibrationRecordTestItemStatus.NotCalibration) value6 = true;
            else value6 = CommonTestItemOfSafetyValveWithCode.IsPass;

            // Example: the low gauge is ignored, flowmeter 2 is excluded, the high gauge and
            // flowmeter 1 calculate true, sealing is NotCalibration and the safety-valve item
            // passes, so the result is Pass. The additional check is not part of this result.
            TestResult = value1 && value2 && value3 && value4 && value5 && value6 ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
            // Runs after the children have calculated and TestResult is set, because the message
            // reads each child's fresh TestResult and NoPassContent.
            SetNoPassContent();
            return TestResult.IsPass;
        }

        /// <summary>
        /// Runs the same child calculations as Calculate, with the same skip rules, but does not
        /// combine them, set TestResult or rebuild NoPassContent.
        /// </summary>
        public void CalculateForUpdate()
        {
            if (HighTestData != null) HighTestData.Calculate();

            if (!IsIgnoreLowPressureGauge)
            {
                if (LowTestData != null) LowTestData.Calculate();
            }
            if (Flowmeter1TestData != null) Flowmeter1TestData.Calculate();
            if (IsIncludeFlowmeter2)
            {
                if (Flowmeter2TestData != null) Flowmeter2TestData.Calculate();
            }
        }
        
        /// <summary>
        /// Calls all four children whatever the ignore and include flags say.
        /// </summary>
        public override void AssignmentData()
        {
            HighTestData?.AssignmentData();
            LowTestData?.AssignmentData();
            Flowmeter1TestData?.AssignmentData();
            Flowmeter2TestData?.AssignmentData();
        }

        /// <summary>
        /// Passes the same set-point data to all four children, again without checking the flags.
        /// </summary>
        public override void AssignmentData(SetPointDataBase setPointData)
        {
            HighTestData?.AssignmentData(setPointData);
            LowTestData?.AssignmentData(setPointData);
            Flowmeter1TestData?.AssignmentData(setPointData);
            Flowmeter2TestData?.AssignmentData(setPointData);
        }

        /// <summary>
        /// Unlike Calculate, a skipped device becomes NotCalibration, which never counts as UnPass;
        /// a null child keeps its UnPass default.
        /// </summary>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            var indicationError = CalibrationRecordTestItemStatus.UnPass;
            var indicationErrorOfLow = CalibrationRecordTestItemStatus.UnPass;
            var flowmeter1Error = CalibrationRecordTestItemStatus.UnPass;
            var flowmeter2Error = CalibrationRecordTestItemStatus.UnPass;

            if (HighTestData != null) indicationError = HighTestData.IsPass();

            if (IsIgnoreLowPressureGauge)
            {
                indicationErrorOfLow = CalibrationRecordTestItemStatus.NotCalibration;
            }
            else
            {
                if (LowTestData != null) indicationErrorOfLow = LowTestData.IsPass();
            }

            if (Flowmeter1TestData != null) flowmeter1Error = Flowmeter1TestData.IsPass();
            if (IsIncludeFlowmeter2)
            {
                if (Flowmeter2TestData != null) flowmeter2Error = Flowmeter2TestData.IsPass();
            }
            else flowmeter2Error = CalibrationRecordTestItemStatus.NotCalibration;

            // The result items' IsPass is used directly here, so a NotCalibration status decides
            // nothing unless it is reflected in the item's IsPass.
            var isSealing = CommonTestItemOfSealingWithCode.IsPass;
            var isSafetyValve = CommonTestItemOfSafetyValveWithCode.IsPass;

            TestResult = indicationError == CalibrationRecordTestItemStatus.UnPass || indicationErrorOfLow == CalibrationRecordTestItemStatus.UnPass ||
                         flowmeter1Error == CalibrationRecordTestItemStatus.UnPass || flowmeter2Error == CalibrationRecordTestItemStatus.UnPass ||
                         isSealing == false || isSafetyValve == false
                             ? CalibrationRecordTestItemStatus.UnPass
                             : CalibrationRecordTestItemStatus.Pass;
            return TestResult;
        }

        /// <summary>
        /// Returns the text built by the last SetNoPassContent call, which Calculate makes.
        /// </summary>
        public override string GetNoPassItem()
        {
            return NoPassContent;
        }

        public override void DataMapping()
        {
            HighTestData?.DataMapping();
            LowTestData?.DataMapping();
            Flowmeter1TestData?.DataMapping();
            Flowmeter2TestData?.DataMapping();
        }
        #region 配置项相关

        /// <summary>
        /// Common failures come first, one line each: a localized label, a colon, the setting text
        /// and the item's note, then CRLF. If there are any, a blank line follows. Then each child
        /// whose TestResult is UnPass adds its label and its own NoPassContent. The ignore and
        /// include flags are not checked here, so those children add text whenever their last
        /// result was UnPass.
        /// </summary>
        public void SetNoPassContent()
        {
            NoPassContent = "";
            if (!CommonTestItemOfSealingWithCode.IsPass)
                NoPassContent += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_TIGHTNESS") + ":" + GetCalItemSettingTxt(CommonTestItemOfSealingWithCode, true) + CommonTestItemOfSealingWithCode.AdditionalNote + "\r\n";
            if (!CommonTestItemOfSafetyValveWithCode.IsPass)
                NoPassContent += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_SAFETYVALVE") + ":" + GetCalItemSettingTxt(CommonTestItemOfSafetyValveWithCode, true) + CommonTestItemOfSafetyValveWithCode.AdditionalNote + "\r\n";
            if (!string.IsNullOrEmpty(NoPassContent)) NoPassContent += "\r\n";
            if (HighTestData != null && HighTestData.TestResult == CalibrationRecordTestItemStatus.UnPass)
                NoPassContent += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTHIGHPRESSUREGAUGE") + ":" + HighTestData.NoPassContent;
            if (LowTestData != null && LowTestData.TestResult == CalibrationRecordTestItemStatus.UnPass)
                NoPassContent += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTLOWPRESSUREGAUGE") + ":" + LowTestData.NoPassContent;
            if (Flowmeter1TestData != null && Flowmeter1TestData.TestResult == CalibrationRecordTestItemStatus.UnPass)
                NoPassContent += LanguageHelper.Instance.GetString("LANG_MODULE_UUT_FLOWMETER1") + ":" + Flowmeter1TestData.NoPassContent;
            if (Flowmeter2TestData != null && Flowmeter2TestData.TestResult == CalibrationRecordTestItemStatus.UnPass)
                NoPassContent += LanguageHelper.Instance.GetString("LANG_MODULE_UUT_FLOWMETER2") + ":" + Flowmeter2TestData.NoPassContent;
        }
        #endregion



        /// <summary>
        /// The point is valid only if each device that takes part accepts it. A null high gauge or
        /// flowmeter 1 makes the result false, while a skipped low gauge or excluded flowmeter 2
        /// counts as accepting.
        /// </summary>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            var value1 = false;
            var value2 = false;
            var value3 = false;
            var value4 = false;

            if (HighTestData != null) value1 = HighTestData.ValidSingleSetPoint(spData);

            if (IsIgnoreLowPressureGauge)
            {
                value2 = true;
            }
            else
            {
                if (LowTestData != null) value2 = LowTestData.ValidSingleSetPoint(spData);
            }
            if (Flowmeter1TestData != null) value3 = Flowmeter1TestData.ValidSingleSetPoint(spData);
            if (IsIncludeFlowmeter2)
            {
                if (Flowmeter2TestData != null) value4 = Flowmeter2TestData.ValidSingleSetPoint(spData);
            }
            else value4 = true;
            return value1 && value2 && value3 && value4;
        }

        /// <summary>
        /// This combined object has no tolerance of its own and returns 0 for every point.
        /// </summary>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            return 0;
        }
        /// <summary>
        /// Initializes the point in all four children, including any that are ignored or excluded.
        /// </summary>
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
            HighTestData?.InitialSingleSetPoint(spData);
            LowTestData?.InitialSingleSetPoint(spData);
            Flowmeter1TestData?.InitialSingleSetPoint(spData);
            Flowmeter2TestData?.InitialSingleSetPoint(spData);
        }

        /// <summary>
        /// Returns exactly the same combination as ValidSingleSetPoint; the children are only
        /// validated here, not calculated.
        /// </summary>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            bool value1 = false;
            bool value2 = false;
            bool value3 = false;
            bool value4 = false;

            if (HighTestData != null) value1 = HighTestData.ValidSingleSetPoint(spData);
            if (IsIgnoreLowPressureGauge)
            {
                value2 = true;
            }
            else
            {
                if (LowTestData != null) value2 = LowTestData.ValidSingleSetPoint(spData);
            }
            if (Flowmeter1TestData != null) value3 = Flowmeter1TestData.ValidSingleSetPoint(spData);
            if (IsIncludeFlowmeter2)
            {
                if (Flowmeter2TestData != null) value4 = Flowmeter2TestData.ValidSingleSetPoint(spData);
            }
            else value4 = true;
            return value1 && value2 && value3 && value4;
        }

        /// <summary>
        /// A child whose Profile is null is skipped completely, so it also keeps its previous
        /// BusinessType.
        /// </summary>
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
            if (Flowmeter1TestData != null && Flowmeter1TestData.Profile != null)
            {
                Flowmeter1TestData.Profile.UUTConfiguration = configuration;
                Flowmeter1TestData.BusinessType = businessType;
            }
            if (Flowmeter2TestData != null && Flowmeter2TestData.Profile != null)
            {
                Flowmeter2TestData.Profile.UUTConfiguration = configuration;
                Flowmeter2TestData.BusinessType = businessType;
            }
        }

        #region 不确定度
        /// <summary>
        /// Nothing changes if the UUT range string cannot be parsed as a pressure range, because
        /// its unit is needed for the conversion below.
        /// </summary>
        public override void SetUncertainty(UncertaintyEvaluationRecord uRecord,UncertaintyCalibrationItemType calibrationItemType)
        {
            if (!PressureRange.TryParse(UUTInfo.UUTRangeStr, out PressureRange uutPressureRange))
                return;

            ObservableCollection<PressureRegulatorWithFlowmeterSetPointFinalResult> listTargetData = null;
            if (uRecord != null)
            {
                // Only these two item types pick a list. For any other type the list stays null,
                // the loop runs over an empty collection, and the UUT summary is still recomputed.
                if (calibrationItemType == UncertaintyCalibrationItemType.IndicationError)
                    listTargetData = HighTestData?.SetPointResult;

                if (calibrationItemType == UncertaintyCalibrationItemType.IndicationErrorOfLow)
                    listTargetData = LowTestData?.SetPointResult;

                foreach (var itemPoint in listTargetData ?? new ObservableCollection<PressureRegulatorWithFlowmeterSetPointFinalResult>())
                {
                    // A result point is matched to the first evaluation entry whose SetPoint is
                    // equal; points with no match keep their old uncertainty.
                    SetPointEvaluationData setpointEval = uRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == itemPoint.CalibrationPoint.SetPoint);
                    if (setpointEval != null)
                    {
                        // The expanded uncertainty is stored with its own unit and converted to
                        // the UUT range unit, so every point on this UUT uses one unit.
                        var tmp = new Pressure(setpointEval.ExpandedUncertainty, setpointEval.UncertaintyUnit);
                        itemPoint.Uncertainty = new SetPointUncertainty(
                                Pressure.ConvertTo(tmp, uutPressureRange.Unit),
                                setpointEval.InclusionFactor);
                        itemPoint.UncertaintyModelID = setpointEval.EvaluationModel.ID;
                    }
                }

                SetUUTUncertainty();
            }
        }

        /// <summary>
        /// Finds the largest uncertainty among the high gauge's points and among the low gauge's
        /// points, then the larger of those two. These fill Uncertainty1, Uncertainty2 and the
        /// UUT's overall fields. For example, a high maximum of 0.02 and a low maximum of 0.05 give
        /// Uncertainty1 from 0.02 and both Uncertainty2 and the overall value from 0.05.
        /// </summary>
        void SetUUTUncertainty()
        {
            // Sorting descending and taking the first picks the maximum. The result is null when
            // the child or its list is null, or when no point has an uncertainty.
            var u1 = HighTestData?.SetPointResult?.Where(p => p.Uncertainty != null).Select(p => p.Uncertainty).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
            var u2 = LowTestData?.SetPointResult?.Where(p => p.Uncertainty != null).Select(p => p.Uncertainty).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
            // Null entries are filtered out, so u is null only when neither gauge has any
            // uncertainty.
            var tmpList = (new List<SetPointUncertainty> { u1, u2 }).Where(p => p?.Uncertainty != null);
            var u = tmpList?.OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
            // When a maximum is missing, the matching UUT fields are left as they were.
            if (u1 != null)
            {
                (UUTInfo as PressureRegulatorWithFlowmeterInfo).Uncertainty1 = u1.UncertaintyString;
                (UUTInfo as PressureRegulatorWithFlowmeterInfo).EUncertainty1 = u1.EUncertaintyString;
            }
            if (u2 != null)
            {
                (UUTInfo as PressureRegulatorWithFlowmeterInfo).Uncertainty2 = u2.UncertaintyString;
                (UUTInfo as PressureRegulatorWithFlowmeterInfo).EUncertainty2 = u2.EUncertaintyString;
            }
            if (u != null)
            {
                UUTInfo.Uncertainty = u.UncertaintyString;
                UUTInfo.EUncertainty = u.EUncertaintyString;
            }
        }

        /// <summary>
        /// The low gauge's points are returned for IndicationErrorOfLow and the high gauge's points
        /// for every other type. The result is null when the chosen child or its list is null.
        /// </summary>
        public override List<SetPointDataBase> GetUncertaintyResultPoints(UncertaintyCalibrationItemType calibrationItemType)
        {
            return calibrationItemType switch
            {
                _ when calibrationItemType == UncertaintyCalibrationItemType.IndicationErrorOfLow => LowTestData?.SetPointResult?.Select(t => (SetPointDataBase)t).ToList(),
                _ => HighTestData?.SetPointResult?.Select(t => (SetPointDataBase)t).ToList(),
            };
        }

        /// <summary>
        /// Each key that is a PressureRegulatorWithFlowmeterSetPointFinalResult gets its
        /// uncertainty set on that object, and other key types are ignored. The UUT summary is
        /// recomputed only when the dictionary has at least one key.
        /// </summary>
        public override void SetUncertainty(Dictionary<SetPointDataBase, SetPointUncertainty> udics, UncertaintyCalibrationItemType calibrationItemType)
        {
            if (udics != null && udics.Keys.Count > 0)
            {
                foreach (var pt in udics.Keys)
                {
                    var setPoint = pt as PressureRegulatorWithFlowmeterSetPointFinalResult;
                    if (setPoint != null)
                    {
                        setPoint.Uncertainty = udics[pt];
                    }
                }

                SetUUTUncertainty();
            }
        }
        #endregion

        #endregion
    }
}
