/*
 * Holds the per-point, per-cycle readings of an RTD indicator calibration and turns them into a
 * pass/fail verdict. InitilizeProfile builds one RTDIndicator_SetPointData per profile point, each
 * with one cycle entry per profile cycle. AssignmentData parses the typed text into numbers, and
 * Calculate then derives the tolerance, the worst reading and hysteresis errors and each test
 * item's status. When IsJJG617 is set, the appearance, insulation resistance and insulation
 * strength checks join the verdict, and their sub-item setters recompute the item status as soon
 * as a value changes. TestItemStatusList feeds IsPass, GetIsDataCalcPass looks only at the base
 * error, and GetChartPointList turns the DataCycle1 entries into chart points.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Data;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Core.Services;
using Cal2.Wpf.Helpers;
using LanguageHelper = Cal2.Wpf.ModuleBase.Localization.LanguageHelper;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.DomainModel.Calibration.TestData.Process
{
    /// <summary>
    /// Marked Serializable, so the point data, limits and item statuses are written with the
    /// object. The NonSerialized fields below hold view-side collections and selection, and they
    /// come back with default (null) values after deserialization until something assigns them
    /// again.
    /// </summary>
    [Serializable]
    public class Process_RTD_Indicator_TestData : TestDataBase
    {
        /// <summary>
        /// 与DETAIL和Source Data Grid绑定的数据
        /// </summary>
        private ObservableCollection<RTDIndicator_SetPointData> _SourceProcessData;
        /// <summary>
        /// Grouped views and tab items belong to the UI and are not serialized. Only
        /// _SourceProcessData carries the point data across serialization, so any view built from
        /// it has to be recreated afterwards.
        /// </summary>
        [NonSerialized]
        private ObservableCollection<ProcessDataTabItem> _BindingProcessData;
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;
        [NonSerialized]
        private ProcessDataTabItem _SelectedCycleItem;
        /// <summary>
        /// The numeric results below are filled by CalculateError, each next to a rounded text
        /// version for display. They keep their previous values whenever CalculateError finds
        /// invalid cycle data.
        /// </summary>
        private double _MaxHysterisisError;
        private string _MaxHysterisisErrorStr;
        private double _FullError;
        private string _FullErrorStr;
        private double _ZeroError;
        private string _ZeroErrorStr;
        private double _MaxReadingError;
        private string _MaxReadingErrorStr;
        /// <summary>
        /// Filled by CalculateTolerance and compared, as an absolute value, with the absolute
        /// MaxReadingError to judge the base error.
        /// </summary>
        private double _ToleranceOfBase;
        private string _ToleranceOfBaseStr;

        #region 661聚合属性及100%合格
        /// <summary>
        /// Defaults to false, which makes InitialCalibrationItems and ImportOtherItemTestData
        /// return at once and leaves TestItemStatusList with only the base error.
        /// </summary>
        private bool _IsJJG617 = false;
        private bool _IsCheckApperance = true;
        private CalibrationRecordTestItemStatus _TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// The five appearance sub-results all start as Pass, which matches the Pass default of
        /// _TestItemOfAppearanceCheck, so DoAppearanceCheck on a fresh object keeps the status at
        /// Pass.
        /// </summary>
        private CalibrationRecordTestItemStatus _IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
        private CalibrationRecordTestItemStatus _IsPassSecondItem = CalibrationRecordTestItemStatus.Pass;
        private CalibrationRecordTestItemStatus _IsPassThirdItem = CalibrationRecordTestItemStatus.Pass;
        private CalibrationRecordTestItemStatus _IsPassFourthItem = CalibrationRecordTestItemStatus.Pass;
        private CalibrationRecordTestItemStatus _IsPassFifthItem = CalibrationRecordTestItemStatus.Pass;

        private bool _IsCheckInsulationResistance = false;
        private CalibrationRecordTestItemStatus _TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
        private CalibrationRecordTestItemStatus _IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// The default of 21 is at or above the threshold of 20 used by the
        /// InsulationResistanceValue setter, so it agrees with the Pass default of the resistance
        /// flag.
        /// </summary>
        private double _InsulationResistanceValue = 21;

        private bool _IsCheckInsulationStrength = false;
        private CalibrationRecordTestItemStatus _TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Pass;
        private CalibrationRecordTestItemStatus _IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.Pass;

        /// <summary>
        /// Both start as InCalibration. IsPass accepts only Pass or NotCalibration, so a fresh
        /// object reports UnPass until CalculateError judges the base error.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;//回差误差检测结果
        private CalibrationRecordTestItemStatus _TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;//基本误差检测结果

        /// <summary>
        /// Set by CalculateError to true only when both the maximum reading error text and the
        /// maximum hysteresis error text are non-empty.
        /// </summary>
        private bool _IsAllValueCalculatedValid = false;

        #endregion

        public Process_RTD_Indicator_TestData()
        {
            // Initialize returns immediately when UUTInfo is null, so this constructor builds no
            // point data unless the base class has already set UUTInfo.
            Initialize();
        }

        public Process_RTD_Indicator_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile,accuracy)
        {
            // The base constructor receives the UUT info, profile and accuracy first. Initialize
            // then uses UUTInfo and Profile to size the decimals and build the point grid.
            Initialize();
        }

        /// <summary>
        /// 示值误差结论信息
        /// </summary>
        public string ReadingErrorResultMessage { get; set; }

        /// <summary>
        /// 回差结论信息
        /// </summary>
        public string HysteresisErrorResultMessage { get; set; }

        /// <summary>
        /// 是否为661标准
        /// </summary>
        public bool IsJJG617
        {
            get { return _IsJJG617; }
            set
            {
                _IsJJG617 = value;
            }
        }

        /// <summary>
        /// 获取项目的Item集合List<CalibrationRecordTestItemStatus>
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                // A new list is built on every read, so changing it does not affect the object. In
                // neither branch does it contain TestItemOfHysteresisError, so the hysteresis
                // status never changes the result of IsPass.
                if (this.IsJJG617)
                {
                    return new List<CalibrationRecordTestItemStatus>()
                    {
                        this.TestItemOfBaseError,//基本误差
                        this.TestItemOfAppearanceCheck,//外观检测
                        this.TestItemOfInsulationResistance,//绝缘电阻
                        this.TestItemOfInsulationStrength,//绝缘强度
                    };
                }
                else
                {
                    return new List<CalibrationRecordTestItemStatus>()
                    {
                        this.TestItemOfBaseError,
                    };
                }
            }

        }

        /// <summary>
        /// 获取无需检测的项目的Item集合List<CalibrationRecordTestItemStatus>
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> VisualTestItemStatusList
        {
            get
            {
                // Lists the items that are judged by inspection rather than measured. It is empty
                // unless IsJJG617 is set.
                if (this.IsJJG617)
                {
                    return new List<CalibrationRecordTestItemStatus>()
                    {
                        this.TestItemOfAppearanceCheck,//外观检测
                        this.TestItemOfInsulationResistance,//绝缘电阻
                        this.TestItemOfInsulationStrength,//绝缘强度
                    };
                }
                else
                {
                    return new List<CalibrationRecordTestItemStatus>()
                    {
                    };
                }
            }

        }
        /// <summary>
        /// 初始化外观检测，绝缘电阻，绝缘强度（从系统配置中取）
        /// </summary>
        /// <param name="calItemsSetting"></param>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Passing false keeps any appearance or insulation result that is already Pass or
            // UnPass. Only unjudged statuses are reset to Pass.
            InitialCalibrationItems(false, calItemsSetting);
        }
        /// <summary>
        /// 初始化外观检测，绝缘电阻，绝缘强度（从系统配置中取）
        /// </summary>
        /// <param name="isNew">是否不用系统默认值而保持现有的值</param>
        /// <param name="calItemsSetting"></param>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            //如果BE661不为true,则返回
            if (!this.IsJJG617) return;

            CalibrationRecordTestItemStatus testItemStatus = CalibrationRecordTestItemStatus.Unknown;

            CalibrationItem calItem = null;
            //外观检测
            calItem = calItemsSetting.Where(t => t.Code == "AppearanceCheck").FirstOrDefault();
            // If no setting has this code, the appearance fields stay as they are. With duplicate
            // codes, FirstOrDefault takes the first match.
            if (calItem != null)
            {
                // An InCalibration setting means the item is measured in this run. Any other
                // status, such as NotCalibration, turns the check off and copies that status into
                // the result.
                if (calItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    this.IsCheckApperance = true;
                    // For example, with isNew false and a current status of UnPass, nothing is
                    // reset. With a status of InCalibration or Unknown, the item and its first
                    // three sub-results become Pass.
                    if (isNew || (this.TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.Pass && this.TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.UnPass))
                    {
                        this.TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                        // Each sub-result setter may call DoAppearanceCheck, which recomputes the
                        // overall status from all five sub-results. The fourth and fifth keep
                        // their current values here.
                        this.IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
                        this.IsPassSecondItem = CalibrationRecordTestItemStatus.Pass;
                        this.IsPassThirdItem = CalibrationRecordTestItemStatus.Pass;
                    }
                }
                else
                {
                    this.IsCheckApperance = false;
                    // The configured status ID is turned back into a status object, so the result
                    // shows exactly what the setting chose.
                    this.TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Parse(calItem.SelectedStatus.StatusID);
                }
            }

            //绝缘电阻
            calItem = calItemsSetting.Where(t => t.Code == "InsulationResistance").FirstOrDefault();
            if (calItem != null)
            {
                if (calItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    this.IsCheckInsulationResistance = true;
                    // Same rule as for appearance: a new run or an unjudged status resets both the
                    // flag and the result to Pass. An earlier Pass or UnPass is kept.
                    if (isNew || (this.TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.Pass && this.TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.UnPass))
                    {
                        this.IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
                        this.TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
                    }
                }
                else
                {
                    this.IsCheckInsulationResistance = false;
                    // The resistance check is switched off and its result takes the configured
                    // status, for example NotCalibration.
                    this.TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Parse(calItem.SelectedStatus.StatusID);
                }
            }

            //绝缘强度
            calItem = calItemsSetting.Where(t => t.Code == "InsulationStrength").FirstOrDefault();
            if (calItem != null)
            {
                if (calItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    this.IsCheckInsulationStrength = true;
                    // The strength flag is set before the result. If the flag changes, its setter
                    // runs DoIsPassInsulationStrength, and the following line then sets the result
                    // to Pass either way.
                    if (isNew || (this.TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.Pass && this.TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.UnPass))
                    {
                        this.IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.Pass;
                        this.TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Pass;
                    }
                }
                else
                {
                    this.IsCheckInsulationStrength = false;
                    // The strength check is switched off and the configured status is stored as
                    // its result.
                    this.TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Parse(calItem.SelectedStatus.StatusID);
                }
            }
        }


        /// <summary>
        /// 导入外观检查、绝缘电阻、绝缘强度等测试项结果
        /// </summary>
        /// <param name="testdata">已有的测试项结果testdata</param>
        public override void ImportOtherItemTestData(TestDataBase testdata)
        {
            //如果BE661不为true,则返回
            if (!this.IsJJG617) return;


            // A null argument or data of another type is ignored, and the current values stay.
            if (testdata != null)
            {
                Process_RTD_Indicator_TestData td = testdata as Process_RTD_Indicator_TestData;
                if (td != null)
                {
                    // These setters each start DoAppearanceCheck when the value changes. Importing
                    // can therefore overwrite TestItemOfAppearanceCheck.
                    this.IsPassFirstItem = td.IsPassFirstItem;
                    this.IsPassSecondItem = td.IsPassSecondItem;
                    this.IsPassThirdItem = td.IsPassThirdItem;
                    this.IsPassFourthItem = td.IsPassFourthItem;
                    this.IsPassFifthItem = td.IsPassFifthItem;

                    // When the copied flag differs from the current one, the setter runs
                    // DoIsPassInsulationStrength and updates TestItemOfInsulationStrength, unless
                    // that status is NotCalibration.
                    this.IsPassInsulationStrengthItem = td.IsPassInsulationStrengthItem;

                    // The resistance flag is not copied directly. It is derived again from the
                    // value by the setter, so for example an imported 15 gives UnPass even if the
                    // source flag said otherwise.
                    this.InsulationResistanceValue = td.InsulationResistanceValue;
                }
            }
        }

        #region 外观检测，绝缘电阻，绝缘强度

        /// <summary>
        /// 是否检测外观
        /// </summary>
        public bool IsCheckApperance
        {
            get { return _IsCheckApperance; }
            set
            {
                SetPropertyValue(ref this._IsCheckApperance, value, "IsCheckApperance");
            }
        }

        /// <summary>
        /// 外观检测结果
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set
            {
                SetPropertyValue(ref this._TestItemOfAppearanceCheck, value, "TestItemOfAppearanceCheck", true);
            }
        }

        /// <summary>
        /// 外观检测结果
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheckWithCode
        {
            get
            {
                // A new wrapper is built on every read. Its code "AppearanceCheck" is the same one
                // InitialCalibrationItems looks up in the settings.
                TestResultItemWithBool testResultItem = new TestResultItemWithBool("AppearanceCheck") { TestItemStatus = this.TestItemOfAppearanceCheck };
                return testResultItem;
            } 
        }

        /// <summary>
        /// 根据外观的5个检测结果进行应全合格判定
        /// </summary>
        /// <returns>返回Pass或UnPass</returns>
        public bool DoAppearanceCheck()
        {
            //如果外观检测
            if (this.TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.NotCalibration)
            {
                // A disabled check is left at NotCalibration and counts as passed, so Calculate
                // adds no message for it.
                return true;
            }

            // All five sub-results must be exactly Pass. For example, four Pass and one UnPass, or
            // one still Unknown, sets the status to UnPass.
            if (this.IsPassFirstItem == CalibrationRecordTestItemStatus.Pass
                && this.IsPassSecondItem == CalibrationRecordTestItemStatus.Pass
                && this.IsPassThirdItem == CalibrationRecordTestItemStatus.Pass
                && this.IsPassFourthItem == CalibrationRecordTestItemStatus.Pass
                && this.IsPassFifthItem == CalibrationRecordTestItemStatus.Pass)
            {
                this.TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                return true;
            }
            else
            {
                this.TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.UnPass;
                return false;
            }
        }
        
        public CalibrationRecordTestItemStatus IsPassFirstItem
        {
            get { return _IsPassFirstItem; }
            set 
            { 
                // The recompute runs only when SetPropertyValue reports a change. Assigning the
                // same value again leaves TestItemOfAppearanceCheck untouched.
                if(SetPropertyValue(ref this._IsPassFirstItem, value, "IsPassFirstItem"))
                    this.DoAppearanceCheck();
            }
        }
        public CalibrationRecordTestItemStatus IsPassSecondItem
        {
            get { return _IsPassSecondItem; }
            set
            {
                if(SetPropertyValue(ref this._IsPassSecondItem, value, "IsPassSecondItem"))
                    this.DoAppearanceCheck();
            }
        }
        public CalibrationRecordTestItemStatus IsPassThirdItem
        {
            get { return _IsPassThirdItem; }
            set 
            {
                if(SetPropertyValue(ref this._IsPassThirdItem, value, "IsPassThirdItem"))
                    this.DoAppearanceCheck();
            }
        }
        public CalibrationRecordTestItemStatus IsPassFourthItem
        {
            get { return _IsPassFourthItem; }
            set
            {
                if(SetPropertyValue(ref this._IsPassFourthItem, value, "IsPassFourthItem"))
                    this.DoAppearanceCheck();
            }
        }
        public CalibrationRecordTestItemStatus IsPassFifthItem
        {
            get { return _IsPassFifthItem; }
            set
            {
                if(SetPropertyValue(ref this._IsPassFifthItem, value, "IsPassFifthItem"))
                    this.DoAppearanceCheck();
            }
        }

        /// <summary>
        /// 是否检测绝缘电阻
        /// </summary>
        public bool IsCheckInsulationResistance
        {
            get { return _IsCheckInsulationResistance; }
            set
            {
                SetPropertyValue(ref this._IsCheckInsulationResistance, value, "IsCheckInsulationResistance");
            }
        }

        /// <summary>
        /// 绝缘电阻测试结果（true代表合格，false代表不合格）
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set
            {
                SetPropertyValue(ref this._TestItemOfInsulationResistance, value, "TestItemOfInsulationResistance", true);
            }
        }

        /// <summary>
        /// 绝缘电阻检测结果
        /// </summary>
        public TestResultItemWithBool TestItemOfInsulationResistanceWithCode
        {
            get
            {
                // The wrapper code "InsulationResistance" matches the settings code used in
                // InitialCalibrationItems.
                TestResultItemWithBool testResultItem = new TestResultItemWithBool("InsulationResistance") { TestItemStatus = this.TestItemOfInsulationResistance };
                return testResultItem;
            }
        }


        /// <summary>
        /// 根据绝缘电阻数值来判定
        /// </summary>
        /// <returns>返回Pass或UnPass</returns>
        public bool DoIsPassInsulationResistance()
        {
            //如果绝缘电阻检测
            if (this.TestItemOfInsulationResistance == CalibrationRecordTestItemStatus.NotCalibration)
            {
                // A disabled resistance check keeps NotCalibration and counts as passed.
                return true;
            }

            // The overall resistance result simply mirrors the single flag, which the value setter
            // keeps in step with the measured resistance.
            if (IsPassInsulationResistanceItem == CalibrationRecordTestItemStatus.Pass)
            {
                this.TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
                return true;
            }
            else
            {
                this.TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.UnPass;
                return false;
            }
        }

        public CalibrationRecordTestItemStatus IsPassInsulationResistanceItem
        {
            get { return _IsPassInsulationResistanceItem; }
            set
            {
                // The result is recomputed only when the flag really changes, and that happens
                // either through direct assignment or through InsulationResistanceValue.
                if (SetPropertyValue(ref this._IsPassInsulationResistanceItem, value, "IsPassInsulationResistanceItem"))
                    this.DoIsPassInsulationResistance();
            }
        }
        /// <summary>
        /// 绝缘电阻阻值
        /// </summary>
        public double InsulationResistanceValue
        {
            get { return _InsulationResistanceValue; }
            set
            {
                // A NaN entry leaves the flag unchanged. Otherwise a value below 20 gives UnPass
                // and 20 or more gives Pass, so 19.9 fails and 20 passes.
                if (!double.IsNaN(value))
                    this.IsPassInsulationResistanceItem = value < 20 ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
                // The flag is updated before the value is stored, so any code reacting to the flag
                // change still sees the old value in this field.
                SetPropertyValue(ref this._InsulationResistanceValue, value, "InsulationResistanceValue"); 
            }
        }

        /// <summary>
        /// 是否检测绝缘强度
        /// </summary>
        public bool IsCheckInsulationStrength
        {
            get { return _IsCheckInsulationStrength; }
            set
            {
                SetPropertyValue(ref this._IsCheckInsulationStrength, value, "IsCheckInsulationStrength");
            }
        }

        /// <summary>
        /// //绝缘强度测试结果（true代表合格，false代表不合格）
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfInsulationStrength
        {
            get { return _TestItemOfInsulationStrength; }
            set
            {
                SetPropertyValue(ref this._TestItemOfInsulationStrength, value, "TestItemOfInsulationStrength", true);
            }
        }

        /// <summary>
        /// 绝缘强度检测结果
        /// </summary>
        public TestResultItemWithBool TestItemOfInsulationStrengthWithCode
        {
            get
            {
                // The wrapper code "InsulationStrength" matches the settings code used in
                // InitialCalibrationItems.
                TestResultItemWithBool testResultItem = new TestResultItemWithBool("InsulationStrength") { TestItemStatus = this.TestItemOfInsulationStrength };
                return testResultItem;
            }
        }
        /// <summary>
        /// 根据绝缘强度结果来判定
        /// </summary>
        /// <returns>返回Pass或UnPass</returns>
        public bool DoIsPassInsulationStrength()
        {
            //如果绝缘强度检测
            if (this.TestItemOfInsulationStrength == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }

            // There is no measured value for strength, so the result follows only
            // IsPassInsulationStrengthItem.
            if (IsPassInsulationStrengthItem == CalibrationRecordTestItemStatus.Pass)
            {
                this.TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Pass;
                return true;
            }
            else
            {
                this.TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.UnPass;
                return false;
            }

        }
        public CalibrationRecordTestItemStatus IsPassInsulationStrengthItem
        {
            get { return _IsPassInsulationStrengthItem; }
            set 
            {
                // The flag changes the overall strength result only when SetPropertyValue reports
                // that its value changed.
                if (SetPropertyValue(ref this._IsPassInsulationStrengthItem, value, "IsPassInsulationStrengthItem"))
                    this.DoIsPassInsulationStrength();
            }
        }

        /// <summary>
        /// 测试项回差误差(允许裕量0.8%).保存一个结论，因为可能因为允许裕量导所以不等于MaxHysterisisError与Tolerance的关系
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfHysteresisError
        {
            get { return _TestItemOfHysteresisError; }
            set
            {
                SetPropertyValue(ref this._TestItemOfHysteresisError, value, "TestItemOfHysteresisError", true);
            }
        }

        /// <summary>
        /// 测试项是基本误差(允许裕量0.8% + 关键点裕量1.6)。 
        /// 保存一个结论，因为可能因为允许裕量导所以不等于MaxReadingError与Tolerance的关系
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfBaseError
        {
            get { return _TestItemOfBaseError; }
            set
            {
                // Written by CalculateError as Pass or UnPass, or put back to InCalibration when
                // the cycle data is invalid. A value of NotCalibration is never overwritten there.
                SetPropertyValue(ref this._TestItemOfBaseError, value, "TestItemOfBaseError", true);
            }
        }

        /// <summary>
        /// 到进行计算所需数据是否已经输入完成。2.0专用。
        /// </summary>
        public bool IsAllValueCalculatedValid
        {
            get { return _IsAllValueCalculatedValid; }
            set
            {
                SetPropertyValue(ref this._IsAllValueCalculatedValid, value, "IsAllValueCalculatedValid");
            }
        }

        #endregion 外观检测外观检测，绝缘电阻，绝缘强度

        /// <summary>
        /// 与DETAIL和SourceProcessData绑定的数据，在Calibration Data集中显示。
        /// </summary>
        public ObservableCollection<RTDIndicator_SetPointData> SourceProcessData
        {
            get { return _SourceProcessData; }
            set
            {
                SetPropertyValue(ref this._SourceProcessData, value, "SourceProcessData");
            }
        }

        /// <summary>
        /// UI中显示的数据,与Grid4.0显示数据绑定.2.0专用。
        /// </summary>

        public ObservableCollection<ProcessDataTabItem> BindingProcessData
        {
            get { return _BindingProcessData; }
            set
            {
                SetPropertyValue(ref _BindingProcessData, value, "BindingProcessData");
            }
        }

        /// <summary>
        /// 分组排序后的本类中NV_PointDataList集合
        /// </summary>
        public ListCollectionView GroupedTestDataList
        {
            get
            {
                return _GroupedTestDataList;
            }
            set
            {
                SetPropertyValue(ref this._GroupedTestDataList, value, "GroupedTestDataList");
            }
        }


        /// <summary>
        /// 当前选中R0.....Rn集合中的一个Item,目前没有实现绑定
        /// </summary>
        public ProcessDataTabItem SelectedCycleItem
        {
            get { return _SelectedCycleItem; }
            set
            {
               SetPropertyValue(ref this._SelectedCycleItem , value,"SelectedCycleItem");
            }
        }

        /// <summary>
        /// 整页的最大回差误差
        /// </summary>
        public double MaxHysterisisError
        {
            get
            {
                return _MaxHysterisisError;
            }
            set
            {
                SetPropertyValue(ref this._MaxHysterisisError, value, "MaxHysterisisError");
            }
        }

        /// <summary>
        /// 整页最大回差误差的字符串类型(四舍五入后)
        /// </summary>
        public string MaxHysterisisErrorStr
        {
            get
            {
                return _MaxHysterisisErrorStr;
            }
            set
            {
                SetPropertyValue(ref this._MaxHysterisisErrorStr, value, "MaxHysterisisErrorStr");
            }
        }

        /// <summary>
        /// 满量程点示值误差
        /// </summary>
        public double FullError
        {
            get
            {
                return _FullError;
            }
            set
            {
                SetPropertyValue(ref this._FullError, value, "FullError");
            }
        }

        /// <summary>
        /// 满量程点示值误差的字符串类型(四舍五入后)
        /// </summary>
        public string FullErrorStr
        {
            get
            {
                return _FullErrorStr;
            }
            set
            {
                SetPropertyValue(ref this._FullErrorStr, value, "FullErrorStr");
            }
        }

        /// <summary>
        /// 零点示值误差
        /// </summary>
        public double ZeroError
        {
            get
            {
                return _ZeroError;
            }
            set
            {
                SetPropertyValue(ref this._ZeroError, value, "ZeroError");
            }
        }

        /// <summary>
        /// 零点示值误差(四舍五入后)
        /// </summary>
        public string ZeroErrorStr
        {
            get
            {
                return _ZeroErrorStr;
            }
            set
            {
                SetPropertyValue(ref this._ZeroErrorStr, value, "ZeroErrorStr");
            }
        }

        /// <summary>
        /// 整页最大示值误差
        /// </summary>
        public double MaxReadingError
        {
            get
            {
                return _MaxReadingError;
            }
            set
            {
                SetPropertyValue(ref this._MaxReadingError, value, "MaxReadingError");
            }
        }

        /// <summary>
        /// 整页最大示值误差的字符串类型
        /// </summary>
        public string MaxReadingErrorStr
        {
            get
            {
                return _MaxReadingErrorStr;
            }
            set
            {
                SetPropertyValue(ref this._MaxReadingErrorStr , value,"MaxReadingErrorStr");
            }
        }

        /// <summary>
        /// 容差
        /// </summary>
        public double ToleranceOfBase
        {
            get
            {
                return _ToleranceOfBase;
            }
            set
            {
                SetPropertyValue(ref this._ToleranceOfBase, value, "ToleranceOfBase");
            }
        }

        /// <summary>
        /// 容差字符串类型
        /// </summary>
        public string ToleranceOfBaseStr
        {
            get
            {
                return _ToleranceOfBaseStr;
            }
            set
            {
                SetPropertyValue(ref this._ToleranceOfBaseStr , value,"ToleranceOfBaseStr");
            }
        }


        /// <summary>
        /// 把界面上输入的值转化为计算的值
        /// </summary>
        public override void AssignmentData()
        {
            // Without point data there is nothing to convert, and the numeric fields stay as they
            // are.
            if (SourceProcessData == null) return;

            foreach (var item in SourceProcessData)
            {
                foreach (var itemCalItem in item.SetPointDataList)
                {
                    double tmp = double.NaN;
                    // TryParse sets tmp to 0 on failure, so NaN is stored explicitly to mark text
                    // that could not be parsed. For example, "12.5" becomes 12.5, while "" or null
                    // becomes NaN. The parse uses the current culture's number format.
                    if (double.TryParse(itemCalItem.AscRefValueStr, out tmp)) itemCalItem.AscRefValue = tmp; else itemCalItem.AscRefValue = double.NaN;
                    if (double.TryParse(itemCalItem.DescRefValueStr, out tmp)) itemCalItem.DescRefValue = tmp; else itemCalItem.DescRefValue = double.NaN;
                    if (double.TryParse(itemCalItem.AscUUTValueStr, out tmp)) itemCalItem.AscUUTValue = tmp; else itemCalItem.AscUUTValue = double.NaN;
                    if (double.TryParse(itemCalItem.DescUUTValueStr, out tmp)) itemCalItem.DescUUTValue = tmp; else itemCalItem.DescUUTValue = double.NaN;
                }
            }
        }

        /// <summary>
        /// 测试数据初始化
        /// </summary>
        public override void Initialize()
        {
            // Without UUT info neither the decimals nor the profile can be set up, so the object
            // stays as built.
            if (this.UUTInfo == null) return;

            Clear();
            var tmpuutInfo = this.UUTInfo as RTDIndicatorGaugeInfo;
            // The UUT reading decimals come from the resolution, and reference readings get one
            // more place. For example, 2 UUT digits give 3 reference digits.
            UUTDecimalDigits = Util.DecimalDigitsRound.GetDataDigits(tmpuutInfo.Resolution);
            ReferenceDecimalDigits = UUTDecimalDigits + 1;
            // Clear runs first so the old point data is reset before InitilizeProfile is called.
            InitilizeProfile();
        }

        /// <summary>
        /// 根据传入的检定点初始化*UUTInfo.cs* *SourceProcessData.cs* 等数据 。指定cycles到数据库。
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            //标示出来每个点的参考值是与传入的点是一样的
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            // The point collection is replaced rather than cleared, so earlier readings are
            // dropped and views bound to the old collection no longer see changes.
            SourceProcessData = new ObservableCollection<RTDIndicator_SetPointData>();
            ObservableCollection<RTDIndicator_SingleCyclePointData> tmpCyclePointDataList = new ObservableCollection<RTDIndicator_SingleCyclePointData>();

            //profile以后规定为不能为空
            if (Profile != null && Profile.Points != null)
            {
                //循环检定点
                for (int i = 0; i < Profile.Points.Count; i++)
                {
                    // Each point owns a list of cycle entries. For example, 3 points and 2 cycles
                    // give 3 point objects and 6 cycle entries.
                    RTDIndicator_SetPointData spd = new RTDIndicator_SetPointData(this);
                    //循环cycle
                    for (int j = 0; j < Profile.Cycles; j++)
                    {
                        RTDIndicator_SingleCyclePointData scspd = new RTDIndicator_SingleCyclePointData(this);
                        // CycleIndex counts from 1 within each point, and SequenceNumber is the
                        // 1-based point position. With 3 points and 2 cycles, the entries run
                        // (1,1),(2,1),(1,2),(2,2),(1,3),(2,3).
                        scspd.CycleIndex = j + 1;
                        scspd.SequenceNumber = i + 1;
                        scspd.SetPoint = Profile.Points[i].SetPoint;
                        scspd.CalibrationPoint = Profile.Points[i];
                        spd.SetPointDataList.Add(scspd);
                        // The same cycle entry objects also go into one flat list, which later
                        // feeds the grouped view.
                        tmpCyclePointDataList.Add(scspd);
                    }
                    spd.SetPoint = Profile.Points[i].SetPoint;
                    spd.CalibrationPoint = Profile.Points[i];
                    SourceProcessData.Add(spd);
                }

                // Rounding uses the calibration points held by the point objects built above.
                Profile.RoundSetPoint(SourceProcessData.Select(t=>t.CalibrationPoint));
                SequencingService.SetCollectionSequence(this.SourceProcessData);
            }

            // The view groups the flat cycle entries by CycleIndex. With no profile or no points
            // it is built over an empty list.
            GroupedTestDataList = CreateGroupedTestDataList(tmpCyclePointDataList, "CycleIndex");
        }


        /// <summary>
        /// 清除当前测试数据中测得的结果(保留检定点所在的位置)
        /// </summary>
        public override void Clear()
        {
            // Only the results are reset. Each point keeps its set point and cycle structure, and
            // ClearTestData empties its readings.
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = string.Empty;
            if (SourceProcessData != null)
            {
                foreach (var item in SourceProcessData)
                {
                    item.ClearTestData();
                }
            }
        }

        /// <summary>
        /// 检测数据是否有效
        /// </summary>
        /// <returns>true为有效</returns>
        public override bool IsValidData()
        {
            // Validity here depends only on the structure and readings of the cycle data, as
            // checked by IsValidSensorData.
            if (!this.IsValidSensorData()) return false;
            
            return true;
            
        }

        /// <summary>
        /// 计算整个测试数据结果
        /// </summary>
        /// <returns>如果进行了计算返回true,否则返回false,例如由于合格点输入与实际测得的点有误差都终止计算</returns>
        public override bool Calculate()
        {
            //是否都合格
            StringBuilder message = new StringBuilder();
            // CalculateTolerance fails only when UUTInfo is not RTDIndicatorGaugeInfo. In that
            // case the method returns false without touching NoPassContent or TestResult.
            if (!this.CalculateTolerance()) return false;
            // CalculateError is skipped only when both the base error and the hysteresis items are
            // NotCalibration. It then leaves the errors and the base error status untouched.
            if (this.TestItemOfBaseError != CalibrationRecordTestItemStatus.NotCalibration
                || this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)//排除两个检测项目都不检测的情况。
            {
                this.CalculateError(message);
            }

            // The three inspection items are re-judged only under IsJJG617. Each one adds a
            // localized message when it fails, after any base error message.
            if (this.IsJJG617)
            {
                //判断外观检测项结论,并累计结论
                if (this.TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    if (!this.DoAppearanceCheck())
                    {
                        message.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED"));
                    }
                }

                //判断绝缘电阻结论,并累计结论
                if (this.TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    if (!this.DoIsPassInsulationResistance())
                    {
                        message.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTEDRESUNQUALIFIED"));
                    }
                }

                //判断绝缘强度结论,并累计结论
                if (this.TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    if (!this.DoIsPassInsulationStrength())
                    {
                        message.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSULATIONSTRENGTHUNQUALIFIED"));
                    }
                }
            }


            // NoPassContent is replaced on every full calculation, so messages from an earlier run
            // do not pile up.
            NoPassContent = message.ToString();
            // The verdict comes from TestItemStatusList. For example, invalid cycle data leaves
            // the base error at InCalibration, so the verdict is UnPass.
            TestResult = this.IsPass();

            // Returns true only for Pass, so a completed calculation that fails also returns
            // false.
            return TestResult == CalibrationRecordTestItemStatus.Pass ? true : false;
        }


        /// <summary>
        /// 判断是否合格
        /// </summary>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            // Every listed item must be Pass or NotCalibration. Any InCalibration, Unknown or
            // UnPass item makes the whole result UnPass.
            return TestItemStatusList.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration) ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
        }

        /// <summary>
        /// 获取不合格的项
        /// </summary>
        /// <returns>返回不合格的项</returns>
        public override string GetNoPassItem()
        {
            // Returns the text written by the last Calculate run. Clear empties it.
            return NoPassContent;
        }


        /// <summary>
        /// 数据映射,以后拆开此数据为子父类
        /// </summary>
        public override void DataMapping()
        {
            // After loading, each point and each of its cycle entries is pointed back to this
            // object, so their calculations reach its tolerance and decimal settings.
            if (SourceProcessData != null)
            {
                foreach (var item in SourceProcessData)
                {
                    item.TestData = this;
                    foreach (var itemCalItem in item.SetPointDataList)
                        itemCalItem.TestData = this;
                }
            }
        }
        
        /// <summary>
        /// 单个检定点容差的计算
        /// </summary>
        public bool CalculateTolerance()
        {
            var tmpUUTInfo = this.UUTInfo as RTDIndicatorGaugeInfo;

            // Without RTD indicator info there is no range or accuracy to work from, and Calculate
            // stops.
            if (tmpUUTInfo == null) return false;
            
            #region 计算容差
            //计算容差
            if (tmpUUTInfo.BaseErrorCalType == Pro_BaseErrorCalType.CalWithAccurate)
            {
                // The accuracy is a percentage of the span. For example, 0.5 over a 0 to 200 range
                // gives 0.5 * 200 / 100 = 1.0. Math.Abs makes a reversed range give the same
                // tolerance.
                ToleranceOfBase = tmpUUTInfo.FullScaleAccuracy * Math.Abs(tmpUUTInfo.UpValue - tmpUUTInfo.DownValue) / 100;
            }
            else if (tmpUUTInfo.BaseErrorCalType == Pro_BaseErrorCalType.CalWithAccurateAndResolution)
            {
                // The resolution is added to the span-based tolerance. For example, 1.0 plus a
                // resolution of 0.1 gives 1.1.
                ToleranceOfBase = tmpUUTInfo.FullScaleAccuracy * Math.Abs(tmpUUTInfo.UpValue - tmpUUTInfo.DownValue) / 100 + tmpUUTInfo.Resolution;
            }
            else
            {
                // Any other calculation type uses the fixed error value from the UUT info as
                // entered.
                ToleranceOfBase = tmpUUTInfo.FixedErrorValue;
            }
            // Every branch gives a value in reading units, so the text has no percent sign.
            ToleranceOfBaseStr = string.Format("±{0}", DecimalDigitsRound.Round(ToleranceOfBase,3));
            #endregion

            return true;
        }


        /// <summary>
        /// 所有误差的计算
        /// </summary>
        /// <returns></returns>
        public void CalculateError(StringBuilder NoPassContentStringBuilder)
        {
            // If any cycle data is invalid, all the error values keep their earlier values and no
            // message is added. A judged base error status goes back to InCalibration.
            if (!IsValidSensorData())
            {
                if (TestItemOfBaseError != CalibrationRecordTestItemStatus.NotCalibration)
                    TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;
                return;
            }

            var tmpUUTInfo = this.UUTInfo as RTDIndicatorGaugeInfo;
            List<double> errors = new List<double>();

            double maxError;//临时变量
            double minError;//临时变量
            #region 计算检定点误差,以满量程为基准

            //计算
            foreach (var item in SourceProcessData)
            {
                // Each point first runs its own Calculate. Its maximum reading error, percent
                // error, maximum hysteresis and pass flag against ToleranceOfBase are then taken
                // for that point.
                item.Calculate();
                item.GetThisSetPintMaxValueError(UUTDecimalDigits);
                item.GetThisPointMaxValueErrorPercent();
                item.GetThisSetPointMaxHysteresisError(UUTDecimalDigits);
                item.GetThisSetPointIsPassed(ToleranceOfBase);
            }

            // IsValidSensorData has already confirmed that there is at least one point, so Max,
            // Min and First below always have elements to work on.
            maxError = SourceProcessData.Max(t => t.ThisSetPointMaxValueEoor);
            minError = SourceProcessData.Min(t => t.ThisSetPointMaxValueEoor);

            // The signed error with the larger magnitude wins. For example, a max of 0.3 and a min
            // of -0.5 give -0.5. On a tie such as 0.4 and -0.4, the min (-0.4) is kept.
            if (Math.Abs(maxError) > Math.Abs(minError))
            {
                MaxReadingError = maxError;
            }
            else
            {
                MaxReadingError = minError;
            }
            // Rounded to the UUT reading decimals for display and for the failure message.
            MaxReadingErrorStr = DecimalDigitsRound.Round(MaxReadingError, UUTDecimalDigits);

            //求最大回差误差
            maxError = SourceProcessData.Max(t => t.ThisSetPointMaxHysteresisError);
            minError = SourceProcessData.Min(t => t.ThisSetPointMaxHysteresisError);

            // Chooses the largest hysteresis error by magnitude with the same tie rule, where the
            // min is used when the magnitudes are equal.
            if (Math.Abs(maxError) > Math.Abs(minError))
            {
                MaxHysterisisError = maxError;
            }
            else
            {
                MaxHysterisisError = minError;
            }

            MaxHysterisisErrorStr = DecimalDigitsRound.Round(MaxHysterisisError, UUTDecimalDigits);
            //求零点示值误差，满量程点示值误差
            ZeroError = SourceProcessData.OrderBy(s => s.SetPoint).First().ThisSetPointMaxValueEoor;
            ZeroErrorStr = DecimalDigitsRound.Round(ZeroError, UUTDecimalDigits);

            FullError = SourceProcessData.OrderByDescending(s => s.SetPoint).First().ThisSetPointMaxValueEoor;
            FullErrorStr = DecimalDigitsRound.Round(FullError, UUTDecimalDigits);

            // Both rounded texts must be non-empty before the data counts as fully calculated.
            if (!String.IsNullOrEmpty(MaxReadingErrorStr) && !String.IsNullOrEmpty(MaxHysterisisErrorStr))
            {
                IsAllValueCalculatedValid = true;
            }
            else
            {
                IsAllValueCalculatedValid = false;
            }

            #region 判断是否合格
            // TestItemOfHysteresisError is not changed here. Only the base error is judged, and
            // only while its check is enabled.
            if (TestItemOfBaseError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // The comparison is strict, so an error equal to the tolerance passes. With a
                // tolerance of 1.0, -1.0 passes and -1.05 fails.
                if (Math.Abs(this.MaxReadingError) > Math.Abs(ToleranceOfBase))
                {
                    TestItemOfBaseError = CalibrationRecordTestItemStatus.UnPass;
                    // The message is filled with the tolerance as decimal text, the rounded
                    // maximum error text and the display text of the selected unit.
                    NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_MAXINVALIDINDICATEPOINT"), ((Decimal)ToleranceOfBase).ToString(), MaxReadingErrorStr, (this.UUTInfo as RTDIndicatorGaugeInfo).UnitSelected.Display));
                }
                else
                {
                    TestItemOfBaseError = CalibrationRecordTestItemStatus.Pass;
                }
            }
            #endregion
            #endregion
        }

        /// <summary>
        /// 检测类型全部参数是否正确
        /// </summary>
        /// <returns>是否有效</returns>
        public bool IsValidSensorData()
        {
            bool isValidData = true;
            // Missing or empty point data counts as invalid, so CalculateError never runs on an
            // empty collection.
            if (SourceProcessData == null || SourceProcessData.Count == 0) return false;
            
            //检测SourceProcessData结构
            #region 检测SourceProcessData结构

            foreach (var item in SourceProcessData)
            {
                // A point without cycle entries makes the whole data invalid at once.
                if (item.SetPointDataList == null || item.SetPointDataList.Count == 0) return false;

                //检测每个点上的数据
                foreach (var cyclepoint in item.SetPointDataList)
                    if (!cyclepoint.ValidData())
                    {
                        // The loop does not stop at the first bad entry. Every cycle entry's
                        // ValidData is still called before the result is returned.
                        isValidData = false;
                    }
            }

            #endregion

            return isValidData;
        }


        /// <summary>
        /// 是否能生产证书
        /// </summary>
        /// <returns></returns>
        public override bool GetIsDataCalcPass()
        {

            //定义导出证书需要的测试项的结果（目前来说不包括外观，绝缘，绝缘强度）
            var testItem = new List<CalibrationRecordTestItemStatus>()
            {
                this.TestItemOfBaseError//基本误差
            };

            //如果满足以上要求。证书可以导出。
            var guest = testItem.All(b => (b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration) || b == CalibrationRecordTestItemStatus.InCalibration);

            // Only an UnPass base error, or a status outside Pass, NotCalibration and
            // InCalibration, blocks the certificate. The inspection items and hysteresis are not
            // considered here, unlike IsPass.
            return guest;
        }


        /// <summary>
        /// 得到画图的点集
        /// </summary>
        /// <param name="testData"></param>
        /// <returns></returns>
        public static ObservableCollection<Cal2Chart.Helper.ChartPoint> GetChartPointList(Process_RTD_Indicator_TestData testData)
        {
            // A null or empty test data gives an empty collection rather than null.
            ObservableCollection<Cal2Chart.Helper.ChartPoint> pintList = new ObservableCollection<Cal2Chart.Helper.ChartPoint>();

            //testdata 有效
            if (testData != null && testData.SourceProcessData != null && testData.SourceProcessData.Count > 0)
            {
                // The first pass walks the points in list order and uses the ascending error of
                // each point's DataCycle1 entry, marked with an Up stroke.
                for (int i = 0; i < testData.SourceProcessData.Count; i++)
                {
                    if (testData.SourceProcessData[i].SetPointDataList != null && testData.SourceProcessData[i].SetPointDataList.Count > 0)
                    {
                        RTDIndicator_SingleCyclePointData sourceData = testData.SourceProcessData[i].DataCycle1;

                        if (sourceData != null)
                        {
                            // Entries whose error is NaN, for example from unparsable input, are
                            // left out of the chart.
                            if (!double.IsNaN(sourceData.AscReadingError))
                            {
                                Cal2Chart.Helper.ChartPoint point = new Cal2Chart.Helper.ChartPoint();
                                point.SetPoint = sourceData.SetPoint;
                                point.Error = sourceData.AscReadingError;
                                point.ErrorPercent = sourceData.AscReadingErrorPercent;
                                point.Tolerance = testData.ToleranceOfBase;
                                point.DecimalDigits = testData.UUTDecimalDigits;
                                point.Stroke = Cal2Chart.Helper.Stroke.Up;
                                pintList.Add(point);
                            }
                        }
                    }
                }

                // The second pass walks the points in reverse order with the descending errors and
                // a Down stroke. Three points give up to six chart points: P1, P2, P3 up, then P3,
                // P2, P1 down.
                for (int i = testData.SourceProcessData.Count - 1; i > -1; i--)
                {
                    if (testData.SourceProcessData[i].SetPointDataList != null && testData.SourceProcessData[i].SetPointDataList.Count > 0)
                    {
                        RTDIndicator_SingleCyclePointData sourceData = testData.SourceProcessData[i].DataCycle1;

                        if (sourceData != null)
                        {
                            if (!double.IsNaN(sourceData.DescReadingError))
                            {
                                Cal2Chart.Helper.ChartPoint point = new Cal2Chart.Helper.ChartPoint();
                                point.SetPoint = sourceData.SetPoint;
                                point.Error = sourceData.DescReadingError;
                                point.ErrorPercent = sourceData.DescReadingErrorPencent;
                                point.Tolerance = testData.ToleranceOfBase;
                                point.DecimalDigits = testData.UUTDecimalDigits;
                                point.Stroke = Cal2Chart.Helper.Stroke.Down;
                                pintList.Add(point);
                            }
                        }
                    }
                }
            }
            return pintList;
        }


        #region WPF2.0自动计算功能
        /// <summary>
        /// 计算单个检定点的容差，2.0 MACRO指定为全局计算所用容差。 = 允许裕量 + 关键点裕量
        /// </summary>
        /// <param name="spData"></param>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            // Returns NaN for every point. The tolerance that is actually used comes from
            // ToleranceOfBase, computed in CalculateTolerance.
            return double.NaN;
        }

        /// <summary>
        /// 初始化一个SetPoint
        /// </summary>
        public override void InitialSingleSetPoint(Cal2.DomainModel.Calibration.SetPointData.SetPointDataBase spData)
        {
        }
        /// <summary>
        /// 到得到当前SetPoint的四个值时，2.0使用这个方法检测数据是否有效，无需计算
        /// </summary>
        /// <param name="spData"></param>
        /// <returns></returns>
        public override bool ValidSingleSetPoint(Cal2.DomainModel.Calibration.SetPointData.SetPointDataBase spData)
        {
            // Reports every point as valid without looking at it. Real validation happens in
            // IsValidSensorData during Calculate.
            return true;
        }

        /// <summary>
        /// 计算单个SetPoint的四个值，比如回差
        /// </summary>
        /// <param name="spData"></param>
        /// <returns></returns>
        public override bool CalculateSingleSetPoint(Cal2.DomainModel.Calibration.SetPointData.SetPointDataBase spData)
        {
            // Reports success without computing anything. The per-point errors are worked out in
            // CalculateError through each point's own methods.
            return true;
        }

        #endregion

        /// <summary>
        /// 获取当前UUT表值需要保留的小数位数，2.0专用。
        /// 目前是根据量程自动计算
        /// </summary>
        /// <returns></returns>
        public int GetDecimalDigitsByLengthAndRange()
        {
        
          // Returns 2 whatever the UUT or its range. CalculateError rounds with UUTDecimalDigits,
          // which is set in Initialize from the resolution.
          return 2;

        }
    }
}
