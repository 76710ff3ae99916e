/*
 * Holds one calibration record for a device whose UUTInfo is an IPConvertersInfo: check items for
 * appearance, insulation resistance and air pressure change, plus reading and hysteresis errors
 * measured on ascending and descending strokes. Initialize clears the results, picks the
 * calculation method and, once UUTInfo is set, builds PressureData with one entry per profile
 * point per cycle and groups it by cycle for display. Calculate first derives the two tolerances
 * from the output signal span and the accuracy, then runs each item that is not NotCalibration.
 * Set point results are folded into one SetPointFinalResult per profile point, and every item
 * status feeds TestResult. The uncertainty overrides read from and write back to those final
 * results and to UUTInfo.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Data;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.DomainModel.Utils.TestData;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.Uncertainty;
using System.Windows.Controls;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// Marked serializable, so every field below is stored with the record except those flagged
    /// NonSerialized.
    /// </summary>
    [Serializable]
    public class JJG23_1989_TestData : TestDataBase
    {
        #region "Test items"
        #region "ITestResultItem TestItems"  
        /// <summary>
        /// Lazily created result item objects; each one is bound to the matching status property so
        /// the two stay in step.
        /// </summary>
        private TestResultItemWithBool _TestItemOfAppearanceCheckWithCode;
        private TestResultItemWithValue _TestItemOfInsulationResistanceWithCode;       
        #endregion
        #region "CalibrationRecordTestItemStatus TestItems"        
        /// <summary>
        /// The non-pressure check items start as Pass; only a failed check or a calibration item
        /// setting changes them.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
        private CalibrationRecordTestItemStatus _TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;        
        private CalibrationRecordTestItemStatus _IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Default insulation reading; 21 is at or above the 20 limit used by
        /// JudgeInsulationResistance and the value setter, so it starts out passing.
        /// </summary>
        private double _InsulationResistanceValue = 21;        
        #endregion
        #region "Bool TestItems"
        /// <summary>
        /// Default defers to the global setting in Initialize; CalculatedByNominalValue makes the
        /// point calculation compare against the set point instead of the measured reference.
        /// </summary>
        private CalculationMethod _CalculationMethod = CalculationMethod.Default;
        private bool _IsCheckReadingError = false;
        private bool _IsCheckHysteresisError = false;

        /// <summary>
        /// Reading and hysteresis errors start as InCalibration, meaning no verdict until
        /// CalculateAllSetpoints runs on complete data.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
        private CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;

        #endregion
        #endregion

        #region "Generic List / Collection /Complex object"

        /// <summary>
        /// One entry per profile point, reused between calculations and matched by calibration
        /// point sequence number.
        /// </summary>
        private ObservableCollection<SetPointFinalResult> _PressureDataFinalResult = new ObservableCollection<SetPointFinalResult>();

        #endregion

        #region "double"

        /// <summary>
        /// NaN means not calculated; the matching setters then show "/" in both display strings.
        /// </summary>
        private double _MaxReadingError = double.NaN;
        private double _MaxHysteresisError = double.NaN;

        #endregion

        #region "string"

        private string _MaxReadingErrorStr;
        /// <summary>
        /// Created on first access by its property, which also registers the two reading error
        /// strings with it.
        /// </summary>
        private NumericWithSymbolHandler _MaxReadingErrorSymbolHandler;
        private string _MaxReadingErrorPercentStr;
        private string _MaxHysteresisErrorStr;
        private string _MaxHysteresisErrorPercentStr;
        private double _ToleranceOfReading = 0;
        private string _ToleranceOfReadingStr;
        private string _ToleranceOfReadingPercentStr;
        private double _ToleranceOfHysteresisError = 0;
        private string _ToleranceOfHysteresisErrorStr;
        private string _ToleranceOfHysteresisPercentStr;


        #endregion

        #region "Generic List / Collection /Complex object"
        /// <summary>
        /// A WPF view cannot be serialized, so it is rebuilt by InitilizeGroupedTestDataList
        /// instead of being stored.
        /// </summary>
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;
        #endregion

        #region "ITestResultItem"
        /// <summary>
        /// Lazily created by TestItemOfAirPressureChangeWithCode and bound to
        /// TestItemOfAirPressureChange.
        /// </summary>
        private TestResultItemWithBool _TestItemOfAirPressureChangeWithCode;
       
        #endregion

        #region "CalibrationRecordTestItemStatus"
        
        private CalibrationRecordTestItemStatus _TestItemOfAirPressureChange = CalibrationRecordTestItemStatus.Pass;

        #endregion
        #region "Construct"
        /// <summary>
        /// Runs Initialize with no UUTInfo or profile passed in; Initialize then stops before
        /// building pressure data if UUTInfo is null.
        /// </summary>
        public JJG23_1989_TestData() { Initialize(); }

        /// <summary>
        /// Lets the base type store the UUT info, profile and accuracy grades before Initialize
        /// uses them to size the decimal digits and build PressureData.
        /// </summary>
        public JJG23_1989_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            Initialize();
        }



        #endregion

        #region "Aid"
        /// <summary>
        /// All five item statuses in a fixed order; IsValidData, Calculate and IsPass all read this
        /// list. A new list is built on each read, so changing it does not change the record.
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                return new List<CalibrationRecordTestItemStatus>()
                {
                    this.TestItemOfAppearanceCheck,                     
                    this.TestItemOfInsulationResistance, 
                    this.TestItemOfReadingError,
                    this.TestItemOfHysteresisError,
                    this.TestItemOfAirPressureChange
                };
            }
        }

        /// <summary>
        /// Only the three checks that do not depend on the pressure readings; reading and
        /// hysteresis error are left out.
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> VisualTestItemStatusList
        {
            get
            {
                return new List<CalibrationRecordTestItemStatus>()
                {
                    this.TestItemOfAppearanceCheck,                     
                    this.TestItemOfInsulationResistance,
                    this.TestItemOfAirPressureChange
                };
            }
        }
        #endregion



        #region "IPageDataProvider Members"       

        /// <summary>
        /// The override path treats the record as existing, so a hysteresis status already set to
        /// Pass or UnPass is kept.
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            this.InitialCalibrationItems(false, calItemsSetting);
        }

        /// <summary>
        /// Applies the calibration item settings: each check item initialises itself from the list,
        /// and hysteresis error is set from the entry with code "HysteresisError". If no such entry
        /// exists, the hysteresis fields are left untouched.
        /// </summary>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            CalibrationItem currCalItem = null;

            this.TestItemOfAppearanceCheckWithCode.Initialize(calItemsSetting);
            this.TestItemOfInsulationResistanceWithCode.Initialize(calItemsSetting);

            // Takes the first matching entry; later duplicates with the same code are ignored.
            currCalItem = calItemsSetting.Where(t => t.Code == "HysteresisError").FirstOrDefault();
            if (currCalItem != null)
            {
                // A setting of InCalibration means the item is to be tested, so hysteresis
                // checking is switched on.
                if (currCalItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    this.IsCheckHysteresisError = true;
                    // A new record, or a status that is InCalibration, NotCalibration or similar,
                    // is reset to Pass; an existing verdict of Pass or UnPass survives reopening.
                    if (isNew || (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass
                                  && this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass))
                    {
                        this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                    }
                }
                else
                {
                    // Any other selected status, for example NotCalibration, switches checking off
                    // and copies that status in directly.
                    this.IsCheckHysteresisError = false;
                    this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(currCalItem.SelectedStatus.StatusID);
                }
            }

            this.TestItemOfAirPressureChangeWithCode.Initialize(calItemsSetting);

            // Reading error is always tested whatever the settings say, so it is forced back to
            // InCalibration with checking on.
            this.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            this.IsCheckReadingError = true;
        }
        #endregion

        #region "Test items"
        #region "CalibrationRecordTestItemStatus TestItems"
        /// <summary>
        /// Raw status of the appearance check; DoAppearanceCheck copies the bound result item's
        /// status here.
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfAppearanceCheck
        {
            get { return this._TestItemOfAppearanceCheck; }
            set { SetPropertyValue(ref _TestItemOfAppearanceCheck, value, "TestItemOfAppearanceCheck", true); }
        }

        public TestResultItemWithBool TestItemOfAppearanceCheckWithCode
        {
            get
            {
                // Built on first read with IsPass taken from the current status, then bound to
                // TestItemOfAppearanceCheck; the binding call returns the item, hence the cast.
                if (_TestItemOfAppearanceCheckWithCode == null)
                { _TestItemOfAppearanceCheckWithCode = new TestResultItemWithBool("AppearanceCheck") { IsCheck = true, IsPass = TestResultItemWithBool.TestItemStatusToIsPass(this.TestItemOfAppearanceCheck) }.TestItemStatusBinding(() => this.TestItemOfAppearanceCheck) as TestResultItemWithBool; }
                return _TestItemOfAppearanceCheckWithCode;
            }
            set
            {
                // The reverse binding is only attached when SetPropertyValue reports a change, so
                // assigning the same item twice does not bind it again.
                if (SetPropertyValue(ref _TestItemOfAppearanceCheckWithCode, value, () => this.TestItemOfAppearanceCheckWithCode))
                { value.TestItemStatusReverseBinding(() => this.TestItemOfAppearanceCheck); }
            }
        }

        /// <summary>
        /// Returns true for NotCalibration without touching the status. Otherwise the result item's
        /// status wins over the stored one and only Pass counts as passing.
        /// </summary>
        public bool DoAppearanceCheck()
        {
            if (this.TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.NotCalibration) { return true; }
            this.TestItemOfAppearanceCheck = this.TestItemOfAppearanceCheckWithCode.TestItemStatus;
            return this.TestItemOfAppearanceCheckWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
        }


        public CalibrationRecordTestItemStatus TestItemOfInsulationResistance
        {
            get { return this._TestItemOfInsulationResistance; }
            set { SetPropertyValue(ref _TestItemOfInsulationResistance, value, "TestItemOfInsulationResistance", true); }
        }

        /// <summary>
        /// The value item carries unit "MΩ", a value of 21 and JudgeInsulationResistance as its
        /// judge, and starts from the current InsulationResistanceValue.
        /// </summary>
        public TestResultItemWithValue TestItemOfInsulationResistanceWithCode
        {
            get
            {
                if (_TestItemOfInsulationResistanceWithCode == null)
                {
                    _TestItemOfInsulationResistanceWithCode = new TestResultItemWithValue("InsulationResistance", "MΩ", 21,
                        JudgeInsulationResistance)
                    {
                        IsCheck = true,
                        Value = this.InsulationResistanceValue
                    }.TestItemStatusBinding(() => this.TestItemOfInsulationResistance) as TestResultItemWithValue;
                }
                return _TestItemOfInsulationResistanceWithCode;
            }
            set
            {
                if (SetPropertyValue(ref _TestItemOfInsulationResistanceWithCode, value, () => this.TestItemOfInsulationResistanceWithCode))
                { value.TestItemStatusReverseBinding(() => this.TestItemOfInsulationResistance); }
            }
        }

        /// <summary>
        /// Same pattern as DoAppearanceCheck: NotCalibration passes, otherwise the result item's
        /// status is copied in and must be Pass.
        /// </summary>
        public bool DoIsPassInsulationResistance()
        {
            if (this.TestItemOfInsulationResistance == CalibrationRecordTestItemStatus.NotCalibration) { return true; }
            this.TestItemOfInsulationResistance = this.TestItemOfInsulationResistanceWithCode.TestItemStatus;
            return this.TestItemOfInsulationResistanceWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
        }


        /// <summary>
        /// Separate pass flag driven by InsulationResistanceValue; each real change re-runs
        /// DoIsPassInsulationResistance, which syncs TestItemOfInsulationResistance from the result
        /// item.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassInsulationResistanceItem
        {
            get { return this._IsPassInsulationResistanceItem; }
            set
            {
                if (SetPropertyValue(ref _IsPassInsulationResistanceItem, value, "IsPassInsulationResistanceItem"))
                    DoIsPassInsulationResistance();
            }
        }
               

        /// <summary>
        /// Judges before storing: 19.5 gives UnPass, and 20 or more gives Pass. NaN skips the
        /// judgement and leaves the previous verdict while still storing NaN.
        /// </summary>
        public double InsulationResistanceValue
        {
            get { return this._InsulationResistanceValue; }
            set
            {
                if (!double.IsNaN(value))
                    IsPassInsulationResistanceItem = value < 20
                                                         ? CalibrationRecordTestItemStatus.UnPass
                                                         : CalibrationRecordTestItemStatus.Pass;
                SetPropertyValue(ref _InsulationResistanceValue, value, "InsulationResistanceValue");
            }
        }

        /// <summary>
        /// The same 20 limit as the value setter, for the result item: 20 passes, 19.99 fails.
        /// </summary>
        private bool JudgeInsulationResistance(double value)
        {
            return value >= 20;
        }
        #endregion

        #region "Bool TestItems"
        public CalculationMethod CalculationMethod
        {
            get
            {
                return this._CalculationMethod;
            }
            set
            {
                this.SetPropertyValue(ref this._CalculationMethod, value, "CalculationMethod");
            }
        }

        public bool IsCheckReadingError
        {
            get
            {
                return this._IsCheckReadingError;
            }
            set
            {
                this.SetPropertyValue(ref this._IsCheckReadingError, value, "IsCheckReadingError");
            }
        }

        public bool IsCheckHysteresisError
        {
            get
            {
                return this._IsCheckHysteresisError;
            }
            set
            {
                this.SetPropertyValue(ref this._IsCheckHysteresisError, value, "IsCheckHysteresisError");
            }
        }

        /// <summary>
        /// Setting NotCalibration here cascades to hysteresis error as well, because hysteresis is
        /// computed from the same stroke readings.
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfReadingError
        {
            get
            {
                return this._TestItemOfReadingError;
            }
            set
            {
                // The cascade only runs on an actual change reported by SetPropertyValue.
                if (this.SetPropertyValue(ref this._TestItemOfReadingError, value, "TestItemOfReadingError", true))
                {
                    if (this._TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
                    }
                }
            }
        }

        /// <summary>
        /// A new item is built on every read from the current status and is not bound back, so
        /// changes made to it are not stored here. It serves as input to GetCalItemSettingTxt when
        /// composing failure text.
        /// </summary>
        public TestResultItemWithBool TestItemOfReadingErrorWithCode
        {
            get
            {
                return new TestResultItemWithBool("ReadingError") { TestItemStatus = this.TestItemOfReadingError };
            }
        }



        public CalibrationRecordTestItemStatus TestItemOfHysteresisError
        {
            get
            {
                return this._TestItemOfHysteresisError;
            }
            set
            {
                this.SetPropertyValue(ref this._TestItemOfHysteresisError, value, "TestItemOfHysteresisError", true);
            }
        }

        /// <summary>
        /// Same as TestItemOfReadingErrorWithCode: a fresh, unbound snapshot of the hysteresis
        /// status carrying the "HysteresisError" code.
        /// </summary>
        public TestResultItemWithBool TestItemOfHysteresisErrorWithCode
        {
            get
            {
                return new TestResultItemWithBool("HysteresisError") { TestItemStatus = this.TestItemOfHysteresisError };
            }
        }
        #endregion
        #endregion

        #region "Generic List / Collection /Complex object"
        private ObservableCollection<RoundTripIPConvertersSetPointData> _PressureData;
        /// <summary>
        /// Every set point on every cycle in profile order; replaced as a whole by InitilizeProfile
        /// rather than edited in place.
        /// </summary>
        public ObservableCollection<RoundTripIPConvertersSetPointData> PressureData
        {
            get { return this._PressureData; }
            set { this.SetPropertyValue(ref this._PressureData, value, "PressureData"); }
        }

        /// <summary>
        /// Cycle-grouped view over PressureData. It goes stale if PressureData is replaced without
        /// calling InitilizeGroupedTestDataList again.
        /// </summary>
        public ListCollectionView GroupedTestDataList
        {
            get { return this._GroupedTestDataList; }
            set { this.SetPropertyValue(ref this._GroupedTestDataList, value, "GroupedTestDataList"); }
        }

        public ObservableCollection<SetPointFinalResult> PressureDataFinalResult
        {
            get
            {
                return this._PressureDataFinalResult;
            }
            set
            {
                this._PressureDataFinalResult = value;
            }
        }

        #endregion

        #region "double"
        /// <summary>
        /// Aggregated reading error over all final results, shown both in output units and as a
        /// percentage of the output span.
        /// </summary>
        public double MaxReadingError
        {
            get
            {
                return _MaxReadingError;
            }
            set
            {
                // Every assignment marks the symbol handler unavailable; CalculateAllSetpoints
                // re-enables it only after a real value is found.
                this.MaxReadingErrorSymbolHandler.IsAvailable = false;                

                if (double.IsNaN(value))
                {
                    MaxReadingErrorStr = "/";
                    MaxReadingErrorPercentStr = "/";
                }
                else
                {
                    var currUUTInfo = this.UUTInfo as IPConvertersInfo;
                    // Percent of span, e.g. 0.05 on a 4 to 20 output gives 0.05 / 16 * 100 =
                    // 0.3125 before DecimalDigitsRound.Round with 2 digits. Math.Abs keeps the
                    // percentage sign the same as the error even if Up is below Down.
                    MaxReadingErrorStr = TestDataBase.GetBindingValueWithPlusSign(value, this.UUTDecimalDigits, currUUTInfo.GetOutputSignalUnit());
                    MaxReadingErrorPercentStr = DecimalDigitsRound.Round(value / Math.Abs(currUUTInfo.OutputSignal.Up.P - currUUTInfo.OutputSignal.Down.P) * 100, 2);
                }
                this.SetPropertyValue(ref _MaxReadingError, value, "MaxReadingError");
            }
        }

        public string MaxReadingErrorStr
        {
            get
            {
                return _MaxReadingErrorStr;
            }
            set
            {
                this.SetPropertyValue(ref _MaxReadingErrorStr, value, "MaxReadingErrorStr");
            }
        }

        /// <summary>
        /// The handler is created on first read and wired once. The Source check means the two
        /// string properties are registered only the first time, even if the getter is read
        /// repeatedly.
        /// </summary>
        public NumericWithSymbolHandler MaxReadingErrorSymbolHandler
        {
            get
            {
                if (this._MaxReadingErrorSymbolHandler == null)
                {
                    this._MaxReadingErrorSymbolHandler = new NumericWithSymbolHandler();
                }
                
                if (this._MaxReadingErrorSymbolHandler.Source == null)
                {
                    this._MaxReadingErrorSymbolHandler.Source = this;
                    this._MaxReadingErrorSymbolHandler.AddProperty(() => this.MaxReadingErrorStr);
                    this._MaxReadingErrorSymbolHandler.AddProperty(() => this.MaxReadingErrorPercentStr);                   
                }
               
                return this._MaxReadingErrorSymbolHandler;
            }
            set
            {
                SetPropertyValue(ref _MaxReadingErrorSymbolHandler, value, () => this.MaxReadingErrorSymbolHandler);
            }
        }

        public string MaxReadingErrorPercentStr
        {
            get
            {
                return _MaxReadingErrorPercentStr;
            }
            set
            {
                this.SetPropertyValue(ref _MaxReadingErrorPercentStr, value, "MaxReadingErrorPercentStr");
            }
        }

        /// <summary>
        /// Same display derivation as MaxReadingError, but formatted with GetBindingValue rather
        /// than the plus-sign variant and without touching a symbol handler.
        /// </summary>
        public double MaxHysteresisError
        {
            get
            {
                return _MaxHysteresisError;
            }
            set
            {
                if (double.IsNaN(value))
                {
                    this.MaxHysteresisErrorStr = "/";
                    this.MaxHysteresisErrorPercentStr = "/";
                }
                else
                {
                    var currUUTInfo = this.UUTInfo as IPConvertersInfo;
                    MaxHysteresisErrorStr = DecimalDigitsRound.GetBindingValue(value, this.UUTDecimalDigits, currUUTInfo.GetOutputSignalUnit());
                    MaxHysteresisErrorPercentStr = DecimalDigitsRound.Round(value / Math.Abs(currUUTInfo.OutputSignal.Up.P - currUUTInfo.OutputSignal.Down.P) * 100, 2);
                }
                this.SetPropertyValue(ref _MaxHysteresisError, value, "MaxHysteresisError");
            }
        }

        public string MaxHysteresisErrorStr
        {
            get
            {
                return _MaxHysteresisErrorStr;
            }
            set
            {
                this.SetPropertyValue(ref _MaxHysteresisErrorStr, value, "MaxHysteresisErrorStr");
            }
        }

        public string MaxHysteresisErrorPercentStr
        {
            get
            {
                return _MaxHysteresisErrorPercentStr;
            }
            set
            {
                this.SetPropertyValue(ref _MaxHysteresisErrorPercentStr, value, "MaxHysteresisErrorPercentStr");
            }
        }

        /// <summary>
        /// Reading tolerance is shown with a leading ± sign and the output unit, plus the same
        /// percent-of-span figure as the errors.
        /// </summary>
        public double ToleranceOfReading
        {
            get
            {
                return _ToleranceOfReading;
            }
            set
            {
                if (double.IsNaN(value))
                {
                    this.ToleranceOfReadingStr = "/";
                    this.ToleranceOfReadingPercentStr = "/";
                }
                else
                {
                    var currUUTInfo = this.UUTInfo as IPConvertersInfo;
                    ToleranceOfReadingStr = string.Format("\u00B1{0}{1}",
                        DecimalDigitsRound.TailComplementZeroToCertainDigits(value, this.UUTDecimalDigits),
                        currUUTInfo.GetOutputSignalUnit());
                    ToleranceOfReadingPercentStr = DecimalDigitsRound.Round(value / Math.Abs(currUUTInfo.OutputSignal.Up.P - currUUTInfo.OutputSignal.Down.P) * 100, 2);
                }
                this.SetPropertyValue(ref _ToleranceOfReading, value, "ToleranceOfReading");
            }
        }

        public string ToleranceOfReadingStr
        {
            get
            {
                return _ToleranceOfReadingStr;
            }
            set
            {
                this.SetPropertyValue(ref _ToleranceOfReadingStr, value, "ToleranceOfReadingStr");
            }
        }

        public string ToleranceOfReadingPercentStr
        {
            get
            {
                return _ToleranceOfReadingPercentStr;
            }
            set
            {
                this.SetPropertyValue(ref _ToleranceOfReadingPercentStr, value, "ToleranceOfReadingPercentStr");
            }
        }

        /// <summary>
        /// Hysteresis tolerance is shown without the ± prefix, since it bounds a magnitude.
        /// </summary>
        public double ToleranceOfHysteresisError
        {
            get
            {
                return _ToleranceOfHysteresisError;
            }
            set
            {
                if (double.IsNaN(value))
                {
                    this.ToleranceOfHysteresisErrorStr = "/";
                    this.ToleranceOfHysteresisPercentStr = "/";
                }
                else
                {
                    var currUUTInfo = this.UUTInfo as IPConvertersInfo;
                    ToleranceOfHysteresisErrorStr = string.Format("{0}{1}",
                        DecimalDigitsRound.TailComplementZeroToCertainDigits(value, this.UUTDecimalDigits),
                        currUUTInfo.GetOutputSignalUnit());
                    ToleranceOfHysteresisPercentStr = DecimalDigitsRound.Round(value / Math.Abs(currUUTInfo.OutputSignal.Up.P - currUUTInfo.OutputSignal.Down.P) * 100, 2);
                }
                this.SetPropertyValue(ref _ToleranceOfHysteresisError, value, "ToleranceOfHysteresisError");
            }
        }

        public string ToleranceOfHysteresisErrorStr
        {
            get
            {
                return _ToleranceOfHysteresisErrorStr;
            }
            set
            {
                this.SetPropertyValue(ref _ToleranceOfHysteresisErrorStr, value, "ToleranceOfHysteresisErrorStr");
            }
        }

        public string ToleranceOfHysteresisPercentStr
        {
            get
            {
                return _ToleranceOfHysteresisPercentStr;
            }
            set
            {
                this.SetPropertyValue(ref _ToleranceOfHysteresisPercentStr, value, "ToleranceOfHysteresisPercentStr");
            }
        }

        /// <summary>
        /// Both tolerances must exist before CalculateAllSetpoints runs, because the final results
        /// compare against them. An item that is Unknown or NotCalibration gets NaN and therefore
        /// shows "/".
        /// </summary>
        public void CalculateToleranceOfPressureData()
        {
            var currUUTInfo = this.UUTInfo as IPConvertersInfo;

            if (this.TestItemOfReadingError != CalibrationRecordTestItemStatus.Unknown
                && this.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Full-scale percentage of the output span, e.g. span 16 and FSPercent 0.5 give 16
                // * 0.5 * 0.01 = 0.08.
                this.ToleranceOfReading = (currUUTInfo.OutputSignal.Up.P - currUUTInfo.OutputSignal.Down.P) * currUUTInfo.Accuracy.FSPercent * 0.01;
            }
            else
            {
                this.ToleranceOfReading = double.NaN;
            }

            if (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Unknown
                && this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                double rangeLength = currUUTInfo.OutputSignal.Up.P - currUUTInfo.OutputSignal.Down.P;
                double accuracyByPercent = currUUTInfo.Accuracy.FSPercent;
                IPConvertersAccuracyGradesSetting accuracyGrades = this.AccuracyGrades as IPConvertersAccuracyGradesSetting;

                // The hysteresis percentage comes from the accuracy grade table for the device's
                // FSPercent, is scaled by the span, is rounded to 8 places and is made positive. A
                // table value of 0.5 on span 16 gives 0.08.
                this.ToleranceOfHysteresisError =
                    Math.Abs(Math.Round(accuracyGrades.GetAccuracyToleranceOfHysteresis(accuracyByPercent) * rangeLength * 0.01, 8)); 
            }
            else
            {
                this.ToleranceOfHysteresisError = double.NaN;
            }
        }
        #endregion

        #region "boolean"  
        /// <summary>
        /// Empty PressureData passes, since All over no elements is true.
        /// </summary>
        public bool IsValidPressureData()
        {
            return PressureData.All((spData) => { return ValidSingleSetPoint(spData); });
        }
        #endregion

        #region "ITestResultItem"
        #region "ITestResultItem TestItems"  
        /// <summary>
        /// Lazily created like the appearance item, but with the code "Airpressurechange", and
        /// bound to TestItemOfAirPressureChange.
        /// </summary>
        public TestResultItemWithBool TestItemOfAirPressureChangeWithCode
        {
            get
            {
                if (_TestItemOfAirPressureChangeWithCode == null)
                { _TestItemOfAirPressureChangeWithCode = new TestResultItemWithBool("Airpressurechange") { IsCheck = true, IsPass = TestResultItemWithBool.TestItemStatusToIsPass(this.TestItemOfAirPressureChange) }.TestItemStatusBinding(() => this.TestItemOfAirPressureChange) as TestResultItemWithBool; }
                return _TestItemOfAirPressureChangeWithCode;
            }
            set
            {
                if (SetPropertyValue(ref _TestItemOfAirPressureChangeWithCode, value, () => this.TestItemOfAirPressureChangeWithCode))
                { value.TestItemStatusReverseBinding(() => this.TestItemOfAirPressureChange); }
            }
        }
        
        #endregion

        #region "CalibrationRecordTestItemStatus TestItems"        
        public CalibrationRecordTestItemStatus TestItemOfAirPressureChange
        {
            get { return this._TestItemOfAirPressureChange; }
            set { SetPropertyValue(ref _TestItemOfAirPressureChange, value, "TestItemOfAirPressureChange", true); }
        }

        /// <summary>
        /// NotCalibration passes outright; otherwise the bound result item decides and only Pass
        /// returns true.
        /// </summary>
        public bool DoIsPassAirPressureChange()
        {
            if (this.TestItemOfAirPressureChange == CalibrationRecordTestItemStatus.NotCalibration) { return true; }
            this.TestItemOfAirPressureChange = this.TestItemOfAirPressureChangeWithCode.TestItemStatus;
            return this.TestItemOfAirPressureChangeWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
        }
        #endregion 
        #endregion       

        /// <summary>
        /// Filled by CalculateAllSetpoints: the localized pass text, a tolerance and max-error
        /// summary, or "/" when data is incomplete.
        /// </summary>
        public string ReadingErrorResultMessage { get; set; }
        public string HysteresisErrorResultMessage { get; set; }

        #region "override IPageDataProvider Members"
        /// <summary>
        /// Order matters: Clear resets results, the calculation method is chosen, and only with a
        /// UUTInfo are the digits set and the profile and grouping built. The digits must be set
        /// first because the display setters use them.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            this.Clear();

            // Default in the global setting defers to the I/P converter specific setting; any
            // other global choice overrides it.
            this.CalculationMethod = GlobalParam.Instance.CalculationMethod == CalculationMethod.Default ?
                GlobalParam.Instance.IPConverters.CalculationMethod : GlobalParam.Instance.CalculationMethod;

            if (this.UUTInfo == null) return;
             var currUUTInfo = this.UUTInfo as IPConvertersInfo;
             this.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(currUUTInfo.Resolution);
             // Reference values keep one more decimal place than the UUT, e.g. 2 UUT digits give 3
             // reference digits.
             this.ReferenceDecimalDigits = this.UUTDecimalDigits + 1;
            this.InitilizeProfile();
            this.InitilizeGroupedTestDataList();
        }



        /// <summary>
        /// Rebuilds PressureData from the profile. For 2 cycles of 3 points it creates 6 entries
        /// with sequence numbers 1,2,3,1,2,3 and CycleIndex 0,0,0,1,1,1.
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            this.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            //flush pressureData List
            PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
            // Final results are emptied too, so CalculateAllSetpoints recreates one per profile
            // point on its next run.
            PressureDataFinalResult.Clear();
            if (this.Profile != null && this.Profile.Points != null)
            {
                for (int cycleIndex = 0; cycleIndex < this.Profile.Cycles; cycleIndex++)
                {
                    for (int i = 0; i < this.Profile.Points.Count; i++)
                    {

                        RoundTripIPConvertersSetPointData spData = new RoundTripIPConvertersSetPointData();
                        spData.TestData = this;
                        spData.CalibrationPoint = new CalibrationPointInfo(this.Profile.Points[i].SetPoint);
                        // When asked, both stroke reference values start at the set point so only
                        // the UUT readings need entering.
                        if (isInitilizeRefValue)
                        {
                            spData.AscRefValue = this.Profile.Points[i].SetPoint;
                            spData.DescRefValue = this.Profile.Points[i].SetPoint;
                        }
                        spData.SetPoint = this.Profile.Points[i].SetPoint;
                        // Nominal output is the device's EMFToPressure mapping of the set point;
                        // CalculateSingleSetPoint recomputes it the same way.
                        spData.NominalValue = (this.UUTInfo as IPConvertersInfo).EMFToPressure(this.Profile.Points[i].SetPoint);
                        // The sequence number restarts at 1 on each cycle; CalculateAllSetpoints
                        // relies on it to gather one point's readings across cycles.
                        spData.CalibrationPoint.SequenceNumber = i + 1;
                        spData.SequenceNumber = i + 1;
                        spData.CycleIndex = cycleIndex;

                        PressureData.Add(spData);
                    }
                }

               
                // Lets the profile round the set points of all created calibration points against
                // this record.
                this.Profile.RoundSetPoint(this.PressureData.Select(t => t.CalibrationPoint), this);
            }
        }

        /// <summary>
        /// Groups by CycleNumber so the display shows one block per cycle.
        /// </summary>
        public void InitilizeGroupedTestDataList()
        {
            if (PressureData == null) return;
            this.GroupedTestDataList = TestDataBase.CreateGroupedTestDataList(PressureData, "CycleNumber");
        }
        #endregion

        /// <summary>
        /// Resets the overall result and the failure text, sets all four error and tolerance values
        /// to NaN so their strings show "/", and clears each point's measured data.
        /// </summary>
        public override void Clear()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;

            NoPassContent = string.Empty;

            MaxHysteresisError = MaxReadingError = ToleranceOfHysteresisError = ToleranceOfReading = double.NaN;

            if (PressureData != null)
            {
                foreach (var spData in this.PressureData)
                {
                    spData.ClearTestData();
                }
            }
        }

        /// <summary>
        /// Returns false when every item is NotCalibration, as there is nothing to record. When
        /// GetIsVisualTestItemPass reports false, it returns true at once without checking the
        /// pressure readings.
        /// </summary>
        public override bool IsValidData()
        {
            bool isValid = true;
            var NotCalCount = this.TestItemStatusList.Count(status => status == CalibrationRecordTestItemStatus.NotCalibration);
            if (this.TestItemStatusList.Count == NotCalCount) return false;


            if (!GetIsVisualTestItemPass()) { return true; }

            // Only checked while reading error is active. A missing or empty PressureData is
            // invalid, otherwise the first point that fails ValidData stops the scan.
            if (this.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {

                if (PressureData != null && PressureData.Count > 0)
                {
                    foreach (var singleSetPointData in PressureData)
                    {
                        // Re-points the back reference before validating, because the point's
                        // checks may read settings from this record.
                        singleSetPointData.TestData = this;
                        if (!singleSetPointData.ValidData())
                        {
                            isValid = false;
                            break;
                        }
                    }
                }
                else
                {
                    isValid = false;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Hands the assignment step to each set point; a null PressureData is skipped.
        /// </summary>
        public override void AssignmentData()
        {
            if (PressureData == null) return;
            foreach (var spData in this.PressureData)
            {
                spData.AssignmentData();
            }
        }

        #region "Calculation"

        /// <summary>
        /// Returns failure lines for the reading and hysteresis errors, or an empty string. If any
        /// point fails ValidData, nothing is calculated: reading error, and hysteresis unless
        /// NotCalibration, go back to InCalibration with "/" messages.
        /// </summary>
        public string CalculateAllSetpoints()
        {
            StringBuilder returnStrBuilder = new StringBuilder();
            var currPressureData = this.UUTInfo as IPConvertersInfo;
            // Every point must be complete before any is calculated, so the final results are
            // never built from a partial set.
            bool isAllValid = PressureData.All((spData) => { return spData.ValidData(); });
            if (isAllValid)
            {
                foreach (var spData in PressureData)
                {
                    spData.Calculate();
                }

                for (int i = 0; i < this.Profile.Points.Count; i++)
                {
                    // The final result is looked up by the profile point's own sequence number and
                    // reused if found, so repeat calculations update the existing objects instead
                    // of adding more.
                    var finalResult = PressureDataFinalResult.FirstOrDefault((p) => p.CalibrationPoint.SequenceNumber == this.Profile.Points[i].SequenceNumber);
                    if (finalResult == null)
                    {
                        finalResult = new SetPointFinalResult();
                        finalResult.SetPoint = this.Profile.Points[i].SetPoint;
                        PressureDataFinalResult.Add(finalResult);
                    }
                    else
                    {
                        finalResult.ClearResultData();
                    }

                    finalResult.CalibrationPoint = this.Profile.Points[i];
                    // Gathers that point's readings across all cycles using the 1-based position
                    // in the profile, matching the SequenceNumber given in InitilizeProfile.
                    var currSpDatas = PressureData.Where((pData) => pData.SequenceNumber == (i + 1));

                    if (currSpDatas != null && currSpDatas.Count() > 0)
                    {

                        finalResult.MaxReadingError = PressureDataCalculator.GetAbsMaxValue(currSpDatas.Select(pData => pData.ReadingError).ToList());
                        finalResult.MaxReadingErrorString = TestDataBase.GetBindingValueWithPlusSign(finalResult.MaxReadingError, this.UUTDecimalDigits, "");

                        // Average corrected ascending value over cycles, e.g. errors 0.05 and 0.03
                        // at nominal 12 give 12.04. The unrounded averages feed the combined
                        // average below.
                        var ascAverage = currSpDatas.Average(pData => pData.AscReadingError + pData.NominalValue);
                        finalResult.AscAverageValue = DecimalDigitsRound.RoundDouble(ascAverage, this.UUTDecimalDigits);
                        finalResult.AscAverageValueString = DecimalDigitsRound.Round45(finalResult.AscAverageValue, this.UUTDecimalDigits);

                        var descAverage = currSpDatas.Average(pData => pData.DescReadingError + pData.NominalValue);
                        finalResult.DescAverageValue = DecimalDigitsRound.RoundDouble(descAverage, this.UUTDecimalDigits);
                        finalResult.DescAverageValueString = DecimalDigitsRound.Round45(finalResult.DescAverageValue, this.UUTDecimalDigits);

                        finalResult.AverageValueOfAscDescAverage = DecimalDigitsRound.RoundDouble((ascAverage + descAverage) / 2, this.UUTDecimalDigits);
                        finalResult.AverageValueOfAscDescAverageString = DecimalDigitsRound.Round45(finalResult.AverageValueOfAscDescAverage, this.UUTDecimalDigits);

                        // The cycle with the largest absolute reading error supplies the UUT
                        // readings shown at the maximum error.
                        var maxErrorSpDate = currSpDatas.OrderByDescending(t => System.Math.Abs(t.ReadingError)).FirstOrDefault();
                        finalResult.AscUUTValueAtMaxError = maxErrorSpDate.AscUUTValue;
                        finalResult.AscUUTValueAtMaxErrorString = DecimalDigitsRound.Round45(finalResult.AscUUTValueAtMaxError, this.UUTDecimalDigits);
                        finalResult.DescUUTValueAtMaxError = maxErrorSpDate.DescUUTValue;
                        finalResult.DescUUTValueAtMaxErrorString = DecimalDigitsRound.Round45(finalResult.DescUUTValueAtMaxError, this.UUTDecimalDigits);
                        // Picks the stroke with the larger absolute error; equal magnitudes fall
                        // to the descending value.
                        finalResult.UUTValueAtMaxError = Math.Abs(maxErrorSpDate.AscReadingError) > Math.Abs(maxErrorSpDate.DescReadingError)
                            ? finalResult.AscUUTValueAtMaxError : finalResult.DescUUTValueAtMaxError;
                        finalResult.UUTValueAtMaxErrorString = DecimalDigitsRound.Round45(finalResult.UUTValueAtMaxError, this.UUTDecimalDigits);
                    }
                    // Per-point flag against the overall tolerance; a NaN tolerance makes the
                    // comparison false.
                    finalResult.IsReadingErrorPass = Math.Abs(finalResult.MaxReadingError) <= ToleranceOfReading;

                    // Hysteresis is taken as the plain maximum here, not by absolute value, since
                    // each point's hysteresis error is stored as a magnitude.
                    finalResult.MaxHysteresisError = PressureData.Where((pData) => pData.SequenceNumber == (i + 1)).Max(pData => pData.HysteresisError);
                    finalResult.MaxHysteresisErrorString = DecimalDigitsRound.Round45(finalResult.MaxHysteresisError, this.UUTDecimalDigits);
                    finalResult.IsHysteresisErrorPass = Math.Abs(finalResult.MaxHysteresisError) <= ToleranceOfHysteresisError;
                }

                this.Profile.RoundSetPoint(this.PressureDataFinalResult.Select(t => t.CalibrationPoint), this);
                bool isHasAvailableData = false;
                // isHasAvailableData reports whether the list held a usable value; only then is
                // the symbol handler switched back on and applied.
                this.MaxReadingError = PressureDataCalculator.GetAbsMaxValue(PressureDataFinalResult.Select((spData) => spData.MaxReadingError).ToList(), ref isHasAvailableData);
                if (isHasAvailableData)
                {
                    this.MaxReadingErrorSymbolHandler.IsAvailable = true;
                    this.MaxReadingErrorSymbolHandler.ProcessIfIsAvailable();
                }


                // The overall verdict comes from each point's IsReadingPass, not from the
                // per-final-result IsReadingErrorPass flags computed above.
                bool passed = PressureData.All((spData) => spData.IsReadingPass);
                if (passed)
                {
                    TestItemOfReadingError = CalibrationRecordTestItemStatus.Pass;
                    ReadingErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                }
                else
                {
                    TestItemOfReadingError = CalibrationRecordTestItemStatus.UnPass;
                    // Composes tolerance and max error from the already formatted strings, so both
                    // tolerances and MaxReadingError must be set before this line runs.
                    ReadingErrorResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + this.ToleranceOfReadingStr
                                                + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + this.MaxReadingErrorStr;
                    returnStrBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATEDATAMAXERRORPOINT_WITHTEXT_WITHOUTSIGNANDUNIT"), this.ToleranceOfReadingStr,
                        this.MaxReadingErrorStr, GetCalItemSettingTxt(this.TestItemOfReadingErrorWithCode, true)));
                }
               
                   
                // Hysteresis is only aggregated and judged when the item is tested; otherwise
                // MaxHysteresisError keeps the NaN set by Calculate.
                if (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    this.MaxHysteresisError = PressureDataCalculator.GetAbsMaxValue(PressureDataFinalResult.Select((spData) => spData.MaxHysteresisError).ToList());
                    bool isPass = PressureData.All((spData) => spData.IsHysteresisPass);
                    if (isPass)
                    {
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                        this.HysteresisErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                    }
                    else
                    {
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                        this.HysteresisErrorResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + this.ToleranceOfHysteresisErrorStr
                                                            + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + this.MaxHysteresisErrorStr;
                        // Unlike the reading error line, this message also takes the range's upper
                        // unit as a separate argument.
                        returnStrBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_HYSTERESISMAXERRORPOINT_WITHTEXT"),
                           this.ToleranceOfHysteresisErrorStr,
                           this.MaxHysteresisErrorStr,
                           currPressureData.Range.Up.SUnit.ToString(),
                           GetCalItemSettingTxt(this.TestItemOfHysteresisErrorWithCode, true)));
                    }
                }                    
            }
            else
            {
                TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                if(this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                     TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                ReadingErrorResultMessage = 
                    HysteresisErrorResultMessage = "/";
            }

            return returnStrBuilder.ToString();
        }

        

        /// <summary>
        /// Full evaluation. Values are reset to NaN, the tolerances are computed, and each active
        /// item is checked in turn with its failure text collected into NoPassContent. Returns
        /// true, and sets TestResult to Pass, only if every status in TestItemStatusList is Pass or
        /// NotCalibration.
        /// </summary>
        public override bool Calculate()
        {
            StringBuilder passMsgBuilder = new StringBuilder();

            // Clears results from an earlier run so an item that is skipped this time shows "/"
            // instead of old numbers.
            this.MaxHysteresisError = this.MaxReadingError = this.ToleranceOfHysteresisError = this.ToleranceOfReading = double.NaN;

            // Must come before CalculateAllSetpoints, which compares final results and builds
            // messages from these tolerances.
            this.CalculateToleranceOfPressureData();

            if (this.TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!this.DoAppearanceCheck())
                {
                    // The item's AdditionalNote is appended after the formatted line, so a note
                    // ends up after its own line break.
                    passMsgBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED_WITHTEXT"),
                                                             GetCalItemSettingTxt(this.TestItemOfAppearanceCheckWithCode, true)) + this.TestItemOfAppearanceCheckWithCode.AdditionalNote);
                }
            }

            if (this.TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!this.DoIsPassInsulationResistance())
                {
                    passMsgBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTEDRESUNQUALIFIED_WITHTEXT"),
                         GetCalItemSettingTxt(this.TestItemOfInsulationResistanceWithCode, true)) + this.TestItemOfInsulationResistanceWithCode.AdditionalNote);
                }
            }

            // Reading error and hysteresis share one pass through the set points; hysteresis
            // inside it is skipped when NotCalibration.
            if (this.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                passMsgBuilder.Append(this.CalculateAllSetpoints());
            }

            if (this.TestItemOfAirPressureChange != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!this.DoIsPassAirPressureChange())
                {
                    passMsgBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AIRPRESSURECHANGE_WITHTEXT"),
                        GetCalItemSettingTxt(this.TestItemOfAirPressureChangeWithCode, true)) + this.TestItemOfAirPressureChangeWithCode.AdditionalNote);
                }
            }

            this.NoPassContent = passMsgBuilder.ToString();

            // InCalibration counts as not passing here, so incomplete pressure data gives UnPass.
            bool ret = this.TestItemStatusList.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration);
            if (ret)
            {
                this.TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                this.TestResult = CalibrationRecordTestItemStatus.UnPass;
            }
            return ret;
        }

        /// <summary>
        /// Looser than Calculate: InCalibration is accepted, so only an UnPass (or a status outside
        /// the three accepted ones) on reading or hysteresis makes this false.
        /// </summary>
        public override bool GetIsDataCalcPass()
        {
            var ret = new List<CalibrationRecordTestItemStatus>() { TestItemOfReadingError, TestItemOfHysteresisError }.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration
                          || b == CalibrationRecordTestItemStatus.InCalibration);
            return ret;
        }

        
        /// <summary>
        /// 应用数字有效符号设置, 设置是否显示前面的符号（如>、≥）
        /// </summary>
        public void ApplyNumericalSymbolSettings()
        {
            // CanProcess and Process are given null; the handler works from the properties
            // registered in MaxReadingErrorSymbolHandler.
            if (this.MaxReadingErrorSymbolHandler.CanProcess(null))
            {
                this.MaxReadingErrorSymbolHandler.Process(null);
            }
        }

        /// <summary>
        /// Recomputes TestResult from the current statuses alone without recalculating; any status
        /// other than Pass or NotCalibration, including InCalibration, makes it UnPass.
        /// </summary>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            var isUnPass = false;
            for (int i = 0; i < this.TestItemStatusList.Count; i++)
            {
                if (this.TestItemStatusList[i] != CalibrationRecordTestItemStatus.NotCalibration &&
                    this.TestItemStatusList[i] != CalibrationRecordTestItemStatus.Pass)
                {
                    isUnPass = true;
                    break;
                }
            }

            this.TestResult = isUnPass ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
            return this.TestResult;
        }

        public override string GetNoPassItem()
        {
            return this.NoPassContent;
        }
        #endregion

        #region "Utility"

        /// <summary>
        /// Restores each set point's back reference to this record.
        /// </summary>
        public override void DataMapping()
        {
            if (PressureData != null)
            {
                foreach (var spData in PressureData)
                {
                    spData.TestData = this;
                }
            }
        }

        /// <summary>
        /// Every point gets the same tolerance: span times FSPercent percent, rounded to 8 places,
        /// e.g. span 16 and 0.25 give 0.04.
        /// </summary>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            var currPressureInfo = this.UUTInfo as IPConvertersInfo;
            double rangeLength = currPressureInfo.OutputSignal.Up.P - currPressureInfo.OutputSignal.Down.P;
            double accuracyByPercent = currPressureInfo.Accuracy.FSPercent;
            double tolerance = rangeLength * accuracyByPercent * 0.01;
            return Math.Round(tolerance, 8);
        }

        /// <summary>
        /// Resets a point's references, readings, errors and tolerances to NaN and its validity and
        /// pass flags to null, meaning not yet judged.
        /// </summary>
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
            var currSPData = spData as RoundTripIPConvertersSetPointData;


            currSPData.AscRefValue =
            currSPData.DescRefValue =
                currSPData.AscUUTValue =
                    currSPData.DescUUTValue =
                        currSPData.AscRefEMF =
                            currSPData.DescRefEMF =
                                currSPData.ReadingError =
                                    currSPData.HysteresisError =
                                    currSPData.ToleranceOfReading =
                                    currSPData.ToleranceOfHysteresisError = double.NaN;
            currSPData.ToleranceOfReadingString = string.Empty;
            currSPData.IsValidData =
            currSPData.Passed = null;
        }

        /// <summary>
        /// While reading error is NotCalibration no readings are needed, so every point counts as
        /// valid.
        /// </summary>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            if (this.TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration) return true;
            var currSPData = spData as RoundTripIPConvertersSetPointData;
            // Set point and both strokes' reference and UUT values are always required: the
            // descending pair enters the reading error, the averages and the altitude correction
            // whether or not hysteresis is calibrated.
            var waitValidData = new[] { currSPData.CalibrationPoint.SetPoint, currSPData.AscRefValue, currSPData.AscUUTValue,
                currSPData.DescRefValue, currSPData.DescUUTValue }.ToList();

            // Any NaN among the five values makes the point invalid.
            return !PressureDataCalculator.ContainNaN(waitValidData);
        }

        /// <summary>
        /// Computes one point's stroke errors, reading error and hysteresis, sets Passed and
        /// returns it. Skipped points, where reading error is NotCalibration, return true;
        /// incomplete points return false and leave earlier results in place.
        /// </summary>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            if (this.TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration) return true;
            if (!this.ValidSingleSetPoint(spData)) return false;

            var currSPData = (spData as RoundTripIPConvertersSetPointData);

            currSPData.ToleranceOfReading = spData.GetTolerance();
            // The per-point hysteresis limit is the magnitude of the per-point reading tolerance,
            // not the overall ToleranceOfHysteresisError from the accuracy grade table.
            currSPData.ToleranceOfHysteresisError = Math.Abs(currSPData.ToleranceOfReading);
            currSPData.ToleranceOfReadingString =
                "\u00B1" + DecimalDigitsRound.TailComplementZeroToCertainDigits(currSPData.ToleranceOfReading, this.UUTDecimalDigits);


            var currPressureInfo = this.UUTInfo as IPConvertersInfo;
           

            currSPData.NominalValue = currPressureInfo.EMFToPressure(currSPData.CalibrationPoint.SetPoint);



            List<bool> returnList = new List<bool>();
            // With CalculatedByNominalValue both strokes compare against the set point itself;
            // otherwise the measured ascending and descending references are used.
            bool isNominal = this.CalculationMethod == CalculationMethod.CalculatedByNominalValue;
            //使用控制点计算
            double singleSpAscComparisonSetpoint = isNominal ? currSPData.CalibrationPoint.SetPoint : currSPData.AscRefValue;
            double singleSpDescComparisonSetpoint = isNominal ? currSPData.CalibrationPoint.SetPoint : currSPData.DescRefValue;

            var calProfile = this.Profile as PressureCalibrationProfile;
            // No altitude correction gives 0 rounded to UUT digits; when enabled, it is computed
            // at the mean of the two comparison points in the range unit.
            if (!calProfile.IsEnableAltitudeCorrection)
            {
                currSPData.AltitudeCorrection = DecimalDigitsRound.RoundDouble(0, this.UUTDecimalDigits);
            }
            else
            {
                currSPData.AltitudeCorrection = DecimalDigitsRound.RoundDouble(calProfile
                    .CalAltitudeDiffCorrectionValue((singleSpAscComparisonSetpoint + singleSpDescComparisonSetpoint) / 2, (this.UUTInfo as PressureGaugeInfo).Range.Unit.Name),
                    this.UUTDecimalDigits);
            }
            currSPData.AltitudeCorrectionString = DecimalDigitsRound.Round(currSPData.AltitudeCorrection, this.UUTDecimalDigits);

            // Error is the UUT reading minus the mapped reference rounded to reference digits,
            // rounded to UUT digits, then altitude corrected. A reading of 12.05 against a mapped
            // 12.00 with no correction gives 0.05.
            currSPData.AscReadingError = DecimalDigitsRound.RoundDouble(currSPData.AscUUTValue -
                        currPressureInfo.EMFToPressure(DecimalDigitsRound.RoundDouble(singleSpAscComparisonSetpoint, this.ReferenceDecimalDigits)),
                        UUTDecimalDigits) + currSPData.AltitudeCorrection;//把海拔改正值转换到误差中来
            // Corrected value is error plus nominal, e.g. 0.05 + 12 = 12.05 at UUT digits.
            currSPData.AscUUTCorrectionValue = DecimalDigitsRound.RoundDouble(currSPData.AscReadingError + currSPData.NominalValue, this.UUTDecimalDigits);

            currSPData.DescReadingError = DecimalDigitsRound.RoundDouble(currSPData.DescUUTValue -
                        currPressureInfo.EMFToPressure(DecimalDigitsRound.RoundDouble(singleSpDescComparisonSetpoint, this.ReferenceDecimalDigits)),
                        UUTDecimalDigits) + currSPData.AltitudeCorrection; //把海拔改正值转换到误差中来
            currSPData.DescUUTCorrectionValue = DecimalDigitsRound.RoundDouble(currSPData.DescReadingError + currSPData.NominalValue, this.UUTDecimalDigits);


            // A single reading error for the point chosen by GetAbsMaxValue from the two stroke
            // errors; its absolute value must stay within the tolerance.
            currSPData.ReadingError = PressureDataCalculator.GetAbsMaxValue(new List<double>() { currSPData.AscReadingError, currSPData.DescReadingError });
            returnList.Add((Math.Abs(currSPData.ReadingError) <= currSPData.ToleranceOfReading));

            #region "Hysteresis"
            if (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Difference between the strokes minus the difference of the mapped references.
                // Asc 12.05, Desc 12.02 and references mapping to 12.00 and 11.99 give |0.03 −
                // 0.01| = 0.02. In nominal mode the reference term is 0.
                currSPData.HysteresisError = DecimalDigitsRound.RoundDouble(Math.Abs((currSPData.AscUUTValue - currSPData.DescUUTValue) -
                    (currPressureInfo.EMFToPressure(DecimalDigitsRound.RoundDouble(singleSpAscComparisonSetpoint, this.ReferenceDecimalDigits))
                    - currPressureInfo.EMFToPressure(DecimalDigitsRound.RoundDouble(singleSpDescComparisonSetpoint, this.ReferenceDecimalDigits)))),
                UUTDecimalDigits);

                returnList.Add((currSPData.HysteresisError <= currSPData.ToleranceOfHysteresisError));
            }
            #endregion

            // The point passes only if every check that was added passes: reading error always,
            // hysteresis only while it is tested.
            currSPData.Passed = returnList.All((b) => { return b; });

            return currSPData.Passed.Value;
        }

        #region "Uncertainty"
        /// <summary>
        /// Builds one repeatability group for a set point from both strokes of every cycle at that
        /// exact set point. Values are converted from the UUT range unit into the uncertainty unit.
        /// </summary>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit,
            int setpointIndex, int dataSourceTypeID)
        {
            ObservableCollection<SingleGroupRepeatabiletyData> returnRepeats = new ObservableCollection<SingleGroupRepeatabiletyData>();

            //筛出符合setpoint的数据
            var spDatas = PressureData.Where(t => t.CalibrationPoint.SetPoint == setpoint).ToList();
            if (spDatas == null)
            {
                setpoint = PressureData.FirstOrDefault().SetPoint;
                spDatas = PressureData.Where(t => t.CalibrationPoint.SetPoint == setpoint).ToList();
            }

            Unit u = Unit.GetUnit(uncertaintyUnit);

            var currUUTInfo = this.UUTInfo as PressureGaugeInfo;
            string currUnit = currUUTInfo.Range.Unit.ToString();
            // Two observations per cycle, one per stroke, e.g. 3 cycles give 6.
            int numberOfobservations = Profile.Cycles * 2;
            SingleGroupRepeatabiletyData returnOne = new SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, numberOfobservations, this.UUTDecimalDigits);
            returnOne.Datas = new ObservableCollection<SetPointDataValue>();
            var dataSourceType = TypeAComponentDataSource.Parse(dataSourceTypeID);
            //转化真值数据
            foreach (var spData in spDatas)
            {
                // FromData uses the UUT readings at UUT digits; FromRefData uses the reference
                // readings at reference digits. Any other source type adds no values to the group.
                if (dataSourceType == TypeAComponentDataSource.FromData)
                {
                    returnOne.Datas.Add(new SetPointDataValue()
                    {
                        DecimalDigits = this.UUTDecimalDigits,
                        Value = Pressure.ConvertTo(new Pressure(spData.AscUUTValue, currUnit), u).P
                    });
                    returnOne.Datas.Add(new SetPointDataValue()
                    {
                        DecimalDigits = this.UUTDecimalDigits,
                        Value =
                            Pressure.ConvertTo(new Pressure(spData.DescUUTValue, currUnit), u).P,
                    });
                }
                else if (dataSourceType == TypeAComponentDataSource.FromRefData)
                {
                    returnOne.Datas.Add(new SetPointDataValue()
                    {
                        DecimalDigits = this.ReferenceDecimalDigits,
                        Value = Pressure.ConvertTo(new Pressure(spData.AscRefValue, currUnit), u).P,
                    });
                    returnOne.Datas.Add(new SetPointDataValue()
                    {
                        DecimalDigits = this.ReferenceDecimalDigits,
                        Value = Pressure.ConvertTo(new Pressure(spData.DescRefValue, currUnit), u).P,
                    });
                }

            }
            // Always exactly one group, even when no point matched and Datas is empty.
            returnRepeats.Add(returnOne);

            return returnRepeats;
        }

        /// <summary>
        /// Ignores both arguments and returns the model ID of the first final result, or null when
        /// there is none.
        /// </summary>
        public override string GetUncertaintyModelID(UncertaintyCalibrationItemType calibrationItemType, double setpoint)
        {
            return PressureDataFinalResult?.FirstOrDefault()?.UncertaintyModelID;
        }

        /// <summary>
        /// Copies the evaluated expanded uncertainty for each final result, matched by exact set
        /// point equality, converted into the UUT range unit, together with its inclusion factor
        /// and model ID. Then publishes the largest one to UUTInfo.
        /// </summary>
        public override void SetUncertainty(UncertaintyEvaluationRecord uRecord, UncertaintyCalibrationItemType calibrationItemType)
        {
            PressureRange newRange;
            // If the range string does not parse there is no target unit, so nothing is changed.
            if (!PressureRange.TryParse(UUTInfo.UUTRangeStr, out  newRange)) return;
            var pDatas = this.PressureDataFinalResult;
            if (uRecord != null)
            {
                foreach (var item in pDatas)
                {
                    var setPointEvaluationData = uRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == item.CalibrationPoint.SetPoint);
                    if (setPointEvaluationData != null)
                    {
                        var currPressure = new Pressure(setPointEvaluationData.ExpandedUncertainty,
                                            setPointEvaluationData.UncertaintyUnit);
                        item.Uncertainty =
                                new SetPointUncertainty(Pressure.ConvertTo(currPressure, newRange.Unit),
                                    setPointEvaluationData.InclusionFactor);

                        item.UncertaintyModelID = setPointEvaluationData.EvaluationModel.ID;
                    }
                }
                // The largest uncertainty value among results that have one is the one reported
                // for the whole device.
                var choose = pDatas.Where(p => p.Uncertainty != null).Select(p => p.Uncertainty).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
                if (choose != null)
                {
                    UUTInfo.Uncertainty = choose.UncertaintyString;
                    UUTInfo.EUncertainty = choose.EUncertaintyString;
                }
            }
        }

        /// <summary>
        /// Uncertainty is evaluated on the per-profile-point final results, not on the per-cycle
        /// PressureData entries.
        /// </summary>
        public override List<SetPointDataBase> GetUncertaintyResultPoints(UncertaintyCalibrationItemType calibrationItemType)
        {
            return this.PressureDataFinalResult?.Select(t => t as SetPointDataBase)?.ToList();
        }

        /// <summary>
        /// Keys that are not SetPointFinalResult are ignored. As in the other overload, the largest
        /// assigned uncertainty among the final results is copied into UUTInfo.
        /// </summary>
        public override void SetUncertainty(Dictionary<SetPointDataBase, SetPointUncertainty> udics, UncertaintyCalibrationItemType calibrationItemType)
        {
            if (udics != null && udics.Keys.Count > 0)
            {
                foreach (var key in udics.Keys)
                {
                    var point = key as SetPointFinalResult;
                    if (point != null)
                    {
                        point.Uncertainty = udics[key];
                    }
                }
                var choose = this.PressureDataFinalResult?.Where(p => p.Uncertainty != null).Select(p => p.Uncertainty).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
                if (choose != null)
                {
                    UUTInfo.Uncertainty = choose.UncertaintyString;
                    UUTInfo.EUncertainty = choose.EUncertaintyString;
                }
            }
        }
        #endregion

        #endregion
    }

}
