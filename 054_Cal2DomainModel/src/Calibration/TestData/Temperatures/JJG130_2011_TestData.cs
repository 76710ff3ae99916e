using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Text;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Domain;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestResult.Temperatures;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.Comm.Common;
using Cal2.Comm.Interfaces;
using Cal2.Device.Interfaces;
using Cal2.DomainModel.Calibration.ReferenceTemperature;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Selbera.Domain.Calculate;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    [Serializable]
    public class JJG130_2011_TestData : TemperatureTestData
    {
        #region 校准项目
        TestResultItemWithBool _TestItemOfAppearanceCheck;
        TestResultItemWithBool _TestItemOfStability;
        TestResultItemWithBool _TestItemOfLinearity;

        JJG130_2011_IndicatorTestDataItem _TestItemOfIndicator;
        #endregion

        #region 构造函数

        public JJG130_2011_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            // Items must exist before Initialize, because InitializeDecimalDigits calls into
            // TestItemOfIndicator.
            InitialCalibrationItems(calItemsSetting);
            Initialize();
        }
        #endregion

        #region 校准项目

        /// <summary>
        /// 校准项目
        /// </summary>
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                // A new collection is built on every get. Adding to the returned collection does
                // not change the items.
                return new ObservableCollection<TestItemBase>()
                     {
                          TestItemOfAppearanceCheck,
                          TestItemOfStability,
                          TestItemOfLinearity,
                          TestItemOfIndicator
                     };
            }
        }


        /// <summary>
        /// The same items as TestItems without the indicator. Used for the visual pass check.
        /// </summary>
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>()
                     {
                          TestItemOfAppearanceCheck,
                          TestItemOfStability,
                          TestItemOfLinearity
                     };
            }
        }

        /// <summary>
        /// 检查目视检查项目
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheck
        {
            get
            {
                return _TestItemOfAppearanceCheck;
            }
            set { SetPropertyValue(ref _TestItemOfAppearanceCheck, value, () => TestItemOfAppearanceCheck); }
        }


        /// <summary>
        /// 检查稳定性检查项目
        /// </summary>
        public TestResultItemWithBool TestItemOfStability
        {
            get
            {
                return _TestItemOfStability;
            }
            set { SetPropertyValue(ref _TestItemOfStability, value, () => TestItemOfStability); }
        }

        /// <summary>
        /// 线性检查
        /// </summary>
        public TestResultItemWithBool TestItemOfLinearity
        {
            get
            {
                return _TestItemOfLinearity;
            }
            set { SetPropertyValue(ref _TestItemOfLinearity, value, () => TestItemOfLinearity); }
        }

        public JJG130_2011_IndicatorTestDataItem TestItemOfIndicator
        {
            get
            {
                return _TestItemOfIndicator;
            }
            set { SetPropertyValue(ref _TestItemOfIndicator, value, () => TestItemOfIndicator); }
        }

        /// <summary>
        /// 初始化校准项目
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            var currentCalItemsSetting = GetCurrentCalItemsSetting(calItemsSetting);
            // Each item is created once and then re-initialised from the setting whose Code
            // matches. When no setting matches, Initialize receives null.
            if (TestItemOfAppearanceCheck == null)
                TestItemOfAppearanceCheck = new TestResultItemWithBool("AppearanceCheck");
            TestItemOfAppearanceCheck.Initialize(currentCalItemsSetting.Where(t => t.Code == TestItemOfAppearanceCheck.CalibrationItemCode).FirstOrDefault());
            if (TestItemOfStability == null)
                TestItemOfStability = new TestResultItemWithBool("Stability");
            TestItemOfStability.Initialize(currentCalItemsSetting.Where(t => t.Code == TestItemOfStability.CalibrationItemCode).FirstOrDefault());
            if (TestItemOfLinearity == null)
                TestItemOfLinearity = new TestResultItemWithBool("Linearity");
            TestItemOfLinearity.Initialize(currentCalItemsSetting.Where(t => t.Code == TestItemOfLinearity.CalibrationItemCode).FirstOrDefault());
            if (TestItemOfIndicator == null)
                TestItemOfIndicator = new JJG130_2011_IndicatorTestDataItem(this);
            if (TestItemOfIndicator.IsCheck)
            {
                // Sub-items are created only when missing, so existing results survive a
                // re-initialisation.
                if (TestItemOfIndicator.TestItemOfReadingError == null)
                    TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError") { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
                if (TestItemOfIndicator.TestItemOfHysteresisError == null)
                {
                    // Hysteresis error is only checked when readings are taken on a round trip.
                    // Otherwise the item is created unchecked.
                    if (IsRoundTrip)
                        TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError") { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
                    else
                        TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                }
                if (TestItemOfIndicator.TestItemOfDataDifference == null)
                {
                    // Data difference needs more than one group of readings, so it is checked only
                    // when the profile has Groups greater than 1.
                    if (TestItemOfIndicator.CalibrationItemProfile.Groups > 1)
                        TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference") { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
                    else
                        TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference");
                }
            }
            else
            {
                TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError");
                TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference");
            }
        }
        #endregion


        #region 方法
        public override void Initialize()
        {

            InitializeDecimalDigits();

        }

        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            // A null profile leaves the current profile and indicator unchanged.
            if (profile == null)
                return;

            Profile = profile;

            if (TestItemOfIndicator != null)
                TestItemOfIndicator.Initialize(profile);
        }

        public override void UpdateProfile(Profiles.Temperature.TemperatureCalibrationProfile profile)
        {
            // A null profile is ignored, as in InitilizeProfile.
            if (profile == null)
                return;
            Profile = profile;


            if (TestItemOfIndicator != null)
                TestItemOfIndicator.Update(profile);
        }
        public override void InitializeDecimalDigits()
        {
            if (UUTInfo == null)
                return;
            var tmp = UUTInfo as GlassLiquidThermometerInfo;


            // One extra digit beyond the resolution's digits is shown for UUT readings. For
            // example, a resolution of 0.1 gives 1 digit, so 2 are used.
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(tmp.Resolution) + 1;
            // The temperature digits follow the UUT digits.
            UUTDecimalDigits_T = UUTDecimalDigits;

            // The indicator takes its digit settings after the UUT digits are set.
            TestItemOfIndicator.InitializeDecimalDigits();

        }

        /// <summary>
        /// 计算
        /// </summary>
        public override bool Calculate()
        {
            // Failure reasons are gathered one per line, in the order the items are checked, and
            // end up in NoPassContent.
            var noPassContentStringBuilder = new StringBuilder();
            //目视检查
            if (TestItemOfAppearanceCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED") + TestItemOfAppearanceCheck.AdditionalNote);
            }

            //稳定性检查 
            if (TestItemOfStability.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED") + TestItemOfStability.AdditionalNote);
            }

            //线性检查
            if (TestItemOfLinearity.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED") + TestItemOfLinearity.AdditionalNote);
            }

            // The indicator appends its own failure reasons to the same builder. It must run
            // before NoPassContent is read so those reasons are included.
            TestItemOfIndicator.Calculate(noPassContentStringBuilder);

            NoPassContent = noPassContentStringBuilder.ToString();

            // Overall pass needs every item, including the indicator, to be Pass or
            // NotCalibration. An item still InCalibration therefore makes the result UnPass.
            var isValid = TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
            if (isValid)
                TestResult = CalibrationRecordTestItemStatus.Pass;
            else
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            return isValid;
        }

        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            // Only the indicator is calculated here, and the visual items are not considered. Pass
            // or NotCalibration counts as success.
            TestItemOfIndicator.Calculate(noPassContentStringBuilder);



            return TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.Pass || TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
        }

        public override void Clear()
        {
            // Clear resets the overall result and reasons and also the indicator readings.
            // ClearResultData keeps the readings and clears only the results.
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

        public override bool IsValidData()
        {
            // If no item was calibrated at all, there is nothing to keep, so the data is not
            // valid.
            if (TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration))
                return false;
            else if (!GetIsVisualTestItemPass())
            {
                return true;
            }
            else if (!TestItemOfIndicator.IsValidData())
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
            //设定校准项目参数值
            TestItemOfIndicator.DataMapping(this);

        }

        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            base.UpdateAllSetPointDataReferenceToTestData();
            // Round-trip set points keep extra data that the base pass does not reach, so each
            // entry is pointed back to this test data as well.
            if (TestItemOfIndicator.IsCheck && TestItemOfIndicator.SetPointDatas != null)
            {
                foreach (var setpoint in TestItemOfIndicator.SetPointDatas)
                {
                    if (setpoint != null && setpoint.RoundTripSetPointData != null)
                    {
                        foreach (var data in setpoint.RoundTripSetPointData)
                        {
                            UpdateSetPointDataReferenceToTestData(data);
                        }
                    }
                }
            }
        }

        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {

            // The set point index is not used; the indicator item supplies the data.
            return GetIndicationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfIndicator);
        }

        protected override void GetUncertaintyRepTData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        {
            var tmpSource = TypeAComponentDataSource.Parse(dataSourceTypeID);
            if (tmpSource == TypeAComponentDataSource.FromData)
            {
                (setPointData as GlassLiquidThermometerSetPointData).UUTData.All
                       (t =>
                       {
                           try
                           {
                               Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = (Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit)).Value });
                           }
                           catch
                           {
                               Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = t.Value });
                           }
                           // Returning true makes All visit every reading; All is used here only
                           // for iteration.
                           return true;
                       }
                       );
            }
            else if (tmpSource == TypeAComponentDataSource.FromRefData)
            {
                (setPointData as GlassLiquidThermometerSetPointData).RefTemperatureData.All
                       (t =>
                       {
                           try
                           {
                               Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = (Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit)).Value });
                           }
                           catch
                           {
                               Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = t.Value });
                           }
                           return true;
                       }
                       );

            }
        }

        protected override void GetUncertaintyRepEData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        {
            var tmpSource = TypeAComponentDataSource.Parse(dataSourceTypeID);
            // With FromData the UUT readings here are parsed in DUTOutputSingalUnitString, not in
            // the set-point temperature unit as in GetUncertaintyRepTData.
            if (tmpSource == TypeAComponentDataSource.FromData)
            {
                (setPointData as GlassLiquidThermometerSetPointData).UUTData.All
                       (t =>
                       {
                           try
                           {
                               Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = (Selbera.Domain.PhysicalQuantity.Parse(t.Value, DUTOutputSingalUnitString).ToUnit(targetUnit)).Value });
                           }
                           catch
                           {
                               Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = t.Value });
                           }
                           return true;
                       }
                       );
            }
            else if (tmpSource == TypeAComponentDataSource.FromRefData)
            {
                (setPointData as GlassLiquidThermometerSetPointData).RefElectricityData.All
                       (t =>
                       {
                           try
                           {
                               Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = (Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.NominalRefEValueUnitString).ToUnit(targetUnit)).Value });
                           }
                           catch
                           {
                               Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = t.Value });
                           }
                           return true;
                       }
                       );

            }
        }
        #endregion
    }
}
