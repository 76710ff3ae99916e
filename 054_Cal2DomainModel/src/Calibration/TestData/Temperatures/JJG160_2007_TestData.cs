/*
 * Holds the calibration test data for a temperature unit whose info is an SPRTInfo, built from a
 * fixed set of test items: appearance, stability, annealing, indicator, self-heating effect,
 * thermal potential and insulation resistance. InitialCalibrationItems creates any missing item
 * and binds each to its calibration item setting by code. Calculate then collects the item
 * statuses into TestResult and a text of failed items in NoPassContent. The indicator item owns
 * the set-point data, so profile, decimal-digit, clearing, validation and mapping calls are passed
 * to it, and its set points supply the self-heating effect and the uncertainty repeatability data.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain.Thermology;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.Util;
using Cal2.DomainModel.HistoricalError;
using Selbera.Domain;
using CalroLix;
using Cal2.Wpf.ModuleBase;
using PhysicalQuantity = Selbera.Domain.PhysicalQuantity;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    /// <summary>
    /// Calibration test data for units whose UUTInfo is an SPRTInfo; several members cast UUTInfo
    /// to that type and use the result directly.
    /// </summary>
    [Serializable]    
    public class JJG160_2007_TestData : TemperatureTestData
    {
        /// <summary>
        /// InitialCalibrationItems must run before Initialize, because Initialize reaches
        /// TestItemOfIndicator through InitializeDecimalDigits and the first call is what creates
        /// it.
        /// </summary>
        public JJG160_2007_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            InitialCalibrationItems(calItemsSetting);
            Initialize();
        }

        /// <summary>
        /// Builds a new collection on each get, so adding to or removing from the result does not
        /// change the test items. Calculate and IsValidData judge the overall outcome over exactly
        /// these seven items.
        /// </summary>
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>()
                {
                    this.TestItemOfAppearanceCheck,
                    this.TestItemOfStability,
                    this.TestItemOfAnnealing,
                    this.TestItemOfIndicator,
                    this.TestItemOfSelfHeatingEffect,
                    this.TestItemOfThermalPotential,
                    this.TestItemOfInsulationResistance
                };
            }
        }

        /// <summary>
        /// Same as TestItems but without the indicator and self-heating effect items.
        /// </summary>
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>()
                { 
                    this.TestItemOfAppearanceCheck,
                    this.TestItemOfStability,
                    this.TestItemOfAnnealing,
                                        
                    this.TestItemOfThermalPotential,
                    this.TestItemOfInsulationResistance
                };
            }
        }

        private TestResultItemWithBool _TestItemOfAppearanceCheck;
        public  TestResultItemWithBool TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set { SetPropertyValue(ref this._TestItemOfAppearanceCheck, value, () => TestItemOfAppearanceCheck); }
        }

        private TestResultItemWithBool _TestItemOfStability;
        public TestResultItemWithBool TestItemOfStability
        {
            get { return _TestItemOfStability; }
            set { SetPropertyValue(ref this._TestItemOfStability, value, () => TestItemOfStability); }
        }

        private TestResultItemWithBool _TestItemOfAnnealing;
        public TestResultItemWithBool TestItemOfAnnealing
        {
            get { return _TestItemOfAnnealing; }
            set { SetPropertyValue(ref this._TestItemOfAnnealing, value, () => TestItemOfAnnealing); }
        }

        /// <summary>
        /// Owns the set points, readings and sub-items (reading, hysteresis, data difference,
        /// volatility) that most of this class delegates to.
        /// </summary>
        private JJG160_2007_IndicatorTestDataItem _TestItemOfIndicator;
        public JJG160_2007_IndicatorTestDataItem TestItemOfIndicator
        {
            get { return _TestItemOfIndicator; }
            set { SetPropertyValue(ref this._TestItemOfIndicator, value, () => TestItemOfIndicator); }
        }
        
        private TestResultItemWithError _TestItemOfSelfHeatingEffect;
        public TestResultItemWithError TestItemOfSelfHeatingEffect
        {
            get { return _TestItemOfSelfHeatingEffect; }
            set { SetPropertyValue(ref this._TestItemOfSelfHeatingEffect, value, () => TestItemOfSelfHeatingEffect); }
        }

        /// <summary>
        /// Starts as true so the item reads as passed until Calculate compares the self-heating
        /// error against its tolerance.
        /// </summary>
        private bool _IsTestItemOfSelfHeatingEffectPassed = true ;
        public bool IsTestItemOfSelfHeatingEffectPassed
        {
            get { return _IsTestItemOfSelfHeatingEffectPassed; }
            set { SetPropertyValue(ref this._IsTestItemOfSelfHeatingEffectPassed, value, () => IsTestItemOfSelfHeatingEffectPassed); }
        }

        private TestResultItemWithValue _TestItemOfThermalPotential;
        public TestResultItemWithValue TestItemOfThermalPotential
        {
            get { return _TestItemOfThermalPotential; }
            set { SetPropertyValue(ref this._TestItemOfThermalPotential, value, () => TestItemOfThermalPotential); }
        }

        private TestResultItemWithValue _TestItemOfInsulationResistance;
        public TestResultItemWithValue TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set { SetPropertyValue(ref this._TestItemOfInsulationResistance, value, () => TestItemOfInsulationResistance); }
        }

        /// <summary>
        /// Existing items are kept and only null ones are created, so calling this again rebinds
        /// settings without losing entered results. Each item is matched to a calibration item by
        /// code; FirstOrDefault passes null when no setting has that code.
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            ObservableCollection<CalibrationItem> calItemsGot = this.GetCurrentCalItemsSetting(calItemsSetting);

            // Needed below for the self-heating tolerance; the cast yields null when UUTInfo is
            // another type.
            SPRTInfo uutInfo = this.UUTInfo as SPRTInfo;           

            if(this.TestItemOfAppearanceCheck == null)
                this.TestItemOfAppearanceCheck = new TestResultItemWithBool("AppearanceCheck");
            this.TestItemOfAppearanceCheck.Initialize(calItemsGot.Where(t => t.Code == this.TestItemOfAppearanceCheck.CalibrationItemCode).FirstOrDefault());

            if (this.TestItemOfStability == null)
                this.TestItemOfStability = new TestResultItemWithBool("Stability");
            this.TestItemOfStability.Initialize(calItemsGot.Where(t => t.Code == this.TestItemOfStability.CalibrationItemCode).FirstOrDefault());

            if (this.TestItemOfAnnealing == null)
                this.TestItemOfAnnealing = new TestResultItemWithBool("Annealing");
            this.TestItemOfAnnealing.Initialize(calItemsGot.Where(t => t.Code == this.TestItemOfAnnealing.CalibrationItemCode).FirstOrDefault());

            // The indicator item is created here but not given a calibration item setting; its
            // sub-items are only created when it is checked.
            if(this.TestItemOfIndicator == null)
                this.TestItemOfIndicator = new JJG160_2007_IndicatorTestDataItem(this);
            if (this.TestItemOfIndicator.IsCheck)
            {
                // Reading error is always created checked and in calibration, while hysteresis
                // error is created with the item's own defaults.
                if (this.TestItemOfIndicator.TestItemOfReadingError == null)
                    this.TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError") { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
                if (this.TestItemOfIndicator.TestItemOfHysteresisError == null)
                {
                    this.TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                }

                // Data difference is only checked when the indicator profile has more than one
                // group; with Groups = 1 it is created with its defaults.
                if (this.TestItemOfIndicator.TestItemOfDataDifference == null)
                {
                    if (this.TestItemOfIndicator.CalibrationItemProfile.Groups > 1)
                        this.TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference") { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
                    else
                        this.TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference");
                }

                if (this.TestItemOfIndicator.TestItemOfVolatility == null)
                {
                    // Volatility is checked and put in calibration only for a non-default UUT
                    // configuration, so IsCheck is always true in that branch.
                    if (!this.IsDefaultUUTConfiguration)
                        this.TestItemOfIndicator.TestItemOfVolatility = new TestResultItemWithError("Volatility") { IsCheck = !this.IsDefaultUUTConfiguration, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
                    else
                        this.TestItemOfIndicator.TestItemOfVolatility = new TestResultItemWithError("Volatility");
                }
            }

            // The self-heating item is created checked, but the calibration item setting passed to
            // Initialize next may change that.
            if (this.TestItemOfSelfHeatingEffect == null)
                this.TestItemOfSelfHeatingEffect = new TestResultItemWithError("SelfHeatingEffect") { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };

            this.TestItemOfSelfHeatingEffect.Initialize(calItemsGot.Where(t => t.Code == this.TestItemOfSelfHeatingEffect.CalibrationItemCode).FirstOrDefault());
            // The tolerance is reset on every call from the current SPRTInfo, so a change to the
            // UUT info takes effect the next time items are initialised.
            this.TestItemOfSelfHeatingEffect.Tolerance.SetSingleToleranceValue(
                uutInfo.GetToleranceOfSelfHeatingEffect(),
                (int)uutInfo.Resolution);
            
            // The default is read once when the item is created, while JudgeThermalPotential
            // rereads DefaultThermalPotential at each judgement.
            if (this.TestItemOfThermalPotential == null)
                this.TestItemOfThermalPotential = new TestResultItemWithValue("ThermalPotential", "uV", DefaultThermalPotential, JudgeThermalPotential);
            this.TestItemOfThermalPotential.Initialize(calItemsGot.Where(t => t.Code == this.TestItemOfThermalPotential.CalibrationItemCode).FirstOrDefault());

            if (this.TestItemOfInsulationResistance == null)
                this.TestItemOfInsulationResistance = new TestResultItemWithValue("InsulationResistance", "MΩ", DefaultInsulationResistance, JudgeInsulationResistance);
            this.TestItemOfInsulationResistance.Initialize(calItemsGot.Where(t => t.Code == this.TestItemOfInsulationResistance.CalibrationItemCode).FirstOrDefault());
        }

        /// <summary>
        /// Allowed thermal potential in uV, chosen by calibration level for the T_SPRT type: 0.6
        /// for working standard, 0.8 for class one, 1.5 for class two. Any other type, level or
        /// non-temperature UUT info falls back to 0.6.
        /// </summary>
        private double DefaultThermalPotential
        {
            get
            {
                TemperatureUUTInfo tInfo = this.UUTInfo as TemperatureUUTInfo;
                if (tInfo != null)
                {
                    if (tInfo.UUTType.UUTTypeID == UUTTypeConstant.T_SPRT)
                    {
                        if (tInfo.Accuracy.Level.LevelID == TemperatureUUTCalibrationLevel.WorkingStandard.LevelID)
                        {
                            return 0.6;
                        }
                        else if (tInfo.Accuracy.Level.LevelID == TemperatureUUTCalibrationLevel.ClassOne.LevelID)
                        {
                            return 0.8;
                        }
                        else if (tInfo.Accuracy.Level.LevelID == TemperatureUUTCalibrationLevel.ClassTwo.LevelID)
                        {
                            return 1.5;
                        }
                    }
                }

                return 0.6;
            }
        }
        /// <summary>
        /// Passes when the magnitude is within the limit; for example -0.7 passes against class one
        /// (0.8) but fails against a working standard (0.6).
        /// </summary>
        private bool JudgeThermalPotential(double value)
        {
            return Math.Abs(value) <= Math.Abs(DefaultThermalPotential);
        }

        /// <summary>
        /// Fixed minimum insulation resistance in MΩ, used both as the item default and as the
        /// judging limit.
        /// </summary>
        private double DefaultInsulationResistance
        {
            get
            {
                return 200;
            }
        }

        /// <summary>
        /// The limit is inclusive: 200 passes and 199.9 fails.
        /// </summary>
        private bool JudgeInsulationResistance(double value)
        {
            return value >= DefaultInsulationResistance;
        }

        /// <summary>
        /// Only sets decimal digits; items and profile are set up by InitialCalibrationItems and
        /// the InitilizeProfile overloads.
        /// </summary>
        public override void Initialize()
        {            
            this.InitializeDecimalDigits();            
        }

        /// <summary>
        /// Creates the indicator item if missing, so a profile can be set up before
        /// InitialCalibrationItems has run.
        /// </summary>
        public override void InitilizeProfile()
        {           

            if (this.TestItemOfIndicator == null)
                this.TestItemOfIndicator = new JJG160_2007_IndicatorTestDataItem(this);
            this.TestItemOfIndicator.InitializeProfile();
        }

        /// <summary>
        /// A null profile is ignored and leaves the current one in place. Profile is assigned
        /// before the indicator reads it.
        /// </summary>
        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            if (profile == null) return;
            this.Profile = profile;
            if (this.TestItemOfIndicator != null)
                this.TestItemOfIndicator.Initialize(profile);
        }

        /// <summary>
        /// Like InitilizeProfile(profile), but passes the profile to the indicator's Update rather
        /// than Initialize.
        /// </summary>
        public override void UpdateProfile(TemperatureCalibrationProfile profile)
        {
            if (profile == null) return;
            this.Profile = profile;

            if (this.TestItemOfIndicator != null)
                this.TestItemOfIndicator.Update(profile);
        }

        /// <summary>
        /// Without UUT info the digits keep their current values. The casts truncate toward zero,
        /// and the indicator must already exist when UUT info is set.
        /// </summary>
        public override void InitializeDecimalDigits()
        {
            if (this.UUTInfo == null) return;

            SPRTInfo info = this.UUTInfo as SPRTInfo;
            // Decimal digits for the electrical readings come from ElectricalResolution, and those
            // for temperatures from Resolution.
            this.UUTDecimalDigits = (int)(info.ElectricalResolution);
            this.UUTDecimalDigits_T = (int)(info.Resolution);
            this.TestItemOfIndicator.InitializeDecimalDigits();
        }

        /// <summary>
        /// Steps in order: clear old results, report failed check items, let the indicator
        /// calculate and add its own failure lines, find the largest self-heating effect and judge
        /// it, report the thermal potential and insulation resistance, then set the overall result.
        /// Returns true only when every item in TestItems passed or was not calibrated.
        /// </summary>
        public override bool Calculate()
        {            
            StringBuilder noPassContentStringBuilder = new StringBuilder();

            // Resets TestResult, NoPassContent and the indicator's results so nothing from a
            // previous run is carried into this one.
            this.ClearResultData();
            // For the three check items only the status is read; a failed item adds its localised
            // message followed by its additional note.
            if (this.TestItemOfAppearanceCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED") + this.TestItemOfAppearanceCheck.AdditionalNote);
            }
            if (this.TestItemOfStability.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {

                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_STABILITY_UNQUALIFIED") + this.TestItemOfStability.AdditionalNote);
            }
            if (this.TestItemOfAnnealing.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ANNEALING_UNQUALIFIED") + this.TestItemOfAnnealing.AdditionalNote);
            }


            this.TestItemOfIndicator.Calculate(noPassContentStringBuilder);

            // Starts the search at zero. If no ascending point has a self-heating value, Error
            // stays 0 and ErrorStr keeps its earlier text.
            this.TestItemOfSelfHeatingEffect.Error = 0;

            foreach (TemperatureDUTSetPointDataFinalResultBase valueSetpointData in this.TestItemOfIndicator.SetPointDatas)
            {
                foreach (TemperatureDUTRoundTripSetPointDataBase roundSetpoitnData in valueSetpointData.RoundTripSetPointData)
                {
                    // Only the ascending half of each round trip is read. The comparison uses
                    // magnitude but keeps the sign, and with >= a tie goes to the later point: for
                    // 0.002, -0.005 and 0.003 the result is -0.005.
                    if((roundSetpoitnData.AscSetPointData as SPRTSetPointDataBase)
                            .SelfHeatingEffect.HasValue)
                        if (
                            Math.Abs(
                            (roundSetpoitnData.AscSetPointData as SPRTSetPointDataBase).SelfHeatingEffect.Value
                            ) >= Math.Abs(this.TestItemOfSelfHeatingEffect.Error))
                        {
                            this.TestItemOfSelfHeatingEffect.Error =
                                (roundSetpoitnData.AscSetPointData as SPRTSetPointDataBase)
                                .SelfHeatingEffect.Value;
                            this.TestItemOfSelfHeatingEffect.ErrorStr =
                                (roundSetpoitnData.AscSetPointData as SPRTSetPointDataBase)
                                .SelfHeatingEffectString;
                        }
                }
            }
            
            // The item status follows the tolerance check on the chosen error, so any status set
            // earlier is overwritten here.
            this.IsTestItemOfSelfHeatingEffectPassed = this.TestItemOfSelfHeatingEffect.Tolerance.IsPassed(this.TestItemOfSelfHeatingEffect.Error);
            this.TestItemOfSelfHeatingEffect.TestItemStatus = this.IsTestItemOfSelfHeatingEffectPassed ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
            if (this.TestItemOfSelfHeatingEffect.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SELFHEATINGEFFECT_UNQUALIFIED") + this.TestItemOfSelfHeatingEffect.AdditionalNote);
            }
            // Thermal potential and insulation resistance are not recalculated here; their
            // statuses are read as they stand.
            if (this.TestItemOfThermalPotential.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_THERMALPOTENTIAL_UNQUALIFIED") + this.TestItemOfThermalPotential.AdditionalNote);
            }

            if (this.TestItemOfInsulationResistance.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTEDRESUNQUALIFIED") + this.TestItemOfInsulationResistance.AdditionalNote);
            }
            this.NoPassContent = noPassContentStringBuilder.ToString();

            // An item still InCalibration counts as a failure just like UnPass, so the overall
            // result is UnPass until every item is settled.
            bool isOK = TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
            if (isOK)
            {
                this.TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                this.TestResult = CalibrationRecordTestItemStatus.UnPass;
            }

            return isOK;
        }

        /// <summary>
        /// Calculates only the indicator. TestResult is set to InCalibration and left there, and
        /// the return value reflects the indicator status alone.
        /// </summary>
        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            this.TestItemOfIndicator.Calculate(noPassContentStringBuilder);

            return this.TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.Pass ||
                this.TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
        }

        /// <summary>
        /// Clears the indicator's data as well as its results, which ClearResultData does not do.
        /// Both skip the indicator when it is missing or unchecked.
        /// </summary>
        public override void Clear()
        {
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = string.Empty;

            if (this.TestItemOfIndicator != null && this.TestItemOfIndicator.IsCheck)
            {
                this.TestItemOfIndicator.ClearData();
            }
        }

        public override void ClearResultData()
        {
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = string.Empty;

            if (this.TestItemOfIndicator != null && this.TestItemOfIndicator.IsCheck)
            {
                this.TestItemOfIndicator.ClearResultData();
            }
        }

        /// <summary>
        /// Invalid when no item was calibrated at all. When the visual items have not all passed,
        /// the data is accepted without checking the indicator; otherwise the indicator decides.
        /// </summary>
        public override bool IsValidData()
        {
            if (this.TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration))
                return false;

            if (!this.GetIsVisualTestItemPass())
                return true;

            if (!this.TestItemOfIndicator.IsValidData())
                return false;

            return true;
        }

        /// <summary>
        /// Handled entirely by the indicator.
        /// </summary>
        public override void AssignmentData()
        {
            this.TestItemOfIndicator.AssignmentData();
        }

        /// <summary>
        /// The base mapping runs first, then the indicator maps its own data against this instance.
        /// </summary>
        public override void DataMapping()
        {
            base.DataMapping();
            TestItemOfIndicator.DataMapping(this);
        }

        /// <summary>
        /// After the base update, points each round-trip set point of a checked indicator back to
        /// this test data. Null set points or round-trip lists are skipped.
        /// </summary>
        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            base.UpdateAllSetPointDataReferenceToTestData();

            if(this.TestItemOfIndicator.IsCheck && this.TestItemOfIndicator.SetPointDatas != null)
            {
                foreach (var d in this.TestItemOfIndicator.SetPointDatas)
                {
                    if(d != null && d.RoundTripSetPointData != null)
                    {
                        foreach (var item in d.RoundTripSetPointData)
                        {
                            this.UpdateSetPointDataReferenceToTestData(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// setpointIndex is not used; the request is forwarded to the base overload with the
        /// indicator as data source.
        /// </summary>
        public override ObservableCollection<Cal2.DomainModel.Uncertainty.Components.RepeatabilityData.SingleGroupRepeatabiletyData>
            GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            return GetIndicationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, this.TestItemOfIndicator);
        }


        /// <summary>
        /// Collects temperature readings for a Type A repeatability component. The data source type
        /// chooses UUT or reference readings; any other source adds nothing. Each reading is parsed
        /// in the set point's unit and converted to targetUnit.
        /// </summary>
        protected override void GetUncertaintyRepTData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        {
            //UUTData or RefData
            Cal2.DomainModel.Uncertainty.Components.ComponentDataSources.TypeAComponentDataSource type = Cal2.DomainModel.Uncertainty.Components.ComponentDataSources.TypeAComponentDataSource.Parse(dataSourceTypeID);
            if (type == Cal2.DomainModel.Uncertainty.Components.ComponentDataSources.TypeAComponentDataSource.FromData)
            {
                ((SPRTSetPointDataBase)setPointData).UUTTemperatureData.All(t=> {
                    try
                    {
                        SetPointDataValue item = new SetPointDataValue() { DecimalDigits = t.DecimalDigits };
                        PhysicalQuantity physical = PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit);
                        physical = physical.ToUnit(targetUnit);
                        item.Value = physical.Value;
                        Datas.Add(item);
                    }
                    catch
                    {
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }
                    
                    return true;
                });
            }
            else if (type == Cal2.DomainModel.Uncertainty.Components.ComponentDataSources.TypeAComponentDataSource.FromRefData)
            {
                ((SPRTSetPointDataBase)setPointData).RefTemperatureData.All(t=> {
                    try
                    {
                        SetPointDataValue item = new SetPointDataValue() { DecimalDigits = t.DecimalDigits };
                        PhysicalQuantity physical = PhysicalQuantity.Parse(t.Value, (setPointData.TemperatureSetPoint).Unit);
                        physical = physical.ToUnit(targetUnit);
                        item.Value = physical.Value;
                        Datas.Add(item);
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
        /// Same as GetUncertaintyRepTData but for the electrical readings. UUT readings are parsed
        /// in the unit of the unit's output signal, and reference readings in the nominal reference
        /// value unit, before conversion to targetUnit.
        /// </summary>
        protected override void GetUncertaintyRepEData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        {
            //UUTData or RefData
            Cal2.DomainModel.Uncertainty.Components.ComponentDataSources.TypeAComponentDataSource type = Cal2.DomainModel.Uncertainty.Components.ComponentDataSources.TypeAComponentDataSource.Parse(dataSourceTypeID);
            if (type == Cal2.DomainModel.Uncertainty.Components.ComponentDataSources.TypeAComponentDataSource.FromData)
            {
                ((SPRTSetPointDataBase)setPointData).UUTData.All(t => {
                    try
                    {
                        SetPointDataValue item = new SetPointDataValue() { DecimalDigits = t.DecimalDigits };
                        PhysicalQuantity physical = PhysicalQuantity.Parse(t.Value, this.DUTOutputSingalUnitString);
                        physical = physical.ToUnit(targetUnit);
                        item.Value = physical.Value;
                        Datas.Add(item);
                    }
                    catch
                    {
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }
                    
                    return true;
                });
            }
            else if (type == Cal2.DomainModel.Uncertainty.Components.ComponentDataSources.TypeAComponentDataSource.FromRefData)
            {
                ((SPRTSetPointDataBase)setPointData).RefData.All(t => {
                    try
                    {
                        SetPointDataValue item = new SetPointDataValue() { DecimalDigits = t.DecimalDigits };
                        PhysicalQuantity physical = PhysicalQuantity.Parse(t.Value, (setPointData.NominalRefEValueUnitString));
                        physical = physical.ToUnit(targetUnit);
                        item.Value = physical.Value;
                        Datas.Add(item);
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
        /// For a final-result set point the error is its largest volatility; any other set point
        /// type yields NaN.
        /// </summary>
        protected override ErrorResult GetSetPointIndicatorError(SetPointDataBase dataBase)
        {
            if (dataBase is SPRTSetPointDataFinalResult)
                return new ErrorResult(((SPRTSetPointDataFinalResult)dataBase).MaxVolatility, double.NaN, null);
            else
                return (ErrorResult)double.NaN;
        }
        /// <summary>
        /// Only SignalRUUTIndicationError is handled. Its tolerance is the volatility range that
        /// SPRTInfo gives at the point's temperature. Any other type, set point kind or UUT info
        /// type returns null.
        /// </summary>
        protected override ToleranceValue GetErrorToleranceByType(SetPointDataBase dataBase, TestItemType type)
        {
            ToleranceValue tolerance = new ToleranceValue();
            if (dataBase is SPRTSetPointDataFinalResult && this.UUTInfo is SPRTInfo)
            {
                SPRTSetPointDataFinalResult setpoint = dataBase as SPRTSetPointDataFinalResult;
                SPRTInfo uutInfo = this.UUTInfo as SPRTInfo;
                switch (type)
                {
                    case TestItemType.SignalRUUTIndicationError:
                        // The calibration point's value and unit are combined into a Temperature,
                        // because the volatility tolerance depends on the temperature.
                        Temperature temp = new Temperature(setpoint.CalibrationPoint.SetPoint, TemperatureUnit.Parse(setpoint.CalibrationPoint.Unit));
                        TemperatureRange tolVolatility = uutInfo.GetToleranceOfVolatility(temp);
                        tolerance.SetSingleToleranceValue(tolVolatility.Lower.Value, tolVolatility.Upper.Value, 15);
                        break;
                    default:
                        return null;
                }
                return tolerance;
            }           
            return null;
        }
    }
}
