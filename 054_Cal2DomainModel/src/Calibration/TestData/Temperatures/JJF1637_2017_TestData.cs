/*
 * Holds the test data for a calibration made of a boolean appearance check and an indicator test
 * item, and supplies type-A uncertainty readings from the indicator's set points. The constructor
 * creates both items from the calibration item settings, adding reading, hysteresis and
 * data-difference results to the indicator, and then sets decimal digits from the UUT's
 * resolutions. Calculate clears old results, collects the appearance failure note and the
 * indicator's failure text in one StringBuilder, and passes only if both items are Pass or
 * NotCalibration. GetUncertaintyRepTData and GetUncertaintyRepEData choose UUT or reference
 * readings by data source id, convert them to the target unit, and keep the raw value when
 * conversion fails.
 */
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Electrical;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.Models;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    [Serializable]
    public class JJF1637_2017_TestData : TemperatureTestData
    {
        public JJF1637_2017_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            InitialCalibrationItems(calItemsSetting);
            Initialize();
        }

        /// <summary>
        /// Each get builds a new collection with the appearance check first; Calculate and
        /// IsValidData check the status of both entries.
        /// </summary>
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>
                {
                     TestItemOfAppearanceCheck
                    ,TestItemOfIndicator
                };
            }
        }

        /// <summary>
        /// Only the appearance check counts as a visual item, which GetIsVisualTestItemPass in
        /// IsValidData depends on.
        /// </summary>
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>
                { 
                    TestItemOfAppearanceCheck
                };
            }
        }

        /// <summary>
        /// A boolean pass or fail result for the appearance check, looked up in the settings by its
        /// CalibrationItemCode.
        /// </summary>
        TestResultItemWithBool _TestItemOfAppearanceCheck;
        public TestResultItemWithBool TestItemOfAppearanceCheck { get { return _TestItemOfAppearanceCheck; } set { SetPropertyValue(ref _TestItemOfAppearanceCheck, value, () => TestItemOfAppearanceCheck); } }

        JJF1637_2017_IndicatorTestDataItem _TestItemOfIndicator;
        public JJF1637_2017_IndicatorTestDataItem TestItemOfIndicator { get { return _TestItemOfIndicator; } set { SetPropertyValue(ref _TestItemOfIndicator, value, () => TestItemOfIndicator); } }

        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            //获取设备计量配置中针对检定项目的设置
            var calItemSetting = GetCurrentCalItemsSetting(calItemsSetting);

            //初始化外观检查测试项
            if (TestItemOfAppearanceCheck == null)
                TestItemOfAppearanceCheck = new TestResultItemWithBool("AppearanceCheck");
            // The first setting whose Code matches the appearance item's code is used; if none
            // matches, FirstOrDefault passes null to Initialize.
            TestItemOfAppearanceCheck.Initialize(calItemSetting.Where(t => t.Code == TestItemOfAppearanceCheck.CalibrationItemCode).FirstOrDefault());

            //初始化指示器测试项
            if (TestItemOfIndicator == null)
                TestItemOfIndicator = new JJF1637_2017_IndicatorTestDataItem(this);
            // The sub-results are created only for a checked indicator; the reading error is
            // always checked, and each result is created only if it is still null.
            if (TestItemOfIndicator.IsCheck)
            {
                if (TestItemOfIndicator.TestItemOfReadingError == null)
                    TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError")
                    {
                        IsCheck = true,
                        TestItemStatus = CalibrationRecordTestItemStatus.InCalibration,
                    };
                if (TestItemOfIndicator.TestItemOfHysteresisError == null)
                {
                    // The hysteresis result is checked only for a round-trip calibration;
                    // otherwise it is still created, with default settings, so the property is
                    // never left null.
                    if (IsRoundTrip)
                        TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError")
                        {
                            IsCheck = true,
                            TestItemStatus = CalibrationRecordTestItemStatus.InCalibration,
                        };
                    else
                        TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                }
                if (TestItemOfIndicator.TestItemOfDataDifference == null)
                { 
                    // The data difference compares groups, so it needs more than one: Groups = 2
                    // makes it checked, while Groups = 1 gives an unchecked default result.
                    if (TestItemOfIndicator.CalibrationItemProfile.Groups > 1)
                        TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference")
                        {
                            IsCheck = true,
                            TestItemStatus = CalibrationRecordTestItemStatus.InCalibration,
                        };
                    else
                        TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference");
                }
            }
        }

        public override void Initialize()
        {
            InitializeDecimalDigits();
        }

        /// <summary>
        /// 重新初始化检定条件
        /// 在检定时候修改了检定条件之后执行此方法更新检定大纲
        /// 注意会清除掉所有已经保存的检定数据
        /// </summary>
        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            // A null profile leaves Profile and the indicator as they were; otherwise, per the
            // summary, the indicator is rebuilt from the new profile.
            if (profile == null)
                return;

            Profile = profile;

            if (TestItemOfIndicator != null)
                TestItemOfIndicator.Initialize(profile);
        }

        public override void UpdateProfile(TemperatureCalibrationProfile profile)
        {
            if (profile == null)
                return;

            Profile = profile;

            // Unlike InitilizeProfile, this calls Update on the indicator rather than Initialize.
            if (TestItemOfIndicator != null)
                TestItemOfIndicator.Update(profile);
        }

        public override void InitializeDecimalDigits()
        {
            if (UUTInfo == null)
                return;
            
            // The int casts truncate the resolutions, so 3.7 gives 3 digits; the electrical
            // resolution sets UUTDecimalDigits and the temperature resolution sets
            // UUTDecimalDigits_T.
            var cheapMTC = UUTInfo as CheapMetalTCInfo;
            this.UUTDecimalDigits = (int)cheapMTC.ElectricalResolution;
            this.UUTDecimalDigits_T = (int)cheapMTC.Resolution;

            TestItemOfIndicator.InitializeDecimalDigits();
        }

        public override bool Calculate()
        {
            StringBuilder noPassContentStringBuilder = new StringBuilder();
            // Resetting first clears TestResult and NoPassContent, so earlier failure text does
            // not build up across runs.
            ClearResultData();

            if (TestItemOfAppearanceCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                // The localized text and AdditionalNote are joined with no separator, so the note
                // follows the message directly on the same line.
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED") + this.TestItemOfAppearanceCheck.AdditionalNote);
            }

            // The indicator appends its own failure lines after any appearance line, so the
            // appearance failure comes first in NoPassContent.
            TestItemOfIndicator.Calculate(noPassContentStringBuilder);

            this.NoPassContent = noPassContentStringBuilder.ToString();

            // Example: appearance UnPass and indicator Pass gives false and TestResult UnPass;
            // both NotCalibration gives Pass.
            bool retResult = TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);

            if (retResult)
            {
                this.TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                this.TestResult = CalibrationRecordTestItemStatus.UnPass;
            }

            return retResult;
        }

        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            // Only the indicator is calculated here; the appearance status and TestResult are left
            // as they are, and the verdict goes to the caller.
            TestItemOfIndicator.Calculate(noPassContentStringBuilder);

            return TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.Pass || TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
        }

        public override void Clear()
        {
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = string.Empty;

            // The appearance check result is never reset by Clear or ClearResultData; only the
            // indicator's data or results are.
            if (TestItemOfIndicator != null)
            {
                TestItemOfIndicator.ClearData();
            }
        }

        public override void ClearResultData()
        {
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = string.Empty;

            if (TestItemOfIndicator != null)
            {
                TestItemOfIndicator.ClearResultData();
            }
        }

        /// <summary>
        /// 判断检定数据的有效性
        /// 检测到有数据输入则为有效数据
        /// 不用于最后计算判定合格与否
        /// 可以用于判断是否输入有效数据或者弹出提示用户此方法会保证无外观检查数据的情况下也无需要检定数据才判断为无效数据 
        /// </summary>
        public override bool IsValidData()
        {
            // If both items are NotCalibration, nothing was entered and the data is invalid.
            if (TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration))
                return false;

            // When the appearance check is not reported as passing, the data counts as valid
            // without checking the indicator readings.
            if (!GetIsVisualTestItemPass())
                return true;

            // Otherwise the indicator's own check of its entered readings decides.
            if (!TestItemOfIndicator.IsValidData())
                return false;

            return true;
        }

        /// <summary>
        /// 用于处理Excel或Word设备中的检定数据转换为应用程序中可以识别的数据
        /// </summary>
        public override void AssignmentData()
        {
            // Data loaded from a document is turned into usable values by the indicator alone; the
            // appearance item has no conversion step here.
            TestItemOfIndicator.AssignmentData();
        }

        public override void DataMapping()
        {
            base.DataMapping();

            // The base mapping runs before the indicator maps its data against this object.
            TestItemOfIndicator.DataMapping(this);
        }

        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            base.UpdateAllSetPointDataReferenceToTestData();

            // Each non-null set point's round-trip entries are pointed back at this test data;
            // unchecked indicators and missing lists are skipped.
            if (TestItemOfIndicator.IsCheck && TestItemOfIndicator.SetPointDatas != null)
            {
                foreach (var item in TestItemOfIndicator.SetPointDatas)
                {
                    if (item == null)
                        continue;

                    if (item.RoundTripSetPointData != null)
                    {
                        foreach (var rt in item.RoundTripSetPointData)
                        {
                            UpdateSetPointDataReferenceToTestData(rt);
                        }
                    }
                }
            }
        }

        public override ObservableCollection<Cal2.DomainModel.Uncertainty.Components.RepeatabilityData.SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // Passes the indicator item to the base overload, which collects repeatability data
            // for the given set point and units.
            return GetIndicationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, this.TestItemOfIndicator);
        }

        protected override void GetUncertaintyRepTData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Selbera.Domain.Unit targetUnit)
        {
            // Parse turns the integer id into a data source; only FromData and FromRefData add
            // values, and any other source leaves Datas unchanged.
            Cal2.DomainModel.Uncertainty.Components.ComponentDataSources.TypeAComponentDataSource dataSource = Cal2.DomainModel.Uncertainty.Components.ComponentDataSources.TypeAComponentDataSource.Parse(dataSourceTypeID);
            if (dataSource == Cal2.DomainModel.Uncertainty.Components.ComponentDataSources.TypeAComponentDataSource.FromData)
            {
                //源数据
                ((setPointData as TCSetPointDataBase).UUTTemperatureData).All(t =>
                {
                    // If parsing or conversion throws, the raw string value is added unconverted,
                    // so Datas still gets one entry per reading, in order: three readings with one
                    // bad give three entries.
                    try
                    {
                        var targetValue = new SetPointDataValue()
                        { DecimalDigits = t.DecimalDigits };
                        var orValue = Selbera.Domain.PhysicalQuantity.Parse(t.Value, (setPointData.TemperatureSetPoint).Unit);
                        // After conversion, only the numeric value in targetUnit is kept, together
                        // with the reading's own decimal digits.
                        orValue = orValue.ToUnit(targetUnit);
                        targetValue.Value = orValue.Value;
                        Datas.Add(targetValue);
                    }
                    catch
                    {
                        Datas.Add(new SetPointDataValue()
                        { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }
                    return true;
                });
            }
            else if (dataSource == Cal2.DomainModel.Uncertainty.Components.ComponentDataSources.TypeAComponentDataSource.FromRefData)
            {
                //标准数据
                (setPointData as TCSetPointDataBase).RefTemperatureData.All(t =>
                {
                    try
                    {
                        var targetValue = new SetPointDataValue()
                        { DecimalDigits = t.DecimalDigits };
                        var orValue = Selbera.Domain.PhysicalQuantity.Parse(t.Value, (setPointData.TemperatureSetPoint).Unit);
                        orValue = orValue.ToUnit(targetUnit);
                        targetValue.Value = orValue.Value;
                        Datas.Add(targetValue);
                    }
                    catch
                    {
                        // A reference reading that cannot be parsed or converted keeps its raw
                        // value, as in the UUT branch.
                        Datas.Add(new SetPointDataValue()
                        { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }
                    return true;
                });
            }
        }

        protected override void GetUncertaintyRepEData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Selbera.Domain.Unit targetUnit)
        {
            // This is the electrical counterpart of GetUncertaintyRepTData, with the same data
            // source choice and fallback but different readings and units.
            Cal2.DomainModel.Uncertainty.Components.ComponentDataSources.TypeAComponentDataSource dataSource = Cal2.DomainModel.Uncertainty.Components.ComponentDataSources.TypeAComponentDataSource.Parse(dataSourceTypeID);
            if (dataSource == Cal2.DomainModel.Uncertainty.Components.ComponentDataSources.TypeAComponentDataSource.FromData)
            {
                //源数据
                (setPointData as TCSetPointDataBase).UUTData.All(t =>
                {
                    try
                    {
                        SetPointDataValue targetValue = new SetPointDataValue()
                        { DecimalDigits = t.DecimalDigits };
                        // UUT electrical readings are parsed in this test data's DUT output signal
                        // unit before conversion to targetUnit.
                        var orValue = Selbera.Domain.PhysicalQuantity.Parse(t.Value, this.DUTOutputSingalUnitString);
                        orValue = orValue.ToUnit(targetUnit);
                        targetValue.Value = orValue.Value;
                        Datas.Add(targetValue);
                    }
                    catch
                    {
                        // If parsing or conversion fails, the raw value is kept with its decimal
                        // digits, so the count of values matches the count of readings.
                        Datas.Add(new SetPointDataValue()
                        { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }
                    return true;
                });
            }
            else if (dataSource == Cal2.DomainModel.Uncertainty.Components.ComponentDataSources.TypeAComponentDataSource.FromRefData)
            {
                //标准数据
                (setPointData as TCSetPointDataBase).RefData.All(t =>
                {
                    try
                    {
                        SetPointDataValue targetValue = new SetPointDataValue()
                        { DecimalDigits = t.DecimalDigits };
                        // Reference electrical readings use the set point's nominal reference
                        // unit, not the DUT output unit used for UUT readings.
                        var orValue = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.NominalRefEValueUnitString);
                        orValue = orValue.ToUnit(targetUnit);
                        targetValue.Value = orValue.Value;
                        Datas.Add(targetValue);
                    }
                    catch
                    {
                        // A failed reference conversion falls back to the raw value, as in the
                        // other branches.
                        Datas.Add(new SetPointDataValue()
                        { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }
                    return true;
                });
            }
        }

    }
}
