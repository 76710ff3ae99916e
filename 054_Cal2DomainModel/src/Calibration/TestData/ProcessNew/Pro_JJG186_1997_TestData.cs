/*
 * Holds and evaluates the test data for an indicator whose temperature set points are turned into
 * EMF values, with an optional block of switch (contact) points. InitilizeProfile builds the
 * reading and switch point collections from the profile. AssignmentData parses the entered
 * reference strings into numbers. Calculate then derives tolerances from the full-range EMF,
 * checks every cycle for valid data, computes per-point errors, sets each test item's status and
 * gathers failure messages in NoPassContent. In JJG mode the appearance, insulation and tilt items
 * also count, each driven by an IsPass...Item property whose setter re-evaluates the matching
 * TestItemOf... status. Most methods cast Profile and UUTInfo to the moving-coil profile and
 * gauge-info types, so those types are a precondition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.MetrologyBase;
using Cal2.Util;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using System.ComponentModel.DataAnnotations.Schema;
using Cal2.Core.Services;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2Chart.Helper;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;

namespace Cal2.DomainModel.Calibration.TestData.ProcessNew
{
    [Serializable]
    public class Pro_JJG186_1997_TestData : Pro_TestDataBase
    {
        #region 构造函数
        /// <summary>
        /// If UUTInfo is still null when this runs, Initialize returns at once, and the point
        /// collections stay unbuilt until Initialize or InitilizeProfile runs again with UUTInfo
        /// set.
        /// </summary>
        public Pro_JJG186_1997_TestData() { Initialize(); }

        public Pro_JJG186_1997_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            // Runs only after the base constructor has finished, so Initialize sees whatever
            // UUTInfo and Profile the base set from these arguments.
            Initialize();
        }
        #endregion

        #region 属性
        #region 卸荷前示值误差
        /// <summary>
        /// 计量完成后页面卸荷前示值误差
        /// </summary>
        public string ReadingErrorResultMessage { get; set; }
        #endregion

        #region 回程误差属性绑定
        /// <summary>
        /// 计量完成后页面回程误差评估
        /// </summary>
        public string HysteresisErrorResultMessage { get; set; }
        #endregion

        /// <summary>
        /// 稳定性评估
        /// </summary>
        public string TiltErrorResultMessage { get; set; }
        #endregion

        /// <summary>
        /// Holds one entry per switch point, each with its own cycle list. InitilizeProfile
        /// replaces it with an empty collection and fills it only when the profile's
        /// IsCheckSwitchValue is true.
        /// </summary>
        private ObservableCollection<ProSwitch_MovingCoilIndicator_SetPointData> _SwitchProcessData;
        /// <summary>
        /// 数据处理
        /// </summary>
        public ObservableCollection<ProSwitch_MovingCoilIndicator_SetPointData> SwitchProcessData
        {
            get { return _SwitchProcessData; }
            // Goes through SetPropertyValue like the other properties, so assigning a new
            // collection raises the same change notification that the bound views rely on.
            set { SetPropertyValue(ref _SwitchProcessData, value, () => SwitchProcessData); }
        }

        /// <summary>
        /// InitialCalibrationItems sets this flag from the "RepeatabilityError" item, and
        /// CalculateError evaluates reading repeatability only while it is true.
        /// </summary>
        private bool _IsCheckRepeatabilityError = false;
        /// <summary>
        /// 计量项重复性误差是否选中
        /// </summary>
        public bool IsCheckRepeatabilityError
        {
            get { return _IsCheckRepeatabilityError; }
            set { SetPropertyValue(ref _IsCheckRepeatabilityError, value, () => IsCheckRepeatabilityError); }
        }
        /// <summary>
        /// Starts as InCalibration, so IsPass in JJG mode treats the record as failed until
        /// InitialCalibrationItems or CalculateError sets a final status.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.InCalibration;
        /// <summary>
        /// 重复性误差
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfRepeatabilityError
        {
            get { return _TestItemOfRepeatabilityError; }
            set
            {
                SetPropertyValue(ref _TestItemOfRepeatabilityError, value, () => TestItemOfRepeatabilityError, true);
            }
        }

        /// <summary>
        /// Each get builds a new result object with the code "RepeatabilityError" and the current
        /// status. Changes made to a returned object, such as a Note, are therefore not kept,
        /// unlike the cached appearance, tilt and insulation result objects.
        /// </summary>
        public TestResultItemWithBool TestItemOfRepeatabilityErrorWithCode
        {
            get
            {
                return new TestResultItemWithBool("RepeatabilityError")
                {
                    TestItemStatus = TestItemOfRepeatabilityError
                };
            }
        }

        /// <summary>
        /// Written by CalculateTolerance. In CalculateError, the maximum repeatability value from
        /// both strokes is compared against its absolute value.
        /// </summary>
        private double _ToleranceOfRepeat;
        /// <summary>
        /// 用于计算的重复性示值误差
        /// </summary>
        public double ToleranceOfRepeat
        {
            get { return _ToleranceOfRepeat; }
            set
            {
                // The display string is updated before the number is stored. NaN gives an empty
                // string; any other value is formatted by TailComplementZeroToCertainDigits with
                // UUTDecimalDigits, while the EMF result values below use ReferenceDecimalDigits.
                if (Double.IsNaN(value))
                    ToleranceOfRepeatStr = "";
                else
                    ToleranceOfRepeatStr = string.Format("{0}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, UUTDecimalDigits));
                SetPropertyValue(ref _ToleranceOfRepeat, value, () => ToleranceOfRepeat);
            }
        }

        private string _ToleranceOfRepeatStr;
        /// <summary>
        /// 重复性误差用于计算的字符串
        /// </summary>
        public string ToleranceOfRepeatStr
        {
            get { return _ToleranceOfRepeatStr; }
            set
            {
                SetPropertyValue(ref _ToleranceOfRepeatStr, value, () => ToleranceOfRepeatStr);
            }
        }

        /// <summary>
        /// Starts as NaN, and its display string stays null until the setter first runs.
        /// </summary>
        private double _MaxEMFRepeatedValue = Double.NaN;
        /// <summary>
        /// 最大电动势示值重复性误差
        /// </summary>
        public double MaxEMFRepeatedValue
        {
            get { return _MaxEMFRepeatedValue; }
            set
            {
                // The display string is rebuilt before the field is stored, rounded to
                // ReferenceDecimalDigits. CalculateError puts MaxEMFRepeatedValueStr into its
                // failure message right after assigning this property, so the string has to be
                // current by then.
                if (Double.IsNaN(value))
                    MaxEMFRepeatedValueStr = "";
                else
                    MaxEMFRepeatedValueStr = DecimalDigitsRound.Round(value, ReferenceDecimalDigits);
                SetPropertyValue(ref _MaxEMFRepeatedValue, value, () => MaxEMFRepeatedValue);
            }
        }

        private string _MaxEMFRepeatedValueStr;
        /// <summary>
        /// 最大电动势示值重复性误差显示值
        /// </summary>
        public string MaxEMFRepeatedValueStr
        {
            get { return _MaxEMFRepeatedValueStr; }
            set
            {
                SetPropertyValue(ref _MaxEMFRepeatedValueStr, value, () => MaxEMFRepeatedValueStr);
            }
        }

        /// <summary>
        /// InitialCalibrationItems sets this from the "SwitchRepeatabilityError" item.
        /// CalculateError computes switch repeatability only while this is true and the profile
        /// checks switch values.
        /// </summary>
        private bool _IsCheckSwitchRepeatabilityError = false;
        /// <summary>
        /// 触点动作值重复性
        /// </summary>
        public bool IsCheckSwitchRepeatabilityError
        {
            get { return _IsCheckSwitchRepeatabilityError; }
            set { SetPropertyValue(ref _IsCheckSwitchRepeatabilityError, value, () => IsCheckSwitchRepeatabilityError); }
        }
        /// <summary>
        /// Starts as InCalibration, which counts as a failure in IsPass until the item is either
        /// evaluated or marked NotCalibration.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfSwitchRepeatabilityError = CalibrationRecordTestItemStatus.InCalibration;
        /// <summary>
        /// 触点动作值重复性
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfSwitchRepeatabilityError
        {
            get { return _TestItemOfSwitchRepeatabilityError; }
            set
            {
                SetPropertyValue(ref _TestItemOfSwitchRepeatabilityError, value, () => TestItemOfSwitchRepeatabilityError, true);
            }
        }
        /// <summary>
        /// Like the other non-cached WithCode properties, a new object is built on every get with
        /// the code "SwitchRepeatabilityError".
        /// </summary>
        public TestResultItemWithBool TestItemOfSwitchRepeatabilityErrorWithCode
        {
            get
            {
                return new TestResultItemWithBool("SwitchRepeatabilityError")
                {
                    TestItemStatus = TestItemOfSwitchRepeatabilityError
                };
            }
        }


        private double _ToleranceOfSwitchRepeat;
        /// <summary>
        /// 用于计算的重复性示值误差
        /// </summary>
        public double ToleranceOfSwitchRepeat
        {
            get { return _ToleranceOfSwitchRepeat; }
            set
            {
                // Follows the same rule as ToleranceOfRepeat: an empty string for NaN, otherwise
                // formatting padded to UUTDecimalDigits, and the string is set before the number.
                if (Double.IsNaN(value))
                    ToleranceOfSwitchRepeatStr = "";
                else
                    ToleranceOfSwitchRepeatStr = string.Format("{0}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, UUTDecimalDigits));
                SetPropertyValue(ref _ToleranceOfSwitchRepeat, value, () => ToleranceOfSwitchRepeat);
            }
        }

        private string _ToleranceOfSwitchRepeatStr;
        /// <summary>
        /// 重复性误差用于计算的字符串
        /// </summary>
        public string ToleranceOfSwitchRepeatStr
        {
            get { return _ToleranceOfSwitchRepeatStr; }
            set
            {
                SetPropertyValue(ref _ToleranceOfSwitchRepeatStr, value, () => ToleranceOfSwitchRepeatStr);
            }
        }

        /// <summary>
        /// Starts as NaN. CalculateError fills it from the ascending and descending switch repeat
        /// values of every switch point.
        /// </summary>
        private double _MaxEMFSwitchRepeatedValue = Double.NaN;
        /// <summary>
        /// 最大触点动作值重复性误差
        /// </summary>
        public double MaxEMFSwitchRepeatedValue
        {
            get { return _MaxEMFSwitchRepeatedValue; }
            set
            {
                // The string is rounded to ReferenceDecimalDigits and built before storage, so the
                // switch repeatability failure message that follows the assignment sees the new
                // text.
                if (Double.IsNaN(value))
                    MaxEMFSwitchRepeatedValueStr = "";
                else
                    MaxEMFSwitchRepeatedValueStr = DecimalDigitsRound.Round(value, ReferenceDecimalDigits);
                SetPropertyValue(ref _MaxEMFSwitchRepeatedValue, value, () => MaxEMFSwitchRepeatedValue);
            }
        }

        private string _MaxEMFSwitchRepeatedValueStr;
        /// <summary>
        /// 最大触点动作值重复性误差显示值
        /// </summary>
        public string MaxEMFSwitchRepeatedValueStr
        {
            get { return _MaxEMFSwitchRepeatedValueStr; }
            set
            {
                SetPropertyValue(ref _MaxEMFSwitchRepeatedValueStr, value, () => MaxEMFSwitchRepeatedValueStr);
            }
        }

        /// <summary>
        /// In JJG mode this lists ten items; otherwise it lists only reading error, hysteresis,
        /// switch and set point. IsPass needs every listed status to be Pass or NotCalibration, so
        /// one item left at InCalibration makes the whole record UnPass.
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                if (this.IsJJGMode)
                    return new List<CalibrationRecordTestItemStatus>() 
                    {
                        TestItemOfAppearanceCheck,
                        TestItemOfReadingError,
                        TestItemOfHysteresisError,
                        TestItemOfRepeatabilityError,
                        TestItemOfInsulationResistance,
                        TestItemOfInsulationStrength,
                        TestItemOfTiltError,
                        TestItemOfSwitch,
                        TestItemOfSetPoint,
                        TestItemOfSwitchRepeatabilityError,
                    };
                else
                    return new List<CalibrationRecordTestItemStatus>() 
                    {
                        TestItemOfReadingError,
                        TestItemOfHysteresisError,
                        TestItemOfSwitch,
                        TestItemOfSetPoint,
                    };
            }
        }

        /// <summary>
        /// Lists the four JJG items whose status comes from a user-set IsPass...Item property
        /// rather than from measured points; outside JJG mode the list is empty.
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> VisualTestItemStatusList
        {
            get
            {
                if (IsJJGMode)
                    return new List<CalibrationRecordTestItemStatus>() 
                    { 
                        TestItemOfAppearanceCheck, 
                        TestItemOfInsulationResistance,
                        TestItemOfInsulationStrength,
                        TestItemOfTiltError 
                    };
                else
                    return new List<CalibrationRecordTestItemStatus>();
            }
        }

        /// <summary>
        /// 根据校准项初始化示值数据
        /// </summary>
        /// <param name="calItemsSetting"></param>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Passes isNew as false, so any item already settled as Pass or UnPass keeps that
            // status.
            InitialCalibrationItems(false, calItemsSetting);
        }

        /// <summary>
        /// 根据校准项初始化示值数据
        /// </summary>
        /// <param name="isNew"></param>
        /// <param name="calItemsSetting"></param>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Outside JJG mode the statuses and check flags keep their current values, and only
            // reading error, hysteresis, switch and set point take part in IsPass.
            if (!IsJJGMode)
                return;

            CalibrationItem item = null;
            // Each code follows the same pattern. A missing item leaves everything as it is. An
            // item selected as InCalibration turns the check flag on and resets the status, unless
            // the record is not new and the status is already Pass or UnPass. Any other selected
            // status turns the flag off and copies that status in through Parse on its StatusID.
            item = calItemsSetting.Where(t => t.Code == "AppearanceCheck").FirstOrDefault();
            if (item != null)
            {
                if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckApperance = true;
                    // For example, reopening a record (isNew false) whose appearance status is
                    // UnPass keeps UnPass, while one still at InCalibration is reset to Pass.
                    if (isNew || (TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.Pass && TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.UnPass))
                    {
                        TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                        // Setting the user verdict to Pass after the status runs DoAppearanceCheck
                        // only if the verdict changed, and that call writes the same Pass status
                        // again.
                        IsPassAppearanceCheckItem = CalibrationRecordTestItemStatus.Pass;
                    }
                }
                else
                {
                    IsCheckApperance = false;
                    TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                }
            }

            // Reading error has no configuration lookup: it is always marked InCalibration and
            // always checked, whatever the item list holds.
            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            IsCheckReadingError = true;

            item = calItemsSetting.Where(t => t.Code == "HysteresisError").FirstOrDefault();
            if (item != null)
            {
                if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckHysteresisError = true;
                    // Unlike the other items, hysteresis is reset to InCalibration rather than
                    // Pass, so it keeps IsPass failing until CalculateError evaluates it.
                    if (isNew || (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass && TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass))
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                }
                else
                {
                    IsCheckHysteresisError = false;
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                }
            }

            item = calItemsSetting.Where(t => t.Code == "RepeatabilityError").FirstOrDefault();
            if (item != null)
            {
                if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckRepeatabilityError = true;
                    if (isNew || (TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.Pass && TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.UnPass))
                    {
                        // Starts as Pass once selected; CalculateError later replaces it with the
                        // measured result while IsCheckRepeatabilityError is true.
                        TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.Pass;
                    }
                }
                else
                {
                    IsCheckRepeatabilityError = false;
                    TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                }
            }

            item = calItemsSetting.Where(t => t.Code == "InsulationResistance").FirstOrDefault();
            if (item != null)
            {
                if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckInsulationResistance = true;
                    if (isNew || (TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.Pass && TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.UnPass))
                    {
                        // The verdict is set before the status. Its setter calls
                        // DoIsPassInsulationResistance only on a change, which writes Pass as
                        // well, so the order does not change the outcome.
                        IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
                        TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
                    }
                }
                else
                {
                    IsCheckInsulationResistance = false;
                    TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                }
            }

            item = calItemsSetting.Where(t => t.Code == "InsulationStrength").FirstOrDefault();
            if (item != null)
            {
                if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckInsulationStrength = true;
                    // Same pattern as insulation resistance: a new or undecided record starts with
                    // both the user verdict and the status at Pass.
                    if (isNew || (TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.Pass && TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.UnPass))
                    {
                        IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.Pass;
                        TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Pass;
                    }
                }
                else
                {
                    IsCheckInsulationStrength = false;
                    TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                }
            }

            item = calItemsSetting.Where(t => t.Code == "TiltError").FirstOrDefault();
            if (item != null)
            {
                if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckTiltError = true;
                    // Tilt follows the same rule; its status is later re-derived from
                    // IsPassTiltErrorItem by DoIsPassTiltError during Calculate.
                    if (isNew || (TestItemOfTiltError != CalibrationRecordTestItemStatus.Pass && TestItemOfTiltError != CalibrationRecordTestItemStatus.UnPass))
                    {
                        IsPassTiltErrorItem = CalibrationRecordTestItemStatus.Pass;
                        TestItemOfTiltError = CalibrationRecordTestItemStatus.Pass;
                    }
                }
                else
                {
                    IsCheckTiltError = false;
                    TestItemOfTiltError = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                }
            }

            item = calItemsSetting.Where(t => t.Code == "SetPointDeviation").FirstOrDefault();
            if (item != null)
            {
                if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckItemOfSetPoint = true;
                    // Set point starts as Pass once selected. CalculateError replaces it only when
                    // the profile checks switch values and IsCheckItemOfSetPoint is true.
                    if (isNew || (TestItemOfSetPoint != CalibrationRecordTestItemStatus.Pass && TestItemOfSetPoint != CalibrationRecordTestItemStatus.UnPass))
                        TestItemOfSetPoint = CalibrationRecordTestItemStatus.Pass;
                }
                else
                {
                    IsCheckItemOfSetPoint = false;
                    TestItemOfSetPoint = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                }
            }

            // The "DifferentialGap" configuration code drives the switch-difference item, that is,
            // TestItemOfSwitch and IsCheckItemOfSwitch.
            item = calItemsSetting.Where(t => t.Code == "DifferentialGap").FirstOrDefault();
            if (item != null)
            {
                if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckItemOfSwitch = true;
                    if (isNew || (TestItemOfSwitch != CalibrationRecordTestItemStatus.Pass && TestItemOfSwitch != CalibrationRecordTestItemStatus.UnPass))
                        TestItemOfSwitch = CalibrationRecordTestItemStatus.Pass;
                }
                else
                {
                    IsCheckItemOfSwitch = false;
                    TestItemOfSwitch = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                }
            }

            item = calItemsSetting.Where(t => t.Code == "SwitchRepeatabilityError").FirstOrDefault();
            if (item != null)
            {
                if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckSwitchRepeatabilityError = true;
                    // Starts as Pass; CalculateError leaves it untouched if it has meanwhile been
                    // set to NotCalibration.
                    if (isNew || (TestItemOfSwitchRepeatabilityError != CalibrationRecordTestItemStatus.Pass && TestItemOfSwitchRepeatabilityError != CalibrationRecordTestItemStatus.UnPass))
                        TestItemOfSwitchRepeatabilityError = CalibrationRecordTestItemStatus.Pass;
                }
                else
                {
                    IsCheckSwitchRepeatabilityError = false;
                    TestItemOfSwitchRepeatabilityError = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                }
            }
        }

        /// <summary>
        /// 导入其它项目数据
        /// </summary>
        /// <param name="testdata"></param>
        public override void ImportOtherItemTestData(TestDataBase testdata)
        {
            // Only in JJG mode, and only when the source is this same concrete type, are the
            // user-judged results and notes of the four non-measured items copied; measured point
            // data is not imported.
            if (!IsJJGMode)
                return;
            if (testdata != null)
            {
                Pro_JJG186_1997_TestData pro_testdata = testdata as Pro_JJG186_1997_TestData;
                if (pro_testdata != null)
                {
                    // Assigning the verdict goes through its setter, so the item status is
                    // re-derived by DoAppearanceCheck whenever the copied verdict differs from the
                    // current one.
                    IsPassAppearanceCheckItem = pro_testdata.IsPassAppearanceCheckItem;
                    // The Note is written onto the cached result object of this instance. That
                    // works because the getter builds the object once and then keeps returning it.
                    TestItemOfAppearanceCheckWithCode.Note = pro_testdata.TestItemOfAppearanceCheckWithCode.Note;

                    IsPassInsulationStrengthItem = pro_testdata.IsPassInsulationStrengthItem;
                    TestItemOfInsulationStrengthWithCode.Note = pro_testdata.TestItemOfInsulationStrengthWithCode.Note;

                    // The resistance value is copied rather than a verdict, because its setter
                    // turns the value into IsPassInsulationResistanceItem through the threshold of
                    // 20.
                    InsulationResistanceValue = pro_testdata.InsulationResistanceValue;
                    TestItemOfInsulationResistanceWithCode.Note = pro_testdata.TestItemOfInsulationResistanceWithCode.Note;

                    IsPassTiltErrorItem = pro_testdata.IsPassTiltErrorItem;
                    TestItemOfTiltErrorWithCode.Note = pro_testdata.TestItemOfTiltErrorWithCode.Note;
                }
            }
        }

        #region 检定项属性绑定
        /// <summary>
        /// Defaults to true. InitialCalibrationItems overwrites it in JJG mode from the
        /// "AppearanceCheck" item.
        /// </summary>
        private bool _IsCheckApperance = true;
        public bool IsCheckApperance
        {
            get { return _IsCheckApperance; }
            set { SetPropertyValue(ref _IsCheckApperance, value, () => IsCheckApperance); }
        }

        /// <summary>
        /// Defaults to Pass, so with no configuration and no user input the appearance item never
        /// blocks IsPass.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 外观检查
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set
            {
                SetPropertyValue(ref _TestItemOfAppearanceCheck, value, () => TestItemOfAppearanceCheck, true);
            }
        }

        private TestResultItemWithBool _TestItemOfAppearanceCheckWithCode;
        public TestResultItemWithBool TestItemOfAppearanceCheckWithCode
        {
            get
            {
                // The object is built on first access only, and TestItemStatus is assigned from
                // the status of that moment. Later status changes are not pushed into it by this
                // getter.
                if (_TestItemOfAppearanceCheckWithCode == null)
                {
                    _TestItemOfAppearanceCheckWithCode = new TestResultItemWithBool("AppearanceCheck")
                    {
                        TestItemStatus = TestItemOfAppearanceCheck
                    };
                }
                return _TestItemOfAppearanceCheckWithCode;
            }
        }

        /// <summary>
        /// Turns the user verdict into the item status. A NotCalibration status is left alone and
        /// reported as passing. Any verdict other than Pass, including InCalibration, sets UnPass
        /// and returns false. It is called from the verdict setter and from Calculate.
        /// </summary>
        public bool DoAppearanceCheck()
        {
            if (TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.NotCalibration)
                return true;
            if (IsPassAppearanceCheckItem != CalibrationRecordTestItemStatus.Pass)
            {
                TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.UnPass;
                return false;
            }
            else
            {
                TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                return true;
            }
        }

        /// <summary>
        /// Defaults to Pass. The setter runs DoAppearanceCheck only when SetPropertyValue returns
        /// true, so assigning the same value again does not touch the status.
        /// </summary>
        private CalibrationRecordTestItemStatus _IsPassAppearanceCheckItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 是否无合格外观检查项，用于用户控制外观校准数据
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassAppearanceCheckItem
        {
            get { return _IsPassAppearanceCheckItem; }
            set
            {
                if (SetPropertyValue(ref _IsPassAppearanceCheckItem, value, () => IsPassAppearanceCheckItem))
                    DoAppearanceCheck();
            }
        }

        /// <summary>
        /// Defaults to false; InitialCalibrationItems sets it from the "TiltError" item.
        /// </summary>
        private bool _IsCheckTiltError = false;
        public bool IsCheckTiltError
        {
            get { return _IsCheckTiltError; }
            set { SetPropertyValue(ref _IsCheckTiltError, value, () => IsCheckTiltError); }
        }
        /// <summary>
        /// Defaults to Pass, and DoIsPassTiltError keeps it in step with IsPassTiltErrorItem unless
        /// it is NotCalibration.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfTiltError = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 稳定性
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfTiltError
        {
            get { return _TestItemOfTiltError; }
            set
            {
                SetPropertyValue(ref _TestItemOfTiltError, value, () => TestItemOfTiltError, true);
            }
        }

        /// <summary>
        /// Lazily built and cached like the appearance result object, so notes written to it by
        /// ImportOtherItemTestData stay.
        /// </summary>
        private TestResultItemWithBool _TestItemOfTiltErrorWithCode;
        public TestResultItemWithBool TestItemOfTiltErrorWithCode
        {
            get
            {
                if (_TestItemOfTiltErrorWithCode == null)
                {
                    _TestItemOfTiltErrorWithCode = new TestResultItemWithBool("TiltError")
                    {
                        TestItemStatus = TestItemOfTiltError
                    };
                }
                return _TestItemOfTiltErrorWithCode;
            }
        }

        /// <summary>
        /// Same rule as DoAppearanceCheck: NotCalibration returns true unchanged, a Pass verdict
        /// gives Pass, and anything else gives UnPass and false.
        /// </summary>
        public bool DoIsPassTiltError()
        {
            if (TestItemOfTiltError == CalibrationRecordTestItemStatus.NotCalibration)
                return true;
            if (IsPassTiltErrorItem != CalibrationRecordTestItemStatus.Pass)
            {
                TestItemOfTiltError = CalibrationRecordTestItemStatus.UnPass;
                return false;
            }
            else
            {
                TestItemOfTiltError = CalibrationRecordTestItemStatus.Pass;
                return true;
            }
        }

        /// <summary>
        /// Setter re-evaluates the tilt status through DoIsPassTiltError only when SetPropertyValue
        /// returns true.
        /// </summary>
        private CalibrationRecordTestItemStatus _IsPassTiltErrorItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 稳定性是否合格
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassTiltErrorItem
        {
            get { return _IsPassTiltErrorItem; }
            set
            {
                if (SetPropertyValue(ref _IsPassTiltErrorItem, value, () => IsPassTiltErrorItem))
                    DoIsPassTiltError();
            }
        }

        /// <summary>
        /// The four tilt readings are stored as entered, each with a number and a separate string;
        /// none of the methods here derives one from the other or uses them in Calculate.
        /// </summary>
        private double _ForwardTiltValue;
        /// <summary>
        /// 前倾值
        /// </summary>
        public double ForwardTiltValue
        {
            get { return _ForwardTiltValue; }
            set
            {
                SetPropertyValue(ref _ForwardTiltValue, value, () => ForwardTiltValue);
            }
        }

        private string _ForwardTiltValueStr;
        /// <summary>
        /// 前倾值
        /// </summary>
        public string ForwardTiltValueStr
        {
            get { return _ForwardTiltValueStr; }
            set
            {
                SetPropertyValue(ref _ForwardTiltValueStr, value, () => ForwardTiltValueStr);
            }
        }

        private double _BackTiltValue;
        /// <summary>
        /// 后倾值
        /// </summary>
        public double BackTiltValue
        {
            get { return _BackTiltValue; }
            set
            {
                SetPropertyValue(ref _BackTiltValue, value, () => BackTiltValue);
            }
        }

        private string _BackTiltValueStr;
        /// <summary>
        /// 后倾值
        /// </summary>
        public string BackTiltValueStr
        {
            get { return _BackTiltValueStr; }
            set
            {
                SetPropertyValue(ref _BackTiltValueStr, value, () => BackTiltValueStr);
            }
        }

        private double _LeftTiltValue;
        /// <summary>
        /// 左倾值
        /// </summary>
        public double LeftTiltValue
        {
            get { return _LeftTiltValue; }
            set
            {
                SetPropertyValue(ref _LeftTiltValue, value, () => LeftTiltValue);
            }
        }

        private string _LeftTiltValueStr;
        /// <summary>
        /// 左倾值
        /// </summary>
        public string LeftTiltValueStr
        {
            get { return _LeftTiltValueStr; }
            set
            {
                SetPropertyValue(ref _LeftTiltValueStr, value, () => LeftTiltValueStr);
            }
        }

        private double _RightTiltValue;
        /// <summary>
        /// 右倾值
        /// </summary>
        public double RightTiltValue
        {
            get { return _RightTiltValue; }
            set
            {
                SetPropertyValue(ref _RightTiltValue, value, () => RightTiltValue);
            }
        }

        private string _RightTiltValueStr;
        /// <summary>
        /// 右倾值
        /// </summary>
        public string RightTiltValueStr
        {
            get { return _RightTiltValueStr; }
            set
            {
                SetPropertyValue(ref _RightTiltValueStr, value, () => RightTiltValueStr);
            }
        }

        /// <summary>
        /// Defaults to false; InitialCalibrationItems sets it from the "InsulationResistance" item.
        /// </summary>
        private bool _IsCheckInsulationResistance = false;
        public bool IsCheckInsulationResistance
        {
            get { return _IsCheckInsulationResistance; }
            set { SetPropertyValue(ref _IsCheckInsulationResistance, value, () => IsCheckInsulationResistance); }
        }
        private CalibrationRecordTestItemStatus _TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 绝缘电阻
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set
            {
                SetPropertyValue(ref _TestItemOfInsulationResistance, value, () => TestItemOfInsulationResistance, true);
            }
        }

        /// <summary>
        /// Built once on first access with the status of that time, then reused, so notes set on it
        /// stay with this instance.
        /// </summary>
        private TestResultItemWithBool _TestItemOfInsulationResistanceWithCode;
        public TestResultItemWithBool TestItemOfInsulationResistanceWithCode
        {
            get
            {
                if (_TestItemOfInsulationResistanceWithCode == null)
                {
                    _TestItemOfInsulationResistanceWithCode = new TestResultItemWithBool("InsulationResistance")
                    {
                        TestItemStatus = TestItemOfInsulationResistance
                    };
                }
                return _TestItemOfInsulationResistanceWithCode;
            }
        }

        /// <summary>
        /// Same rule as the appearance check, written as an equality test: NotCalibration is left
        /// alone, a Pass verdict gives Pass, every other verdict gives UnPass and false.
        /// </summary>
        public bool DoIsPassInsulationResistance()
        {
            if (TestItemOfInsulationResistance == CalibrationRecordTestItemStatus.NotCalibration)
                return true;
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

        /// <summary>
        /// Setter re-runs DoIsPassInsulationResistance only when the value changes. The
        /// InsulationResistanceValue setter also writes it.
        /// </summary>
        private CalibrationRecordTestItemStatus _IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 绝缘电阻是否合格
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassInsulationResistanceItem
        {
            get { return _IsPassInsulationResistanceItem; }
            set
            {
                if (SetPropertyValue(ref _IsPassInsulationResistanceItem, value, () => IsPassInsulationResistanceItem))
                    DoIsPassInsulationResistance();
            }
        }

        /// <summary>
        /// The default of 21 is above the threshold of 20 used by the setter, so a fresh record's
        /// resistance counts as passing.
        /// </summary>
        private double _InsulationResistanceValue = 21;
        /// <summary>
        /// 绝缘电阻值
        /// </summary>
        public double InsulationResistanceValue
        {
            get { return _InsulationResistanceValue; }
            set
            {
                // The verdict is derived before the value is stored. The threshold is exclusive:
                // 19.5 gives UnPass and 20 gives Pass. NaN leaves the existing verdict unchanged.
                if (!double.IsNaN(value))
                    IsPassInsulationResistanceItem = (value < 20) ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
                SetPropertyValue(ref _InsulationResistanceValue, value, () => InsulationResistanceValue);
            }
        }

        /// <summary>
        /// Defaults to false; InitialCalibrationItems sets it from the "InsulationStrength" item.
        /// </summary>
        private bool _IsCheckInsulationStrength = false;
        public bool IsCheckInsulationStrength
        {
            get { return _IsCheckInsulationStrength; }
            set { SetPropertyValue(ref _IsCheckInsulationStrength, value, () => IsCheckInsulationStrength); }
        }

        private CalibrationRecordTestItemStatus _TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 绝缘耐压
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfInsulationStrength
        {
            get { return _TestItemOfInsulationStrength; }
            set
            {
                SetPropertyValue(ref _TestItemOfInsulationStrength, value, () => TestItemOfInsulationStrength, true);
            }
        }

        /// <summary>
        /// Lazily built and cached, so ImportOtherItemTestData can copy a Note into it.
        /// </summary>
        private TestResultItemWithBool _TestItemOfInsulationStrengthWithCode;
        public TestResultItemWithBool TestItemOfInsulationStrengthWithCode
        {
            get
            {
                if (_TestItemOfInsulationStrengthWithCode == null)
                {
                    _TestItemOfInsulationStrengthWithCode = new TestResultItemWithBool("InsulationStrength")
                    {
                        TestItemStatus = TestItemOfInsulationStrength
                    };
                }
                return _TestItemOfInsulationStrengthWithCode;
            }
        }

        /// <summary>
        /// NotCalibration is left alone and returns true; otherwise the status follows
        /// IsPassInsulationStrengthItem, where only Pass counts as passing.
        /// </summary>
        public bool DoIsPassInsulationStrength()
        {
            if (TestItemOfInsulationStrength == CalibrationRecordTestItemStatus.NotCalibration)
                return true;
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

        /// <summary>
        /// Setter re-runs DoIsPassInsulationStrength only on a change.
        /// </summary>
        private CalibrationRecordTestItemStatus _IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 绝缘耐压是否合格
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassInsulationStrengthItem
        {
            get { return _IsPassInsulationStrengthItem; }
            set
            {
                if (SetPropertyValue(ref _IsPassInsulationStrengthItem, value, () => IsPassInsulationStrengthItem))
                    DoIsPassInsulationStrength();
            }
        }

        /// <summary>
        /// CalculateError evaluates the switch difference only while this is true and the profile
        /// checks switch values.
        /// </summary>
        private bool _IsCheckItemOfSwitch = false;
        /// <summary>
        /// 是否检测触点差
        /// </summary>
        public bool IsCheckItemOfSwitch
        {
            get { return _IsCheckItemOfSwitch; }
            set { SetPropertyValue(ref _IsCheckItemOfSwitch, value, () => IsCheckItemOfSwitch); }
        }
        /// <summary>
        /// Defaults to NotCalibration, which IsPass and GetIsDataCalcPass both accept, until
        /// InitialCalibrationItems or CalculateError changes it.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfSwitch = CalibrationRecordTestItemStatus.NotCalibration;
        /// <summary>
        /// 触点差
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfSwitch
        {
            get { return _TestItemOfSwitch; }
            set
            {
                SetPropertyValue(ref _TestItemOfSwitch, value, () => TestItemOfSwitch, true);
            }
        }

        /// <summary>
        /// Rebuilt on every get with the code "DifferentialGap" and the current TestItemOfSwitch.
        /// </summary>
        public TestResultItemWithBool TestItemOfSwitchWithCode
        {
            get
            {
                return new TestResultItemWithBool("DifferentialGap")
                {
                    TestItemStatus = TestItemOfSwitch
                };
            }
        }

        /// <summary>
        /// CalculateError evaluates set point deviation only while this is true and the profile
        /// checks switch values.
        /// </summary>
        private bool _IsCheckItemOfSetPoint = false;
        /// <summary>
        /// 是否检测设定点
        /// </summary>
        public bool IsCheckItemOfSetPoint
        {
            get { return _IsCheckItemOfSetPoint; }
            set { SetPropertyValue(ref _IsCheckItemOfSetPoint, value, () => IsCheckItemOfSetPoint); }
        }
        /// <summary>
        /// Defaults to NotCalibration; InitilizeProfile also sets it back to NotCalibration when
        /// switch checking is off.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfSetPoint = CalibrationRecordTestItemStatus.NotCalibration;
        /// <summary>
        /// 设定点
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfSetPoint
        {
            get { return _TestItemOfSetPoint; }
            set
            {
                SetPropertyValue(ref _TestItemOfSetPoint, value, () => TestItemOfSetPoint, true);
            }
        }

        /// <summary>
        /// Rebuilt on every get with the code "SetPointDeviation" and the current
        /// TestItemOfSetPoint.
        /// </summary>
        public TestResultItemWithBool TestItemOfSetPointWithCode
        {
            get
            {
                return new TestResultItemWithBool("SetPointDeviation")
                {
                    TestItemStatus = TestItemOfSetPoint
                };
            }
        }

        private bool _IsAllSwitchValueCalculatedValid = false;
        /// <summary>
        /// 是否所有触点值有效
        /// </summary>
        public bool IsAllSwitchValueCalculatedValid
        {
            get { return _IsAllSwitchValueCalculatedValid; }
            set { SetPropertyValue(ref _IsAllSwitchValueCalculatedValid, value, () => IsAllSwitchValueCalculatedValid); }
        }

        /// <summary>
        /// Unlike the repeatability values, this setter stores the number first and then rebuilds
        /// the string, rounded to UUTDecimalDigits. The string is still current before
        /// CalculateError formats its set point failure message.
        /// </summary>
        private double _MaxSetPointError;
        /// <summary>
        /// 设定点误差
        /// </summary>
        public double MaxSetPointError
        {
            get { return _MaxSetPointError; }
            set
            {
                SetPropertyValue(ref _MaxSetPointError, value, () => MaxSetPointError);
                if (Double.IsNaN(value))
                    MaxSetPointErrorStr = "";
                else
                    MaxSetPointErrorStr = DecimalDigitsRound.Round(value, UUTDecimalDigits);
            }
        }

        private string _MaxSetPointErrorStr;
        /// <summary>
        /// 设定点误差字符串
        /// </summary>
        public string MaxSetPointErrorStr
        {
            get { return _MaxSetPointErrorStr; }
            set { SetPropertyValue(ref _MaxSetPointErrorStr, value, () => MaxSetPointErrorStr); }
        }

        /// <summary>
        /// Also stores the number first and then its string rounded to UUTDecimalDigits;
        /// CalculateError picks the signed value with the largest magnitude.
        /// </summary>
        private double _MaxSwitchError;
        /// <summary>
        /// 触点差
        /// </summary>
        public double MaxSwitchError
        {
            get { return _MaxSwitchError; }
            set
            {
                SetPropertyValue(ref _MaxSwitchError, value, () => MaxSwitchError);
                if (Double.IsNaN(value))
                    MaxSwitchErrorStr = "";
                else
                    MaxSwitchErrorStr = DecimalDigitsRound.Round(value, UUTDecimalDigits);
            }
        }

        private string _MaxSwitchErrorStr;
        /// <summary>
        /// 触点差字符串
        /// </summary>
        public string MaxSwitchErrorStr
        {
            get { return _MaxSwitchErrorStr; }
            set { SetPropertyValue(ref _MaxSwitchErrorStr, value, () => MaxSwitchErrorStr); }
        }

        /// <summary>
        /// The string is a "±" prefix plus the value's default formatting, so 0.1 becomes "±0.1";
        /// NaN gives an empty string. CalculateError puts this string into the set point failure
        /// message.
        /// </summary>
        private double _ToleranceOfSetPoint;
        /// <summary>
        /// 设定点误差限
        /// </summary>
        public double ToleranceOfSetPoint
        {
            get { return _ToleranceOfSetPoint; }
            set
            {
                SetPropertyValue(ref _ToleranceOfSetPoint, value, () => ToleranceOfSetPoint);
                if (Double.IsNaN(value))
                    ToleranceOfSetPointStr = "";
                else
                    ToleranceOfSetPointStr = string.Format("±{0}", value);
            }
        }

        private string _ToleranceOfSetPointStr;
        /// <summary>
        /// 设定点误差用于计算的字符串
        /// </summary>
        public string ToleranceOfSetPointStr
        {
            get { return _ToleranceOfSetPointStr; }
            set { SetPropertyValue(ref _ToleranceOfSetPointStr, value, () => ToleranceOfSetPointStr); }
        }

        /// <summary>
        /// Formatted the same way as ToleranceOfSetPoint, as "±" plus the value.
        /// </summary>
        private double _ToleranceOfSwitch;
        /// <summary>
        /// 触点差误差限
        /// </summary>
        public double ToleranceOfSwitch
        {
            get { return _ToleranceOfSwitch; }
            set
            {
                SetPropertyValue(ref _ToleranceOfSwitch, value, () => ToleranceOfSwitch);
                if (Double.IsNaN(value))
                    ToleranceOfSwitchStr = "";
                else
                    ToleranceOfSwitchStr = string.Format("±{0}", value);
            }
        }

        private string _ToleranceOfSwitchStr;
        /// <summary>
        /// 触点差用于计算的字符串
        /// </summary>
        public string ToleranceOfSwitchStr
        {
            get { return _ToleranceOfSwitchStr; }
            set { SetPropertyValue(ref _ToleranceOfSwitchStr, value, () => ToleranceOfSwitchStr); }
        }
        #endregion

        #region 函数
        /// <summary>
        /// Turns the typed reference EMF strings of every reading cycle into numbers before
        /// validity checks and calculation.
        /// </summary>
        public override void AssignmentData()
        {
            if (SourceProcessData == null)
                return;
            foreach (Pro_MovingCoilIndicator_SetPointData tmpSingleDelta in SourceProcessData)
            {
                foreach (Pro_MovingCoilIndicator_SingleCyclePointData tmpCycleDelta in tmpSingleDelta.SetPointDataList)
                {
                    double value = double.NaN;
                    // An empty or unparsable string becomes NaN rather than keeping an old number,
                    // so a cleared field also clears its value.
                    if (double.TryParse(tmpCycleDelta.AscRefEMFValueStr, out value))
                        tmpCycleDelta.AscRefEMFValue = value;
                    else
                        tmpCycleDelta.AscRefEMFValue = double.NaN;
                    if (double.TryParse(tmpCycleDelta.DescRefEMFValueStr, out value))
                        tmpCycleDelta.DescRefEMFValue = value;
                    else
                        tmpCycleDelta.DescRefEMFValue = double.NaN;
                }
            }
            // Profile must be a Pro_MovingCoil_IndicatorCalibrationProfile here, since the as-cast
            // gives null for other types and the member access would then throw. Each switch point
            // parses its own strings.
            if ((Profile as Pro_MovingCoil_IndicatorCalibrationProfile).IsCheckSwitchValue)
            {
                // A null switch collection ends the method. The reading cycles above have already
                // been converted by then.
                if (SwitchProcessData == null)
                    return;
                foreach (ProSwitch_MovingCoilIndicator_SetPointData tmpSingleDelta in SwitchProcessData)
                {
                    tmpSingleDelta.AssignmentData();
                }
            }
        }

        /// <summary>
        /// The order matters. Clear resets the old data first, the digit counts are fixed at 3
        /// before InitilizeProfile and CalculateTolerance so the formatted strings use them, and
        /// then the collections and tolerances are rebuilt.
        /// </summary>
        public override void Initialize()
        {
            if (this.UUTInfo == null)
                return;
            Clear();
            UUTDecimalDigits = 3;
            ReferenceDecimalDigits = 3;
            InitilizeProfile(true);
            // Any exception from CalculateTolerance, for example from a Profile or UUTInfo of
            // another type, is discarded here, leaving the tolerances as they were; Calculate
            // calls it again without that catch.
            try
            {
                CalculateTolerance();
            }
            catch
            {
            }
        }

        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            // Rebuilding replaces both collections with new ones, so data entered into the old
            // point objects is dropped, not carried over.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            SourceProcessData = new ObservableCollection<Pro_SetPointData_Base>();
            SwitchProcessData = new ObservableCollection<ProSwitch_MovingCoilIndicator_SetPointData>();
            if (Profile != null && Profile.Points != null)
            {
                // For each profile point one set point object is built with Profile.Cycles cycle
                // entries. For example, 3 points and 2 cycles give 3 objects, each holding
                // CycleIndex 0 and 1, with SequenceNumber 1, 2 and 3 per point.
                for (int i = 0; i < Profile.Points.Count; i++)
                {
                    Pro_MovingCoilIndicator_SetPointData oSetPointData = new Pro_MovingCoilIndicator_SetPointData(this, Profile.Points[i]);
                    for (int j = 0; j < Profile.Cycles; j++)
                    {
                        Pro_MovingCoilIndicator_SingleCyclePointData oSingleCyclePoint = new Pro_MovingCoilIndicator_SingleCyclePointData(this);
                        oSingleCyclePoint.CycleIndex = j;
                        oSingleCyclePoint.SequenceNumber = i + 1;
                        oSingleCyclePoint.SetPoint = Profile.Points[i].SetPoint;
                        oSingleCyclePoint.CalibrationPoint = Profile.Points[i];
                        oSetPointData.SetPointDataList.Add(oSingleCyclePoint);
                    }
                    // The per-point initialization runs only after all of its cycles are added,
                    // and it receives the same flag that decides whether reference values are set
                    // up.
                    oSetPointData.InitilizeProfile(isInitilizeRefValue);
                    SourceProcessData.Add(oSetPointData);
                }
                // Set points are rounded on the profile's calibration points, and then the
                // collection gets its display sequence from SequencingService.
                Profile.RoundSetPoint(SourceProcessData.Select(t => t.CalibrationPoint));

                SequencingService.SetCollectionSequence(SourceProcessData);
            }

            if (Profile is Pro_MovingCoil_IndicatorCalibrationProfile)
            {
                Pro_MovingCoil_IndicatorCalibrationProfile tmpProfile = Profile as Pro_MovingCoil_IndicatorCalibrationProfile;

                if (tmpProfile.IsCheckSwitchValue)
                {
                    for (int i = 0; i < tmpProfile.SwitchPoints.Count; i++)
                    {
                        ProSwitch_MovingCoilIndicator_SetPointData oSetPointData = new ProSwitch_MovingCoilIndicator_SetPointData(this, tmpProfile.SwitchPoints[i]);
                        for (int j = 0; j < tmpProfile.SwitchCycle; j++)
                        {
                            ProSwitch_MovingCoilIndicator_SingleCyclePointData oSingleCyclePoint = new ProSwitch_MovingCoilIndicator_SingleCyclePointData(this);
                            oSingleCyclePoint.CycleIndex = j;
                            oSingleCyclePoint.SequenceNumber = i + 1;
                            oSingleCyclePoint.SetPoint = tmpProfile.SwitchPoints[i].SetPoint;
                            oSingleCyclePoint.CalibrationPoint = tmpProfile.SwitchPoints[i];
                            // Both stroke reference EMFs of every switch cycle start at the EMF of
                            // the point's temperature. This needs UUTInfo to be a
                            // Pro_MovingCoilIndicatorGaugeInfo.
                            oSingleCyclePoint.AscRefEMFValue = oSingleCyclePoint.DescRefEMFValue
                                = (this.UUTInfo as Pro_MovingCoilIndicatorGaugeInfo).TemperatureToEMF(tmpProfile.SwitchPoints[i].SetPoint);
                            oSetPointData.SetPointDataList.Add(oSingleCyclePoint);
                        }
                        // The point-level reference temperature and EMF are set only when
                        // isInitilizeRefValue is true; otherwise they keep whatever the switch
                        // point object holds.
                        if (isInitilizeRefValue)
                        {
                            oSetPointData.UUTRefValue = (tmpProfile.SwitchPoints[i].SetPoint);
                            oSetPointData.UUTRefElectricValue = (this.UUTInfo as Pro_MovingCoilIndicatorGaugeInfo).TemperatureToEMF(tmpProfile.SwitchPoints[i].SetPoint);
                        }
                        SwitchProcessData.Add(oSetPointData);
                    }
                    Profile.RoundSetPoint(SwitchProcessData.Select(t => t.CalibrationPoint));
                    SequencingService.SetCollectionSequence(SwitchProcessData);
                }
                else
                {
                    // With switch checking off, both switch items become NotCalibration, so IsPass
                    // and GetIsDataCalcPass ignore them. If Profile is another type, this whole
                    // block is skipped.
                    TestItemOfSwitch = CalibrationRecordTestItemStatus.NotCalibration;
                    TestItemOfSetPoint = CalibrationRecordTestItemStatus.NotCalibration;
                }
            }
        }

        public override void Clear()
        {
            // Resets the overall result and message, but keeps the point collections and only
            // clears the measured data inside each point.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;

            if (SourceProcessData != null)
            {
                foreach (Pro_MovingCoilIndicator_SetPointData tmpSingleDelta in SourceProcessData)
                {
                    tmpSingleDelta.ClearTestData();
                }
            }
            if (SwitchProcessData != null)
            {
                foreach (ProSwitch_MovingCoilIndicator_SetPointData tmpSingleDelta in SwitchProcessData)
                {
                    tmpSingleDelta.ClearTestData();
                }
            }
        }

        /// <summary>
        /// Both checks always run, even after the first fails, because IsValidSensorData also
        /// calculates each point it finds valid; a short-circuit would skip the switch check.
        /// </summary>
        public override bool IsValidData()
        {
            bool isValid = true;
            if (!IsValidSensorData())
                isValid = false;

            if (!IsValidSwitchData())
                isValid = false;

            return isValid;
        }

        /// <summary>
        /// Runs tolerances, then validity, then measured errors, then the JJG user-judged items,
        /// and finally the overall result. An invalid data set returns false before NoPassContent
        /// or TestResult change.
        /// </summary>
        public override bool Calculate()
        {
            if (!CalculateTolerance())
                return false;

            if (!IsValidData())
                return false;
            StringBuilder noPassContent = new StringBuilder();
            // Errors are computed unless both reading and hysteresis are NotCalibration. That skip
            // also covers the switch items, which are evaluated inside CalculateError.
            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration || TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                CalculateError(noPassContent);
            }
            if (IsJJGMode)
            {
                if (TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    // Each user-judged item is re-derived from its verdict here, and a localized
                    // failure line is added when the verdict is not Pass.
                    if (!DoAppearanceCheck())
                        noPassContent.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED"));
                }

                if (TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    if (!DoIsPassInsulationResistance())
                        noPassContent.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTEDRESUNQUALIFIED"));
                }

                if (TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    if (!DoIsPassInsulationStrength())
                        noPassContent.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSULATIONSTRENGTHUNQUALIFIED"));
                }

                if (TestItemOfTiltError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    if (!DoIsPassTiltError())
                        noPassContent.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_STABILITYUNQUALIFIED"));
                }
            }
            // The message is replaced only here, so a failed validity check above leaves the
            // previous NoPassContent.
            NoPassContent = noPassContent.ToString();
            // TestResult comes from IsPass over the whole status list, not only from the items
            // evaluated in this run.
            TestResult = IsPass();
            return TestResult == CalibrationRecordTestItemStatus.Pass;
        }

        public override CalibrationRecordTestItemStatus IsPass()
        {
            // Example: in non-JJG mode, reading Pass, hysteresis Pass, switch NotCalibration and
            // set point NotCalibration gives Pass; a single item still at InCalibration gives
            // UnPass.
            return TestItemStatusList.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration) ?
            CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
        }

        /// <summary>
        /// Returns the text built by the last successful Calculate, or the empty string set by
        /// Clear.
        /// </summary>
        public override string GetNoPassItem()
        {
            return NoPassContent;
        }

        /// <summary>
        /// Every point and cycle keeps a TestData reference, and this sets all of them back to this
        /// instance for both collections.
        /// </summary>
        public override void DataMapping()
        {
            if (SourceProcessData != null)
            {
                foreach (Pro_MovingCoilIndicator_SetPointData tmpSetPointDate in SourceProcessData)
                {
                    tmpSetPointDate.TestData = this;
                    foreach (Pro_MovingCoilIndicator_SingleCyclePointData tmpSinglePointData in tmpSetPointDate.SetPointDataList)
                        tmpSinglePointData.TestData = this;
                }
            }
            if (SwitchProcessData != null)
            {
                foreach (ProSwitch_MovingCoilIndicator_SetPointData tmpSetDelta in SwitchProcessData)
                {
                    tmpSetDelta.TestData = this;
                    foreach (ProSwitch_SingleCyclePointData_Base tmpSingle in tmpSetDelta.SetPointDataList)
                        tmpSingle.TestData = this;
                }
            }
        }

        /// <summary>
        /// Example: with LRV and URV EMFs of 0 and 10, the full range is 10. At FullScaleAccuracy
        /// 1.5, the reading tolerance is 10 * 1.5 / 100 = 0.15, hysteresis is 0.075, and
        /// repeatability is 10 * 0.4 / 100 = 0.04, all rounded to ReferenceDecimalDigits.
        /// </summary>
        public bool CalculateTolerance()
        {
            Pro_MovingCoilIndicatorGaugeInfo tmpUUTInfo = this.UUTInfo as Pro_MovingCoilIndicatorGaugeInfo;
            double LRVEMF = tmpUUTInfo.TemperatureToEMF(tmpUUTInfo.InputSignalLRV);
            double URVEMF = tmpUUTInfo.TemperatureToEMF(tmpUUTInfo.InputSignalURV);

            // The absolute difference makes the range positive even when the URV's EMF is below
            // the LRV's.
            double fullRangeEMF = Math.Abs(LRVEMF - URVEMF);
            ToleranceOfReading = DecimalDigitsRound.RoundDouble(fullRangeEMF * tmpUUTInfo.FullScaleAccuracy / 100.0, ReferenceDecimalDigits);
            ToleranceOfHysteresis = DecimalDigitsRound.RoundDouble(ToleranceOfReading / 2.0, ReferenceDecimalDigits);
            Pro_MovingCoilIndicatorGaugeInfo info = UUTInfo as Pro_MovingCoilIndicatorGaugeInfo;
            // Exact double comparison: only values stored as exactly 1.0 or 1.5 pick the fixed
            // repeatability percentages, and every other accuracy uses its own percentage.
            if (info.FullScaleAccuracy == 1.0)
            {
                ToleranceOfRepeat = DecimalDigitsRound.RoundDouble(fullRangeEMF * 0.25 / 100.0, ReferenceDecimalDigits);
            }
            else if (info.FullScaleAccuracy == 1.5)
            {
                ToleranceOfRepeat = DecimalDigitsRound.RoundDouble(fullRangeEMF * 0.4 / 100.0, ReferenceDecimalDigits);
            }
            else
            {
                ToleranceOfRepeat = DecimalDigitsRound.RoundDouble(fullRangeEMF * info.FullScaleAccuracy / 100.0, ReferenceDecimalDigits);
            }
            Pro_MovingCoil_IndicatorCalibrationProfile servoProfile = Profile as Pro_MovingCoil_IndicatorCalibrationProfile;
            // At accuracy 1.0 the switch tolerances are fixed: a range of 10 gives set point 0.1,
            // switch 0.05 and switch repeatability 0.03. For any other accuracy they come from the
            // profile's percentages, which needs Profile to be the moving-coil profile type.
            if (info.FullScaleAccuracy == 1.0)
            {
                ToleranceOfSetPoint = DecimalDigitsRound.RoundDouble(fullRangeEMF * 1.0 / 100.0, ReferenceDecimalDigits);
                ToleranceOfSwitch = DecimalDigitsRound.RoundDouble(fullRangeEMF * 0.5 / 100.0, ReferenceDecimalDigits);
                ToleranceOfSwitchRepeat = DecimalDigitsRound.RoundDouble(fullRangeEMF * 0.3 / 100.0, ReferenceDecimalDigits);
            }
            else
            {
                ToleranceOfSetPoint = DecimalDigitsRound.RoundDouble(fullRangeEMF * servoProfile.FullScaleAccuracyOfSetPoint / 100.0, ReferenceDecimalDigits);
                ToleranceOfSwitch = DecimalDigitsRound.RoundDouble(fullRangeEMF * servoProfile.FullScaleAccuracyOfSwitch / 100.0, ReferenceDecimalDigits);
                ToleranceOfSwitchRepeat = DecimalDigitsRound.RoundDouble(fullRangeEMF * servoProfile.FullScaleAccuracyOfRepeat / 100.0, ReferenceDecimalDigits);
            }
            // As written, the method returns true or throws, so the guard in Calculate only stops
            // on an exception.
            return true;
        }

        /// <summary>
        /// Computes each point's errors, keeps the signed worst value per item, compares it with
        /// the tolerance, sets the item status and appends a localized line to the given builder
        /// for each failure. IsAllValueCalculatedValid ends true only if every evaluated worst
        /// value is a number.
        /// </summary>
        public void CalculateError(StringBuilder NoPassContentStringBuilder)
        {
            if (!IsValidSensorData())
                return;
            foreach (Pro_MovingCoilIndicator_SetPointData tmpPoint in SourceProcessData)
            {
                tmpPoint.Calculate();
            }
            // The sequence is non-empty here because IsValidSensorData returned true. Example: a
            // max of 0.03 and a min of -0.05 give -0.05, since |0.03| is not greater than |-0.05|;
            // on equal magnitudes the minimum is kept.
            double maxTempReadingError = SourceProcessData.Max(t => (t as Pro_MovingCoilIndicator_SetPointData).MaxRefEMFError);
            double minTempReadingError = SourceProcessData.Min(t => (t as Pro_MovingCoilIndicator_SetPointData).MaxRefEMFError);
            MaxReadingError = Math.Abs(maxTempReadingError) > Math.Abs(minTempReadingError) ? maxTempReadingError : minTempReadingError;
            // The string is built before the failure message that uses it.
            MaxReadingErrorStr = DecimalDigitsRound.Round(MaxReadingError, ReferenceDecimalDigits);
            // The comparison is strict, so an error exactly equal to the tolerance passes.
            if (Math.Abs(MaxReadingError) > Math.Abs(ToleranceOfReading))
            {
                TestItemOfReadingError = CalibrationRecordTestItemStatus.UnPass;
                NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_MAXINVALIDINDICATEPOINT"),
                    ToleranceOfReading, MaxReadingErrorStr, (this.UUTInfo as Pro_MovingCoilIndicatorGaugeInfo).InputSignalElectricUnit));
            }
            else
            {
                TestItemOfReadingError = CalibrationRecordTestItemStatus.Pass;
            }
            // Starts the validity chain from the reading error; every later item can only clear it
            // through the &= steps.
            IsAllValueCalculatedValid = !double.IsNaN(MaxReadingError);

            List<double> readingEMFRepeatedValueList = new List<double>();
            if (IsCheckRepeatabilityError)
            {
                // Gathers the ascending repeat values of all points, then the descending ones, and
                // reduces them with PressureDataCalculator.GetAbsMaxValue; the comparison uses
                // absolute values.
                readingEMFRepeatedValueList = SourceProcessData.Select(t => (t as Pro_MovingCoilIndicator_SetPointData).AscEMFRepeatedValue).ToList();
                readingEMFRepeatedValueList.AddRange(SourceProcessData.Select(t => (t as Pro_MovingCoilIndicator_SetPointData).DescEMFRepeatedValue).ToList());
                MaxEMFRepeatedValue = PressureDataCalculator.GetAbsMaxValue(readingEMFRepeatedValueList);
                if (Math.Abs(MaxEMFRepeatedValue) > Math.Abs(ToleranceOfRepeat))
                {
                    TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.UnPass;
                    NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_MAXINDICATEREPEATVALUE"),
                        DecimalDigitsRound.Round(ToleranceOfReading, ReferenceDecimalDigits), ToleranceOfRepeatStr, MaxEMFRepeatedValueStr, (this.UUTInfo as Pro_MovingCoilIndicatorGaugeInfo).InputSignalElectricUnit));
                }
                else
                {
                    TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.Pass;
                }
                IsAllValueCalculatedValid &= !double.IsNaN(MaxEMFRepeatedValue);
            }

            // Hysteresis uses the same largest-magnitude selection and strict comparison as
            // reading error, against ToleranceOfHysteresis.
            if (IsCheckHysteresisError)
            {
                maxTempReadingError = SourceProcessData.Max(t => (t as Pro_MovingCoilIndicator_SetPointData).HysteresisError);
                minTempReadingError = SourceProcessData.Min(t => (t as Pro_MovingCoilIndicator_SetPointData).HysteresisError);
                MaxHysteresisError = Math.Abs(maxTempReadingError) > Math.Abs(minTempReadingError) ? maxTempReadingError : minTempReadingError;
                MaxHysteresisErrorStr = DecimalDigitsRound.Round(MaxHysteresisError, ReferenceDecimalDigits);
                if (Math.Abs(MaxHysteresisError) > Math.Abs(ToleranceOfHysteresis))
                {
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                    NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_MAXHYSTERESISPOINTERROR"),
                        ToleranceOfHysteresisStr, MaxHysteresisErrorStr, (this.UUTInfo as Pro_MovingCoilIndicatorGaugeInfo).InputSignalElectricUnit));
                }
                else
                {
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                }
                IsAllValueCalculatedValid &= !double.IsNaN(MaxHysteresisError);
            }

            Pro_MovingCoil_IndicatorCalibrationProfile tmpProfile = Profile as Pro_MovingCoil_IndicatorCalibrationProfile;
            if (tmpProfile.IsCheckSwitchValue)
            {
                // Each switch point calculates its own deviation, switch error and repeat values
                // before the worst values are taken. SwitchProcessData is non-empty here because
                // IsValidSwitchData passed in Calculate.
                foreach (ProSwitch_MovingCoilIndicator_SetPointData tmpPoint in SwitchProcessData)
                {
                    tmpPoint.Calculate();
                }

                if (IsCheckItemOfSetPoint)
                {
                    // Picks the signed set point deviation with the largest magnitude, in the same
                    // way as reading error; MaxSetPointErrorStr is refreshed by the setter before
                    // the message below.
                    maxTempReadingError = SwitchProcessData.Select(t => t.SetPointDeviation).Max();
                    minTempReadingError = SwitchProcessData.Select(t => t.SetPointDeviation).Min();
                    MaxSetPointError = Math.Abs(maxTempReadingError) > Math.Abs(minTempReadingError) ? maxTempReadingError : minTempReadingError;
                    if (Math.Abs(MaxSetPointError) > Math.Abs(ToleranceOfSetPoint))
                    {
                        TestItemOfSetPoint = CalibrationRecordTestItemStatus.UnPass;
                        NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRONEW_SETPOINT_UNQUALIFIED"),
                            ToleranceOfSetPointStr, MaxSetPointErrorStr, (this.UUTInfo as Pro_MovingCoilIndicatorGaugeInfo).InputSignalElectricUnit));
                    }
                    else
                    {
                        TestItemOfSetPoint = CalibrationRecordTestItemStatus.Pass;
                    }
                    IsAllValueCalculatedValid &= !double.IsNaN(MaxSetPointError);
                }

                if (IsCheckItemOfSwitch)
                {
                    // The worst switch error is chosen the same way; this failure message gets the
                    // numeric tolerance, while the set point message gets ToleranceOfSetPointStr.
                    maxTempReadingError = SwitchProcessData.Select(t => t.SwitchError).Max();
                    minTempReadingError = SwitchProcessData.Select(t => t.SwitchError).Min();
                    MaxSwitchError = Math.Abs(maxTempReadingError) > Math.Abs(minTempReadingError) ? maxTempReadingError : minTempReadingError;
                    if (Math.Abs(MaxSwitchError) > Math.Abs(ToleranceOfSwitch))
                    {
                        TestItemOfSwitch = CalibrationRecordTestItemStatus.UnPass;
                        NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRONEW_SWITCH_UNQUALIFIED"),
                            ToleranceOfSwitch, MaxSwitchErrorStr, (this.UUTInfo as Pro_MovingCoilIndicatorGaugeInfo).InputSignalElectricUnit));
                    }
                    else
                    {
                        TestItemOfSwitch = CalibrationRecordTestItemStatus.Pass;
                    }
                    IsAllValueCalculatedValid &= !double.IsNaN(MaxSwitchError);
                }

                if (IsCheckSwitchRepeatabilityError)
                {
                    List<double> switchEMFRepeatedValueList = SwitchProcessData.Select(t => t.AscSwitchValueRepeat).ToList();
                    switchEMFRepeatedValueList.AddRange(SwitchProcessData.Select(t => t.DescSwitchValueRepeat).ToList());
                    MaxEMFSwitchRepeatedValue = PressureDataCalculator.GetAbsMaxValue(switchEMFRepeatedValueList);
                    // Unlike set point and switch, the status changes only when it is not
                    // NotCalibration, although the worst value is always computed and still feeds
                    // IsAllValueCalculatedValid.
                    if (TestItemOfSwitchRepeatabilityError != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        if (Math.Abs(MaxEMFSwitchRepeatedValue) > Math.Abs(ToleranceOfSwitchRepeat))
                        {
                            TestItemOfSwitchRepeatabilityError = CalibrationRecordTestItemStatus.UnPass;
                            NoPassContentStringBuilder.AppendLine(
                                string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REPEATABILITYERRORPOINT"),
                                ToleranceOfSwitchRepeatStr, MaxEMFSwitchRepeatedValueStr, (this.UUTInfo as Pro_MovingCoilIndicatorGaugeInfo).InputSignalElectricUnit));
                        }
                        else
                        {
                            TestItemOfSwitchRepeatabilityError = CalibrationRecordTestItemStatus.Pass;
                        }
                    }
                    IsAllValueCalculatedValid &= !double.IsNaN(MaxEMFSwitchRepeatedValue);
                }
            }
        }

        /// <summary>
        /// Returns false at once for a missing or empty collection, or for any point without
        /// cycles. Once one cycle is invalid, isValid stays false, so no later point is calculated.
        /// For example, point 1 valid is calculated, point 2 invalid stops it, and point 3 is only
        /// checked.
        /// </summary>
        public bool IsValidSensorData()
        {
            bool isValid = true;
            if (SourceProcessData == null || SourceProcessData.Count == 0)
                return false;
            foreach (Pro_MovingCoilIndicator_SetPointData tmpSetPointDelta in SourceProcessData)
            {
                if (tmpSetPointDelta.SetPointDataList == null || tmpSetPointDelta.SetPointDataList.Count == 0)
                    return false;
                foreach (Pro_MovingCoilIndicator_SingleCyclePointData tmpCycleDelta in tmpSetPointDelta.SetPointDataList)
                {
                    if (!tmpCycleDelta.ValidData())
                    {
                        isValid = false;
                    }
                }
                if (isValid)
                {
                    // A valid point is calculated and its pass state is set against
                    // ToleranceOfReading, so this check also refreshes point results as a side
                    // effect.
                    tmpSetPointDelta.Calculate();
                    tmpSetPointDelta.GetThisSetPointIsPassed(ToleranceOfReading);
                }
            }

            return isValid;
        }

        public bool IsValidSwitchData()
        {
            bool isValid = true;

            // Reports valid when the profile does not check switch values, so reading data alone
            // can decide IsValidData.
            if (!(Profile as Pro_MovingCoil_IndicatorCalibrationProfile).IsCheckSwitchValue)
                return isValid;

            if (SwitchProcessData == null || SwitchProcessData.Count == 0)
                return false;

            // Every switch point is checked without stopping early, and no point is calculated
            // here.
            foreach (ProSwitch_MovingCoilIndicator_SetPointData tmpSetPointDelta in SwitchProcessData)
            {
                if (!tmpSetPointDelta.ValidData())
                    isValid = false;
            }
            return isValid;
        }

        public override bool GetIsDataCalcPass()
        {
            // Only reading error, set point and switch are considered, and InCalibration is
            // accepted too. A record still being calibrated can pass here while IsPass reports
            // UnPass.
            bool IsCalcPass = (new List<CalibrationRecordTestItemStatus> { TestItemOfReadingError, TestItemOfSetPoint, TestItemOfSwitch }).All(b =>
                (b == CalibrationRecordTestItemStatus.Pass) || (b == CalibrationRecordTestItemStatus.NotCalibration) || (b == CalibrationRecordTestItemStatus.InCalibration));
            return IsCalcPass;
        }

        /// <summary>
        /// 获取检测结果中各点偏差
        /// </summary>
        /// <param name="testData"></param>
        /// <returns></returns>
        public static ObservableCollection<ChartPoint> GetChartPointList(Pro_JJG186_1997_TestData testData)
        {
            // Builds chart points from the first cycle of each set point: ascending errors in
            // point order, then descending errors in reverse order. For example, three points give
            // up to six entries, up 1, 2, 3 and then down 3, 2, 1. NaN errors are skipped, and a
            // null or empty source gives an empty collection.
            ObservableCollection<ChartPoint> ErrorList = new ObservableCollection<ChartPoint>();
            if (testData != null && testData.SourceProcessData != null && testData.SourceProcessData.Count > 0)
            {
                for (int i = 0; i < testData.SourceProcessData.Count; i++)
                {
                    if (testData.SourceProcessData[i].SetPointDataList != null && testData.SourceProcessData[i].SetPointDataList.Count > 0)
                    {
                        Pro_MovingCoilIndicator_SingleCyclePointData poin = testData.SourceProcessData[i].DataCycle1 as Pro_MovingCoilIndicator_SingleCyclePointData;
                        if (poin != null)
                        {
                            if (!double.IsNaN(poin.AscReadingError))
                            {
                                ChartPoint AscRead = new ChartPoint();
                                AscRead.SetPoint = poin.SetPoint;
                                AscRead.Error = poin.AscReadingError;
                                AscRead.ErrorPercent = poin.AscReadingErrorPercent;
                                AscRead.Tolerance = testData.ToleranceOfReading;
                                AscRead.DecimalDigits = testData.UUTDecimalDigits;
                                AscRead.Stroke = Stroke.Up;
                                ErrorList.Add(AscRead);
                            }
                        }
                    }
                }

                // The reverse walk makes the descending stroke run back from the highest index, so
                // the chart draws one continuous loop.
                for (int i = testData.SourceProcessData.Count - 1; i > -1; i--)
                {
                    if (testData.SourceProcessData[i].SetPointDataList != null && testData.SourceProcessData[i].SetPointDataList.Count > 0)
                    {
                        Pro_MovingCoilIndicator_SingleCyclePointData poin = testData.SourceProcessData[i].DataCycle1 as Pro_MovingCoilIndicator_SingleCyclePointData;
                        if (poin != null)
                        {
                            if (!double.IsNaN(poin.DescReadingError))
                            {
                                ChartPoint DescRead = new ChartPoint();
                                DescRead.SetPoint = poin.SetPoint;
                                DescRead.Error = poin.DescReadingError;
                                DescRead.ErrorPercent = poin.DescReadingErrorPencent;
                                DescRead.Tolerance = testData.ToleranceOfReading;
                                DescRead.DecimalDigits = testData.UUTDecimalDigits;
                                DescRead.Stroke = Stroke.Down;
                                ErrorList.Add(DescRead);
                            }
                        }
                    }
                }
            }
            return ErrorList;
        }

        /// <summary>
        /// 填充未录入的数据
        /// </summary>
        public override void PaddingTestData()
        {
            // Fills only empty reference strings. The fill value is the first cycle's ascending
            // reference EMF string when the first list entry has one, otherwise the set point's
            // UUT reference string.
            if (SourceProcessData != null)
            {
                foreach (Pro_MovingCoilIndicator_SetPointData setpoint in SourceProcessData)
                {
                    if (setpoint == null)
                        continue;
                    Pro_MovingCoilIndicator_SingleCyclePointData datacycle1 = setpoint.DataCycle1 as Pro_MovingCoilIndicator_SingleCyclePointData;
                    string value = setpoint.UUTRefMEFValueStr;
                    // Example: if the first cycle reads "1.234", every empty ascending and
                    // descending field of that point becomes "1.234"; if it is empty, they take
                    // UUTRefMEFValueStr instead.
                    if (!String.IsNullOrEmpty(setpoint.SetPointDataList.Select(t => (t as Pro_MovingCoilIndicator_SingleCyclePointData).AscRefEMFValueStr).FirstOrDefault()))
                        value = datacycle1.AscRefEMFValueStr;
                    foreach (Pro_MovingCoilIndicator_SingleCyclePointData cp in setpoint.SetPointDataList)
                    {
                        if (String.IsNullOrEmpty(cp.AscRefEMFValueStr))
                            cp.AscRefEMFValueStr = value;
                        if (String.IsNullOrEmpty(cp.DescRefEMFValueStr))
                            cp.DescRefEMFValueStr = value;
                    }
                    foreach (Pro_MovingCoilIndicator_SingleCyclePointData cp in setpoint.SetPointDataList)
                    {
                        // Each cycle's collecting flags are set to true and then to false, so both
                        // end false after passing through true.
                        cp.IsAscCollecting = cp.IsDescCollecting = true;
                        cp.IsAscCollecting = cp.IsDescCollecting = false;
                    }
                }
            }
            // Switch points fill two groups in the same way: the plain reference EMF strings, and
            // the switch EMF strings, which have their own fallback from the first cycle's
            // ascending switch string.
            if (SwitchProcessData != null)
            {
                foreach (ProSwitch_MovingCoilIndicator_SetPointData setpoint in SwitchProcessData)
                {
                    if (setpoint == null)
                        continue;
                    ProSwitch_MovingCoilIndicator_SingleCyclePointData datacycle1 = setpoint.DataCycle1 as ProSwitch_MovingCoilIndicator_SingleCyclePointData;
                    string value = setpoint.UUTRefElectricValueStr;
                    string switch_value = setpoint.UUTRefElectricValueStr;
                    if (!String.IsNullOrEmpty(setpoint.SetPointDataList.Select(t => (t as ProSwitch_MovingCoilIndicator_SingleCyclePointData).AscRefEMFValueStr).FirstOrDefault()))
                        value = datacycle1.AscRefEMFValueStr;
                    if (!String.IsNullOrEmpty(setpoint.SetPointDataList.Select(t => (t as ProSwitch_MovingCoilIndicator_SingleCyclePointData).AscRefSwitchEMFValueStr).FirstOrDefault()))
                        switch_value = datacycle1.AscRefSwitchEMFValueStr;
                    foreach (ProSwitch_MovingCoilIndicator_SingleCyclePointData cp in setpoint.SetPointDataList)
                    {
                        if (String.IsNullOrEmpty(cp.AscRefEMFValueStr))
                            cp.AscRefEMFValueStr = value;
                        if (String.IsNullOrEmpty(cp.DescRefEMFValueStr))
                            cp.DescRefEMFValueStr = value;
                        if (String.IsNullOrEmpty(cp.AscRefSwitchEMFValueStr))
                            cp.AscRefSwitchEMFValueStr = switch_value;
                        if (String.IsNullOrEmpty(cp.DescRefSwitchEMFValueStr))
                            cp.DescRefSwitchEMFValueStr = switch_value;
                    }
                }
            }
        }

        /// <summary>
        /// 获取单个设定点的误差限
        /// </summary>
        /// <param name="spData"></param>
        /// <returns></returns>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            // This type has no per-point tolerance and always returns NaN.
            return double.NaN;
        }

        /// <summary>
        /// Intentionally empty: no per-point setup happens here for this type.
        /// </summary>
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
        }

        /// <summary>
        /// 检查单个设定点的数据的采集状态，完成状态
        /// </summary>
        /// <returns></returns>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            // Always reports valid; validity is checked over whole collections by
            // IsValidSensorData and IsValidSwitchData.
            return true;
        }

        /// <summary>
        /// 计算单个设定点
        /// </summary>
        /// <param name="spData"></param>
        /// <returns></returns>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            // Always returns true without calculating; points are calculated in IsValidSensorData
            // and CalculateError.
            return true;
        }
        #endregion

        /// <summary>
        /// 获取校准项小数位数
        /// </summary>
        /// <returns></returns>
        public int GetDecimalDigitsByLengthAndRange()
        {
            // Returns 2 whatever the range or length, while Initialize sets the UUT and reference
            // digit counts to 3.
            return 2;
        }
    }
}
