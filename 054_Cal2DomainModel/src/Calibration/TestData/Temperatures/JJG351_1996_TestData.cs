/*
 * Holds the results of a temperature calibration with two test items, an appearance check with a
 * boolean result and an indicator item, and the UUT info is expected to be a CheapMetalTCInfo. The
 * constructor builds the items from the calibration item settings and then sets the decimal
 * digits. Calculate clears old results, has each item add its failure text to one shared builder,
 * and then derives the overall TestResult from the item statuses. The uncertainty helpers collect
 * repeatability readings from thermocouple set-point data, converting each reading to a target
 * unit and keeping the raw reading when conversion fails.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.MetrologyBase;
using System.Text;
using PhysicalQuantity = Selbera.Domain.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    /// <summary>
    /// Temperature test data whose TestItems are the appearance check and the indicator item; the
    /// indicator item carries reading, hysteresis and data-difference sub-results and the set-point
    /// data used for uncertainty.
    /// </summary>
    [Serializable]
    public class JJG351_1996_TestData : TemperatureTestData
    {
        #region * 构造函数 *
        public JJG351_1996_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            // Items must exist before Initialize runs, because InitializeDecimalDigits calls into
            // TestItemOfIndicator and would hit a null item otherwise.
            InitialCalibrationItems(calItemsSetting);

            Initialize();
        }
        #endregion

        #region * public override ObservableCollection<TestItemBase> TestItems *
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                // A new collection is built on every read, always in the order appearance check
                // then indicator, so adding to the returned collection changes nothing here;
                // Calculate and IsValidData judge the record from it.
                return new ObservableCollection<TestItemBase>()
                {
                    TestItemOfAppearanceCheck,
                    TestItemOfIndicator
                };
            }
        }
        #endregion
        #region * public override ObservableCollection<TestItemBase> VisualTestItems *
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                // Only the appearance check is a visual item; the indicator is left out.
                return new ObservableCollection<TestItemBase>()
                {
                    TestItemOfAppearanceCheck
                };
            }
        }
        #endregion

        #region TestItemOfAppearanceCheck
        /// <summary>
        /// 外观核查
        /// </summary>
        private TestResultItemWithBool _TestItemOfAppearanceCheck;
        /// <summary>
        /// 外观核查
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set
            {
                SetPropertyValue(ref _TestItemOfAppearanceCheck, value, () => TestItemOfAppearanceCheck);
            }
        }
        #endregion
        #region TestItemOfIndicator
        private Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures.JJG351_1996_IndicatorTestDataItem _TestItemOfIndicator;
        public Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures.JJG351_1996_IndicatorTestDataItem TestItemOfIndicator
        {
            get { return _TestItemOfIndicator; }
            set
            {
                SetPropertyValue(ref _TestItemOfIndicator, value, () => TestItemOfIndicator);
            }
        }
        #endregion

        #region * void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting) *
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Every lookup below uses this filtered list from GetCurrentCalItemsSetting, not the
            // raw settings passed in.
            ObservableCollection<CalibrationItem> currentCalItemsSetting = GetCurrentCalItemsSetting(calItemsSetting);

            // Created only when absent, so calling this again keeps the existing item and its
            // data; Initialize gets the setting whose Code matches the item's code, or null when
            // none matches.
            if (TestItemOfAppearanceCheck == null) TestItemOfAppearanceCheck = new TestResultItemWithBool("AppearanceCheck");
            TestItemOfAppearanceCheck.Initialize(currentCalItemsSetting.Where(t => t.Code == TestItemOfAppearanceCheck.CalibrationItemCode).FirstOrDefault());


            // The indicator item receives this test data as its owner.
            if (TestItemOfIndicator == null) TestItemOfIndicator = new JJG351_1996_IndicatorTestDataItem(this);
            // Sub-results are only created for a checked indicator, and each is created only if
            // still null, so existing sub-results are never replaced here.
            if (TestItemOfIndicator.IsCheck)
            {
                // Reading error is always turned on and put into InCalibration when it is first
                // created.
                if (TestItemOfIndicator.TestItemOfReadingError == null)
                {
                    //ReadingError
                    TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError") { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
                }

                // Hysteresis error is only turned on when IsRoundTrip is true; otherwise it is
                // created in its default state and not marked as checked.
                if (TestItemOfIndicator.TestItemOfHysteresisError == null)
                {
                    //回程误差

                    if (IsRoundTrip) TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError") { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
                    else TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                }
                if (TestItemOfIndicator.TestItemOfDataDifference == null)
                {
                    // Data difference needs more than one group: Groups = 2 creates a checked item
                    // in InCalibration, while Groups = 1 creates it in its default state.
                    if (TestItemOfIndicator.CalibrationItemProfile.Groups > 1) TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference") { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
                    else TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference");
                }
            }
        }
        #endregion

        #region * void Initialize() *
        public override void Initialize()
        {
            // Initialization here only sets the decimal digits; the test items were already built
            // by InitialCalibrationItems.
            InitializeDecimalDigits();
        }
        #endregion
        #region * void InitilizeProfile(CalibrationProfileBase profile) *
        public override void InitilizeProfile(Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase profile)
        {
            // A null profile is ignored and the current Profile stays as it was.
            if (profile == null) return;

            Profile = profile;
            // The profile is stored even when the indicator item is missing; only the indicator is
            // passed the profile.
            if (TestItemOfIndicator != null) TestItemOfIndicator.Initialize(profile);

        }
        #endregion
        #region * void UpdateProfile(TemperatureCalibrationProfile profile) *
        public override void UpdateProfile(Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationProfile profile)
        {
            if (profile == null) return;

            Profile = profile;
            // Same flow as InitilizeProfile, but the indicator gets Update rather than Initialize,
            // so its existing data is adjusted instead of being set up again.
            if (TestItemOfIndicator != null) TestItemOfIndicator.Update(profile);
        }
        #endregion
        #region * void InitializeDecimalDigits() *
        public override void InitializeDecimalDigits()
        {
            // With no UUT info the digits keep their current values; otherwise UUTInfo must be a
            // CheapMetalTCInfo, since the result of the cast is used without a check.
            if (UUTInfo == null) return;
            CheapMetalTCInfo uutInfo = UUTInfo as CheapMetalTCInfo;
            // Two separate digit settings: UUTDecimalDigits comes from the electrical resolution
            // and UUTDecimalDigits_T from the temperature resolution.
            UUTDecimalDigits = (int)uutInfo.ElectricalResolution;
            UUTDecimalDigits_T = (int)uutInfo.Resolution;
            // The indicator reads its own digit settings after both values above are set.
            TestItemOfIndicator.InitializeDecimalDigits();
        }
        #endregion

        #region * bool Calculate() *
        public override bool Calculate()
        {
            StringBuilder noPassContentStringBuilder = new StringBuilder();
            // Results are cleared first so that an earlier TestResult or NoPassContent does not
            // survive into this run.
            ClearResultData();

            // A failed appearance check adds a localized line followed by the item's
            // AdditionalNote.
            if (TestItemOfAppearanceCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED") + TestItemOfAppearanceCheck.AdditionalNote);
            }

            // The indicator appends its own failure lines to the same builder, after the
            // appearance line.
            TestItemOfIndicator.Calculate(noPassContentStringBuilder);
            NoPassContent = noPassContentStringBuilder.ToString();

            // Passes only when every item is Pass or NotCalibration; for example, appearance
            // NotCalibration with indicator Pass gives Pass, and any item still InCalibration or
            // UnPass gives UnPass.
            bool isPass = TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);

            if (isPass)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }

            return isPass;
        }
        /// <summary>
        /// 重新计算所有点。返回指示值检定项是否合格
        /// </summary>
        /// <param name="noPassContentStringBuilder"></param>
        /// <returns></returns>
        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            // Only the indicator is recalculated; TestResult and NoPassContent are left alone, and
            // failure text goes to the caller's builder.
            TestItemOfIndicator.Calculate(noPassContentStringBuilder);
            return TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.Pass || TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
        }
        #endregion

        #region * void Clear() *
        public override void Clear()
        {
            // Unlike ClearResultData, the indicator's ClearData is called here; in both methods
            // the appearance check item is left untouched.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;

            if (TestItemOfIndicator != null)
            {
                TestItemOfIndicator.ClearData();
            }
        }
        #endregion

        #region * void ClearResultData() *
        public override void ClearResultData()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;

            if (TestItemOfIndicator != null)
            {
                // Only the indicator's results are reset, so Calculate can run again on the same
                // readings.
                TestItemOfIndicator.ClearResultData();
            }
        }
        #endregion

        #region * void IsValidData() *
        public override bool IsValidData()
        {
            //如果所有的TestItem都没有测试过，数据无效
            if (TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration)) return false;

            // When GetIsVisualTestItemPass returns false, the record counts as valid without
            // checking the indicator data.
            if (!GetIsVisualTestItemPass()) return true;
            // Otherwise the indicator decides, so a record fails this check only through its
            // indicator data or when no item has been tested.
            if (!TestItemOfIndicator.IsValidData()) return false;

            return true;
        }
        #endregion

        #region * void AssignmentData() *
        public override void AssignmentData()
        {
            // Assigning data is handed entirely to the indicator item.
            TestItemOfIndicator.AssignmentData();
        }
        #endregion

        #region * void DataMapping() *
        /// <summary>
        /// 数据映射
        /// </summary>
        public override void DataMapping()
        {
            // Base mapping runs before the indicator maps itself against this test data.
            base.DataMapping();

            TestItemOfIndicator.DataMapping(this);
        }
        #endregion
        #region * void UpdateAllSetPointDataReferenceToTestData() *
        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            // The base class updates its own set-point data first; the loop below then adds the
            // indicator's data.
            base.UpdateAllSetPointDataReferenceToTestData();

            //指示值
            #region TestItemOfIndicator

            if (TestItemOfIndicator.IsCheck && TestItemOfIndicator.SetPointDatas != null)
            {
                // Only the round-trip set-point data inside each final result is linked back to
                // this test data; null entries are skipped, and nothing happens when the indicator
                // is unchecked or has no set points.
                foreach (TemperatureDUTSetPointDataFinalResultBase SD in TestItemOfIndicator.SetPointDatas)
                {
                    if (SD != null && SD.RoundTripSetPointData != null)
                    {
                        foreach (TemperatureDUTRoundTripSetPointDataBase sd in SD.RoundTripSetPointData)
                        {
                            UpdateSetPointDataReferenceToTestData(sd);
                        }
                    }
                }

            }
            #endregion
        }
        #endregion

        #region GetRepeatabiletyData
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // setpointIndex is not passed on; the base overload searches the indicator item by set
            // point, units and data source.
            return GetIndicationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfIndicator);
        }
        #endregion
        #region GetUncertaintyRepTData
        protected override void GetUncertaintyRepTData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        {

            // Only FromData (UUT readings) and FromRefData (reference readings) fill Datas; any
            // other source adds nothing.
            TypeAComponentDataSource currDt = TypeAComponentDataSource.Parse(dataSourceTypeID);
            if (currDt == TypeAComponentDataSource.FromData)
            {
                (setPointData as TCSetPointDataBase).UUTTemperatureData.All(t =>
                {
                    // All is used as a loop: the lambda always returns true, so every reading is
                    // visited; setPointData is expected to be a TCSetPointDataBase.
                    try
                    {
                        // The reading is parsed in the set point's temperature unit and converted
                        // to targetUnit before its value is stored.
                        Datas.Add(new SetPointDataValue
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value
                        });
                    }
                    catch
                    {
                        // If parsing or conversion throws, the reading is stored as it was,
                        // without conversion, so Datas still gets one entry per reading.
                        Datas.Add(new SetPointDataValue
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = t.Value
                        });
                    }
                    return true;
                });
            }
            else if (currDt == TypeAComponentDataSource.FromRefData)
            {
                (setPointData as TCSetPointDataBase).RefTemperatureData.All(t =>
                {
                    try
                    {

                        // Reference temperature readings take the same path as the UUT readings
                        // above, including the set point's temperature unit.
                        Datas.Add(new SetPointDataValue
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value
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
        }
        #endregion
        #region GetUncertaintyRepEData
        protected override void GetUncertaintyRepEData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        {
            // The same two sources as GetUncertaintyRepTData, but using the electrical readings
            // instead of the temperature readings.
            TypeAComponentDataSource currDt = TypeAComponentDataSource.Parse(dataSourceTypeID);

            if (currDt == TypeAComponentDataSource.FromData)
            {
                (setPointData as TCSetPointDataBase).UUTData.All(t =>
                {
                    try
                    {
                        // UUT electrical readings are parsed in DUTOutputSingalUnitString rather
                        // than in the set point's unit.
                        Datas.Add(new SetPointDataValue
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = PhysicalQuantity.Parse(t.Value, DUTOutputSingalUnitString).ToUnit(targetUnit).Value
                        });
                    }
                    catch
                    {
                        // If parsing or conversion fails, the raw reading is kept, so the readings
                        // are never dropped.
                        Datas.Add(new SetPointDataValue
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = t.Value
                        });
                    }
                    return true;
                });
            }
            else if (currDt == TypeAComponentDataSource.FromRefData)
            {
                (setPointData as TCSetPointDataBase).RefData.All(t =>
                {
                    try
                    {
                        // Reference electrical readings are parsed in the set point's
                        // NominalRefEValueUnitString before conversion to targetUnit.
                        Datas.Add(new SetPointDataValue
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = PhysicalQuantity.Parse(t.Value, setPointData.NominalRefEValueUnitString).ToUnit(targetUnit).Value
                        });
                    }
                    catch
                    {
                        // On failure the unconverted reading is added, which keeps one entry per
                        // reading in Datas.
                        Datas.Add(new SetPointDataValue
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = t.Value
                        });
                    }
                    return true;
                });
            }
        }
        #endregion

    }
}
