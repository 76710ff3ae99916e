/*
 * Holds and evaluates one digital pressure gauge calibration record: a status for each test item,
 * the entered zero-shift, static-pressure-zero and stability readings, a points × cycles
 * PressureData grid and one SetPointFinalResult per profile point. Initialize clears state,
 * derives decimal digits and the calculation method, and has InitilizeProfile build the grid.
 * InitialCalibrationItems then maps the calibration-item settings onto statuses and check flags.
 * Entered strings become numbers through AssignmentData and the Set…Value methods, and Calculate
 * derives tolerances, per-point errors, final results, verdicts and the no-pass text. Most numeric
 * setters also refresh paired display strings, so UUTInfo must be a PressureGaugeInfo before any
 * non-NaN value is assigned.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

using System.Windows.Data;
using System.Windows;
using Cal2.Util;
using Cal2.MetrologyBase;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.Core.Services;
using Cal2.DomainModel.HistoricalError;
using Cal2.Wpf.ModuleBase.Localization;
using System.ComponentModel.Composition;

namespace Cal2.DomainModel.Calibration.TestData
{
    [Serializable]
    public class JJG875_2005_TestData : TestDataBase
    {
        Boolean _IsCalibrating = false;
        public Boolean IsCalibrating
        {
            get { return _IsCalibrating; }
            set
            {
                base.SetPropertyValue<Boolean>(ref _IsCalibrating, value, "IsCalibrating");
            }
        }

        /// <summary>
        /// A new list is built on every read, holding seven statuses in a fixed order. The overall
        /// verdicts in Calculate and IsPass, and the all-skipped test at the start of IsValidData,
        /// read only these seven, so a status missing from this list never changes TestResult
        /// there.
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                List<CalibrationRecordTestItemStatus> list = new List<CalibrationRecordTestItemStatus>()
                {
                    TestItemOfAppearanceCheck,
                    TestItemOfInsulationResistance,
                    TestItemOfZeroShift,
                    TestItemOfStability,
                    TestItemOfStaticPressureZero,
                    TestItemOfReadingError,
                    TestItemOfHysteresisError,
                };
                return list;
            }
        }
        /// <summary>
        /// Only the appearance and insulation-resistance statuses count as visual items, returned
        /// as a fresh two-element list on each read.
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> VisualTestItemStatusList
        {
            get
            {
                List<CalibrationRecordTestItemStatus> list = new List<CalibrationRecordTestItemStatus>()
                {
                    TestItemOfAppearanceCheck,
                    TestItemOfInsulationResistance,
                };
                return list;
            }
        }

        
        
        /// <summary>
        /// Summary texts set by the calculation methods: the localized pass text, a
        /// tolerance-and-maximum-error line on failure, or "/" when CalculateAllSetpoints finds the
        /// grid incomplete.
        /// </summary>
        public string ReadingErrorResultMessage { get; set; }
        public string HysteresisErrorResultMessage { get; set; }
        public string StabilityErrorResultMessage { get; set; }

        /// <summary>
        /// The base override treats the record as an existing one (isNew false), so a Pass or
        /// UnPass verdict already stored on an item survives re-initialisation from the settings.
        /// </summary>
        public override void InitialCalibrationItems(System.Collections.ObjectModel.ObservableCollection<CalibrationItem> calItemsSetting)
        {
            this.InitialCalibrationItems(false, calItemsSetting);
        }
        /// <summary>
        /// Maps each configured calibration item, found by its Code, onto an IsCheck flag and a
        /// status. An InCalibration setting turns the check on and, unless isNew, keeps an existing
        /// Pass or UnPass so finished results are not reset. Any other setting turns the check off
        /// and copies its status through Parse. When no setting with that code exists, the item
        /// keeps whatever it had.
        /// </summary>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            CalibrationItem item = null;

          
            // The appearance and insulation items read their own settings through Initialize on
            // their result objects; reading each property builds the object first if needed.
            TestItemOfAppearanceCheckWithCode.Initialize(calItemsSetting);
            TestItemOfInsulationResistanceWithCode.Initialize(calItemsSetting);


            // Sensor type A never runs zero shift: the item is forced to NotCalibration whatever
            // the settings say, and its setting is not consulted.
            if((this.UUTInfo as DigitalPressureGaugeInfo).SensorType == PressureSensorType.A)
            {
                this.IsCheckZeroShift = false;
                this.TestItemOfZeroShift = CalibrationRecordTestItemStatus.NotCalibration;
            }
            else
            {
                item = calItemsSetting.Where(t => t.Code == "ZeroShift").FirstOrDefault();

                if (item != null)
                {
                    if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                    {
                        this.IsCheckZeroShift = true;
                        if (isNew || (this.TestItemOfZeroShift != CalibrationRecordTestItemStatus.Pass && this.TestItemOfZeroShift != CalibrationRecordTestItemStatus.UnPass))
                        {
                            this.TestItemOfZeroShift = CalibrationRecordTestItemStatus.InCalibration;
                        }
                    }
                    else
                    {
                        this.IsCheckZeroShift = false;
                        this.TestItemOfZeroShift = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                    }
                }
            }

            // Static pressure zero is only run for sensor types other than G and A; for those two
            // it is forced off without looking at the setting.
            if ((this.UUTInfo as DigitalPressureGaugeInfo).SensorType == PressureSensorType.G || (this.UUTInfo as DigitalPressureGaugeInfo).SensorType == PressureSensorType.A)
            {
                this.IsCheckStaticPressureZero = false;
                this.TestItemOfStaticPressureZero = CalibrationRecordTestItemStatus.NotCalibration;
                
            }
            else
            {
                item = calItemsSetting.Where(t => t.Code == "StaticPressureZero").FirstOrDefault();

                if (item != null)
                {
                    if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                    {
                        this.IsCheckStaticPressureZero = true;
                        if (isNew || (this.TestItemOfStaticPressureZero != CalibrationRecordTestItemStatus.Pass && this.TestItemOfStaticPressureZero != CalibrationRecordTestItemStatus.UnPass))
                        {
                            this.TestItemOfStaticPressureZero = CalibrationRecordTestItemStatus.InCalibration;
                        }
                    }
                    else
                    {
                        this.IsCheckStaticPressureZero = false;
                        this.TestItemOfStaticPressureZero = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                    }
                }
            }

            // Reading error is mandatory: it is set to InCalibration regardless of settings and of
            // any earlier verdict, so every re-initialisation reopens it.
            this.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            this.IsCheckReadingError = true;

            item = calItemsSetting.Where(t => t.Code == "HysteresisError").FirstOrDefault();
            if (item != null)
            {
                if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    this.IsCheckHysteresisError = true;
                    if (isNew || (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass && this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass))
                    {
                        this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    this.IsCheckHysteresisError = false;
                    this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                }
            }

            // Stability needs both an InCalibration setting and admittance; when either is missing
            // the item is forced to NotCalibration rather than parsed from the setting as the
            // other items are.
            item = calItemsSetting.Where(t => t.Code == "Stability").FirstOrDefault();
            if (item != null)
            {
                
                bool isAdmittance = false;

                DigitalPressureGaugeInfo digiUUTInfo = this.UUTInfo as DigitalPressureGaugeInfo;
                // Admittance only applies to verification-level accuracy. There, FSPercent 0.05 or
                // finer qualifies, and a global flag can also admit coarser gauges. For example
                // FSPercent 0.1 with the flag off leaves stability NotCalibration, while FSPercent
                // 0.05 admits it. Any other accuracy type never admits stability.
                if (digiUUTInfo!=null && digiUUTInfo.Accuracy.Type.TypeID == AccuracyType.VerificationLevel.TypeID)
                {
                    isAdmittance = digiUUTInfo.Accuracy.FSPercent <= 0.05 || GlobalParam.Instance.DigitalPressureGauge.IsCheckStabilityBelowZeroPointZeroFive;
                }
                
                if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID && isAdmittance)
                {
                    this.IsCheckStability = true;
                    if (isNew || (this.TestItemOfStability != CalibrationRecordTestItemStatus.Pass && this.TestItemOfStability != CalibrationRecordTestItemStatus.UnPass))
                    {
                        this.TestItemOfStability = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    this.IsCheckStability = false;
                    this.TestItemOfStability = CalibrationRecordTestItemStatus.NotCalibration;
                }
                // The note is cleared whenever a stability setting exists, so Calculate or
                // CalculateStabilityData can later fill in the default that fits the new outcome.
                this.StabilityNote = null;

            }
        }

        /// <summary>
        /// Copies item results other than the reading grid from another record of this same type; a
        /// null argument or any other TestDataBase subtype leaves this record unchanged.
        /// </summary>
        public override void ImportOtherItemTestData(TestDataBase testdata)
        {
            if (testdata != null)
            {
                JJG875_2005_TestData td = testdata as JJG875_2005_TestData;
                if (td != null)
                {
                    this.TestItemOfAppearanceCheckWithCode = td.TestItemOfAppearanceCheckWithCode;
                    this.TestItemOfInsulationResistanceWithCode = td.TestItemOfInsulationResistanceWithCode;
                    this.ZeroShiftValueList = td.ZeroShiftValueList;
                    this.StaticPressureZeroValueList = td.StaticPressureZeroValueList;
                    
                    this.StabilityNote = td.StabilityNote;

                    // Last-time stability values are only pushed into the grid when there is one
                    // stability row per profile point, so stability row j lines up with
                    // Profile.Points[j] and with that point's grid rows.
                    if (this.Profile != null && this.Profile.Points.Count>0 && this.PressureData != null && this.StabilitySetPointDataList != null && this.StabilitySetPointDataList.Count == this.Profile.Points.Count)
                    {
                        for (int cycle = 0; cycle < this.Profile.Cycles; cycle++)
                        {
                            for (int j = 0; j < this.Profile.Points.Count; j++)
                            {
                                // PressureData is laid out point-major, as InitilizeProfile builds
                                // it: index = point × Cycles + cycle. With 2 cycles, point 1 cycle
                                // 0 sits at index 2 and point 1 cycle 1 at index 3.
                                RoundTripDigitalPressureGaugeSetPointData spD = this.PressureData[j * this.Profile.Cycles + cycle];
                                RoundTripDigitalPressureGaugeSetPointData spS = this.StabilitySetPointDataList[j];

                                // Each parsed last-time text is rewritten in the stability row,
                                // rounded to the UUT digits, while the parsed number goes to this
                                // cycle's grid row for the same point. Text that does not parse
                                // leaves both rows untouched.
                                double value = double.NaN;
                                if (double.TryParse(spS.AscUUTValueLastTimeString, out value))
                                {
                                    spS.AscUUTValueLastTimeString = DecimalDigitsRound.Round(value, this.UUTDecimalDigits);
                                    spD.AscUUTValueLastTime = value;
                                }
                                if (double.TryParse(spS.DescUUTValueLastTimeString, out value))
                                {
                                    spS.DescUUTValueLastTimeString = DecimalDigitsRound.Round(value, this.UUTDecimalDigits);
                                    spD.DescUUTValueLastTime = value;
                                }
                            }
                        }
                    }
                }
            }
        }

        #region append data

        #region appearance check
        /// <summary>
        /// Starts as Pass. DoAppearanceCheck overwrites it from the result object's status, and a
        /// NotCalibration value makes both DoAppearanceCheck and Calculate skip the check.
        /// </summary>
        CalibrationRecordTestItemStatus _TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
        public CalibrationRecordTestItemStatus TestItemOfAppearanceCheck
        {
            get
            {
                return _TestItemOfAppearanceCheck;
            }
            set
            {
                base.SetPropertyValue<CalibrationRecordTestItemStatus>(ref _TestItemOfAppearanceCheck, value, "TestItemOfAppearanceCheck", true);
            }
        }

        /// <summary>
        /// Built on first read, seeded with IsCheck true and IsPass from the current status, then
        /// passed through TestItemStatusBinding against TestItemOfAppearanceCheck; the field holds
        /// what that call returns, cast back to TestResultItemWithBool.
        /// </summary>
        TestResultItemWithBool _TestItemOfAppearanceCheckWithCode;
        public TestResultItemWithBool TestItemOfAppearanceCheckWithCode
        {
            get
            {
                return _TestItemOfAppearanceCheckWithCode =
                    _TestItemOfAppearanceCheckWithCode ??
                    new TestResultItemWithBool("AppearanceCheck")
                    {
                        IsCheck = true,
                        IsPass = TestResultItemWithBool.TestItemStatusToIsPass(this.TestItemOfAppearanceCheck)
                    }.TestItemStatusBinding(() => this.TestItemOfAppearanceCheck) as TestResultItemWithBool;
            }
            // The reverse binding to the status property is set up only when SetPropertyValue
            // reports that the stored item really changed, so assigning the same object again adds
            // nothing.
            set
            {
                if (base.SetPropertyValue<TestResultItemWithBool>(ref _TestItemOfAppearanceCheckWithCode, value, () => this.TestItemOfAppearanceCheckWithCode))
                {
                    value.TestItemStatusReverseBinding(() => this.TestItemOfAppearanceCheck);
                }
            }
        }

        /// <summary>
        /// Returns true for a skipped item. Otherwise it copies the result object's status into
        /// TestItemOfAppearanceCheck and reports whether that status is Pass, so both InCalibration
        /// and UnPass return false.
        /// </summary>
        public bool DoAppearanceCheck()
        {
            if (this.TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            this.TestItemOfAppearanceCheck = this.TestItemOfAppearanceCheckWithCode.TestItemStatus;            

            return TestItemOfAppearanceCheckWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
        }
        #endregion
        #region insulation resistance

        /// <summary>
        /// Follows the appearance-check pattern: the default is Pass, and NotCalibration makes
        /// DoInsulationResistance and Calculate skip the item.
        /// </summary>
        CalibrationRecordTestItemStatus _TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
        public CalibrationRecordTestItemStatus TestItemOfInsulationResistance
        {
            get
            {
                return _TestItemOfInsulationResistance;
            }
            set
            {
                base.SetPropertyValue<CalibrationRecordTestItemStatus>(ref _TestItemOfInsulationResistance, value, "TestItemOfInsulationResistance", true);
            }
        }

        /// <summary>
        /// Built once from the current InsulationResistanceValue, with JudgeInsulationResistance
        /// handed over as its judging delegate, and bound to TestItemOfInsulationResistance the
        /// same way the appearance item is bound.
        /// </summary>
        TestResultItemWithValue _TestItemOfInsulationResistanceWithCode;
        public TestResultItemWithValue TestItemOfInsulationResistanceWithCode
        {
            get
            {
                return _TestItemOfInsulationResistanceWithCode =
                    _TestItemOfInsulationResistanceWithCode ??
                    new TestResultItemWithValue("InsulationResistance", "MΩ", 21d, this.JudgeInsulationResistance)
                    {
                        IsCheck = true,
                        Value = this.InsulationResistanceValue
                    }.TestItemStatusBinding(() => this.TestItemOfInsulationResistance) as TestResultItemWithValue;
            }
            set
            {
                if (base.SetPropertyValue<TestResultItemWithValue>(ref _TestItemOfInsulationResistanceWithCode, value, () => this.TestItemOfInsulationResistanceWithCode))
                {
                    value.TestItemStatusReverseBinding(() => this.TestItemOfInsulationResistance);
                }
            }
        }

        public bool DoInsulationResistance()
        {
            if (this.TestItemOfInsulationResistance == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            this.TestItemOfInsulationResistance = this.TestItemOfInsulationResistanceWithCode.TestItemStatus;

            return TestItemOfInsulationResistanceWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
        }

        /// <summary>
        /// Defaults to 21, which JudgeInsulationResistance accepts. The setter mirrors every new
        /// value into the result object's Value; reading TestItemOfInsulationResistanceWithCode
        /// there builds that object first if it does not exist yet.
        /// </summary>
        Double _InsulationResistanceValue = 21d;
        public Double InsulationResistanceValue
        {
            get
            {
                return _InsulationResistanceValue;
            }
            set
            {
                base.SetPropertyValue<Double>(ref _InsulationResistanceValue, value, "InsulationResistanceValue");
                if (this.TestItemOfInsulationResistanceWithCode != null) this.TestItemOfInsulationResistanceWithCode.Value = value;
            }
        }

        /// <summary>
        /// Pass threshold for insulation resistance. Calculate also passes it into the localized
        /// no-pass message next to the measured value.
        /// </summary>
        const int TOLERANCE_OF_INSULATION_RESISTANCE_VALUE = 20;

        /// <summary>
        /// Inclusive comparison: a reading of 20 passes and 19.9 fails.
        /// </summary>
        private bool JudgeInsulationResistance(double value)
        {
            return value >= JJG875_2005_TestData.TOLERANCE_OF_INSULATION_RESISTANCE_VALUE;
        }

        #endregion

        #region ZeroShift

        /// <summary>
        /// Gates SetZeroShiftValue. InitialCalibrationItems sets it from the sensor type and the
        /// ZeroShift setting.
        /// </summary>
        Boolean _IsCheckZeroShift = false;
        public Boolean IsCheckZeroShift
        {
            get
            {
                return _IsCheckZeroShift;
            }
            set
            {
                base.SetPropertyValue<Boolean>(ref _IsCheckZeroShift, value, "IsCheckZeroShift");
            }
        }

        /// <summary>
        /// Starts InCalibration. Any value other than NotCalibration makes Calculate judge the five
        /// readings and makes IsValidData require them.
        /// </summary>
        CalibrationRecordTestItemStatus _TestItemOfZeroShift = CalibrationRecordTestItemStatus.InCalibration;
        public CalibrationRecordTestItemStatus TestItemOfZeroShift
        {
            get
            {
                return _TestItemOfZeroShift;
            }
            set
            {
                base.SetPropertyValue<CalibrationRecordTestItemStatus>(ref _TestItemOfZeroShift, value, "TestItemOfZeroShift", true);
            }
        }

        /// <summary>
        /// A fresh object per read that carries only the code and the current status, handed to
        /// GetCalItemSettingTxt when building failure messages.
        /// </summary>
        public TestResultItemWithBool TestItemOfZeroShiftWithCode
        {
            get
            {
                return new TestResultItemWithBool("ZeroShift")
                {
                    TestItemStatus = this.TestItemOfZeroShift
                };
            }
        }

        /// <summary>
        /// Five readings are expected. IsValidData rejects any other count or any NaN, and
        /// InitializeZeroShiftData only reads a five-element list.
        /// </summary>
        ObservableCollection<double> _ZeroShiftValueList = new ObservableCollection<double>() { 0d, 0d, 0d, 0d, 0d };
        public ObservableCollection<double> ZeroShiftValueList
        {
            get
            {
                return _ZeroShiftValueList;
            }
            set
            {
                base.SetPropertyValue<ObservableCollection<double>>(ref _ZeroShiftValueList, value, "ZeroShiftValueList");
            }
        }

        /// <summary>
        /// Text-box values for the five readings. SetZeroShiftValue parses them into
        /// ZeroShiftValueList, and InitializeZeroShiftData writes them back from it.
        /// </summary>
        string _FirstZeroShiftValue;
        public string FirstZeroShiftValue
        {
            get
            {
                return _FirstZeroShiftValue;
            }
            set
            {
                base.SetPropertyValue<string>(ref _FirstZeroShiftValue, value, "FirstZeroShiftValue");
            }
        }

        string _SecondZeroShiftValue;
        public string SecondZeroShiftValue
        {
            get
            {
                return _SecondZeroShiftValue;
            }
            set
            {
                base.SetPropertyValue<string>(ref _SecondZeroShiftValue, value, "SecondZeroShiftValue");
            }
        }

        string _ThirdZeroShiftValue;
        public string ThirdZeroShiftValue
        {
            get
            {
                return _ThirdZeroShiftValue;
            }
            set
            {
                base.SetPropertyValue<string>(ref _ThirdZeroShiftValue, value, "ThirdZeroShiftValue");
            }
        }

        string _FourthZeroShiftValue;
        public string FourthZeroShiftValue
        {
            get
            {
                return _FourthZeroShiftValue;
            }
            set
            {
                base.SetPropertyValue<string>(ref _FourthZeroShiftValue, value, "FourthZeroShiftValue");
            }
        }

        string _FifthZeroShiftValue;
        public string FifthZeroShiftValue
        {
            get
            {
                return _FifthZeroShiftValue;
            }
            set
            {
                base.SetPropertyValue<string>(ref _FifthZeroShiftValue, value, "FifthZeroShiftValue");
            }
        }

        /// <summary>
        /// The largest absolute zero-shift reading. The setter formats both display strings before
        /// storing: NaN shows "/", otherwise the value with the range unit and as a percentage of
        /// span. For a 0–10 MPa range, 0.002 gives 0.002 / 10 × 100 = 0.02 %. A non-NaN value needs
        /// UUTInfo to be a PressureGaugeInfo.
        /// </summary>
        double _MaxZeroShiftValueError;
        public double MaxZeroShiftValueError
        {
            get
            {
                return _MaxZeroShiftValueError;
            }
            set
            {
                PressureGaugeInfo pgi = this.UUTInfo as PressureGaugeInfo;
                if (Double.IsNaN(value))
                {
                    this.MaxZeroShiftValueErrorStr = "/";
                    this.MaxZeroShiftValueErrorPercentStr = "/";
                }
                else
                {
                    this.MaxZeroShiftValueErrorStr = DecimalDigitsRound.GetBindingValue(value, this.UUTDecimalDigits, pgi.Range.Unit.ToString());
                    this.MaxZeroShiftValueErrorPercentStr = this.RoundDecimalByPressureAccuracy(value / Math.Abs(pgi.Range.Up.P - pgi.Range.Down.P) * 100d, pgi);
                }
                base.SetPropertyValue<double>(ref _MaxZeroShiftValueError, value, "MaxZeroShiftValueError");
            }
        }

        /// <summary>
        /// 自動帶單位
        /// </summary>
        string _MaxZeroShiftValueErrorStr = "/";
        public string MaxZeroShiftValueErrorStr
        {
            get
            {
                return _MaxZeroShiftValueErrorStr;
            }
            set
            {
                base.SetPropertyValue<string>(ref _MaxZeroShiftValueErrorStr, value, "MaxZeroShiftValueErrorStr");
            }
        }

        string _MaxZeroShiftValueErrorPercentStr;
        public string MaxZeroShiftValueErrorPercentStr
        {
            get
            {
                return _MaxZeroShiftValueErrorPercentStr;
            }
            set
            {
                base.SetPropertyValue<string>(ref _MaxZeroShiftValueErrorPercentStr, value, "MaxZeroShiftValueErrorPercentStr");
            }
        }

        /// <summary>
        /// Half the reading tolerance, as set by CalculateToleranceOfZeroShift and
        /// CalculateZeroShift. Converting to decimal before ToString keeps small values in plain
        /// notation: 0.00001 prints as "0.00001" rather than the double form "1E-05".
        /// </summary>
        double _ToleranceOfZeroShiftValue = 0d;
        public double ToleranceOfZeroShiftValue
        {
            get
            {
                return _ToleranceOfZeroShiftValue;
            }
            set
            {
                PressureGaugeInfo pgi = this.UUTInfo as PressureGaugeInfo;
                if (Double.IsNaN(value))
                {
                    ToleranceOfZeroShiftValueStr = "/";
                    ToleranceOfZeroShiftValuePercentStr = "/";
                }
                else
                {
                    ToleranceOfZeroShiftValueStr = string.Format("{0}{1}", ((decimal)value).ToString(), pgi.Range.Unit.ToString());
                    ToleranceOfZeroShiftValuePercentStr = this.RoundDecimalByPressureAccuracy(value / Math.Abs(pgi.Range.Up.P - pgi.Range.Down.P) * 100d, pgi);
                }
                base.SetPropertyValue<double>(ref _ToleranceOfZeroShiftValue, value, "ToleranceOfZeroShiftValue");
            }
        }
        string _ToleranceOfZeroShiftValueStr = "/";
        public string ToleranceOfZeroShiftValueStr
        {
            get
            {
                return _ToleranceOfZeroShiftValueStr;
            }
            set
            {
                base.SetPropertyValue<string>(ref _ToleranceOfZeroShiftValueStr, value, "ToleranceOfZeroShiftValueStr");
            }
        }

        string _ToleranceOfZeroShiftValuePercentStr;
        public string ToleranceOfZeroShiftValuePercentStr
        {
            get
            {
                return _ToleranceOfZeroShiftValuePercentStr;
            }
            set
            {
                base.SetPropertyValue<string>(ref _ToleranceOfZeroShiftValuePercentStr, value, "ToleranceOfZeroShiftValuePercentStr");
            }
        }

        /// <summary>
        /// Fills the five text boxes from ZeroShiftValueList. A NaN shows as an empty box, and
        /// other values are formatted with Round45 to the UUT digits.
        /// </summary>
        public void InitializeZeroShiftData()
        {
            if (this.TestItemOfZeroShift != CalibrationRecordTestItemStatus.NotCalibration || this.TestItemOfZeroShift != CalibrationRecordTestItemStatus.Unknown)
            {
                if (this.ZeroShiftValueList != null && this.ZeroShiftValueList.Count == 5)
                {
                    if (Double.IsNaN(this.ZeroShiftValueList[0])) this.FirstZeroShiftValue = ""; else this.FirstZeroShiftValue = DecimalDigitsRound.Round45(this.ZeroShiftValueList[0], this.UUTDecimalDigits);
                    if (Double.IsNaN(this.ZeroShiftValueList[1])) this.SecondZeroShiftValue = ""; else this.SecondZeroShiftValue = DecimalDigitsRound.Round45(this.ZeroShiftValueList[1], this.UUTDecimalDigits);
                    if (Double.IsNaN(this.ZeroShiftValueList[2])) this.ThirdZeroShiftValue = ""; else this.ThirdZeroShiftValue = DecimalDigitsRound.Round45(this.ZeroShiftValueList[2], this.UUTDecimalDigits);
                    if (Double.IsNaN(this.ZeroShiftValueList[3])) this.FourthZeroShiftValue = ""; else this.FourthZeroShiftValue = DecimalDigitsRound.Round45(this.ZeroShiftValueList[3], this.UUTDecimalDigits);
                    if (Double.IsNaN(this.ZeroShiftValueList[4])) this.FifthZeroShiftValue = ""; else this.FifthZeroShiftValue = DecimalDigitsRound.Round45(this.ZeroShiftValueList[4], this.UUTDecimalDigits);
                }
            }
        }

        /// <summary>
        /// Rebuilds ZeroShiftValueList from the five texts in order, so position i always holds
        /// reading i. Each parsed value is stored rounded with RoundDouble45, and its text is
        /// reformatted to the same digits. Nothing happens while the zero-shift check is off.
        /// </summary>
        public void SetZeroShiftValue()
        {
            if (!this.IsCheckZeroShift) return;
            double value = double.NaN;
            this.ZeroShiftValueList = new ObservableCollection<double>();
            if (double.TryParse(this.FirstZeroShiftValue, out value))
            {
                this.ZeroShiftValueList.Add(DecimalDigitsRound.RoundDouble45(value, this.UUTDecimalDigits));
                this.FirstZeroShiftValue = DecimalDigitsRound.Round45(value, this.UUTDecimalDigits);
            }
            else
            {
                this.ZeroShiftValueList.Add(double.NaN);
            }
            if (double.TryParse(this.SecondZeroShiftValue, out value))
            {
                this.ZeroShiftValueList.Add(DecimalDigitsRound.RoundDouble45(value, this.UUTDecimalDigits));
                this.SecondZeroShiftValue = DecimalDigitsRound.Round45(value, this.UUTDecimalDigits);
            }
            else this.ZeroShiftValueList.Add(0d);

            if (double.TryParse(this.ThirdZeroShiftValue, out value))
            {
                this.ZeroShiftValueList.Add(DecimalDigitsRound.RoundDouble45(value, this.UUTDecimalDigits));
                this.ThirdZeroShiftValue = DecimalDigitsRound.Round45(value, this.UUTDecimalDigits);
            }
            else this.ZeroShiftValueList.Add(0d);

            if (double.TryParse(this.FourthZeroShiftValue, out value))
            {
                this.ZeroShiftValueList.Add(DecimalDigitsRound.RoundDouble45(value, this.UUTDecimalDigits));
                this.FourthZeroShiftValue = DecimalDigitsRound.Round45(value, this.UUTDecimalDigits);
            }
            else this.ZeroShiftValueList.Add(0d);

            if (double.TryParse(this.FifthZeroShiftValue, out value))
            {
                this.ZeroShiftValueList.Add(DecimalDigitsRound.RoundDouble45(value, this.UUTDecimalDigits));
                this.FifthZeroShiftValue = DecimalDigitsRound.Round45(value, this.UUTDecimalDigits);
            }
            else this.ZeroShiftValueList.Add(0d);
        }

        /// <summary>
        /// Also sets ToleranceOfReading, which is span × FSPercent %. For 0–10 MPa at 0.05 % that
        /// is 10 × 0.05 × 0.01 = 0.005 MPa, and the zero-shift tolerance is half of it, 0.0025 MPa.
        /// </summary>
        public void CalculateToleranceOfZeroShift()
        {
            PressureGaugeInfo pgi = this.UUTInfo as PressureGaugeInfo;
            this.ToleranceOfReading = Math.Abs(pgi.Range.Up.P - pgi.Range.Down.P) * pgi.Accuracy.FSPercent * 0.01d;

            this.ToleranceOfZeroShiftValue = Math.Abs(this.ToleranceOfReading) / 2d;
        }

        /// <summary>
        /// Returns an empty string for a skipped or passing item and a localized failure line
        /// otherwise. A skipped item shows "/" for both values and sets IsZeroShiftErrorPass true,
        /// so it cannot block SetIsCalibrationDataPass.
        /// </summary>
        public string CalculateZeroShift()
        {
            if (this.TestItemOfZeroShift == CalibrationRecordTestItemStatus.NotCalibration)
            {
                this.MaxZeroShiftValueError = Double.NaN;
                this.ToleranceOfZeroShiftValue = Double.NaN;
                this.IsZeroShiftErrorPass = true;
                return String.Empty;
            }
            PressureGaugeInfo pgi = this.UUTInfo as PressureGaugeInfo;
            this.ToleranceOfReading = Math.Abs(pgi.Range.Up.P - pgi.Range.Down.P) * pgi.Accuracy.FSPercent * 0.01d;

            this.MaxZeroShiftValueError = PressureDataCalculator.GetAbsMaxValue(this.ZeroShiftValueList.ToList());

            this.ToleranceOfZeroShiftValue = Math.Abs(this.ToleranceOfReading) / 2d;
            // Inclusive comparison: with a tolerance of 0.0025, a maximum of ±0.0025 still passes
            // and ±0.0026 fails.
            if (Math.Abs(this.MaxZeroShiftValueError) <= this.ToleranceOfZeroShiftValue)
            {
                this.IsZeroShiftErrorPass = true;
                this.TestItemOfZeroShift = CalibrationRecordTestItemStatus.Pass;
                return String.Empty;
            }
            else
            {
                this.IsZeroShiftErrorPass = false;
                this.TestItemOfZeroShift = CalibrationRecordTestItemStatus.UnPass;
                return string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ZEROSHIFTUNQUALIFIED_WITHTEXT"), this.ToleranceOfZeroShiftValueStr, this.MaxZeroShiftValueErrorStr, GetCalItemSettingTxt(TestItemOfZeroShiftWithCode, true));
            }

            
        }

        #endregion

        #region Stability

        /// <summary>
        /// True only when the settings request stability and InitialCalibrationItems admits it.
        /// InitialCalibrationDataLastTime does nothing while it is false.
        /// </summary>
        Boolean _IsCheckStability = false;
        public Boolean IsCheckStability
        {
            get
            {
                return _IsCheckStability;
            }
            set
            {
                base.SetPropertyValue<Boolean>(ref _IsCheckStability, value, "IsCheckStability");
            }
        }

        /// <summary>
        /// Any value but NotCalibration routes Calculate through CalculateStabilityData. A failed
        /// or incomplete grid in CalculateAllSetpoints resets it to InCalibration.
        /// </summary>
        CalibrationRecordTestItemStatus _TestItemOfStability = CalibrationRecordTestItemStatus.InCalibration;
        public CalibrationRecordTestItemStatus TestItemOfStability
        {
            get
            {
                return _TestItemOfStability;
            }
            set
            {
                base.SetPropertyValue<CalibrationRecordTestItemStatus>(ref _TestItemOfStability, value, "TestItemOfStability", true);
            }
        }

        public TestResultItemWithBool TestItemOfStabilityWithCode
        {
            get
            {
                return new TestResultItemWithBool("Stability")
                {
                    TestItemStatus = this.TestItemOfStability
                };
            }
        }

        /// <summary>
        /// 穩定度數值記錄，此值用來記錄原始數據的來源資料，與全機實測數據不一樣
        /// </summary>
        ObservableCollection<RoundTripDigitalPressureGaugeSetPointData> _StabilitySetPointDataList;
        public ObservableCollection<RoundTripDigitalPressureGaugeSetPointData> StabilitySetPointDataList
        {
            get
            {
                return _StabilitySetPointDataList;
            }
            set
            {
                base.SetPropertyValue<ObservableCollection<RoundTripDigitalPressureGaugeSetPointData>>(ref _StabilitySetPointDataList, value, "StabilitySetPointDataList");
            }
        }


        /// <summary>
        /// max stability error
        /// </summary>
        double _MaxStabilityValueError = 0d;
        /// <summary>
        /// Holds the largest per-point stability error from CalculateStabilityData. The setter
        /// refreshes both display strings first, with NaN giving "/" and other values the range
        /// unit and percentage of span.
        /// </summary>
        public double MaxStabilityValueError
        {
            get
            {
                return _MaxStabilityValueError;
            }
            set
            {
                PressureGaugeInfo pgi = this.UUTInfo as PressureGaugeInfo;
                if (Double.IsNaN(value))
                {
                    this.MaxStabilityValueErrorStr = "/";
                    this.MaxStabilityValueErrorPercentStr = "/";
                }
                else
                {
                    this.MaxStabilityValueErrorStr = DecimalDigitsRound.GetBindingValue(value, this.UUTDecimalDigits, pgi.Range.Unit.ToString());
                    this.MaxStabilityValueErrorPercentStr = this.RoundDecimalByPressureAccuracy(value / Math.Abs(pgi.Range.Up.P - pgi.Range.Down.P) * 100d, pgi);
                }
                _MaxStabilityValueError = value;
            }
        }

        string _MaxStabilityValueErrorStr = "/";
        public string MaxStabilityValueErrorStr
        {
            get
            {
                return _MaxStabilityValueErrorStr;
            }
            set
            {
                base.SetPropertyValue<string>(ref _MaxStabilityValueErrorStr, value, "MaxStabilityValueErrorStr");
            }
        }

        string _MaxStabilityValueErrorPercentStr;
        public string MaxStabilityValueErrorPercentStr
        {
            get
            {
                return _MaxStabilityValueErrorPercentStr;
            }
            set
            {
                base.SetPropertyValue<string>(ref _MaxStabilityValueErrorPercentStr, value, "MaxStabilityValueErrorPercentStr");
            }
        }
        /// <summary>
        /// Set by CalculateToleranceOfPressureData to the reading tolerance. It is NaN when
        /// stability or reading error is skipped; the ± sign is not part of its display string.
        /// </summary>
        double _ToleranceOfStability;
        public double ToleranceOfStability
        {
            get
            {
                return _ToleranceOfStability;
            }
            set
            {
                PressureGaugeInfo pgi = this.UUTInfo as PressureGaugeInfo;
                if (Double.IsNaN(value))
                {
                    ToleranceOfStabilityStr = "/";
                    ToleranceOfStabilityPercentStr = "/";
                }
                else
                {
                    ToleranceOfStabilityStr = string.Format("{0}{1}", ((decimal)value).ToString(), pgi.Range.Unit.ToString());
                    ToleranceOfStabilityPercentStr = this.RoundDecimalByPressureAccuracy(value / Math.Abs(pgi.Range.Up.P - pgi.Range.Down.P) * 100d, pgi);
                }
                _ToleranceOfStability = value;
            }
        }

        string _ToleranceOfStabilityStr = "/";
        public string ToleranceOfStabilityStr
        {
            get
            {
                return _ToleranceOfStabilityStr;
            }
            set
            {
                base.SetPropertyValue<string>(ref _ToleranceOfStabilityStr, value, "ToleranceOfStabilityStr");
            }
        }

        string _ToleranceOfStabilityPercentStr;
        public string ToleranceOfStabilityPercentStr
        {
            get
            {
                return _ToleranceOfStabilityPercentStr;
            }
            set
            {
                base.SetPropertyValue<string>(ref _ToleranceOfStabilityPercentStr, value, "ToleranceOfStabilityPercentStr");
            }
        }


        /// <summary>
        /// Seeds the stability rows' last-time values from a previous record's final results,
        /// matched by set point and taking that record's ascending and descending averages. Empty
        /// current UUT texts are filled from the cycle-0 grid row with the same set point. Only
        /// records of the two tested types are read; any other type leaves the rows unchanged.
        /// </summary>
        public void InitialCalibrationDataLastTime(TestDataBase testData)
        {
            if (IsCheckStability && this.StabilitySetPointDataList != null && this.StabilitySetPointDataList.Count > 0)
            {
               SetPointFinalResult result;
                if (testData is JJG875_2005_TestData)
                {
                    foreach (var point in this.StabilitySetPointDataList)
                    {
                        //top 1 is last time result
                        result = ((testData as JJG875_2005_TestData).PressureDataFinalResult.Where(t => t.CalibrationPoint.SetPoint == point.CalibrationPoint.SetPoint)).FirstOrDefault();
                        if (result != null)
                        {
                            point.AscUUTValueLastTime = result.AscAverageValue;
                            point.DescUUTValueLastTime = result.DescAverageValue;
                        }

                        if (this.PressureData != null && this.PressureData.Count > 0)
                        {
                            RoundTripDigitalPressureGaugeSetPointData latestD = this.PressureData.Where(t => t.CycleIndex == 0 && t.SetPoint == point.SetPoint).FirstOrDefault();
                            if (latestD != null)
                            {
                                if (String.IsNullOrEmpty(point.AscUUTValueString)) point.AscUUTValueString = latestD.AscUUTValueString;
                                if (String.IsNullOrEmpty(point.DescUUTValueString)) point.DescUUTValueString = latestD.DescUUTValueString;
                            }
                        }
                    }
                }
                else if (testData is JJG875_2019_TestData)
                {
                    foreach (var point in this.StabilitySetPointDataList)
                    {
                        result = ((testData as JJG875_2019_TestData).PressureDataFinalResult.Where(t => t.CalibrationPoint.SetPoint == point.CalibrationPoint.SetPoint)).FirstOrDefault();
                        if (result != null)
                        {
                            point.AscUUTValueLastTime = result.AscAverageValue;
                            point.DescUUTValueLastTime = result.DescAverageValue;
                        }

                        if (this.PressureData != null && this.PressureData.Count > 0)
                        {
                            RoundTripDigitalPressureGaugeSetPointData latestD = this.PressureData.Where(t => t.CycleIndex == 0 && t.SetPoint == point.SetPoint).FirstOrDefault();
                            if (latestD != null)
                            {
                                if (String.IsNullOrEmpty(point.AscUUTValueString)) point.AscUUTValueString = latestD.AscUUTValueString;
                                if (String.IsNullOrEmpty(point.DescUUTValueString)) point.DescUUTValueString = latestD.DescUUTValueString;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Null means no note has been chosen. Calculate and CalculateStabilityData only fill a
        /// default while it is null, so a note picked by the user is kept.
        /// </summary>
        string _StabilityNote;
        public string StabilityNote
        {
            get
            {
                return _StabilityNote;
            }
            set
            {
                base.SetPropertyValue<String>(ref _StabilityNote, value, () => this.StabilityNote);
            }
        }

        /// <summary>
        /// A new list on each read: a blank choice, then the localized first-verification and
        /// adjusted texts, for a selection control.
        /// </summary>
        public ObservableCollection<String> StabilityNoteList
        {
            get
            {
                return new ObservableCollection<String>()
                {
                    "",
                    LanguageHelper.Instance.GetString("LANG_MODULE_VERIFICATIONRESULT_FIRST"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_VERIFICATIONRESULT_ADJUSTED"),
                };
            }
        }

        #endregion

        #region static pressure zero

        /// <summary>
        /// Gates SetStaticPressureZeroPercentValue. InitialCalibrationItems sets it from the sensor
        /// type and the StaticPressureZero setting.
        /// </summary>
        Boolean _IsCheckStaticPressureZero = false;
        public Boolean IsCheckStaticPressureZero
        {
            get
            {
                return _IsCheckStaticPressureZero;
            }
            set
            {
                base.SetPropertyValue<Boolean>(ref _IsCheckStaticPressureZero, value, "IsCheckStaticPressureZero");
            }
        }

        CalibrationRecordTestItemStatus _TestItemOfStaticPressureZero = CalibrationRecordTestItemStatus.InCalibration;
        public CalibrationRecordTestItemStatus TestItemOfStaticPressureZero
        {
            get
            {
                return _TestItemOfStaticPressureZero;
            }
            set
            {
                base.SetPropertyValue<CalibrationRecordTestItemStatus>(ref _TestItemOfStaticPressureZero, value, "TestItemOfStaticPressureZero", true);
            }
        }

        public TestResultItemWithBool TestItemOfStaticPressureZeroWithCode
        {
            get
            {
                return new TestResultItemWithBool("StaticPressureZero")
                {
                    TestItemStatus = this.TestItemOfStaticPressureZero
                };
            }
        }

        /// <summary>
        /// Three readings are expected. IsValidData rejects any other count or any NaN, and
        /// InitializeStaticPressureZeroPercentData only reads a three-element list.
        /// </summary>
        ObservableCollection<double> _StaticPressureZeroValueList = new ObservableCollection<double>() { 0d, 0d, 0d };
        public ObservableCollection<double> StaticPressureZeroValueList
        {
            get
            {
                return _StaticPressureZeroValueList;
            }
            set
            {
                base.SetPropertyValue<ObservableCollection<double>>(ref _StaticPressureZeroValueList, value, "StaticPressureZeroValueList");
            }
        }

        string _FirstStaticPressureZeroValue;
        public string FirstStaticPressureZeroValue
        {
            get
            {
                return _FirstStaticPressureZeroValue;
            }
            set
            {
                base.SetPropertyValue<string>(ref _FirstStaticPressureZeroValue, value, "FirstStaticPressureZeroValue");
            }
        }

        string _SecondStaticPressureZeroValue;
        public string SecondStaticPressureZeroValue
        {
            get
            {
                return _SecondStaticPressureZeroValue;
            }
            set
            {
                base.SetPropertyValue<string>(ref _SecondStaticPressureZeroValue, value, "SecondStaticPressureZeroValue");
            }
        }

        string _ThirdStaticPressureZeroValue;
        public string ThirdStaticPressureZeroValue
        {
            get
            {
                return _ThirdStaticPressureZeroValue;
            }
            set
            {
                base.SetPropertyValue<string>(ref _ThirdStaticPressureZeroValue, value, "ThirdStaticPressureZeroValue");
            }
        }

        /// <summary>
        /// Defaults to 1 MPa. The setter refreshes StaticPressureStr from P alone, without the
        /// unit, or "/" for null, before storing the new value.
        /// </summary>
        Pressure _StaticPressure = new Pressure() { P = 1d, Unit = Unit.GetUnit("MPa") };
        public Pressure StaticPressure
        {
            get
            {
                return _StaticPressure;
            }
            set
            {
                if (value == null) this.StaticPressureStr = "/"; else this.StaticPressureStr = String.Format("{0}", value.P);
                base.SetPropertyValue<Pressure>(ref _StaticPressure, value, "StaticPressure");

            }
        }

        string _StaticPressureStr;
        public string StaticPressureStr
        {
            get
            {
                return _StaticPressureStr;
            }
            set
            {
                base.SetPropertyValue<string>(ref _StaticPressureStr, value, "StaticPressureStr");
            }
        }

        /// <summary>
        /// Formatted like the zero-shift maximum, except that the unit text comes from
        /// Range.Down.SUnit instead of Range.Unit.
        /// </summary>
        double _MaxStaticPressureZeroError;
        public double MaxStaticPressureZeroError
        {
            get
            {
                return _MaxStaticPressureZeroError;
            }
            set
            {
                PressureGaugeInfo pgi = this.UUTInfo as PressureGaugeInfo;
                if (Double.IsNaN(value))
                {
                    this.MaxStaticPressureZeroErrorStr = "/";
                    this.MaxStaticPressureZeroErrorPercentStr = "/";
                }
                else
                {
                    this.MaxStaticPressureZeroErrorStr = DecimalDigitsRound.GetBindingValue(value, this.UUTDecimalDigits, pgi.Range.Down.SUnit);
                    this.MaxStaticPressureZeroErrorPercentStr = this.RoundDecimalByPressureAccuracy(value / Math.Abs(pgi.Range.Up.P - pgi.Range.Down.P) * 100d, pgi);
                }
                base.SetPropertyValue<double>(ref _MaxStaticPressureZeroError, value, "MaxStaticPressureZeroError");
            }
        }

        string _MaxStaticPressureZeroErrorStr = "/";
        public string MaxStaticPressureZeroErrorStr
        {
            get
            {
                return _MaxStaticPressureZeroErrorStr;
            }
            set
            {
                base.SetPropertyValue<string>(ref _MaxStaticPressureZeroErrorStr, value, "MaxStaticPressureZeroErrorStr");
            }
        }

        string _MaxStaticPressureZeroErrorPercentStr;
        public string MaxStaticPressureZeroErrorPercentStr
        {
            get
            {
                return _MaxStaticPressureZeroErrorPercentStr;
            }
            set
            {
                base.SetPropertyValue<string>(ref _MaxStaticPressureZeroErrorPercentStr, value, "MaxStaticPressureZeroErrorPercentStr");
            }
        }

        /// <summary>
        /// Equal to the full reading tolerance, twice the zero-shift tolerance, and displayed with
        /// a ± prefix. For 0–10 MPa at 0.05 %, the value 0.005 becomes "±0.005" followed by the
        /// lower bound's unit text, and 0.05 % as a percentage of span.
        /// </summary>
        double _ToleranceOfStaticPressureZero;
        public double ToleranceOfStaticPressureZero
        {
            get
            {
                return _ToleranceOfStaticPressureZero;
            }
            set
            {
                PressureGaugeInfo pgi = this.UUTInfo as PressureGaugeInfo;
                if (Double.IsNaN(value))
                {
                    ToleranceOfStaticPressureZeroStr = "/";
                    ToleranceOfStaticPressureZeroPercentStr = "/";
                }
                else
                {
                    ToleranceOfStaticPressureZeroStr = string.Format("±{0}{1}", ((decimal)value).ToString(), pgi.Range.Down.SUnit);
                    ToleranceOfStaticPressureZeroPercentStr = this.RoundDecimalByPressureAccuracy(value / Math.Abs(pgi.Range.Up.P - pgi.Range.Down.P) * 100d, pgi);
                }
                base.SetPropertyValue<double>(ref _ToleranceOfStaticPressureZero, value, "ToleranceOfStaticPressureZero");
            }
        }
        string _ToleranceOfStaticPressureZeroStr = "/";
        public string ToleranceOfStaticPressureZeroStr
        {
            get
            {
                return _ToleranceOfStaticPressureZeroStr;
            }
            set
            {
                base.SetPropertyValue<string>(ref _ToleranceOfStaticPressureZeroStr, value, "ToleranceOfStaticPressureZeroStr");
            }
        }

        string _ToleranceOfStaticPressureZeroPercentStr;
        public string ToleranceOfStaticPressureZeroPercentStr
        {
            get
            {
                return _ToleranceOfStaticPressureZeroPercentStr;
            }
            set
            {
                base.SetPropertyValue<string>(ref _ToleranceOfStaticPressureZeroPercentStr, value, "ToleranceOfStaticPressureZeroPercentStr");
            }
        }

        /// <summary>
        /// Mirrors InitializeZeroShiftData for the three static-pressure-zero readings: NaN shows
        /// as an empty box, and other values are formatted to the UUT digits.
        /// </summary>
        public void InitializeStaticPressureZeroPercentData()
        {
            if (this.TestItemOfStaticPressureZero != CalibrationRecordTestItemStatus.NotCalibration || this.TestItemOfStaticPressureZero != CalibrationRecordTestItemStatus.Unknown)
            {
                if (this.StaticPressureZeroValueList != null && this.StaticPressureZeroValueList.Count == 3)
                {


                    if (Double.IsNaN(this.StaticPressureZeroValueList[0])) this.FirstStaticPressureZeroValue = ""; else this.FirstStaticPressureZeroValue = DecimalDigitsRound.Round45(this.StaticPressureZeroValueList[0], this.UUTDecimalDigits);
                    if (Double.IsNaN(this.StaticPressureZeroValueList[1])) this.SecondStaticPressureZeroValue = ""; else this.SecondStaticPressureZeroValue = DecimalDigitsRound.Round45(this.StaticPressureZeroValueList[1], this.UUTDecimalDigits);
                    if (Double.IsNaN(this.StaticPressureZeroValueList[2])) this.ThirdStaticPressureZeroValue = ""; else this.ThirdStaticPressureZeroValue = DecimalDigitsRound.Round45(this.StaticPressureZeroValueList[2], this.UUTDecimalDigits);

                }
            }
        }

        /// <summary>
        /// Mirrors SetZeroShiftValue for three readings. A text that fails to parse, including an
        /// empty one, is stored as 0, so the list always ends with three entries.
        /// </summary>
        public void SetStaticPressureZeroPercentValue()
        {
            if (!this.IsCheckStaticPressureZero) return;

            double value = double.NaN;
            this.StaticPressureZeroValueList = new ObservableCollection<double>();
            if (double.TryParse(this.FirstStaticPressureZeroValue, out value))
            {
                this.StaticPressureZeroValueList.Add(DecimalDigitsRound.RoundDouble45(value, this.UUTDecimalDigits));
                this.FirstStaticPressureZeroValue = DecimalDigitsRound.Round45(value, this.UUTDecimalDigits);
            }
            else this.StaticPressureZeroValueList.Add(0d);

            if (double.TryParse(this.SecondStaticPressureZeroValue, out value))
            {
                this.StaticPressureZeroValueList.Add(DecimalDigitsRound.RoundDouble45(value, this.UUTDecimalDigits));
                this.SecondStaticPressureZeroValue = DecimalDigitsRound.Round45(value, this.UUTDecimalDigits);
            }
            else this.StaticPressureZeroValueList.Add(0d);

            if (double.TryParse(this.ThirdStaticPressureZeroValue, out value))
            {
                this.StaticPressureZeroValueList.Add(DecimalDigitsRound.RoundDouble45(value, this.UUTDecimalDigits));
                this.ThirdStaticPressureZeroValue = DecimalDigitsRound.Round45(value, this.UUTDecimalDigits);
            }
            else this.StaticPressureZeroValueList.Add(0d);
        }

        /// <summary>
        /// Also sets ToleranceOfReading, then uses it unhalved: 0–10 MPa at 0.05 % gives 0.005 MPa.
        /// </summary>
        public void CalculateToleranceOfStaticPressureZero()
        {
            PressureGaugeInfo pgi = this.UUTInfo as PressureGaugeInfo;
            this.ToleranceOfReading = Math.Abs(pgi.Range.Up.P - pgi.Range.Down.P) * pgi.Accuracy.FSPercent * 0.01d;

            this.ToleranceOfStaticPressureZero = Math.Abs(this.ToleranceOfReading);
        }

        /// <summary>
        /// Follows CalculateZeroShift, but judges against the full reading tolerance and uses its
        /// own localized failure text. A skipped item sets IsStaticPressureZeroErrorPass true and
        /// shows "/".
        /// </summary>
        public string CalculateStaticPressureZero()
        {
            if (this.TestItemOfStaticPressureZero == CalibrationRecordTestItemStatus.NotCalibration)
            {
                this.ToleranceOfStaticPressureZero = Double.NaN;
                this.MaxStaticPressureZeroError = Double.NaN;
                this.IsStaticPressureZeroErrorPass = true;
                return String.Empty;
            }

            PressureGaugeInfo pgi = this.UUTInfo as PressureGaugeInfo;
            this.ToleranceOfReading = Math.Abs(pgi.Range.Up.P - pgi.Range.Down.P) * pgi.Accuracy.FSPercent * 0.01d;
            this.ToleranceOfStaticPressureZero = Math.Abs(this.ToleranceOfReading);

            this.MaxStaticPressureZeroError = PressureDataCalculator.GetAbsMaxValue(this.StaticPressureZeroValueList.ToList());

            if (Math.Abs(this.MaxStaticPressureZeroError) <= this.ToleranceOfStaticPressureZero)
            {
                this.IsStaticPressureZeroErrorPass = true;
                this.TestItemOfStaticPressureZero = CalibrationRecordTestItemStatus.Pass;
                return String.Empty;
            }
            else
            { 
                this.IsStaticPressureZeroErrorPass = false;
                this.TestItemOfStaticPressureZero = CalibrationRecordTestItemStatus.UnPass;
                return string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_STATICZEROUNQUALIFIED_WITHTEXT"), this.ToleranceOfStaticPressureZeroStr, this.MaxStaticPressureZeroErrorStr, GetCalItemSettingTxt(TestItemOfStaticPressureZeroWithCode, true));
            }
         }

        #endregion

        #region Read Error

        /// <summary>
        /// Chosen in Initialize. When it is SPA, the per-point calculations use each calibration
        /// point's set point in place of the entered reference values.
        /// </summary>
        CalculationMethod _CalculationMethod;
        public CalculationMethod CalculationMethod
        {
            get
            {
                return this._CalculationMethod;
            }
            set
            {
                base.SetPropertyValue<CalculationMethod>(ref _CalculationMethod, value, "CalculationMethod");
            }
        }

        Boolean _IsCheckReadingError = false;
        public Boolean IsCheckReadingError
        {
            get
            {
                return _IsCheckReadingError;
            }
            set
            {
                base.SetPropertyValue<Boolean>(ref _IsCheckReadingError, value, "IsCheckReadingError");
            }
        }

        /// <summary>
        /// Set from the HysteresisError setting in InitialCalibrationItems.
        /// </summary>
        Boolean _IsCheckHysteresisError = false;
        public Boolean IsCheckHysteresisError
        {
            get
            {
                return _IsCheckHysteresisError;
            }
            set
            {
                base.SetPropertyValue<Boolean>(ref _IsCheckHysteresisError, value, "IsCheckHysteresisError");
            }
        }

        CalibrationRecordTestItemStatus _TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
        public CalibrationRecordTestItemStatus TestItemOfReadingError
        {
            get
            {
                return _TestItemOfReadingError;
            }
            set
            {
                // When the status changes to NotCalibration, hysteresis is forced to
                // NotCalibration too, since hysteresis is computed from the same grid rows as
                // reading error.
                if (base.SetPropertyValue<CalibrationRecordTestItemStatus>(ref _TestItemOfReadingError, value, "TestItemOfReadingError", true))
                {
                    if (_TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
                    }
                }
            }
        }

        public TestResultItemWithBool TestItemOfReadingErrorWithCode
        {
            get
            {
                return new TestResultItemWithBool("ReadingError")
                {
                    TestItemStatus = this.TestItemOfReadingError
                };
            }
        }

        CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
        public CalibrationRecordTestItemStatus TestItemOfHysteresisError
        {
            get
            {
                return _TestItemOfHysteresisError;
            }
            set
            {
                base.SetPropertyValue<CalibrationRecordTestItemStatus>(ref _TestItemOfHysteresisError, value, "TestItemOfHysteresisError", true);
            }
        }

        public TestResultItemWithBool TestItemOfHysteresisErrorWithCode
        {
            get
            {
                return new TestResultItemWithBool("HysteresisError")
                {
                    TestItemStatus = this.TestItemOfHysteresisError
                };
            }
        }

        /// <summary>
        /// The points × cycles grid built by InitilizeProfile, point-major. Each row holds a
        /// TestData back-reference, which DataMapping, IsValidData and CalculateAllSetpoints set
        /// again before use.
        /// </summary>
        ObservableCollection<RoundTripDigitalPressureGaugeSetPointData> _PressureData;
        public ObservableCollection<RoundTripDigitalPressureGaugeSetPointData> PressureData
        {
            get
            {
                return _PressureData;
            }
            set
            {
                base.SetPropertyValue<ObservableCollection<RoundTripDigitalPressureGaugeSetPointData>>(ref _PressureData, value, "PressureData");
            }
        }

        /// <summary>
        /// [NonSerialized] keeps the view out of binary serialization, so after a round trip it
        /// stays null until InitilizeGroupedTestDataList rebuilds it from PressureData.
        /// </summary>
        [NonSerialized]
        ListCollectionView _GroupedTestDataList;
        public ListCollectionView GroupedTestDataList
        {
            get
            {
                return _GroupedTestDataList;
            }
            set
            {
                base.SetPropertyValue<ListCollectionView>(ref _GroupedTestDataList, value, "GroupedTestDataList");
            }
        }

        /// <summary>
        /// One entry per profile point, matched to grid rows by SequenceNumber in
        /// CalculateAllSetpointsError. InitialCalibrationDataLastTime on a later record reads these
        /// averages as its last-time values.
        /// </summary>
        ObservableCollection<SetPointFinalResult> _PressureDataFinalResult = new ObservableCollection<SetPointFinalResult>();
        public ObservableCollection<SetPointFinalResult> PressureDataFinalResult
        {
            get
            {
                return _PressureDataFinalResult;
            }
            set
            {
                _PressureDataFinalResult = value;
            }
        }

        /// <summary>
        /// NaN shows "/". Otherwise the string comes from GetBindingValueWithPlusSign rather than
        /// GetBindingValue, and the percentage is the value over the span.
        /// </summary>
        double _MaxReadingError = Double.NaN;
        public double MaxReadingError
        {
            get
            {
                return _MaxReadingError;
            }
            set
            {
                if (Double.IsNaN(value))
                {
                    this.MaxReadingErrorStr = "/";
                    this.MaxReadingErrorPercentStr = "/";
                }
                else
                {
                    PressureGaugeInfo pgi = this.UUTInfo as PressureGaugeInfo;
                    this.MaxReadingErrorStr = TestDataBase.GetBindingValueWithPlusSign(value, this.UUTDecimalDigits, pgi.Range.Unit.ToString());
                    this.MaxReadingErrorPercentStr = this.RoundDecimalByPressureAccuracy(value / Math.Abs(pgi.Range.Up.P - pgi.Range.Down.P) * 100, pgi);
                }
                base.SetPropertyValue<double>(ref _MaxReadingError, value, "MaxReadingError");
            }
        }

        /// <summary>
        /// 自動帶單位
        /// </summary>
        string _MaxReadingErrorStr;
        public string MaxReadingErrorStr
        {
            get
            {
                return _MaxReadingErrorStr;
            }
            set
            {
                base.SetPropertyValue<string>(ref _MaxReadingErrorStr, value, "MaxReadingErrorStr");
            }
        }

        string _MaxReadingErrorPercentStr;
        public string MaxReadingErrorPercentStr
        {
            get
            {
                return _MaxReadingErrorPercentStr;
            }
            set
            {
                base.SetPropertyValue<string>(ref _MaxReadingErrorPercentStr, value, "MaxReadingErrorPercentStr");
            }
        }

        double _MaxHysteresisError = Double.NaN;
        public double MaxHysteresisError
        {
            get
            {
                return _MaxHysteresisError;
            }
            set
            {
                if (Double.IsNaN(value))
                {
                    this.MaxHysteresisErrorStr = "/";
                    this.MaxHysteresisErrorPercentStr = "/";
                }
                else
                {
                    PressureGaugeInfo pgi = this.UUTInfo as PressureGaugeInfo;
                    this.MaxHysteresisErrorStr = DecimalDigitsRound.GetBindingValue(value, this.UUTDecimalDigits, pgi.Range.Unit.ToString());
                    this.MaxHysteresisErrorPercentStr = this.RoundDecimalByPressureAccuracy(value / Math.Abs(pgi.Range.Up.P - pgi.Range.Down.P) * 100, pgi);
                }
                base.SetPropertyValue<double>(ref _MaxHysteresisError, value, "MaxHysteresisError");
            }
        }
        string _MaxHysteresisErrorStr;
        public string MaxHysteresisErrorStr
        {
            get
            {
                return _MaxHysteresisErrorStr;
            }
            set
            {
                base.SetPropertyValue<string>(ref _MaxHysteresisErrorStr, value, "MaxHysteresisErrorStr");
            }
        }

        string _MaxHysteresisErrorPercentStr;
        public string MaxHysteresisErrorPercentStr
        {
            get
            {
                return _MaxHysteresisErrorPercentStr;
            }
            set
            {
                base.SetPropertyValue<string>(ref _MaxHysteresisErrorPercentStr, value, "MaxHysteresisErrorPercentStr");
            }
        }

        /// <summary>
        /// Span × FSPercent %, the base from which the hysteresis, stability, zero-shift and
        /// static-zero tolerances are derived. The display is "±", then the value formatted by
        /// TailComplementZeroToCertainDigits to the UUT digits, then the range unit.
        /// </summary>
        double _ToleranceOfReading;
        public double ToleranceOfReading
        {
            get
            {
                return _ToleranceOfReading;
            }
            set
            {
                if (Double.IsNaN(value))
                {
                    this.ToleranceOfReadingStr = "/";
                    this.ToleranceOfReadingPercentStr = "/";
                }
                else
                {
                    PressureGaugeInfo pgi = this.UUTInfo as PressureGaugeInfo;
                    this.ToleranceOfReadingStr = String.Format("±{0}{1}", value.TailComplementZeroToCertainDigits(UUTDecimalDigits), pgi.Range.Unit.ToString());
                    this.ToleranceOfReadingPercentStr = this.RoundDecimalByPressureAccuracy(value / Math.Abs(pgi.Range.Up.P - pgi.Range.Down.P) * 100, pgi);
                }
                base.SetPropertyValue<double>(ref _ToleranceOfReading, value, "ToleranceOfReading");
            }
        }

        string _ToleranceOfReadingStr;
        public string ToleranceOfReadingStr
        {
            get
            {
                return _ToleranceOfReadingStr;
            }
            set
            {
                base.SetPropertyValue<string>(ref _ToleranceOfReadingStr, value, "ToleranceOfReadingStr");
            }
        }

        string _ToleranceOfReadingPercentStr;
        public string ToleranceOfReadingPercentStr
        {
            get
            {
                return _ToleranceOfReadingPercentStr;
            }
            set
            {
                base.SetPropertyValue<string>(ref _ToleranceOfReadingPercentStr, value, "ToleranceOfReadingPercentStr");
            }
        }
        /// <summary>
        /// Equal in magnitude to ToleranceOfReading when hysteresis is counted, and NaN otherwise.
        /// It is displayed without the ± prefix.
        /// </summary>
        double _ToleranceOfHysteresisError;
        public double ToleranceOfHysteresisError
        {
            get
            {
                return _ToleranceOfHysteresisError;
            }
            set
            {
                if (Double.IsNaN(value))
                {
                    this.ToleranceOfHysteresisErrorStr = "/";
                    this.ToleranceOfHysteresisErrorPercentStr = "/";
                }
                else
                {
                    PressureGaugeInfo pgi = this.UUTInfo as PressureGaugeInfo;
                    this.ToleranceOfHysteresisErrorStr = string.Format("{0}{1}", value.TailComplementZeroToCertainDigits(UUTDecimalDigits), pgi.Range.Unit.ToString());
                    this.ToleranceOfHysteresisErrorPercentStr = this.RoundDecimalByPressureAccuracy(value / Math.Abs(pgi.Range.Up.P - pgi.Range.Down.P) * 100, pgi);
                }
                base.SetPropertyValue<double>(ref _ToleranceOfHysteresisError, value, "ToleranceOfHysteresisError");
            }
        }

        string _ToleranceOfHysteresisErrorStr;
        public string ToleranceOfHysteresisErrorStr
        {
            get
            {
                return _ToleranceOfHysteresisErrorStr;
            }
            set
            {
                base.SetPropertyValue<string>(ref _ToleranceOfHysteresisErrorStr, value, "ToleranceOfHysteresisErrorStr");
            }
        }

        string _ToleranceOfHysteresisErrorPercentStr;
        public string ToleranceOfHysteresisErrorPercentStr
        {
            get
            {
                return _ToleranceOfHysteresisErrorPercentStr;
            }
            set
            {
                base.SetPropertyValue<string>(ref _ToleranceOfHysteresisErrorPercentStr, value, "ToleranceOfHysteresisErrorPercentStr");
            }
        }

        /// <summary>
        /// Bins the ratio into a label, with the checks taken in order: NaN gives "/", ≥1 gives
        /// "&gt;1", ≤0.25 gives "&lt;1/4", ≤0.33 gives "&lt;1/3", ≤0.5 gives "&lt;1/2", ≤0.75 gives
        /// "&lt;3/4", and anything else gives "&lt;1". For example 0.64 gives "&lt;3/4", 0.8 gives
        /// "&lt;1" and exactly 1 gives "&gt;1".
        /// </summary>
        double _TestUncertaintyRatio;
        public double TestUncertaintyRatio
        {
            get
            {
                return this._TestUncertaintyRatio;
            }
            set
            {
                if (Double.IsNaN(value))
                {
                    this.TestUncertaintyRatioBinding = "/";
                }
                else if (value >= 1)
                {
                    this.TestUncertaintyRatioBinding = ">1";
                }
                else if (value <= 0.25)
                {
                    this.TestUncertaintyRatioBinding = "<1/4";
                }
                else if (value <= 0.33)
                {
                    this.TestUncertaintyRatioBinding = "<1/3";
                }
                else if (value <= 0.5)
                {
                    this.TestUncertaintyRatioBinding = "<1/2";
                }
                else if (value <= 0.75)
                {
                    this.TestUncertaintyRatioBinding = "<3/4";
                }
                else
                {
                    this.TestUncertaintyRatioBinding = "<1";
                }
                base.SetPropertyValue<double>(ref _TestUncertaintyRatio, value, () => this.TestUncertaintyRatio);
            }
        }

        string _TestUncertaintyRatioBinding = "/";
        public string TestUncertaintyRatioBinding
        {
            get
            {
                return this._TestUncertaintyRatioBinding;
            }
            set
            {
                base.SetPropertyValue<string>(ref _TestUncertaintyRatioBinding, value, () => this.TestUncertaintyRatioBinding);
            }
        }

        /// <summary>
        /// Reading tolerance is span × FSPercent %. Hysteresis and stability reuse it when their
        /// items are counted and get NaN otherwise. When reading error itself is skipped or
        /// Unknown, all three become NaN. Calculate's zero-shift and static-zero blocks read
        /// ToleranceOfReading, so this runs first there.
        /// </summary>
        public void CalculateToleranceOfPressureData()
        {
            PressureGaugeInfo pgi = this.UUTInfo as PressureGaugeInfo;
            //calculate tolerance of data according to accuracy grades

            if (this.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration && this.TestItemOfReadingError != CalibrationRecordTestItemStatus.Unknown)
            {
                this.ToleranceOfReading = Math.Abs(pgi.Range.Up.P - pgi.Range.Down.P) * pgi.Accuracy.FSPercent * 0.01d;
                if (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration && this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Unknown)
                {
                    this.ToleranceOfHysteresisError = Math.Abs(this.ToleranceOfReading);
                }
                else
                {
                    this.ToleranceOfHysteresisError = double.NaN;
                }
                if (this.TestItemOfStability != CalibrationRecordTestItemStatus.NotCalibration && this.TestItemOfStability != CalibrationRecordTestItemStatus.Unknown)
                {
                    this.ToleranceOfStability = Math.Abs(this.ToleranceOfReading);
                }
                else
                {
                    this.ToleranceOfStability = double.NaN;
                }
            }
            else
            {
                this.ToleranceOfHysteresisError = this.ToleranceOfStability = this.ToleranceOfReading = double.NaN;
            }
        }

        /// <summary>
        /// 数据有效性检查
        /// </summary>
        /// <returns></returns>
        public bool IsValidPressureData()
        {
            // All is true for an empty grid, so an empty PressureData counts as valid here.
            return this.PressureData.All(spData => { return this.ValidSingleSetPoint(spData); });
        }

        List<OverPressureInfo> _OverPressureRecord;
        public List<OverPressureInfo> OverPressureRecord
        {
            get
            {
                return _OverPressureRecord;
            }
            set
            {
                base.SetPropertyValue<List<OverPressureInfo>>(ref _OverPressureRecord, value, () => this.OverPressureRecord);
            }
        }

        #endregion

        /// <summary>
        /// The five per-item pass flags start true and SetIsCalibrationDataPass ANDs them. An item
        /// whose calculation does not run keeps whatever value its flag last had.
        /// </summary>
        Boolean _IsReadingErrorPass = true;
        public Boolean IsReadingErrorPass
        {
            get
            {
                return _IsReadingErrorPass;
            }
            set
            {
                base.SetPropertyValue<Boolean>(ref _IsReadingErrorPass, value, "IsReadingErrorPass");
            }
        }

        Boolean _IsZeroShiftErrorPass = true;
        public Boolean IsZeroShiftErrorPass
        {
            get
            {
                return _IsZeroShiftErrorPass;
            }
            set
            {
                base.SetPropertyValue<Boolean>(ref _IsZeroShiftErrorPass, value, "IsZeroShiftErrorPass");
            }
        }

        Boolean _IsHysteresisErrorPass = true;
        public Boolean IsHysteresisErrorPass
        {
            get
            {
                return _IsHysteresisErrorPass;
            }
            set
            {
                base.SetPropertyValue<Boolean>(ref _IsHysteresisErrorPass, value, "IsHysteresisErrorPass");
            }
        }

        Boolean _IsStabilityErrorPass = true;
        public Boolean IsStabilityErrorPass
        {
            get
            {
                return _IsStabilityErrorPass;
            }
            set
            {
                base.SetPropertyValue<Boolean>(ref _IsStabilityErrorPass, value, "IsStabilityErrorPass");
            }
        }

        Boolean _IsStaticPressureZeroErrorPass = true;
        public Boolean IsStaticPressureZeroErrorPass
        {
            get
            {
                return _IsStaticPressureZeroErrorPass;
            }
            set
            {
                base.SetPropertyValue<Boolean>(ref _IsStaticPressureZeroErrorPass, value, "IsStaticPressureZeroErrorPass");
            }
        }

        Boolean _isCalibrationDataPass = true;
        public Boolean IsCalibrationDataPass
        {
            get
            {
                return _isCalibrationDataPass;
            }
            set
            {
                base.SetPropertyValue<Boolean>(ref _isCalibrationDataPass, value, "IsCalibrationDataPass");
            }
        }

        /// <summary>
        /// Stays Unknown until SetIsCalibrationDataPass runs on valid data; Clear sets it back to
        /// Unknown.
        /// </summary>
        CalibrationRecordTestItemStatus _isCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;
        public CalibrationRecordTestItemStatus IsCalibrationDataPassStatus
        {
            get
            {
                return _isCalibrationDataPassStatus;
            }
            set
            {
                base.SetPropertyValue<CalibrationRecordTestItemStatus>(ref _isCalibrationDataPassStatus, value, "IsCalibrationDataPassStatus", true);
            }
        }

        /// <summary>
        /// Leaves both properties unchanged when IsValidData fails, so incomplete data keeps the
        /// previous combined status.
        /// </summary>
        public void SetIsCalibrationDataPass()
        {
            if (this.IsValidData())
            {
                this.IsCalibrationDataPass = IsHysteresisErrorPass && IsZeroShiftErrorPass && IsReadingErrorPass && IsStabilityErrorPass && IsStaticPressureZeroErrorPass;
                if (this.IsCalibrationDataPass) this.IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Pass; else this.IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.UnPass;
            }
        }

        #endregion

        public JJG875_2005_TestData()
        {
            Initialize();
        }

        /// <summary>
        /// Initialize reads UUTInfo's resolution and the profile's points, so both must be
        /// available when it runs after the base constructor.
        /// </summary>
        public JJG875_2005_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile,AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            Initialize();
        }

        /// <summary>
        /// 初始化校准数据
        /// </summary>
        public override void Initialize()
        {
            // Clear runs first so the old rows are wiped before InitilizeProfile replaces the
            // collections.
            this.Clear();
            DigitalPressureGaugeInfo digiInfo = this.UUTInfo as DigitalPressureGaugeInfo;
            // Reference values keep one more decimal than UUT readings: if GetDataDigits yields 3
            // for the resolution, references are rounded to 4 places.
            this.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(digiInfo.Resolution);

            this.ReferenceDecimalDigits = this.UUTDecimalDigits + 1;
   

            // The global method wins unless it is Default, in which case the digital-gauge setting
            // supplies the method.
            this.CalculationMethod = GlobalParam.Instance.CalculationMethod == CalculationMethod.Default ? GlobalParam.Instance.DigitalPressureGauge.CalculationMethod : GlobalParam.Instance.CalculationMethod;
            this.InitilizeProfile();
            this.InitilizeGroupedTestDataList();
        }

        /// <summary>
        /// Rebuilds PressureData, StabilitySetPointDataList and PressureDataFinalResult from the
        /// profile: Cycles grid rows per point, one stability row (cycle 0) per point and one final
        /// result per point. With 3 points and 2 cycles that gives 6, 3 and 3 entries. Reading
        /// error and TestResult go back to InCalibration.
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            this.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            this.PressureData = new ObservableCollection<RoundTripDigitalPressureGaugeSetPointData>();
            this.PressureDataFinalResult = new ObservableCollection<SetPointFinalResult>();

            this.StabilitySetPointDataList = new ObservableCollection<RoundTripDigitalPressureGaugeSetPointData>();
            // A missing profile or point list leaves all three collections empty but not null.
            if (this.Profile != null && this.Profile.Points != null)
            {
                for (int i = 0; i < this.Profile.Points.Count; i++)
                {
                    SetPointFinalResult spr = new SetPointFinalResult();

                    for (int j = 0; j < this.Profile.Cycles; j++)
                    {
                        RoundTripDigitalPressureGaugeSetPointData rtData = new RoundTripDigitalPressureGaugeSetPointData();
                        rtData.TestData = this;
                        rtData.CycleIndex = j;
                        // Sequence numbers are 1-based and shared by all cycles of a point;
                        // CalculateAllSetpointsError groups grid rows by them.
                        rtData.SequenceNumber = i + 1;
                        rtData.SetPoint = this.Profile.Points[i].SetPoint;
                        // When requested, both reference values are seeded with the nominal set
                        // point.
                        if (isInitilizeRefValue)
                        {
                            rtData.AscRefValue = this.Profile.Points[i].SetPoint;
                            rtData.DescRefValue = this.Profile.Points[i].SetPoint;
                        }                        
                        rtData.CalibrationPoint = this.Profile.Points[i];
                        this.PressureData.Add(rtData);
                    }

                    // The stability row is a separate object from the grid rows, so its readings
                    // are entered and parsed independently of the grid.
                    RoundTripDigitalPressureGaugeSetPointData tRtData = new RoundTripDigitalPressureGaugeSetPointData();
                    tRtData.TestData = this;
                    tRtData.CycleIndex = 0;
                    tRtData.SequenceNumber = i + 1;
                    tRtData.SetPoint = this.Profile.Points[i].SetPoint;
                    if (isInitilizeRefValue)
                    {
                        tRtData.AscRefValue = this.Profile.Points[i].SetPoint;
                        tRtData.DescRefValue = this.Profile.Points[i].SetPoint;
                    }                    
                    tRtData.CalibrationPoint = this.Profile.Points[i];
                    this.StabilitySetPointDataList.Add(tRtData);

                    spr.SetPoint = this.Profile.Points[i].SetPoint;
                    spr.CalibrationPoint = this.Profile.Points[i];
                    this.PressureDataFinalResult.Add(spr);
                }
                this.PressureDataFinalResult.SetCollectionSequence();
                this.StabilitySetPointDataList.SetCollectionSequence();

                this.Profile.RoundSetPoint(this.PressureData.Select(t => t.CalibrationPoint), this);
            }
        }
        public void InitilizeGroupedTestDataList()
        {
            if (this.PressureData == null) return;
            // Groups the grid rows by their "CycleNumber" property for display.
            this.GroupedTestDataList = TestDataBase.CreateGroupedTestDataList(this.PressureData,"CycleNumber");
        }
        

        /// <summary>
        /// 清空所有数据
        /// </summary>
        public override void Clear()
        {
            // Resets the verdict fields and NaN-fills the maxima and tolerances, which also sets
            // their display strings to "/". Each row is emptied with ClearTestData, but the
            // collections themselves are kept.
            this.IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = String.Empty;
            this.MaxHysteresisError = this.MaxStabilityValueError = this.MaxReadingError = this.ToleranceOfHysteresisError = this.ToleranceOfReading = Double.NaN;
            this.TestUncertaintyRatio = Double.NaN;
            if (this.PressureData != null)
            {
                foreach (RoundTripDigitalPressureGaugeSetPointData rtData in this.PressureData)
                {
                    rtData.ClearTestData();
                }
            }
            if (this.StabilitySetPointDataList != null)
            {
                foreach (RoundTripDigitalPressureGaugeSetPointData rtData in this.StabilitySetPointDataList)
                {
                    rtData.ClearTestData();
                }
            }
        }
        /// <summary>
        /// 检查数据是否有效
        /// </summary>
        /// <returns>true:有效，false：无效</returns>
        public override bool IsValidData()
        {
            // Counts the items marked NotCalibration; if that equals all seven, nothing is
            // measured and the record is rejected.
            if (this.TestItemStatusList.Count(status => { return status == CalibrationRecordTestItemStatus.NotCalibration; }) == this.TestItemStatusList.Count()) return false;   //则无校正点数据                

            // When the visual items are not passing, the numeric checks below are skipped and the
            // data counts as valid.
            if (!this.GetIsVisualTestItemPass()) return true;   //plus 2017.11.03 簽核人員確定不須阻擋

            Boolean result = true;

            // Reading-error data must exist and every row's ValidData must pass. Each row's
            // TestData is set before ValidData is called on it.
            if (this.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (this.PressureData == null || this.PressureData.Count == 0)
                {
                    result = false;
                }
                if (this.PressureData != null)
                {
                    foreach (RoundTripDigitalPressureGaugeSetPointData pressureData in this.PressureData)
                    {
                        pressureData.TestData = this;
                        if (!pressureData.ValidData())
                        {
                            result = false;
                            break;
                        }
                    }
                }
            }

            // Stability needs both last-time values on every stability row. A null stability list
            // is not rejected here.
            if (this.TestItemOfStability != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (this.StabilitySetPointDataList != null)
                {
                    foreach (RoundTripDigitalPressureGaugeSetPointData pressureData in this.StabilitySetPointDataList)
                    {
                        if (Double.IsNaN(pressureData.AscUUTValueLastTime) || Double.IsNaN(pressureData.DescUUTValueLastTime))
                        {
                            result = false;
                            break;
                        }
                    }
                }
            }

            if (this.TestItemOfZeroShift != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (this.ZeroShiftValueList == null || this.ZeroShiftValueList.Count != 5 || this.ZeroShiftValueList.Contains(Double.NaN))
                {
                    result = false;
                }
            }

            if (this.TestItemOfStaticPressureZero != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (this.StaticPressureZeroValueList == null || this.StaticPressureZeroValueList.Count != 3 || this.StaticPressureZeroValueList.Contains(Double.NaN))
                {
                    result = false;
                }
            }

            return result;
        }
        /// <summary>
        /// 计算校正数据
        /// </summary>
        /// <returns>true:合格，false:不合格或未完成</returns>
        public override bool Calculate()
        {
            // The local builder has the same name as the NoPassContent property, which is assigned
            // from it at the end; inside the method the name refers to the builder.
            StringBuilder NoPassContent = new StringBuilder();
            // Clears the previous maxima and tolerances so that skipped items show "/", then
            // recomputes the tolerances. The zero-shift and static-zero blocks below depend on
            // ToleranceOfReading from this step.
            this.MaxHysteresisError = this.MaxReadingError = this.ToleranceOfHysteresisError = this.ToleranceOfReading = Double.NaN;
            this.TestUncertaintyRatio = Double.NaN;
            this.CalculateToleranceOfPressureData();

            #region 外觀
            if (this.TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // A failing appearance check adds the localized line, the item's setting text and
                // its additional note.
                if (!this.DoAppearanceCheck())
                {
                    // The item's additional note is appended to the formatted text.
                    NoPassContent.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED_WITHTEXT"), GetCalItemSettingTxt(this.TestItemOfAppearanceCheckWithCode, true)) + this.TestItemOfAppearanceCheckWithCode.AdditionalNote);

                }
            }
            #endregion

            #region insulation resistance
            if (this.TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Copies the result object's status first; the no-pass line is then written for
                // any status other than Pass, InCalibration included.
                this.TestItemOfInsulationResistance = this.TestItemOfInsulationResistanceWithCode.TestItemStatus;

                if (this.TestItemOfInsulationResistanceWithCode.TestItemStatus != CalibrationRecordTestItemStatus.Pass)
                {
                    NoPassContent.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSULATEDRESUNQUALIFIED_WITHTEXT"), JJG875_2005_TestData.TOLERANCE_OF_INSULATION_RESISTANCE_VALUE, this.InsulationResistanceValue, GetCalItemSettingTxt(TestItemOfInsulationResistanceWithCode, true)) + this.TestItemOfInsulationResistanceWithCode.AdditionalNote);                    

                }
            }
            #endregion
            #region calculate ZeroShift
            // Uses the stored ZeroShiftValueList, so SetZeroShiftValue must have parsed the texts
            // beforehand. This block sets only the status; IsZeroShiftErrorPass is set by
            // CalculateZeroShift when the reading path runs.
            if (this.TestItemOfZeroShift != CalibrationRecordTestItemStatus.NotCalibration)
            {
                this.MaxZeroShiftValueError = PressureDataCalculator.GetAbsMaxValue(this.ZeroShiftValueList.ToList());
                this.ToleranceOfZeroShiftValue = Math.Abs(this.ToleranceOfReading) / 2d;
                        
                if (Math.Abs(this.MaxZeroShiftValueError) <= this.ToleranceOfZeroShiftValue)
                {
                    this.TestItemOfZeroShift = CalibrationRecordTestItemStatus.Pass;
                }
                else
                {
                    this.TestItemOfZeroShift = CalibrationRecordTestItemStatus.UnPass;
                    NoPassContent.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ZEROSHIFTUNQUALIFIED"), this.ToleranceOfZeroShiftValueStr, this.MaxZeroShiftValueErrorStr));
                }
            }
            #endregion
            #region calculate stability
            // Stability that is not skipped adds whatever CalculateStabilityData returns, and
            // AppendLine adds a line break even for an empty message. When stability is skipped on
            // a first calibration, the configured first-verification note is filled in unless a
            // note already exists.
            if (this.TestItemOfStability != CalibrationRecordTestItemStatus.NotCalibration)
            {
                NoPassContent.AppendLine(this.CalculateStabilityData());
            }
            else
            {
                if (this.UUTInfo.ServiceCondition == ServiceConditionType.FirstCalibration)
                {
                    if (this.StabilityNote == null)
                    {
                        this.StabilityNote = GlobalParam.Instance.DigitalPressureGauge.StabilityNoteFirst;
                    }
                }
            }           
            #endregion
            #region calculate Static pressure zero

            // Static pressure zero is judged against the full reading tolerance, not half of it as
            // for zero shift.
            if (this.TestItemOfStaticPressureZero != CalibrationRecordTestItemStatus.NotCalibration)
            {
                this.ToleranceOfStaticPressureZero = Math.Abs(this.ToleranceOfReading);
                this.MaxStaticPressureZeroError = PressureDataCalculator.GetAbsMaxValue(this.StaticPressureZeroValueList.ToList());
                     
                if (Math.Abs(this.MaxStaticPressureZeroError) <= this.ToleranceOfStaticPressureZero)
                {
                    this.TestItemOfStaticPressureZero = CalibrationRecordTestItemStatus.Pass;
                }
                else
                {
                    this.TestItemOfStaticPressureZero = CalibrationRecordTestItemStatus.UnPass;
                    NoPassContent.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_STATICZEROUNQUALIFIED_WITHTEXT"), this.ToleranceOfStaticPressureZeroStr, this.MaxStaticPressureZeroErrorStr, GetCalItemSettingTxt(TestItemOfStaticPressureZeroWithCode, true)));
                }
            }

            #endregion

            #region The below is reading data calculation
            // CalculateAllSetpoints also sets the hysteresis, zero-shift and static-zero pass
            // flags, which SetIsCalibrationDataPass combines next.
            if (this.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                NoPassContent.Append(this.CalculateAllSetpoints());
            }
            #endregion

            // Ratio of the largest reading error to its tolerance, rounded to two decimals; a NaN
            // in either yields "/". For 0.0032 against 0.005 the ratio is 0.64, shown as "<3/4".
            this.TestUncertaintyRatio = Math.Round(Math.Abs(this.MaxReadingError / this.ToleranceOfReading), 2);
            this.SetIsCalibrationDataPass();

            this.NoPassContent = NoPassContent.ToString();

            // Any item still InCalibration marks the record as incomplete and returns false before
            // Pass or UnPass is decided. Otherwise it passes only if every item is Pass or
            // NotCalibration.
            if (this.TestItemStatusList.Any(b => { return b == CalibrationRecordTestItemStatus.InCalibration; }))
            {
                this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
                return false;
            }
            Boolean isPass = this.TestItemStatusList.All(b => { return b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration; });

            if (isPass)
            {
                this.TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                this.TestResult = CalibrationRecordTestItemStatus.UnPass;
            }

            return isPass;
        }

        /// <summary>
        /// Copies the grid rows into the stability list only when that list is null or empty. The
        /// new collection holds the same row objects as the grid, so it then has one entry per
        /// point and cycle.
        /// </summary>
        public void SynchronizeStabilitySetPointData()
        {
            if (this.StabilitySetPointDataList == null || this.StabilitySetPointDataList.Count == 0)
            {
                if (this.PressureData != null && this.PressureData.Count > 0)
                {
                    this.StabilitySetPointDataList = new ObservableCollection<RoundTripDigitalPressureGaugeSetPointData>(this.PressureData);
                }
            }
        }
        /// <summary>
        /// Computes stability only when every stability row has all its required values. Otherwise
        /// it returns an empty message and leaves the status and maximum unchanged.
        /// </summary>
        public string CalculateStabilityData()
        {
            string messageOfStability = string.Empty;
            Boolean validStability = false;

            if (this.StabilitySetPointDataList != null)
            {
                validStability = StabilitySetPointDataList.Count > 0 && this.StabilitySetPointDataList.All(spData => { return this.ValidStabilitySingleSetPoint(spData); });
            }
            if (validStability)
            {
                foreach (RoundTripDigitalPressureGaugeSetPointData spData in this.StabilitySetPointDataList)
                {
                    this.CalculateSingleSetPointStabilityData(spData);
                }
                // The maximum is the largest-magnitude row error. The item status comes from each
                // row's IsStabilityPass, while IsStabilityErrorPass compares the maximum with
                // ToleranceOfStability. If either fails and no note is chosen yet, the adjusted
                // note is filled in.
                this.MaxStabilityValueError = Cal2.MetrologyBase.PressureDataCalculator.GetAbsMaxValue(this.StabilitySetPointDataList.Select(spData => spData.StabilityError).ToList());

                Boolean isStabilityPass = this.StabilitySetPointDataList.All(spData => { return spData.IsStabilityPass; });
                if (isStabilityPass)
                {
                    this.TestItemOfStability = CalibrationRecordTestItemStatus.Pass;
                    this.StabilityErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                }
                else
                {
                    this.TestItemOfStability = CalibrationRecordTestItemStatus.UnPass;
                    this.StabilityErrorResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + this.ToleranceOfStabilityStr + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + this.MaxStabilityValueErrorStr;
                    messageOfStability = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_STABILITYMAXERRORPOINT_WITHTEXT"), new object[] { this.ToleranceOfReading, this.MaxStabilityValueError, (this.UUTInfo as PressureGaugeInfo).Range.Unit.ToString(), GetCalItemSettingTxt(this.TestItemOfStabilityWithCode, true) });
                }
                if (!Double.IsNaN(this.MaxStabilityValueError))
                    this.IsStabilityErrorPass = Math.Abs(this.MaxStabilityValueError) <= this.ToleranceOfStability;

                if ((isStabilityPass == false || this.IsStabilityErrorPass == false) && this.StabilityNote == null)
                {
                    this.StabilityNote = GlobalParam.Instance.DigitalPressureGauge.StabilityNoteAdjusted;
                }
            }
          
            return messageOfStability;
        }
        /// <summary>
        /// Stability error is the larger of the ascending and descending changes in error since
        /// last time. For example, a current ascending error of 0.003 against 0.001 last time gives
        /// 0.002, and a descending 0.002 against 0.003 gives 0.001, so the row's error is 0.002. A
        /// NaN in either direction leaves Passed null.
        /// </summary>
        public void CalculateSingleSetPointStabilityData(RoundTripDigitalPressureGaugeSetPointData dspData)
        {
            dspData.ToleranceOfReading = Math.Round(dspData.GetTolerance(), 8);
            dspData.ToleranceOfStabilityError = Math.Abs(dspData.ToleranceOfReading);

            // With SPA, the nominal set point is the reference for both directions instead of the
            // entered reference values.
            Boolean referenceMethod = (this.CalculationMethod == CalculationMethod.SPA);
            double refValueAsc = referenceMethod ? dspData.CalibrationPoint.SetPoint : dspData.AscRefValue;
            double refValueDesc = referenceMethod ? dspData.CalibrationPoint.SetPoint : dspData.DescRefValue;
            // The reference is rounded to ReferenceDecimalDigits first and the difference to the
            // UUT digits: 5.003 − 5.0004 = 0.0026, which becomes 0.003 with three UUT digits.
            dspData.AscReadingError = DecimalDigitsRound.RoundDouble(dspData.AscUUTValue - DecimalDigitsRound.RoundDouble(refValueAsc, this.ReferenceDecimalDigits), this.UUTDecimalDigits);
            dspData.DescReadingError = DecimalDigitsRound.RoundDouble(dspData.DescUUTValue - DecimalDigitsRound.RoundDouble(refValueDesc, this.ReferenceDecimalDigits), this.UUTDecimalDigits);

            dspData.AscReadingErrorLastTime = DecimalDigitsRound.RoundDouble(dspData.AscUUTValueLastTime - DecimalDigitsRound.RoundDouble(refValueAsc, this.ReferenceDecimalDigits), this.UUTDecimalDigits);
            dspData.DescReadingErrorLastTime = DecimalDigitsRound.RoundDouble(dspData.DescUUTValueLastTime - DecimalDigitsRound.RoundDouble(refValueDesc, this.ReferenceDecimalDigits), this.UUTDecimalDigits);

            dspData.ReadingErrorLastTime = PressureDataCalculator.GetAbsMaxValue(new List<double>() { dspData.AscReadingErrorLastTime, dspData.DescReadingErrorLastTime });
            double absAscStabilityError = Math.Abs(dspData.AscReadingError - dspData.AscReadingErrorLastTime);
            double absDescStabilityError = Math.Abs(dspData.DescReadingError - dspData.DescReadingErrorLastTime);
            if (!Double.IsNaN(absAscStabilityError) && !Double.IsNaN(absDescStabilityError))
            {
                double stabilityError = PressureDataCalculator.GetAbsMaxValue(new List<double>() { absAscStabilityError, absDescStabilityError });
                dspData.StabilityError = DecimalDigitsRound.RoundDouble(stabilityError, this.UUTDecimalDigits);
                dspData.Passed = dspData.IsStabilityPass;
            }
            else
            {
                dspData.Passed = null;
            }
        }
        /// <summary>
        /// InCalibration is accepted, so only a reading or hysteresis status outside Pass,
        /// NotCalibration and InCalibration, such as UnPass, makes this false.
        /// </summary>
        public override bool GetIsDataCalcPass()
        {
            Boolean IsDataCalcPass = new List<CalibrationRecordTestItemStatus>() { this.TestItemOfReadingError, this.TestItemOfHysteresisError,}.All(b => { 
                return (b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration) || b == CalibrationRecordTestItemStatus.InCalibration; 
            });
            return IsDataCalcPass;
        }

        /// <summary>
        /// 对输入的数据进行处理，处理方式根据具体仪表与仪表实际的值进行
        /// </summary>
        public override void AssignmentData()
        {
            #region The below is reading data assignment
            // Parses every grid row, then every stability row. A stability list built by
            // SynchronizeStabilitySetPointData holds the same row objects as the grid, so those
            // rows are parsed twice.
            if (this.PressureData != null)
            {
                foreach (RoundTripDigitalPressureGaugeSetPointData spData in this.PressureData)
                {
                    spData.AssignmentData();                    
                }
            }       
            #endregion

            #region The below is stability data assignment
            if (this.StabilitySetPointDataList != null)
            {
                foreach (RoundTripDigitalPressureGaugeSetPointData spData in this.StabilitySetPointDataList)
                {
                    spData.AssignmentData();                 
                }
            }   
            #endregion
        }
        /// <summary>
        /// 单点数据处理
        /// </summary>
        /// <param name="spData"></param>
        public override void AssignmentData(SetPointDataBase spData)
        {
            // Turns the six entered strings into rounded numbers: references to
            // ReferenceDecimalDigits, current and last-time UUT values to UUTDecimalDigits. Empty
            // or unparsable text becomes NaN, which the validity checks then reject. Row types
            // other than RoundTripDigitalPressureGaugeSetPointData are ignored.
            if (spData is RoundTripDigitalPressureGaugeSetPointData)   //正反行
            {
                RoundTripDigitalPressureGaugeSetPointData rtSPData = spData as RoundTripDigitalPressureGaugeSetPointData;

                double value = double.NaN;

                if (double.TryParse(rtSPData.AscRefValueString, out value))
                    rtSPData.AscRefValue = value.RoundDouble45(this.ReferenceDecimalDigits);
                else
                    rtSPData.AscRefValue = double.NaN;

                if (double.TryParse(rtSPData.DescRefValueString, out value))
                    rtSPData.DescRefValue = value.RoundDouble45(this.ReferenceDecimalDigits);
                else
                    rtSPData.DescRefValue = double.NaN;

                if (double.TryParse(rtSPData.AscUUTValueLastTimeString, out value))
                    rtSPData.AscUUTValueLastTime = value.RoundDouble45(this.UUTDecimalDigits);
                else
                    rtSPData.AscUUTValueLastTime = double.NaN;

                if (double.TryParse(rtSPData.DescUUTValueLastTimeString, out value))
                    rtSPData.DescUUTValueLastTime = value.RoundDouble45(this.UUTDecimalDigits);
                else
                    rtSPData.DescUUTValueLastTime = double.NaN;

                if (double.TryParse(rtSPData.AscUUTValueString, out value))
                    rtSPData.AscUUTValue = value.RoundDouble45(this.UUTDecimalDigits);
                else
                    rtSPData.AscUUTValue = double.NaN;

                if (double.TryParse(rtSPData.DescUUTValueString, out value))
                    rtSPData.DescUUTValue = value.RoundDouble45(this.UUTDecimalDigits);
                else
                    rtSPData.DescUUTValue = double.NaN;

            }
        }
        /// <summary>
        /// The per-row Calculate runs only when the grid is non-empty and every row's ValidData
        /// passes. Otherwise reading goes back to InCalibration, counted hysteresis and stability
        /// follow it, and all three messages become "/".
        /// </summary>
        public string CalculateAllSetpoints()
        {
            StringBuilder msgContent = new StringBuilder();

            bool isPressureDataValid = false;

            if (this.PressureData != null)
                isPressureDataValid = PressureData.Count > 0 && this.PressureData.All(spData => { return spData.ValidData(); });

            if (isPressureDataValid)
            {
                foreach (RoundTripDigitalPressureGaugeSetPointData spData in this.PressureData)
                {
                    spData.TestData = this;
                    spData.Calculate();
                }

                msgContent = this.CalculateAllSetpointsError();
            }
            else
            {
                TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration) TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                if (TestItemOfStability != CalibrationRecordTestItemStatus.NotCalibration) TestItemOfStability = CalibrationRecordTestItemStatus.InCalibration;

                this.ReadingErrorResultMessage = this.HysteresisErrorResultMessage = this.StabilityErrorResultMessage = "/";

            }

            return msgContent.ToString();
        }
       
        /// <summary>
        /// Rebuilds each profile point's final result from its grid rows, derives the record-level
        /// maxima and verdicts, then reruns the zero-shift and static-zero checks. Results are
        /// matched to points by SequenceNumber; a missing result is created and appended, and an
        /// existing one is cleared first.
        /// </summary>
        public StringBuilder CalculateAllSetpointsError()
        {
            this.CalculateToleranceOfPressureData();

            #region The below is reading data calculation
            PressureGaugeInfo pgiInfo = this.UUTInfo as PressureGaugeInfo;
            StringBuilder msgContent = new StringBuilder();


            foreach (CalibrationPointInfo point in this.Profile.Points)
            {
                SetPointFinalResult result = this.PressureDataFinalResult.Where(p => p.CalibrationPoint.SequenceNumber == point.SequenceNumber).FirstOrDefault();
                if (result == null)
                {
                    result = new SetPointFinalResult();
                    result.SetPoint = point.SetPoint;
                    this.PressureDataFinalResult.Add(result);
                }
                else
                {
                    result.ClearResultData();
                }
                result.CalibrationPoint = point;
                result.SequenceNumber = point.SequenceNumber;

                var pDatas = this.PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber);

                if (pDatas != null && pDatas.Count() > 0)
                {
                    // A point's maximum reading error spans all its cycles. Its string keeps the
                    // sign and has no unit.
                    result.MaxReadingError = Cal2.MetrologyBase.PressureDataCalculator.GetAbsMaxValue(pDatas.Select(pData => pData.ReadingError).ToList());
                    result.MaxReadingErrorString = TestDataBase.GetBindingValueWithPlusSign(result.MaxReadingError, this.UUTDecimalDigits, "");
                 
                    // Averages are built from errors: the mean ascending reading error plus the
                    // set point. With set point 5 and ascending errors 0.002 and 0.004 over two
                    // cycles, the ascending average is 5.003.
                    double avg = pDatas.Average(pData => pData.AscReadingError) + result.CalibrationPoint.SetPoint;
                    result.AscAverageValue = DecimalDigitsRound.RoundDouble(avg, this.UUTDecimalDigits);
                    result.AscAverageValueString = result.AscAverageValue.Round45(this.UUTDecimalDigits);
                    result.AscOriginalValueAverage = DecimalDigitsRound.RoundDouble(pDatas.Average(pData => pData.AscUUTOriginalValue), this.UUTDecimalDigits);

                
                    double desAvg = pDatas.Average(pData => pData.DescReadingError) + result.CalibrationPoint.SetPoint;
                    result.DescAverageValue = DecimalDigitsRound.RoundDouble(desAvg, this.UUTDecimalDigits);
                    result.DescAverageValueString = result.DescAverageValue.Round45(this.UUTDecimalDigits);
                    result.DescOriginalValueAverage = DecimalDigitsRound.RoundDouble(pDatas.Average(pData => pData.DescUUTOriginalValue), this.UUTDecimalDigits);

                    // The mean of the two unrounded averages, e.g. (5.003 + 5.001) / 2 = 5.002.
                    result.AverageValueOfAscDescAverage = DecimalDigitsRound.RoundDouble((avg + desAvg) / 2d, this.UUTDecimalDigits);
                    result.AverageValueOfAscDescAverageString = result.AverageValueOfAscDescAverage.Round45(this.UUTDecimalDigits);

                    // The row with the largest absolute reading error supplies the values at the
                    // maximum. Between its two directions, the ascending value is used only when
                    // its error is strictly larger, so ties go to the descending value.
                    RoundTripDigitalPressureGaugeSetPointData maxErrorData = pDatas.OrderByDescending(t => Math.Abs(t.ReadingError)).FirstOrDefault();
                    result.AscUUTValueAtMaxError = maxErrorData.AscUUTValue;
                    result.AscUUTValueAtMaxErrorString = result.AscUUTValueAtMaxError.Round45(this.UUTDecimalDigits);

                    result.DescUUTValueAtMaxError = maxErrorData.DescUUTValue;
                    result.DescUUTValueAtMaxErrorString = result.DescUUTValueAtMaxError.Round45(this.UUTDecimalDigits);
                    result.UUTValueAtMaxError = Math.Abs(maxErrorData.AscReadingError) > Math.Abs(maxErrorData.DescReadingError) ? result.AscUUTValueAtMaxError : result.DescUUTValueAtMaxError;
                    result.UUTValueAtMaxErrorString = result.UUTValueAtMaxError.Round45(this.UUTDecimalDigits);

                }

                // Per-point pass flags are assigned only when a maximum exists; a NaN maximum
                // leaves them as they were after ClearResultData.
                if (!Double.IsNaN(result.MaxReadingError))
                    result.IsReadingErrorPass = Math.Abs(result.MaxReadingError) <= this.ToleranceOfReading;

                if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    // HysteresisError is stored as an absolute value, so Max over the point's rows
                    // gives the largest one.
                    result.MaxHysteresisError = this.PressureData.Where(pData => pData.SequenceNumber == result.SequenceNumber).Max(pData => pData.HysteresisError);
                    result.MaxHysteresisErrorString = result.MaxHysteresisError.Round45(this.UUTDecimalDigits);

                    if (!Double.IsNaN(result.MaxHysteresisError))
                        result.IsHysteresisErrorPass = Math.Abs(result.MaxHysteresisError) <= this.ToleranceOfHysteresisError;
                }
            }
            this.Profile.RoundSetPoint(this.PressureDataFinalResult.Select(t => t.CalibrationPoint), this);
            Boolean IsReadingErrorPass = false;
            // When the ref flag comes back true, the leading sign of MaxReadingErrorStr is
            // replaced through ReplaceLeftSymbolWithPlusMinus.
            this.MaxReadingError = Cal2.MetrologyBase.PressureDataCalculator.GetAbsMaxValue(this.PressureDataFinalResult.Select(spData => spData.MaxReadingError).ToList(), ref IsReadingErrorPass);

            if (IsReadingErrorPass)
                this.MaxReadingErrorStr = this.ReplaceLeftSymbolWithPlusMinus(this.MaxReadingErrorStr);

            // The item status comes from every row's IsReadingPass. IsReadingErrorPass below is
            // set separately, by comparing the overall maximum with ToleranceOfReading.
            Boolean isPass = this.PressureData.All(spData => { return spData.IsReadingPass; });

            if (isPass)
            {
                this.TestItemOfReadingError = CalibrationRecordTestItemStatus.Pass;
                this.ReadingErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
            }
            else
            {
                this.TestItemOfReadingError = CalibrationRecordTestItemStatus.UnPass;
                this.ReadingErrorResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + this.ToleranceOfReadingStr + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + this.MaxReadingErrorStr;
                msgContent.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATEDATAMAXERRORPOINT_WITHTEXT_WITHOUTSIGNANDUNIT"), this.ToleranceOfReadingStr, this.MaxReadingErrorStr, GetCalItemSettingTxt(TestItemOfReadingErrorWithCode, true)));
            }

            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                this.MaxHysteresisError = Cal2.MetrologyBase.PressureDataCalculator.GetAbsMaxValue(this.PressureDataFinalResult.Select(spData => spData.MaxHysteresisError).ToList());
                Boolean isHysteresisPass = this.PressureData.All(spData => { return spData.IsHysteresisPass; });
                if (isHysteresisPass)
                {
                    this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                    this.HysteresisErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                }
                else
                {
                    this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                    this.HysteresisErrorResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + this.ToleranceOfHysteresisErrorStr + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + this.MaxHysteresisErrorStr;
                    msgContent.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_HYSTERESISMAXERRORPOINT_WITHTEXT"), new object[] { this.ToleranceOfHysteresisError, this.MaxHysteresisError, pgiInfo.Range.Unit.ToString(), GetCalItemSettingTxt(this.TestItemOfHysteresisErrorWithCode, true) }));
                }
            }

            if (!Double.IsNaN(this.MaxReadingError))
                this.IsReadingErrorPass = Math.Abs(this.MaxReadingError) <= this.ToleranceOfReading;

            if (!Double.IsNaN(this.MaxHysteresisError))
                this.IsHysteresisErrorPass = Math.Abs(this.MaxHysteresisError) <= this.ToleranceOfHysteresisError;
            #endregion

            // Rerun here so that IsZeroShiftErrorPass and IsStaticPressureZeroErrorPass are set;
            // Calculate's own blocks for these items set only the statuses.
            this.CalculateZeroShift();
            this.CalculateStaticPressureZero();

            return msgContent;
        }
        /// <summary>
        /// 获取测试项目状态
        /// </summary>
        /// <returns></returns>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            // The local flag is set when an item is neither NotCalibration nor Pass, which makes
            // TestResult UnPass. Unlike Calculate, an InCalibration item counts as failing here.
            Boolean Ispass = false;
            for (int i = 0; i < this.TestItemStatusList.Count; i++)
            {
                if (this.TestItemStatusList[i] != CalibrationRecordTestItemStatus.NotCalibration && this.TestItemStatusList[i] != CalibrationRecordTestItemStatus.Pass)
                {
                    Ispass = true;
                    break;
                }
            }
            
            this.TestResult = Ispass ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;

            return this.TestResult;
        }
        /// <summary>
        /// 获取不合格项目
        /// </summary>
        /// <returns></returns>
        public override string GetNoPassItem()
        {
            return this.NoPassContent;
        }

        /// <summary>
        /// 根据校正项内容关联校正数据
        /// </summary>
        public override void DataMapping()
        {
            // Sets the TestData back-reference on every grid and stability row again, as
            // IsValidData and CalculateAllSetpoints also do before using the rows.
            if (this.PressureData != null)
            {
                foreach (RoundTripDigitalPressureGaugeSetPointData rtData in this.PressureData)
                {
                    rtData.TestData = this;
                }
            }
            if (this.StabilitySetPointDataList != null)
            {
                foreach (RoundTripDigitalPressureGaugeSetPointData rtData in this.StabilitySetPointDataList)
                {
                    rtData.TestData = this;
                }
            }
        }
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            PressureGaugeInfo pgi = this.UUTInfo as PressureGaugeInfo;
            // The same tolerance for every point, independent of spData: 0–10 MPa at 0.05 % gives
            // 0.005.
            return Math.Abs(pgi.Range.Up.P - pgi.Range.Down.P) * pgi.Accuracy.FSPercent * 0.01d;
        }
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
            // Resets one row to its unmeasured state: verdicts to null, every number to NaN and
            // the tolerance text to empty.
            RoundTripDigitalPressureGaugeSetPointData rtData = spData as RoundTripDigitalPressureGaugeSetPointData;
            rtData.Passed = rtData.IsValidData = null;
            rtData.DescRefValue = rtData.AscRefValue = double.NaN;
            rtData.DescReadingError = rtData.AscReadingError = rtData.DescUUTValue = rtData.AscUUTValue = rtData.DescUUTOriginalValue = rtData.AscUUTOriginalValue
            = rtData.DescReadingErrorLastTime = rtData.AscReadingErrorLastTime = rtData.ReadingErrorLastTime = rtData.DescUUTValueLastTime = rtData.AscUUTValueLastTime
            = rtData.ToleranceOfHysteresisError = rtData.ToleranceOfReading = rtData.ToleranceOfStabilityError = rtData.StabilityError = rtData.HysteresisError = rtData.ReadingError = double.NaN;

            rtData.ToleranceOfReadingString = string.Empty;
        }
        public override Boolean ValidSingleSetPoint(SetPointDataBase spData)
        {
            // A skipped reading error accepts any row. Otherwise the set point, the ascending
            // reference and the ascending reading must be present, plus both descending values
            // when hysteresis is counted; ContainNaN over that list decides.
            if (this.TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration) return true;

            RoundTripDigitalPressureGaugeSetPointData rtData = spData as RoundTripDigitalPressureGaugeSetPointData;
            List<double> values = new List<double>();
            values.Add(rtData.CalibrationPoint.SetPoint);
            values.Add(rtData.AscRefValue);
            values.Add(rtData.AscUUTValue);            

            if (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                values.Add(rtData.DescRefValue);
                values.Add(rtData.DescUUTValue);
            }

            return !Cal2.MetrologyBase.PressureDataCalculator.ContainNaN(values);
        }

        public Boolean ValidStabilitySingleSetPoint(SetPointDataBase spData)
        {
            // The same check as ValidSingleSetPoint, plus both last-time readings when stability
            // is counted.
            if (this.TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration) return true;

            RoundTripDigitalPressureGaugeSetPointData rtData = spData as RoundTripDigitalPressureGaugeSetPointData;
            List<double> values = new List<double>();
            values.Add(rtData.CalibrationPoint.SetPoint);
            values.Add(rtData.AscRefValue);
            values.Add(rtData.AscUUTValue);          

            if (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                values.Add(rtData.DescRefValue);
                values.Add(rtData.DescUUTValue);
            }

            if (this.TestItemOfStability != CalibrationRecordTestItemStatus.NotCalibration)
            {
                values.Add(rtData.AscUUTValueLastTime);
                values.Add(rtData.DescUUTValueLastTime);
            }

            return !Cal2.MetrologyBase.PressureDataCalculator.ContainNaN(values);
        }
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            //錯誤值與參考值 公式上正確顯示應該顯示6位

            if (this.TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration) return true;

                //uut值數據處理
            RoundTripDigitalPressureGaugeSetPointData rtData = spData as RoundTripDigitalPressureGaugeSetPointData;

            // Computes one grid row, then recalculates every point through
            // CalculateAllSetpointsError, so one edited row updates the whole record. For an
            // invalid row it returns false before the combined pass flag and the row's Passed are
            // set.
            rtData.ToleranceOfReading = Math.Round(spData.GetTolerance(), 8);
            rtData.ToleranceOfReadingString = "±" + DecimalDigitsRound.TailComplementZeroToCertainDigits(rtData.ToleranceOfReading, this.UUTDecimalDigits);
            rtData.ToleranceOfHysteresisError = Math.Abs(rtData.ToleranceOfReading);

            List<Boolean> values = new List<Boolean>();



            Boolean isUsingSharedPiston = (this.CalculationMethod == CalculationMethod.SPA);
            double refValueAsc = isUsingSharedPiston ? rtData.CalibrationPoint.SetPoint : rtData.AscRefValue;
            double refValueDesc = isUsingSharedPiston ? rtData.CalibrationPoint.SetPoint : rtData.DescRefValue;
            #region altitude correction
            PressureCalibrationProfile pressureProfile = this.Profile as PressureCalibrationProfile;

            // Altitude correction is zero when disabled. Otherwise it is evaluated at the mean of
            // the two references in the range unit, rounded, and added to both direction errors.
            if (pressureProfile.IsEnableAltitudeCorrection == false)
            {
                rtData.AltitudeCorrection = DecimalDigitsRound.RoundDouble(0, this.UUTDecimalDigits);
            }
            else
            {
                rtData.AltitudeCorrection = DecimalDigitsRound.RoundDouble(pressureProfile.CalAltitudeDiffCorrectionValue((refValueAsc + refValueDesc) / 2d, (this.UUTInfo as PressureGaugeInfo).Range.Unit.Name), this.UUTDecimalDigits);
            }
            rtData.AltitudeCorrectionString = DecimalDigitsRound.Round(rtData.AltitudeCorrection, this.UUTDecimalDigits);
            #endregion
            rtData.AscReadingError = DecimalDigitsRound.RoundDouble(rtData.AscUUTValue - DecimalDigitsRound.RoundDouble(refValueAsc, this.ReferenceDecimalDigits), this.UUTDecimalDigits) + rtData.AltitudeCorrection;
            // Corrected values are the set point plus the error: 5 + 0.003 = 5.003.
            rtData.AscUUTCorrectionValue = DecimalDigitsRound.RoundDouble(rtData.AscReadingError + rtData.SetPoint, this.UUTDecimalDigits);
            rtData.DescReadingError = DecimalDigitsRound.RoundDouble(rtData.DescUUTValue - DecimalDigitsRound.RoundDouble(refValueDesc, this.ReferenceDecimalDigits), this.UUTDecimalDigits) + rtData.AltitudeCorrection;
            rtData.DescUUTCorrectionValue = DecimalDigitsRound.RoundDouble(rtData.DescReadingError + rtData.SetPoint, this.UUTDecimalDigits);
            // The row error is whichever direction's error has the larger magnitude, with its
            // sign.
            rtData.ReadingError = Cal2.MetrologyBase.PressureDataCalculator.GetAbsMaxValue(new List<double>() { rtData.AscReadingError, rtData.DescReadingError });

            values.Add(rtData.IsReadingPass);

            if (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Hysteresis removes the difference between the two references. UUT readings of
                // 5.003 up and 5.001 down with equal references give |0.002 − 0| = 0.002.
                rtData.HysteresisError = DecimalDigitsRound.RoundDouble(Math.Abs(rtData.AscUUTValue - rtData.DescUUTValue - (DecimalDigitsRound.RoundDouble(refValueAsc, this.ReferenceDecimalDigits) - DecimalDigitsRound.RoundDouble(refValueDesc, this.ReferenceDecimalDigits))), this.UUTDecimalDigits);
                values.Add(rtData.IsHysteresisPass);
            }

            this.CalculateAllSetpointsError();
            if (this.ValidSingleSetPoint(spData) == false) return false;
            this.SetIsCalibrationDataPass();

            rtData.Passed = values.All(b => { return b; });

            return rtData.Passed.Value;
        }
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // Collects repeatability values for one set point: for each cycle, the ascending and
            // then the descending value, converted from the range unit to the uncertainty unit, so
            // 3 cycles give 6 values. FromData takes UUT readings at UUT digits and FromRefData
            // reference readings at reference digits; any other source adds none.
            ObservableCollection<SingleGroupRepeatabiletyData> results = new ObservableCollection<SingleGroupRepeatabiletyData>();

            List<RoundTripDigitalPressureGaugeSetPointData> pDatas = this.PressureData.Where(t => t.CalibrationPoint.SetPoint == setpoint).ToList();
            if (pDatas == null)
            {
                setpoint = this.PressureData.FirstOrDefault().SetPoint;
                pDatas = this.PressureData.Where(t => t.CalibrationPoint.SetPoint == setpoint).ToList();
            }


            Unit targetUnit = Unit.GetUnit(uncertaintyUnit);
            PressureGaugeInfo pInfo = this.UUTInfo as PressureGaugeInfo;
            string sourceUnit = pInfo.Range.Unit.ToString();
            int repeatability_DataCount = this.Profile.Cycles * 2;
            SingleGroupRepeatabiletyData result = new SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, repeatability_DataCount, this.UUTDecimalDigits);
            result.Datas = new ObservableCollection<SetPointDataValue>();

            TypeAComponentDataSource dataSourceTypeID_TypeAComponentDataSource = TypeAComponentDataSource.Parse(dataSourceTypeID);
            foreach (RoundTripDigitalPressureGaugeSetPointData sp in pDatas)
            {
                if (dataSourceTypeID_TypeAComponentDataSource == TypeAComponentDataSource.FromData)
                {
                    result.Datas.Add(new SetPointDataValue() { DecimalDigits = this.UUTDecimalDigits, Value = MetrologyBase.Pressure.ConvertTo(new MetrologyBase.Pressure(sp.AscUUTValue, sourceUnit), targetUnit).P });
                    result.Datas.Add(new SetPointDataValue() { DecimalDigits = this.UUTDecimalDigits, Value = MetrologyBase.Pressure.ConvertTo(new MetrologyBase.Pressure(sp.DescUUTValue, sourceUnit), targetUnit).P });
                }
                else if (dataSourceTypeID_TypeAComponentDataSource == TypeAComponentDataSource.FromRefData)
                {
                    result.Datas.Add(new SetPointDataValue() { DecimalDigits = this.ReferenceDecimalDigits, Value = MetrologyBase.Pressure.ConvertTo(new MetrologyBase.Pressure(sp.AscRefValue, sourceUnit), targetUnit).P });
                    result.Datas.Add(new SetPointDataValue() { DecimalDigits = this.ReferenceDecimalDigits, Value = MetrologyBase.Pressure.ConvertTo(new MetrologyBase.Pressure(sp.DescRefValue, sourceUnit), targetUnit).P });
                }
            }

            results.Add(result);

            return results;
        }

        public override string GetUncertaintyModelID(UncertaintyCalibrationItemType calibrationItemType, double setpoint)
        {
            // Returns the first final result's model ID; neither argument narrows the choice, and
            // a null or empty result list gives null.
            return PressureDataFinalResult?.FirstOrDefault()?.UncertaintyModelID;
        }

        /// <summary>
        /// Does nothing when UUTRangeStr does not parse. Each final result takes the evaluation
        /// entry with the same set point, with its expanded uncertainty converted to the range
        /// unit. The largest by Uncertainty.Value then becomes the record's Uncertainty and
        /// EUncertainty strings.
        /// </summary>
        public override void SetUncertainty(UncertaintyEvaluationRecord uRecord, UncertaintyCalibrationItemType calibrationItemType)
        {
            PressureRange inputRange;
            if (!PressureRange.TryParse(base.UUTInfo.UUTRangeStr, out inputRange))
                return;

            ObservableCollection<SetPointFinalResult> spResults = this.PressureDataFinalResult;

            if (uRecord != null)
            {
                foreach (var item in spResults)
                {
                    SetPointEvaluationData data = uRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == item.CalibrationPoint.SetPoint);
                    if (data != null)
                    {
                        Pressure targetP = new Pressure(data.ExpandedUncertainty, data.UncertaintyUnit);
                        item.Uncertainty = new SetPointUncertainty((Pressure.ConvertTo(targetP, inputRange.Unit)), data.InclusionFactor, "");
                        item.UncertaintyModelID = data.EvaluationModel.ID;
                    }
                }

                SetPointUncertainty maxSetpointUncertainty = spResults.Where(p => p.Uncertainty != null).Select(p => p.Uncertainty).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
                if (maxSetpointUncertainty != null)
                {
                    base.UUTInfo.Uncertainty = maxSetpointUncertainty.UncertaintyString;
                    base.UUTInfo.EUncertainty = maxSetpointUncertainty.EUncertaintyString;
                }
            }

        }

        public override List<SetPointDataBase> GetUncertaintyResultPoints(UncertaintyCalibrationItemType calibrationItemType)
        {
            return PressureDataFinalResult?.Select(t => t as SetPointDataBase)?.ToList();
        }

        /// <summary>
        /// Assigns each supplied uncertainty to keys that are final results and ignores other key
        /// types, then publishes the largest, as the other overload does.
        /// </summary>
        public override void SetUncertainty(Dictionary<SetPointDataBase, SetPointUncertainty> udics, UncertaintyCalibrationItemType calibrationItemType)
        {
            if (udics != null&&udics.Keys.Count>0)
            {
                foreach(SetPointDataBase spKey in udics.Keys)
                {
                   SetPointFinalResult spResult = spKey as SetPointFinalResult;
                    if (spResult != null)
                    {
                        spResult.Uncertainty = udics[spKey];
                    }
                }

                
                SetPointUncertainty tMaxUC = PressureDataFinalResult?.Where(p => p.Uncertainty != null).Select(p => p.Uncertainty).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();

                if (tMaxUC != null)
                {
                    this.UUTInfo.Uncertainty = tMaxUC.UncertaintyString;
                    this.UUTInfo.EUncertainty = tMaxUC.EUncertaintyString;
                }
            }

        }

        public override Dictionary<TestItemType, List<HistoricalData>> GetHistoricalErrorData(CalibrationRecord record)
        {
           // Historical errors are drawn from the per-point final results.
           return this.GetHistoricalErrorDataInternal(record, this.PressureDataFinalResult);
        }
        protected override List<TestItemType> GetTestItemType()
        {
            // Adds Indication and Hysteresis to the base item types when IsCalibration reports
            // those items as calibrated.
            List<TestItemType> testItems = base.GetTestItemType();
            if (IsCalibration(TestItemOfReadingError)) testItems.Add(TestItemType.Indication);
            if (IsCalibration(TestItemOfHysteresisError)) testItems.Add(TestItemType.Hysteresis);

            return testItems;
        }

        #region verdicts of the data program's items

        private CalibrationRecordTestItemStatus _IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Whether the first appearance guidance item passed.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassFirstItem
        {
            get { return _IsPassFirstItem; }
            set { SetPropertyValue(ref _IsPassFirstItem, value, "IsPassFirstItem"); }
        }
        private CalibrationRecordTestItemStatus _IsPassSecondItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Whether the second appearance guidance item passed.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassSecondItem
        {
            get { return _IsPassSecondItem; }
            set { SetPropertyValue(ref _IsPassSecondItem, value, "IsPassSecondItem"); }
        }
        private CalibrationRecordTestItemStatus _IsPassThirdItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Whether the third appearance guidance item passed.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassThirdItem
        {
            get { return _IsPassThirdItem; }
            set { SetPropertyValue(ref _IsPassThirdItem, value, "IsPassThirdItem"); }
        }
        private CalibrationRecordTestItemStatus _IsPassFourthItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Whether the fourth appearance guidance item passed.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassFourthItem
        {
            get { return _IsPassFourthItem; }
            set { SetPropertyValue(ref _IsPassFourthItem, value, "IsPassFourthItem"); }
        }
        private CalibrationRecordTestItemStatus _IsPassFifthItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Whether the fifth appearance guidance item passed.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassFifthItem
        {
            get { return _IsPassFifthItem; }
            set { SetPropertyValue(ref _IsPassFifthItem, value, "IsPassFifthItem"); }
        }
        private CalibrationRecordTestItemStatus _IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Whether the insulation resistance item passed.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassInsulationResistanceItem
        {
            get { return _IsPassInsulationResistanceItem; }
            set { SetPropertyValue(ref _IsPassInsulationResistanceItem, value, "IsPassInsulationResistanceItem"); }
        }
        #endregion
    }
}
