/*
 * Holds the calibration record for a temperature switch and works out its pass or fail result.
 * Initialize builds one set point entry per profile switch point, each with one single-cycle entry
 * per cycle, and groups all cycle entries by cycle index for display. Calculate first computes the
 * tolerances and checks the set point data. It then has each set point compute its own errors,
 * reduces them to the largest set point and switch errors, and sets the set point and switch
 * statuses. In JJG mode, three manual checks each keep a raw input, a status derived from it, and
 * a lazily created coded item that mirrors the status. IsPass combines the statuses into
 * TestResult, and the failure messages collect in NoPassContent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using System.Windows.Data;
using System.Diagnostics;
using System.ComponentModel.DataAnnotations;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Temperature;
using Cal2.Util;
using Cal2.DomainModel.Calibration.Profiles;
using System.ComponentModel.DataAnnotations.Schema;
using Cal2.Core.Services;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2Chart.Helper;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;

namespace Cal2.DomainModel.Calibration.TestData.ProcessNew
{
    /// <summary>
    /// Serializable test data for a temperature switch. GroupedTestDataList is marked
    /// NonSerialized, so it is only rebuilt when InitilizeProfile runs again.
    /// </summary>
    [Serializable]
    public class Pro_TemperatureSwitch_TestData : Pro_TestDataBase
    {
        #region for jjg check begin

        /// <summary>
        /// Set by InitialCalibrationItems: true when the AppearanceCheck calibration item is
        /// selected as InCalibration, false when it has any other status.
        /// </summary>
        private bool _IsCheckApperance = false;

        public bool IsCheckApperance
        {
            get { return _IsCheckApperance; }
            set { SetPropertyValue(ref _IsCheckApperance, value, () => IsCheckApperance); }
        }

        /// <summary>
        /// 外观检查
        ///     所有测试结果相关属性的访问都通过该属性
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Setter writes the status and then copies it into the coded item. That copy runs even
        /// when SetPropertyValue finds the value unchanged, so the two never drift apart. Reading
        /// TestItemOfAppearanceCheckWithCode here creates the coded item if it does not exist yet.
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set
            {
                SetPropertyValue(ref _TestItemOfAppearanceCheck, value, () => TestItemOfAppearanceCheck, true);
                TestItemOfAppearanceCheckWithCode.TestItemStatus = value;
            }
        }

        private TestResultItemWithBool _TestItemOfAppearanceCheckWithCode;
        /// <summary>
        /// Created on first read with the code "AppearanceCheck" and the current status. After
        /// that, only the TestItemOfAppearanceCheck setter updates its status, while its Note is
        /// kept and can be imported from another record.
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheckWithCode
        {
            get
            {
                if (_TestItemOfAppearanceCheckWithCode == null)
                {
                    _TestItemOfAppearanceCheckWithCode = new TestResultItemWithBool("AppearanceCheck") { TestItemStatus = TestItemOfAppearanceCheck };
                }
                return _TestItemOfAppearanceCheckWithCode;
            }
        }

        /// <summary>
        /// Turns the raw input into the appearance status and reports whether it passed. A status
        /// of NotCalibration is left untouched and counts as passing. Otherwise any value of
        /// IsPassFirstItem other than Pass, such as Unknown or InCalibration, gives UnPass.
        /// </summary>
        public bool DoAppearanceCheck()
        {
            if (TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.NotCalibration) { return true; }
            if (IsPassFirstItem != CalibrationRecordTestItemStatus.Pass)
            {
                TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.UnPass;
                return false;
            }
            TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
            return true;
        }

        private CalibrationRecordTestItemStatus _IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// The raw appearance input. The status is re-derived only when SetPropertyValue reports a
        /// change, so setting the same value again does not overwrite a status that was set by
        /// hand.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassFirstItem
        {
            get { return _IsPassFirstItem; }
            set
            {
                if (SetPropertyValue(ref _IsPassFirstItem, value, () => IsPassFirstItem)) DoAppearanceCheck();
            }
        }

        /// <summary>
        /// Not serialized, because the view wraps the live cycle entries and is recreated by
        /// InitilizeProfile.
        /// </summary>
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;
        public ListCollectionView GroupedTestDataList
        {
            get { return _GroupedTestDataList; }
            set
            {
                SetPropertyValue(ref _GroupedTestDataList, value, () => GroupedTestDataList);
            }
        }
        /// <summary>
        /// This class does not assign this value or its text form. Unlike MaxSetPointError, setting
        /// the number here does not refresh the matching Str property.
        /// </summary>
        private double _MaxHysterisisError;
        public double MaxHysterisisError
        {
            get { return _MaxHysterisisError; }
            set
            {
                SetPropertyValue(ref _MaxHysterisisError, value, () => MaxHysterisisError);
            }
        }
        private string _MaxHysterisisErrorStr;
        public string MaxHysterisisErrorStr
        {
            get { return _MaxHysterisisErrorStr; }
            set
            {
                SetPropertyValue(ref _MaxHysterisisErrorStr, value, () => MaxHysterisisErrorStr);
            }
        }

        private double _FullError;
        public double FullError
        {
            get { return _FullError; }
            set { SetPropertyValue(ref _FullError, value, () => FullError); }
        }
        private string _FullErrorStr;
        public string FullErrorStr
        {
            get { return _FullErrorStr; }
            set { SetPropertyValue(ref _FullErrorStr, value, () => FullErrorStr); }
        }

        private double _ZeroError;
        public double ZeroError
        {
            get { return _ZeroError; }
            set { SetPropertyValue(ref _ZeroError, value, () => ZeroError); }
        }

        private string _ZeroErrorStr;
        public string ZeroErrorStr
        {
            get { return _ZeroErrorStr; }
            set { SetPropertyValue(ref _ZeroErrorStr, value, () => ZeroErrorStr); }
        }

        #region IsCheckInsulationResistance

        /// <summary>
        /// Same rule as IsCheckApperance, driven by the InsulationResistance calibration item.
        /// </summary>
        private bool _IsCheckInsulationResistance = false;

        public bool IsCheckInsulationResistance
        {
            get { return _IsCheckInsulationResistance; }
            set { SetPropertyValue(ref _IsCheckInsulationResistance, value, () => IsCheckInsulationResistance); }
        }

        /// <summary>
        /// 绝缘电阻
        ///     所有测试结果相关属性的访问都通过该属性
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Setter follows the same pattern as the appearance status: it stores the value and then
        /// always copies it into the lazily created coded item.
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set
            {
                SetPropertyValue(ref _TestItemOfInsulationResistance, value, () => TestItemOfInsulationResistance, true);
                TestItemOfInsulationResistanceWithCode.TestItemStatus = value;
            }
        }

        private TestResultItemWithBool _TestItemOfInsulationResistanceWithCode;
        /// <summary>
        /// Created on first read with the code "InsulationResistance" and seeded from the current
        /// status.
        /// </summary>
        public TestResultItemWithBool TestItemOfInsulationResistanceWithCode
        {
            get
            {
                if (_TestItemOfInsulationResistanceWithCode == null)
                {
                    _TestItemOfInsulationResistanceWithCode = new TestResultItemWithBool("InsulationResistance") { TestItemStatus = TestItemOfInsulationResistance };
                }
                return _TestItemOfInsulationResistanceWithCode;
            }
        }

        /// <summary>
        /// Maps IsPassInsulationResistanceItem to the status. NotCalibration short-circuits to true
        /// without a change, Pass maps to Pass, and every other value maps to UnPass, which returns
        /// false.
        /// </summary>
        public bool DoIsPassInsulationResistance()
        {
            if (TestItemOfInsulationResistance == CalibrationRecordTestItemStatus.NotCalibration) {return true;}
            if (IsPassInsulationResistanceItem == CalibrationRecordTestItemStatus.Pass)
            {
                TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
                return true;
            }
            else
            {
                TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.UnPass;
                return false;
            }
        }

        private CalibrationRecordTestItemStatus _IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Usually set through InsulationResistanceValue rather than directly. The status is
        /// re-derived only when the value actually changes.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassInsulationResistanceItem
        {
            get { return _IsPassInsulationResistanceItem; }
            set
            {
                if (SetPropertyValue(ref _IsPassInsulationResistanceItem, value, () => IsPassInsulationResistanceItem)) DoIsPassInsulationResistance();
            }
        }

        /// <summary>
        /// The default of 21 sits above the limit of 20, so a new record passes this check until a
        /// lower reading arrives.
        /// </summary>
        private double _InsulationResistanceValue = 21;
        public double InsulationResistanceValue
        {
            get { return _InsulationResistanceValue; }
            set
            {
                // Limit is 20: a reading of 19.9 gives UnPass, while 20 or 21 give Pass. A NaN
                // reading leaves the pass input unchanged. The pass input, and with it the status,
                // is updated before the reading itself is stored.
                if (!double.IsNaN(value)) IsPassInsulationResistanceItem = value < 20 ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
                SetPropertyValue(ref _InsulationResistanceValue, value, () => InsulationResistanceValue);
            }
        }
        #endregion

        #region IsCheckInsulationStrength

        /// <summary>
        /// Same rule as IsCheckApperance, driven by the InsulationStrength calibration item.
        /// </summary>
        private bool _IsCheckInsulationStrength = false;

        public bool IsCheckInsulationStrength
        {
            get { return _IsCheckInsulationStrength; }
            set { SetPropertyValue(ref _IsCheckInsulationStrength, value, () => IsCheckInsulationStrength); }
        }

        /// <summary>
        /// 绝缘耐压
        ///     所有测试结果相关属性的访问都通过该属性
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Stores the status and always copies it into the lazily created coded item, as the other
        /// manual checks do.
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfInsulationStrength
        {
            get { return _TestItemOfInsulationStrength; }
            set
            {
                SetPropertyValue(ref _TestItemOfInsulationStrength, value, () => TestItemOfInsulationStrength, true);
                TestItemOfInsulationStrengthWithCode.TestItemStatus = value;
            }
        }

        private TestResultItemWithBool _TestItemOfInsulationStrengthWithCode;
        /// <summary>
        /// Created on first read with the code "InsulationStrength" and seeded from the current
        /// status.
        /// </summary>
        public TestResultItemWithBool TestItemOfInsulationStrengthWithCode
        {
            get
            {
                if (_TestItemOfInsulationStrengthWithCode == null)
                {
                    _TestItemOfInsulationStrengthWithCode = new TestResultItemWithBool("InsulationStrength") { TestItemStatus = TestItemOfInsulationStrength };
                }
                return _TestItemOfInsulationStrengthWithCode;
            }
        }


        /// <summary>
        /// NotCalibration counts as passing and is left unchanged. Otherwise the status follows
        /// IsPassInsulationStrengthItem, and anything other than Pass gives UnPass. Unlike
        /// insulation resistance, no measured value feeds this input.
        /// </summary>
        public bool DoIsPassInsulationStrength()
        {
            if (TestItemOfInsulationStrength == CalibrationRecordTestItemStatus.NotCalibration) { return true; }
            if (IsPassInsulationStrengthItem == CalibrationRecordTestItemStatus.Pass)
            {
                TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Pass;
                return true;
            }
            else
            {
                TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.UnPass;
                return false;
            }
        }

        private CalibrationRecordTestItemStatus _IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// The raw insulation strength input. A real change re-derives
        /// TestItemOfInsulationStrength.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassInsulationStrengthItem
        {
            get { return _IsPassInsulationStrengthItem; }
            set
            {
                if (SetPropertyValue(ref _IsPassInsulationStrengthItem, value, () => IsPassInsulationStrengthItem)) DoIsPassInsulationStrength();
            }
        }

        #endregion

        #endregion for jjg check end

        #region Switch Test
        /// <summary>
        /// One entry per profile switch point. InitilizeProfile replaces the whole collection
        /// rather than clearing it, so any references to the old collection stop seeing updates.
        /// </summary>
        private ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.Pro_TemperatureSwitch_SetPointData> _SwitchProcessData = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.Pro_TemperatureSwitch_SetPointData>();
        public ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.Pro_TemperatureSwitch_SetPointData> SwitchProcessData
        {
            get { return _SwitchProcessData; }
            set { SetPropertyValue(ref _SwitchProcessData, value, () => SwitchProcessData); }
        }

        /// <summary>
        /// Switch status, set to InCalibration by InitilizeProfile and to Pass or UnPass by
        /// CalculateError. Its backing field is declared further down.
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfSwitch
        {
            get
            {
                return _TestItemOfSwitch;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfSwitch, value, () => TestItemOfSwitch, true);
            }
        }
        /// <summary>
        /// Builds a new object with the code "DifferentialGap" on every read. Anything set on the
        /// returned item, such as a Note, is therefore not kept.
        /// </summary>
        public TestResultItemWithBool TestItemOfSwitchWithCode
        {
            get
            {
                return new TestResultItemWithBool("DifferentialGap") { TestItemStatus = TestItemOfSwitch };
            }
        }

        /// <summary>
        /// Set point status, set to InCalibration by InitilizeProfile and to Pass or UnPass by
        /// CalculateError.
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfSetPoint
        {
            get
            {
                return _TestItemOfSetPoint;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfSetPoint, value, () => TestItemOfSetPoint, true);
            }
        }
        /// <summary>
        /// Like TestItemOfSwitchWithCode, this returns a fresh item coded "SetPointDeviation" on
        /// every read.
        /// </summary>
        public TestResultItemWithBool TestItemOfSetPointWithCode
        {
            get
            {
                return new TestResultItemWithBool("SetPointDeviation") { TestItemStatus = TestItemOfSetPoint };
            }
        }

        private bool _IsAllSwitchValueCalculatedValid = false;
        public bool IsAllSwitchValueCalculatedValid
        {
            get { return _IsAllSwitchValueCalculatedValid; }
            set { SetPropertyValue(ref _IsAllSwitchValueCalculatedValid, value, () => IsAllSwitchValueCalculatedValid); }
        }

        private CalibrationRecordTestItemStatus _TestItemOfSwitch;
        private CalibrationRecordTestItemStatus _TestItemOfSetPoint;

        /// <summary>
        /// The setter also refreshes the display text. NaN gives an empty string, and any other
        /// value is rounded to UUTDecimalDigits. CalculateError reads that text both for its
        /// failure message and to decide IsAllValueCalculatedValid.
        /// </summary>
        private double _MaxSetPointError;
        public double MaxSetPointError
        {
            get { return _MaxSetPointError; }
            set
            {
                SetPropertyValue(ref _MaxSetPointError, value, () => MaxSetPointError);
                if (double.IsNaN(value))
                    MaxSetPointErrorStr = string.Empty;
                else
                    MaxSetPointErrorStr = DecimalDigitsRound.Round(value, UUTDecimalDigits);
            }
        }

        private string _MaxSetPointErrorStr;
        public string MaxSetPointErrorStr
        {
            get { return _MaxSetPointErrorStr; }
            set { SetPropertyValue(ref _MaxSetPointErrorStr, value, () => MaxSetPointErrorStr); }
        }
        /// <summary>
        /// Same text rule as MaxSetPointError: NaN blanks MaxSwitchErrorStr, and other values are
        /// rounded to UUTDecimalDigits.
        /// </summary>
        private double _MaxSwitchError;
        public double MaxSwitchError
        {
            get { return _MaxSwitchError; }
            set
            {
                SetPropertyValue(ref _MaxSwitchError, value, () => MaxSwitchError);
                if (double.IsNaN(value))
                    MaxSwitchErrorStr = string.Empty;
                else
                    MaxSwitchErrorStr = DecimalDigitsRound.Round(value, UUTDecimalDigits);
            }
        }

        private string _MaxSwitchErrorStr;
        public string MaxSwitchErrorStr
        {
            get { return _MaxSwitchErrorStr; }
            set { SetPropertyValue(ref _MaxSwitchErrorStr, value, () => MaxSwitchErrorStr); }
        }

        /// <summary>
        /// Filled by CalculateError from the set point that holds the largest switch error. Its
        /// text is used in the dead-band failure messages.
        /// </summary>
        private double _MaxSwitchValue;
        public double MaxSwitchValue
        {
            get { return _MaxSwitchValue; }
            set
            {
                SetPropertyValue(ref _MaxSwitchValue, value, () => MaxSwitchValue);
                if (double.IsNaN(value))
                    MaxSwitchValueStr = string.Empty;
                else
                    MaxSwitchValueStr = DecimalDigitsRound.Round(value, UUTDecimalDigits);
            }
        }

        private string _MaxSwitchValueStr;
        public string MaxSwitchValueStr
        {
            get { return _MaxSwitchValueStr; }
            set { SetPropertyValue(ref _MaxSwitchValueStr, value, () => MaxSwitchValueStr); }
        }

        /// <summary>
        /// Allowed set point error, computed by CalculateTolerance from the full-scale accuracy and
        /// the input span.
        /// </summary>
        private double _ToleranceOfSetPoint;
        public double ToleranceOfSetPoint
        {
            get { return _ToleranceOfSetPoint; }
            set { SetPropertyValue(ref _ToleranceOfSetPoint, value, () => ToleranceOfSetPoint); }
        }

        private string _ToleranceOfSetPointStr;
        public string ToleranceOfSetPointStr
        {
            get { return _ToleranceOfSetPointStr; }
            set { SetPropertyValue(ref _ToleranceOfSetPointStr, value, () => ToleranceOfSetPointStr); }
        }

        /// <summary>
        /// CalculateTolerance fixes this at 0, so CalculateError fails the switch item for any
        /// nonzero MaxSwitchError.
        /// </summary>
        private double _ToleranceOfSwitch;
        public double ToleranceOfSwitch
        {
            get { return _ToleranceOfSwitch; }
            set { SetPropertyValue(ref _ToleranceOfSwitch, value, () => ToleranceOfSwitch); }
        }

        private string _ToleranceOfSwitchStr;
        public string ToleranceOfSwitchStr
        {
            get { return _ToleranceOfSwitchStr; }
            set { SetPropertyValue(ref _ToleranceOfSwitchStr, value, () => ToleranceOfSwitchStr); }
        }


        #endregion



        #region Constructor

        /// <summary>
        /// Initialize returns at once while UUTInfo is null, so an instance built this way has no
        /// set points until Initialize runs again.
        /// </summary>
        public Pro_TemperatureSwitch_TestData()
        {
            Initialize();
        }

        /// <summary>
        /// The base constructor stores the UUT info, profile and accuracy first. Initialize then
        /// builds the set point data and tolerances from them.
        /// </summary>
        public Pro_TemperatureSwitch_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            Initialize();
        }
        #endregion

        public string ReadingErrorResultMessage { get; set; }

        public string HysteresisErrorResultMessage { get; set; }

        /// <summary>
        /// 获取测试项列表（不是校准项列表）
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            // In JJG mode this returns five statuses: switch, set point and the three manual
            // checks. Otherwise it returns only switch and set point. Each read builds a new list
            // from the current values, and IsPass judges the record from it.
            get
            {
                if (IsJJGMode)
                    return new List<CalibrationRecordTestItemStatus>() { TestItemOfSwitch, TestItemOfSetPoint, TestItemOfAppearanceCheck, TestItemOfInsulationResistance, TestItemOfInsulationStrength };
                else
                    return new List<CalibrationRecordTestItemStatus>() { TestItemOfSwitch, TestItemOfSetPoint };
            }
        }

        /// <summary>
        /// 获取目视检查类型测试项列表
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> VisualTestItemStatusList
        {
            // The three manual checks in JJG mode, and an empty list otherwise.
            get
            {
                if (IsJJGMode)
                    return new List<CalibrationRecordTestItemStatus>() { TestItemOfAppearanceCheck, TestItemOfInsulationResistance, TestItemOfInsulationStrength };
                else
                    return new List<CalibrationRecordTestItemStatus>();
            }
        }

        /// <summary>
        /// 初始化自定义校准项
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Passes isNew as false, so a manual check that already holds Pass or UnPass keeps its
            // recorded result.
            InitialCalibrationItems(false, calItemsSetting);
        }

        /// <summary>
        /// Only acts in JJG mode. For each of the codes AppearanceCheck, InsulationResistance and
        /// InsulationStrength, it takes the first calibration item with that code, and a missing
        /// item leaves that check as it was. An item selected as InCalibration turns the check on,
        /// and it resets the check to Pass only when isNew is true or the stored status is neither
        /// Pass nor UnPass, for example Unknown. Any other selection turns the check off and copies
        /// the selected status.
        /// </summary>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            if (!IsJJGMode) return;

            CalibrationRecordTestItemStatus selectedStatus = CalibrationRecordTestItemStatus.Unknown;

            //外观检查
            CalibrationItem apperanceCheckCalItem = calItemsSetting.Where(t => t.Code == "AppearanceCheck").FirstOrDefault();
            if (apperanceCheckCalItem != null)
            {
                if (apperanceCheckCalItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckApperance = true;
                    if (isNew || (TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.Pass && TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.UnPass))
                    {
                        // The status is set before the raw input. If the input then changes to
                        // Pass, DoAppearanceCheck runs and confirms Pass, so both values end as
                        // Pass.
                        TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                        IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
                    }
                }
                else
                {
                    IsCheckApperance = false;
                    // Typically NotCalibration, which makes DoAppearanceCheck and Calculate skip
                    // this check and lets IsPass count it as passed.
                    TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Parse(apperanceCheckCalItem.SelectedStatus.StatusID);
                }
            }

            //绝缘电阻
            CalibrationItem insulationTestCalItem = calItemsSetting.Where(t => t.Code == "InsulationResistance").FirstOrDefault();
            if (insulationTestCalItem != null)
            {
                if (insulationTestCalItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckInsulationResistance = true;
                    if (isNew || (TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.Pass && TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.UnPass))
                    {
                        // The raw input is set first here. If the status was NotCalibration, the
                        // derived check returns early, so the following assignment is what moves
                        // the status to Pass.
                        IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
                        TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
                    }
                }
                else
                {
                    IsCheckInsulationResistance = false;
                    // Copies the selected status directly, just as for the appearance check.
                    TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Parse(insulationTestCalItem.SelectedStatus.StatusID);
                }
            }

            //绝缘耐压
            CalibrationItem insulationStrengthCalItem = calItemsSetting.Where(t => t.Code == "InsulationStrength").FirstOrDefault();
            if (insulationStrengthCalItem != null)
            {
                if (insulationStrengthCalItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckInsulationStrength = true;
                    if (isNew || (TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.Pass && TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.UnPass))
                    {
                        // Raw input first, then status. Either order ends with both values at
                        // Pass.
                        IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.Pass;
                        TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Pass;
                    }
                }
                else
                {
                    IsCheckInsulationStrength = false;
                    // Copies the selected status directly, just as for the other checks.
                    TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Parse(insulationStrengthCalItem.SelectedStatus.StatusID);
                }
            }
        }

        /// <summary>
        /// Copies the manual check inputs and notes from another temperature switch record, in JJG
        /// mode only. Any other record type, or null, is ignored. The values go through the
        /// setters, so each status is re-derived from the copied input.
        /// </summary>
        public override void ImportOtherItemTestData(TestDataBase testdata)
        {
            if (!IsJJGMode) return;
            if (testdata != null)
            {
                Pro_TemperatureSwitch_TestData switchTestData = testdata as Pro_TemperatureSwitch_TestData;
                if (switchTestData != null)
                {
                    IsPassFirstItem = switchTestData.IsPassFirstItem;
                    // Reading the coded item on either side creates it if needed, so the Note copy
                    // cannot find a null item.
                    TestItemOfAppearanceCheckWithCode.Note = switchTestData.TestItemOfAppearanceCheckWithCode.Note;

                    IsPassInsulationStrengthItem = switchTestData.IsPassInsulationStrengthItem;
                    TestItemOfInsulationStrengthWithCode.Note = switchTestData.TestItemOfInsulationStrengthWithCode.Note;

                    // The insulation resistance pass input is not copied directly. The value
                    // setter derives it from the reading against the limit of 20, and a NaN
                    // reading leaves it unchanged.
                    InsulationResistanceValue = switchTestData.InsulationResistanceValue;
                    InsulationResistanceValue = switchTestData.InsulationResistanceValue;
                    TestItemOfInsulationResistanceWithCode.Note = switchTestData.TestItemOfInsulationResistanceWithCode.Note;
                }
            }
        }

        /// <summary>
        /// Hands the work to each set point entry. A null collection makes this a no-op.
        /// </summary>
        public override void AssignmentData()
        {
            if (SwitchProcessData == null)
                return;

            foreach (Pro_TemperatureSwitch_SetPointData sp in SwitchProcessData)
            {
                sp.AssignmentData();
            }
        }

        //初始化
        public override void Initialize()
        {
            // Without UUT info there is nothing to size or build. Clear runs before the profile is
            // rebuilt, so the old entries are emptied before they are replaced.
            if (UUTInfo == null) return;
            Clear();
            // Expects UUTInfo to be a Pro_TemperatureSwitchGaugeInfo. The cast result is used
            // straight away for the resolution.
            Pro_TemperatureSwitchGaugeInfo uutInfo = UUTInfo as Pro_TemperatureSwitchGaugeInfo;

            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
            // Reference readings carry one more decimal digit than the UUT readings.
            ReferenceDecimalDigits = UUTDecimalDigits + 1;

            // Calls the parameterless overload from the base, which builds SwitchProcessData and
            // GroupedTestDataList before the tolerances are computed.
            InitilizeProfile();
            // Any exception from CalculateTolerance is swallowed, so construction still succeeds.
            // Calculate recomputes the tolerances before each use.
            try
            {
                CalculateTolerance();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Marks the record and both switch items as InCalibration and rebuilds every set point
        /// entry from scratch. Entries are built only when Profile is a
        /// Pro_TemperatureSwitchCalibrationProfile with non-null Points. The grouped view is
        /// created in every case, and is empty when no entries were built.
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            SwitchProcessData = new ObservableCollection<Pro_TemperatureSwitch_SetPointData>();
            Pro_TemperatureSwitchCalibrationProfile profile = Profile as Pro_TemperatureSwitchCalibrationProfile;
            ObservableCollection<Pro_TemperatureSwitch_SingleCyclePointData> resultDatas = new ObservableCollection<Pro_TemperatureSwitch_SingleCyclePointData>();
            //1、批量添加校准点（CalPoint)信息到校准数据（SPData）中
            if (profile != null && profile.Points != null)
            {
                TestItemOfSwitch = CalibrationRecordTestItemStatus.InCalibration;
                TestItemOfSetPoint = CalibrationRecordTestItemStatus.InCalibration;

                // Example: 2 switch points and a SwitchCycle of 3 give 2 set point entries with 3
                // cycle entries each. That is 6 cycle entries in resultDatas, with CycleIndex 1 to
                // 3 and SequenceNumber 1 to 2. The same cycle objects go into both lists, so an
                // edit made through the grouped view reaches the set point entry.
                for (int sq = 0; sq < profile.SwitchPoints.Count; sq++)
                {
                    Pro_TemperatureSwitch_SetPointData spData_Forward = new Pro_TemperatureSwitch_SetPointData(this, profile.SwitchPoints[sq]);
                    for (int rp = 0; rp < profile.SwitchCycle; rp++)
                    {
                        Pro_TemperatureSwitch_SingleCyclePointData item = new Pro_TemperatureSwitch_SingleCyclePointData(this);
                        item.CycleIndex = rp + 1;
                        item.SequenceNumber = sq + 1;
                        item.SetPoint = profile.SwitchPoints[sq].SetPoint;
                        item.CalibrationPoint = profile.SwitchPoints[sq];
                        spData_Forward.SetPointDataList.Add(item);
                        resultDatas.Add(item); 
                    }

                    // When asked to, this pre-fills the expected reference with the set point
                    // temperature and with its EMF equivalent from the gauge info.
                    if (isInitilizeRefValue)
                    {
                        spData_Forward.UUTRefValue = profile.SwitchPoints[sq].SetPoint;
                        spData_Forward.UUTRefElectricValue = (UUTInfo as Pro_TemperatureSwitchGaugeInfo).TemperatureToEMF(profile.SwitchPoints[sq].SetPoint);
                    }
                    // Each switch point is cast to ProNew_SwitchCalibrationPointInfo for its
                    // dead-band limits and type. CalculateError later compares the switching value
                    // against these limits.
                    spData_Forward.MinSwitchingValue = (profile.SwitchPoints[sq] as ProNew_SwitchCalibrationPointInfo).DeadBandMin;
                    spData_Forward.MaxSwitchingValue = (profile.SwitchPoints[sq] as ProNew_SwitchCalibrationPointInfo).DeadBandMax;
                    spData_Forward.Type = (profile.SwitchPoints[sq] as ProNew_SwitchCalibrationPointInfo).Type;
                    SwitchProcessData.Add(spData_Forward);
                }

                // Runs after every entry has been added: the CalibrationPoint of each entry is
                // passed to Profile.RoundSetPoint, and then the collection is given its sequence.
                Profile.RoundSetPoint(SwitchProcessData.Select(t => t.CalibrationPoint));
                SequencingService.SetCollectionSequence(SwitchProcessData);
            }

            // Grouping by CycleIndex shows every switch point of cycle 1, then every switch point
            // of cycle 2, and so on.
            GroupedTestDataList = CreateGroupedTestDataList(resultDatas, "CycleIndex");
        }

        /// <summary>
        /// Resets the overall result and the failure text, and clears the measured data in each set
        /// point entry while keeping the entries themselves. The switch, set point and manual check
        /// statuses are not reset here.
        /// </summary>
        public override void Clear()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            if (SwitchProcessData != null)
            {
                foreach (Pro_TemperatureSwitch_SetPointData sp in SwitchProcessData)
                {
                    sp.ClearTestData();
                }
            }
        }

        /// <summary>
        /// 判断新的采集数据是否合法
        /// </summary>
        /// <returns></returns>
        public override bool IsValidData()
        {
            // The record is valid only when IsValidSwitchData accepts every set point entry. A
            // missing or empty collection makes it invalid.
            bool valid = true;

            if (!IsValidSwitchData())
            {
                valid = false;
            }
            return valid;
        }

        /// <summary>
        /// Steps run in order. Tolerances come first because CalculateError compares against them.
        /// Data validity comes next, and the errors are computed only when the reading or
        /// hysteresis item is still in use. In JJG mode the manual checks follow, then the failure
        /// text, and finally the overall result. Either early false return leaves TestResult and
        /// NoPassContent as they were.
        /// </summary>
        public override bool Calculate()
        {
            //初始化容差
            if (!CalculateTolerance()) return false;

            if (!IsValidData()) return false;

            StringBuilder NoPassContentStringBuilder = new StringBuilder();
            // Both inherited items must be NotCalibration for the switch and set point errors to
            // be skipped. In that case TestItemOfSwitch and TestItemOfSetPoint keep their earlier
            // values.
            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration || TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                CalculateError(NoPassContentStringBuilder);
            }

            // Each manual check still in use is re-derived, and a failing one adds a localized
            // line to the failure text.
            if (IsJJGMode)
            {
                if (TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    if (!DoAppearanceCheck()) { NoPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED")); }
                }
                if (TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    if (!DoIsPassInsulationResistance()) { NoPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTEDRESUNQUALIFIED")); }
                }
                if (TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    if (!DoIsPassInsulationStrength()) { NoPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSULATIONSTRENGTHUNQUALIFIED")); }
                }
            }
            // Replaces the previous failure text completely, so messages from an earlier run do
            // not carry over.
            NoPassContent = NoPassContentStringBuilder.ToString();
            TestResult = IsPass();
            return TestResult == CalibrationRecordTestItemStatus.Pass;
        }

        /// <summary>
        /// Pass only when every status in TestItemStatusList is Pass or NotCalibration. For
        /// example, a switch status still at InCalibration makes the whole record UnPass.
        /// </summary>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            //作为该类的核心方法之一，该方法在Calculate时被判断调用
            return TestItemStatusList.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration) ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
        }

        /// <summary>
        /// 获取不合格项内容
        /// </summary>
        /// <returns></returns>
        public override string GetNoPassItem()
        {
            // Returns the text built by the last Calculate call that got past the validity checks.
            return NoPassContent;
        }

        /// <summary>
        /// Points every set point entry and every cycle entry back at this instance. That keeps
        /// their calculations reading this record's digits and UUT info after the objects are
        /// loaded or reassigned.
        /// </summary>
        public override void DataMapping()
        {
            if (SwitchProcessData != null)
            {
                foreach (Pro_TemperatureSwitch_SetPointData sp in SwitchProcessData)
                {
                    sp.TestData = this;
                    foreach (ProSwitch_SingleCyclePointData_Base spdata in sp.SetPointDataList)
                    {
                        spdata.TestData = this;
                    }
                }
            }
        }

        #region computer
        /// <summary>
        /// Allowed set point error is FullScaleAccuracy times the absolute span, divided by 100.
        /// Example: 0.5 with a range of 0 to 200 gives 0.5 × 200 / 100 = 1, shown as "±1" plus the
        /// unit. Because the span is absolute, a reversed range gives the same result. This method
        /// always returns true.
        /// </summary>
        public bool CalculateTolerance()
        {
            Pro_TemperatureSwitchGaugeInfo uutinfo = UUTInfo as Pro_TemperatureSwitchGaugeInfo;
            //允许误差 = %FS*Abs(URV-LRV)/100
            ToleranceOfSetPoint = uutinfo.FullScaleAccuracy * Math.Abs(uutinfo.InputSignalURV - uutinfo.InputSignalLRV) / 100;
            ToleranceOfSetPointStr = string.Format("±{0}{1}", DecimalDigitsRound.Round(ToleranceOfSetPoint, UUTDecimalDigits), uutinfo.InputSignalUnit.ToString());
            ToleranceOfSwitch = 0;
            ToleranceOfSwitchStr = string.Format("{0}{1}", DecimalDigitsRound.Round(ToleranceOfSwitch, UUTDecimalDigits), uutinfo.InputSignalUnit.ToString());

            return true;
        }

        public void CalculateError(StringBuilder NoPassContentStringBuilder)
        {
            // If any cycle entry is incomplete, this returns without touching the statuses or the
            // failure text, so both switch items keep their earlier values.
            if (!IsValidSensorData()) { return; }

            Pro_TemperatureSwitchGaugeInfo uutinfo = UUTInfo as Pro_TemperatureSwitchGaugeInfo;

            if (SwitchProcessData != null && SwitchProcessData.Count>0)
            {
                // Each set point computes its own MaxSetPointError, MaxSwitchError and
                // MaxSwitchValue first, and the reductions below read those results.
                foreach (Pro_TemperatureSwitch_SetPointData sp in SwitchProcessData)
                {
                    sp.Calculate();
                }

                //切换最大误差范围
                double maxSetPointError = SwitchProcessData.Max(t => t.MaxSetPointError);
                double minSetPointError = SwitchProcessData.Min(t => t.MaxSetPointError);
                MaxSetPointError = Math.Abs(maxSetPointError) > Math.Abs(minSetPointError) ? maxSetPointError : minSetPointError;
                // Fails only when the error magnitude is strictly above the tolerance, so an error
                // equal to the tolerance passes. The message uses MaxSetPointErrorStr, which the
                // setter has just refreshed.
                if (Math.Abs(MaxSetPointError) > Math.Abs(ToleranceOfSetPoint))
                {
                    TestItemOfSetPoint = CalibrationRecordTestItemStatus.UnPass;
                    NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRONEW_SETPOINT_UNQUALIFIED"),
                        DecimalDigitsRound.Round(ToleranceOfSetPoint, UUTDecimalDigits),
                        MaxSetPointErrorStr,
                        uutinfo.InputSignalUnit.Display
                        ));
                }
                else
                {
                    TestItemOfSetPoint = CalibrationRecordTestItemStatus.Pass;
                }
                //切换差最大误差
                MaxSwitchError = PressureDataCalculator.GetAbsMaxValue(SwitchProcessData.Select(t => t.MaxSwitchError).ToList());
                // The first set point whose MaxSwitchError equals the reduced value supplies
                // MaxSwitchValue and the dead-band limits used in the messages.
                var maxSwitchSP = SwitchProcessData.Where(t => t.MaxSwitchError == MaxSwitchError).FirstOrDefault();
                MaxSwitchValue = maxSwitchSP.MaxSwitchValue;

                // Because ToleranceOfSwitch is 0, any nonzero switch error fails. A message is
                // added only when MaxSwitchValue lies below DeadBandMin or above DeadBandMax. A
                // failure whose value sits inside the band adds no text.
                if (Math.Abs(MaxSwitchError) > Math.Abs(ToleranceOfSwitch))
                {
                    TestItemOfSwitch = CalibrationRecordTestItemStatus.UnPass;
                    if (MaxSwitchValue < maxSwitchSP.MinSwitchingValue)  NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRONEW_MINSWITCH_UNQUALIFIED"), maxSwitchSP.MinSwitchingValueStr, MaxSwitchValueStr, uutinfo.InputSignalUnit.Display));
                    if (MaxSwitchValue > maxSwitchSP.MaxSwitchingValue) NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRONEW_MAXSWITCH_UNQUALIFIED"), maxSwitchSP.MaxSwitchingValueStr, MaxSwitchValueStr, uutinfo.InputSignalUnit.Display));
                }
                else
                {
                    TestItemOfSwitch = CalibrationRecordTestItemStatus.Pass;
                }

                // The setters blank these strings when the matching error is NaN. So the flag is
                // true only when both the set point error and the switch error are real numbers.
                if (!string.IsNullOrEmpty(MaxSetPointErrorStr) && !string.IsNullOrEmpty(MaxSwitchErrorStr))
                {
                    IsAllValueCalculatedValid = true;
                }
                else
                {
                    IsAllValueCalculatedValid = false;
                }
            }  
        }

        /// <summary>
        /// 判断校准数据是否全部采集
        /// </summary>
        public bool IsValidSensorData()
        {
            // Null or empty collections, and any set point without cycle entries, fail at once.
            // Otherwise every cycle entry is checked without stopping early, and the result is
            // false if any one of them fails ValidData.
            bool valid = true;
            if (SwitchProcessData == null || SwitchProcessData.Count == 0)
            {
                return false;
            }
            foreach (Pro_TemperatureSwitch_SetPointData sp in SwitchProcessData)
            {
                if (sp.SetPointDataList == null || sp.SetPointDataList.Count == 0)
                {
                    return false;
                }
                foreach (Pro_TemperatureSwitch_SingleCyclePointData sdp in sp.SetPointDataList)
                {
                    if (!sdp.ValidData())
                    {
                        valid = false;
                    }
                }
            }
            return valid;
        }

        /// <summary>
        /// Checks at the set point level, unlike IsValidSensorData, which checks each cycle entry.
        /// Every entry is visited, and a single failing entry makes the result false.
        /// </summary>
        public bool IsValidSwitchData()
        {
            bool valid = true;
            if (SwitchProcessData == null || SwitchProcessData.Count == 0) return false;
            foreach (Pro_TemperatureSwitch_SetPointData sp in SwitchProcessData)
            {
                if (!sp.ValidData())
                {
                    valid = false;
                }
            }
            return valid;
        }
        #endregion

        /// <summary>
        /// Unlike IsPass, this also accepts InCalibration, and it looks only at the reading, set
        /// point and switch statuses. A record that fails only a manual JJG check still returns
        /// true here.
        /// </summary>
        public override bool GetIsDataCalcPass()
        {
            //判断测试项是否“测试通过”
            //不合格通常出现在“绝缘性”测试与外观检测中
            bool result = new List<CalibrationRecordTestItemStatus>() { 
                TestItemOfReadingError, 
                TestItemOfSetPoint,
                TestItemOfSwitch}
            .All(
                b => { return (b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration) || (b == CalibrationRecordTestItemStatus.InCalibration); }
                );

            return result;
        }


        #region chart
        public static ObservableCollection<ChartPoint> GetChartPointList(Pro_TemperatureSwitch_TestData testData)
        {
            ObservableCollection<ChartPoint> cpList = new ObservableCollection<ChartPoint>();
            return cpList;
        }

        #endregion chart

		#region 测试数据初始化并补位，目的是让此结果通过计算检验
        /// <summary>
        /// Copies each set point's SetPoint into both SetValue and ResetValue of all its cycle
        /// entries. Example: a set point of 80 gives SetValue = ResetValue = 80. Set points with a
        /// null cycle list are skipped.
        /// </summary>
        public override void PaddingTestData()
        {
            foreach (Pro_TemperatureSwitch_SetPointData sp in SwitchProcessData)
            {
                if (sp.SetPointDataList != null)
                {
                    foreach (Pro_TemperatureSwitch_SingleCyclePointData spdata in sp.SetPointDataList)
                    {
                        spdata.SetValue = spdata.ResetValue = sp.SetPoint;
                    }
                }
            }
        }
        #endregion

		#region BroadBand

        /// <summary>
        /// Single-point tolerance is NaN whatever spData is. The per-point work for this switch is
        /// done in CalculateError instead.
        /// </summary>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            return double.NaN;
        }

        /// <summary>
        /// No per-point initialization; InitilizeProfile builds all points together.
        /// </summary>
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
           
        }

        /// <summary>
        /// Every single point is accepted here; validity is checked for the whole record by
        /// IsValidData.
        /// </summary>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            return true;
        }

        /// <summary>
        /// 计算单个点,为计算结果提供依据
        /// </summary>
        /// <param name="spData"></param>
        /// <returns></returns>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            // Always reports success. The actual errors come from each set point's Calculate
            // inside CalculateError.
            return true;
        }
		#endregion
    }
}
