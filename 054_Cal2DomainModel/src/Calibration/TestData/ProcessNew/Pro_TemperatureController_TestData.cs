/*
 * Holds and evaluates the calibration results of a temperature controller under test: set-point
 * readings, the reading-error verdict and, when IsJJGMode is on, the appearance,
 * insulation-resistance and insulation-strength checks. Initialize builds one set-point entry per
 * profile point, each with Profile.Cycles cycle entries. AssignmentData parses the typed readings
 * into numbers. Calculate computes the tolerance, validates and evaluates each set point, then
 * folds the item statuses into TestResult and a failure text in NoPassContent. Each check pairs a
 * selection property with a result status: setting the selection reruns the matching Do... method,
 * and each result setter mirrors its value into a lazily created TestResultItemWithBool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows ;
using System.Collections.ObjectModel;
using Cal2.Core.Services;
using Cal2.Util;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2Chart;
using Cal2Chart.Helper;

namespace Cal2.DomainModel.Calibration.TestData.ProcessNew
{
    [Serializable()]
    public class Pro_TemperatureController_TestData : Pro_TestDataBase
    {
        #region ctor
        /// <summary>
        /// Initialize only does work when UUTInfo is set; if UUTInfo is null when this runs,
        /// Initialize returns at once, so no set-point data or tolerance is prepared.
        /// </summary>
        public Pro_TemperatureController_TestData()
        {
            Initialize();
        }
        /// <summary>
        /// Initialize runs after the base constructor and reads UUTInfo and Profile to build the
        /// set points and compute the tolerance.
        /// </summary>
        public Pro_TemperatureController_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            Initialize();
        }
        #endregion
        #region 错误显示
        public string ReadingErrorResultMessage { get; set; }
        public string HysteresisErrorResultMessage { get; set; }
        #endregion 
        #region TestDataBase 成员

        /// <summary>
        /// Builds a new list on each read. IsPass checks every entry, so in IsJJGMode all four
        /// items decide the overall verdict; otherwise only the reading error does.
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                if (IsJJGMode )
                {
                    return new List<CalibrationRecordTestItemStatus>()
                {
                     TestItemOfReadingError,
                    TestItemOfAppearanceCheck ,
                    TestItemOfInsulationResistance ,
                    TestItemOfInsulationStrength 
                 };
                }
                else
                {
                    return new List<CalibrationRecordTestItemStatus>()
                {
                     TestItemOfReadingError
                 };
                }
            }
        }
        /// <summary>
        /// Lists the checks judged by selection rather than by measured data; the list is empty
        /// outside IsJJGMode, where those checks take no part in the result.
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> VisualTestItemStatusList
        {
            get
            {
                if (IsJJGMode)
                {
                    return new List<CalibrationRecordTestItemStatus>()
                {
                    TestItemOfAppearanceCheck ,
                    TestItemOfInsulationResistance ,
                    TestItemOfInsulationStrength 
                 };
                }
                else
                {
                    return new List<CalibrationRecordTestItemStatus>();
                }
            }
        }
        /// <summary>
        /// Passing false keeps any Pass or UnPass already recorded for an enabled check, so
        /// reloading existing results does not reset them.
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            InitialCalibrationItems(false, calItemsSetting);
        }
        /// <summary>
        /// Applies the configured calibration items, matched by Code, to the three selection-based
        /// checks; an item missing from calItemsSetting leaves its check unchanged. Outside
        /// IsJJGMode nothing happens, including the reading-error reset below.
        /// </summary>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            if (!IsJJGMode) return;
            CalibrationItem calibrationItemConfig = null;
            //外观检查
            calibrationItemConfig = calItemsSetting.Where(t => t.Code == "AppearanceCheck").FirstOrDefault();
            if (calibrationItemConfig != null)
            {
                // A configured InCalibration status enables the check; any other status disables
                // it and becomes the item's result.
                if (calibrationItemConfig.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckApperance = true;
                    // && binds tighter than ||, so this reads isNew || (status is neither Pass nor
                    // UnPass); e.g. with isNew false an existing UnPass is kept, while
                    // InCalibration is replaced by Pass.
                    if (isNew || TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.Pass && TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.UnPass)
                    {
                        TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass  ;
                        // The selection is set after the status. If the selection changes, its
                        // setter reruns DoAppearanceCheck, which again yields Pass.
                        IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
                    }
                }
                else
                {
                    IsCheckApperance = false;
                    // The disabled check takes the configured status itself, e.g. NotCalibration,
                    // which DoAppearanceCheck leaves untouched and IsPass counts as passing.
                    TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Parse(calibrationItemConfig.SelectedStatus.StatusID);
                }
            }
            //读数误差
            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            // Together with the line above, the reading error is always enabled and reset to
            // InCalibration, whatever calItemsSetting says. IsPass reports UnPass until Calculate
            // replaces that status.
            IsCheckReadingError = true;

            // Insulation resistance follows the same rules as the appearance check. Here the
            // selection is set first, and its setter may rerun DoIsPassInsulationResistance before
            // the status is set to Pass.
            calibrationItemConfig = calItemsSetting.Where(t => t.Code == "InsulationResistance").FirstOrDefault();
            if (calibrationItemConfig != null)
            {
                if (calibrationItemConfig.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckInsulationResistance = true;
                    if (isNew || TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.Pass    && TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.UnPass)
                    {
                        IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
                        TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass   ;
                    }
                }
                else
                {
                    IsCheckInsulationResistance = false;
                    TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Parse(calibrationItemConfig.SelectedStatus.StatusID);
                }
            }

            // Insulation strength uses the same enable, default and copy rules as insulation
            // resistance.
            calibrationItemConfig = calItemsSetting.Where(t => t.Code == "InsulationStrength").FirstOrDefault();
            if (calibrationItemConfig != null)
            {
                if (calibrationItemConfig.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckInsulationStrength = true;
                    if (isNew || TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.Pass && TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.UnPass)
                    {
                        IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.Pass;
                        TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Pass   ;
                    }
                }
                else
                {
                    IsCheckInsulationStrength = false;
                    TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Parse(calibrationItemConfig.SelectedStatus.StatusID);
                }
            }
        }
        /// <summary>
        /// Copies the selection-based results and notes from another temperature-controller record;
        /// null or any other type is ignored, as is everything outside IsJJGMode. The assignments
        /// go through setters, so they can rerun the Do... checks.
        /// </summary>
        public override void ImportOtherItemTestData(TestDataBase testdata)
        {
            if (!IsJJGMode) return;
            if (testdata != null)
            {
                Pro_TemperatureController_TestData testData = testdata as Pro_TemperatureController_TestData;
                if (testData != null)
                {
                    //自定义的数据属性赋值 
                    //外观检查 
                    IsPassFirstItem = testData.IsPassFirstItem;
                    TestItemOfAppearanceCheckWithCode.Note = testData.TestItemOfAppearanceCheckWithCode.Note;
                    IsPassInsulationStrengthItem = testData.IsPassInsulationStrengthItem;
                    TestItemOfInsulationStrengthWithCode.Note = testData.TestItemOfInsulationStrengthWithCode.Note;
                    // The resistance selection is not copied directly: assigning the value makes
                    // its setter derive IsPassInsulationResistanceItem from the threshold of 20,
                    // unless the value is NaN.
                    InsulationResistanceValue = testData.InsulationResistanceValue;
                    InsulationResistanceValue = testData.InsulationResistanceValue;
                    TestItemOfInsulationResistanceWithCode.Note = testData.TestItemOfInsulationResistanceWithCode.Note;
                }
            }
        }

        #endregion
        #region 外观检查

        bool _IsCheckApperance = false;
        public bool IsCheckApperance
        {
            get { return _IsCheckApperance; }
            set { SetPropertyValue(ref _IsCheckApperance, value, "IsCheckApperance"); }
        }
        /// <summary>
        /// Starts as Pass; the matching WithCode item is only created on first access and then
        /// copies this status.
        /// </summary>
        CalibrationRecordTestItemStatus _TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
        public CalibrationRecordTestItemStatus TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            // Mirrors each assignment into the WithCode item, creating that item if needed, so
            // both hold the same status when set through here.
            set
            {
                SetPropertyValue(ref _TestItemOfAppearanceCheck, value, "TestItemOfAppearanceCheck", true);
                TestItemOfAppearanceCheckWithCode.TestItemStatus = value;
            }
        }
        TestResultItemWithBool _TestItemOfAppearanceCheckWithCode;
        /// <summary>
        /// Created lazily with the code AppearanceCheck and the current status. Calculate uses it
        /// for the failure text, and ImportOtherItemTestData uses its Note.
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheckWithCode
        {
            get
            {
                if (_TestItemOfAppearanceCheckWithCode==null)
                {
                    _TestItemOfAppearanceCheckWithCode = new TestResultItemWithBool("AppearanceCheck") { TestItemStatus = this.TestItemOfAppearanceCheck };
                }
                return _TestItemOfAppearanceCheckWithCode;
            }
        }
        /// <summary>
        /// 处理外观检查项
        /// </summary>
        public bool DoAppearanceCheck()
        {
            // NotCalibration means the check is excluded: the method reports success without
            // touching the status. Otherwise the selection decides, and anything but Pass in
            // IsPassFirstItem, e.g. UnPass or InCalibration, turns the result into UnPass and
            // returns false.
            if (TestItemOfAppearanceCheck ==CalibrationRecordTestItemStatus.NotCalibration )
            {
                return true;
            }
            else
            {
                if (IsPassFirstItem != CalibrationRecordTestItemStatus.Pass )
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
        }
        /// <summary>
        /// 绑定检查项目
        /// </summary>
        CalibrationRecordTestItemStatus _IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Selection for the appearance check. The setter reruns DoAppearanceCheck only when
        /// SetPropertyValue reports a change, so assigning the same value leaves the result as it
        /// is.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassFirstItem
        {
            get { return _IsPassFirstItem; }
            set { if (SetPropertyValue(ref _IsPassFirstItem, value, "IsPassFirstItem"))  DoAppearanceCheck(); }
        }
        #endregion

        /// <summary>
        /// 误差满度
        /// </summary>
        double _FullError;

        /// <summary>
        /// Reading error at the highest set point, set by CalculateError; FullErrorStr holds the
        /// same value rounded to UUTDecimalDigits.
        /// </summary>
        public double FullError
        {
            get { return _FullError; }
            set { SetPropertyValue(ref _FullError, value, "FullError"); }
        }
        string _FullErrorStr;
        /// <summary>
        /// 误差满度
        /// </summary>
        public string FullErrorStr
        {
            get { return _FullErrorStr; }
            set { SetPropertyValue(ref _FullErrorStr, value, "FullErrorStr"); }
        }
        /// <summary>
        /// 误差零值
        /// </summary>
        double _ZeroError;

        /// <summary>
        /// Reading error at the lowest set point, set by CalculateError; ZeroErrorStr holds its
        /// rounded text.
        /// </summary>
        public double ZeroError
        {
            get { return _ZeroError; }
            set { SetPropertyValue(ref _ZeroError, value, "ZeroError"); }
        }
        string _ZeroErrorStr;
        /// <summary>
        /// 误差零值
        /// </summary>
        public string ZeroErrorStr
        {
            get { return _ZeroErrorStr; }
            set { SetPropertyValue(ref _ZeroErrorStr, value, "ZeroErrorStr"); }
        }
        #region 绝缘电阻
        /// <summary>
        /// 处理绝缘电阻
        /// </summary>
        public bool DoIsPassInsulationResistance()
        {
            // Same rule as DoAppearanceCheck: NotCalibration is skipped and returns true;
            // otherwise only a Pass selection keeps the item passing.
            if (TestItemOfInsulationResistance  == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            else
            {
                if (IsPassInsulationResistanceItem == CalibrationRecordTestItemStatus.Pass)
                {
                    TestItemOfInsulationResistance  = CalibrationRecordTestItemStatus.Pass;
                    return true;
                }
                else
                {
                    TestItemOfInsulationResistance  = CalibrationRecordTestItemStatus.UnPass;
                    return false;
                }
            }
        } 
        #region 是否处理 绝缘电阻
        bool _IsCheckInsulationResistance = false;
        public bool IsCheckInsulationResistance
        {
            get { return _IsCheckInsulationResistance; }
            set { SetPropertyValue(ref _IsCheckInsulationResistance, value, "IsCheckInsulationResistance"); }
        }
        #endregion

        /// <summary>
        /// 是否通过绝缘检查 最终结果
        /// </summary>
        CalibrationRecordTestItemStatus _TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Final insulation-resistance verdict, kept separate from the selection below. It starts
        /// as Pass and is mirrored into its WithCode item on each set.
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set
            {
                SetPropertyValue(ref _TestItemOfInsulationResistance, value, "TestItemOfInsulationResistance", true);
                TestItemOfInsulationResistanceWithCode.TestItemStatus = value;
                //绑定ItemStatus到withcode
            }
        }
        TestResultItemWithBool _TestItemOfInsulationResistanceWithCode;
        /// <summary>
        /// Created on first access with the code InsulationResistance and the current status.
        /// </summary>
        public TestResultItemWithBool TestItemOfInsulationResistanceWithCode
        {
            get
            {
                if (_TestItemOfInsulationResistanceWithCode == null)
                {
                    _TestItemOfInsulationResistanceWithCode = new TestResultItemWithBool("InsulationResistance") { TestItemStatus = this.TestItemOfInsulationResistance };
                }
                return _TestItemOfInsulationResistanceWithCode;
            }
        }
        /// <summary>
        /// 是否通过绝缘检查 界面选择绑定
        /// </summary>
        CalibrationRecordTestItemStatus _IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Holds either the selection or the verdict derived from InsulationResistanceValue. A
        /// change reruns DoIsPassInsulationResistance, which writes the final status.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassInsulationResistanceItem
        {
            get { return _IsPassInsulationResistanceItem; }
            set { if (SetPropertyValue(ref _IsPassInsulationResistanceItem, value, "IsPassInsulationResistanceItem"))  DoIsPassInsulationResistance(); }
        }
        /// <summary>
        /// 绝缘电阻绑定
        /// </summary>
        double _InsulationResistanceValue = 21;
        /// <summary>
        /// Measured insulation resistance. The default of 21 is above the threshold, so a fresh
        /// record starts as passing.
        /// </summary>
        public double InsulationResistanceValue
        {
            get { return _InsulationResistanceValue; }
            set
            {
                // The selection is derived before the value is stored: below 20 gives UnPass, 20
                // or more gives Pass. E.g. 19.9 gives UnPass, and the final status then becomes
                // UnPass unless the item is NotCalibration. NaN leaves the current selection as it
                // is.
                if (!double.IsNaN(value)) IsPassInsulationResistanceItem = value < 20 ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
                SetPropertyValue(ref _InsulationResistanceValue, value, "InsulationResistanceValue");
            }
        }
        #endregion
        #region 绝缘防护
        /// <summary>
        /// 处理绝缘防护
        /// </summary>
        public bool DoIsPassInsulationStrength()
        {
            // Mirror of DoIsPassInsulationResistance for insulation strength, which has no
            // measured value and depends on the selection alone.
            if (TestItemOfInsulationStrength  == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            else
            {
                if (IsPassInsulationStrengthItem == CalibrationRecordTestItemStatus.Pass)
                {
                    TestItemOfInsulationStrength  = CalibrationRecordTestItemStatus.Pass;
                    return true;
                }
                else
                {
                    TestItemOfInsulationStrength  = CalibrationRecordTestItemStatus.UnPass;
                    return false;
                }
            }
        } 
        #region 是否处理 绝缘防护
        bool _IsCheckInsulationStrength = false;
        public bool IsCheckInsulationStrength
        {
            get { return _IsCheckInsulationStrength; }
            set { SetPropertyValue(ref _IsCheckInsulationStrength, value, "IsCheckInsulationStrength"); }
        }
        #endregion

        /// <summary>
        /// 是否通过绝缘检查 最终结果
        /// </summary>
        CalibrationRecordTestItemStatus _TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// Final insulation-strength verdict; each set also updates the WithCode item.
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfInsulationStrength
        {
            get { return _TestItemOfInsulationStrength; }
            set
            {
                SetPropertyValue(ref _TestItemOfInsulationStrength, value, "TestItemOfInsulationStrength", true);
                TestItemOfInsulationStrengthWithCode.TestItemStatus = value;
            }
        }
        TestResultItemWithBool _TestItemOfInsulationStrengthWithCode;
        /// <summary>
        /// Created on first access with the code InsulationStrength and the current status.
        /// </summary>
        public TestResultItemWithBool TestItemOfInsulationStrengthWithCode
        {
            get
            {
                if (_TestItemOfInsulationStrengthWithCode == null)
                {
                    _TestItemOfInsulationStrengthWithCode = new TestResultItemWithBool("InsulationStrength") { TestItemStatus = this.TestItemOfInsulationStrength };
                }
                return _TestItemOfInsulationStrengthWithCode;
            }
        }
        /// <summary>
        /// 是否通过绝缘检查 界面选择绑定
        /// </summary>
        CalibrationRecordTestItemStatus _IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// A change reruns DoIsPassInsulationStrength, which writes the final status.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassInsulationStrengthItem
        {
            get { return _IsPassInsulationStrengthItem; }
            set { if (SetPropertyValue(ref _IsPassInsulationStrengthItem, value, "IsPassInsulationStrengthItem"))  DoIsPassInsulationStrength(); }
        }

        #endregion
        /// <summary>
        /// 源数据附予任务计算数据
        /// </summary>
        public override void AssignmentData()
        {
            // Parses each cycle's typed ascending and descending readings into AscUUTValue and
            // DescUUTValue. Text that does not parse, including empty text, becomes NaN, and
            // Double.TryParse here uses the current culture's number format. The foreach casts
            // each entry, so each must be of the temperature-controller types.
            if (SourceProcessData == null) return;
            foreach (Pro_TemperatureController_SetPointData setPointData in SourceProcessData)
            {
                foreach (Pro_TemperatureController_SingleCyclePointData cycleData in setPointData.SetPointDataList)
                {
                    double val = Double.NaN;
                    if (Double.TryParse(cycleData.AscUUTValueStr, out val)) cycleData.AscUUTValue = val;
                    else cycleData.AscUUTValue = Double.NaN;
                    if (Double.TryParse(cycleData.DescUUTValueStr, out val)) cycleData.DescUUTValue = val;
                    else cycleData.DescUUTValue = Double.NaN;
                }
            }
        }

        #region Property 

        #region Override
        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            if (UUTInfo == null) return;
            // Clear runs before the set points are rebuilt. It resets TestResult, NoPassContent
            // and the previous collection's readings.
            Clear();
            Pro_TemperatureControllerInfo uutinfo = UUTInfo as Pro_TemperatureControllerInfo;
            // The digit count comes from the resolution and drives the rounding of errors in
            // CalculateError and of the chart points.
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uutinfo.Resolution);
            ReferenceDecimalDigits = uutinfo.ReferenceDecimalDigits;
            // Rebuilds SourceProcessData from the profile through the InitilizeProfile overload.
            InitilizeProfile();

            // Any exception from the tolerance calculation is discarded, leaving
            // ToleranceOfReading at its earlier value; Calculate runs the calculation again.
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
            // The whole set-point collection is replaced, so any readings already entered are
            // dropped.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            #region 初始化源数据和返回数据
            SourceProcessData = new ObservableCollection<Pro_SetPointData_Base>();
            Pro_TemperatureControllerCalibrationProfile prof = Profile as Pro_TemperatureControllerCalibrationProfile;
            if (prof != null)
            {
                if (prof.Points != null)
                {
                    // One set point per profile point, each with Profile.Cycles cycle entries
                    // numbered from 1. E.g. 3 points and 2 cycles give SequenceNumber 1 to 3, each
                    // with CycleIndex 1 and 2. With zero cycles the lists stay empty, and
                    // IsValidSensorData later rejects them.
                    for (int i = 0; i < Profile.Points.Count; i++)
                    {
                        Pro_TemperatureController_SetPointData point = new Pro_TemperatureController_SetPointData(this, Profile.Points[i]);
                        for (int j = 0; j < Profile.Cycles; j++)
                        {
                            Pro_TemperatureController_SingleCyclePointData cyclePoint = new Pro_TemperatureController_SingleCyclePointData(this);
                            cyclePoint.CycleIndex = j + 1;
                            cyclePoint.SequenceNumber = i + 1;
                            cyclePoint.SetPoint = Profile.Points[i].SetPoint;
                            cyclePoint.CalibrationPoint = Profile.Points[i];
                            point.SetPointDataList.Add(cyclePoint);
                        }
                        // Each set point finishes its own setup only after all its cycles have
                        // been added.
                        point.InitilizeProfile(isInitilizeRefValue);
                        SourceProcessData.Add(point);
                    }
                    // Rounding and sequencing run once all set points exist, over each one's
                    // calibration point.
                    Profile.RoundSetPoint(SourceProcessData.Select(t => t.CalibrationPoint));
                    SequencingService.SetCollectionSequence(SourceProcessData);
                }
            }
            #endregion
        }

        /// <summary>
        /// Resets the verdict and failure text and has each set point clear its readings; the
        /// collection itself stays.
        /// </summary>
        public override void Clear()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            if (SourceProcessData != null)
            {
                foreach (Pro_TemperatureController_SetPointData calData in SourceProcessData)
                {
                    calData.ClearTestData();
                }
            }
        }
        /// <summary>
        /// 检验数据合法性
        /// </summary>
        /// <returns></returns>
        public override bool IsValidData()
        {
            // Validity is the sensor-data check alone, which also evaluates each valid set point
            // as a side effect.
            bool canSave = true;
            if (!IsValidSensorData()) canSave = false;

            return canSave;
        }
        /// <summary>
        /// Order matters: the tolerance comes first because validation and CalculateError pass
        /// ToleranceOfReading to each set point. If validation fails, the method returns false
        /// before TestResult or NoPassContent are updated.
        /// </summary>
        public override bool Calculate()
        {
            if (!CalculateTolerance()) return false;
            if (!IsValidData()) return false;

            StringBuilder NoPassContentStringBuilder = new StringBuilder();
            // A NotCalibration reading error is neither evaluated nor reported, and IsPass then
            // counts it as passing.
            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                CalculateError(NoPassContentStringBuilder);
            }
            #region JJG
            //外观
            if (IsJJGMode)
            {
                // Each check whose verdict is not NotCalibration is re-derived from its selection.
                // A failure appends a localized line naming the item, followed by its additional
                // note.
                if (TestItemOfAppearanceCheck!= CalibrationRecordTestItemStatus.NotCalibration)
                {
                    if (!DoAppearanceCheck())
                    {
                        NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED_WITHTEXT"), this.GetCalItemSettingTxt(this.TestItemOfAppearanceCheckWithCode, true)) + TestItemOfAppearanceCheckWithCode.AdditionalNote);
                    }
                }
                if (TestItemOfInsulationResistance !=CalibrationRecordTestItemStatus.NotCalibration)
                {
                    if (!DoIsPassInsulationResistance())
                    {
                        NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTEDRESUNQUALIFIED_WITHTEXT"), this.GetCalItemSettingTxt(this.TestItemOfInsulationResistanceWithCode, true)) + TestItemOfInsulationResistanceWithCode.AdditionalNote);
                    }
                }
                if (TestItemOfInsulationStrength  != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    if (!DoIsPassInsulationStrength())
                    {
                        NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSULATIONSTRENGTHUNQUALIFIED_WITHTEXT"), this.GetCalItemSettingTxt(this.TestItemOfInsulationStrengthWithCode, true)) + TestItemOfInsulationStrengthWithCode.AdditionalNote);
                    }
                }
            }
            #endregion 
            // TestResult comes from IsPass over all listed statuses, not only from the checks run
            // here.
            NoPassContent = NoPassContentStringBuilder.ToString();
            TestResult = IsPass();
            return TestResult == CalibrationRecordTestItemStatus.Pass;
        }
        public override Cal2.MetrologyBase.CalibrationRecordTestItemStatus IsPass()
        {
            // Pass only when every status is Pass or NotCalibration; InCalibration counts as
            // failing. E.g. reading Pass, appearance NotCalibration, resistance Pass and strength
            // UnPass give UnPass.
            return TestItemStatusList.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration) ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
        }
        public override string GetNoPassItem()
        {
            // Returns the text built by the last Calculate; it is empty after Clear.
            return NoPassContent;
        }
        /// <summary>
        /// 数据映射
        /// </summary>
        public override void DataMapping()
        {
            // Points each set point and each cycle entry back at this instance through its
            // TestData reference.
            if (SourceProcessData != null)
            {
                foreach (Pro_TemperatureController_SetPointData pdata in SourceProcessData)
                {
                    pdata.TestData = this;
                    foreach (Pro_TemperatureController_SingleCyclePointData  sdata in pdata.SetPointDataList)
                        sdata.TestData = this;
                }
            }
        }
        #endregion

        /// <summary>
        /// 计算测试允差
        /// </summary>
        public bool CalculateTolerance()
        {
            // Tolerance of the reading error from the unit's accuracy. FullSpan takes a percent of
            // the input span: 0.5 with a range of 0 to 400 gives |0.5 × 400 / 100| = 2. FixedValue
            // takes the absolute accuracy, and any other type keeps the accuracy with its sign.
            // Always returns true.
            Pro_TemperatureControllerInfo uutinfo = UUTInfo as Pro_TemperatureControllerInfo;
            if (uutinfo.ToleranceType == AccuracyType.FullSpan)
            {
                ToleranceOfReading = Math.Abs(uutinfo.FullScaleAccuracy * (uutinfo.InputSignalURV - uutinfo.InputSignalLRV) / 100);
            }
            else if (uutinfo.ToleranceType == AccuracyType.FixedValue)
            {
                ToleranceOfReading = Math.Abs(uutinfo.FullScaleAccuracy);
            }
            else
            {
                ToleranceOfReading = uutinfo.FullScaleAccuracy;
            }
            return true;
        }

        #region Method：计算温控器误差
        public void CalculateError(StringBuilder NoPassContentStringBuilder)
        {
            // Does nothing when the data is invalid, leaving TestItemOfReadingError and the stored
            // errors as they were. Validation already evaluates the set points; the loop below
            // evaluates them again, and that result is the one used.
            if (!IsValidSensorData()) return;
            {
                foreach (Pro_TemperatureController_SetPointData spData in SourceProcessData)
                {
                    spData.Calculate();
                    spData.GetThisSetPintMaxValueError(UUTDecimalDigits);
                    spData.GetThisPointMaxValueErrorPercent();

                    spData.GetThisSetPointMaxHysteresisError(UUTDecimalDigits);
                    spData.GetThisSetPointIsPassed(ToleranceOfReading);
                }
                //获取绝对值最大的误差
                double MaxValue = SourceProcessData.Max(t => t.UUTValueError );
                double MinValue = SourceProcessData.Min(t => t.UUTValueError );
                // The error with the largest magnitude keeps its sign, and on equal magnitudes the
                // minimum wins. E.g. errors 0.3, -0.5 and 0.1 give max 0.3 and min -0.5, so
                // MaxReadingError is -0.5.
                if (Math.Abs(MaxValue) > Math.Abs(MinValue))
                {
                    MaxReadingError = MaxValue;
                }
                else
                {
                    MaxReadingError = MinValue;
                }
                MaxReadingErrorStr=DecimalDigitsRound.Round(MaxReadingError,UUTDecimalDigits );
                // Zero and full errors come from the lowest and highest SetPoint. Among equal set
                // points the first in the collection is taken, because OrderBy is stable.
                ZeroError = SourceProcessData.OrderBy(s => s.SetPoint).First().UUTValueError ;
                ZeroErrorStr = DecimalDigitsRound.Round(ZeroError, UUTDecimalDigits);
                FullError = SourceProcessData.OrderByDescending (s => s.SetPoint).First().UUTValueError ;
                FullErrorStr = DecimalDigitsRound.Round(FullError, UUTDecimalDigits);
                // The data counts as valid when the rounded maximum error produced some text.
                if (! string.IsNullOrEmpty(MaxReadingErrorStr))
                {
                    IsAllValueCalculatedValid = true;
                }
                else
                {
                    IsAllValueCalculatedValid = false;
                }
                if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    // Only exceeding the tolerance fails: with a tolerance of 2, an error of -2
                    // passes and -2.1 fails. The failure line carries the rounded tolerance, the
                    // rounded error and the input unit.
                    if (Math.Abs(MaxReadingError) > Math.Abs(ToleranceOfReading))
                    {
                        IsReadingErrorPass = false;
                        TestItemOfReadingError = CalibrationRecordTestItemStatus.UnPass;
                        NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_MAXINVALIDINDICATEPOINT"), DecimalDigitsRound.Round(ToleranceOfReading, UUTDecimalDigits), MaxReadingErrorStr, (this.UUTInfo as Pro_TemperatureControllerInfo).InputSignalUnit.Display));
                    }
                    else
                    {
                        IsReadingErrorPass = true;
                        TestItemOfReadingError = CalibrationRecordTestItemStatus.Pass;
                    }
                }
            }
        }
        /// <summary>
        /// 验证源数据是否合法
        /// </summary>
        /// <returns></returns>
        public bool IsValidSensorData()
        {
            bool passFlag = true;
            // An empty collection, or a set point without cycle entries, fails at once, and later
            // set points are not looked at.
            if (SourceProcessData == null || SourceProcessData.Count == 0) return false;
            foreach (Pro_TemperatureController_SetPointData calData in SourceProcessData)
            {
                if (calData.SetPointDataList == null || calData.SetPointDataList.Count == 0) return false;
                foreach (Pro_TemperatureController_SingleCyclePointData sensorData in calData.SetPointDataList)
                {
                    // Every cycle entry is checked, but passFlag never resets. Once one set point
                    // fails, the set points after it are still checked but no longer evaluated.
                    if (!sensorData.ValidData())
                    {
                        passFlag = false; 
                    }
                }
                if (passFlag)
                {
                    // Per-set-point evaluation order: its own Calculate, then the maximum reading
                    // error, its percent, the maximum hysteresis error, and the pass decision
                    // against ToleranceOfReading.
                    calData.Calculate();
                    calData.GetThisSetPintMaxValueError(UUTDecimalDigits);
                    calData.GetThisPointMaxValueErrorPercent();

                    calData.GetThisSetPointMaxHysteresisError(UUTDecimalDigits);
                    calData.GetThisSetPointIsPassed(ToleranceOfReading);
                }
            }
            return passFlag;
        }
        #endregion
         #region Method :Calculate all data return
        public override bool GetIsDataCalcPass()
        {
            // Looks at the reading error alone and, unlike IsPass, also accepts InCalibration, so
            // data not yet calculated does not count as failing here.
            bool isDataCalcPass = new List<CalibrationRecordTestItemStatus>() { TestItemOfReadingError }.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration || b == CalibrationRecordTestItemStatus.InCalibration);

            return isDataCalcPass;
        }
        #endregion
        #region Method: 获取用于曲线的数据集
        /// <summary>
        /// 获取用于曲线的数据集
        /// </summary>
        /// <param name="testData"></param>
        public static ObservableCollection<ChartPoint> GetChartPointList(Pro_TemperatureController_TestData testData)
        {
            // Builds the chart from the first cycle only: ascending errors in collection order
            // marked Up, then descending errors in reverse order marked Down. E.g. set points A,
            // B, C give A up, B up, C up, C down, B down, A down. NaN errors and missing first
            // cycles are skipped, and every point carries the same tolerance and digits.
            ObservableCollection<ChartPoint> ChartPointList = new ObservableCollection<ChartPoint>();
            if (testData != null)
            {
                if (testData.SourceProcessData != null && testData.SourceProcessData.Count > 0)
                {
                    for (int setindex = 0; setindex < testData.SourceProcessData.Count; setindex++)
                    {
                        if(testData.SourceProcessData [setindex].SetPointDataList !=null && testData.SourceProcessData [setindex].SetPointDataList.Count >0)
                        {
                            Pro_TemperatureController_SingleCyclePointData tc=testData.SourceProcessData [setindex].DataCycle1 as Pro_TemperatureController_SingleCyclePointData ;
                            if (tc != null)
                            {
                                if (!double .IsNaN (tc .AscReadingError ))
                                {
                                    ChartPoint chartpoint = new ChartPoint();
                                    chartpoint.SetPoint = tc.SetPoint;
                                    chartpoint.Error =tc.AscReadingError;
                                    chartpoint.ErrorPercent = tc.AscReadingErrorPercent;
                                    chartpoint.Tolerance = testData.ToleranceOfReading;
                                    chartpoint.DecimalDigits = testData.UUTDecimalDigits;
                                    chartpoint.Stroke = Stroke.Up ;
                                    ChartPointList.Add(chartpoint);
                                }
                            }
                        }
                    }

                    // The loop runs in reverse so the descending stroke goes from the last set
                    // point back to the first.
                    for (int setindex = testData.SourceProcessData.Count - 1; setindex > -1; setindex--)
                    {
                        if(testData.SourceProcessData [setindex].SetPointDataList !=null && testData.SourceProcessData [setindex].SetPointDataList.Count >0)
                        {
                            Pro_TemperatureController_SingleCyclePointData tc=testData.SourceProcessData [setindex].DataCycle1 as Pro_TemperatureController_SingleCyclePointData ;
                            if (tc != null)
                            {
                                if (!double .IsNaN (tc .DescReadingError ))
                                {
                                    ChartPoint chartpoint =  new ChartPoint();
                                    chartpoint.SetPoint = tc.SetPoint;
                                    chartpoint.Error =tc.DescReadingError ;
                                    chartpoint.ErrorPercent = tc.DescReadingErrorPencent;
                                    chartpoint.Tolerance = testData.ToleranceOfReading;
                                    chartpoint.DecimalDigits = testData.UUTDecimalDigits;
                                    chartpoint.Stroke = Stroke.Down ;
                                    ChartPointList.Add(chartpoint);
                                }
                            }
                        }
                    }
                }
            }
            return ChartPointList;
        }
        #endregion
        
        #region 丰满测试数据
        public override void PaddingTestData()
        {
            // Fills in missing readings so every cycle has data; it works on the reading strings
            // except when cycle 1 has no reading at all.
            if (SourceProcessData == null) return;
            foreach (Pro_SetPointData_Base spData in SourceProcessData)
            {
                Pro_TemperatureController_SetPointData tempData = spData as Pro_TemperatureController_SetPointData;
                if (tempData.DataCycle1 != null)
                {
                    Pro_TemperatureController_SingleCyclePointData data1 = tempData.DataCycle1 as Pro_TemperatureController_SingleCyclePointData;
                    // Cycle 1: an ascending reading overwrites the descending one, or else a
                    // descending reading is copied to the ascending side. With neither, both
                    // numeric values are set to the set point and the strings stay empty.
                    if (!string.IsNullOrEmpty(data1.AscUUTValueStr))
                    {
                        data1.DescUUTValueStr = data1.AscUUTValueStr;
                    }
                    else if (!string.IsNullOrEmpty(data1.DescUUTValueStr))
                    {
                        if (string.IsNullOrEmpty(data1.AscUUTValueStr)) data1.AscUUTValueStr = data1.DescUUTValueStr;
                    }
                    else
                    {
                        data1.AscUUTValue = data1.DescUUTValue = data1.SetPoint;
                    }
                }
                // Cycles 2 and 3 take whichever of cycle 1's strings are non-empty; after the step
                // above these are equal when either was present. Only strings change here; within
                // this class, AssignmentData parses them into AscUUTValue and DescUUTValue.
                if (tempData.DataCycle2 != null)
                {
                    Pro_TemperatureController_SingleCyclePointData data1 = tempData.DataCycle1 as Pro_TemperatureController_SingleCyclePointData;
                    Pro_TemperatureController_SingleCyclePointData data2 = tempData.DataCycle2 as Pro_TemperatureController_SingleCyclePointData;
                    if (!string.IsNullOrEmpty(data1.AscUUTValueStr))
                    {
                        data2.AscUUTValueStr = data1.AscUUTValueStr;
                    }
                    if (!string.IsNullOrEmpty(data1.DescUUTValueStr))
                    {
                        data2.DescUUTValueStr = data1.DescUUTValueStr;
                    }
                }

                if (tempData.DataCycle3 != null)
                {
                    Pro_TemperatureController_SingleCyclePointData data1 = tempData.DataCycle1 as Pro_TemperatureController_SingleCyclePointData;
                    Pro_TemperatureController_SingleCyclePointData data3 = tempData.DataCycle3 as Pro_TemperatureController_SingleCyclePointData;
                    if (!string.IsNullOrEmpty(data1.AscUUTValueStr))
                    {
                        data3.AscUUTValueStr = data1.AscUUTValueStr;
                    }
                    if (!string.IsNullOrEmpty(data1.DescUUTValueStr))
                    {
                        data3.DescUUTValueStr = data1.DescUUTValueStr;
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// The per-set-point hooks do nothing in this class: the single tolerance is NaN, setup is
        /// empty, and validation and calculation report true. The collection-wide methods above do
        /// that work instead.
        /// </summary>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            return double.NaN;
        }

        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
        }

        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            return true;
        }

        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            return true;
        }
        #endregion
    }
}
