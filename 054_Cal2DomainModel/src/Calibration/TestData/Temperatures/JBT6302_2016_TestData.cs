using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Pressures;
using Cal2.DomainModel.Calibration.SetPointData.Pressures.SetpointValueFlags;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Pressures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Enum;
using Cal2.MetrologyBase.Enum.Pressure;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Selbera.Domain;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    [Serializable]
    public class JBT6302_2016_TestData : TemperatureTestData
    {
        #region 字段

        private TestResultItemWithBool _TestItemOfAppearanceCheck;
        private JBT6302_2016_IndicatorTestDataItem _TestItemOfIndicator;
        private TestResultItemWithBool _TestItemOfTeletransmissionSignal;
        private JBT6302_2016_SwitchTestDataItem _TestItemOfSwitch;
        private TestResultItemWithValue _TestItemOfInsulationResistance;
        private TestResultItemWithBool _TestItemOfInsulationStrength;

        #endregion

        #region 构造

        public JBT6302_2016_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            // Items are built first because Initialize reaches into the indicator and switch
            // items.
            InitialCalibrationItems(calItemsSetting);
            Initialize();
        }

        #endregion

        #region 属性

        /// <summary>
        /// A new collection is built on each read, so adding to it changes nothing here; the order
        /// sets the order items are listed in.
        /// </summary>
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>() { TestItemOfAppearanceCheck,
                            TestItemOfIndicator,
                            TestItemOfSwitch,
                            TestItemOfInsulationResistance, 
                            TestItemOfInsulationStrength,
                            TestItemOfTeletransmissionSignal
                };
            }
        }

        /// <summary>
        /// These items are judged by eye or by a single entry rather than from setpoint readings.
        /// </summary>
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>() { TestItemOfAppearanceCheck, TestItemOfInsulationResistance, TestItemOfInsulationStrength };
            }
        }

        public TestResultItemWithBool TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set
            {
                SetPropertyValue(ref _TestItemOfAppearanceCheck, value, () => TestItemOfAppearanceCheck);
            }
        }

        public JBT6302_2016_IndicatorTestDataItem TestItemOfIndicator
        {
            get { return _TestItemOfIndicator; }
            set
            {
                SetPropertyValue(ref _TestItemOfIndicator, value, () => TestItemOfIndicator);
            }
        }

        public TestResultItemWithBool TestItemOfTeletransmissionSignal
        {
            get { return _TestItemOfTeletransmissionSignal; }
            set
            {
                SetPropertyValue(ref _TestItemOfTeletransmissionSignal, value, () => TestItemOfTeletransmissionSignal);
            }
        }

        public JBT6302_2016_SwitchTestDataItem TestItemOfSwitch
        {
            get { return _TestItemOfSwitch; }
            set
            {
                SetPropertyValue(ref _TestItemOfSwitch, value, () => TestItemOfSwitch);
            }
        }
        public TestResultItemWithValue TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set
            {
                SetPropertyValue(ref _TestItemOfInsulationResistance, value, () => TestItemOfInsulationResistance);
            }
        }

        public TestResultItemWithBool TestItemOfInsulationStrength
        {
            get
            {
                return _TestItemOfInsulationStrength;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfInsulationStrength, value, () => TestItemOfInsulationStrength);
            }
        }

        #endregion

        #region 方法

        //初始化测试项目
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            #region 当前检定项目配置

            ObservableCollection<CalibrationItem> calItems = GetCurrentCalItemsSetting(calItemsSetting);

            #endregion

            #region 外观检查

            if (TestItemOfAppearanceCheck == null)
                TestItemOfAppearanceCheck = new TestResultItemWithBool("AppearanceCheck");
            TestItemOfAppearanceCheck.Initialize(calItems.Where(t => t.Code == TestItemOfAppearanceCheck.CalibrationItemCode).FirstOrDefault());

            #endregion

            #region 指示装置

            if (TestItemOfIndicator == null)
                TestItemOfIndicator = new JBT6302_2016_IndicatorTestDataItem(this);
            // Sub-items are created only when missing, so reloaded data keeps its readings; when
            // the indicator is not checked they are replaced with fresh, uninitialised items.
            if (TestItemOfIndicator.IsCheck)
            {
                if (TestItemOfIndicator.TestItemOfReadingError == null)
                    TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError") { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
                if (TestItemOfIndicator.TestItemOfReadingError_TeletransmissionSignal == null)
                    TestItemOfIndicator.TestItemOfReadingError_TeletransmissionSignal = new TestResultItemWithError("ReadingError") { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
                if (TestItemOfIndicator.TestItemOfReadingError_BetweenTwoResults == null)
                    TestItemOfIndicator.TestItemOfReadingError_BetweenTwoResults = new TestResultItemWithError("ReadingError") { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
                if (TestItemOfIndicator.TestItemOfHysteresisError == null)
                    TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                // Hysteresis is only evaluated for round-trip tests, as IsRoundTrip is passed
                // through.
                TestItemOfIndicator.TestItemOfHysteresisError.Initialize(calItems, IsRoundTrip);
                if (TestItemOfIndicator.TestItemOfDataDifference == null)
                    TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("RepeatabilityError");
                // Repeatability needs more than one group of readings, so it is enabled only when
                // the profile has Groups greater than 1.
                TestItemOfIndicator.TestItemOfDataDifference.Initialize(calItems, TestItemOfIndicator.CalibrationItemProfile.Groups > 1);
            }
            else
            {
                TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError");
                TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("RepeatabilityError");
            }

            #endregion

            #region 远传信号

            if (TestItemOfTeletransmissionSignal == null)
                TestItemOfTeletransmissionSignal = new TestResultItemWithBool("TeletransmissionSignal");
            TestItemOfTeletransmissionSignal.Initialize(calItems.Where(t => t.Code == TestItemOfTeletransmissionSignal.CalibrationItemCode).FirstOrDefault());
            // The cast assumes UUTInfo is a TransformerWindingThermometerInfo; any other info type
            // makes this line throw. A thermometer with remote signal disabled forces the item off
            // even when the configuration enables it.
            if (!((this.UUTInfo) as TransformerWindingThermometerInfo).IsEnabledTeletransmissionSignal)
            {
                TestItemOfTeletransmissionSignal.IsCheck = false;
            }
            // This runs after the enable flag is settled, so the indicator learns whether its
            // remote-signal reading error is in use.
            TestItemOfIndicator.SetTeletransmissionSignalEnabled(TestItemOfTeletransmissionSignal.IsCheck);

            #endregion

            #region 开关动作

            if (TestItemOfSwitch == null)
                TestItemOfSwitch = new JBT6302_2016_SwitchTestDataItem(this);
            if (TestItemOfSwitch.IsCheck)
            {
                if (TestItemOfSwitch.TestItemOfSetPointError == null)
                    TestItemOfSwitch.TestItemOfSetPointError = new TestResultItemWithError("SetPointDeviation");
                // Set point error and differential gap are always initialised as enabled whenever
                // the switch item is checked.
                TestItemOfSwitch.TestItemOfSetPointError.Initialize(calItems, true);
                if (TestItemOfSwitch.TestItemOfDifferentialGap == null)
                    TestItemOfSwitch.TestItemOfDifferentialGap = new TestResultItemWithError("DifferentialGap");
                TestItemOfSwitch.TestItemOfDifferentialGap.Initialize(calItems, true);
            }
            else
            {
                TestItemOfSwitch.TestItemOfSetPointError = new TestResultItemWithError("SetPointDeviation");
                TestItemOfSwitch.TestItemOfDifferentialGap = new TestResultItemWithError("DifferentialGap");
            }

            #endregion

            #region 绝缘电阻

            // The value 21 is passed through as given; the pass rule is JudgeInsulationResistance,
            // which needs at least 20 MΩ.
            if (TestItemOfInsulationResistance == null)
                TestItemOfInsulationResistance = new TestResultItemWithValue("InsulationResistance", "MΩ", 21, JudgeInsulationResistance);
            TestItemOfInsulationResistance.Initialize(calItems.Where(t => t.Code == TestItemOfInsulationResistance.CalibrationItemCode).FirstOrDefault());

            #endregion

            #region 绝缘强度

            if (TestItemOfInsulationStrength == null)
                TestItemOfInsulationStrength = new TestResultItemWithBool("InsulationStrength");
            TestItemOfInsulationStrength.Initialize(calItems.Where(t => t.Code == TestItemOfInsulationStrength.CalibrationItemCode).FirstOrDefault());

            #endregion
        }

        public override void Initialize()
        {
            InitializeDecimalDigits();
        }

        /// <summary>
        /// A null profile leaves the current profile and items untouched.
        /// </summary>
        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            if (profile == null)
                return;

            Profile = profile;
            if (TestItemOfIndicator != null)
                TestItemOfIndicator.Initialize(profile);
            if (TestItemOfSwitch != null)
                TestItemOfSwitch.Initialize(profile);
        }

        /// <summary>
        /// Same as InitilizeProfile but pushes an update rather than a fresh initialisation to the
        /// items; null items are skipped.
        /// </summary>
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
            if (UUTInfo == null) return;

            var uutInfo = UUTInfo as TransformerWindingThermometerInfo;

            // One digit more than the resolution gives, so a resolution with 1 decimal records
            // values with 2 decimals. UUTInfo must be a TransformerWindingThermometerInfo or the
            // cast yields null and this throws.
            UUTDecimalDigits = uutInfo.Resolution.GetDataDigits() + 1;
            UUTDecimalDigits_T = UUTDecimalDigits;

            // The indicator and switch items must already exist, so InitialCalibrationItems has to
            // run before this, as the constructor does.
            TestItemOfIndicator.InitializeDecimalDigits();
            TestItemOfSwitch.InitializeDecimalDigits();
        }

        public override bool Calculate()
        {
            StringBuilder noPassContentStringBuilder = new StringBuilder();

            // Results are reset first so that failure notes and the overall result from a previous
            // run do not leak into this one.
            ClearResultData();

            #region 外观检查

            if (TestItemOfAppearanceCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED") + TestItemOfAppearanceCheck.AdditionalNote);
            }

            #endregion

            #region 指示装置

            TestItemOfIndicator.Calculate(noPassContentStringBuilder);

            #endregion

            #region 远传信号

            // The remote signal result is never judged on its own: it copies the status of the
            // indicator's remote-signal reading error, so it must run after the indicator
            // calculation above.
            TestItemOfTeletransmissionSignal.TestItemStatus = TestItemOfIndicator.TestItemOfReadingError_TeletransmissionSignal.TestItemStatus;

            #endregion

            #region 开关动作

            TestItemOfSwitch.Calculate(noPassContentStringBuilder);

            #endregion

            #region 绝缘电阻

            if (TestItemOfInsulationResistance.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTEDRESUNQUALIFIED") + TestItemOfInsulationResistance.AdditionalNote);
            }

            #endregion

            #region 绝缘强度

            if (TestItemOfInsulationStrength.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSULATIONSTRENGTHUNQUALIFIED") + TestItemOfInsulationStrength.AdditionalNote);
            }

            #endregion

            //记录不合格内容
            NoPassContent = noPassContentStringBuilder.ToString();

            // An item left out of calibration does not count against the result; any other status
            // than Pass, such as InCalibration, makes the record fail.
            bool isValid = TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass ||
                t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
            if (isValid)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }
            return isValid;
        }

        /// <summary>
        /// A reading of exactly 20 passes; 19.99 fails.
        /// </summary>
        private bool JudgeInsulationResistance(double value)
        {
            return (value >= 20);
        }

        public override bool CalculateAllSetpoints(System.Text.StringBuilder noPassContentStringBuilder)
        {
            //指示装置
            TestItemOfIndicator.Calculate(noPassContentStringBuilder);

            //开关动作
            TestItemOfSwitch.Calculate(noPassContentStringBuilder);

            bool pass1 = TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.Pass || TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;

            bool pass2 = TestItemOfTeletransmissionSignal.TestItemStatus == CalibrationRecordTestItemStatus.Pass || TestItemOfTeletransmissionSignal.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
            bool pass3 = TestItemOfSwitch.TestItemStatus == CalibrationRecordTestItemStatus.Pass || TestItemOfSwitch.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
            // Only the indicator and switch results count here; the remote signal item is not part
            // of this return value.
            return pass1 && pass3;
        }

        public override void Clear()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            // Only checked items are cleared, so data of unchecked items stays as it is.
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
            // A record where every item is out of calibration holds nothing to process.
            if (TestItems.All(x => x.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration))//无可处理的数据..
                return false;

            // When a visual item fails, the record is already decided, so the setpoint data is not
            // required to be complete.
            if (!GetIsVisualTestItemPass())
                return true;

            if (!TestItemOfIndicator.IsValidData()) return false;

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

            // Indicator setpoints hold their readings in round-trip children, so each child gets
            // the back reference rather than the parent.
            if (TestItemOfIndicator.IsCheck && TestItemOfIndicator.SetPointDatas != null)
            {
                foreach (TemperatureDUTSetPointDataFinalResultBase sp in TestItemOfIndicator.SetPointDatas)
                {
                    if (sp != null && sp.RoundTripSetPointData != null)
                    {
                        foreach (var setPointData in sp.RoundTripSetPointData)
                        {
                            UpdateSetPointDataReferenceToTestData(setPointData);
                        }
                    }
                }
            }
            if (TestItemOfSwitch.IsCheck && TestItemOfSwitch.SetPointDatas != null)
            {
                foreach (var sp in TestItemOfSwitch.SetPointDatas)
                {
                    UpdateSetPointDataReferenceToTestData(sp);
                }
            }
        }


        #region 不确定度数据源

        /// <summary>
        /// The setpoint index is not used; readings are taken from the indicator item.
        /// </summary>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            return GetIndicationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfIndicator);
        }

        /// <summary>
        /// Collects type A repeatability values for one indicator setpoint, either from the unit's
        /// readings or from the reference readings, converted to the target unit.
        /// </summary>
        protected override void GetUncertaintyRepTData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        {

            TypeAComponentDataSource type = Cal2.DomainModel.Uncertainty.Components.ComponentDataSources.TypeAComponentDataSource.Parse(dataSourceTypeID);

            if (type == TypeAComponentDataSource.FromData)
            {
                (setPointData as TransformerWindingThermometer2016SetPointData).UUTData.All(t =>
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
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = t.Value
                        });
                    }
                    return true;
                });
            }
            else if (type == TypeAComponentDataSource.FromRefData)
            {
                (setPointData as TransformerWindingThermometer2016SetPointData).RefTemperatureData.All(t =>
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
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = t.Value
                        });
                    }
                    return true;
                });
            }
        }

        /// <summary>
        /// Set point deviation and differential gap repeatability both come from the switch item.
        /// </summary>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetSetPointDeviationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            return GetSetPointDeviationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfSwitch);
        }

        public override ObservableCollection<SingleGroupRepeatabiletyData> GetDifferentialGapRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            return GetDifferentialGapRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfSwitch);
        }

        #endregion

        #endregion
    }
}
