/*
 * Holds and evaluates the test items of one temperature calibration whose UUT info is a
 * TransformerWindingThermometerInfo: three set-point items (indicator, switch, thermal simulation)
 * compute their own results, and single-result items cover appearance, insulation and the
 * teletransmission signal. The constructor first builds or reconfigures every item from the
 * calibration settings, then sets decimal digits, which depends on those items existing. Calculate
 * clears earlier results and lets each set-point item compute and append failure text to a shared
 * StringBuilder. It then copies the teletransmission result from the indicator and derives the
 * overall result from all seven items. The other overrides pass profile changes, clearing,
 * validation, data mapping and repeatability queries on to the set-point items.
 */
using System;
using System.Text;
using System.Collections.ObjectModel;
using System.Linq;

using Cal2.Wpf.ModuleBase.Localization;

using Cal2.MetrologyBase;
using Selbera.Domain;

using Cal2.DomainModel.TestConfiguration;

using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;

using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;

using Cal2.DomainModel.Calibration.TestData;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    /// <summary>
    /// 变压器（油浸）温度计校准的项目数据ViewModel
    /// </summary>
    [Serializable]
    public class JBT8450_2016_TestData : TemperatureTestData
    {
        #region Init
        public JBT8450_2016_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            // Order matters: InitialCalibrationItems creates any missing item objects, and
            // Initialize then sets decimal digits by calling into the indicator, switch and
            // thermal items without null checks.
            this.InitialCalibrationItems(calItemsSetting);
            this.Initialize();
        }
        #endregion

        #region Field
        /// <summary>
        /// Backing fields for the seven test items; InitialCalibrationItems creates each one only
        /// while it is still null, so an object already present is reused and only reconfigured.
        /// </summary>
        private TestResultItemWithBool _TestItemOfAppearanceCheck;
        private JBT8450_2016_IndicatorTestDataItem _TestItemOfIndicator;
        private TestResultItemWithBool _TestItemOfTeletransmissionSignal;
        private JBT8450_2016_SwitchTestDataItem _TestItemOfSwitch;
        private JBT8450_2016_ThermalSimulationTestDataItem _TestItemOfThermalSimulation;
        private TestResultItemWithValue _TestItemOfInsulationResistance;
        private TestResultItemWithBool _TestItemOfInsulationStrength;
        #endregion
        
        #region TestItems
        /// <summary>
        /// 测试项
        /// </summary>
        public override ObservableCollection<TestItemBase> TestItems
        {
            get 
            {
                // A new collection is built on every read, so adding or removing entries on the
                // result changes nothing here; Calculate and IsValidData test these seven entries
                // with All, so a new test item must be added here to count toward the overall
                // result.
                return new ObservableCollection<TestItemBase>()
                {
                    this.TestItemOfAppearanceCheck, 
                    this.TestItemOfIndicator, 
                    this.TestItemOfSwitch, 
                    this.TestItemOfThermalSimulation, 
                    this.TestItemOfInsulationResistance, 
                    this.TestItemOfInsulationStrength, 
                    this.TestItemOfTeletransmissionSignal
                };
            }
        }
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                // Only the three single-result items: appearance, insulation resistance and
                // insulation strength; the set-point items and the teletransmission signal are
                // left out. Also rebuilt on each read.
                return new ObservableCollection<TestItemBase>()
                {
                    this.TestItemOfAppearanceCheck, 
                    this.TestItemOfInsulationResistance, 
                    this.TestItemOfInsulationStrength
                };
            }
        }
        /// <summary>
        /// 外观检查
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set
            {
                this.SetPropertyValue(ref _TestItemOfAppearanceCheck, value, () => this.TestItemOfAppearanceCheck);
            }
        }
        /// <summary>
        /// 指示值校准
        /// </summary>
        public JBT8450_2016_IndicatorTestDataItem TestItemOfIndicator
        {
            get { return _TestItemOfIndicator; }
            set 
            {
                this.SetPropertyValue(ref _TestItemOfIndicator, value, () => this.TestItemOfIndicator);
            }
        }
        /// <summary>
        /// 远传信号指示误差
        /// </summary>
        public TestResultItemWithBool TestItemOfTeletransmissionSignal
        {
            get { return _TestItemOfTeletransmissionSignal; }
            set
            {
                this.SetPropertyValue(ref _TestItemOfTeletransmissionSignal, value, () => this.TestItemOfTeletransmissionSignal);
            }
        }
        /// <summary>
        /// 切换函数校准
        /// </summary>
        public JBT8450_2016_SwitchTestDataItem TestItemOfSwitch
        {
            get { return _TestItemOfSwitch; }
            set 
            {
                this.SetPropertyValue(ref _TestItemOfSwitch, value, () => this.TestItemOfSwitch);
            }
        }
        /// <summary>
        /// 热模拟校准
        /// </summary>
        public JBT8450_2016_ThermalSimulationTestDataItem TestItemOfThermalSimulation
        {
            get { return _TestItemOfThermalSimulation; }
            set 
            {
                this.SetPropertyValue(ref _TestItemOfThermalSimulation, value, () => this.TestItemOfThermalSimulation);
            }
        }
        /// <summary>
        /// 绝缘电阻
        /// </summary>
        public TestResultItemWithValue TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set
            {
                this.SetPropertyValue(ref _TestItemOfInsulationResistance, value, () => this.TestItemOfInsulationResistance);
            }
        }
        /// <summary>
        /// 绝缘强度
        /// </summary>
        public TestResultItemWithBool TestItemOfInsulationStrength
        {
            get { return _TestItemOfInsulationStrength; }
            set
            {
                this.SetPropertyValue(ref _TestItemOfInsulationStrength, value, () => this.TestItemOfInsulationStrength);
            }
        }
        #endregion

        #region Initialize
        /// <summary>
        /// 初始化各测试数据项的校准项目
        /// </summary>
        /// <param name="calItemsSetting">校准设置中配置的校准项目</param>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Settings are first narrowed by GetCurrentCalItemsSetting; single-result items then
            // pick their entry by matching Code to their CalibrationItemCode, and FirstOrDefault
            // passes null to Initialize when no entry matches.
            var currentSetting = this.GetCurrentCalItemsSetting(calItemsSetting);

            #region TestItemOfAppearanceCheck
            // Each block follows the same pattern: create the item only when it is null, then
            // configure it, so an existing object is kept rather than replaced.
            if (this.TestItemOfAppearanceCheck == null)
            {
                this.TestItemOfAppearanceCheck = new TestResultItemWithBool("AppearanceCheck");
            }
            this.TestItemOfAppearanceCheck.Initialize(
                currentSetting.Where(t => t.Code == this.TestItemOfAppearanceCheck.CalibrationItemCode).FirstOrDefault());
            #endregion

            #region TestItemOfIndicator
            if (this.TestItemOfIndicator == null)
            {
                this.TestItemOfIndicator = new JBT8450_2016_IndicatorTestDataItem(this);
            }
            // When the indicator is checked, missing reading-error sub-items are created already
            // checked and InCalibration; existing ones are left as they are and are not
            // reinitialized from the settings.
            if (this.TestItemOfIndicator.IsCheck)
            {
                if (this.TestItemOfIndicator.TestItemOfReadingError == null)
                {
                    this.TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError")
                    {
                        IsCheck = true,
                        TestItemStatus = CalibrationRecordTestItemStatus.InCalibration
                    };
                }
                // The teletransmission and between-two-results reading errors reuse the code
                // ReadingError; Calculate later copies the teletransmission one's status to
                // TestItemOfTeletransmissionSignal.
                if (this.TestItemOfIndicator.TestItemOfReadingError_TeletransmissionSignal == null)
                {
                    this.TestItemOfIndicator.TestItemOfReadingError_TeletransmissionSignal = new TestResultItemWithError("ReadingError")
                    {
                        IsCheck = true,
                        TestItemStatus = CalibrationRecordTestItemStatus.InCalibration
                    };
                }
                if (this.TestItemOfIndicator.TestItemOfReadingError_BetweenTwoResults == null)
                {
                    this.TestItemOfIndicator.TestItemOfReadingError_BetweenTwoResults = new TestResultItemWithError("ReadingError")
                    {
                        IsCheck = true,
                        TestItemStatus = CalibrationRecordTestItemStatus.InCalibration
                    };
                }

                if (this.TestItemOfIndicator.TestItemOfHysteresisError == null)
                {
                    this.TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                }
                // Hysteresis is configured from the whole current setting, with the second
                // argument following this data's IsRoundTrip flag.
                this.TestItemOfIndicator.TestItemOfHysteresisError.Initialize(
                    currentSetting,
                    this.IsRoundTrip);
                if (this.TestItemOfIndicator.TestItemOfDataDifference == null)
                {
                    this.TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("RepeatabilityError");
                }
                // The repeatability item's flag is true only when the indicator profile has more
                // than one group: Groups = 1 gives false, Groups = 2 gives true.
                this.TestItemOfIndicator.TestItemOfDataDifference.Initialize(
                    currentSetting,
                    this.TestItemOfIndicator.CalibrationItemProfile.Groups > 1);
            }
            else
            {

                // When unchecked, these three sub-items are replaced by fresh, unconfigured
                // objects, dropping any earlier ones; the teletransmission and between-two-results
                // reading errors are not touched here.
                this.TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError");
                this.TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                this.TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("RepeatabilityError");
            }
            #endregion

            #region TestItemOfTeletransmissionSignal
            if (this.TestItemOfTeletransmissionSignal == null)
            {
                this.TestItemOfTeletransmissionSignal = new TestResultItemWithBool("TeletransmissionSignal");
            }
            // Initialize from the matching setting may leave this item checked, but the block
            // below can still switch it off.
            this.TestItemOfTeletransmissionSignal.Initialize(
                currentSetting.Where(t => t.Code == this.TestItemOfTeletransmissionSignal.CalibrationItemCode).FirstOrDefault());
            var calibrationItemOfTeletransmissionSignal =
                (this.Profile as TemperatureCalibrationProfile).TestItems.Where(t => t.Type == TemperatureCalibrationItemType.TeletransmissionSignal).FirstOrDefault();
            // The item is forced off and marked NotCalibration when the UUT has the
            // teletransmission signal disabled, or the temperature profile has no
            // TeletransmissionSignal item, or that item is not enabled; all three must allow it
            // for the item to stay on.
            if (!(this.UUTInfo as TransformerWindingThermometerInfo).IsEnabledTeletransmissionSignal
                || calibrationItemOfTeletransmissionSignal == null
                || !calibrationItemOfTeletransmissionSignal.IsEnable)
            {
                this.TestItemOfTeletransmissionSignal.IsCheck = false;
                this.TestItemOfTeletransmissionSignal.TestItemStatus = CalibrationRecordTestItemStatus.NotCalibration;
            }
            // Runs after the checks above so the indicator receives the final IsCheck, and after
            // the indicator block so TestItemOfIndicator exists.
            this.TestItemOfIndicator.SetTeletransmissionSignalEnabled(this.TestItemOfTeletransmissionSignal.IsCheck);
            #endregion

            #region TestItemOfSwitch
            if (this.TestItemOfSwitch == null)
            {
                this.TestItemOfSwitch = new JBT8450_2016_SwitchTestDataItem(this);
            }
            // For a checked switch item, set-point deviation and differential gap are created if
            // missing and then configured from the setting with true as the second argument; when
            // unchecked, both are replaced by fresh objects.
            if (this.TestItemOfSwitch.IsCheck)
            {
                if (this.TestItemOfSwitch.TestItemOfSetPointError == null)
                {
                    this.TestItemOfSwitch.TestItemOfSetPointError = new TestResultItemWithError("SetPointDeviation");
                }
                this.TestItemOfSwitch.TestItemOfSetPointError.Initialize(
                    currentSetting,
                    true);
                if (this.TestItemOfSwitch.TestItemOfDifferentialGap == null)
                {
                    this.TestItemOfSwitch.TestItemOfDifferentialGap = new TestResultItemWithError("DifferentialGap");
                }
                this.TestItemOfSwitch.TestItemOfDifferentialGap.Initialize(
                    currentSetting,
                    true);
            }
            else
            {
                this.TestItemOfSwitch.TestItemOfSetPointError = new TestResultItemWithError("SetPointDeviation");
                this.TestItemOfSwitch.TestItemOfDifferentialGap = new TestResultItemWithError("DifferentialGap");
            }
            #endregion

            #region TestItemOfThermalSimulation
            if (this.TestItemOfThermalSimulation == null)
            {
                this.TestItemOfThermalSimulation = new JBT8450_2016_ThermalSimulationTestDataItem(this);
            }
            // Same handling as the switch item, applied to the thermal simulation error and time
            // constant sub-items.
            if (this.TestItemOfThermalSimulation.IsCheck)
            {
                if (this.TestItemOfThermalSimulation.TestItemOfThermalSimulationError == null)
                {
                    this.TestItemOfThermalSimulation.TestItemOfThermalSimulationError = new TestResultItemWithError("ThermalSimulationError");
                }
                this.TestItemOfThermalSimulation.TestItemOfThermalSimulationError.Initialize(
                    currentSetting,
                    true);
                if (this.TestItemOfThermalSimulation.TestItemOfTimeConstant == null)
                {
                    this.TestItemOfThermalSimulation.TestItemOfTimeConstant = new TestResultItemWithError("TimeConstant");
                }
                this.TestItemOfThermalSimulation.TestItemOfTimeConstant.Initialize(
                    currentSetting,
                    true);
            }
            else
            {
                this.TestItemOfThermalSimulation.TestItemOfThermalSimulationError = new TestResultItemWithError("ThermalSimulationError");
                this.TestItemOfThermalSimulation.TestItemOfTimeConstant = new TestResultItemWithError("TimeConstant");
            }
            #endregion

            #region TestItemOfInsulationResistance
            if (this.TestItemOfInsulationResistance == null)
            {
                // Created with unit MΩ and JudgeInsulationResistance as its pass rule, so the
                // threshold is set in that method; the remaining numeric argument is passed as it
                // stands.
                this.TestItemOfInsulationResistance = new TestResultItemWithValue("InsulationResistance", "MΩ", 21, JudgeInsulationResistance);
            }
            this.TestItemOfInsulationResistance.Initialize(
                currentSetting.Where(t => t.Code == this.TestItemOfInsulationResistance.CalibrationItemCode).FirstOrDefault());
            #endregion

            #region TestItemOfInsulationStrength
            if (this.TestItemOfInsulationStrength == null)
            {
                this.TestItemOfInsulationStrength = new TestResultItemWithBool("InsulationStrength");
            }
            this.TestItemOfInsulationStrength.Initialize(
                currentSetting.Where(t => t.Code == this.TestItemOfInsulationStrength.CalibrationItemCode).FirstOrDefault());
            #endregion
        }
        /// <summary>
        /// 初始化各测试数据项
        /// </summary>
        public override void Initialize()
        {
            // Only decimal digits are set here; item creation already happened in
            // InitialCalibrationItems.
            this.InitializeDecimalDigits();
        }
        /// <summary>
        /// 初始化校准规范
        /// </summary>
        /// <param name="profile"></param>
        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            // A null profile leaves the current Profile and all items unchanged.
            if (profile == null)
            {
                return;
            }
            this.Profile = profile;

            // Each set-point item receives the profile through its own Initialize; null items are
            // skipped, so a call before the items exist only stores the profile.
            if (this.TestItemOfIndicator != null)
            {
                this.TestItemOfIndicator.Initialize(profile);
            }

            if (this.TestItemOfSwitch != null)
            {
                this.TestItemOfSwitch.Initialize(profile);
            }

            if (this.TestItemOfThermalSimulation != null)
            {
                this.TestItemOfThermalSimulation.Initialize(profile);
            }
        }
        /// <summary>
        /// 更新规范后，更新当前测试数据
        /// </summary>
        /// <param name="profile">校准规范</param>
        public override void UpdateProfile(TemperatureCalibrationProfile profile)
        {
            // Same flow as InitilizeProfile, but it takes a TemperatureCalibrationProfile and
            // calls Update on each item instead of Initialize.
            if (profile == null)
            {
                return;
            }
            this.Profile = profile;

            if (this.TestItemOfIndicator != null)
            {
                this.TestItemOfIndicator.Update(profile);
            }

            if (this.TestItemOfSwitch != null)
            {
                this.TestItemOfSwitch.Update(profile);
            }

            if (this.TestItemOfThermalSimulation != null)
            {
                this.TestItemOfThermalSimulation.Update(profile);
            }
        }
        /// <summary>
        /// 初始化有效数字位数
        /// </summary>
        public override void InitializeDecimalDigits()
        {
            // Without UUT info the digits stay as they are and no item is touched.
            if (this.UUTInfo == null)
            {
                return;
            }

            TransformerWindingThermometerInfo uutInfo = this.UUTInfo as TransformerWindingThermometerInfo;
            // Uses one digit more than GetDataDigits gives for the resolution: if it returns 1,
            // UUTDecimalDigits becomes 2, and UUTDecimalDigits_T receives the same value.
            this.UUTDecimalDigits = Cal2.Util.DecimalDigitsRound.GetDataDigits(uutInfo.Resolution) + 1;
            this.UUTDecimalDigits_T = this.UUTDecimalDigits;

            // These calls have no null checks, so the three set-point items must already exist;
            // the constructor ensures this by running InitialCalibrationItems first.
            this.TestItemOfIndicator.InitializeDecimalDigits();
            this.TestItemOfSwitch.InitializeDecimalDigits();
            this.TestItemOfThermalSimulation.InitializeDecimalDigits();
        }
        #endregion

        #region Calculate each test item and Total
        /// <summary>
        /// 计算结果
        /// </summary>
        /// <returns>结果是否合格 true:Pass false:UnPass</returns>
        public override bool Calculate()
        {
            // One shared builder collects a line for each failing item; the set-point items append
            // to it inside their own Calculate.
            StringBuilder noPassContentStringBuilder = new StringBuilder();
            // Earlier results and failure text are cleared first, so a recalculation starts from
            // InCalibration with an empty message. The indicator must be calculated before its
            // teletransmission reading-error status is copied below.
            this.ClearResultData();

            //1、外观检查
            if (this.TestItemOfAppearanceCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                // Only an UnPass status adds text: the localized message followed directly by the
                // item's AdditionalNote. This method does not change the appearance item's status.
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED") + TestItemOfAppearanceCheck.AdditionalNote);
            }

            //2、计算指示
            this.TestItemOfIndicator.Calculate(noPassContentStringBuilder);

            //3、远传信号判定
            this.TestItemOfTeletransmissionSignal.TestItemStatus = TestItemOfIndicator.TestItemOfReadingError_TeletransmissionSignal.TestItemStatus;

            //4、计算切换函数
            this.TestItemOfSwitch.Calculate(noPassContentStringBuilder);

            //5、计算热模拟
            this.TestItemOfThermalSimulation.Calculate(noPassContentStringBuilder);

            //6、绝缘电阻
            if (this.TestItemOfInsulationResistance.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                // The insulation resistance item was given JudgeInsulationResistance as its pass
                // rule; here it only adds failure text.
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTEDRESUNQUALIFIED") + this.TestItemOfInsulationResistance.AdditionalNote);
            }

            //7、绝缘强度
            if (this.TestItemOfInsulationStrength.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                // Like appearance, insulation strength adds text only when UnPass and its status
                // is read as it stands.
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSULATIONSTRENGTHUNQUALIFIED") + this.TestItemOfInsulationStrength.AdditionalNote);
            }

            //拼接结果不合格项
            this.NoPassContent = noPassContentStringBuilder.ToString();

            //判定该次校准总结果
            bool allPass = this.TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
            // All seven items must be Pass or NotCalibration; any other status, including an item
            // still InCalibration, makes the total UnPass. For example, six Pass items and one
            // NotCalibration give Pass.
            if (allPass)
            {
                this.TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                this.TestResult = CalibrationRecordTestItemStatus.UnPass;
            }

            // The return value matches whether TestResult was set to Pass.
            return allPass;
        }

        /// <summary>
        /// 判定绝缘电阻结果
        /// </summary>
        /// <param name="value">测量值</param>
        /// <returns>绝缘电阻检验结果</returns>
        private bool JudgeInsulationResistance(double value)
        {
            // Passes at or above 20: a value of 20 passes and 19.9 fails. No unit conversion
            // happens here.
            return value >= 20;
        }
        #endregion

        #region Calculate
        /// <summary>
        /// Recomputes only the three set-point items into the given builder; it does not clear
        /// results or set TestResult and NoPassContent.
        /// </summary>
        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            //1、计算指示
            this.TestItemOfIndicator.Calculate(noPassContentStringBuilder);

            //2、计算切换函数
            this.TestItemOfSwitch.Calculate(noPassContentStringBuilder);

            //3、计算热模拟
            this.TestItemOfThermalSimulation.Calculate(noPassContentStringBuilder);

            bool isCal = this.TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.Pass || this.TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
            // The teletransmission status is read as it currently stands; unlike Calculate, this
            // method does not copy it from the indicator first.
            bool isCalTWall = this.TestItemOfTeletransmissionSignal.TestItemStatus == CalibrationRecordTestItemStatus.Pass || this.TestItemOfTeletransmissionSignal.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
            bool isCalSwitch = this.TestItemOfSwitch.TestItemStatus == CalibrationRecordTestItemStatus.Pass || this.TestItemOfSwitch.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
            bool isCalThermal = this.TestItemOfThermalSimulation.TestItemStatus == CalibrationRecordTestItemStatus.Pass || this.TestItemOfThermalSimulation.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;

            // True only when all four statuses are Pass or NotCalibration; the appearance and
            // insulation items are not considered.
            return isCal && isCalSwitch && isCalThermal && isCalTWall;
        }
        #endregion

        #region Clear Data
        /// <summary>
        /// 清除全部数据
        /// </summary>
        public override void Clear()
        {
            //1.清除整体测试结果状态、及不合格描述
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            // Full clear: for each checked set-point item ClearData is called; unchecked or null
            // items and the single-result items are left untouched.
            this.NoPassContent = string.Empty;

            //2.清除各测试项数据
            //2.1.清除【指示误差】数据
            if (this.TestItemOfIndicator != null 
                && this.TestItemOfIndicator.IsCheck)
            {
                this.TestItemOfIndicator.ClearData();
            }
            //2.2.清除【切换函数】数据
            if (this.TestItemOfSwitch != null 
                && this.TestItemOfSwitch.IsCheck)
            {
                this.TestItemOfSwitch.ClearData();
            }
            //2.3.清除【热模拟试验】数据
            if (this.TestItemOfThermalSimulation != null
                && this.TestItemOfThermalSimulation.IsCheck)
            {
                this.TestItemOfThermalSimulation.ClearData();
            }
        }
        /// <summary>
        /// 重新计算时，清除结果数据
        /// </summary>
        public override void ClearResultData()
        {
            //1.清除整体测试结果状态、及不合格描述
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            // Result-only counterpart of Clear, called at the start of Calculate: checked
            // set-point items get ClearResultData instead of ClearData.
            this.NoPassContent = string.Empty;

            //2.清除各测试项数据
            //2.1.清除【指示误差】数据
            if (this.TestItemOfIndicator != null
                && this.TestItemOfIndicator.IsCheck)
            {
                this.TestItemOfIndicator.ClearResultData();
            }
            //2.2.清除【切换函数】数据
            if (this.TestItemOfSwitch != null
                && this.TestItemOfSwitch.IsCheck)
            {
                this.TestItemOfSwitch.ClearResultData();
            }
            //2.3.清除【热模拟试验】数据
            if (this.TestItemOfThermalSimulation != null
                && this.TestItemOfThermalSimulation.IsCheck)
            {
                this.TestItemOfThermalSimulation.ClearResultData();
            }
        }
        #endregion

        #region Is Valid Data
        /// <summary>
        /// 用于判断当前数据是否有效
        /// </summary>
        /// <returns>true:有效 false:无效</returns>
        public override bool IsValidData()
        {
            // Data counts as invalid when every test item is still NotCalibration, so nothing was
            // calibrated.
            if (this.TestItems.All(t=>t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration))
                return false;

            // When the visual items do not pass, the data is accepted at once without checking the
            // set-point items.
            if (!this.GetIsVisualTestItemPass())
                return true;

            #region TestItemOfIndicator
            // Otherwise each set-point item must report valid data in turn, and the first one that
            // fails makes the result false.
            if (!this.TestItemOfIndicator.IsValidData())
            {
                return false;
            }
            #endregion

            #region TestItemOfSwitch
            if (!this.TestItemOfSwitch.IsValidData())
            {
                return false;
            }
            #endregion

            #region TestItemOfThermalSimulation
            if (!this.TestItemOfThermalSimulation.IsValidData())
            {
                return false;
            }
            #endregion

            return true;
        }
        #endregion

        #region Data Migration
        /// <summary>
        /// 原型对象重新赋值给绑定属性对象
        /// </summary>
        public override void AssignmentData()
        {
            //【指示误差】数据
            this.TestItemOfIndicator.AssignmentData();

            //【开关函数】数据
            this.TestItemOfSwitch.AssignmentData();

            //【热模拟】数据
            this.TestItemOfThermalSimulation.AssignmentData();
        }
        /// <summary>
        /// Base mapping runs first, then each set-point item maps itself against this test data
        /// object.
        /// </summary>
        public override void DataMapping()
        {
            base.DataMapping();

            this.TestItemOfIndicator.DataMapping(this);
            this.TestItemOfSwitch.DataMapping(this);
            this.TestItemOfThermalSimulation.DataMapping(this);
        }
        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            // After the base pass, every set-point entry of the checked items is relinked to this
            // object through UpdateSetPointDataReferenceToTestData.
            base.UpdateAllSetPointDataReferenceToTestData();

            //指示
            if (this.TestItemOfIndicator.IsCheck && this.TestItemOfIndicator.SetPointDatas != null)
            {
                // Indicator set points are nested: each final-result entry holds its round-trip
                // set points, and only those inner entries are relinked; null entries and null
                // RoundTripSetPointData are skipped.
                foreach (TemperatureDUTSetPointDataFinalResultBase item in this.TestItemOfIndicator.SetPointDatas)
                {
                    if (item != null && item.RoundTripSetPointData != null)
                    {
                        foreach (TemperatureDUTRoundTripSetPointDataBase setPoint in item.RoundTripSetPointData)
                        {
                            this.UpdateSetPointDataReferenceToTestData(setPoint);
                        }
                    }
                }
            }

            //切换函数
            if (this.TestItemOfSwitch.IsCheck && this.TestItemOfSwitch.SetPointDatas != null)
            {
                // Switch and thermal set points are relinked directly, one level deep.
                foreach (TemperatureSwitchSetPointDataBase setPoint in this.TestItemOfSwitch.SetPointDatas)
                {
                    this.UpdateSetPointDataReferenceToTestData(setPoint);
                }
            }

            //热模拟
            if (this.TestItemOfThermalSimulation.IsCheck && this.TestItemOfThermalSimulation.SetPointDatas != null)
            {
                foreach (TemperatureThermalSimulationSetPointDataBase setPoint in this.TestItemOfThermalSimulation.SetPointDatas)
                {
                    this.UpdateSetPointDataReferenceToTestData(setPoint);
                }
            }
        }
        #endregion

        #region GetRepeatabileData
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(
            double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // The base overload gets the indicator item as its source; setpointIndex is not passed
            // on.
            return this.GetIndicationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, this.TestItemOfIndicator);
        }
        protected override void GetUncertaintyRepTData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        {
            // The numeric ID is parsed into a TypeAComponentDataSource: FromData reads the UUT
            // readings, FromRefData reads the reference temperatures, and any other source adds
            // nothing.
            TypeAComponentDataSource dataSource = TypeAComponentDataSource.Parse(dataSourceTypeID);
            if (dataSource == TypeAComponentDataSource.FromData)
            {
                (setPointData as TransformerWindingThermometer2016SetPointData).UUTData.All(t =>
                {
                    try
                    {
                        // Each reading is parsed in the set point's temperature unit and converted
                        // to targetUnit; entries are appended to Datas, which is not cleared
                        // first.
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = (Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit)).Value
                        });
                    }
                    catch
                    {
                        // If parsing or conversion throws, the raw value is appended unconverted
                        // with the same decimal digits, so Datas still gets one entry per reading.
                        Datas.Add(new SetPointDataValue() 
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = t.Value                            
                        });
                    }
                    // All is used only to iterate: returning true keeps it from stopping early, so
                    // every reading is visited.
                    return true;
                });
            }
            else if (dataSource == TypeAComponentDataSource.FromRefData)
            {
                (setPointData as TransformerWindingThermometer2016SetPointData).RefTemperatureData.All(t =>
                {
                    try
                    {
                        // Same conversion and fallback as the UUT branch, applied to the reference
                        // temperature readings.
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = (Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit)).Value
                        });
                    }
                    catch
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

        public override ObservableCollection<SingleGroupRepeatabiletyData> GetSetPointDeviationRepeatabiletyData(
            double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // Set-point deviation repeatability comes from the switch item; setpointIndex is not
            // forwarded here either.
            return this.GetSetPointDeviationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, this.TestItemOfSwitch);
        }

        public override ObservableCollection<SingleGroupRepeatabiletyData> GetDifferentialGapRepeatabiletyData(
            double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // Differential gap repeatability also comes from the switch item.
            return this.GetDifferentialGapRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, this.TestItemOfSwitch);
        }
        #endregion
    }
}
