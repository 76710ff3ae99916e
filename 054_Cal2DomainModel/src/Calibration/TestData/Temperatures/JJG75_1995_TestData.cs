/*
 * Holds the results of one calibration run, made of three test items: an appearance check, an
 * electrode-diameter measurement judged against a fixed range, and an indicator item that owns the
 * set-point data and its sub-items. The constructor first builds or reinitialises the items from
 * the calibration-item settings and then reads decimal digits from the unit's info, so the
 * indicator item must exist before Initialize runs. Calculate clears old results, collects each
 * item's failure text in one builder, lets the indicator item evaluate its set points, rebuilds
 * the indexing table from the fixed-point averages and sets the overall result. The other
 * overrides pass uncertainty samples, historical errors and profile changes through to the
 * indicator item's set-point data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem.Temperatures.STDSTC;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.HistoricalError;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.ExpressionCal;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Uncertainty;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Selbera.Domain;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    [Serializable] 
    public class JJG75_1995_TestData : TemperatureTestData
    {
        #region Fields
        private TestResultItemWithBool _TestItemOfAppearanceCheck;
        private TestResultItemWithValue _TestItemOfElectrodeDiameter;
        private JJG75_1995_IndicatorTestDataItem _TestItemOfIndicator;
        /// <summary>
        /// Thrown away and rebuilt on every Calculate by CalIndexingPoints, so values stored here
        /// do not survive a recalculation.
        /// </summary>
        private ObservableCollection<SetPointIndexingDataValue> _IndexingPoints;
        /// <summary>
        /// Upper and lower inclusive bounds, in the diameter item's mm unit, used by
        /// JudgeElectrodeDiameter: a reading of 0.49 passes, while 0.48 and 0.51 fail.
        /// </summary>
        private const double TOLERANCE_OF_ELECTRODE_DIAMETERITEM_VALUE_UP = 0.5;
        private const double TOLERANCE_OF_ELECTRODE_DIAMETERITEM_VALUE_DOWN = 0.485;
        #endregion

        #region Constructors
        /// <summary>
        /// Order matters: InitialCalibrationItems creates TestItemOfIndicator, and Initialize then
        /// calls InitializeDecimalDigits, which uses that item without a null check.
        /// </summary>
        public JJG75_1995_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, 
            ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            this.InitialCalibrationItems(calItemsSetting);
            this.Initialize();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Builds a new collection on every get, so adding to or removing from the result does not
        /// change this test data; Calculate and IsValidData test every entry in it.
        /// </summary>
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>()
             {
                 this.TestItemOfAppearanceCheck,
                 this.TestItemOfElectrodeDiameter,
                 this.TestItemOfIndicator,
             };
            }
        }

        /// <summary>
        /// Same as TestItems but without the indicator item.
        /// </summary>
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>()
             {
                 this.TestItemOfAppearanceCheck,
                 this.TestItemOfElectrodeDiameter,
             };
            }
        }

        public TestResultItemWithBool TestItemOfAppearanceCheck
        {
            get { return this._TestItemOfAppearanceCheck; }
            set
            {
                this.SetPropertyValue(ref this._TestItemOfAppearanceCheck, value, () => this.TestItemOfAppearanceCheck);
            }
        }

        public TestResultItemWithValue TestItemOfElectrodeDiameter
        {
            get { return this._TestItemOfElectrodeDiameter; }
            set
            {
                this.SetPropertyValue(ref this._TestItemOfElectrodeDiameter, value, () => this.TestItemOfElectrodeDiameter);
            }
        }

        public JJG75_1995_IndicatorTestDataItem TestItemOfIndicator
        {
            get { return this._TestItemOfIndicator; }
            set
            {
                this.SetPropertyValue(ref this._TestItemOfIndicator, value, () => this.TestItemOfIndicator);
            }
        }

        public ObservableCollection<SetPointIndexingDataValue> IndexingPoints
        {
            get { return this._IndexingPoints; }
            set
            {
                this.SetPropertyValue(ref this._IndexingPoints, value, () => this.IndexingPoints);
            }
        }

       
        #endregion

        #region Methods
        #region Values Operation
        /// <summary>
        /// Existing items are kept and only reinitialised, so calling this again does not replace
        /// them. Each item is matched to a setting by its CalibrationItemCode; FirstOrDefault
        /// passes null when no setting carries that code.
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            ObservableCollection<CalibrationItem> currentCalItemsSetting = this.GetCurrentCalItemsSetting(calItemsSetting);
            //外观检查
            if (this.TestItemOfAppearanceCheck == null)
                this.TestItemOfAppearanceCheck = new TestResultItemWithBool("AppearanceCheck");
            this.TestItemOfAppearanceCheck.Initialize(currentCalItemsSetting.Where(t => t.Code == this.TestItemOfAppearanceCheck.CalibrationItemCode).FirstOrDefault());

            //电极直径
            if (this.TestItemOfElectrodeDiameter == null)
            {
                // Uses the unit's TCDiameter as the nominal value and JudgeElectrodeDiameter as
                // the pass test, so UUTInfo must be an STDSTCInfo here.
                this.TestItemOfElectrodeDiameter = new TestResultItemWithValue("ElectrodeDiameter",
                    "mm", (this.UUTInfo as STDSTCInfo).TCDiameter,
                    JudgeElectrodeDiameter);
            }
            this.TestItemOfElectrodeDiameter.Initialize(currentCalItemsSetting.Where(t => t.Code == this.TestItemOfElectrodeDiameter.CalibrationItemCode).FirstOrDefault());

            //示值检定
            if (this.TestItemOfIndicator == null) this.TestItemOfIndicator = new JJG75_1995_IndicatorTestDataItem(this);
            // Sub-items are created only for a checked indicator item, and only when still null,
            // so a later call with a different round-trip flag or group count leaves the existing
            // sub-items as they are.
            if (this.TestItemOfIndicator.IsCheck)
            {
                // Reading error is always checked and starts in the InCalibration state when
                // created here.
                if (this.TestItemOfIndicator.TestItemOfReadingError == null)
                    this.TestItemOfIndicator.TestItemOfReadingError = new STDSTCIndicatorTestItem("ReadingError")
                    {
                        IsCheck = true,
                        TestItemStatus = CalibrationRecordTestItemStatus.InCalibration,
                    };
                if (this.TestItemOfIndicator.TestItemOfHysteresisError == null)
                {
                    // Hysteresis is checked only for round-trip runs; otherwise it is created with
                    // the item's default check state and status.
                    if (base.IsRoundTrip) this.TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError")
                    {
                        IsCheck = true,
                        TestItemStatus = CalibrationRecordTestItemStatus.InCalibration,
                    };
                    else this.TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                }
                if (this.TestItemOfIndicator.TestItemOfDataDifference == null)
                {
                    // Data difference needs more than one group: with Groups = 2 it is created
                    // checked and InCalibration, with Groups = 1 it is created with its defaults.
                    if (this.TestItemOfIndicator.CalibrationItemProfile.Groups > 1) this.TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference")
                    {
                        IsCheck = true,
                        TestItemStatus = CalibrationRecordTestItemStatus.InCalibration,
                    };
                    else this.TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference");
                }
                if (this.TestItemOfIndicator.TestItemOfStability == null)
                    this.TestItemOfIndicator.TestItemOfStability = new TestResultItemWithError("Stability");
                // Stability is the only indicator sub-item whose settings come from the
                // calibration-item list, matched by its code like the top-level items.
                this.TestItemOfIndicator.TestItemOfStability.Initialize(currentCalItemsSetting.Where(t => t.Code == this.TestItemOfIndicator.TestItemOfStability.CalibrationItemCode).FirstOrDefault());
            }
        }

        public override void Initialize()
        {
            this.InitializeDecimalDigits();
        }

        /// <summary>
        /// Makes sure the indicator item exists before asking it to build its profile.
        /// </summary>
        public override void InitilizeProfile()
        {
            if (this.TestItemOfIndicator == null) this.TestItemOfIndicator = new JJG75_1995_IndicatorTestDataItem(this);
            this.TestItemOfIndicator.InitializeProfile();
        }

        /// <summary>
        /// A null profile is ignored and the current Profile kept; the indicator item is updated
        /// only if it already exists.
        /// </summary>
        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            if (profile == null) return;
            this.Profile = profile;
            if (this.TestItemOfIndicator != null) this.TestItemOfIndicator.Initialize(profile);
        }

        /// <summary>
        /// Same guard as InitilizeProfile(profile), but calls the indicator item's Update instead
        /// of Initialize.
        /// </summary>
        public override void UpdateProfile(TemperatureCalibrationProfile profile)
        {
            if (profile == null) return;

            this.Profile = profile;
            if (this.TestItemOfIndicator != null) this.TestItemOfIndicator.Update(profile);
        }
        #endregion
        #region DataMapping
        /// <summary>
        /// Returns early, skipping the indicator item too, when no unit info is set.
        /// ElectricalResolution drives the digits for electrical values and Resolution those for
        /// temperatures (the _T field); the int cast drops any fraction, so 3.0 gives 3.
        /// </summary>
        public override void InitializeDecimalDigits()
        {
            if (this.UUTInfo == null) return;
            STDSTCInfo info = this.UUTInfo as STDSTCInfo;
            this.UUTDecimalDigits = (int)info.ElectricalResolution;
            this.UUTDecimalDigits_T = (int)info.Resolution;

            this.TestItemOfIndicator.InitializeDecimalDigits();
        }

        /// <summary>
        /// Replaces IndexingPoints with a new collection of fourteen set points, 300 to 1600 in
        /// steps of 100, each in the measure range's unit and rounded to the temperature digits.
        /// </summary>
        private void InitalizeIndexingPoints()
        {
            var pointsValue = new double[]{
300,
400,
500,
600,
700,
800,
900,
1000,
1100,
1200,
1300,
1400,
1500,
1600,
};
            var info = this.UUTInfo as STDSTCInfo;
            var unit = info.MeasureRange.Unit.ToString();
            IndexingPoints = new ObservableCollection<SetPointIndexingDataValue>();
            pointsValue.ToList().ForEach(t =>
            {
                IndexingPoints.Add(new SetPointIndexingDataValue(t, unit, this.UUTDecimalDigits_T));
            });


        }
        #endregion
        #region Calculate
        /// <summary>
        /// Results are cleared first so failure text and status from an earlier run do not carry
        /// over.
        /// </summary>
        public override bool Calculate()
        {
            var noPassLogStringBuilder = new StringBuilder();
            ClearResultData();
            // Each failing visual item adds one localised line, followed by its additional note.
            if (this.TestItemOfAppearanceCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassLogStringBuilder.AppendLine(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED") + TestItemOfAppearanceCheck.AdditionalNote);
            }
            if (this.TestItemOfElectrodeDiameter.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassLogStringBuilder.AppendLine(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("电极直径：不合格") + TestItemOfElectrodeDiameter.AdditionalNote);
            }

            // The indicator item appends its own failure lines to the same builder.
            TestItemOfIndicator.Calculate(noPassLogStringBuilder);

            // Runs after the indicator calculation so the indexing table uses the fresh set-point
            // averages.
            CalIndexingPoints();
            this.NoPassContent = noPassLogStringBuilder.ToString();
            // The overall result passes only if every item is Pass or NotCalibration: appearance
            // Pass, diameter NotCalibration and indicator UnPass give UnPass, and an item still
            // InCalibration also counts as not passing.
            var isValid = TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
            if (isValid)
            {
                this.TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
                this.TestResult = CalibrationRecordTestItemStatus.UnPass;
            return isValid;
        }

        /// <summary>
        /// Inclusive range check against the two tolerance constants.
        /// </summary>
        private bool JudgeElectrodeDiameter(double value)
        {
            return value <= TOLERANCE_OF_ELECTRODE_DIAMETERITEM_VALUE_UP &&
                value >= TOLERANCE_OF_ELECTRODE_DIAMETERITEM_VALUE_DOWN;
        }

        /// <summary>
        /// Evaluates only the indicator item. It neither clears old results nor sets a final
        /// TestResult, leaving it InCalibration, and reports success when the indicator item is
        /// Pass or NotCalibration.
        /// </summary>
        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            TestItemOfIndicator.Calculate(noPassContentStringBuilder);
            return TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.Pass ||
                    TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
        }

        /// <summary>
        /// Clear calls the indicator item's ClearData, while ClearResultData below calls only
        /// ClearResultData; both skip an unchecked indicator item and leave the appearance and
        /// diameter items untouched.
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
        /// False when no item was calibrated at all. When GetIsVisualTestItemPass reports false,
        /// the data counts as valid without the indicator data being checked; otherwise the
        /// indicator item decides.
        /// </summary>
        public override bool IsValidData()
        {
            if (TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration)) return false;
            if (!GetIsVisualTestItemPass()) return true;

            if (!this.TestItemOfIndicator.IsValidData()) return false;

            return true;
        }

        public override void AssignmentData()
        {
            // Delegates to the indicator item.
            this.TestItemOfIndicator.AssignmentData();
        }
        #endregion
        /// <summary>
        /// Base mapping runs first, then the indicator item maps itself with this test data as its
        /// owner.
        /// </summary>
        public override void DataMapping()
        {
            base.DataMapping();

            this.TestItemOfIndicator.DataMapping(this);
        }

        /// <summary>
        /// After the base pass, points every round-trip entry of each indicator set point back at
        /// this test data. It is skipped when the indicator item is unchecked or has no set-point
        /// list, and null set points or round-trip lists are passed over.
        /// </summary>
        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            base.UpdateAllSetPointDataReferenceToTestData();
            if (this.TestItemOfIndicator.IsCheck && this.TestItemOfIndicator.SetPointDatas != null)
            {
                foreach (var item in this.TestItemOfIndicator.SetPointDatas)
                {
                    if (item != null && item.RoundTripSetPointData != null)
                    {
                        foreach (var dataItem in item.RoundTripSetPointData)
                        {
                            UpdateSetPointDataReferenceToTestData(dataItem);
                        }
                    }
                }
            }
        }

        #region Uncertainty
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // Forwards to the base overload with the indicator item; setpointIndex is not passed
            // on.
            return this.GetIndicationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, this.TestItemOfIndicator);
        }

        /// <summary>
        /// Chooses the UUT or the reference temperature readings by data source, and adds nothing
        /// for any other source. Each reading is parsed in the set point's unit and converted to
        /// targetUnit; if parsing or conversion throws, the raw value is added instead, so Datas
        /// always gains one entry per reading. All with a lambda that always returns true serves as
        /// a loop over every reading. setPointData must be a TCSetPointDataBase.
        /// </summary>
        protected override void GetUncertaintyRepTData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        {
            TypeAComponentDataSource typeA = TypeAComponentDataSource.Parse(dataSourceTypeID);
            if (typeA == TypeAComponentDataSource.FromData)
            {
                (setPointData as TCSetPointDataBase).UUTTemperatureData.All(t =>
                {
                    try
                    {
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value
                        });
                    }
                    catch (System.Exception)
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
            else if (typeA == TypeAComponentDataSource.FromRefData)
            {
                (setPointData as TCSetPointDataBase).RefTemperatureData.All(t =>
                {
                    try
                    {
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value
                        });
                    }
                    catch (System.Exception)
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
        /// Same pattern for the electrical readings: UUT readings are parsed in
        /// DUTOutputSingalUnitString, and reference readings in the set point's
        /// NominalRefEValueUnitString, before conversion to targetUnit.
        /// </summary>
        protected override void GetUncertaintyRepEData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        {
            TypeAComponentDataSource typeA = TypeAComponentDataSource.Parse(dataSourceTypeID);
            if (typeA == TypeAComponentDataSource.FromData)
            {

                (setPointData as TCSetPointDataBase).UUTData.All(t =>
                {
                    try
                    {
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, DUTOutputSingalUnitString).ToUnit(targetUnit).Value
                        });
                    }
                    catch (System.Exception)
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
            else if (typeA == TypeAComponentDataSource.FromRefData)
            {
                (setPointData as TCSetPointDataBase).RefData.All(t =>
                {
                    try
                    {
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.NominalRefEValueUnitString).ToUnit(targetUnit).Value
                        });
                    }
                    catch (System.Exception)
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
        #endregion
        #region Intepolation
        /// <summary>
        /// Fills a technical indicator with the averages of the set points that match the zinc,
        /// aluminium, antimony or copper checks. Set points that match none are ignored, and when
        /// several match the same point the last one wins.
        /// </summary>
        private void CalIndexingPoints()
        {
            this.InitalizeIndexingPoints();
            var technicalIndicator = new STCTechnicalIndicator();
            TestItemOfIndicator.SetPointDatas.ToList().ForEach(t =>
            {
                if (STCTechnicalIndicator.IsZincPoint(t.TemperatureSetPoint))
                    technicalIndicator.Zinc = t.Average;
                else if (STCTechnicalIndicator.IsAluminumPoint(t.TemperatureSetPoint))
                    technicalIndicator.Aluminum = t.Average;
                else if (STCTechnicalIndicator.IsAntimonyPoint(t.TemperatureSetPoint))
                    technicalIndicator.Antimony = t.Average;
                else if (STCTechnicalIndicator.IsCopperPoint(t.TemperatureSetPoint))
                    technicalIndicator.Copper = t.Average;
            });

            // The converter built from the measured averages gives the unit's curve; the one from
            // a default-constructed indicator gives the reference curve the corrections are
            // measured against.
            TSensorConverterBase calcultor = technicalIndicator.GetConverter();
            var technicalIndicator_Standard = new STCTechnicalIndicator();
            TSensorConverterBase calcultor_Standard = technicalIndicator_Standard.GetConverter();
            // For each indexing point, Value is the signal the measured curve gives at the set
            // point, and CorrectionValue is the set point minus the temperature the reference
            // curve returns for that signal. For example, if the reference curve maps the signal
            // back to 498.7, the correction at 500 is 500 − 498.7 = 1.3. Value is electrical, so
            // it takes the electrical digits.
            IndexingPoints.ToList().ForEach(t =>
            {
                t.Value = calcultor.TtoE(t.SetPoint);
                t.CorrectionValue = t.SetPoint - calcultor_Standard.EtoT(t.Value);
                t.DecimalDigits = this.UUTDecimalDigits;
                t.EUnit = technicalIndicator.ElectricySignalUnit.ToString();
            });
        }
        #endregion
        #region Historical Error
        /// <summary>
        /// Historical errors come only from the indicator item's set points.
        /// </summary>
        public override Dictionary<TestItemType, List<HistoricalData>> GetHistoricalErrorData(CalibrationRecord record)
        {
            var testItemTypes = GetTestItemType(false);
            return GetHistoricalErrorDataInternal(record, this.TestItemOfIndicator.SetPointDatas, testItemTypes);
        }
        /// <summary>
        /// isSwitch is ignored; the list always holds the single Indicator type.
        /// </summary>
        protected override List<TestItemType> GetTestItemType(bool isSwitch = false)
        {
            List<TestItemType> testitemTypes = new List<TestItemType>();
            testitemTypes.Add(TestItemType.Indicator);
            return testitemTypes;
        }
        /// <summary>
        /// Only final-result set points yield an error, built from their average with the unit of
        /// their maximum difference; any other set point gives NaN.
        /// </summary>
        protected override ErrorResult GetSetPointIndicatorError(SetPointDataBase dataBase)
        {
            STDSTCSetPointDataFinalResult fr = dataBase as STDSTCSetPointDataFinalResult;
            if (fr != null)
                return new ErrorResult(fr.Average, null, fr.MaxDifferenceUnitStr);
            return double.NaN;
        }

        /// <summary>
        /// A tolerance exists only for the Indicator type on final-result set points, taken as the
        /// maximum reading-error tolerance; every other case returns null.
        /// </summary>
        protected override ToleranceValue GetErrorToleranceByType(SetPointDataBase dataBase,
            TestItemType type)
        {
            STDSTCSetPointDataFinalResult fr = dataBase as STDSTCSetPointDataFinalResult;
            if (fr != null)
            {
                if (type == TestItemType.Indicator)
                {
                    return fr.ToleranceOfMaxReadingError;
                }
            }
            return null;
        }
        #endregion
        #endregion
    }
}
