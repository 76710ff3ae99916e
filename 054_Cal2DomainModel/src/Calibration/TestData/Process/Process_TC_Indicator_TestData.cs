/*
 * Holds one calibration record for an indicator that is tested over a profile of set points and
 * several cycles, and grades it. InitilizeProfile builds a grid of set-point rows, each with one
 * entry per cycle; AssignmentData turns the entered strings into numbers; Calculate then runs
 * CalculateTolerance, CalculateError and, when IsJJG617 is set, the appearance and insulation
 * checks, and IsPass combines the item statuses into TestResult. The check items share state
 * through their setters: changing a sub-item status re-runs its Do... method, which rewrites the
 * item result. GetChartPointList reads the computed first-cycle errors to draw the up and down
 * strokes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Core.Services;
using System.ComponentModel.DataAnnotations.Schema;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Util;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Device.Interfaces;
using System.Windows.Data;
using Cal2.Wpf.Helpers;
using Cal2Chart.Helper;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.TestData.Process
{
    [Serializable]
    public class Process_TC_Indicator_TestData : TestDataBase
    {
        /// <summary>
        /// One row per profile point, each holding one entry per cycle. This is the only collection
        /// field kept when the object is serialized; the binding, grouped-view and selected-item
        /// fields below are each marked NonSerialized.
        /// </summary>
        ObservableCollection<TCIndicator_SetPointData> _SourceProcessData;
        [NonSerialized]
        ObservableCollection<ProcessDataTabItem> _BindingProcessData;
        [NonSerialized]
        ListCollectionView _GroupedTestDataList;
        [NonSerialized]
        ProcessDataTabItem _SelectedCycleItem;
        /// <summary>
        /// Each double below pairs with a display string: CalculateTolerance fills the tolerance
        /// pair and CalculateError fills the others, rounding the strings to UUTDecimalDigits.
        /// </summary>
        double _MaxHysterisisError;
        string _MaxHysterisisErrorStr;
        double _FullError;
        string _FullErrorStr;
        double _ZeroError;
        string _ZeroErrorStr;
        double _MaxReadingError;
        string _MaxReadingErrorStr;
        double _ToleranceOfBase;
        string _ToleranceOfBaseStr;
        /// <summary>
        /// Initialize returns at once while UUTInfo is null, so an instance made this way gets no
        /// set-point rows until Initialize or InitilizeProfile runs with UUTInfo set.
        /// </summary>
        public Process_TC_Indicator_TestData() { Initialize(); }
        /// <summary>
        /// The base constructor runs first, so UUTInfo and Profile are in place when Initialize
        /// builds the rows; UUTInfo must be a TCIndicatorGaugeInfo, because Initialize reads its
        /// Resolution through that cast.
        /// </summary>
        public Process_TC_Indicator_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            Initialize();
        }

        #region 不良数据提示
        public string ReadingErrorResultMessage { get; set; }
        public string HysteresisErrorResultMessage { get; set; }

        #endregion 

        #region JJG617

        /// <summary>
        /// A plain field with no change notification. It widens TestItemStatusList and
        /// VisualTestItemStatusList, and it gates InitialCalibrationItems, ImportOtherItemTestData
        /// and the three extra checks in Calculate.
        /// </summary>
        private bool _IsJJG617 = false;
        public bool IsJJG617
        {
            get { return _IsJJG617; }
            set { _IsJJG617 = value; }
        }

        /// <summary>
        /// 获取所有被检项目
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                // IsPass grades only this list. TestItemOfHysteresisError is absent in both
                // branches, so the hysteresis status never changes TestResult.
                if (IsJJG617)
                {
                    return new List<CalibrationRecordTestItemStatus>() { TestItemOfBaseError, TestItemOfAppearanceCheck,TestItemOfInsulationResistance,TestItemOfInsulationStrength };
                }
                else
                {
                    return new List<CalibrationRecordTestItemStatus>() { TestItemOfBaseError };
                }
            }
        }

        /// <summary>
        /// 目视本身被检项目
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> VisualTestItemStatusList
        {
            get
            {
                // Without IsJJG617 the list is empty, and the three check statuses take no part in
                // grading.
                if (IsJJG617)
                {
                    return new List<CalibrationRecordTestItemStatus>() { TestItemOfAppearanceCheck, TestItemOfInsulationResistance, TestItemOfInsulationStrength };
                }
                else
                {
                    return new List<CalibrationRecordTestItemStatus>() { };
                }
            }
        }

        /// <summary>
        /// 初始化被检项目
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationItem> calItemsSetting)
        {
            // Passes isNew as false, so items that already hold a Pass or UnPass result keep it.
            InitialCalibrationItems(false, calItemsSetting);
        }

        /// <summary>
        /// 初始化被检项目
        /// </summary>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationItem> calItemsSetting)
        {
            // Without IsJJG617 nothing is touched, and the check flags keep their field defaults:
            // IsCheckApperance true, the two insulation flags false.
            if (!IsJJG617)
                return;
            CalibrationRecordTestItemStatus TestItemStatus = CalibrationRecordTestItemStatus.Unknown;
            Cal2.DomainModel.TestConfiguration.CalibrationItem calItem = null;

            //外观检查
            calItem = calItemsSetting.Where(t => t.Code == "AppearanceCheck").FirstOrDefault();
            // The item is found by its code string and only the first match is used. If no setting
            // has this code, the appearance flag and results stay as they are.
            if (calItem != null)
            {
                // An InCalibration setting means the item is to be tested. Any other setting
                // status, for example NotCalibration, is copied into the result through Parse, and
                // the item is unchecked.
                if (calItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckApperance = true;
                    if (isNew || (TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.Pass && TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.UnPass))
                    {
                        // The result is set before the sub-items so that it is no longer
                        // NotCalibration when they change. Each sub-item change re-runs
                        // DoAppearanceCheck over all five, and only three are reset here, so a
                        // Fourth or Fifth item still at UnPass turns the result back to UnPass.
                        TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                        IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
                        IsPassSecondItem = CalibrationRecordTestItemStatus.Pass;
                        IsPassThirdItem = CalibrationRecordTestItemStatus.Pass;
                    }
                }
                else
                {
                    IsCheckApperance = false;
                    TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Parse(calItem.SelectedStatus.StatusID);
                }
            }

            //绝缘电阻
            calItem = calItemsSetting.Where(t => t.Code == "InsulationResistance").FirstOrDefault();
            if (calItem !=null)
            {
                if (calItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckInsulationResistance = true;
                    if (isNew || (TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.Pass && TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.UnPass))
                    {
                        // The sub-item is set first. If the result is NotCalibration, the
                        // DoIsPassInsulationResistance call that this triggers leaves the result
                        // alone, so the next line sets Pass directly. InsulationResistanceValue is
                        // not reset.
                        IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
                        TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
                    }
                }
                else
                {
                    IsCheckInsulationResistance = false;
                    TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Parse(calItem.SelectedStatus.StatusID);
                }
            }

            //绝缘强度
            calItem = calItemsSetting.Where(t => t.Code == "InsulationStrength").FirstOrDefault();
            if (calItem !=null)
            {
                if (calItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckInsulationStrength = true;
                    if (isNew || (TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.Pass && TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.UnPass))
                    {
                        // Same order as the resistance block: the sub-item change may regrade
                        // through DoIsPassInsulationStrength, and the result is then forced to
                        // Pass.
                        IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.Pass;
                        TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Pass;
                    }
                }
                else
                {
                    IsCheckInsulationStrength = false;
                    TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Parse(calItem.SelectedStatus.StatusID);
                }
            }
            
        }

        /// <summary>
        /// 引入其它被检项目
        /// </summary>
        public override void ImportOtherItemTestData(TestDataBase testdata)
        {
            // Runs only with IsJJG617, and only when testdata is a Process_TC_Indicator_TestData;
            // any other argument, including null, is ignored without error.
            if (!IsJJG617)
                return;
            if (testdata != null)
            {
                Process_TC_Indicator_TestData newTestData = testdata as Process_TC_Indicator_TestData;
                if (newTestData != null)
                {
                    // Each copy goes through a setter and regrades at once. While the five
                    // sub-items arrive one by one, the appearance result can pass through
                    // intermediate values, and it is final only after the fifth is copied.
                    IsPassFirstItem = newTestData.IsPassFirstItem;
                    IsPassSecondItem = newTestData.IsPassSecondItem;
                    IsPassThirdItem = newTestData.IsPassThirdItem;
                    IsPassFourthItem = newTestData.IsPassFourthItem;
                    IsPassFifthItem = newTestData.IsPassFifthItem;
                    IsPassInsulationStrengthItem = newTestData.IsPassInsulationStrengthItem;
                    // The resistance sub-item is not copied itself. The value setter derives it
                    // again from the number: 15 gives UnPass, 25 gives Pass, and NaN leaves the
                    // current status.
                    InsulationResistanceValue = newTestData.InsulationResistanceValue;
                }
            }
        }

        #region 外观、基本误差检查项
        /// <summary>
        /// Defaults to true, while both insulation flags default to false.
        /// </summary>
        bool _IsCheckApperance = true;
        /// <summary>
        /// 是否校准外观精度检查项
        /// </summary>
        public bool IsCheckApperance
        {
            get { return _IsCheckApperance; }
            set 
            {
                SetPropertyValue(ref _IsCheckApperance, value, "IsCheckApperance");
            }
        }

        CalibrationRecordTestItemStatus _TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 外观精度检查项评定结果
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set { SetPropertyValue(ref _TestItemOfAppearanceCheck, value, "TestItemOfAppearanceCheck", true); }
        }
        /// <summary>
        /// Builds a new wrapper on every get. It carries the same "AppearanceCheck" code that
        /// InitialCalibrationItems looks up in the settings.
        /// </summary>
        public Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithBool TestItemOfAppearanceCheckWithCode
        {
            get
            {
                return new Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithBool("AppearanceCheck") { TestItemStatus = TestItemOfAppearanceCheck };
            }
        }
        /// <summary>
        /// 进行外观精度检查
        /// </summary>
        /// <returns></returns>
        public bool DoAppearanceCheck()
        {
            // A NotCalibration result is left untouched and counts as passing. Otherwise only five
            // Pass sub-items give Pass; any other value in any of them, InCalibration or Unknown
            // included, gives UnPass, so four Pass and one InCalibration grades UnPass.
            if (TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            if (IsPassFirstItem == CalibrationRecordTestItemStatus.Pass
                && IsPassSecondItem == CalibrationRecordTestItemStatus.Pass
                && IsPassThirdItem == CalibrationRecordTestItemStatus.Pass
                && IsPassFourthItem == CalibrationRecordTestItemStatus.Pass
                && IsPassFifthItem == CalibrationRecordTestItemStatus.Pass)
            {
                TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                return true;
            }
            else
            {
                TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.UnPass;
                return false;
            }
        }

        /// <summary>
        /// All five sub-items start at Pass, so a fresh record grades its appearance as Pass until
        /// a sub-item changes.
        /// </summary>
        CalibrationRecordTestItemStatus _IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 外观检查：面板文字、符号、标志是否清晰、正确
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassFirstItem
        {
            get { return _IsPassFirstItem; }
            set
            {
                // The regrade runs only when SetPropertyValue returns true. The setters of the
                // other four sub-items follow the same pattern.
                if (SetPropertyValue(ref _IsPassFirstItem, value, "IsPassFirstItem"))
                    DoAppearanceCheck();
            }
        }

        CalibrationRecordTestItemStatus _IsPassSecondItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 外观检查：产品名称、型号和制造厂名是否完整
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassSecondItem
        {
            get { return _IsPassSecondItem; }
            set
            {
                if (SetPropertyValue(ref _IsPassSecondItem, value, "IsPassSecondItem"))
                    DoAppearanceCheck();
            }
        }

        CalibrationRecordTestItemStatus _IsPassThirdItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 外观检查：指针是否卡针，是否与刻度盘相碰或松动
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassThirdItem
        {
            get { return _IsPassThirdItem; }
            set
            {
                if (SetPropertyValue(ref _IsPassThirdItem, value, "IsPassThirdItem"))
                    DoAppearanceCheck();
            }
        }

        CalibrationRecordTestItemStatus _IsPassFourthItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 外观检查：端子与按键等附件是否松动、破损
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassFourthItem
        {
            get { return _IsPassFourthItem; }
            set
            {
                if (SetPropertyValue(ref _IsPassFourthItem, value, "IsPassFourthItem"))
                    DoAppearanceCheck();
            }
        }

        CalibrationRecordTestItemStatus _IsPassFifthItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 外观检查：指针校准器是否完好
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassFifthItem
        {
            get { return _IsPassFifthItem; }
            set
            {
                if (SetPropertyValue(ref _IsPassFifthItem, value, "IsPassFifthItem"))
                    DoAppearanceCheck();
            }
        } 
        #endregion

        #region 绝缘电阻检查项
        bool _IsCheckInsulationResistance = false;
        /// <summary>
        /// 是否校准绝缘电阻
        /// </summary>
        public bool IsCheckInsulationResistance
        {
            get { return _IsCheckInsulationResistance; }
            set
            {
                SetPropertyValue(ref _IsCheckInsulationResistance, value, "IsCheckInsulationResistance");
            }
        }

        CalibrationRecordTestItemStatus _TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 绝缘电阻评定结果
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set { SetPropertyValue(ref _TestItemOfInsulationResistance, value, "TestItemOfInsulationResistance", true); }
        }
        public Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithBool TestItemOfInsulationResistanceWithCode
        {
            get 
            {
                return new Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithBool("InsulationResistance") { TestItemStatus = TestItemOfInsulationResistance }; 
            }
        }
        /// <summary>
        /// 绝缘电阻评定
        /// </summary>
        /// <returns></returns>
        public bool DoIsPassInsulationResistance()
        {
            // Same rule as DoAppearanceCheck but with a single sub-item: NotCalibration returns
            // true unchanged, Pass gives Pass, and any other status gives UnPass.
            if (TestItemOfInsulationResistance == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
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
        /// Normally driven by InsulationResistanceValue, whose setter writes this status before it
        /// stores the number.
        /// </summary>
        CalibrationRecordTestItemStatus _IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 绝缘电阻检查：指示器用电源电路、信号线路及接线端子之间及上述电路与外壳之间
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassInsulationResistanceItem
        {
            get { return _IsPassInsulationResistanceItem; }
            set
            {
                if (SetPropertyValue(ref _IsPassInsulationResistanceItem, value, "IsPassInsulationResistanceItem"))
                    DoIsPassInsulationResistance();
            }
        }

        /// <summary>
        /// The default 21 is above the threshold of 20 used in the setter, so it matches the Pass
        /// default of the resistance sub-item. The field initializer does not run the setter.
        /// </summary>
        double _InsulationResistanceValue = 21;
        public double InsulationResistanceValue
        {
            get { return _InsulationResistanceValue; }
            // A value below 20 grades UnPass. Exactly 20 grades Pass, for example 19.9 gives
            // UnPass and 20 gives Pass. NaN skips grading but is still stored.
            set
            {
                //厂家说：超过设备量程之外的数值与20MΩ比较会报良品
                if (!double.IsNaN(value))
                    IsPassInsulationResistanceItem = value < 20 ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
                // The grade is applied before the number is stored and notified.
                // DoIsPassInsulationResistance reads only the status, so this order does not
                // change the result.
                SetPropertyValue(ref _InsulationResistanceValue, value, "InsulationResistanceValue");
            }
        } 
        #endregion

        #region 绝缘强度检查项
        bool _IsCheckInsulationStrength = false;
        /// <summary>
        /// 是否校准绝缘强度
        /// </summary>
        public bool IsCheckInsulationStrength
        {
            get { return _IsCheckInsulationStrength; }
            set
            {
                SetPropertyValue(ref _IsCheckInsulationStrength, value, "IsCheckInsulationStrength");
            }
        }

        CalibrationRecordTestItemStatus _TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 绝缘强度评定结果
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfInsulationStrength
        {
            get { return _TestItemOfInsulationStrength; }
            set { SetPropertyValue(ref _TestItemOfInsulationStrength, value, "TestItemOfInsulationStrength", true); }
        }
        public Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithBool TestItemOfInsulationStrengthWithCode
        {
            get
            {
                return new Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithBool("InsulationStrength") { TestItemStatus = TestItemOfInsulationStrength };
            }
        }
        /// <summary>
        /// 绝缘强度评定
        /// </summary>
        /// <returns></returns>
        public bool DoIsPassInsulationStrength()
        {
            // Same rule as the resistance check: NotCalibration is kept and counts as passing,
            // Pass gives Pass, and any other status gives UnPass.
            if (TestItemOfInsulationStrength == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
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

        CalibrationRecordTestItemStatus _IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 绝缘强度检查：指示器用电源电路、信号线路及接线端子之间及上述电路与外壳之间应能承受50Hz交流试验电压有效值500V（允许误差±1%）试验1min，不发生击穿和闪烙现象
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassInsulationStrengthItem
        {
            get { return _IsPassInsulationStrengthItem; }
            set
            {
                if (SetPropertyValue(ref _IsPassInsulationStrengthItem, value, "IsPassInsulationStrengthItem"))
                    DoIsPassInsulationStrength();
            }
        } 
        #endregion

        /// <summary>
        /// Starts at InCalibration, and no code in this class assigns it except its own setter. It
        /// decides, together with the base error, whether Calculate runs CalculateError, and
        /// GetIsDataCalcPass checks it.
        /// </summary>
        CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
        //JJG617-2013需求
        public CalibrationRecordTestItemStatus TestItemOfHysteresisError
        {
            get { return _TestItemOfHysteresisError; }
            set { SetPropertyValue(ref _TestItemOfHysteresisError, value, "TestItemOfHysteresisError", true); }
        }
        /// <summary>
        /// Starts at InCalibration. CalculateError sets it to Pass or UnPass, or back to
        /// InCalibration on invalid data. Because it is in TestItemStatusList, an InCalibration
        /// value makes IsPass return UnPass.
        /// </summary>
        CalibrationRecordTestItemStatus _TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;
        //JJG617-2013需求
        public CalibrationRecordTestItemStatus TestItemOfBaseError
        {
            get { return _TestItemOfBaseError; }
            set { SetPropertyValue(ref _TestItemOfBaseError, value, "TestItemOfBaseError", true); }
        }

        //判定的值是否已经计算
        bool _IsAllValueCalculatedValid = false;
        /// <summary>
        /// Set by CalculateError: true only when both the reading-error string and the
        /// hysteresis-error string are non-empty.
        /// </summary>
        public bool IsAllValueCalculatedValid
        {
            get { return _IsAllValueCalculatedValid; }
            set { SetPropertyValue(ref _IsAllValueCalculatedValid, value, "IsAllValueCalculatedValid"); }
        }

        #endregion

        /// <summary>
        /// InitilizeProfile replaces this collection as a whole; Clear empties the rows' data but
        /// keeps the rows.
        /// </summary>
        public ObservableCollection<TCIndicator_SetPointData> SourceProcessData
        {
            get { return _SourceProcessData; }
            set { SetPropertyValue(ref _SourceProcessData, value); }
        }

        public ObservableCollection<ProcessDataTabItem> BindingProcessData
        {
            get { return _BindingProcessData; }
            set { SetPropertyValue(ref _BindingProcessData, value); }
        }

        /// <summary>
        /// Built by InitilizeProfile from every cycle entry of every row, grouped on CycleIndex.
        /// </summary>
        public ListCollectionView GroupedTestDataList
        {
            get { return _GroupedTestDataList; }
            set { SetPropertyValue(ref _GroupedTestDataList, value); }
        }

        public ProcessDataTabItem SelectedCycleItem
        {
            get { return _SelectedCycleItem; }
            set { SetPropertyValue(ref _SelectedCycleItem, value); }
        }

        /// <summary>
        /// Holds the per-row hysteresis value with the largest magnitude, sign kept, as chosen in
        /// CalculateError.
        /// </summary>
        public double MaxHysterisisError
        {
            get { return _MaxHysterisisError; }
            set { SetPropertyValue(ref _MaxHysterisisError, value); }
        }
        public string MaxHysterisisErrorStr
        {
            get { return _MaxHysterisisErrorStr; }
            set { SetPropertyValue(ref _MaxHysterisisErrorStr, value); }
        }

        public double FullError
        {
            get { return _FullError; }
            set { SetPropertyValue(ref _FullError, value); }
        }
        public string FullErrorStr
        {
            get { return _FullErrorStr; }
            set { SetPropertyValue(ref _FullErrorStr, value); }
        }

        public double ZeroError
        {
            get { return _ZeroError; }
            set { SetPropertyValue(ref _ZeroError, value); }
        }
        public string ZeroErrorStr
        {
            get { return _ZeroErrorStr; }
            set { SetPropertyValue(ref _ZeroErrorStr, value); }
        }

        public double MaxReadingError
        {
            get { return _MaxReadingError; }
            set { SetPropertyValue(ref _MaxReadingError, value); }
        }
        public string MaxReadingErrorStr
        {
            get { return _MaxReadingErrorStr; }
            set { SetPropertyValue(ref _MaxReadingErrorStr, value); }
        }

        /// <summary>
        /// In the unit of the UUT range, as set by CalculateTolerance. CalculateError and
        /// GetChartPointList compare errors against it.
        /// </summary>
        public double ToleranceOfBase
        {
            get { return _ToleranceOfBase; }
            set { SetPropertyValue(ref _ToleranceOfBase, value); }
        }
        public string ToleranceOfBaseStr
        {
            get { return _ToleranceOfBaseStr; }
            set { SetPropertyValue(ref _ToleranceOfBaseStr, value); }
        }

        /// <summary>
        /// Must run before Calculate, since the error calculations read the numeric fields that are
        /// filled here. For every cycle entry it parses the two reference strings and the two UUT
        /// strings, using the current culture.
        /// </summary>
        public override void AssignmentData()
        {
            // With no rows there is nothing to parse, and the method returns without change.
            if (SourceProcessData == null) return;
            foreach (var item in SourceProcessData)
            {
                foreach (var dataitem in item.SetPointDataList)
                {
                    double value = double.NaN;
                    // double.TryParse sets the out value to 0 when it fails. The else branches are
                    // what turn a blank or unparsable entry, or a null one, into NaN instead of a
                    // zero reading.
                    if (double.TryParse(dataitem.AscRefValueStr, out value))
                        dataitem.AscRefValue = value;
                    else
                        dataitem.AscRefValue = double.NaN;

                    if (double.TryParse(dataitem.DescRefValueStr, out value))
                        dataitem.DescRefValue = value;
                    else
                        dataitem.DescRefValue = double.NaN;

                    if (double.TryParse(dataitem.AscUUTValueStr, out value))
                        dataitem.AscUUTValue = value;
                    else
                        dataitem.AscUUTValue = double.NaN;

                    if (double.TryParse(dataitem.DescUUTValueStr, out value))
                        dataitem.DescUUTValue = value;
                    else
                        dataitem.DescUUTValue = double.NaN;
                }
            }
        }

        /// <summary>
        /// UUTInfo must be a TCIndicatorGaugeInfo, since Resolution is read through the cast.
        /// Reference values get one decimal place more than the UUT: if GetDataDigits yields 1 for
        /// the resolution, reference values use 2.
        /// </summary>
        public override void Initialize()
        {
            if (this.UUTInfo == null) return;
            Clear();
            TCIndicatorGaugeInfo uutInfo = this.UUTInfo as TCIndicatorGaugeInfo;
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
            ReferenceDecimalDigits = UUTDecimalDigits + 1;

            InitilizeProfile();
        }

        /// <summary>
        /// With P profile points and C cycles it builds P rows of C entries each. SequenceNumber is
        /// the point index plus one and CycleIndex is the cycle index plus one, so 3 points and 2
        /// cycles give 3 rows, 6 entries and 2 groups.
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            // Only TestResult is reset here; the check-item statuses and the computed errors keep
            // their values.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            SourceProcessData = new ObservableCollection<TCIndicator_SetPointData>();
            ObservableCollection<TCIndicator_SingleCyclePointData> allPointList = new ObservableCollection<TCIndicator_SingleCyclePointData>();

            if (Profile != null && Profile.Points != null)
            {
                for (int i = 0; i < Profile.Points.Count; i++)
                {
                    TCIndicator_SetPointData spData = new TCIndicator_SetPointData(this);
                    for (int j = 0; j < Profile.Cycles; j++)
                    {
                        TCIndicator_SingleCyclePointData singleCyclePointData = new TCIndicator_SingleCyclePointData(this);
                        singleCyclePointData.CycleIndex = j + 1;
                        singleCyclePointData.SequenceNumber = i + 1;
                        singleCyclePointData.SetPoint = Profile.Points[i].SetPoint;
                        singleCyclePointData.CalibrationPoint = Profile.Points[i];
                        spData.SetPointDataList.Add(singleCyclePointData);
                        allPointList.Add(singleCyclePointData);
                    }
                    spData.SetPoint = Profile.Points[i].SetPoint;
                    spData.CalibrationPoint = Profile.Points[i];
                    SourceProcessData.Add(spData);
                }
                // Runs after every row exists, on the same CalibrationPoint objects that the rows
                // and entries reference.
                Profile.RoundSetPoint(this.SourceProcessData.Select(t => t.CalibrationPoint));
                //设置升降序
                SequencingService.SetCollectionSequence(SourceProcessData);
            }

            // Built even when the profile has no points, so after this call the grouped view is
            // never null. It is empty in that case.
            GroupedTestDataList = CreateGroupedTestDataList(allPointList, "CycleIndex");
        }

        /// <summary>
        /// Keeps the rows and their set points but clears each row's readings. The check-item
        /// statuses, the computed errors and IsAllValueCalculatedValid are not reset.
        /// </summary>
        public override void Clear()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;

            if (SourceProcessData != null)
            {
                foreach (var item in SourceProcessData)
                    item.ClearTestData();
            }
        }

        /// <summary>
        /// Data counts as valid exactly when IsValidSensorData returns true.
        /// </summary>
        public override bool IsValidData()
        {
            if (!IsValidSensorData()) return false;
            return true;
        }

        /// <summary>
        /// Order matters: the tolerance must exist before CalculateError hands it to each row. If
        /// CalculateTolerance fails because UUTInfo is not a TCIndicatorGaugeInfo, the method
        /// returns false and leaves TestResult and NoPassContent unchanged.
        /// </summary>
        public override bool Calculate()
        {
            StringBuilder NoPassContentStringBuilder = new StringBuilder();
            if (!CalculateTolerance()) return false;

            // Error calculation is skipped only when both the base error and the hysteresis error
            // are NotCalibration.
            if (TestItemOfBaseError != CalibrationRecordTestItemStatus.NotCalibration
                || TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                CalculateError(NoPassContentStringBuilder);
            }
            
            // Each failing check adds one localized line to the collected text. Items marked
            // NotCalibration are neither regraded nor reported.
            if (IsJJG617)
            {
                if (TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    if (!DoAppearanceCheck())
                    {
                        NoPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED"));
                    }
                }
                if (TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    if (!DoIsPassInsulationResistance())
                    {
                        NoPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTEDRESUNQUALIFIED"));
                    }
                }
                if (TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    if (!DoIsPassInsulationStrength())
                    {
                        NoPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSULATIONSTRENGTHUNQUALIFIED"));
                    }
                }
            }

            NoPassContent = NoPassContentStringBuilder.ToString();
            // The result comes from the statuses, not from the collected text. For example,
            // without IsJJG617 and with invalid data, the base error stays InCalibration, so the
            // result is UnPass while NoPassContent may be empty.
            TestResult = IsPass();

            return (TestResult == CalibrationRecordTestItemStatus.Pass);
        }

        public override CalibrationRecordTestItemStatus IsPass()
        {
            // Passes only when every listed status is Pass or NotCalibration. With IsJJG617, an
            // appearance of NotCalibration and the other three at Pass gives Pass, while any
            // InCalibration or Unknown gives UnPass.
            return (TestItemStatusList.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration)) ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
        }

        public override string GetNoPassItem()
        {
            return NoPassContent;
        }

        /// <summary>
        /// Points every row and every cycle entry back at this instance through TestData.
        /// </summary>
        public override void DataMapping()
        {
            if (SourceProcessData != null)
            {
                foreach (var setPointData in SourceProcessData)
                {
                    setPointData.TestData = this;
                    foreach (var item in setPointData.SetPointDataList)
                        item.TestData = this;
                }
            }
        }

        /// <summary>
        /// With FullScaleAccuracy 0.5, UpValue 1000 and DownValue 0, the tolerance is 0.5 × 1000 /
        /// 100 = 5. The accuracy-and-resolution mode with a resolution of 1 gives 6, and any other
        /// mode uses FixedErrorValue. Math.Abs makes the order of the range ends irrelevant, and
        /// the display string always rounds to 3 places.
        /// </summary>
        public bool CalculateTolerance()
        {
            TCIndicatorGaugeInfo uutInfo = this.UUTInfo as TCIndicatorGaugeInfo;
            if (uutInfo == null) return false;

            if (uutInfo.BaseErrorCalType == Pro_BaseErrorCalType.CalWithAccurate)
            {
                ToleranceOfBase = uutInfo.FullScaleAccuracy * Math.Abs(uutInfo.UpValue - uutInfo.DownValue) / 100;
            }
            else if (uutInfo.BaseErrorCalType == Pro_BaseErrorCalType.CalWithAccurateAndResolution)
            {
                ToleranceOfBase = uutInfo.FullScaleAccuracy * Math.Abs(uutInfo.UpValue - uutInfo.DownValue) / 100 + uutInfo.Resolution;
            }
            else
            {
                ToleranceOfBase = uutInfo.FixedErrorValue;
            }

            ToleranceOfBaseStr = string.Format("±{0}", DecimalDigitsRound.Round(ToleranceOfBase, 3));

            return true;
        }

        /// <summary>
        /// Computes every row's errors, then reduces them to the reading, hysteresis, zero and
        /// full-scale figures and grades the base error. Failure messages are appended to the
        /// builder the caller passes in.
        /// </summary>
        public void CalculateError(StringBuilder NoPassContentStringBuilder)
        {
            // Any point that fails ValidData stops the whole calculation, and all previous error
            // values are left unchanged; a base error graded Pass goes back to InCalibration.
            if (!IsValidSensorData())
            {
                if (TestItemOfBaseError == CalibrationRecordTestItemStatus.Pass)
                    TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;
                return;
            }

            TCIndicatorGaugeInfo uutInfo = this.UUTInfo as TCIndicatorGaugeInfo;

            List<double> tmpList = new List<double>();
            double max, min;
            //每个设定点计算
            foreach (var item in SourceProcessData)
            {
                // These five calls run in this order on every row before the reductions below read
                // ThisSetPointMaxValueEoor or ThisSetPointMaxHysteresisError. The row pass check
                // receives the ToleranceOfBase set by CalculateTolerance.
                item.Calculate();
                item.GetThisSetPintMaxValueError(UUTDecimalDigits);
                item.GetThisPointMaxValueErrorPercent();
                item.GetThisSetPointMaxHysteresisError(UUTDecimalDigits);
                item.GetThisSetPointIsPassed(ToleranceOfBase);
            }

            //读数误差计算
            max = SourceProcessData.Max(t => t.ThisSetPointMaxValueEoor);
            min = SourceProcessData.Min(t => t.ThisSetPointMaxValueEoor);
            // The value with the larger magnitude is kept with its sign: a max of 0.3 and a min of
            // -0.5 give -0.5. On a tie, such as 0.4 and -0.4, the min wins.
            if (Math.Abs(max) > Math.Abs(min))
            {
                MaxReadingError = max;
            }
            else
            {
                MaxReadingError = min;
            }
            MaxReadingErrorStr = DecimalDigitsRound.Round(MaxReadingError, UUTDecimalDigits);

            //回程误差计算
            max = SourceProcessData.Max(t => t.ThisSetPointMaxHysteresisError);
            min = SourceProcessData.Min(t => t.ThisSetPointMaxHysteresisError);
            // Same reduction as the reading error, applied to the per-row hysteresis values.
            if (Math.Abs(max) > Math.Abs(min))
            {
                MaxHysterisisError = max;
            }
            else
            {
                MaxHysterisisError = min;
            }
            MaxHysterisisErrorStr = DecimalDigitsRound.Round(MaxHysterisisError, UUTDecimalDigits);

            //零位误差计算
            ZeroError = SourceProcessData.OrderBy(s => s.SetPoint).First().ThisSetPointMaxValueEoor;
            // The ZeroError just taken is the reading error of the row with the lowest set point,
            // and FullError below uses the highest. Because OrderBy is stable, the first such row
            // in collection order wins when set points repeat.
            ZeroErrorStr = DecimalDigitsRound.Round(ZeroError, UUTDecimalDigits);

            //量程误差计算
            FullError = SourceProcessData.OrderByDescending(s => s.SetPoint).First().ThisSetPointMaxValueEoor;
            FullErrorStr = DecimalDigitsRound.Round(FullError, UUTDecimalDigits);

            if (!string.IsNullOrEmpty(MaxReadingErrorStr)
                && !string.IsNullOrEmpty(MaxHysterisisErrorStr))
            {
                IsAllValueCalculatedValid = true;
            } else
            {
                IsAllValueCalculatedValid = false;
            }

            // Only the reading error is compared with the tolerance; the hysteresis error is not
            // graded here. With a tolerance of 5, a reading error of -5.2 gives UnPass and a
            // message line, while exactly 5 passes.
            if (TestItemOfBaseError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (Math.Abs(MaxReadingError) > Math.Abs(ToleranceOfBase))
                {
                    TestItemOfBaseError = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.UnPass;
                    NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_MAXINVALIDINDICATEPOINT"), ((decimal)ToleranceOfBase).ToString(), MaxReadingErrorStr, (this.UUTInfo as TCIndicatorGaugeInfo).UnitSelected.Display));
                }
                else
                {
                    TestItemOfBaseError = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.Pass;
                }
            }
        }

        /// <summary>
        /// Returns false at once when there are no rows or when a row has no entries. Otherwise it
        /// calls ValidData on every entry and reports false if any entry fails.
        /// </summary>
        public bool IsValidSensorData()
        {
            bool result = true;
            if (SourceProcessData == null || SourceProcessData.Count == 0) return false;
            foreach (var setPointData in SourceProcessData)
            {
                if (setPointData.SetPointDataList == null || setPointData.SetPointDataList.Count == 0) return false;
                foreach (var item in setPointData.SetPointDataList)
                    if (!item.ValidData()) { result = false; }
            }
            return result;
        }

        /// <summary>
        /// Unlike IsPass, this also accepts InCalibration, so it returns true before any
        /// calculation. Only another status in the base or hysteresis error, such as UnPass, makes
        /// it false.
        /// </summary>
        public override bool GetIsDataCalcPass()
        {
            var allItemStatus = new List<CalibrationRecordTestItemStatus>() { TestItemOfBaseError, TestItemOfHysteresisError };
            return allItemStatus.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration || b == CalibrationRecordTestItemStatus.InCalibration);
        }

        /// <summary>
        /// Only the first-cycle entry of each row is plotted. The first loop adds up-stroke points
        /// in row order, and the second adds down-stroke points in reverse, so 3 rows give up 1-2-3
        /// and then down 3-2-1, at most 6 points. NaN errors are skipped, and null or empty data
        /// returns an empty list.
        /// </summary>
        public static ObservableCollection<ChartPoint> GetChartPointList(Process_TC_Indicator_TestData testData)
        {
            ObservableCollection<ChartPoint> list = new ObservableCollection<ChartPoint>();
            if (testData != null && testData.SourceProcessData != null && testData.SourceProcessData.Count > 0)
            {
                //首先对应差数据进行填充
                for (int i = 0; i < testData.SourceProcessData.Count; i++)
                {
                    if (testData.SourceProcessData[i].SetPointDataList != null && testData.SourceProcessData[i].SetPointDataList.Count > 0)
                    {
                        var ascItem = testData.SourceProcessData[i].DataCycle1;
                        if (ascItem != null)
                        {
                            if (!double.IsNaN(ascItem.AscReadingError))
                            {
                                ChartPoint chartpoint = new ChartPoint();
                                chartpoint.SetPoint = ascItem.SetPoint;
                                chartpoint.Error = ascItem.AscReadingError;
                                chartpoint.ErrorPercent = ascItem.AscReadingErrorPercent;
                                chartpoint.Tolerance = testData.ToleranceOfBase;
                                chartpoint.DecimalDigits = testData.UUTDecimalDigits;
                                chartpoint.Stroke = Stroke.Up;
                                list.Add(chartpoint);
                            }
                        }
                    }
                }

                for (int i = testData.SourceProcessData.Count - 1; i > -1; i--)
                {
                    if (testData.SourceProcessData[i].SetPointDataList != null && testData.SourceProcessData[i].SetPointDataList.Count > 0)
                    {
                        var refItem = testData.SourceProcessData[i].DataCycle1;
                        if (refItem != null)
                        {
                            if (!double.IsNaN(refItem.DescReadingError))
                            {
                                ChartPoint chartpoint = new ChartPoint();
                                chartpoint.SetPoint = refItem.SetPoint;
                                chartpoint.Error = refItem.DescReadingError;
                                chartpoint.ErrorPercent = refItem.DescReadingErrorPencent;
                                chartpoint.Tolerance = testData.ToleranceOfBase;
                                chartpoint.DecimalDigits = testData.UUTDecimalDigits;
                                chartpoint.Stroke = Stroke.Down;
                                list.Add(chartpoint);
                            }
                        }
                    }
                }
            }
            return list;
        }

        #region ITestData

        /// <summary>
        /// The per-set-point hooks do no work here: the tolerance is NaN and validation and
        /// calculation report success. Grading happens over the whole record in Calculate.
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

        /// <summary>
        /// Returns 2 for every instance; nothing here reads a length or a range.
        /// </summary>
        public int GetDecimalDigitsByLengthAndRange()
        {
            return 2; 
        }
    }
}
