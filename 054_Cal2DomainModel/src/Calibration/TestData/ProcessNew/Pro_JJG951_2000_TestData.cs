/*
 * Keeps the calibration test data and pass/fail logic for a unit whose UUT info is a
 * Pro_AnalogIndicatorGaugeInfo, covering indication error, hysteresis, switch and set-point
 * errors, and the visual items (appearance, insulation resistance, insulation strength,
 * stability). Initialize takes decimal digits from the UUT resolution, rebuilds the set-point and
 * switch collections from the profile, and computes the tolerances. Calculate recomputes
 * tolerances, validates the data, runs CalculateError and the visual checks, and then reduces the
 * statuses in TestItemStatusList to TestResult. Sub-item setters rerun their group check so group
 * statuses follow edits, and the visual items and item settings apply only when IsJJGMode is true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Core.Services;
using System.Windows.Data;
using System.Linq.Expressions;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.TestData.ProcessNew
{
    /// <summary>
    /// 本类为检定规程JJG951-2000示值误差试验数据类
    /// </summary>
    [Serializable]
    public class Pro_JJG951_2000_TestData : Pro_TestDataBase
    {
        #region 变量

        #region 外观与附件检查

        ///<summary>
        ///是否检查外观项
        ///</summary>
        private bool _IsCheckApperance = true;

        /// <summary>
        /// 外观检查项检定状态
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;

        /// <summary>
        /// 外观是否合格
        /// </summary>
        private CalibrationRecordTestItemStatus _IsPassAppearanceCheckItem = CalibrationRecordTestItemStatus.Pass;

        #endregion

        #region 绝缘电阻检查

        ///<summary>
        ///是否检查绝缘电阻
        ///</summary>
        private bool _IsCheckInsulationResistance = false;

        /// <summary>
        /// 绝缘电阻检查项检定状态
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;

        /// <summary>
        /// 绝缘电阻是否合格
        /// </summary>
        private CalibrationRecordTestItemStatus _IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;

        /// <summary>
        /// 绝缘电阻值
        /// </summary>
        private double _InsulationResistanceValue = 21.0d;

        ///<summary>
        ///是否检查绝缘电阻第一项
        ///</summary>
        private bool _IsCheckInsulationResistanceFirstItem = true;

        /// <summary>
        /// 绝缘电阻(一)是否合格
        /// </summary>
        private CalibrationRecordTestItemStatus _IsPassInsulationResistanceFirstItem = CalibrationRecordTestItemStatus.Pass;

        /// <summary>
        /// 绝缘电阻值第一项
        /// </summary>
        private double _FirstInsulationResistanceValue = 500.0d;

        ///<summary>
        ///是否检查绝缘电阻第二项
        ///</summary>
        private bool _IsCheckInsulationResistanceSecondItem = true;

        /// <summary>
        /// 绝缘电阻(二)是否合格
        /// </summary>
        private CalibrationRecordTestItemStatus _IsPassInsulationResistanceSecondItem = CalibrationRecordTestItemStatus.Pass;

        /// <summary>
        /// 绝缘电阻值第二项
        /// </summary>
        private double _SecondInsulationResistanceValue = 500.0d;
        #endregion

        #region 绝缘强度

        /// <summary>
        /// 是否检查绝缘强度
        /// </summary>
        private bool _IsCheckInsulationStrength = false;

        /// <summary>
        /// 绝缘强度检查项检定状态
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Pass;

        /// <summary>
        /// 绝缘强度是否合格
        /// </summary>
        private CalibrationRecordTestItemStatus _IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.Pass;

        #endregion

        #region 密封性试验

        /// <summary>
        /// 是否检查保持能力
        /// </summary>
        private bool _IsCheckStabilityError = false;

        /// <summary>
        /// 保持能力检查项检定状态
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfStabilityError = CalibrationRecordTestItemStatus.Pass;

        /// <summary>
        /// 保持能力是否合格
        /// </summary>
        private CalibrationRecordTestItemStatus _IsPassStabilityErrorItem = CalibrationRecordTestItemStatus.Pass;

        /// <summary>
        /// 保持能力预显代码
        /// </summary>
        private TestResultItemWithBool _TestItemOfStabilityErrorWithCode = null;

        #endregion

        #region 回差

        #region 最大读数差

        /// <summary>
        /// 最大读数差指标
        /// </summary>
        private double _MaxSetPointError = 0;

        /// <summary>
        /// 最大读数差指标字符串
        /// </summary>
        private string _MaxSetPointErrorStr;

        /// <summary>
        /// 最大读数差指标
        /// </summary>
        private double _MaxSwitchError = 0;

        /// <summary>
        /// 最大读数差指标字符串
        /// </summary>
        private string _MaxSwitchErrorStr;
        #endregion

        #region 允许读数差

        /// <summary>
        /// 允许设定点误差误差
        /// </summary>
        private double _ToleranceOfSetPoint = 0;

        /// <summary>
        /// 允许设定点误差误差字符串
        /// </summary>
        private string _ToleranceOfSetPointStr;

        /// <summary>
        /// 允许开调点误差误差
        /// </summary>
        private double _ToleranceOfSwitch = 0;

        /// <summary>
        /// 允许开调点误差误差字符串
        /// </summary>
        private string _ToleranceOfSwitchStr;
        #endregion

        #region 允许回差
        /// <summary>
        /// 允许重复性误差误差
        /// </summary>
        private double _ToleranceOfRepeat = 0;

        /// <summary>
        /// 允许重复性误差误差字符串
        /// </summary>
        private string _ToleranceOfRepeatStr;
        #endregion

        #region 重复性
        /// <summary>
        /// 是否检查重复性误差
        /// </summary>
        private bool _IsCheckRepeatabilityError = false;

        /// <summary>
        /// 重复性误差是否合格
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.InCalibration;

        /// <summary>
        /// 重复性误差指标
        /// </summary>
        private double _MaxEMFRepeatedValue = double.NaN;

        /// <summary>
        /// 重复性误差指标字符串
        /// </summary>
        private string _MaxEMFRepeatedValueStr;


        #endregion

        #region 开调重复性
        /// <summary>
        /// 是否检查开调重复性
        /// </summary>
        private bool _IsCheckSwitchRepeatabilityError = false;

        /// <summary>
        /// 可信性回差是否合格
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfSwitchRepeatabilityError = CalibrationRecordTestItemStatus.InCalibration;

        /// <summary>
        /// 可信性回差指标
        /// </summary>
        private double _MaxEMFSwitchRepeatedValue = double.NaN;

        /// <summary>
        /// 可信性回差指标字符串
        /// </summary>
        private string _MaxEMFSwitchRepeatedValueStr;


        /// <summary>
        /// 允许回差误差
        /// </summary>
        private double _ToleranceOfSwitchRepeat = 0;

        /// <summary>
        /// 允许回差误差字符串
        /// </summary>
        private string _ToleranceOfSwitchRepeatStr;
        #endregion

        #endregion

        #region 开关量

        /// <summary>
        /// 是否检查开量总误差
        /// </summary>
        private bool _IsCheckItemOfSwitch = false;

        /// <summary>
        /// 是否检查设定点值
        /// </summary>
        private bool _IsCheckItemOfSetPoint = false;

        /// <summary>
        /// 开调值数据集
        /// </summary>
        private ObservableCollection<ProSwitch_AnalogueIndicator_SetPointData> _SwitchProcessData = new ObservableCollection<ProSwitch_AnalogueIndicator_SetPointData>();
        #endregion

        #region 开调点

        /// <summary>
        /// 开调值误差检定状态
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfSwitch = CalibrationRecordTestItemStatus.NotCalibration;

        /// <summary>
        /// 设定点误差检定状态
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfSetPoint = CalibrationRecordTestItemStatus.NotCalibration;

        /// <summary>
        /// 是否所有开调值的误差都计算结果有效
        /// </summary>
        private bool _IsAllSwitchValueCalculatedValid = false;

        /// <summary>
        /// 是否使用电动势进行标定模式
        /// </summary>
        private bool _IsConverselyCalibration = false;
        #endregion
        #endregion

        /// <summary>
        /// 初始化一个数据中心模型测试项数据
        /// </summary>
        public Pro_JJG951_2000_TestData()
            : base()
        {
            // Initialize returns at once if UUTInfo is null at this point, so the fields keep
            // their declared defaults until UUT info is assigned and Initialize is called again.
            Initialize();//初始化
        }

        /// <summary>
        /// 根据UUT和Profile初始化一个数据中心模型测试项数据
        /// </summary>
        public Pro_JJG951_2000_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            // With UUT info, profile and accuracy handed to the base first, Initialize can read
            // the UUT resolution and the profile points to build the collections and tolerances.
            Initialize();//初始化
        }

        #region 外观
        /// <summary>
        /// 是否检查外观项
        /// </summary>
        public bool IsCheckApperance
        {
            // InitialCalibrationItems sets this from the AppearanceCheck item setting; the setter
            // only hands the value to SetPropertyValue and runs no check.
            get { return _IsCheckApperance; }
            set
            {
                this.SetPropertyValue(ref _IsCheckApperance, value, "IsCheckApperance");
            }
        }

        /// <summary>
        /// 外观检查项检定状态
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfAppearanceCheck
        {
            // DoAppearanceCheck writes this group status, and InitialCalibrationItems may set it
            // from the item setting; it is part of both status lists in JJG mode.
            get { return _TestItemOfAppearanceCheck; }
            set
            {
                this.SetPropertyValue(ref _TestItemOfAppearanceCheck, value, "TestItemOfAppearanceCheck", true);
            }
        }

        /// <summary>
        /// 外观检查项预显代码
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheckWithCode
        {
            get
            {
                // A new TestResultItemWithBool is built on every read, tagged with the code
                // AppearanceCheck and the current status, so a change made to a returned object
                // does not stay with this instance.
                return new TestResultItemWithBool("AppearanceCheck") { TestItemStatus = TestItemOfAppearanceCheck };
            }
        }

        /// <summary>
        /// 判断外观是否通过
        /// </summary>
        public bool DoAppearanceCheck()
        {
            // NotCalibration counts as passed and leaves the status as it is, so excluded items
            // never turn into UnPass here.
            if (TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.NotCalibration)
                return true;

            // Any pass-item value other than Pass, including InCalibration, fails the group; e.g.
            // IsPassAppearanceCheckItem = UnPass sets TestItemOfAppearanceCheck to UnPass and
            // returns false, while Pass sets it to Pass and returns true.
            if (IsPassAppearanceCheckItem != CalibrationRecordTestItemStatus.Pass)
            {
                TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.UnPass;
                return false;
            }
            TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
            return true;
        }

        /// <summary>
        /// 外观是否合格
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassAppearanceCheckItem
        {
            // The setter reruns DoAppearanceCheck only when SetPropertyValue returns true, so the
            // group status follows the single item after an edit.
            get { return _IsPassAppearanceCheckItem; }
            set
            {
                //单项外观检查为不合格，外观整项重新判定
                if (this.SetPropertyValue(ref _IsPassAppearanceCheckItem, value, "IsPassAppearanceCheckItem"))
                    DoAppearanceCheck();
            }
        }

        #endregion

        #region 绝缘电阻

        /// <summary>
        /// 是否检查绝缘电阻
        /// </summary>
        public bool IsCheckInsulationResistance
        {
            // InitialCalibrationItems sets this from the InsulationResistance item setting; the
            // group check itself reads the first and second sub-item flags, not this one.
            get { return _IsCheckInsulationResistance; }
            set
            {
                this.SetPropertyValue(ref _IsCheckInsulationResistance, value, "IsCheckInsulationResistance");
            }
        }

        /// <summary>
        /// 绝缘电阻检查项检定状态
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfInsulationResistance
        {
            // DoIsPassInsulationResistance and InitialCalibrationItems write this group status;
            // NotCalibration makes the group check return true without changing it.
            get { return _TestItemOfInsulationResistance; }
            set
            {
                this.SetPropertyValue(ref _TestItemOfInsulationResistance, value, "TestItemOfInsulationResistance", true);
            }
        }

        /// <summary>
        /// 绝缘电阻检查项预显代码
        /// </summary>
        public TestResultItemWithBool TestItemOfInsulationResistanceWithCode
        {
            get
            {
                // Built fresh on every read with the code InsulationResistance and the current
                // group status.
                return new TestResultItemWithBool("InsulationResistance") { TestItemStatus = TestItemOfInsulationResistance };
            }
        }

        /// <summary>
        /// 判断绝缘电阻是否通过
        /// </summary>
        public bool DoIsPassInsulationResistance()
        {
            // An excluded item (NotCalibration) counts as passed and is not rewritten.
            if (TestItemOfInsulationResistance == CalibrationRecordTestItemStatus.NotCalibration)
                return true;

            // Only sub-items whose check flag is on can fail the group; e.g. first item UnPass but
            // unchecked, second item Pass and checked gives Pass, while second item UnPass and
            // checked gives UnPass.
            if ((IsPassInsulationResistanceFirstItem != CalibrationRecordTestItemStatus.Pass && IsCheckInsulationResistanceFirstItem) || (IsPassInsulationResistanceSecondItem != CalibrationRecordTestItemStatus.Pass && IsCheckInsulationResistanceSecondItem))
            {
                TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.UnPass;
                return false;
            }
            TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
            return true;
        }

        /// <summary>
        /// 绝缘电阻是否合格
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassInsulationResistanceItem
        {
            // Setting this reruns DoIsPassInsulationResistance when SetPropertyValue returns true,
            // but that check reads only the first and second sub-items, so this value by itself
            // does not change the group status.
            get { return _IsPassInsulationResistanceItem; }
            set
            {
                //单项绝缘电阻检查为不合格，绝缘电阻整项重新判定
                if (this.SetPropertyValue(ref _IsPassInsulationResistanceItem, value, "IsPassInsulationResistanceItem"))
                    DoIsPassInsulationResistance();
            }
        }

        /// <summary>
        /// 绝缘电阻值
        /// </summary>
        public double InsulationResistanceValue
        {
            // The field starts at 21.0, above the threshold of 20 used by the setter, matching the
            // default Pass verdict.
            get { return _InsulationResistanceValue; }
            set
            {
                // Values below 20 judge UnPass and 20 or more judge Pass, e.g. 19.5 gives UnPass
                // and 20 gives Pass; NaN skips the judgement and keeps the last verdict. The
                // verdict is assigned before the new value is stored.
                if (!double.IsNaN(value))
                    IsPassInsulationResistanceItem = value < 20 ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;

                this.SetPropertyValue(ref _InsulationResistanceValue, value, "InsulationResistanceValue");
            }
        }

        /// <summary>
        /// 是否检查绝缘电阻第一项
        /// </summary>
        public bool IsCheckInsulationResistanceFirstItem
        {
            // Read by DoIsPassInsulationResistance to decide whether sub-item one can fail the
            // group, and by ImportOtherItemTestData to decide whether it copies a value into
            // FirstInsulationResistanceValue.
            get { return _IsCheckInsulationResistanceFirstItem; }
            set
            {
                this.SetPropertyValue(ref _IsCheckInsulationResistanceFirstItem, value, "IsCheckInsulationResistanceFirstItem");

                // The group check reruns on every assignment, not only on change, because turning
                // a sub-item on or off can flip the group result without any pass value changing.
                DoIsPassInsulationResistance();
            }
        }

        /// <summary>
        /// 绝缘电阻(一)是否合格
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassInsulationResistanceFirstItem
        {
            // A change reruns the group check, which counts this value only while
            // IsCheckInsulationResistanceFirstItem is true.
            get { return _IsPassInsulationResistanceFirstItem; }
            set
            {
                //单项绝缘电阻检查为不合格，绝缘电阻整项重新判定
                if (this.SetPropertyValue(ref _IsPassInsulationResistanceFirstItem, value, "IsPassInsulationResistanceFirstItem"))
                    DoIsPassInsulationResistance();
            }
        }

        /// <summary>
        /// 绝缘电阻值第一项
        /// </summary>
        public double FirstInsulationResistanceValue
        {
            // The field starts at 500.0, well above the threshold of 20, so sub-item one starts as
            // Pass.
            get { return _FirstInsulationResistanceValue; }
            set
            {
                // Same rule as the general value: below 20 gives UnPass (e.g. 15), 20 or more
                // gives Pass, NaN leaves the verdict as it was; the verdict is set before the
                // value is stored.
                if (!double.IsNaN(value))
                    IsPassInsulationResistanceFirstItem = value < 20 ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;

                this.SetPropertyValue(ref _FirstInsulationResistanceValue, value, "FirstInsulationResistanceValue");
            }
        }

        /// <summary>
        /// 是否检查绝缘电阻第二项
        /// </summary>
        public bool IsCheckInsulationResistanceSecondItem
        {
            // Read by DoIsPassInsulationResistance and by ImportOtherItemTestData, in the same way
            // as the first sub-item flag.
            get { return _IsCheckInsulationResistanceSecondItem; }
            set
            {
                this.SetPropertyValue(ref _IsCheckInsulationResistanceSecondItem, value, "IsCheckInsulationResistanceSecondItem");

                // Reruns the group check unconditionally so enabling or disabling sub-item two
                // takes effect at once.
                DoIsPassInsulationResistance();
            }
        }

        /// <summary>
        /// 绝缘电阻(二)是否合格
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassInsulationResistanceSecondItem
        {
            // A change reruns the group check, which counts this value only while
            // IsCheckInsulationResistanceSecondItem is true.
            get { return _IsPassInsulationResistanceSecondItem; }
            set
            {
                //单项绝缘电阻检查为不合格，绝缘电阻整项重新判定
                if (this.SetPropertyValue(ref _IsPassInsulationResistanceSecondItem, value, "IsPassInsulationResistanceSecondItem"))
                    DoIsPassInsulationResistance();
            }
        }

        /// <summary>
        /// 绝缘电阻值第二项
        /// </summary>
        public double SecondInsulationResistanceValue
        {
            get { return _SecondInsulationResistanceValue; }
            set
            {
                // Below 20 judges sub-item two UnPass, 20 or more Pass; e.g. 500 gives Pass. NaN
                // keeps the earlier verdict.
                if (!double.IsNaN(value))
                    IsPassInsulationResistanceSecondItem = value < 20 ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;

                this.SetPropertyValue(ref _SecondInsulationResistanceValue, value, "SecondInsulationResistanceValue");
            }
        }
        #endregion

        #region 绝缘强度

        /// <summary>
        /// 是否检查绝缘强度
        /// </summary>
        public bool IsCheckInsulationStrength
        {
            // InitialCalibrationItems sets this from the InsulationStrength item setting;
            // DoIsPassInsulationStrength does not read it.
            get { return _IsCheckInsulationStrength; }
            set
            {
                this.SetPropertyValue(ref _IsCheckInsulationStrength, value, "IsCheckInsulationStrength");
            }
        }

        /// <summary>
        /// 绝缘强度检查项检定状态
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfInsulationStrength
        {
            // Written by DoIsPassInsulationStrength and InitialCalibrationItems; in JJG mode it is
            // one of the statuses IsPass reduces.
            get { return _TestItemOfInsulationStrength; }
            set
            {
                this.SetPropertyValue(ref _TestItemOfInsulationStrength, value, "TestItemOfInsulationStrength", true);
            }
        }

        /// <summary>
        /// 绝缘强度检查项预显代码
        /// </summary>
        public TestResultItemWithBool TestItemOfInsulationStrengthWithCode
        {
            get
            {
                // Built fresh on every read with the code InsulationStrength and the current
                // status.
                return new TestResultItemWithBool("InsulationStrength") { TestItemStatus = TestItemOfInsulationStrength };
            }
        }

        /// <summary>
        /// 判断绝缘强度是否通过
        /// </summary>
        public bool DoIsPassInsulationStrength()
        {
            // NotCalibration counts as passed and is left unchanged.
            if (TestItemOfInsulationStrength == CalibrationRecordTestItemStatus.NotCalibration)
                return true;

            // Only an exact Pass passes; UnPass or InCalibration on the single item sets the group
            // to UnPass and returns false.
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
        /// 绝缘强度是否合格
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassInsulationStrengthItem
        {
            // The setter reruns DoIsPassInsulationStrength when SetPropertyValue returns true.
            get { return _IsPassInsulationStrengthItem; }
            set
            {
                //单项绝缘强度检查为不合格，绝缘强度整项重新判定
                if (this.SetPropertyValue(ref _IsPassInsulationStrengthItem, value, "IsPassInsulationStrengthItem"))
                    DoIsPassInsulationStrength();
            }
        }

        #endregion

        #region 密封性试验

        /// <summary>
        /// 是否检查保持能力
        /// </summary>
        public bool IsCheckStabilityError
        {
            // Set from the StabilityError item setting, and also copied from another record by
            // ImportOtherItemTestData.
            get { return _IsCheckStabilityError; }
            set
            {
                this.SetPropertyValue(ref _IsCheckStabilityError, value, "IsCheckStabilityError");
            }
        }

        /// <summary>
        /// 保持能力检查项检定状态
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfStabilityError
        {
            // Written by DoIsPassStabilityError and InitialCalibrationItems; the setter keeps the
            // cached WithCode object in step.
            get { return _TestItemOfStabilityError; }
            set
            {
                this.SetPropertyValue(ref _TestItemOfStabilityError, value, "TestItemOfStabilityError", true);
                // Reading TestItemOfStabilityErrorWithCode creates the cached object on first use,
                // so this assignment never meets null and the cached status always matches the
                // latest value set here.
                this.TestItemOfStabilityErrorWithCode.TestItemStatus = value;
            }
        }


        /// <summary>
        /// 保持能力检查项预显代码
        /// </summary>
        public TestResultItemWithBool TestItemOfStabilityErrorWithCode
        {
            get
            {
                // Unlike the other WithCode properties, which build a new object on every read,
                // this one is created once and kept in the field, so a Note set on it stays with
                // this instance.
                if (_TestItemOfStabilityErrorWithCode == null)
                {
                    _TestItemOfStabilityErrorWithCode = new TestResultItemWithBool("StabilityError") { TestItemStatus = TestItemOfStabilityError };
                }
                return _TestItemOfStabilityErrorWithCode;
            }
        }

        /// <summary>
        /// 判断保持能力是否通过
        /// </summary>
        public bool DoIsPassStabilityError()
        {
            // NotCalibration counts as passed and the status is left as it is.
            if (TestItemOfStabilityError == CalibrationRecordTestItemStatus.NotCalibration)
                return true;

            // Only an exact Pass on the single item passes the group; any other value sets UnPass
            // and returns false.
            if (IsPassStabilityErrorItem == CalibrationRecordTestItemStatus.Pass)
            {
                TestItemOfStabilityError = CalibrationRecordTestItemStatus.Pass;
                return true;
            }
            else
            {
                TestItemOfStabilityError = CalibrationRecordTestItemStatus.UnPass;
                return false;
            }
        }

        /// <summary>
        /// 保持能力是否合格
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassStabilityErrorItem
        {
            // The setter reruns DoIsPassStabilityError when SetPropertyValue returns true.
            get { return _IsPassStabilityErrorItem; }
            set
            {
                //单项保持能力检查为不合格，保持能力整项重新判定
                if (this.SetPropertyValue(ref _IsPassStabilityErrorItem, value, "IsPassStabilityErrorItem"))
                    DoIsPassStabilityError();
            }
        }
        #endregion

        #region 开关调试用数据
        /// <summary>
        /// 是否进行开关绝状态调值模式
        /// </summary>
        public bool IsCheckItemOfSwitch
        {
            // Set from the DifferentialGap item setting by InitialCalibrationItems; uses the
            // expression overload of SetPropertyValue to name the property.
            get { return _IsCheckItemOfSwitch; }
            set
            {
                this.SetPropertyValue(ref _IsCheckItemOfSwitch, value, () => IsCheckItemOfSwitch);
            }
        }

        /// <summary>
        /// 是否检查设定点值
        /// </summary>
        public bool IsCheckItemOfSetPoint
        {
            // Set from the SetPointDeviation item setting by InitialCalibrationItems.
            get { return _IsCheckItemOfSetPoint; }
            set
            {
                this.SetPropertyValue(ref _IsCheckItemOfSetPoint, value, () => IsCheckItemOfSetPoint);
            }
        }

        /// <summary>
        /// 开调值数据集
        /// </summary>
        public ObservableCollection<ProSwitch_AnalogueIndicator_SetPointData> SwitchProcessData
        {
            // InitilizeProfile replaces this with a new collection, one entry per profile switch
            // point; Clear keeps the collection and its entries and only clears their test data.
            get { return _SwitchProcessData; }
            set
            {
                this.SetPropertyValue(ref _SwitchProcessData, value, () => SwitchProcessData);
            }
        }

        /// <summary>
        /// 开调值误差检定状态
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfSwitch
        {
            // InitilizeProfile sets this to InCalibration or NotCalibration depending on the
            // profile's IsCheckSwitchValue, and CalculateError then sets Pass or UnPass.
            get { return _TestItemOfSwitch; }
            set
            {
                this.SetPropertyValue(ref _TestItemOfSwitch, value, "TestItemOfSwitch", true);
            }
        }

        /// <summary>
        /// 开调值误差检查项预显代码
        /// </summary>
        public TestResultItemWithBool TestItemOfSwitchWithCode
        {
            get
            {
                // Built fresh on every read with the code DifferentialGap, the same code
                // InitialCalibrationItems looks up for this item.
                return new TestResultItemWithBool("DifferentialGap") { TestItemStatus = TestItemOfSwitch };
            }
        }

        /// <summary>
        /// 设定点误差检定状态
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfSetPoint
        {
            // Follows the same path as TestItemOfSwitch: set up by InitilizeProfile, judged by
            // CalculateError against ToleranceOfSetPoint.
            get { return _TestItemOfSetPoint; }
            set
            {
                this.SetPropertyValue(ref _TestItemOfSetPoint, value, "TestItemOfSetPoint", true);
            }
        }

        /// <summary>
        /// 设定点误差检查项预显代码
        /// </summary>
        public TestResultItemWithBool TestItemOfSetPointWithCode
        {
            get
            {
                // Built fresh on every read with the code SetPointDeviation, matching the item
                // setting code used in InitialCalibrationItems.
                return new TestResultItemWithBool("SetPointDeviation") { TestItemStatus = TestItemOfSetPoint };
            }
        }

        /// <summary>
        /// 是否所有开调值的误差都计算结果有效
        /// </summary>
        public bool IsAllSwitchValueCalculatedValid
        {
            get { return _IsAllSwitchValueCalculatedValid; }
            set
            { this.SetPropertyValue(ref _IsAllSwitchValueCalculatedValid, value, "IsAllSwitchValueCalculatedValid"); }
        }

        /// <summary>
        /// 设定点误差指标
        /// </summary>
        public double MaxSetPointError
        {
            get { return _MaxSetPointError; }
            set
            {
                // The number is stored first, then the display string is derived from it.
                SetPropertyValue(ref _MaxSetPointError, value, "MaxSetPointError");

                // NaN gives an empty string; otherwise the value is rounded to UUTDecimalDigits by
                // DecimalDigitsRound.Round.
                if (double.IsNaN(value))
                    MaxSetPointErrorStr = "";
                else
                    MaxSetPointErrorStr = DecimalDigitsRound.Round(value, UUTDecimalDigits);
            }
        }

        /// <summary>
        /// 设定点误差指标字符串
        /// </summary>
        public string MaxSetPointErrorStr
        {
            get { return _MaxSetPointErrorStr; }
            set
            {
                SetPropertyValue(ref _MaxSetPointErrorStr, value, "MaxSetPointErrorStr");
            }
        }

        /// <summary>
        /// 开调值误差指标
        /// </summary>
        public double MaxSwitchError
        {
            get { return _MaxSwitchError; }
            set
            {
                // Stored first, then mirrored into MaxSwitchErrorStr.
                SetPropertyValue(ref _MaxSwitchError, value, "MaxSwitchError");

                // NaN gives an empty string; otherwise the value is rounded to UUTDecimalDigits.
                if (double.IsNaN(value))
                    MaxSwitchErrorStr = "";
                else
                    MaxSwitchErrorStr = DecimalDigitsRound.Round(value, UUTDecimalDigits);
            }
        }

        /// <summary>
        /// 开调值误差指标字符串
        /// </summary>
        public string MaxSwitchErrorStr
        {
            get { return _MaxSwitchErrorStr; }
            set
            {
                SetPropertyValue(ref _MaxSwitchErrorStr, value, "MaxSwitchErrorStr");
            }
        }

        /// <summary>
        /// 允许设定点误差误差
        /// </summary>
        public double ToleranceOfSetPoint
        {
            get { return _ToleranceOfSetPoint; }
            set
            {
                // CalculateTolerance sets this equal to ToleranceOfReading, so the set-point limit
                // follows the reading tolerance.
                SetPropertyValue(ref _ToleranceOfSetPoint, value, "ToleranceOfSetPoint");

                // NaN gives an empty string; otherwise the string is "±" plus the raw value, e.g.
                // 0.5 gives "±0.5", without rounding.
                if (double.IsNaN(value))
                    ToleranceOfSetPointStr = "";
                else
                    ToleranceOfSetPointStr = "±" + value;
            }
        }

        /// <summary>
        /// 允许设定点误差误差字符串
        /// </summary>
        public string ToleranceOfSetPointStr
        {
            get { return _ToleranceOfSetPointStr; }
            set
            {
                SetPropertyValue(ref _ToleranceOfSetPointStr, value, "ToleranceOfSetPointStr");
            }
        }

        /// <summary>
        /// 允许开调点误差误差
        /// </summary>
        public double ToleranceOfSwitch
        {
            get { return _ToleranceOfSwitch; }
            set
            {
                // CalculateTolerance sets this from the full-scale accuracy and the input span.
                SetPropertyValue(ref _ToleranceOfSwitch, value, "ToleranceOfSwitch");

                // NaN gives an empty string; otherwise a one-sided range is shown, e.g. 0.5 gives
                // "(0~0.5)".
                if (double.IsNaN(value))
                    ToleranceOfSwitchStr = "";
                else
                    ToleranceOfSwitchStr = "(0~" + value + ")";
            }
        }

        /// <summary>
        /// 允许开关误差误差字符串
        /// </summary>
        public string ToleranceOfSwitchStr
        {
            get { return _ToleranceOfSwitchStr; }
            set
            {
                SetPropertyValue(ref _ToleranceOfSwitchStr, value, "ToleranceOfSwitchStr");
            }
        }
        #endregion
        #region 重复性

        /// <summary>
        /// 是否检查重复性误差
        /// </summary>
        public bool IsCheckRepeatabilityError
        {
            // Set from the RepeatabilityError item setting by InitialCalibrationItems.
            get { return _IsCheckRepeatabilityError; }
            set
            {
                this.SetPropertyValue(ref _IsCheckRepeatabilityError, value, "IsCheckRepeatabilityError");
            }
        }

        /// <summary>
        /// 可信性误差检查项检定状态
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfRepeatabilityError
        {
            // The field starts at InCalibration; this status is not part of TestItemStatusList, so
            // it does not affect IsPass.
            get { return _TestItemOfRepeatabilityError; }
            set
            {
                this.SetPropertyValue(ref _TestItemOfRepeatabilityError, value, "TestItemOfRepeatabilityError", true);
            }
        }

        /// <summary>
        /// 可信性误差检查项预显代码
        /// </summary>
        public TestResultItemWithBool TestItemOfRepeatabilityErrorWithCode
        {
            get
            {
                // Built fresh on every read with the code RepeatabilityError and the current
                // status.
                return new TestResultItemWithBool("RepeatabilityError") { TestItemStatus = TestItemOfRepeatabilityError };
            }
        }

        /// <summary>
        /// 允许重复性的误
        /// </summary>
        public double ToleranceOfRepeat
        {
            get { return _ToleranceOfRepeat; }
            set
            {
                // The string is derived before the number is stored: NaN gives an empty string,
                // any other value is formatted with TailComplementZeroToCertainDigits at
                // UUTDecimalDigits.
                if (double.IsNaN(value))
                    ToleranceOfRepeatStr = "";
                else
                    ToleranceOfRepeatStr = string.Format("{0}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, UUTDecimalDigits));

                SetPropertyValue(ref _ToleranceOfRepeat, value, "ToleranceOfRepeat");
            }
        }

        /// <summary>
        /// 允许重复性的误差字符串
        /// </summary>
        public string ToleranceOfRepeatStr
        {
            get { return _ToleranceOfRepeatStr; }
            set { this.SetPropertyValue(ref _ToleranceOfRepeatStr, value, () => ToleranceOfRepeatStr); }
        }

        /// <summary>
        /// 最大重复性误差
        /// </summary>
        public double MaxEMFRepeatedValue
        {
            get { return _MaxEMFRepeatedValue; }
            set
            {
                // NaN gives an empty string; otherwise the value is rounded to
                // ReferenceDecimalDigits, one digit more than UUTDecimalDigits, before the number
                // itself is stored.
                if (double.IsNaN(value))
                    MaxEMFRepeatedValueStr = "";
                else
                    MaxEMFRepeatedValueStr = DecimalDigitsRound.Round(value, ReferenceDecimalDigits);

                this.SetPropertyValue(ref _MaxEMFRepeatedValue, value, () => MaxEMFRepeatedValue);
            }
        }

        /// <summary>
        /// 最大重复误差字符串
        /// </summary>
        public string MaxEMFRepeatedValueStr
        {
            get { return _MaxEMFRepeatedValueStr; }
            set { this.SetPropertyValue(ref _MaxEMFRepeatedValueStr, value, () => MaxEMFRepeatedValueStr); }
        }
        #endregion

        #region 开调重复性


        /// <summary>
        /// 是否检查开调重复性误差
        /// </summary>
        public bool IsCheckSwitchRepeatabilityError
        {
            // Set from the SwitchRepeatabilityError item setting by InitialCalibrationItems.
            get { return _IsCheckSwitchRepeatabilityError; }
            set
            {
                this.SetPropertyValue(ref _IsCheckSwitchRepeatabilityError, value, "IsCheckSwitchRepeatabilityError");
            }
        }

        /// <summary>
        /// 可信性回差检查项检定状态
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfSwitchRepeatabilityError
        {
            // The field starts at InCalibration; like the repeatability status it is outside
            // TestItemStatusList and does not affect IsPass.
            get { return _TestItemOfSwitchRepeatabilityError; }
            set
            {
                this.SetPropertyValue(ref _TestItemOfSwitchRepeatabilityError, value, "TestItemOfSwitchRepeatabilityError", true);
            }
        }

        /// <summary>
        /// 可信性回差检查项预显代码
        /// </summary>
        public TestResultItemWithBool TestItemOfSwitchRepeatabilityErrorWithCode
        {
            get
            {
                // Built fresh on every read with the code SwitchRepeatabilityError and the current
                // status.
                return new TestResultItemWithBool("SwitchRepeatabilityError") { TestItemStatus = TestItemOfSwitchRepeatabilityError };
            }
        }

        /// <summary>
        /// 允许回差的误
        /// </summary>
        public double ToleranceOfSwitchRepeat
        {
            get { return _ToleranceOfSwitchRepeat; }
            set
            {
                // Same formatting as ToleranceOfRepeat: NaN gives an empty string, other values
                // use TailComplementZeroToCertainDigits at UUTDecimalDigits, and the number is
                // stored afterwards.
                if (double.IsNaN(value))
                    ToleranceOfSwitchRepeatStr = "";
                else
                    ToleranceOfSwitchRepeatStr = string.Format("{0}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, UUTDecimalDigits));

                SetPropertyValue(ref _ToleranceOfSwitchRepeat, value, "ToleranceOfSwitchRepeat");
            }
        }

        /// <summary>
        /// 允许回差的误差字符串
        /// </summary>
        public string ToleranceOfSwitchRepeatStr
        {
            get { return _ToleranceOfSwitchRepeatStr; }
            set { this.SetPropertyValue(ref _ToleranceOfSwitchRepeatStr, value, () => ToleranceOfSwitchRepeatStr); }
        }

        /// <summary>
        /// 最大回差误差
        /// </summary>
        public double MaxEMFSwitchRepeatedValue
        {
            get { return _MaxEMFSwitchRepeatedValue; }
            set
            {
                // NaN gives an empty string; otherwise the value is rounded to
                // ReferenceDecimalDigits before the number is stored.
                if (double.IsNaN(value))
                    MaxEMFSwitchRepeatedValueStr = "";
                else
                    MaxEMFSwitchRepeatedValueStr = DecimalDigitsRound.Round(value, ReferenceDecimalDigits);

                this.SetPropertyValue(ref _MaxEMFSwitchRepeatedValue, value, () => MaxEMFSwitchRepeatedValue);
            }
        }

        /// <summary>
        /// 最大回差字符串
        /// </summary>
        public string MaxEMFSwitchRepeatedValueStr
        {
            get { return _MaxEMFSwitchRepeatedValueStr; }
            set { this.SetPropertyValue(ref _MaxEMFSwitchRepeatedValueStr, value, () => MaxEMFSwitchRepeatedValueStr); }
        }
        #endregion

        #region 预显代码
        /// <summary>
        /// 检定项目状态集合
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                // A new list is built on each read, so IsPass always sees current statuses; in JJG
                // mode it holds eight statuses including the four visual items.
                if (this.IsJJGMode)
                {
                    return new List<CalibrationRecordTestItemStatus>
                    {
                        this.TestItemOfReadingError,  
                        this.TestItemOfHysteresisError, 
                        this.TestItemOfAppearanceCheck,
                        this.TestItemOfInsulationResistance,
                        this.TestItemOfInsulationStrength,
                        this.TestItemOfStabilityError,
                        this.TestItemOfSwitch,
                        this.TestItemOfSetPoint

                    };
                }
                // Outside JJG mode only reading error, hysteresis, switch and set-point statuses
                // count toward IsPass.
                return new List<CalibrationRecordTestItemStatus>
                {
                    this.TestItemOfReadingError,  
                    this.TestItemOfHysteresisError, 
                    this.TestItemOfSwitch,
                    this.TestItemOfSetPoint
                };
            }
        }

        /// <summary>
        /// 目测检定项目状态集合
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> VisualTestItemStatusList
        {
            get
            {
                if (this.IsJJGMode)
                {
                    // Lists the four visual item statuses; outside JJG mode the list is empty.
                    return new List<CalibrationRecordTestItemStatus>{
                        this.TestItemOfAppearanceCheck,
                        this.TestItemOfInsulationResistance,
                        this.TestItemOfInsulationStrength,
                        this.TestItemOfStabilityError};
                }
                return new List<CalibrationRecordTestItemStatus>();
            }
        }
        #endregion

        #region 方法

        /// <summary>
        /// 初始化检定项目
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Passing isNew = false keeps any status already judged Pass or UnPass for items that
            // are still calibrated.
            InitialCalibrationItems(false, calItemsSetting);
        }

        /// <summary>
        /// 初始化检定项目
        /// </summary>
        /// <param name="isNew">是否新建</param>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Outside JJG mode nothing is applied, not even the reading-error status set below.
            if (!this.IsJJGMode)
            {
                return;
            }


            CalibrationItem itemSetting;
            // Each item is looked up by its Code with FirstOrDefault; an absent code leaves that
            // item's flag and status untouched, and with duplicate codes only the first entry
            // counts.
            itemSetting = calItemsSetting.Where(item => item.Code == "AppearanceCheck").FirstOrDefault();
            if (itemSetting != null)
            {
                // Settings are compared by StatusID; only InCalibration turns the check on, and
                // any other selected status is copied as the item's final status.
                if (itemSetting.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    this.IsCheckApperance = true;
                    // The status is reset to Pass for a new record or when it is neither Pass nor
                    // UnPass, e.g. InCalibration or NotCalibration from an earlier setting; an
                    // existing UnPass survives when isNew is false.
                    if (isNew || (TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.Pass && TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.UnPass))
                    {
                        this.TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                        // The group status is set to Pass before the single item, so the
                        // DoAppearanceCheck triggered by this setter does not stop at a
                        // NotCalibration status and confirms Pass.
                        this.IsPassAppearanceCheckItem = CalibrationRecordTestItemStatus.Pass;
                    }
                }
                else
                {
                    this.IsCheckApperance = false;
                    // The parsed status, e.g. NotCalibration, replaces the group status, and the
                    // Do… checks then treat NotCalibration as passed.
                    this.TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Parse(itemSetting.SelectedStatus.StatusID);
                }
            }


            // Reading error is always calibrated in JJG mode, whatever the settings contain.
            this.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            this.IsCheckReadingError = true;

            // Hysteresis has no sub-item, so only its status is preset to Pass when it is
            // calibrated.
            itemSetting = calItemsSetting.Where(item => item.Code == "HysteresisError").FirstOrDefault();
            if (itemSetting != null)
            {
                if (itemSetting.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    this.IsCheckHysteresisError = true;
                    if (isNew || (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass && TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass))
                    {
                        this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                    }
                }
                else
                {
                    this.IsCheckHysteresisError = false;
                    this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(itemSetting.SelectedStatus.StatusID);
                }
            }

            //仪表在绝缘检查项的检定状态
            itemSetting = calItemsSetting.Where(item => item.Code == "InsulationResistance").FirstOrDefault();
            if (itemSetting != null)
            {
                if (itemSetting.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    this.IsCheckInsulationResistance = true;
                    // For a new record or an unjudged status both the general pass item and the
                    // group status become Pass; the setter's recheck reads only the two sub-items.
                    if (isNew || (TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.Pass && TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.UnPass))
                    {
                        this.IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
                        this.TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
                    }
                }
                else
                {
                    this.IsCheckInsulationResistance = false;
                    this.TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Parse(itemSetting.SelectedStatus.StatusID);
                }
            }


            //常规检查项的绝缘检查项的检定状态
            itemSetting = calItemsSetting.Where(item => item.Code == "InsulationStrength").FirstOrDefault();
            if (itemSetting != null)
            {
                if (itemSetting.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    this.IsCheckInsulationStrength = true;
                    // Same pattern as insulation resistance: the single pass item and the group
                    // status are both preset to Pass.
                    if (isNew || (TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.Pass && TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.UnPass))
                    {
                        this.IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.Pass;
                        this.TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Pass;
                    }
                }
                else
                {
                    this.IsCheckInsulationStrength = false;
                    this.TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Parse(itemSetting.SelectedStatus.StatusID);
                }
            }

            //常规检查项的保持能力检查项的检定状态
            itemSetting = calItemsSetting.Where(item => item.Code == "StabilityError").FirstOrDefault();
            if (itemSetting != null)
            {
                if (itemSetting.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    this.IsCheckStabilityError = true;
                    // The pass item is set before the group status; its recheck runs against the
                    // old group status and the next line then fixes the group at Pass.
                    if (isNew || (TestItemOfStabilityError != CalibrationRecordTestItemStatus.Pass && TestItemOfStabilityError != CalibrationRecordTestItemStatus.UnPass))
                    {
                        this.IsPassStabilityErrorItem = CalibrationRecordTestItemStatus.Pass;
                        this.TestItemOfStabilityError = CalibrationRecordTestItemStatus.Pass;
                    }
                }
                else
                {
                    this.IsCheckStabilityError = false;
                    this.TestItemOfStabilityError = CalibrationRecordTestItemStatus.Parse(itemSetting.SelectedStatus.StatusID);
                }
            }

            //开关调值专用项的重复性检查项的检定状态
            itemSetting = calItemsSetting.Where(item => item.Code == "RepeatabilityError").FirstOrDefault();
            if (itemSetting != null)
            {
                if (itemSetting.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    this.IsCheckRepeatabilityError = true;
                    // Only the status is preset; repeatability has no separate pass item.
                    if (isNew || (TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.Pass && TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.UnPass))
                    {
                        this.TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.Pass;
                    }
                }
                else
                {
                    this.IsCheckRepeatabilityError = false;
                    this.TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.Parse(itemSetting.SelectedStatus.StatusID);
                }
            }

            //开关调值专用项的设定点项的检定状态
            itemSetting = calItemsSetting.Where(item => item.Code == "SetPointDeviation").FirstOrDefault();
            if (itemSetting != null)
            {
                if (itemSetting.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    this.IsCheckItemOfSetPoint = true;
                    // The set-point status is preset to Pass here, although InitilizeProfile sets
                    // it to InCalibration or NotCalibration whenever the profile is rebuilt.
                    if (isNew || (TestItemOfSetPoint != CalibrationRecordTestItemStatus.Pass && TestItemOfSetPoint != CalibrationRecordTestItemStatus.UnPass))
                    {
                        this.TestItemOfSetPoint = CalibrationRecordTestItemStatus.Pass;
                    }
                }
                else
                {
                    this.IsCheckItemOfSetPoint = false;
                    this.TestItemOfSetPoint = CalibrationRecordTestItemStatus.Parse(itemSetting.SelectedStatus.StatusID);
                }
            }

            //开关调值专用项的差动间隔(开调值)检查项的检定状态
            itemSetting = calItemsSetting.Where(item => item.Code == "DifferentialGap").FirstOrDefault();
            if (itemSetting != null)
            {
                if (itemSetting.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    this.IsCheckItemOfSwitch = true;
                    // The switch status follows the same rule under the code DifferentialGap.
                    if (isNew || (TestItemOfSwitch != CalibrationRecordTestItemStatus.Pass && TestItemOfSwitch != CalibrationRecordTestItemStatus.UnPass))
                    {
                        this.TestItemOfSwitch = CalibrationRecordTestItemStatus.Pass;
                    }
                }
                else
                {
                    this.IsCheckItemOfSwitch = false;
                    this.TestItemOfSwitch = CalibrationRecordTestItemStatus.Parse(itemSetting.SelectedStatus.StatusID);
                }
            }


            //开关调值专用项的可信性误差检查项的检定状态
            itemSetting = calItemsSetting.Where(item => item.Code == "SwitchRepeatabilityError").FirstOrDefault();
            if (itemSetting != null)
            {
                if (itemSetting.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    this.IsCheckSwitchRepeatabilityError = true;
                    // The switch repeatability status follows the same rule under the code
                    // SwitchRepeatabilityError.
                    if (isNew || (TestItemOfSwitchRepeatabilityError != CalibrationRecordTestItemStatus.Pass && TestItemOfSwitchRepeatabilityError != CalibrationRecordTestItemStatus.UnPass))
                    {
                        this.TestItemOfSwitchRepeatabilityError = CalibrationRecordTestItemStatus.Pass;
                    }
                }
                else
                {
                    this.IsCheckSwitchRepeatabilityError = false;
                    this.TestItemOfSwitchRepeatabilityError = CalibrationRecordTestItemStatus.Parse(itemSetting.SelectedStatus.StatusID);
                }
            }
        }

        /// <summary>
        /// 赋值许多检定值都使用到的数据
        /// </summary>
        public override void ImportOtherItemTestData(TestDataBase testdata)
        {
            // Visual item data is copied only in JJG mode.
            if (!this.IsJJGMode)
            {
                return;
            }
            if (testdata != null)
            {
                // Records of any other type are ignored, since the cast gives null.
                Pro_JJG951_2000_TestData tmp = testdata as Pro_JJG951_2000_TestData;

                if (tmp != null)
                {
                    // Assigning the pass item reruns DoAppearanceCheck here when SetPropertyValue
                    // returns true, so the group status follows the imported value.
                    this.IsPassAppearanceCheckItem = tmp.IsPassAppearanceCheckItem;
                    this.TestItemOfAppearanceCheckWithCode.Note = tmp.TestItemOfAppearanceCheckWithCode.Note;

                    this.IsPassInsulationStrengthItem = tmp.IsPassInsulationStrengthItem;
                    this.TestItemOfInsulationStrengthWithCode.Note = tmp.TestItemOfInsulationStrengthWithCode.Note;

                    // The general value is copied and judged against 20; each sub-item that is
                    // enabled here takes the same single value and is judged again, e.g. an
                    // imported 15 makes every enabled sub-item UnPass and the group UnPass.
                    this.InsulationResistanceValue = tmp.InsulationResistanceValue;
                    if (this.IsCheckInsulationResistanceFirstItem)
                    {
                        this.FirstInsulationResistanceValue = tmp.InsulationResistanceValue;
                    }
                    if (this.IsCheckInsulationResistanceSecondItem)
                    {
                        this.SecondInsulationResistanceValue = tmp.InsulationResistanceValue;
                    }

                    this.TestItemOfInsulationResistanceWithCode.Note = tmp.TestItemOfInsulationResistanceWithCode.Note;

                    // The pass item is assigned before the check flag, and its setter reruns
                    // DoIsPassStabilityError.
                    this.IsPassStabilityErrorItem = tmp.IsPassStabilityErrorItem;

                    // The stability check flag and the stability pass item are both copied here.
                    this.IsCheckStabilityError = tmp.IsCheckStabilityError;
                    this.TestItemOfStabilityErrorWithCode.Note = tmp.TestItemOfStabilityErrorWithCode.Note;
                }
            }
        }

        /// <summary>
        /// 初始化分组试验用数据集合
        /// </summary>
        public void InitilizeGroupedTestDataList()
        {
            // Without source data there is nothing to group, and GroupedTestDataList keeps its
            // current value.
            if (this.SourceProcessData == null)
            {
                return;
            }
            // The view groups SourceProcessData by the property name passed, "CycleNumber".
            this.GroupedTestDataList = CreateGroupedTestDataList(SourceProcessData, "CycleNumber");
        }

        /// <summary>
        /// 分组信息集合
        /// </summary>
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;

        /// <summary>
        /// 分组信息集合
        /// </summary>
        public ListCollectionView GroupedTestDataList
        {
            // The backing field is marked NonSerialized, so after deserialization this is null
            // until InitilizeGroupedTestDataList runs again.
            get { return _GroupedTestDataList; }
            set
            {
                this.SetPropertyValue(ref _GroupedTestDataList, value, () => this.GroupedTestDataList);
            }
        }

        /// <summary>
        /// 实测值数量
        /// </summary>
        private ObservableCollection<int> _Cycles;

        /// <summary>
        /// 实测值数量
        /// </summary>
        public ObservableCollection<int> Cycles
        {
            // Nothing in this class fills this collection; it only stores and notifies through
            // SetPropertyValue.
            get { return _Cycles; }
            set
            {
                this.SetPropertyValue(ref _Cycles, value, () => this.Cycles);
            }
        }

        /// <summary>
        /// 读数误差提示语
        /// </summary>
        public string ReadingErrorResultMessage
        {
            // Plain auto-property; nothing in this class sets or reads it.
            get;
            set;
        }

        /// <summary>
        /// 回差误差提示语
        /// </summary>
        public string HysteresisErrorResultMessage
        {
            get;
            set;
        }

        /// <summary>
        /// 是否使用电动势进行标定模式
        /// </summary>
        public bool IsConverselyCalibration
        {
            // Plain flag stored through SetPropertyValue.
            get { return _IsConverselyCalibration; }
            set
            { this.SetPropertyValue(ref _IsConverselyCalibration, value, "IsConverselyCalibration"); }
        }

        /// <summary>
        /// 是否为往返试验
        /// </summary>
        private bool _IsRoundTrip;

        /// <summary>
        /// 是否往返试验
        /// </summary>
        public bool IsRoundTrip
        {
            // Plain flag stored through SetPropertyValue; nothing in this class reads it.
            get { return _IsRoundTrip; }
            set { this.SetPropertyValue(ref _IsRoundTrip, value, () => this.IsRoundTrip); }
        }

        /// <summary>
        /// 赋值数据
        /// </summary>
        public override void AssignmentData()
        {
            // Without source data the switch data is skipped as well.
            if (this.SourceProcessData == null)
                return;
            #region 数据赋值

            foreach (Pro_AnalogueIndicator_SetPointData spData in this.SourceProcessData)
            {
                foreach (Pro_AnalogueIndicator_SingleCyclePointData pData in spData.SetPointDataList)
                {
                    // Each single-cycle record moves its own values through its AssignmentData.
                    pData.AssignmentData();
                }
            }

            // Profile must be a Pro_Analogue_IndicatorCalibrationProfile here, because the cast
            // result is read without a null check.
            Pro_Analogue_IndicatorCalibrationProfile profile = this.Profile as Pro_Analogue_IndicatorCalibrationProfile;
            if (profile.IsCheckSwitchValue)
            {
                if (this.SwitchProcessData == null)
                {
                    // A null switch collection ends the method; the source data above has already
                    // been assigned.
                    return;
                }
                foreach (ProSwitch_AnalogueIndicator_SetPointData spData in this.SwitchProcessData)
                {
                    spData.AssignmentData();
                }
            }
            #endregion
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            // Without UUT info no digits can be read, so nothing is reset or rebuilt.
            if (this.UUTInfo == null)
            {
                return;
            }
            // Clear resets TestResult and NoPassContent and clears the test data of the existing
            // collections before they are replaced.
            Clear();//复位

            // The UUT info must be a Pro_AnalogIndicatorGaugeInfo, since Resolution is read from
            // the cast result.
            Pro_AnalogIndicatorGaugeInfo uutInfo = this.UUTInfo as Pro_AnalogIndicatorGaugeInfo;

            //获取小数位
            this.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);

            //参考标准小数位为UUT小数位加1
            this.ReferenceDecimalDigits = UUTDecimalDigits + 1;
            //初始化检定点
            InitilizeProfile();
            // 初始化分组集合
            InitilizeGroupedTestDataList();

            // An exception from the tolerance calculation is swallowed, so Initialize still
            // finishes with the collections built.
            try
            {
                //计算允许误差
                CalculateTolerance();
            }
            catch { }
        }

        /// <summary>
        /// 初始化检定点
        /// </summary>
        /// <param name="isInitilizeRefValue">是否初始化标准器标称值及当量值</param>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            // Rebuilding the points discards any earlier result, so the overall result goes back
            // to InCalibration.
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            // Both collections are replaced, so earlier set-point and switch data, and any
            // references to the old collections, no longer belong to this object.
            this.SourceProcessData = new ObservableCollection<Pro_SetPointData_Base>();
            this.SwitchProcessData = new ObservableCollection<ProSwitch_AnalogueIndicator_SetPointData>();

            if (this.Profile != null && this.Profile.Points != null)
            {
                // One set-point record is made per profile point, each holding Profile.Cycles
                // single-cycle records; e.g. 3 points and 2 cycles give 3 set-point records with 6
                // cycle records in all.
                for (int i = 0; i < this.Profile.Points.Count; i++)
                {
                    Pro_AnalogueIndicator_SetPointData spData = new Pro_AnalogueIndicator_SetPointData(this, this.Profile.Points[i]);//设定点数据
                    for (int j = 0; j < this.Profile.Cycles; j++)
                    {
                        Pro_AnalogueIndicator_SingleCyclePointData pData = new Pro_AnalogueIndicator_SingleCyclePointData(this);
                        // CycleIndex and SequenceNumber are 1-based: the second cycle of the first
                        // point gets CycleIndex 2 and SequenceNumber 1.
                        pData.CycleIndex = j + 1;
                        pData.SequenceNumber = i + 1;
                        pData.SetPoint = this.Profile.Points[i].SetPoint;
                        pData.CalibrationPoint = this.Profile.Points[i];
                        spData.SetPointDataList.Add(pData);
                    }

                    // Each set-point record finishes its own setup only after all its cycle
                    // records are added, using isInitilizeRefValue.
                    spData.InitilizeProfile(isInitilizeRefValue);
                    this.SourceProcessData.Add(spData);
                }

                // All created calibration points go through Profile.RoundSetPoint, and
                // SequencingService.SetCollectionSequence is then applied to the whole collection.
                Profile.RoundSetPoint(SourceProcessData.Select(t => t.CalibrationPoint));
                SequencingService.SetCollectionSequence<Pro_SetPointData_Base>(SourceProcessData);
            }
            Pro_Analogue_IndicatorCalibrationProfile profile = this.Profile as Pro_Analogue_IndicatorCalibrationProfile;
            // The type test fails when the profile is of another type, leaving SwitchProcessData
            // empty and the switch statuses as they were.
            if (profile is Pro_Analogue_IndicatorCalibrationProfile)
            {
                if (profile.IsCheckSwitchValue)
                {
                    // Switch and set-point items start as InCalibration so CalculateError will
                    // judge them.
                    this.TestItemOfSwitch = CalibrationRecordTestItemStatus.InCalibration;
                    this.TestItemOfSetPoint = CalibrationRecordTestItemStatus.InCalibration;
                    for (int i = 0; i < profile.SwitchPoints.Count; i++)
                    {
                        ProSwitch_AnalogueIndicator_SetPointData swData = new
                            ProSwitch_AnalogueIndicator_SetPointData(this, profile.SwitchPoints[i]);
                        // Reference values are filled only on request; otherwise each switch
                        // record keeps what its constructor gave it.
                        if (isInitilizeRefValue)
                        {
                            swData.UUTRefValue = profile.SwitchPoints[i].SetPoint;
                            // The switch set point is the UUT reference value, and its
                            // TemperatureToEMF conversion is the electric reference value.
                            swData.UUTRefElectricValue
                                = ((this.UUTInfo as Pro_AnalogIndicatorGaugeInfo).TemperatureToEMF(profile.SwitchPoints[i].SetPoint));
                        }
                        this.SwitchProcessData.Add(swData);
                    }
                    // Switch calibration points are rounded and sequenced the same way as the
                    // source points.
                    Profile.RoundSetPoint(SwitchProcessData.Select(t => t.CalibrationPoint));
                    SequencingService.SetCollectionSequence<ProSwitch_AnalogueIndicator_SetPointData>(SwitchProcessData);
                }
                else
                {
                    // With switch values off both items become NotCalibration, which IsPass and
                    // GetIsDataCalcPass count as passed.
                    this.TestItemOfSwitch = CalibrationRecordTestItemStatus.NotCalibration;
                    this.TestItemOfSetPoint = CalibrationRecordTestItemStatus.NotCalibration;
                }
            }
        }

        /// <summary>
        /// 重置
        /// </summary>
        public override void Clear()
        {
            // Only results are reset here; the point collections and profile setup stay.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = string.Empty;
            // Each set-point record clears its own test data; the collection and its records
            // remain.
            if (this.SourceProcessData != null)
            {
                foreach (Pro_AnalogueIndicator_SetPointData spData in this.SourceProcessData)
                {
                    spData.ClearTestData();
                }
            }
            // The switch records are kept for the same reason as the source records; only their
            // test data is cleared.
            if (this.SwitchProcessData != null)
            {
                foreach (ProSwitch_AnalogueIndicator_SetPointData spData in this.SwitchProcessData)
                {
                    //不能调用SwitchProcessData.Clear();，因为TDAP模式要用到里面的东东
                    spData.ClearTestData();
                }
            }
        }

        /// <summary>
        /// 判断数据合法性
        /// </summary>
        /// <returns>数据合法</returns>
        public override bool IsValidData()
        {
            bool isValid = true;

            // Only the source set-point data is checked here; the switch data is not.
            if (!IsValidSensorData())//判断数据集合有效性
                isValid = false;

            return isValid;
        }

        /// <summary>
        /// 计算
        /// </summary>
        /// <returns>计算结果有效</returns>
        public override bool Calculate()
        {
            // Tolerances are computed before validation so the limits match the current UUT info;
            // CalculateError computes them once more.
            if (!CalculateTolerance())//计算允许误差 
            {
                return false;
            }
            // Invalid data ends the calculation before any status, NoPassContent or TestResult is
            // changed.
            if (!IsValidData())//判断数据是否有效
            {
                return false;
            }

            // Messages for failed items are collected here, first from CalculateError, then from
            // the visual checks.
            StringBuilder NoPassContentStringBuilder = new StringBuilder();
            //计算Error
            CalculateError(NoPassContentStringBuilder);

            // Visual items count only in JJG mode; items marked NotCalibration are skipped.
            if (this.IsJJGMode)
            {
                if (this.TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    if (!this.DoAppearanceCheck())
                    {
                        NoPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED"));
                    }
                }

                if (this.TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    if (!this.DoIsPassInsulationResistance())
                    {
                        NoPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTEDRESUNQUALIFIED"));
                    }
                }

                if (this.TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    if (!this.DoIsPassInsulationStrength())
                    {
                        NoPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSULATIONSTRENGTHUNQUALIFIED"));
                    }
                }

                if (this.TestItemOfStabilityError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    if (!this.DoIsPassStabilityError())
                    {
                        NoPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRONEW_KEEPWORKING_UNQUALIFIED"));
                    }
                }


            }

            // NoPassContent is replaced, not appended, so it lists only the failures of this run.
            this.NoPassContent = NoPassContentStringBuilder.ToString();
            // IsPass runs after all statuses are updated, so it reduces the results of this
            // calculation.
            this.TestResult = IsPass(); //判断是否合格
            // Returns true only when the overall result is Pass.
            return this.TestResult == CalibrationRecordTestItemStatus.Pass;
        }

        /// <summary>
        /// 判断是否合格,在所有的测试数据都判断合格的情况下才视为合格
        /// </summary>
        /// <returns>是否合格</returns>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            // Every listed status must be Pass or NotCalibration; one InCalibration or UnPass
            // gives UnPass, e.g. Pass, NotCalibration, InCalibration gives UnPass.
            return TestItemStatusList.All(b => { return b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration; }) ?
                CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
        }

        /// <summary>
        /// 获取不合格项目
        /// </summary>
        /// <returns>不合格项目</returns>
        public override String GetNoPassItem()
        {
            // Returns the message text built by the last Calculate, or empty after Clear.
            return NoPassContent;
        }

        /// <summary>
        /// 数据联接
        /// </summary>
        public override void DataMapping()
        {
            // Each set-point record and each of its cycle records is pointed back at this object,
            // which is needed after deserialization or copying.
            if (SourceProcessData != null)
            {
                foreach (Pro_AnalogueIndicator_SetPointData spData in this.SourceProcessData)
                {
                    spData.TestData = this;

                    foreach (Pro_AnalogueIndicator_SingleCyclePointData pData in spData.SetPointDataList)
                        pData.TestData = this;
                }
            }

            if (this.SwitchProcessData != null)
            {
                // Switch records and their cycle records get the same back-reference.
                foreach (ProSwitch_AnalogueIndicator_SetPointData spData in SwitchProcessData)
                {
                    spData.TestData = this;
                    foreach (ProSwitch_SingleCyclePointData_Base pData in spData.SetPointDataList)
                        pData.TestData = this;
                }
            }
        }
        #region 计算允许误差
        /// <summary>
        /// 计算允许误差
        /// </summary>
        /// <returns>计算结果有效</returns>
        public bool CalculateTolerance()
        {
            // Requires UUT info of type Pro_AnalogIndicatorGaugeInfo; the range limits come from
            // its input signal.
            Pro_AnalogIndicatorGaugeInfo uut = this.UUTInfo as Pro_AnalogIndicatorGaugeInfo;
            double inputSignalURV = uut.InputSignalURV;
            double inputSignalLRV = uut.InputSignalLRV;
            // For a non-linear process type the limits are converted with TemperatureToEMF, so
            // tolerances are expressed in electric units.
            if (!uut.IsLinerProcessType)
            {
                inputSignalURV = uut.TemperatureToEMF(inputSignalURV);
                inputSignalLRV = uut.TemperatureToEMF(inputSignalLRV);
            }
            // Tolerance = accuracy % of span; e.g. FullScaleAccuracy 0.5 and limits 0 to 100 give
            // 0.5 × 100 × 0.01 = 0.5, with ToleranceOfReadingStr "±" plus the value padded to
            // ReferenceDecimalDigits.
            ToleranceOfReading = Math.Abs(uut.FullScaleAccuracy * Math.Abs(inputSignalURV - inputSignalLRV) * 0.01);//计算允许误差
            ToleranceOfReadingStr = string.Format("±{0}", DecimalDigitsRound.TailComplementZeroToCertainDigits(ToleranceOfReading, ReferenceDecimalDigits)); //允许误差字符串

            // The allowed hysteresis equals the reading tolerance.
            ToleranceOfHysteresis = ToleranceOfReading; //计算允许回差
            ToleranceOfHysteresisStr = string.Format("{0}", DecimalDigitsRound.TailComplementZeroToCertainDigits(ToleranceOfHysteresis, ReferenceDecimalDigits)); //允许误差字符串

            //设定点偏差限值=允许示值误差
            ToleranceOfSetPoint = ToleranceOfReading;

            // The test uses the unconverted upper limit even when the span was converted to EMF.
            if (uut.InputSignalURV <= 1000)
            {
                // Up to 1000 the switch tolerance is the full accuracy share of the span: accuracy
                // 0.5 on span 100 gives 0.5.
                ToleranceOfSwitch = Math.Abs(uut.FullScaleAccuracy * Math.Abs(inputSignalURV - inputSignalLRV) / 100 );
            }
            else
            {
                // Above 1000 the share is halved: accuracy 0.5 on a 0 to 1200 span gives 0.5 ×
                // 1200 / 100 / 2 = 3.
                ToleranceOfSwitch = Math.Abs(uut.FullScaleAccuracy * Math.Abs(inputSignalURV - inputSignalLRV) / 100 / 2d);
            }
            // Returns true on every path that completes; failures show up as exceptions.
            return true;
        }
        #endregion

        /// <summary>
        /// Computes per-point errors, reduces them to the largest magnitudes, judges reading,
        /// hysteresis, set-point and switch items against their tolerances, and appends a message
        /// for each failed item.
        /// </summary>
        public void CalculateError(StringBuilder NoPassContentStringBuilder)
        {
            //判断数据集合有效性
            if (!IsValidSensorData())
            {
                // Invalid data leaves every status unchanged and adds no message.
                return;
            }

            //反校准情况下，需要重新计算基本误差限值
            CalculateTolerance();

            Pro_AnalogIndicatorGaugeInfo uut = this.UUTInfo as Pro_AnalogIndicatorGaugeInfo;

            //计算数据
            foreach (Pro_AnalogueIndicator_SetPointData spData in this.SourceProcessData)
            {
                // Each set-point record computes its own errors before the maxima below read them.
                spData.Calculate();
            }

            //得到最大的示值误差
            if (uut.IsLinerProcessType)
            {
                // For a linear process type the plain error maxima are used;
                // PressureDataCalculator.GetAbsMaxValue reduces the per-point values to one.
                MaxReadingError = PressureDataCalculator.GetAbsMaxValue(this.SourceProcessData.Select(
                    t => (t as Pro_AnalogueIndicator_SetPointData).MaxReadingError).ToList());

                //得到最大的回差误差
                MaxHysteresisError = PressureDataCalculator.GetAbsMaxValue(this.SourceProcessData.Select(
                    t => (t as Pro_AnalogueIndicator_SetPointData).MaxHysteresisError).ToList());
            }
            else
            {
                // For other process types the EMF-based maxima are used, matching the EMF-based
                // tolerances.
                MaxReadingError = PressureDataCalculator.GetAbsMaxValue(this.SourceProcessData.Select(
                    t => (t as Pro_AnalogueIndicator_SetPointData).MaxEMFReadingError).ToList());

                //得到最大的回差误差
                MaxHysteresisError = PressureDataCalculator.GetAbsMaxValue(this.SourceProcessData.Select(
                    t => (t as Pro_AnalogueIndicator_SetPointData).MaxEMFHysteresisError).ToList());
            }
            MaxReadingErrorStr = string.Format("{0}", DecimalDigitsRound.TailComplementZeroToCertainDigits(MaxReadingError, ReferenceDecimalDigits));
            MaxHysteresisErrorStr = string.Format("{0}", DecimalDigitsRound.TailComplementZeroToCertainDigits(MaxHysteresisError, ReferenceDecimalDigits));

            //得到示值误差检定结果
            if (this.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Magnitudes are compared, e.g. −0.6 against 0.5 gives UnPass; a NaN maximum
                // compares false and the item is set to Pass.
                if (Math.Abs(MaxReadingError) > Math.Abs(ToleranceOfReading))
                {
                    this.TestItemOfReadingError = CalibrationRecordTestItemStatus.UnPass;
                    NoPassContentStringBuilder.AppendLine(String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_MAXINVALIDINDICATEPOINT"), DecimalDigitsRound.Round(ToleranceOfReading, ReferenceDecimalDigits),
                            MaxReadingErrorStr, ((UUTInfo as Pro_AnalogIndicatorGaugeInfo).InputSignalUnit).Display));
                }
                else
                {
                    this.TestItemOfReadingError = CalibrationRecordTestItemStatus.Pass;
                }

                // Plain assignment restarts the validity flag for this run; the later checks
                // combine into it with &=.
                this.IsAllValueCalculatedValid = !double.IsNaN(MaxReadingError);//当数据记录中存在无效的写入值（即无法计算）那么整批数据全部置无效
            }

            //得到回差检定结果
            if (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Hysteresis is compared without taking magnitudes.
                if (MaxHysteresisError > ToleranceOfHysteresis)
                {
                    this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                    NoPassContentStringBuilder.AppendLine(String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_MAXHYSTERESISPOINTERROR"), DecimalDigitsRound.Round(ToleranceOfHysteresis, ReferenceDecimalDigits), MaxHysteresisErrorStr,
                    ((UUTInfo as Pro_AnalogIndicatorGaugeInfo).InputSignalUnit).Display));
                }
                else
                {
                    this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                }
                // Combined with the reading result, so a NaN in either maximum leaves the flag
                // false.
                this.IsAllValueCalculatedValid &= !double.IsNaN(MaxHysteresisError);//当数据记录中存在无效的写入值（即无法计算）那么整批数据全部置无效
            }


            //开调值计算
            Pro_Analogue_IndicatorCalibrationProfile profile = this.Profile as Pro_Analogue_IndicatorCalibrationProfile;
            // Switch results are computed only when the profile checks switch values.
            if (profile.IsCheckSwitchValue)
            {
                //开调值数据中开调差值最大误差 
                foreach (ProSwitch_AnalogueIndicator_SetPointData spData in SwitchProcessData)
                {
                    // Each switch record computes its own errors before the maxima are taken.
                    spData.Calculate();
                }

                if (uut.IsLinerProcessType)
                {
                    MaxSetPointError = PressureDataCalculator.GetAbsMaxValue(this.SwitchProcessData.Select(
                        t => t.MaxSetPointError).ToList());

                    MaxSwitchError = PressureDataCalculator.GetAbsMaxValue(this.SwitchProcessData.Select(
                        t => t.MaxSwitchError).ToList());
                }
                else
                {
                    MaxSetPointError = PressureDataCalculator.GetAbsMaxValue(this.SwitchProcessData.Select(
                        t => t.MaxSetPointError).ToList());

                    MaxSwitchError = PressureDataCalculator.GetAbsMaxValue(this.SwitchProcessData.Select(
                        t => t.MaxSwitchError).ToList());
                }


                //得到设定点误差检定结果
                if (this.TestItemOfSetPoint != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    // Magnitudes are compared, e.g. a maximum of −0.7 against ToleranceOfSetPoint
                    // 0.5 gives UnPass.
                    if (Math.Abs(MaxSetPointError) > Math.Abs(ToleranceOfSetPoint))
                    {
                        this.TestItemOfSetPoint = CalibrationRecordTestItemStatus.UnPass;
                        NoPassContentStringBuilder.AppendLine(String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRONEW_SETPOINT_UNQUALIFIED"), DecimalDigitsRound.Round(ToleranceOfSetPoint, ReferenceDecimalDigits), MaxSetPointErrorStr,
                                             ((UUTInfo as Pro_AnalogIndicatorGaugeInfo).InputSignalUnit).Display));
                    }
                    else
                    {
                        this.TestItemOfSetPoint = CalibrationRecordTestItemStatus.Pass;
                    }

                    // Combined with the earlier results, so a NaN in the reading, hysteresis or
                    // set-point maxima leaves the flag false. The switch check below combines
                    // in the same way.
                    this.IsAllValueCalculatedValid &= !double.IsNaN(MaxSetPointError);//当数据记录中存在无效的写入值（即无法计算）那么整批数据全部置无效
                }


                //得到开调值差检定结果
                if (this.TestItemOfSwitch != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    // Magnitudes are compared, e.g. a maximum of 0.4 against ToleranceOfSwitch 0.5
                    // gives Pass.
                    if (Math.Abs(MaxSwitchError) > Math.Abs(ToleranceOfSwitch))
                    {
                        this.TestItemOfSwitch = CalibrationRecordTestItemStatus.UnPass;
                        NoPassContentStringBuilder.AppendLine(String.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRONEW_SWITCH_UNQUALIFIED"), DecimalDigitsRound.Round(ToleranceOfSwitch, ReferenceDecimalDigits),
                         MaxSwitchErrorStr, ((UUTInfo as Pro_AnalogIndicatorGaugeInfo).InputSignalUnit).Display));
                    }
                    else
                    {
                        this.TestItemOfSwitch = CalibrationRecordTestItemStatus.Pass;
                    }
                    // Combined with the earlier results, so a NaN in any checked maximum leaves
                    // the flag false.
                    this.IsAllValueCalculatedValid &= !double.IsNaN(MaxSwitchError);//当数据记录中存在无效的写入值（即无法计算）那么整批数据全部置无效
                }
            }
        }

        #region 数据有效性判断

        /// <summary>
        /// 判断数据集合是否为空或数据集合中的测试点个数是否正确
        /// </summary>
        /// <returns>数据有效</returns>
        public bool IsValidSensorData()
        {
            // A null or empty source collection is invalid.
            if (this.SourceProcessData == null || this.SourceProcessData.Count == 0)
                return false;

            foreach (Pro_AnalogueIndicator_SetPointData spData in this.SourceProcessData)
            {
                // A set-point record with no cycle records makes the whole data invalid.
                if (spData.SetPointDataList == null || spData.SetPointDataList.Count == 0)
                {
                    return false;
                }

                // The first record that fails its own ValidData ends the loop with false.
                if (!spData.ValidData())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 判断开关调值数据集合是否为空或数据集合中的个数是否正确
        /// </summary>
        /// <returns>数据有效</returns>
        public bool IsValidSwitchData()
        {
            bool isValid = true;
            Pro_Analogue_IndicatorCalibrationProfile profile = this.Profile as Pro_Analogue_IndicatorCalibrationProfile;
            // When the profile does not check switch values the switch data counts as valid.
            if (!profile.IsCheckSwitchValue)
            {
                return isValid;
            }
            // Checking switch values with no switch records is invalid.
            if (this.SwitchProcessData == null || this.SwitchProcessData.Count == 0)
            {
                return false;
            }

            foreach (ProSwitch_AnalogueIndicator_SetPointData spData in this.SwitchProcessData)
            {
                // Every record's ValidData is called even after one fails; the result is false if
                // any failed.
                if (!spData.ValidData())
                {
                    isValid = false;
                }
            }

            return isValid;
        }

        /// <summary>
        /// 返回数据计算是否通过
        /// </summary>
        public override bool GetIsDataCalcPass()
        {
            // Only reading error, set-point and switch count here, and InCalibration counts as
            // passed, so items not yet judged do not fail.
            bool isPass = new List<CalibrationRecordTestItemStatus>
                    {
                        this.TestItemOfReadingError,  
                        this.TestItemOfSetPoint,
                        this.TestItemOfSwitch
                    }.All(b => { return b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration || b == CalibrationRecordTestItemStatus.InCalibration; });

            return isPass;
        }
        #endregion


        /// <summary>
        /// Builds chart points from cycle 1 of each set point: an up-stroke pass in ascending order
        /// from the ascending reading errors, then a down-stroke pass in reverse order from the
        /// descending errors.
        /// </summary>
        public static ObservableCollection<Cal2Chart.Helper.ChartPoint> GetChartPointList(Pro_JJG951_2000_TestData testData)
        {
            ObservableCollection<Cal2Chart.Helper.ChartPoint> points = new ObservableCollection<Cal2Chart.Helper.ChartPoint>();

            if (testData != null)
            {
                // A null record or an empty source collection gives an empty list.
                if (testData.SourceProcessData != null && testData.SourceProcessData.Count > 0)
                {
                    for (int iIndex = 0; iIndex < testData.SourceProcessData.Count; iIndex++)
                    {
                        if (testData.SourceProcessData[iIndex].SetPointDataList != null && testData.SourceProcessData[iIndex].SetPointDataList.Count > 0)
                        {
                            // Only the first cycle is charted; records whose first cycle is of
                            // another type are skipped.
                            Pro_AnalogueIndicator_SingleCyclePointData tmpPressureSig = testData.SourceProcessData[iIndex].DataCycle1 as Pro_AnalogueIndicator_SingleCyclePointData;

                            if (tmpPressureSig != null)
                            {
                                // NaN errors give no point, so unmeasured points are left out of
                                // the chart.
                                if (!double.IsNaN(tmpPressureSig.AscReadingError))
                                {
                                    Cal2Chart.Helper.ChartPoint p = new Cal2Chart.Helper.ChartPoint();
                                    p.SetPoint = tmpPressureSig.SetPoint;
                                    p.Error = tmpPressureSig.AscReadingError;
                                    p.ErrorPercent = tmpPressureSig.AscReadingErrorPercent;
                                    p.Tolerance = testData.ToleranceOfReading;
                                    p.DecimalDigits = testData.UUTDecimalDigits;
                                    p.Stroke = Cal2Chart.Helper.Stroke.Up;
                                    points.Add(p);
                                }
                            }
                        }
                    }

                    // Walking backwards lists the down stroke from the top point down; with 3 set
                    // points the order is 0, 1, 2 up then 2, 1, 0 down, at most 6 points.
                    for (int iIndex = testData.SourceProcessData.Count - 1; iIndex > -1; iIndex--)
                    {
                        if (testData.SourceProcessData[iIndex].SetPointDataList != null && testData.SourceProcessData[iIndex].SetPointDataList.Count > 0)
                        {
                            Pro_AnalogueIndicator_SingleCyclePointData tmpPressureSig = testData.SourceProcessData[iIndex].DataCycle1 as Pro_AnalogueIndicator_SingleCyclePointData;

                            if (tmpPressureSig != null)
                            {
                                if (!double.IsNaN(tmpPressureSig.DescReadingError))
                                {
                                    Cal2Chart.Helper.ChartPoint p = new Cal2Chart.Helper.ChartPoint();
                                    p.SetPoint = tmpPressureSig.SetPoint;
                                    p.Error = tmpPressureSig.DescReadingError;
                                    p.ErrorPercent = tmpPressureSig.DescReadingErrorPencent;
                                    p.Tolerance = testData.ToleranceOfReading;
                                    p.DecimalDigits = testData.UUTDecimalDigits;
                                    p.Stroke = Cal2Chart.Helper.Stroke.Down;
                                    points.Add(p);
                                }
                            }
                        }
                    }
                }
            }
            return points;
        }
        #endregion

        #region 代码补齐数据

        /// <summary>
        /// 代码补齐数据
        /// </summary>
        public override void PaddingTestData()
        {
            // Without source data nothing is padded, not even the switch data.
            if (this.SourceProcessData == null || this.SourceProcessData.Count == 0)
            {
                return;
            }

            Pro_AnalogIndicatorGaugeInfo uutInfo = this.UUTInfo as Pro_AnalogIndicatorGaugeInfo;
            // Digits are recomputed here the same way as in Initialize, so rounding below uses the
            // current resolution.
            this.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
            this.ReferenceDecimalDigits = UUTDecimalDigits + 1;

            foreach (Pro_AnalogueIndicator_SetPointData spData in this.SourceProcessData)
            {
                // The set-point record's nominal and deviation values are the fallback references.
                double refZeroDeviationValue = spData.NominalValue;
                double refNegativeDeviationValue = spData.NegativeDeviationValue;
                double refPositiveDeviationValue = spData.PositiveDeviationValue;

                var pData = spData.DataCycle1 as Pro_AnalogueIndicator_SingleCyclePointData;

                if (pData != null)
                {
                    // When cycle 1 is present its set point overrides them: set point 50 with UUT
                    // deviations +2 and −2 gives 50, 52 and 48.
                    refZeroDeviationValue = pData.SetPoint;
                    refPositiveDeviationValue = pData.SetPoint + uutInfo.PositiveDeviationValue;
                    refNegativeDeviationValue = pData.SetPoint + uutInfo.NegativeDeviationValue;
                }

                foreach (Pro_AnalogueIndicator_SingleCyclePointData cp in spData.SetPointDataList)
                {
                    // Every cycle of the set point gets the same reference strings, written with
                    // the default double.ToString format, not rounded.
                    cp.DescRefZeroDeviationValueStr = cp.AscRefZeroDeviationValueStr = refZeroDeviationValue.ToString();
                    cp.AscRefPositiveDeviationValueStr = refPositiveDeviationValue.ToString();
                    cp.DescRefNegativeDeviationValueStr = refNegativeDeviationValue.ToString();
                    // Each collecting flag is set to true and then back to false, so the flags end
                    // false and the setter of each flag runs for both values.
                    cp.IsAscCollecting = cp.IsAscPositiveDeviationCollecting = true;
                    cp.IsDescCollecting = cp.IsDescNegativeDeviationCollecting = true;
                    cp.IsAscCollecting = cp.IsAscPositiveDeviationCollecting = false;
                    cp.IsDescCollecting = cp.IsDescNegativeDeviationCollecting = false;
                }
            }

            // Switch records are padded only when the collection exists; null entries are skipped.
            if (this.SwitchProcessData != null)
            {
                foreach (ProSwitch_AnalogueIndicator_SetPointData spData in this.SwitchProcessData)
                {
                    if (spData == null)
                    {
                        continue;
                    }

                    // The switch set point is rounded with Round45 to ReferenceDecimalDigits.
                    string ascUutValueStr = DecimalDigitsRound.Round45(spData.SetPoint, this.ReferenceDecimalDigits);
                    string ascRefEMFValueStr = spData.UUTRefElectricValueStr;

                    foreach (ProSwitch_AnalogueIndicator_SingleCyclePointData pData in spData.SetPointDataList)
                    {
                        // A linear process type gets the rounded set point as UUT values; other
                        // types get the switch record's electric reference string as EMF reference
                        // values.
                        if ((this.UUTInfo as Pro_AnalogIndicatorGaugeInfo).IsLinerProcessType)
                        {
                            pData.DescUUTValueStr = pData.AscUUTValueStr = ascUutValueStr;
                        }
                        else
                        {
                            pData.DescRefEMFValueStr = pData.AscRefEMFValueStr = ascRefEMFValueStr;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
