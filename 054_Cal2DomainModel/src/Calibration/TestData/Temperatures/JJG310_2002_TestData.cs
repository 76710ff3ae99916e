using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.ReferenceStandard;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.DomainModel.Uncertainty.Measurands;
using Cal2.DomainModel.Uncertainty.Models.Temperatures;
using Cal2.MetrologyBase;
using Cal2Chart;
using CalroLix;
using Cal2.Util;
using Microsoft.Win32;
using Selbera.Domain.Measurement;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Metro;
using Selbera.Domain;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Helpers;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.Wpf.ModuleBase.DataStore;
using Cal2.DomainModel.Calibration.SetPointData;
using System;
using Selbera.Domain.Signal;
using Cal2.Device.Interfaces;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    [System.Serializable]
    public class JJG310_2002_TestData : TemperatureTestData
    {
        public JJG310_2002_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            // Items are created before Initialize because decimal-digit setup calls into the
            // indication and switch items.
            InitialCalibrationItems(calItemsSetting);
            Initialize();
        }

        /// <summary>
        /// 检定数据项
        /// </summary>
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                // A new collection is built on each get, so adding to or removing from the
                // returned one does not change the record.
                return new ObservableCollection<TestItemBase>() { TestItemOfAppearanceCheck, TestItemOfIndicator, TestItemOfSwitch, TestItemOfInsulationResistance };
            }
        }

        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                // The items judged by eye or a single value, not by set-point data; IsValidData
                // uses their result to decide whether set-point data still matter.
                return new ObservableCollection<TestItemBase>() { TestItemOfAppearanceCheck, TestItemOfInsulationResistance };
            }
        }

        private TestResultItemWithBool _TestItemOfAppearanceCheck;
        /// <summary>
        /// 外观及工作正常性检查
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set { SetPropertyValue(ref _TestItemOfAppearanceCheck, value, () => TestItemOfAppearanceCheck); }
        }

        private JJG310_2002_IndicatorTestDataItem _TestItemOfIndicator;
        /// <summary>
        /// 示值检定
        /// </summary>
        public JJG310_2002_IndicatorTestDataItem TestItemOfIndicator
        {
            get { return _TestItemOfIndicator; }
            set { SetPropertyValue(ref _TestItemOfIndicator, value, () => TestItemOfIndicator); }
        }

        private JJG310_2002_SwitchTestDataItem _TestItemOfSwitch;
        /// <summary>
        /// 开关动作值检定
        /// </summary>
        public JJG310_2002_SwitchTestDataItem TestItemOfSwitch
        {
            get { return _TestItemOfSwitch; }
            set { SetPropertyValue(ref _TestItemOfSwitch, value, () => TestItemOfSwitch); }
        }

        private TestResultItemWithValue _TestItemOfInsulationResistance;
        /// <summary>
        /// 绝缘电阻检定
        /// </summary>
        public TestResultItemWithValue TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set { SetPropertyValue(ref _TestItemOfInsulationResistance, value, () => TestItemOfInsulationResistance); }
        }

        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Existing items are reused and only created when null, so re-initializing keeps any
            // data already recorded and only refreshes their settings.
            ObservableCollection<CalibrationItem> currentCalItemsSetting = GetCurrentCalItemsSetting(calItemsSetting);
            if (TestItemOfAppearanceCheck == null)
                TestItemOfAppearanceCheck = new TestResultItemWithBool("AppearanceCheck");
            TestItemOfAppearanceCheck.Initialize(currentCalItemsSetting.Where(t => t.Code == TestItemOfAppearanceCheck.CalibrationItemCode).FirstOrDefault());

            if (TestItemOfIndicator == null)
                TestItemOfIndicator = new JJG310_2002_IndicatorTestDataItem(this);
            if (TestItemOfIndicator.IsCheck)
            {
                if (TestItemOfIndicator.TestItemOfReadingError == null)
                    TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError") { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
                if (TestItemOfIndicator.TestItemOfHysteresisError == null)
                    TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                // Hysteresis error is enabled only for round-trip runs.
                TestItemOfIndicator.TestItemOfHysteresisError.Initialize(currentCalItemsSetting, IsRoundTrip);
                if (TestItemOfIndicator.TestItemOfDataDifference == null)
                    TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("RepeatabilityError");
                // Repeatability (data difference) is only enabled when the profile asks for more
                // than one group of readings.
                TestItemOfIndicator.TestItemOfDataDifference.Initialize(currentCalItemsSetting, TestItemOfIndicator.CalibrationItemProfile.Groups > 1);
            }
            else
            {
                TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError");
                TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("RepeatabilityError");
            }

            if (TestItemOfSwitch == null)
                TestItemOfSwitch = new JJG310_2002_SwitchTestDataItem(this);
            if (TestItemOfSwitch.IsCheck)
            {
                if (TestItemOfSwitch.TestItemOfSetPointError == null)
                    TestItemOfSwitch.TestItemOfSetPointError = new TestResultItemWithError("SetPointDeviation");
                // Both switch sub-items are always enabled when the switch item is checked.
                TestItemOfSwitch.TestItemOfSetPointError.Initialize(currentCalItemsSetting, true);
                if (TestItemOfSwitch.TestItemOfDifferentialGap == null)
                    TestItemOfSwitch.TestItemOfDifferentialGap = new TestResultItemWithError("DifferentialGap");
                TestItemOfSwitch.TestItemOfDifferentialGap.Initialize(currentCalItemsSetting, true);
            }
            else
            {
                TestItemOfSwitch.TestItemOfSetPointError = new TestResultItemWithError("SetPointDeviation");
                TestItemOfSwitch.TestItemOfDifferentialGap = new TestResultItemWithError("DifferentialGap");
             }
            // The insulation item records values in MΩ and judges them with
            // JudgeInsulationResistance; the 21 is passed as given to the item.
            if (TestItemOfInsulationResistance == null)
                TestItemOfInsulationResistance = new TestResultItemWithValue("InsulationResistance", "MΩ", 21, JudgeInsulationResistance);
            TestItemOfInsulationResistance.Initialize(currentCalItemsSetting.Where(t => t.Code == TestItemOfInsulationResistance.CalibrationItemCode).FirstOrDefault());

        }

        public override void Initialize()
        {
            InitializeDecimalDigits();
        }

        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            // A null profile leaves the current profile and items unchanged.
            if (profile == null)
                return;
            Profile = profile;

            if (TestItemOfIndicator != null)
                TestItemOfIndicator.Initialize(profile);
            if (TestItemOfSwitch != null)
                TestItemOfSwitch.Initialize(profile);
        }

        public override void UpdateProfile(TemperatureCalibrationProfile profile)
        {
            if (profile == null)
                return;
            Profile = profile;

            TestItemOfIndicator?.Update(profile);
            TestItemOfSwitch?.Update(profile);
        }

        public override void InitializeDecimalDigits()
        {
            if (this.UUTInfo == null)
                return;
            // UUTInfo must be a PressureFilledThermometerInfo here; any other type makes the cast
            // null and the next line throws.
            PressureFilledThermometerInfo testItemInfo = (this.UUTInfo as PressureFilledThermometerInfo);
            // The working digits are one more than the resolution's digits, e.g. a resolution of
            // 0.1 gives 1 digit, so readings keep 2 decimals.
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(testItemInfo.Resolution) + 1;
            UUTDecimalDigits_T = UUTDecimalDigits;

            // Both items must already exist, so InitialCalibrationItems has to run before this, as
            // the constructor does.
            TestItemOfIndicator.InitializeDecimalDigits();
            TestItemOfSwitch.InitializeDecimalDigits();
        }

        public override bool Calculate()
        {
            StringBuilder noPassContentStringBuilder = new StringBuilder();
            // Results are cleared first so statuses and NoPassContent from an earlier run do not
            // leak into this one; the item calculations below append their own fail reasons to the
            // same builder.
            ClearResultData();
            if (TestItemOfAppearanceCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED") + TestItemOfAppearanceCheck.AdditionalNote);
            }

            TestItemOfIndicator.Calculate(noPassContentStringBuilder);

            TestItemOfSwitch.Calculate(noPassContentStringBuilder);

            if (TestItemOfInsulationResistance.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTEDRESUNQUALIFIED") + TestItemOfInsulationResistance.AdditionalNote);
            }
            NoPassContent = noPassContentStringBuilder.ToString();
            // NotCalibration counts as passing, so an item that was not checked never fails the
            // record; only Pass or NotCalibration on all four items gives an overall Pass.
            bool success = TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
            if (success)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }
            return success;
        }

        /// <summary>
        /// Insulation resistance passes at 20 MΩ or more, e.g. 20 passes and 19.9 fails.
        /// </summary>
        bool JudgeInsulationResistance(double value)
        {
            return value >= 20;
        }

        /// <summary>
        /// Recomputes only the set-point items; appearance and insulation results are not
        /// considered here.
        /// </summary>
        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            TestItemOfIndicator.Calculate(noPassContentStringBuilder);
            TestItemOfSwitch.Calculate(noPassContentStringBuilder);

            return (TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.Pass || TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration)
                && (TestItemOfSwitch.TestItemStatus == CalibrationRecordTestItemStatus.Pass || TestItemOfSwitch.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
        }

        public override void Clear()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            // Only checked items are cleared; an unchecked item keeps whatever it holds.
            if (TestItemOfIndicator != null && TestItemOfIndicator.IsCheck)
            {
                TestItemOfIndicator.ClearData();
            }
            if (TestItemOfSwitch != null && TestItemOfSwitch.IsCheck)
            {
                TestItemOfSwitch.ClearData();
            }
        }

        public override void ClearResultData()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            if (TestItemOfIndicator != null && TestItemOfIndicator.IsCheck)
            {
                TestItemOfIndicator.ClearResultData();
            }
            if (TestItemOfSwitch != null && TestItemOfSwitch.IsCheck)
            {
                TestItemOfSwitch.ClearResultData();
            }
        }

        public override bool IsValidData()
        {
            // A record where every item is NotCalibration holds no data and is rejected.
            if (TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration))
                return false;
            // When a visual item (appearance or insulation) has not passed, the record counts as
            // valid without checking indication or switch data, since the result is already a
            // fail.
            if (!GetIsVisualTestItemPass())
                return true;
            if (!TestItemOfIndicator.IsValidData())
                return false;
            if (!TestItemOfSwitch.IsValidData())
                return false;

            return true;
        }

        public override void AssignmentData()
        {
            TestItemOfIndicator.AssignmentData();
            TestItemOfSwitch.AssignmentData();
        }

        public override void DataMapping()
        {
            base.DataMapping();
            TestItemOfIndicator.DataMapping(this);
            TestItemOfSwitch.DataMapping(this);
        }

        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            base.UpdateAllSetPointDataReferenceToTestData();

            if (TestItemOfIndicator.IsCheck && TestItemOfIndicator.SetPointDatas != null)
            {

                foreach (TemperatureDUTSetPointDataFinalResultBase setPointData in TestItemOfIndicator.SetPointDatas)
                {
                    if (setPointData != null && setPointData.RoundTripSetPointData != null)
                    {
                        foreach (TemperatureDUTRoundTripSetPointDataBase roundTripSetPointData in setPointData.RoundTripSetPointData)
                        {
                            UpdateSetPointDataReferenceToTestData(roundTripSetPointData);
                        }
                    }
                }
            }

            if (TestItemOfSwitch.IsCheck && TestItemOfSwitch.SetPointDatas != null)
            {
                foreach (TemperatureSwitchSetPointDataBase setPointData in TestItemOfSwitch.SetPointDatas)
                {
                    UpdateSetPointDataReferenceToTestData(setPointData);
                }
            }
        }

        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            return GetIndicationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfIndicator);
        }

        protected override void GetUncertaintyRepTData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        {
            TypeAComponentDataSource source = TypeAComponentDataSource.Parse(dataSourceTypeID);
            // Type A data come either from the thermometer's own readings or from the reference
            // temperature readings, depending on the data source; any other source adds nothing to
            // Datas.
            if (source == TypeAComponentDataSource.FromData)
            {
                (setPointData as PressureFilledThermometerSetPointData).UUTData.All(t =>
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
            else if (source == TypeAComponentDataSource.FromRefData)
            {
                (setPointData as PressureFilledThermometerSetPointData).RefTemperatureData.All(t =>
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
        /// 获得设定点偏差的重复性数据，用于不确定度计算
        /// </summary>
        /// <param name="setpoint">设定点</param>
        /// <param name="setpointUnit">设定点单位</param>
        /// <param name="uncertaintyUnit">不确定度单位</param>
        /// <param name="setpointIndex">设定点索引</param>
        /// <returns>重复性数据</returns>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetSetPointDeviationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            return GetSetPointDeviationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfSwitch);
        }

        /// <summary>
        /// 获得设定点回差的重复性数据，用于不确定度计算
        /// </summary>
        /// <param name="setpoint">设定点</param>
        /// <param name="setpointUnit">设定点单位</param>
        /// <param name="uncertaintyUnit">不确定度单位</param>
        /// <param name="setpointIndex">设定点索引</param>
        /// <returns>重复性数据</returns>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetDifferentialGapRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            return GetDifferentialGapRepeatabiletyData(setpoint,setpointUnit,uncertaintyUnit,dataSourceTypeID,TestItemOfSwitch);
        }
    }
}
