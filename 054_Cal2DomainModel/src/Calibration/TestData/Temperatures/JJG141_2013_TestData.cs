/*
 * Holds and evaluates the calibration record for a noble-metal thermocouple. The record has an
 * appearance check, an electrode diameter check and an indicator item that owns the set-point
 * readings. The constructor builds any missing items from the calibration item settings and then
 * sets decimal digits from the UUT info; that order matters because the digit setup calls into the
 * indicator item. Calculate resets results, gathers failure text from the two visual items, lets
 * the indicator item judge its set points, rebuilds the indexing table from the set-point
 * averages, and then derives TestResult from all items. The uncertainty overrides copy repeated
 * readings from a set point into a target unit for Type A evaluation.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Collections.ObjectModel;

using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;

using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    /// <summary>
    /// JJG141-2013 检定数据
    /// </summary>
    [Serializable]
    public class JJG141_2013_TestData : TemperatureTestData
    {
        /// <summary>
        /// Appearance item. Calculate reports its UnPass status in the failure text, and
        /// IsValidData treats it as one of the visual items.
        /// </summary>
        private TestResultItemWithBool _TestItemOfAppearanceCheck;
        ///<summary>
        ///被校工件外观和功能检查
        ///</summary>
        public TestResultItemWithBool TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set { SetPropertyValue(ref _TestItemOfAppearanceCheck, value, ()=> TestItemOfAppearanceCheck); }
        }

        /// <summary>
        /// Diameter item. It is built in millimetres from the UUT's TCDiameter and judged by
        /// JudgeElectrodeDiameter.
        /// </summary>
        private TestResultItemWithValue _TestItemOfElectrodeDiameter;
        ///<summary>
        ///被校工件电极直径检查
        ///</summary>
        public TestResultItemWithValue TestItemOfElectrodeDiameter
        {
            get { return _TestItemOfElectrodeDiameter; }
            set { SetPropertyValue(ref _TestItemOfElectrodeDiameter, value, () => TestItemOfElectrodeDiameter); }
        }

        /// <summary>
        /// Inclusive bounds used by JudgeElectrodeDiameter, so any value from 0.485 to 0.5 passes.
        /// For example, 0.49 passes, while 0.48 and 0.51 fail.
        /// </summary>
        private const double TOLERANCE_OF_ELECTRODE_DIAMETERITEM_VALUE_UP = 0.5;
        private const double TOLERANCE_OF_ELECTRODE_DIAMETERITEM_VALUE_DOWN = 0.485;

        /// <summary>
        /// Indicator item. It holds the set-point data plus the reading, hysteresis and
        /// data-difference sub-items, and most calculation is delegated to it.
        /// </summary>
        private JJG141_2013_IndicatorTestDataItem _TestItemOfIndicator;
        /// <summary>
        /// 热电偶示值数据
        /// </summary>
        public JJG141_2013_IndicatorTestDataItem TestItemOfIndicator
        {
            get { return _TestItemOfIndicator; }
            set { SetPropertyValue(ref _TestItemOfIndicator, value, () => TestItemOfIndicator); }
        }

        /// <summary>
        /// Table of fixed temperatures with their derived electrical values. CalIndexingPoints
        /// replaces it with a new collection on every Calculate, so any edits made between runs are
        /// lost.
        /// </summary>
        private ObservableCollection<SetPointIndexingDataValue> _IndexingPoints;
        public ObservableCollection<SetPointIndexingDataValue> IndexingPoints
        {
            get { return _IndexingPoints; }
            set { SetPropertyValue(ref _IndexingPoints, value, () => IndexingPoints); }
        }
        
        /// <summary>
        /// The base constructor must store uutInfo and the profile before InitialCalibrationItems
        /// runs, because that method reads UUTInfo for the diameter item. Initialize runs last
        /// because its digit setup calls into TestItemOfIndicator.
        /// </summary>
        public JJG141_2013_TestData(Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo uutInfo, CalibrationProfileBase profile,
            ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationItem> calItemsSetting)
            : base(uutInfo,profile)
        {
            InitialCalibrationItems(calItemsSetting);
            Initialize();
        }

        /// <summary>
        /// Returns a new collection on every get, holding all three items. Calculate and
        /// IsValidData judge the record through this list, so an item missing here would not affect
        /// the overall result.
        /// </summary>
        public override System.Collections.ObjectModel.ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>() { TestItemOfAppearanceCheck, TestItemOfElectrodeDiameter, TestItemOfIndicator };
            }
        }
        /// <summary>
        /// Holds only the two visual items; the indicator item is left out.
        /// </summary>
        public override System.Collections.ObjectModel.ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>() { TestItemOfAppearanceCheck, TestItemOfElectrodeDiameter };
            }
        }
        /// <summary>
        /// Creates only the items that are still null, so items that already exist keep their data
        /// but are re-initialized with the setting whose Code matches their item code. When no
        /// setting matches, FirstOrDefault passes null to Initialize.
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationItem> calItemsSetting)
        {
            //取校准项目配置数据
            ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationItem> CurrentCalItemsSetting = GetCurrentCalItemsSetting(calItemsSetting);

            if (TestItemOfAppearanceCheck == null) TestItemOfAppearanceCheck = new TestResultItemWithBool("AppearanceCheck");
            TestItemOfAppearanceCheck.Initialize(CurrentCalItemsSetting.Where(t => t.Code == TestItemOfAppearanceCheck.CalibrationItemCode).FirstOrDefault());

            if (TestItemOfElectrodeDiameter == null)
            {
                TestItemOfElectrodeDiameter = new TestResultItemWithValue("ElectrodeDiameter", "mm", (UUTInfo as NobleMetalTCInfo).TCDiameter,new TestResultItemWithValue.JudgeDelegate(JudgeElectrodeDiameter));
            }
            TestItemOfElectrodeDiameter.Initialize(CurrentCalItemsSetting.Where(t => t.Code == TestItemOfElectrodeDiameter.CalibrationItemCode).FirstOrDefault());

            if (TestItemOfIndicator == null) TestItemOfIndicator = new JJG141_2013_IndicatorTestDataItem(this);
            // The sub-items are created only while the indicator is checked. Hysteresis is checked
            // only for round-trip runs. Data difference is checked only when the profile has more
            // than one group: with Groups 2 it is created checked, and with Groups 1 it is created
            // unchecked.
            if (TestItemOfIndicator.IsCheck)
            {
                if (TestItemOfIndicator.TestItemOfReadingError == null) TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError") { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
                if (TestItemOfIndicator.TestItemOfHysteresisError == null)
                {
                    if (this.IsRoundTrip)
                        TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError") { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
                    else
                        TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                }
                if (TestItemOfIndicator.TestItemOfDataDifference == null)
                {
                    if (TestItemOfIndicator.CalibrationItemProfile.Groups > 1)
                        TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference") { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
                    else
                        TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference");
                }
            }
        }

        public override void Initialize()
        {
            InitializeDecimalDigits();
        }

        #region Profile
        /// <summary>
        /// Creates the indicator item if needed, so the profile can be initialized before the
        /// calibration items exist.
        /// </summary>
        public override void InitilizeProfile()
        {
            if (TestItemOfIndicator == null) TestItemOfIndicator = new JJG141_2013_IndicatorTestDataItem(this);
            TestItemOfIndicator.InitializeProfile();
        }

        /// <summary>
        /// A null profile is ignored. Otherwise the profile is stored first, then passed to the
        /// indicator item if that item exists.
        /// </summary>
        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            if (profile == null) return;

            Profile = profile;
            if (TestItemOfIndicator != null) TestItemOfIndicator.Initialize(profile);
        }

        /// <summary>
        /// Like InitilizeProfile(profile), but calls the indicator's Update instead of its
        /// Initialize.
        /// </summary>
        public override void UpdateProfile(TemperatureCalibrationProfile profile)
        {
            if (profile == null) return;

            this.Profile = profile;

            if (TestItemOfIndicator != null) TestItemOfIndicator.Update(profile);
        }
        #endregion
        #region DecimalDigits
        /// <summary>
        /// When UUTInfo is null, nothing is set, including the indicator's digits. Otherwise the
        /// resolutions are truncated to int, so a resolution of 3.0 gives 3 digits. The electrical
        /// digits go to UUTDecimalDigits and the temperature digits go to UUTDecimalDigits_T.
        /// </summary>
        public override void InitializeDecimalDigits()
        {
            if (this.UUTInfo == null) return;

            var uutInfo = this.UUTInfo as NobleMetalTCInfo;

            this.UUTDecimalDigits = (int)(uutInfo).ElectricalResolution;
            this.UUTDecimalDigits_T = (int)(uutInfo).Resolution;

            this.TestItemOfIndicator.InitializeDecimalDigits();
        }
        #endregion

        /// <summary>
        /// Builds fourteen points, from 300 to 1600 in steps of 100. Each point uses the unit of
        /// the UUT measure range and the temperature decimal digits.
        /// </summary>
        private void InitalizeIndexingPoints()
        {
            double[] DefaultSetPoints = new double[] { 
                300.0,400.0,500.0,600.0,700.0,800.0,900.0,1000.0,1100.0,1200.0,1300.0,1400.0,1500.0,1600.0
            };
            var uutInfo = this.UUTInfo as NobleMetalTCInfo;
            string unit = uutInfo.MeasureRange.Unit.ToString();

            IndexingPoints = new ObservableCollection<SetPointIndexingDataValue>();
            DefaultSetPoints.ToList().ForEach(t =>
            {
                IndexingPoints.Add(new SetPointIndexingDataValue(t, unit, UUTDecimalDigits_T));
            });
        }

        #region Calculate
        /// <summary>
        /// The order matters here. ClearResultData must run first so that old failure text and
        /// status do not carry over, and the indexing points need the averages that the indicator
        /// item computes.
        /// </summary>
        public override bool Calculate()
        {
            StringBuilder noPassContentStringBuilder = new StringBuilder();

            ClearResultData();

            if (TestItemOfAppearanceCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED") + TestItemOfAppearanceCheck.AdditionalNote);
            }
            if (TestItemOfElectrodeDiameter.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ELECTRODE_DIAMETER_UNQUALIFIED") + TestItemOfElectrodeDiameter.AdditionalNote);
            }
            // The indicator item appends its own failure lines to the same builder before
            // NoPassContent is set.
            TestItemOfIndicator.Calculate(noPassContentStringBuilder);
            //计算指定数据
            CalIndexingPoints();
            NoPassContent = noPassContentStringBuilder.ToString();

            // The record passes only if every item is Pass or NotCalibration. Any item still
            // InCalibration or UnPass makes the record fail.
            bool result = TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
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
        /// Serves as the JudgeDelegate of the diameter item; the value is compared in millimetres.
        /// </summary>
        private bool JudgeElectrodeDiameter(double value)
        {
            return value <= TOLERANCE_OF_ELECTRODE_DIAMETERITEM_VALUE_UP && value >= TOLERANCE_OF_ELECTRODE_DIAMETERITEM_VALUE_DOWN;
        }

        /// <summary>
        /// Recalculates only the indicator item. TestResult is left InCalibration, and the boolean
        /// return value carries the indicator's outcome instead.
        /// </summary>
        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.TestItemOfIndicator.Calculate(noPassContentStringBuilder);
            return this.TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.Pass || this.TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
        }

        /// <summary>
        /// Resets the overall result and the failure text. It clears indicator data only when the
        /// indicator is checked; an unchecked indicator is left as it is.
        /// </summary>
        public override void Clear()
        {
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = string.Empty;

            if (TestItemOfIndicator != null && TestItemOfIndicator.IsCheck)
            {
                TestItemOfIndicator.ClearData();
            }
        }

        /// <summary>
        /// Same guard as Clear, but it calls the indicator's ClearResultData instead of ClearData.
        /// </summary>
        public override void ClearResultData()
        {
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = string.Empty;

            if (TestItemOfIndicator != null && TestItemOfIndicator.IsCheck)
            {
                TestItemOfIndicator.ClearResultData();
            }
        }

        /// <summary>
        /// Returns false when no item needs calibration. Returns true as soon as a visual item
        /// fails, without checking the indicator readings. Otherwise the indicator's own validity
        /// check decides the result.
        /// </summary>
        public override bool IsValidData()
        {
            //判断是否所有项目不需校准
            if (TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration))
                return false;
            //未通过目测，直接更改状态
            if (!GetIsVisualTestItemPass()) return true;

            //热电偶    
            if (!TestItemOfIndicator.IsValidData())
                return false;

            return true;
        }

        /// <summary>
        /// All assignment work is delegated to the indicator item.
        /// </summary>
        public override void AssignmentData()
        {
            TestItemOfIndicator.AssignmentData();
        }
        #endregion

        #region DataMapping
        /// <summary>
        /// The base mapping runs before the indicator maps itself against this record.
        /// </summary>
        public override void DataMapping()
        {
            base.DataMapping();

            TestItemOfIndicator.DataMapping(this);
        }
        #endregion

        #region 不确定度
        //update
        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            // After the base update, every round-trip entry under each indicator set point
            // receives the record reference. Null set points and null round-trip lists are
            // skipped, and nothing is done when the indicator is unchecked.
            base.UpdateAllSetPointDataReferenceToTestData();
            if (TestItemOfIndicator.IsCheck && TestItemOfIndicator.SetPointDatas != null)
            {
                foreach (TemperatureDUTSetPointDataFinalResultBase setPoint in TestItemOfIndicator.SetPointDatas)
                {
                    if (setPoint != null && setPoint.RoundTripSetPointData != null)
                    {
                        foreach (TemperatureDUTRoundTripSetPointDataBase roundTrip in setPoint.RoundTripSetPointData)
                        {
                            UpdateSetPointDataReferenceToTestData(roundTrip);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Forwards to the base overload, using the indicator item as the data source.
        /// </summary>
        public override System.Collections.ObjectModel.ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            return GetIndicationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfIndicator);
        }

        /// <summary>
        /// The data source ID selects either the UUT or the reference temperature readings; any
        /// other source adds nothing. Each reading is parsed in the set point's unit and converted
        /// to targetUnit. If parsing or conversion throws, the raw value is added instead, so Datas
        /// always receives one entry per reading. The lambda always returns true, so All visits
        /// every reading.
        /// </summary>
        protected override void GetUncertaintyRepTData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Selbera.Domain.Unit targetUnit)
        {
            var source = TypeAComponentDataSource.Parse(dataSourceTypeID);
            if (source == TypeAComponentDataSource.FromData)
            {
                (setPointData as TCSetPointDataBase).UUTTemperatureData.All(t =>
                {
                    try
                    {
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value });
                    }
                    catch
                    {
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }

                    return true;
                });
            }
            else if (source == TypeAComponentDataSource.FromRefData)
            {
                (setPointData as TCSetPointDataBase).RefTemperatureData.All(t =>
                {
                    try
                    {
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value });
                    }
                    catch
                    {
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }

                    return true;
                });
            }
        }

        /// <summary>
        /// Works the same way for electrical readings. UUT readings are parsed in
        /// DUTOutputSingalUnitString, and reference readings in NominalRefEValueUnitString.
        /// </summary>
        protected override void GetUncertaintyRepEData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Selbera.Domain.Unit targetUnit)
        {
            var source = TypeAComponentDataSource.Parse(dataSourceTypeID);

            if (source == TypeAComponentDataSource.FromData)
            {
                (setPointData as TCSetPointDataBase).UUTData.All(t =>
                {
                    try
                    {
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, this.DUTOutputSingalUnitString).ToUnit(targetUnit).Value });
                    }
                    catch
                    {
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }

                    return true;
                });
            }
            else if (source == TypeAComponentDataSource.FromRefData)
            {
                (setPointData as TCSetPointDataBase).RefData.All(t =>
                {
                    try
                    {
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.NominalRefEValueUnitString).ToUnit(targetUnit).Value });
                    }
                    catch
                    {
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }

                    return true;
                });
            }
        }
        #endregion

        /// <summary>
        /// The indexing table is always rebuilt first. Its electrical values and corrections are
        /// filled in only when the branch for the UUT's type ID succeeds; otherwise each point
        /// keeps just its set point, unit and digits.
        /// </summary>
        private void CalIndexingPoints()
        {
            InitalizeIndexingPoints();

            if (this.UUTInfo.SubUUTType.UUTTypeID == 20000001)
            {
                STCTechnicalIndicator stcTs = new STCTechnicalIndicator();
                bool hasCu = false, hasAl = false, hasZn = false;

                // Each set point is sorted into a fixed-point slot by STCTechnicalIndicator, and
                // its average becomes that slot's value. Antimony is recorded, but it is not one
                // of the points required below.
                this.TestItemOfIndicator.SetPointDatas.ToList().ForEach(t =>
                  {
                      if (STCTechnicalIndicator.IsZincPoint(t.TemperatureSetPoint))
                      {
                          stcTs.Zinc = t.Average;
                          hasZn = true;
                      }
                      else if (STCTechnicalIndicator.IsAluminumPoint(t.TemperatureSetPoint))
                      {
                          stcTs.Aluminum = t.Average;
                          hasAl = true;
                      }
                      else if (STCTechnicalIndicator.IsAntimonyPoint(t.TemperatureSetPoint))
                      {
                          stcTs.Antimony = t.Average;
                      }
                      else if (STCTechnicalIndicator.IsCopperPoint(t.TemperatureSetPoint))
                      {
                          stcTs.Copper = t.Average;
                          hasCu = true;
                      }
                  });

                // Only when zinc, aluminum and copper averages are all present is a converter
                // built from them.
                if (hasZn & hasAl & hasCu)
                {
                    var conveter = stcTs.GetConverter();

                    var uutConverter = Cal2.MetrologyBase.Temperatures.Conversions.TSensorConverterHelper.GetTCConversion(20000001);
                    this.IndexingPoints.ToList().ForEach(t =>
                   {
                       // Value is the electrical signal from the fitted converter at the set
                       // point. CorrectionValue is the set point minus the temperature that the
                       // standard conversion gives for that signal. For example, a set point of
                       // 600 that maps back to 599.8 gets a correction of 0.2.
                       t.Value = conveter.TtoE(t.SetPoint);
                       t.DecimalDigits = this.UUTDecimalDigits;
                       t.CorrectionValue = t.SetPoint - uutConverter.EtoT(t.Value);
                       t.EUnit = stcTs.ElectricySignalUnit.ToString();
                   });
                }
            }
            else if (this.UUTInfo.SubUUTType.UUTTypeID == 20000003)
            {
                // This type needs set-point averages at exactly 1100, 1200, 1300, 1400 and 1500.
                // The match uses exact equality on the set point value.
                bool has1500 = false, has1400 = false, has1300 = false, has1200 = false, has1100 = false;
                //计算微分分度
                BTCTechnicalIndicator btcTe = new BTCTechnicalIndicator();

                this.TestItemOfIndicator.SetPointDatas.ToList().ForEach(t =>
                {
                    if (t.TemperatureSetPoint.Value == 1100)
                    {
                        btcTe.C1100 = t.Average;
                        has1100 = true;
                    }
                    else if (t.TemperatureSetPoint.Value == 1200)
                    {
                        btcTe.C1200 = t.Average;
                        has1200 = true;
                    }
                    else if (t.TemperatureSetPoint.Value == 1300)
                    {
                        btcTe.C1300 = t.Average;
                        has1300 = true;
                    }
                    else if (t.TemperatureSetPoint.Value == 1400)
                    {
                        btcTe.C1400 = t.Average;
                        has1400 = true;
                    }
                    else if (t.TemperatureSetPoint.Value == 1500)
                    {
                        btcTe.C1500 = t.Average;
                        has1500 = true;
                    }
                });

                // Indexing values are computed only when all five averages are present, in the
                // same way as in the first branch.
                if (has1100 & has1200 & has1300 & has1400 & has1500)
                {
                    var conveter = btcTe.GetConverter();
                    var uutConverter = Cal2.MetrologyBase.Temperatures.Conversions.TSensorConverterHelper.GetTCConversion(20000003);
                    this.IndexingPoints.ToList().ForEach(t =>
                   {
                       t.Value = conveter.TtoE(t.SetPoint);
                       t.DecimalDigits = this.UUTDecimalDigits;
                       t.CorrectionValue = t.SetPoint - uutConverter.EtoT(t.Value);
                       t.EUnit = btcTe.ElectricySignalUnit.ToString();
                   });
                }
            }
            else
            {
                // Every other type uses the standard conversion for the fixed ID 20000002 only. No
                // correction value is set, and the unit is always "mV".
                var uutConverter = Cal2.MetrologyBase.Temperatures.Conversions.TSensorConverterHelper.GetTCConversion(20000002);
                this.IndexingPoints.ToList().ForEach(t =>
               {
                   t.Value = uutConverter.TtoE(t.SetPoint);
                   t.DecimalDigits = this.UUTDecimalDigits;
                   t.EUnit = "mV";
               });
            }
        }
    }
}
