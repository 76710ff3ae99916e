/*
 * Holds the calibration data for a thermistor thermometer under test. It has an indicator-error
 * item, an insulation-resistance pass/fail item and an NTC coefficient fit made from the set-point
 * results. The constructor runs InitialCalibrationItems and then Initialize, which build the
 * sub-items and a CoefficientCalculator from the unit's technical indicator. Calculate clears old
 * results, notes an insulation failure, runs the indicator calculation, may fit coefficients
 * through NTC_Converter, and then rolls the items up into TestResult. Setting Coefficient rebuilds
 * its display text, and the uncertainty helpers turn UUT or reference readings into Type A
 * repeatability values.
 */
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.MetrologyBase.Temperatures.Conversions.NTC;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    /// <summary>
    /// ThermistorThermometer
    /// </summary>
    [Serializable]
    public class ThermistorThermometerTestData : TemperatureTestData
    {
        /// <summary>
        /// Backing field for TestItemOfIndicator; InitialCalibrationItems creates it when it is
        /// null, and most methods below dereference it without a null check.
        /// </summary>
        private ThermistorThermometerIndicatorTestDataItem _TestItemOfIndicator;

        /// <summary>
        /// 絕緣阻抗
        /// </summary>
        private TestResultItemWithValue _TestItemOfInsulationResistance;
        /// <summary>
        /// 絕緣阻抗
        /// </summary>
        private const double TOLERANCE_OF_ELECTRODE_DIAMETERITEM_VALUE = 100;
        /// <summary>
        /// 係數
        /// </summary>
        [NonSerialized]
        private NTCCoefficientParams _Coefficient;

        /// <summary>
        /// Placeholder text shown while there is no coefficient; the Coefficient setter writes the
        /// same text back when it is given null.
        /// </summary>
        private string _CoefficientString = "---";

        /// <summary>
        /// Fit settings (Steinhart-Hart flag, order, Rn, Tn), created once by
        /// InitializeCoefficientCalculator and read both by the fit and by the Coefficient display
        /// text.
        /// </summary>
        private CoefficientCalculator _NTCCoefficientCalculator;
        /// <summary>
        /// 構造函數
        /// </summary>
        public ThermistorThermometerTestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            // Items are built before Initialize because InitializeDecimalDigits calls
            // TestItemOfIndicator.InitializeDecimalDigits and would fail on a null indicator item.
            InitialCalibrationItems(calItemsSetting);
            // If the indicator item is checked, InitialCalibrationItems has already built the
            // calculator, so the second InitializeCoefficientCalculator call here does nothing.
            Initialize();
        }
        /// <summary>
        /// 所有測試項目
        /// </summary>
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                // A new collection is built on every read, with the indicator item always first
                // and the insulation item added only when it is not null.
                if (TestItemOfInsulationResistance != null)
                    return new ObservableCollection<TestItemBase>()
                {
                  TestItemOfIndicator

                    ,TestItemOfInsulationResistance
                };
                else
                    return new ObservableCollection<TestItemBase>()
                {
                  TestItemOfIndicator              
                };
            }
        }
        /// <summary>
        /// 界面顯示測試項目
        /// </summary>
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                // The visual list leaves out the indicator item, so it holds at most the
                // insulation item.
                if (TestItemOfInsulationResistance != null)
                    return new ObservableCollection<TestItemBase>()
                {                   
                    TestItemOfInsulationResistance
                };
                else
                    return new ObservableCollection<TestItemBase>();
            }
        }
        /// <summary>
        /// 指示誤差
        /// </summary>
        public ThermistorThermometerIndicatorTestDataItem TestItemOfIndicator
        {
            get { return _TestItemOfIndicator; }
            set
            {
                SetPropertyValue(ref _TestItemOfIndicator, value, () => TestItemOfIndicator);
            }
        }
        /// <summary>
        /// 絕緣阻抗
        /// </summary>
        public TestResultItemWithValue TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set
            {
                SetPropertyValue(ref _TestItemOfInsulationResistance, value, () => TestItemOfInsulationResistance);
            }
        }
        /// <summary>
        /// 係數a+bt+ct^2+dt^3
        /// </summary>
        public NTCCoefficientParams Coefficient
        {
            get { return _Coefficient; }
            set
            {
                // The display text is rebuilt only when SetPropertyValue returns true, so
                // assigning the same object again leaves CoefficientString as it is.
                if (SetPropertyValue(ref _Coefficient, value, () => Coefficient))
                {
                    if (value != null)
                    {
                        System.Text.StringBuilder sb = new System.Text.StringBuilder();
                        // Polynomial form writes one "A{Key} = value" line per parameter, with an
                        // exact zero as "0" and other values in exponential "E" format. Entries
                        // are separated by a blank line, and the last entry has no trailing
                        // newline.
                        if (value.IsPolynomial)
                        {
                            for (int i = 0; i < value.Parameters.Count; i++)
                            {
                                String str = (value.Parameters[i].Value == 0 ? "0" : value.Parameters[i].Value.ToString("E"));
                                if (i == value.Parameters.Count - 1)
                                {
                                    sb.Append(String.Format("A{0} = {1}", value.Parameters[i].Key, str));
                                }
                                else
                                {
                                    sb.AppendLine(String.Format("A{0} = {1}", value.Parameters[i].Key, str));
                                    sb.AppendLine();
                                }

                            }
                        }
                        else
                        {
                            // Non-polynomial form shows the reference point Tn in the set-point
                            // unit and Rtn taken from the calculator's Rn. It then shows either
                            // the B-value check or the raw β. UUTInfo must be a
                            // ThermistorThermometerInfo here, or the cast yields null.
                            ThermistorThermometerIndicator indicator = (UUTInfo as ThermistorThermometerInfo).TechnicalIndicator;
                            sb.AppendLine(String.Format("Tn = {0} {1}", NTCCoefficientCalculator.Tn, SetPointUnitString));
                            sb.AppendLine();
                            sb.AppendLine(String.Format("Rtn = {0} Ω", NTCCoefficientCalculator.Rn));
                            sb.AppendLine();
                            if ((UUTInfo as ThermistorThermometerInfo).Accuracy.IsThermistorTestBValue)
                            {
                                sb.Append(String.Format("B = {0}K", value.Beta.ToString("F2")));
                                sb.AppendLine();
                                // The tolerance is BValueTolerance percent of the nominal Bp. For
                                // example, a tolerance of 1 with Bp 3950 gives ±39.50K, and a
                                // fitted Beta of 3970 then shows an error of 20.00K.
                                double tolerance = (UUTInfo as ThermistorThermometerInfo).Accuracy.BValueTolerance * indicator.Bp.Value / 100;
                                double error = value.Beta - indicator.Bp.Value;
                                sb.Append(LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":±" + tolerance.ToString("F2") + "K");
                                sb.AppendLine();
                                sb.Append(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ERROR") + ":" + error.ToString("F2") + "K");
                            }
                            else
                            {
                                // Without the B-value test, β is shown on its own in exponential
                                // format, with no tolerance or error line.
                                sb.Append(String.Format("β = {0}", value.Beta.ToString("E")));
                            }
                        }
                        CoefficientString = sb.ToString();
                    }
                    else
                    {
                        CoefficientString = "---";
                    }
                }
            }
        }

        /// <summary>
        /// 係數顯示文字
        /// </summary>
        public string CoefficientString
        {
            get { return _CoefficientString; }
            set
            {
                SetPropertyValue(ref _CoefficientString, value, () => CoefficientString);
            }
        }


        /// <summary>
        /// Also passed to NTC_Converter.GetCoefficients in CalculateCoefficient, so its Tn, Rn and
        /// polynomial flags decide how the fit is done.
        /// </summary>
        public CoefficientCalculator NTCCoefficientCalculator
        {
            get { return _NTCCoefficientCalculator; }
            set
            {
                SetPropertyValue(ref _NTCCoefficientCalculator, value, () => NTCCoefficientCalculator);
            }
        }

        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Each sub-item below takes the entry whose Code matches its CalibrationItemCode from
            // this filtered setting list.
            var curCalItemsSetting = GetCurrentCalItemsSetting(calItemsSetting);

            #region 絕緣阻抗
            // Insulation resistance is created only once, in MΩ with the 100 threshold and judged
            // by JudgeInsulationResistance. If no setting matches its code, Initialize receives
            // null through FirstOrDefault.
            if (TestItemOfInsulationResistance == null)
                TestItemOfInsulationResistance = new TestResultItemWithValue(
                    "InsulationResistance", "MΩ", TOLERANCE_OF_ELECTRODE_DIAMETERITEM_VALUE,
                    new TestResultItemWithValue.JudgeDelegate(JudgeInsulationResistance));
            TestItemOfInsulationResistance.Initialize(curCalItemsSetting.Where(t => t.Code == TestItemOfInsulationResistance.CalibrationItemCode).FirstOrDefault());
            #endregion
            #region 指示誤差檢測
            // The indicator item is created once with a back-reference to this test data, and an
            // existing one is kept.
            if (TestItemOfIndicator == null)
                TestItemOfIndicator = new ThermistorThermometerIndicatorTestDataItem(this);
            // For a checked indicator, only missing sub-items are created. Reading error is always
            // checked, hysteresis is checked only for round-trip runs, and data difference only
            // when the profile has more than one group. Otherwise these items are created
            // unchecked.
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
                    if (IsRoundTrip)
                    {
                        TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError")
                        {
                            IsCheck = true,
                            TestItemStatus = CalibrationRecordTestItemStatus.InCalibration
                        };
                    }
                    else
                    {
                        TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                    }
                }
                if (TestItemOfIndicator.TestItemOfDataDifference == null)
                {
                    if (TestItemOfIndicator.CalibrationItemProfile.Groups > 1)
                    {
                        TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference")
                        {
                            IsCheck = true,
                            TestItemStatus = CalibrationRecordTestItemStatus.InCalibration
                        };
                    }
                    else
                    {
                        TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference");
                    }

                }
                // Building the calculator here means it exists even when InitialCalibrationItems
                // is called again later; the call does nothing if a calculator is already present.
                InitializeCoefficientCalculator();
            }
            else
            {
                // An unchecked indicator always gets fresh, unchecked sub-items, and any earlier
                // sub-items and their state are discarded.
                TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError");
                TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference");
            }

            #endregion
        }

        public override void Initialize()
        {
            InitializeDecimalDigits();
            InitializeCoefficientCalculator();
        }

        /// <summary>
        /// A null profile is ignored and the current Profile stays; otherwise the indicator item is
        /// re-initialized from the new profile.
        /// </summary>
        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            if (profile == null)
                return;
            Profile = profile;
            if (TestItemOfIndicator != null)
                TestItemOfIndicator.Initialize(profile);
            
        }

        /// <summary>
        /// Same as InitilizeProfile, but the indicator item receives Update instead of Initialize.
        /// </summary>
        public override void UpdateProfile(TemperatureCalibrationProfile profile)
        {
            if (profile == null)
                return;
            Profile = profile;
            if (TestItemOfIndicator != null)
                TestItemOfIndicator.Update(profile);
        }

        /// <summary>
        /// ElectricalResolution goes to UUTDecimalDigits and Resolution to UUTDecimalDigits_T, both
        /// truncated by the int cast. The indicator item must already exist.
        /// </summary>
        public override void InitializeDecimalDigits()
        {
            if (UUTInfo == null)
                return;
            ThermistorThermometerInfo info = (UUTInfo as ThermistorThermometerInfo);
            UUTDecimalDigits = (int)info.ElectricalResolution;
            UUTDecimalDigits_T = (int)info.Resolution;
            TestItemOfIndicator.InitializeDecimalDigits();
        }       

        /// <summary>
        /// The calculator is created only when absent, so an existing calculator keeps its earlier
        /// settings even if the technical indicator changes.
        /// </summary>
        public void InitializeCoefficientCalculator()
        {
            if (UUTInfo == null)
                return;
            if (NTCCoefficientCalculator == null)
            {
                ThermistorThermometerIndicator indicator = (UUTInfo as ThermistorThermometerInfo).TechnicalIndicator;
                NTCCoefficientCalculator = new MetrologyBase.Temperatures.Conversions.NTC.CoefficientCalculator();
                // One flag sets both IsPolynomial and IsSteinhartHart, so the Coefficient setter
                // shows the A-parameter form exactly when the Steinhart-Hart model is used.
                NTCCoefficientCalculator.IsPolynomial = NTCCoefficientCalculator.IsSteinhartHart = indicator.IsSteinhartHart;
                NTCCoefficientCalculator.PolynomialOrder = 3;
                // Rtn is scaled by 1000, so Rtn 10 becomes Rn 10000 and is shown as "Rtn = 10000
                // Ω". A missing Rtn or Tn becomes 0.
                NTCCoefficientCalculator.Rn = (indicator.Rtn.HasValue ? indicator.Rtn.Value : 0) * 1000;
                NTCCoefficientCalculator.Tn = (indicator.Tn.HasValue ? indicator.Tn.Value : 0);

            }
        }
        /// <summary>
        /// 計算數據
        /// </summary>
        public override bool Calculate()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            #region 置空數據
            // Clearing first resets TestResult, NoPassContent and Coefficient, so a skipped or
            // failed fit leaves the coefficient text at "---".
            ClearResultData();
            #endregion

            #region 絕緣阻抗判斷
            if (TestItemOfInsulationResistance != null)
            {
                // A failed insulation check adds the localized message and its AdditionalNote to
                // the text that ends up in NoPassContent.
                if (TestItemOfInsulationResistance.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
                {
                    sb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTED_R_NORMAL_T_UNQUALIFIED") + TestItemOfInsulationResistance.AdditionalNote);
                }
            }
            #endregion
            
            //計算所有指示誤差數據
            if (TestItemOfIndicator.Calculate(sb) && GlobalParam.Instance.IsEnableCoefficient)
            {
                // The fit runs only for the THERMOMETER UUT type. It runs when the indicator
                // calculation succeeds and coefficients are enabled globally. Otherwise the
                // B-value test alone forces it. The && order means the indicator Calculate always
                // runs.
                if (UUTInfo.SubUUTType.UUTTypeID == (int)PrimaryUUTType.THERMOMETER)
                    CalculateCoefficient();
            }
            else
            {
                if ((UUTInfo as ThermistorThermometerInfo).Accuracy.IsThermistorTestBValue)
                {

                    if (UUTInfo.SubUUTType.UUTTypeID == (int)PrimaryUUTType.THERMOMETER)
                        CalculateCoefficient();
                }
            }

            // The collected failure messages (insulation plus whatever the indicator added) become
            // NoPassContent.
            NoPassContent = sb.ToString();

            #region 結果判斷
            // Every item must be Pass or NotCalibration, and a null item fails because
            // t?.TestItemStatus is null. For example, indicator Pass with insulation UnPass gives
            // UnPass.
            bool result = TestItems.All(t =>
                t?.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t?.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
            if (result)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }
            #endregion
            return result;
        }

        /// <summary>
        /// Passes at or above the 100 threshold, so 100 passes and 99.9 fails.
        /// </summary>
        private bool JudgeInsulationResistance(double value)
        {
            return value >= TOLERANCE_OF_ELECTRODE_DIAMETERITEM_VALUE;
        }

        /// <summary>
        /// Builds (temperature in °C, UUTAverage × 1000) pairs from each set point and fits them.
        /// Any exception is swallowed and leaves Coefficient unchanged, which is null when called
        /// from Calculate.
        /// </summary>
        public void CalculateCoefficient()
        {
            try
            {
                ThermistorThermometerIndicator indicator = (UUTInfo as ThermistorThermometerInfo).TechnicalIndicator;
                List<KeyValuePair<double, double>> datas = new List<KeyValuePair<double, double>>();
                
                foreach (TemperatureDUTSetPointDataFinalResultBase item in TestItemOfIndicator.SetPointDatas)
                {
                    var temperature = new Temperature(item.RealTemperature, item.TemperatureSetPoint.Unit);
                    temperature = temperature.ToUnit(TemperatureUnit.C);
                    datas.Add(new KeyValuePair<double, double>(temperature.Value, item.UUTAverage * 1000));
                }
                // With the Steinhart-Hart model and fewer points than PolynomialOrder (3), no fit
                // is tried and the coefficient is cleared.
                if (indicator.IsSteinhartHart && datas.Count < NTCCoefficientCalculator.PolynomialOrder)
                {
                    Coefficient = null;
                    return;
                }
                if (indicator != null)
                {                   
                    NTCCoefficientParams param = new NTCCoefficientParams();
                    // The B-value test flag is passed to the fit, and the result is assigned only
                    // when GetCoefficients returns true.
                    if (NTC_Converter.GetCoefficients(NTCCoefficientCalculator, datas, out param, (UUTInfo as ThermistorThermometerInfo).Accuracy.IsThermistorTestBValue))
                    {
                        Coefficient = param;
                    }                    
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Runs only the indicator calculation, leaving insulation, TestResult, NoPassContent and
        /// the coefficient untouched. Pass or NotCalibration counts as success.
        /// </summary>
        public override bool CalculateAllSetpoints(System.Text.StringBuilder noPassContentStringBuilder)
        {         
            TestItemOfIndicator.Calculate(noPassContentStringBuilder);
            return TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.Pass || TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
        }

        /// <summary>
        /// Unlike ClearResultData, this calls ClearData on the indicator item rather than
        /// ClearResultData. Both skip an unchecked indicator.
        /// </summary>
        public override void Clear()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = String.Empty;
            Coefficient = null;
            if (TestItemOfIndicator != null && TestItemOfIndicator.IsCheck)
            {
                TestItemOfIndicator.ClearData();
            }
        }

        /// <summary>
        /// Called first by Calculate, so every calculation starts from InCalibration with empty
        /// failure text and no coefficient.
        /// </summary>
        public override void ClearResultData()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = String.Empty;
            Coefficient = null;
            if (TestItemOfIndicator != null && TestItemOfIndicator.IsCheck)
            {
                TestItemOfIndicator.ClearResultData();
            }
        }

        /// <summary>
        /// Returns false when every item is NotCalibration, true when a visual item has not passed,
        /// and otherwise lets the indicator item decide.
        /// </summary>
        public override bool IsValidData()
        {
            if (TestItems.All(t =>
                    t?.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration
                    ))
                return false;
            if (!GetIsVisualTestItemPass())
                return true;
            if (!TestItemOfIndicator.IsValidData())
                return false;
            return true;
        }

        public override void AssignmentData()
        {
            // The whole assignment is delegated to the indicator item.
            TestItemOfIndicator.AssignmentData();
        }

        public override void DataMapping()
        {
            // Base mapping runs first, then the indicator item maps against this test data.
            base.DataMapping();
            TestItemOfIndicator.DataMapping(this);
        }

        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            base.UpdateAllSetPointDataReferenceToTestData();
            // Only a checked indicator with set points is walked. Each round-trip record of each
            // non-null set point is re-pointed at this test data.
            if (TestItemOfIndicator.IsCheck && TestItemOfIndicator.SetPointDatas != null)
            {
                foreach (TemperatureDUTSetPointDataFinalResultBase item in TestItemOfIndicator.SetPointDatas)
                {
                    if (item != null && item.RoundTripSetPointData != null)
                    {
                        foreach (var roundTripSetpointData in item.RoundTripSetPointData)
                        {
                            UpdateSetPointDataReferenceToTestData(roundTripSetpointData);
                        }
                    }
                }
            }
        }

        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            
            // Forwards to the base overload with TestItemOfIndicator as the data source; the
            // set-point index is not passed on.
            return GetIndicationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfIndicator);
        }

        protected override void GetUncertaintyRepTData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        {
            // Temperature readings: FromData uses the UUT temperature series and FromRefData the
            // reference series. Each value is parsed in the set-point unit and converted to
            // targetUnit. Any other source adds nothing.
            TypeAComponentDataSource dataSource = TypeAComponentDataSource.Parse(dataSourceTypeID);
            if (dataSource == TypeAComponentDataSource.FromData)
            {
                (setPointData as ThermistorThermometerSetPointData).UUTTemperatureData.All(t =>
                {
                    try
                    {
                        var value = new SetPointDataValue() { DecimalDigits = t.DecimalDigits };
                        Selbera.Domain.PhysicalQuantity pq = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit);
                        pq = pq.ToUnit(targetUnit);
                        value.Value = pq.Value;
                        Datas.Add(value);

                    }
                    catch (Exception e)
                    {
                        // If parsing or conversion throws, the raw value is added unconverted with
                        // its decimal digits, so the count of values still matches the readings.
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }
                    // Returning true keeps All going, so it only serves to visit every reading.
                    return true;
                }
                );
            }
            else if (dataSource == TypeAComponentDataSource.FromRefData)
            {
                (setPointData as ThermistorThermometerSetPointData).RefTemperatureData.All(t =>
                {
                    try
                    {
                        var value = new SetPointDataValue() { DecimalDigits = t.DecimalDigits };
                        Selbera.Domain.PhysicalQuantity pq = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit);
                        pq = pq.ToUnit(targetUnit);
                        value.Value = pq.Value;
                        Datas.Add(value);

                    }
                    catch (Exception e)
                    {
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }
                    // As in the UUT branch, returning true makes All visit every reference
                    // reading.
                    return true;
                }
                );
            }
        }
        protected override void GetUncertaintyRepEData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        {
            // Electrical readings follow the same pattern. UUT values are parsed in
            // DUTOutputSingalUnitString and reference values in the set point's
            // NominalRefEValueUnitString before conversion to targetUnit.
            TypeAComponentDataSource dataSource = TypeAComponentDataSource.Parse(dataSourceTypeID);
            if (dataSource == TypeAComponentDataSource.FromData)
            {
                (setPointData as ThermistorThermometerSetPointData).UUTData.All(t =>
                    {
                        try
                        {
                            var value = new SetPointDataValue() { DecimalDigits = t.DecimalDigits };
                            Selbera.Domain.PhysicalQuantity pq = Selbera.Domain.PhysicalQuantity.Parse(t.Value, DUTOutputSingalUnitString);
                            pq = pq.ToUnit(targetUnit);
                            value.Value = pq.Value;
                            Datas.Add(value);

                        }
                        catch (Exception e)
                        {
                            // A value that cannot be parsed or converted is kept raw, so the list
                            // has one value per UUT reading.
                            Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = t.Value });
                        }
                        return true;
                    }
                );
            }
            else if (dataSource == TypeAComponentDataSource.FromRefData)
            {
                (setPointData as ThermistorThermometerSetPointData).RefData.All(t =>
                    {
                        try
                        {
                            var value = new SetPointDataValue() { DecimalDigits = t.DecimalDigits };
                            Selbera.Domain.PhysicalQuantity pq = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.NominalRefEValueUnitString);
                            pq = pq.ToUnit(targetUnit);
                            value.Value = pq.Value;
                            Datas.Add(value);

                        }
                        catch (Exception e)
                        {
                            // A reference value that cannot be parsed or converted is also kept
                            // raw instead of being dropped.
                            Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = t.Value });
                        }
                        return true;
                    }
                );
            }
        }
    }
}
