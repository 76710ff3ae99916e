using System;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.MetrologyBase;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Client;
using System.Xml.Serialization;
using Cal2.Util;
using Cal2.Client.Dongle;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Selbera.Domain;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    /// <summary>
    /// 温度指示控制仪测试数据
    /// </summary>
    [Serializable]
    public class JJG874_2007_TestData : TemperatureTestData
    {
        //外观
        private TestResultItemWithBool _TestItemOfAppearanceCheck;

        /// <summary>
        /// 外观检查测试项
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set { SetPropertyValue(ref _TestItemOfAppearanceCheck, value, () => TestItemOfAppearanceCheck); }
        }

        // 示值
        private JJG874_2007_IndicatorTestDataItem _TestItemOfIndicator;


        public JJG874_2007_IndicatorTestDataItem TestItemOfIndicator
        {
            get { return _TestItemOfIndicator; }
            set { SetPropertyValue(ref _TestItemOfIndicator, value, () => TestItemOfIndicator); }
        }

        //开关
        private JJG874_2007_SwitchTestDataItem _TestItemOfSwitch;

        public JJG874_2007_SwitchTestDataItem TestItemOfSwitch
        {
            get { return _TestItemOfSwitch; }
            set { SetPropertyValue(ref _TestItemOfSwitch, value, () => TestItemOfSwitch); }
        }

        private TestResultItemWithBool _TestItemOfStability;

        /// <summary>
        /// 稳定性
        /// </summary>
        public TestResultItemWithBool TestItemOfStability
        {
            get { return _TestItemOfStability; }
            set { SetPropertyValue(ref _TestItemOfStability, value, () => TestItemOfStability); }
        }

        //绝缘电阻
        private TestResultItemWithValue _TestItemOfInsulationResistance;

        public TestResultItemWithValue TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set { SetPropertyValue(ref _TestItemOfInsulationResistance, value, () => TestItemOfInsulationResistance); }
        }
        
        //绝缘强度
        private TestResultItemWithBool _TestItemOfInsulationStrength;

        public TestResultItemWithBool TestItemOfInsulationStrength
        {
            get { return _TestItemOfInsulationStrength; }
            set { SetPropertyValue(ref _TestItemOfInsulationStrength, value, () => TestItemOfInsulationStrength); }
        }

        public JJG874_2007_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            // Items must exist before Initialize, because digit setup reaches into the indicator
            // and switch items.
            InitialCalibrationItems(calItemsSetting);
            Initialize();
        }

        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                // A new collection is built on each access, so adding to it does not change the
                // record's items.
                return new ObservableCollection<TestItemBase>() { TestItemOfAppearanceCheck, TestItemOfIndicator, TestItemOfSwitch, TestItemOfStability, TestItemOfInsulationResistance, TestItemOfInsulationStrength };
            }
        }

        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                // The visual items are those judged by eye or by a single value, not by
                // per-set-point readings.
                return new ObservableCollection<TestItemBase>() { TestItemOfAppearanceCheck, TestItemOfStability, TestItemOfInsulationResistance, TestItemOfInsulationStrength };
            }
        }

        #region ITestData 成员

        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            ObservableCollection<CalibrationItem> CalItemsSetting = GetCurrentCalItemsSetting(calItemsSetting);

            if (TestItemOfAppearanceCheck == null)
                TestItemOfAppearanceCheck = new TestResultItemWithBool("AppearanceCheck");
            // FirstOrDefault may pass null when the setting has no item with this code; Initialize
            // receives that null as is.
            TestItemOfAppearanceCheck.Initialize(CalItemsSetting.Where(t => t.Code == TestItemOfAppearanceCheck.CalibrationItemCode).FirstOrDefault());
            if (TestItemOfIndicator == null)
                TestItemOfIndicator = new JJG874_2007_IndicatorTestDataItem(this);
            // For a checked indicator, existing sub-items are reused and re-initialised, so
            // entered data survives; an unchecked one always gets fresh empty sub-items.
            if (TestItemOfIndicator.IsCheck)
            {
                // Reading error is created already checked and in calibration because it is always
                // measured when indication is tested.
                if (TestItemOfIndicator.TestItemOfReadingError == null)
                    TestItemOfIndicator.TestItemOfReadingError =
                        new TestResultItemWithError("ReadingError")
                                {
                                    IsCheck = true,
                                    TestItemStatus = CalibrationRecordTestItemStatus.InCalibration
                                };
                if (TestItemOfIndicator.TestItemOfHysteresisError == null)
                    TestItemOfIndicator.TestItemOfHysteresisError =
                        new TestResultItemWithError("HysteresisError");
                // Hysteresis is only active when the test runs round-trip (up and down).
                TestItemOfIndicator.TestItemOfHysteresisError.Initialize(CalItemsSetting, IsRoundTrip);
                if (TestItemOfIndicator.TestItemOfDataDifference == null)
                {
                    TestItemOfIndicator.TestItemOfDataDifference =
                        new TestResultItemWithError("RepeatabilityError");
                }
                // Repeatability needs more than one group of readings; with one group it is
                // initialised as inactive.
                TestItemOfIndicator.TestItemOfDataDifference.Initialize(CalItemsSetting, TestItemOfIndicator.CalibrationItemProfile.Groups > 1);
            }
            else
            {
                TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError");
                TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("RepeatabilityError");
            }

            if (TestItemOfSwitch == null)
                TestItemOfSwitch = new JJG874_2007_SwitchTestDataItem(this);
            if (TestItemOfSwitch.IsCheck)
            {
                if (TestItemOfSwitch.TestItemOfSetPointError == null)
                    TestItemOfSwitch.TestItemOfSetPointError =
                        new TestResultItemWithError("SetPointDeviation");
                // Set point deviation and differential gap are always active whenever switching is
                // tested.
                TestItemOfSwitch.TestItemOfSetPointError.Initialize(CalItemsSetting, true);

                if (TestItemOfSwitch.TestItemOfDifferentialGap == null)
                {
                    TestItemOfSwitch.TestItemOfDifferentialGap =
                        new TestResultItemWithError("DifferentialGap");
                }
                TestItemOfSwitch.TestItemOfDifferentialGap.Initialize(CalItemsSetting, true);
            }
            else
            {

                TestItemOfSwitch.TestItemOfSetPointError = new TestResultItemWithError("SetPointDeviation");
                TestItemOfSwitch.TestItemOfDifferentialGap = new TestResultItemWithError("DifferentialGap");
            }


            if (TestItemOfStability == null)
                TestItemOfStability = new TestResultItemWithBool("Stability");
            TestItemOfStability.Initialize(CalItemsSetting.Where(t => t.Code == TestItemOfStability.CalibrationItemCode).FirstOrDefault());
            if (TestItemOfInsulationResistance == null)
            {
                // Insulation resistance is entered in MΩ and judged by JudgeInsulationResistance;
                // the 21 is passed to the item as given.
                TestItemOfInsulationResistance = new TestResultItemWithValue("InsulationResistance", "MΩ", 21, JudgeInsulationResistance);
            }
            TestItemOfInsulationResistance.Initialize(CalItemsSetting.Where(t => t.Code == TestItemOfInsulationResistance.CalibrationItemCode).FirstOrDefault());
            if (TestItemOfInsulationStrength == null)
                TestItemOfInsulationStrength = new TestResultItemWithBool("InsulationStrength");
            TestItemOfInsulationStrength.Initialize(CalItemsSetting.Where(t => t.Code == TestItemOfInsulationStrength.CalibrationItemCode).FirstOrDefault());
        }

        public override void Initialize()
        {
            this.InitializeDecimalDigits();
        }

        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            // A null profile leaves the current profile and items unchanged.
            if (profile == null)
                return;
            Profile = profile;
            if (this.TestItemOfIndicator != null)
                this.TestItemOfIndicator.Initialize(profile);
            if (this.TestItemOfSwitch != null)
                this.TestItemOfSwitch.Initialize(profile);
        }

        public override void UpdateProfile(TemperatureCalibrationProfile profile)
        {
            if (profile == null)
                return;
            this.Profile = profile;
            // Null-conditional calls let a profile update happen before the items exist.
            TestItemOfIndicator?.Update(profile);
            TestItemOfSwitch?.Update(profile);
        }

        public override void InitializeDecimalDigits()
        {
            TemperatureIndicationController uut = this.UUTInfo as TemperatureIndicationController;
            if (uut == null) return;
            // Digits follow the resolution; a non-digital (analogue) gauge keeps one extra digit
            // for estimated readings, and the temperature-digit count is kept equal to it.
            this.UUTDecimalDigits =DecimalDigitsRound .GetDataDigits(uut.Resolution);
            if (!uut.IsDigitalGuage)
                UUTDecimalDigits += 1;
            this.UUTDecimalDigits_T = this.UUTDecimalDigits;
            // Assumes InitialCalibrationItems has already run, since both sub-items are
            // dereferenced without a null check; the constructor keeps that order.
            this.TestItemOfIndicator.InitializeDecimalDigits();
            this.TestItemOfSwitch.InitializeDecimalDigits();
        }

        public override bool Calculate()
        {
            StringBuilder noPassContentStringBuilder = new StringBuilder();
            // Results are cleared first so that a recalculation never keeps an earlier status or
            // failure text.
            this.ClearResultData();
            // Failure reasons are gathered in display order: appearance, indication, switching,
            // stability, insulation resistance, insulation strength.
            if (TestItemOfAppearanceCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED") + this.TestItemOfAppearanceCheck.AdditionalNote);
            }
            //示值
            TestItemOfIndicator.Calculate(noPassContentStringBuilder);
            //开关
            TestItemOfSwitch.Calculate(noPassContentStringBuilder);
            //稳定性判定并添加不合格内容
            if (TestItemOfStability.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_STABILITY_UNQUALIFIED") + this.TestItemOfStability.AdditionalNote);
            }
            if (this.TestItemOfInsulationResistance.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTEDRESUNQUALIFIED") + this.TestItemOfInsulationResistance.AdditionalNote);
            }
            if (this.TestItemOfInsulationStrength.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSULATIONSTRENGTHUNQUALIFIED") + this.TestItemOfInsulationStrength.AdditionalNote);
            }
            this.NoPassContent = noPassContentStringBuilder.ToString();

            // Only Pass and NotCalibration count as success, so an item left InCalibration fails
            // the record just as UnPass does.
            bool result = this.TestItems.All(t => (t.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration));
            if (result)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }
            return result;
        }
        /// <summary>
        /// 绝缘电阻判定，要求不低于20MΩ
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool JudgeInsulationResistance(double value)
        {
            // Boundary included: 20 MΩ passes, 19.9 MΩ fails.
            return value >= 20;
        }

        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            TestItemOfIndicator.Calculate(noPassContentStringBuilder);
            TestItemOfSwitch.Calculate(noPassContentStringBuilder);
            // Only the indicator and switch items are judged here; visual items and the stored
            // TestResult are left untouched.
            return (TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.Pass || TestItemOfIndicator .TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration 
                ) &&
             (TestItemOfSwitch.TestItemStatus == CalibrationRecordTestItemStatus.Pass || TestItemOfSwitch .TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
        }

        public override void Clear()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            // Only checked items hold data, so unchecked sub-items are not cleared.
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
            // Unlike Clear, this resets results only and keeps the measured readings.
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
            //所有项判定都是不校准  则无法保存原始记录
            if (this.TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration)) return false;
            // 外观项不合格时不再校验数据
            if (!GetIsVisualTestItemPass()) return true;
            // 示值判定
            if (!TestItemOfIndicator.IsValidData()) return false;
            // 开关判定
            if (!TestItemOfSwitch.IsValidData()) return false;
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
            // Only round-trip set point data of the indicator gets a reference back to this
            // record; null entries are skipped.
            if (TestItemOfIndicator.IsCheck && TestItemOfIndicator.SetPointDatas != null)
            {
                foreach (TemperatureDUTSetPointDataFinalResultBase sp in TestItemOfIndicator.SetPointDatas)
                {
                    if (sp == null) continue;
                    if (sp.RoundTripSetPointData != null)
                    {
                        foreach (TemperatureDUTRoundTripSetPointDataBase dtsp in sp.RoundTripSetPointData)
                        {
                            UpdateSetPointDataReferenceToTestData(dtsp);
                        }
                    }
                }
            }

            if (TestItemOfSwitch.IsCheck && TestItemOfSwitch.SetPointDatas != null)
            {
                foreach (TemperatureSwitchSetPointDataBase sp in TestItemOfSwitch.SetPointDatas)
                {
                    UpdateSetPointDataReferenceToTestData(sp);
                }
            }
        }

        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // setpointIndex is not used; the reading is found by setpoint and unit.
            return GetIndicationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfIndicator );
        }

        protected override void GetUncertaintyRepTData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas,Unit targetUnit)
        {
            TypeAComponentDataSource uncertaintyData = TypeAComponentDataSource.Parse(dataSourceTypeID);
            // Readings come from the instrument under test or from the reference, as the data
            // source ID selects.
            if (uncertaintyData == TypeAComponentDataSource.FromData)
            {
                ((setPointData as TemperatureIndicationControllerSetPointData).UUTData).All(t =>
                {
                    try
                    {
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value,setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value
                        });
                    }
                    catch
                    {
                        // If parsing or conversion throws, the raw value is kept unconverted so
                        // the reading still counts toward repeatability.
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }
                    return true;
                });
            }
            else if (uncertaintyData == TypeAComponentDataSource.FromRefData)
            {
                ((setPointData as TemperatureIndicationControllerSetPointData).RefData).All(t =>
                {
                    try
                    {
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value,setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value
                        });
                    }
                    catch
                    {
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }
                    return true;
                });
            }
        }

        public override ObservableCollection<SingleGroupRepeatabiletyData> GetSetPointDeviationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // Set point deviation and differential gap repeatability both come from the switch
            // item.
            return GetSetPointDeviationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfSwitch);
        }

        public override ObservableCollection<SingleGroupRepeatabiletyData> GetDifferentialGapRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            return GetDifferentialGapRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfSwitch);
        }

        #endregion
    }
}
