using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Comparator;
using Cal2.DomainModel.DigitalFilter;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Domain;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    [Serializable]
    public class GBT30429_2013_TestData : TemperatureTestData
    {
        private TestResultItemWithBool _TestItemOfAppearanceCheck;
        private JJF1637_2017_IndicatorTestDataItem _TestItemOfIndicator;
        private TestResultItemWithValue _TestItemOfInsulationResistance;
        private TestResultItemWithValue _TestItemOfInsulationResistance_High;
        private TestResultItemWithBool _TestItemOfStability;

        public GBT30429_2013_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            InitialCalibrationItems(calItemsSetting);
            Initialize();
        }

        /// <summary>
        /// A new collection is built on each read, so adding or removing entries on the returned
        /// collection does not change this record.
        /// </summary>
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>
                {
                    TestItemOfAppearanceCheck,
                    TestItemOfInsulationResistance,
                    TestItemOfInsulationResistance_High,
                    TestItemOfStability,
                    TestItemOfIndicator,

                };
            }
        }

        /// <summary>
        /// Same as TestItems without the indicator item; GetIsVisualTestItemPass decides from these
        /// whether indicator data must be checked.
        /// </summary>
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>
                {
                    TestItemOfAppearanceCheck,
                    TestItemOfInsulationResistance,
                    TestItemOfInsulationResistance_High,
                    TestItemOfStability,
                };
            }
        }

        public TestResultItemWithBool TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set { SetPropertyValue(ref _TestItemOfAppearanceCheck, value, () => TestItemOfAppearanceCheck); }
        }
        public JJF1637_2017_IndicatorTestDataItem TestItemOfIndicator
        {
            get { return _TestItemOfIndicator; }
            set { SetPropertyValue(ref _TestItemOfIndicator, value, () => TestItemOfIndicator); }
        }
        public TestResultItemWithValue TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set { SetPropertyValue(ref _TestItemOfInsulationResistance, value, () => TestItemOfInsulationResistance); }
        }
        public TestResultItemWithValue TestItemOfInsulationResistance_High
        {
            get { return _TestItemOfInsulationResistance_High; }
            set { SetPropertyValue(ref _TestItemOfInsulationResistance_High, value, () => TestItemOfInsulationResistance_High); }
        }
        public TestResultItemWithBool TestItemOfStability
        {
            get { return _TestItemOfStability; }
            set { SetPropertyValue(ref _TestItemOfStability, value, () => TestItemOfStability); }
        }

        /// <summary>
        /// Normal-temperature insulation resistance limit in MΩ; a reading passes when it is at
        /// least this value, so exactly 100 passes.
        /// </summary>
        private const double TOLERANCE_OF_ELECTRODE_DIAMETERITEM_VALUE = 100.0;

        /// <summary>
        /// Each item is created only when null, so items restored with existing data are kept and
        /// only re-bound to the matching calibration item setting. An item with no matching code is
        /// initialized with null.
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            ObservableCollection<CalibrationItem> AllCalibrationItems
                        = GetCurrentCalItemsSetting(calItemsSetting);

            #region 校准项目1：外观检查
            if (TestItemOfAppearanceCheck == null)
                TestItemOfAppearanceCheck = new TestResultItemWithBool("AppearanceCheck");

            TestItemOfAppearanceCheck.Initialize(AllCalibrationItems.Where(t => t.Code == TestItemOfAppearanceCheck.CalibrationItemCode).FirstOrDefault());
            #endregion

            #region 校准项目：示值误差
            if (TestItemOfIndicator == null)
                TestItemOfIndicator = new JJF1637_2017_IndicatorTestDataItem(this);

            // The reading, hysteresis and data-difference sub-items are created only for a checked
            // indicator, and only when missing.
            if (TestItemOfIndicator.IsCheck)
            {
                if (TestItemOfIndicator.TestItemOfReadingError == null)
                    TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError")
                    {
                        IsCheck = true,
                        TestItemStatus = CalibrationRecordTestItemStatus.InCalibration
                    };

                if (TestItemOfIndicator.TestItemOfHysteresisError == null)
                {
                    // Hysteresis is checked only for round-trip calibration; otherwise it is
                    // created unchecked.
                    if (IsRoundTrip)
                        TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError")
                        {
                            IsCheck = true,
                            TestItemStatus = CalibrationRecordTestItemStatus.InCalibration
                        };
                    else
                        TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                }

                if (TestItemOfIndicator.TestItemOfDataDifference == null)
                {
                    // Data difference needs more than one group of readings to compare, so a
                    // single group leaves it unchecked.
                    if (TestItemOfIndicator.CalibrationItemProfile.Groups > 1)
                        TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference")
                        {
                            IsCheck = true,
                            TestItemStatus = CalibrationRecordTestItemStatus.InCalibration
                        };
                    else
                        TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference");
                }
            }
            #endregion

            #region 校准项目：正常温度下绝缘电阻
            if (TestItemOfInsulationResistance == null)
                TestItemOfInsulationResistance
                    = new TestResultItemWithValue("InsulationResistance"
                        , "MΩ"
                        , TOLERANCE_OF_ELECTRODE_DIAMETERITEM_VALUE
                        , JudgeInsulationResistance);

            TestItemOfInsulationResistance.Initialize(AllCalibrationItems.Where(t => t.Code == TestItemOfInsulationResistance.CalibrationItemCode).FirstOrDefault());
            #endregion

            #region 校准项目：高温环境下绝缘电阻
            // The limit passed here is read once, from the range known at construction; judging
            // goes through JudgeInsulationResistanceHigh, which reads it again.
            if (TestItemOfInsulationResistance_High == null)
                TestItemOfInsulationResistance_High
                    = new TestResultItemWithValue("InsulationResistance_High"
                        , "MΩ"
                        , ToleranceOfInsulationResistance_High
                        , JudgeInsulationResistanceHigh);

            TestItemOfInsulationResistance_High.Initialize(AllCalibrationItems.Where(t => t.Code == TestItemOfInsulationResistance_High.CalibrationItemCode).FirstOrDefault());
            #endregion

            #region 校准项目：稳定性
            if (TestItemOfStability == null)
                TestItemOfStability
                    = new TestResultItemWithBool("Stability");

            TestItemOfStability.Initialize(AllCalibrationItems.Where(t => t.Code == TestItemOfStability.CalibrationItemCode).FirstOrDefault());
            #endregion
        }

        public override void Initialize()
        {
            InitializeDecimalDigits();
        }

        /// <summary>
        /// A null profile is ignored and the current profile kept.
        /// </summary>
        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            if (profile == null) return;

            Profile = profile;

            if (TestItemOfIndicator != null)
            {
                TestItemOfIndicator.Initialize(profile);
            }
        }

        /// <summary>
        /// A null profile is ignored; the indicator is updated only when it exists.
        /// </summary>
        public override void UpdateProfile(TemperatureCalibrationProfile profile)
        {
            if (profile == null) return;

            Profile = profile;

            TestItemOfIndicator?.Update(profile);
        }

        public override void InitializeDecimalDigits()
        {
            if (UUTInfo == null) return;

            var tmpUUTInfo = UUTInfo as TCInfo;
            // Whatever UUTInfo holds, it is read as TCInfo here; a non-null UUTInfo of another
            // type leaves tmpUUTInfo null and the next line throws.
            UUTDecimalDigits = (int)tmpUUTInfo.ElectricalResolution;

            UUTDecimalDigits_T = (int)tmpUUTInfo.Resolution;
            // TestItemOfIndicator must already exist, which holds because the constructor runs
            // InitialCalibrationItems before Initialize.
            TestItemOfIndicator.InitializeDecimalDigits();
        }

        public override bool Calculate()
        {
            StringBuilder noPassContentStringBuilder = new StringBuilder();
            //清除所有计算数据
            ClearResultData();

            #region 1 外观检查

            if (TestItemOfAppearanceCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED") + TestItemOfAppearanceCheck.AdditionalNote);
            }

            #endregion

            #region 2 示值误差
            {
                // Appends its own failure notes to the shared builder, so the notes keep the order
                // of the regions here.
                TestItemOfIndicator.Calculate(noPassContentStringBuilder);
            }
            #endregion

            #region 5 正常环境温度下绝缘电阻

            if (TestItemOfInsulationResistance.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTED_R_NORMAL_T_UNQUALIFIED") + TestItemOfInsulationResistance.AdditionalNote);
            }

            #endregion

            #region 6 高温环境温度下绝缘电阻

            if (TestItemOfInsulationResistance_High.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTED_R_HIGH_T_UNQUALIFIED") + TestItemOfInsulationResistance_High.AdditionalNote);
            }

            #endregion


            #region 7 稳定性

            if (TestItemOfStability.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_STABILITY_UNQUALIFIED") + TestItemOfStability.AdditionalNote);
            }

            #endregion

            // Empty when no item failed; each failing item adds one line, its localized heading
            // followed by its additional note.
            NoPassContent = noPassContentStringBuilder.ToString();
            // An item counts as passing when it is Pass or NotCalibration, so items left out of
            // calibration never fail the record, and InCalibration or UnPass fails it. The
            // indicator item is included through TestItems.
            var resultOfCalculate = TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
            if (resultOfCalculate)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }

            return resultOfCalculate;
        }

        private bool JudgeInsulationResistance(double value)
        {
            return value >= TOLERANCE_OF_ELECTRODE_DIAMETERITEM_VALUE;
        }

        /// <summary>
        /// High-temperature insulation limit in MΩ, stepped by the upper end of the measuring
        /// range: up to 250 gives 20, up to 450 gives 2, up to 650 gives 0.5, and anything above
        /// gives 0.2. With no range, 0.2 is used, the lowest limit.
        /// </summary>
        private double ToleranceOfInsulationResistance_High
        {
            get
            {

                var ti = UUTInfo as TemperatureUUTInfo;
                if (ti != null && ti.MeasureRange != null)
                {
                    if (ti.MeasureRange.Upper.Value <= 250)
                        return 20;
                    else if (ti.MeasureRange.Upper.Value <= 450)
                        return 2;
                    else if (ti.MeasureRange.Upper.Value <= 650)
                        return 0.5;
                    else
                        return 0.2;
                }
                else
                    return 0.2;
            }
        }

        /// <summary>
        /// Reads the limit again on each call, so a change to the range after the item is built
        /// still moves the pass threshold.
        /// </summary>
        private bool JudgeInsulationResistanceHigh(double value)
        {
            return value >= ToleranceOfInsulationResistance_High;
        }

        /// <summary>
        /// Recomputes only the indicator item and reports whether it passed or was not calibrated,
        /// leaving TestResult and NoPassContent untouched.
        /// </summary>
        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            TestItemOfIndicator.Calculate(noPassContentStringBuilder);

            return (TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.Pass || TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
        }

        public override void Clear()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            if (TestItemOfIndicator != null)
            {
                TestItemOfIndicator.ClearData();
            }
        }

        public override void ClearResultData()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            if (TestItemOfIndicator != null)
            {
                TestItemOfIndicator.ClearResultData();
            }
        }

        /// <summary>
        /// A record where every item is NotCalibration is invalid. If a visual item already failed,
        /// the record is valid without checking indicator data, since the result is decided anyway.
        /// </summary>
        public override bool IsValidData()
        {
            //全部校准项目都为不进行校准
            if (TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration))
                return false;

            if (!GetIsVisualTestItemPass())
                return true;

            if (!TestItemOfIndicator.IsValidData())
                return false;

            return true;
        }

        public override void AssignmentData()
        {
            TestItemOfIndicator.AssignmentData();
        }

        public override void DataMapping()
        {
            base.DataMapping();
            TestItemOfIndicator.DataMapping(this);
        }

        /// <summary>
        /// Round-trip set points are nested under each set point, so each must also be pointed back
        /// at this record; null set points or lists are skipped.
        /// </summary>
        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            base.UpdateAllSetPointDataReferenceToTestData();
            if (TestItemOfIndicator.IsCheck && TestItemOfIndicator.SetPointDatas != null)
            {
                foreach (var setPointData in TestItemOfIndicator.SetPointDatas)
                {
                    if (setPointData != null && setPointData.RoundTripSetPointData != null)
                        foreach (var setPointDataRoundTrip in setPointData.RoundTripSetPointData)
                        {
                            UpdateSetPointDataReferenceToTestData(setPointDataRoundTrip);
                        }
                }
            }
        }

        #region 不确定度使用，获取重复数据的方法

        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(
            double setpoint
            , string setpointUnit
            , string uncertaintyUnit
            , int setpointIndex
            , int dataSourceTypeID)
        {
            return GetIndicationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfIndicator);

        }

        #endregion

        /// <summary>
        /// Collects repeated temperature readings for a Type A uncertainty, from the device under
        /// test or from the reference according to the source ID. setPointData is expected to be a
        /// TCSetPointDataBase.
        /// </summary>
        protected override void GetUncertaintyRepTData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        {
            TypeAComponentDataSource dataSource = TypeAComponentDataSource.Parse(dataSourceTypeID);

            if (dataSource == TypeAComponentDataSource.FromData)
            {
                (setPointData as TCSetPointDataBase).UUTTemperatureData.All(t =>
                {
                    try
                    {
                        // Readings are taken in the set point's temperature unit and converted to
                        // targetUnit.
                        Datas.Add(new SetPointDataValue { DecimalDigits = t.DecimalDigits, Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value });
                    }
                    catch
                    {
                        // If parsing or converting fails, the raw value is added without
                        // conversion, so each reading still yields exactly one entry.
                        Datas.Add(new SetPointDataValue { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }
                    return true;
                });
            }
            else if (dataSource == TypeAComponentDataSource.FromRefData)
            {
                (setPointData as TCSetPointDataBase).RefTemperatureData.All(t =>
                {
                    try
                    {
                        Datas.Add(new SetPointDataValue { DecimalDigits = t.DecimalDigits, Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value });
                    }
                    catch
                    {
                        Datas.Add(new SetPointDataValue { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }
                    return true;
                });
            }
        }

        /// <summary>
        /// Same as GetUncertaintyRepTData for the electrical readings. Device readings are parsed
        /// in DUTOutputSingalUnitString and reference readings in the set point's
        /// NominalRefEValueUnitString.
        /// </summary>
        protected override void GetUncertaintyRepEData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        {
            TypeAComponentDataSource dataSource = TypeAComponentDataSource.Parse(dataSourceTypeID);

            if (dataSource == TypeAComponentDataSource.FromData)
            {
                (setPointData as TCSetPointDataBase).UUTData.All(t =>
                {
                    try
                    {
                        // On a parse or conversion failure the value is added as read, with no
                        // unit conversion.
                        Datas.Add(new SetPointDataValue { DecimalDigits = t.DecimalDigits, Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, DUTOutputSingalUnitString).ToUnit(targetUnit).Value });
                    }
                    catch
                    {
                        Datas.Add(new SetPointDataValue { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }
                    return true;
                });
            }
            else if (dataSource == TypeAComponentDataSource.FromRefData)
            {
                (setPointData as TCSetPointDataBase).RefData.All(t =>
                {
                    try
                    {
                        Datas.Add(new SetPointDataValue { DecimalDigits = t.DecimalDigits, Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.NominalRefEValueUnitString).ToUnit(targetUnit).Value });
                    }
                    catch
                    {
                        Datas.Add(new SetPointDataValue { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }

                    return true;
                });
            }
        }
    }
}
