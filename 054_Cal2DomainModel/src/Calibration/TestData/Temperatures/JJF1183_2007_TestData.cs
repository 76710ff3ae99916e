/*
 * Holds the test data for one temperature-transmitter calibration that has four test items:
 * appearance check, indication, insulation resistance and insulation strength. The constructor
 * must run InitialCalibrationItems first, because Initialize goes on to InitializeDecimalDigits,
 * which uses the indicator item created there. Calculate clears earlier results, collects a
 * failure message from each item that did not pass, and sets TestResult from the states of the
 * items. Profile changes, clearing, data mapping and repeatability lookups are passed on to the
 * indicator item, which holds the set-point data. The two repeatability methods fill a
 * caller-supplied collection with UUT or reference readings, converted to a target unit where that
 * works.
 */
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    [Serializable]
    public class JJF1183_2007_TestData : TemperatureTestData
    {
        #region 成员变量
        /// <summary>
        /// Stays null except for one fixed configuration ID; while it is null, the TestItems getter
        /// builds its default list.
        /// </summary>
        private ObservableCollection<TestItemBase> _TestItems;
        /// <summary>
        /// Same role as _TestItems, for VisualTestItems: null unless set by the constructor's
        /// configuration check.
        /// </summary>
        private ObservableCollection<TestItemBase> _VisualTestItems;

        private TestResultItemWithBool _TestItemOfAppearanceCheck;
        private JJF1183_2007_IndicatorTestDataItem _TestItemOfIndicator;
        private TestResultItemWithValue _TestItemOfInsulationResistance;
        private TestResultItemWithBool _TestItemOfInsulationStrength;
        private string _DescriptionOfTemperatureTiseAndFall;
        #endregion

        #region 构造函数
        /// <summary>
        /// calItemsSetting supplies the per-item settings that InitialCalibrationItems matches by
        /// calibration item code.
        /// </summary>
        public JJF1183_2007_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<TestConfiguration.CalibrationItem> calItemsSetting)
            :base(uutInfo, profile)
        {
            // Must come before Initialize, which ends in
            // TestItemOfIndicator.InitializeDecimalDigits, so the indicator item has to exist by
            // then.
            InitialCalibrationItems(calItemsSetting);

            Initialize();

            // The configuration check runs after the items exist, so the fixed lists below can
            // hold the TestItemOfIndicator instance that was just created.
            if (Profile != null && Profile.UUTConfiguration != null)
            {
                // 数显主板（不能显示总得示值误差）
                if (Profile.UUTConfiguration.ID == "9528DE827C8841B1BFB2871FF6353382")
                {
                    // For this configuration, only the indicator item takes part in Calculate's
                    // pass rule and in IsValidData.
                    _TestItems = new ObservableCollection<TestItemBase>() { TestItemOfIndicator };
                    // An empty visual list drops appearance and insulation items from the visual
                    // set for this configuration.
                    _VisualTestItems = new ObservableCollection<TestItemBase>();
                }
            }
        }
        #endregion

        #region 公共属性
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                if (_TestItems != null)
                    return _TestItems; // 数显主板（不能显示总得示值误差）

                // A new collection is built on each call, so items added to or removed from the
                // returned list are not kept.
                return new ObservableCollection<TestItemBase>()
                {
                    TestItemOfAppearanceCheck,
                    TestItemOfIndicator,
                    TestItemOfInsulationResistance,
                    TestItemOfInsulationStrength
                };
            }
        }

        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                if (_VisualTestItems != null)
                    return _VisualTestItems; // 数显主板（不能显示总得示值误差）

                // The visual list omits the indicator item; it holds only the items that are
                // judged by result rather than by set-point data.
                return new ObservableCollection<TestItemBase>()
                {
                    TestItemOfAppearanceCheck,
                    TestItemOfInsulationResistance,
                    TestItemOfInsulationStrength
                };
            }
        }

        public TestResultItemWithBool TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set { SetPropertyValue(ref _TestItemOfAppearanceCheck, value, () => TestItemOfAppearanceCheck); }
        }

        public JJF1183_2007_IndicatorTestDataItem TestItemOfIndicator
        {
            get { return _TestItemOfIndicator; }
            set { SetPropertyValue(ref _TestItemOfIndicator, value, () => TestItemOfIndicator); }
        }

        public TestResultItemWithValue TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set { SetPropertyValue(ref _TestItemOfInsulationResistance, value, () => TestItemOfInsulationResistance); }
        }

        public TestResultItemWithBool TestItemOfInsulationStrength
        {
            get { return _TestItemOfInsulationStrength; }
            set { SetPropertyValue(ref _TestItemOfInsulationStrength, value, () => TestItemOfInsulationStrength); }
        }

        public string DescriptionOfTemperatureTiseAndFall
        {
            get { return _DescriptionOfTemperatureTiseAndFall; }
            set { SetPropertyValue(ref _DescriptionOfTemperatureTiseAndFall, value, () => DescriptionOfTemperatureTiseAndFall); }
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// Existing items are reused and only created when null, so calling this again keeps any
        /// data they already hold.
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<TestConfiguration.CalibrationItem> calItemsSetting)
        {
            // Narrows the incoming settings through the base helper; each item below takes its
            // entry by matching Code, or null from FirstOrDefault when no entry matches.
            ObservableCollection<TestConfiguration.CalibrationItem> currentCalItemSetting = GetCurrentCalItemsSetting(calItemsSetting);

            #region 外観检查
            if (TestItemOfAppearanceCheck == null)
                TestItemOfAppearanceCheck = new TestResultItemWithBool("AppearanceCheck");
            TestItemOfAppearanceCheck.Initialize(currentCalItemSetting.Where(t => t.Code == TestItemOfAppearanceCheck.CalibrationItemCode).FirstOrDefault());
            #endregion

            #region 回差误差
            if (TestItemOfIndicator == null)
                TestItemOfIndicator = new JJF1183_2007_IndicatorTestDataItem(this);

            // For a checked indicator, the sub-items are only filled in when missing, so the
            // round-trip and group rules below apply only when each sub-item is first created.
            if (TestItemOfIndicator.IsCheck)
            {
                if (TestItemOfIndicator.TestItemOfReadingError == null)
                    TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError") { IsCheck = true, TestItemStatus = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.InCalibration };

                if (TestItemOfIndicator.TestItemOfHysteresisError == null)
                {
                    // Hysteresis error is checked only for round-trip calibrations; otherwise the
                    // sub-item is still created but left unchecked.
                    if (IsRoundTrip)
                        TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError") { IsCheck = true, TestItemStatus = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.InCalibration };
                    else
                        TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                }

                if (TestItemOfIndicator.TestItemOfDataDifference == null)
                {
                    // Data difference needs more than one group, e.g. Groups = 2 gives a checked
                    // sub-item and Groups = 1 an unchecked one.
                    if (TestItemOfIndicator.CalibrationItemProfile.Groups > 1)
                        TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference") { IsCheck = true, TestItemStatus = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.InCalibration };
                    else
                        TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference");
                }
            }
            else
            {
                // When the indicator is unchecked, all three sub-items are replaced by fresh
                // unchecked ones, discarding whatever they held.
                TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError");
                TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference");
            }
            #endregion

            #region 绝缘电阻检查
            if (TestItemOfInsulationResistance == null)
                TestItemOfInsulationResistance = new TestResultItemWithValue("InsulationResistance", "MΩ", 21, GudgeInsulationResistance);
            TestItemOfInsulationResistance.Initialize(currentCalItemSetting.Where(t => t.Code == TestItemOfInsulationResistance.CalibrationItemCode).FirstOrDefault());
            #endregion

            #region 绝缘强度检查
            if (TestItemOfInsulationStrength == null)
                TestItemOfInsulationStrength = new TestResultItemWithBool("InsulationStrength");
            TestItemOfInsulationStrength.Initialize(currentCalItemSetting.Where(t => t.Code == TestItemOfInsulationStrength.CalibrationItemCode).FirstOrDefault());
            #endregion
        }

        /// <summary>
        /// Only a TemperatureTransmitterInfo UUT sets the output-signal unit; other UUT types keep
        /// whatever DUTOutputSingalUnit held.
        /// </summary>
        public override void Initialize()
        {
            // 输出类型
            if (UUTInfo is TemperatureTransmitterInfo)
            {
                var temperatureTransmitter = UUTInfo as TemperatureTransmitterInfo;
                // The parsed unit is later read back as DUTOutputSingalUnitString in
                // GetUncertaintyRepEData to read UUT electrical readings.
                DUTOutputSingalUnit = Selbera.Domain.Unit.Parse(temperatureTransmitter.OutputSignal.Unit);
            }

            InitializeDecimalDigits();
        }

        /// <summary>
        /// A null profile is ignored, leaving both Profile and the indicator's set-up unchanged.
        /// </summary>
        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            if (profile == null)
                return;

            this.Profile = profile;

            if (TestItemOfIndicator != null)
                TestItemOfIndicator.Initialize(profile);
        }

        /// <summary>
        /// Like InitilizeProfile, but hands the temperature profile to the indicator's Update
        /// instead of its Initialize.
        /// </summary>
        public override void UpdateProfile(Profiles.Temperature.TemperatureCalibrationProfile profile)
        {
            if (profile == null)
                return;

            this.Profile = profile;

            if (TestItemOfIndicator != null)
                TestItemOfIndicator.Update(profile);
        }

        public override void InitializeDecimalDigits()
        {
            if (UUTInfo is TemperatureTransmitterInfo)
            {
                var temperatureTransmitter = UUTInfo as TemperatureTransmitterInfo;
                // Electric-signal data takes its digits from ElectricalResolution, otherwise from
                // Resolution; UUTDecimalDigits_T always uses Resolution.
                UUTDecimalDigits = temperatureTransmitter.IsElectricSignalData ? (int)temperatureTransmitter.ElectricalResolution : (int)temperatureTransmitter.Resolution;
                UUTDecimalDigits_T = (int)temperatureTransmitter.Resolution;
            }
            else
                return;

            TestItemOfIndicator.InitializeDecimalDigits();
        }

        /// <summary>
        /// Returns true and sets TestResult to Pass only when every item in TestItems is Pass or
        /// NotCalibration.
        /// </summary>
        public override bool Calculate()
        {
            StringBuilder failStringBuilder = new StringBuilder();

            // Resets TestResult and NoPassContent, and the indicator's results if it is checked,
            // so earlier results cannot leak into this run.
            ClearResultData();

            // Each item that did not pass adds one line made of a localized message and that
            // item's AdditionalNote, in the fixed order appearance, indicator, resistance,
            // strength.
            if (TestItemOfAppearanceCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                failStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED") + TestItemOfAppearanceCheck.AdditionalNote);
            }

            // The indicator appends its own failure lines to the same builder and sets its own
            // status before the pass check reads it.
            TestItemOfIndicator.Calculate(failStringBuilder);

            if (TestItemOfInsulationResistance.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                failStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTEDRESUNQUALIFIED") + TestItemOfInsulationResistance.AdditionalNote);
            }

            if (TestItemOfInsulationStrength.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                failStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSULATIONSTRENGTHUNQUALIFIED") + TestItemOfInsulationStrength.AdditionalNote);
            }

            NoPassContent = failStringBuilder.ToString();

            // An InCalibration item fails the check, so an item left without a verdict gives
            // UnPass. With the fixed one-item list, only the indicator decides.
            bool pass = TestItems.All(t => (t.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration));
            if (pass)
            {
                TestResult = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestResult = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.UnPass;
            }

            return pass;
        }

        /// <summary>
        /// Runs only the indicator's calculation into the caller's builder; unlike Calculate it
        /// leaves TestResult and NoPassContent unchanged.
        /// </summary>
        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            TestItemOfIndicator.Calculate(noPassContentStringBuilder);
            return (TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.Pass || TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
        }

        /// <summary>
        /// Clear calls the indicator's ClearData, while ClearResultData calls only ClearResultData;
        /// both skip an unchecked indicator.
        /// </summary>
        public override void Clear()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;

            if(TestItemOfIndicator != null && TestItemOfIndicator.IsCheck)
            {
                TestItemOfIndicator.ClearData();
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
        }

        /// <summary>
        /// False when every item is NotCalibration, since then nothing was measured.
        /// </summary>
        public override bool IsValidData()
        {
            if (TestItems.All(t => (t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration)))
                return false;

            // When GetIsVisualTestItemPass returns false, the data counts as valid without asking
            // the indicator.
            if (!GetIsVisualTestItemPass())
                return true;

            // Otherwise validity rests on the indicator's own set-point data check.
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

            // The indicator maps its data with this instance passed in, after the base mapping has
            // run.
            TestItemOfIndicator.DataMapping(this);
        }

        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            // After the base update, each round-trip set-point entry of a checked indicator is
            // linked back to this test data; null set points and null round-trip lists are
            // skipped.
            base.UpdateAllSetPointDataReferenceToTestData();

            if (TestItemOfIndicator.IsCheck && TestItemOfIndicator.SetPointDatas != null)
            {
                foreach (var setPoint in TestItemOfIndicator.SetPointDatas)
                {
                    if (setPoint != null && setPoint.RoundTripSetPointData != null)
                    {
                        foreach (var setPointData in setPoint.RoundTripSetPointData)
                        {
                            UpdateSetPointDataReferenceToTestData(setPointData);
                        }
                    }
                }
            }
        }
        #endregion

        #region 私有方法
        #region 判定
        /// <summary>
        /// Pass when the value is 20 or more, e.g. 20 and 25 pass, 19.5 fails.
        /// </summary>
        private bool GudgeInsulationResistance(double value)
        {
            return value >= 20;
        }
        #endregion
        #endregion

        #region 不确定度相关
        /// <summary>
        /// 获取当前[重复性的得分值]
        /// 添加重复性数据时调用
        /// </summary>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // Forwards to the base overload with the indicator as data source; setpointIndex is
            // not passed on.
            return GetIndicationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfIndicator);
        }
        #region GetUncertaintyRepTData
        /// <summary>
        /// 取得当前"传感器类型"重复性数据(tII)
        /// </summary>
        protected override void GetUncertaintyRepTData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Selbera.Domain.Unit targetUnit)
        {
            // The source ID selects UUT readings (FromData) or reference readings (FromRefData);
            // any other source adds nothing to Datas.
            TypeAComponentDataSource temperatureValueDataSource = TypeAComponentDataSource.Parse(dataSourceTypeID);

            if (temperatureValueDataSource == TypeAComponentDataSource.FromData)
                (setPointData as TemperatureTransmitterSetPointData).UUTData.All(t =>
                {
                    try
                    {
                        // Readings are parsed in the set point's temperature unit and converted to
                        // targetUnit, e.g. a reading taken in one temperature unit arrives in
                        // Datas in targetUnit.
                        Datas.Add(new SetPointDataValue
                                                {
                                                    DecimalDigits = t.DecimalDigits,
                                                    Value = (Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit)).Value
                                                });
                    }
                    catch
                    {
                        // If parsing or conversion throws, the raw reading is added unconverted
                        // with its decimal digits, so one bad reading never drops an entry.
                        Datas.Add(new SetPointDataValue
                                                {
                                                    DecimalDigits = t.DecimalDigits,
                                                    Value = t.Value
                                                });
                    }

                    return true;
                });
            else if (temperatureValueDataSource == TypeAComponentDataSource.FromRefData)
                (setPointData as TemperatureTransmitterSetPointData).RefData.All(t =>
                {
                    try
                    {
                        Datas.Add(new SetPointDataValue
                                                {
                                                    DecimalDigits = t.DecimalDigits,
                                                    Value = (Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit)).Value
                                                });
                    }
                    catch
                    {
                        Datas.Add(new SetPointDataValue
                                                {
                                                    DecimalDigits = t.DecimalDigits,
                                                    Value = t.Value
                                                });
                    }

                    return true;
                });
        }

        /// <summary>
        /// 取得当前"电压毫伏类型"重复性数据(tII)
        /// </summary>
        protected override void GetUncertaintyRepEData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Selbera.Domain.Unit targetUnit)
        {
            // Same selection as GetUncertaintyRepTData, but the readings here are electrical
            // values rather than temperatures.
            TypeAComponentDataSource temperatureValueDataSource = TypeAComponentDataSource.Parse(dataSourceTypeID);

            if (temperatureValueDataSource == TypeAComponentDataSource.FromData)
                (setPointData as TemperatureTransmitterSetPointData).UUTData.All(t =>
                {
                    try
                    {
                        // UUT electrical readings are read in the output-signal unit that
                        // Initialize parsed from the transmitter info.
                        Datas.Add(new SetPointDataValue
                                                {
                                                    DecimalDigits = t.DecimalDigits,
                                                    Value = (Selbera.Domain.PhysicalQuantity.Parse(t.Value, DUTOutputSingalUnitString).ToUnit(targetUnit)).Value
                                                });
                    }
                    catch
                    {
                        // A reading that fails to parse or convert is kept as its raw value.
                        Datas.Add(new SetPointDataValue
                                                {
                                                    DecimalDigits = t.DecimalDigits,
                                                    Value = t.Value
                                                });
                    }

                    return true;
                });
            else if (temperatureValueDataSource == TypeAComponentDataSource.FromRefData)
                (setPointData as TemperatureTransmitterSetPointData).RefData.All(t =>
                {
                    try
                    {
                        // Reference electrical readings are read in the set point's nominal
                        // reference unit instead of the UUT's output unit.
                        Datas.Add(new SetPointDataValue
                                                {
                                                    DecimalDigits = t.DecimalDigits,
                                                    Value = (Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.NominalRefEValueUnitString).ToUnit(targetUnit)).Value
                                                });
                    }
                    catch
                    {
                        // As above, a failed conversion keeps the raw reference value so the count
                        // of entries matches the readings.
                        Datas.Add(new SetPointDataValue
                                                {
                                                    DecimalDigits = t.DecimalDigits,
                                                    Value = t.Value
                                                });
                    }

                    return true;
                });
        }
        #endregion
        #endregion
    }
}
