/*
 * Holds the results of one thermometer calibration under this procedure: four pass/fail checks
 * plus an indicator-error item whose reading, hysteresis and repeatability sub-results it creates
 * and configures. The constructor first builds or refreshes the items from the calibration
 * settings and then sets decimal digits, which needs the indicator item to exist. Calculate
 * gathers failure messages from the checks and the indicator into NoPassContent and sets
 * TestResult from every report item. The clear methods reset the overall result and delegate data
 * clearing to the indicator item. GetUncertaintyRepTData feeds either UUT or reference readings
 * into Type A repeatability data, converting them to a target unit.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Domain;
using System.Text;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    /// <summary>
    /// Serializable test data for the whole calibration; the four check items and the indicator
    /// item are its state, and most other members delegate to the indicator item.
    /// </summary>
    [Serializable]
    public class JJG1164_2019_TestData : TemperatureTestData
    {
        public JJG1164_2019_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            // Items must exist before Initialize runs, because InitializeDecimalDigits calls
            // straight into TestItemOfIndicator without a null check.
            InitialCalibrationItems(calItemsSetting);

            Initialize();
        }

        /// <summary>
        /// 校准报告中用到的测试项目
        /// </summary>
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                // A new collection is built on every get, so adding to it changes nothing stored;
                // Calculate and IsValidData judge the overall result from these five items.
                var items = new ObservableCollection<TestItemBase>
                    {
                        TestItemOfAppearanceCheck, TestItemOfOpticalSystem, TestItemOfWorking, TestItemOfModeReminder,
                        TestItemOfIndicator
                    };
                return items;
            }
        }

        /// <summary>
        /// 在界面显示中用到的测试项目
        /// </summary>
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                // Same as TestItems but without the indicator item, which has its own display.
                var items = new ObservableCollection<TestItemBase>
                    {
                        TestItemOfAppearanceCheck, TestItemOfOpticalSystem, TestItemOfWorking, TestItemOfModeReminder,
                    };
                return items;
            }
        }

        /// <summary>
        /// Backing fields are set through SetPropertyValue, the base class's setter helper, rather
        /// than assigned directly.
        /// </summary>
        TestResultItemWithBool _TestItemOfAppearanceCheck;
        /// <summary>
        /// 外观检查
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set { SetPropertyValue(ref _TestItemOfAppearanceCheck, value, () => TestItemOfAppearanceCheck); }
        }

        TestResultItemWithBool _TestItemOfOpticalSystem;
        /// <summary>
        /// 光学系统检查
        /// </summary>
        public TestResultItemWithBool TestItemOfOpticalSystem
        {
            get { return _TestItemOfOpticalSystem; }
            set { SetPropertyValue(ref _TestItemOfOpticalSystem, value, () => TestItemOfOpticalSystem); }
        }

        TestResultItemWithBool _TestItemOfWorking;
        /// <summary>
        /// 工作正常性检查
        /// </summary>
        public TestResultItemWithBool TestItemOfWorking
        {
            get { return _TestItemOfWorking; }
            set { SetPropertyValue(ref _TestItemOfWorking, value, () => TestItemOfWorking); }
        }

        TestResultItemWithBool _TestItemOfModeReminder;
        /// <summary>
        /// 模式提示功能检查
        /// </summary>
        public TestResultItemWithBool TestItemOfModeReminder
        {
            get { return _TestItemOfModeReminder; }
            set { SetPropertyValue(ref _TestItemOfModeReminder, value, () => TestItemOfModeReminder); }
        }

        /// <summary>
        /// Created with this test data as its owner, so the indicator item can reach the profile
        /// and settings held here.
        /// </summary>
        JJG1164_2019_IndicatorTestDataItem _TestItemOfIndicator;
        /// <summary>
        /// 示值误差测试项
        /// </summary>
        public JJG1164_2019_IndicatorTestDataItem TestItemOfIndicator
        {
            get { return _TestItemOfIndicator; }
            set { SetPropertyValue(ref _TestItemOfIndicator, value, () => TestItemOfIndicator); }
        }

        /// <summary>
        /// 初始化或更新测试项目
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Each check item is matched to its settings entry by CalibrationItemCode;
            // FirstOrDefault hands Initialize null when no entry has that code.
            var itemsTemperature = GetCurrentCalItemsSetting(calItemsSetting);
            // Items are created only when null, so a later call reuses the same objects and only
            // re-runs their Initialize with the new settings.
            if (TestItemOfAppearanceCheck == null)
                TestItemOfAppearanceCheck = new TestResultItemWithBool("AppearanceCheck");

            TestItemOfAppearanceCheck.Initialize(itemsTemperature.Where(t => t.Code == TestItemOfAppearanceCheck.CalibrationItemCode).FirstOrDefault());

            if (TestItemOfOpticalSystem == null)
                TestItemOfOpticalSystem = new TestResultItemWithBool("OpticalSystem");

            TestItemOfOpticalSystem.Initialize(itemsTemperature.Where(t => t.Code == TestItemOfOpticalSystem.CalibrationItemCode).FirstOrDefault());

            if (TestItemOfWorking == null)
                TestItemOfWorking = new TestResultItemWithBool("Working");

            TestItemOfWorking.Initialize(itemsTemperature.Where(t => t.Code == TestItemOfWorking.CalibrationItemCode).FirstOrDefault());

            if (TestItemOfModeReminder == null)
                TestItemOfModeReminder = new TestResultItemWithBool("ModeReminder");

            TestItemOfModeReminder.Initialize(itemsTemperature.Where(t => t.Code == TestItemOfModeReminder.CalibrationItemCode).FirstOrDefault());


            if (TestItemOfIndicator == null)
                TestItemOfIndicator = new JJG1164_2019_IndicatorTestDataItem(this);

            // When the indicator item is checked, any missing sub-item is created; the
            // reading-error item starts checked and in calibration, while hysteresis and
            // repeatability start with their defaults until Initialize below decides.
            if (TestItemOfIndicator.IsCheck)
            {
                if (TestItemOfIndicator.TestItemOfReadingError == null)
                {
                    var t = new TestResultItemWithError("ReadingError") { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
                    TestItemOfIndicator.TestItemOfReadingError = t;
                }
                if (TestItemOfIndicator.TestItemOfHysteresisError == null)
                {
                    var t1 = new TestResultItemWithError("HysteresisError");
                    TestItemOfIndicator.TestItemOfHysteresisError = t1;
                }
                if (TestItemOfIndicator.TestItemOfDataDifference == null)
                {
                    var t2 = new TestResultItemWithError("RepeatabilityError");
                    TestItemOfIndicator.TestItemOfDataDifference = t2;
                }
                // With the default UUT configuration, hysteresis follows IsRoundTrip and
                // repeatability is enabled only for more than one group: Groups = 3 gives true,
                // Groups = 1 gives false. Any other configuration disables both.
                if (IsDefaultUUTConfiguration)
                {
                    TestItemOfIndicator.TestItemOfHysteresisError.Initialize(itemsTemperature, IsRoundTrip);
                    TestItemOfIndicator.TestItemOfDataDifference.Initialize(itemsTemperature, TestItemOfIndicator.CalibrationItemProfile.Groups > 1);
                }
                else
                {
                    TestItemOfIndicator.TestItemOfHysteresisError.Initialize(itemsTemperature, false);
                    TestItemOfIndicator.TestItemOfDataDifference.Initialize(itemsTemperature, false);
                }
            }
            else
            {
                // An unchecked indicator gets three fresh sub-items on every call, replacing
                // whatever objects it held before.
                TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError");//示值误差
                TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError"); //回程误差
                TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("RepeatabilityError"); //重复性
            }
        }


        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            InitializeDecimalDigits();
        }

        /// <summary>
        /// 更新Profile，新增CalibrationPoint
        /// </summary>
        /// <param name="profile"></param>
        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            // A null profile leaves the current Profile and the indicator item untouched.
            if (profile == null)
                return;
            Profile = profile;
            // The indicator item is re-initialized from the new profile only if it already exists.
            if (TestItemOfIndicator != null)
                TestItemOfIndicator.Initialize(profile);
        }

        /// <summary>
        /// 更新Profile，新增CalibrationPoint
        /// </summary>
        /// <param name="profile"></param>
        public override void UpdateProfile(TemperatureCalibrationProfile profile)
        {
            if (profile == null)
                return;
            Profile = profile;
            // Same as InitilizeProfile but calls Update on the indicator item instead of
            // Initialize.
            TestItemOfIndicator?.Update(profile);

        }

        /// <summary>
        /// 初始化小数点位数
        /// </summary>
        public override void InitializeDecimalDigits()
        {
            // Without UUT info the digits keep their current values and the indicator item's
            // digits are not refreshed.
            if (UUTInfo == null)
                return;

            // UUTInfo must be an InfraredThermometerInfo here; the as-cast gives null for any
            // other type and the next line then dereferences it.
            InfraredThermometerInfo utt = UUTInfo as InfraredThermometerInfo;
            // One more digit than the resolution carries: if GetDataDigits returns 1,
            // UUTDecimalDigits and UUTDecimalDigits_T both become 2.
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(utt.Resolution) + 1;
            this.UUTDecimalDigits_T = UUTDecimalDigits;

            TestItemOfIndicator.InitializeDecimalDigits();
        }

        /// <summary>
        /// 计算计量结果
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            // Only an UnPass status adds a message: the localized text followed by the item's
            // AdditionalNote, one line per failed check.
            StringBuilder sb = new StringBuilder();

            if (TestItemOfAppearanceCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
                sb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED") + TestItemOfAppearanceCheck.AdditionalNote);

            if (TestItemOfOpticalSystem.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
                sb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_OPTICALSYSTEM_UNQUALIFIED") + TestItemOfOpticalSystem.AdditionalNote);

            if (TestItemOfWorking.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
                sb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_WORKING_UNQUALIFIED") + TestItemOfWorking.AdditionalNote);

            if (TestItemOfModeReminder.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
                sb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_MODEREMINDER_UNQUALIFIED") + TestItemOfModeReminder.AdditionalNote);

            // The indicator item appends its own failure lines to the same builder, after the four
            // checks.
            TestItemOfIndicator.Calculate(sb);

            NoPassContent = sb.ToString();

            // Passing needs each of the five report items to be Pass or NotCalibration; an item
            // still InCalibration counts as a failure, and TestResult is set either way.
            var pass = TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
            if (pass)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }
            return pass;
        }

        /// <summary>
        /// 计算每个测试点数据
        /// </summary>
        /// <returns></returns>
        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            // Only the indicator item is recalculated here; NoPassContent and TestResult are left
            // as they were, and the four checks are not consulted.
            TestItemOfIndicator.Calculate(noPassContentStringBuilder);
            return TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.Pass || TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
        }

        /// <summary>
        /// 清空TestData内容
        /// </summary>
        public override void Clear()
        {
            // Resets the overall result and indicator data; the four check items keep their
            // statuses.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;

            if (TestItemOfIndicator != null)
            {
                TestItemOfIndicator.ClearData();
            }
        }

        /// <summary>
        /// 清空结果数据
        /// </summary>
        public override void ClearResultData()
        {
            // Like Clear, but the indicator item clears only its results, not its measured data.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;

            if (TestItemOfIndicator != null)
            {
                TestItemOfIndicator.ClearResultData();
            }
        }

        /// <summary>
        /// 是否有合格数据
        /// </summary>
        /// <returns></returns>
        public override bool IsValidData()
        {
            // All five items NotCalibration means no data. Otherwise a failing visual check
            // already counts as valid data without looking at the indicator; with every visual
            // check passing, the indicator item decides.
            if (TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration))
                return false;
            else if (!GetIsVisualTestItemPass())
                return true;
            else if (!TestItemOfIndicator.IsValidData())
                return false;
            return true;
        }

        /// <summary>
        /// 指定数据
        /// </summary>
        public override void AssignmentData()
        {
            // Assignment is left entirely to the indicator item.
            TestItemOfIndicator.AssignmentData();
        }

        /// <summary>
        /// 测试数据映射
        /// </summary>
        public override void DataMapping()
        {
            // Base mapping runs first, then the indicator item maps from this test data.
            base.DataMapping();
            TestItemOfIndicator.DataMapping(this);
        }


        /// <summary>
        /// 将SetPointData中引用测试数据的内容，使用TestData中的数据来代替
        /// </summary>
        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            base.UpdateAllSetPointDataReferenceToTestData();
            // Skipped when the indicator is unchecked or has no set points; each element is cast
            // to TemperatureDUTSetPointDataFinalResultBase by the foreach, and null elements are
            // passed over.
            if (TestItemOfIndicator.IsCheck && TestItemOfIndicator.SetPointDatas != null)
            {
                foreach (TemperatureDUTSetPointDataFinalResultBase finalResultSetpointData in TestItemOfIndicator.SetPointDatas)
                {
                    if (finalResultSetpointData != null && finalResultSetpointData.RoundTripSetPointData != null)
                    {
                        foreach (TemperatureDUTRoundTripSetPointDataBase roundTrip in finalResultSetpointData.RoundTripSetPointData)
                        {
                            // Every round-trip entry of a final-result set point is handed to the
                            // base helper, one by one.
                            UpdateSetPointDataReferenceToTestData(roundTrip);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 得到示值的重复性测量数据
        /// </summary>
        /// <param name="setpoint"></param>
        /// <param name="setpointUnit"></param>
        /// <param name="uncertaintyUnit"></param>
        /// <param name="setpointIndex"></param>
        /// <param name="dataSourceTypeID"></param>
        /// <returns></returns>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // setpointIndex is not used; the base overload receives the indicator item and works
            // out the data from it.
            return GetIndicationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfIndicator);
        }

        protected override void GetUncertaintyRepTData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        {
            // The ID selects the source of Type A data; a source other than FromData or
            // FromRefData adds nothing to Datas.
            TypeAComponentDataSource TypeADataSource = TypeAComponentDataSource.Parse(dataSourceTypeID);

            //来自校准数据
            if (TypeADataSource == TypeAComponentDataSource.FromData)
            {
                (setPointData as InfraredEarThermometerSetPointData).UUTData.All(t =>
                {
                    // Each reading is parsed in the set point's unit and converted to targetUnit,
                    // e.g. a value in one temperature unit becomes its equivalent in the other.
                    try
                    {
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value
                        });
                    }
                    catch
                    {
                        // If parsing or conversion throws, the reading is added as stored, without
                        // conversion, keeping its decimal digits.
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = t.Value
                        });
                    }
                    // Returning true keeps All iterating over the remaining readings.
                    return true;
                });
            }
            else if (TypeADataSource == TypeAComponentDataSource.FromRefData)
            {
                (setPointData as InfraredEarThermometerSetPointData).RefTemperatureData.All(t =>
                {
                    try
                    {
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value
                        });
                    }
                    catch
                    {
                        // On any failure the reference reading is added as stored, without
                        // conversion.
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = t.Value
                        });
                    }
                    // Returning true keeps All iterating over the remaining reference readings.
                    return true;
                });
            }
        }
    }
}
