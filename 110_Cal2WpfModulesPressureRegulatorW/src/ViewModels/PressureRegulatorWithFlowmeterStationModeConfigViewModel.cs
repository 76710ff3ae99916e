/*
 * Backs the station-mode configuration screen for calibrating a pressure regulator against a
 * flowmeter. It loads and saves two INI files: a station file of column and test-item visibility
 * flags, and a calibration file of process and stability parameters. The load and save overrides
 * each call the base first and then handle this module's own keys. LoadStationSettings and
 * SaveStationSettings both end by calling GetDomainStationSetting, which copies the flags into the
 * PressureRegulatorWithFlowmeterStationSetting singleton. FlowmeterCorrection opens a dialog to
 * pick the standard medium density, and SaveCalProfile stores that density by its medium name.
 */
using System;
using System.IO;
using System.Windows;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.PressureRegulatorWithFlowmeterTestProgram.Domain;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.PressureRegulatorWithFlowmeterTestProgram.ViewModels
{
    /// <summary>
    /// 压力校准(上级为流量计时)站状态配置的视图模型
    /// </summary>
    public class PressureRegulatorWithFlowmeterStationModeConfigViewModel : PressureStationModeConfigBaseViewModel
    {
        #region Fields

        /// <summary>
        /// 设定值显示
        /// </summary>
        private bool _SetPointVisibility;

        /// <summary>
        /// 基准器显示值显示
        /// </summary>
        private bool _ReferenceValueVisibility;

        /// <summary>
        /// 不敲击时示值显示
        /// </summary>
        private bool _NotTappedIndicationVisibility;

        /// <summary>
        /// 允许误差显示
        /// </summary>
        private bool _ToleranceVisibility;

        /// <summary>
        /// 示值误差显示
        /// </summary>
        private bool _IndicationErrorVisibility;

        /// <summary>
        /// 敲击变化值
        /// </summary>
        private bool _TappingChangeValueVisibility;

        /// <summary>
        /// 回程误差
        /// </summary>
        private bool _HysteresisErrorVisibility;

        /// <summary>
        /// 变差
        /// </summary>
        private bool _TARVisibility;

        /// <summary>
        /// 低压设定值显示
        /// </summary>
        private bool _LowSetPointVisibility;

        /// <summary>
        /// 低压基准器显示值显示
        /// </summary>
        private bool _LowReferenceValueVisibility;

        /// <summary>
        /// 低压不敲击时示值显示
        /// </summary>
        private bool _LowNotTappedIndicationVisibility;

        /// <summary>
        /// 低压允许误差显示
        /// </summary>
        private bool _LowToleranceVisibility;

        /// <summary>
        /// 低压示值误差显示
        /// </summary>
        private bool _LowIndicationErrorVisibility;

        /// <summary>
        /// 低压敲击变化值
        /// </summary>
        private bool _LowTappingChangeValueVisibility;

        /// <summary>
        /// 低压回程误差
        /// </summary>
        private bool _LowHysteresisErrorVisibility;

        /// <summary>
        /// 低压变差
        /// </summary>
        private bool _LowTARVisibility;

        /// <summary>
        /// 1#设定值显示
        /// </summary>
        private bool _Flowmeter1SetPointVisibility;

        /// <summary>
        /// 1#基准器显示值显示
        /// </summary>
        private bool _Flowmeter1ReferenceValueVisibility;

        /// <summary>
        /// 1#实测值显示
        /// </summary>
        private bool _Flowmeter1TestValueVisibility;

        /// <summary>
        /// 1#允许误差显示
        /// </summary>
        private bool _Flowmeter1ToleranceVisibility;

        /// <summary>
        /// 1#示值误差显示
        /// </summary>
        private bool _Flowmeter1IndicationErrorVisibility;

        /// <summary>
        /// 1#回程误差显示
        /// </summary>
        private bool _Flowmeter1HysteresisErrorVisibility;

        /// <summary>
        /// 1#变差显示
        /// </summary>
        private bool _Flowmeter1TARVisibility;

        /// <summary>
        /// 2#设定值显示
        /// </summary>
        private bool _Flowmeter2SetPointVisibility;

        /// <summary>
        /// 2#基准器显示值显示
        /// </summary>
        private bool _Flowmeter2ReferenceValueVisibility;

        /// <summary>
        /// 2#实测值显示
        /// </summary>
        private bool _Flowmeter2TestValueVisibility;

        /// <summary>
        /// 2#允许误差显示
        /// </summary>
        private bool _Flowmeter2ToleranceVisibility;

        /// <summary>
        /// 2#示值误差显示
        /// </summary>
        private bool _Flowmeter2IndicationErrorVisibility;

        /// <summary>
        /// 2#回程误差显示
        /// </summary>
        private bool _Flowmeter2HysteresisErrorVisibility;

        /// <summary>
        /// 2#变差显示
        /// </summary>
        private bool _Flowmeter2TARVisibility;

        /// <summary>
        /// 密封性检查显示
        /// </summary>
        private bool _CommonTestItemOfSealingVisibility;

        /// <summary>
        /// 安全阀溢压性能显示
        /// </summary>
        private bool _CommonTestItemOfSafetyValveVisibility;

        /// <summary>
        /// 附加误差检查显示
        /// </summary>
        private bool _CommonTestItemOfAdditionalVisibility;

        /// <summary>
        /// 示值平稳性检查显示
        /// </summary>
        private bool _TestItemOfIndicatorSmothnessVisibility;

        /// <summary>
        /// 零位误差检查显示
        /// </summary>
        private bool _TestItemOfZeroErrorVisibility;

        /// <summary>
        /// 低压示值平稳性检查显示
        /// </summary>
        private bool _LowTestItemOfIndicatorSmothnessVisibility;

        /// <summary>
        /// 低压零位误差检查显示
        /// </summary>
        private bool _LowTestItemOfZeroErrorVisibility;

        /// <summary>
        /// 1# 外观完整性检查显示
        /// </summary>
        private bool _Flowmeter1TestItemOfAppearanceVisibility;

        /// <summary>
        /// 1# 零位误差检查显示
        /// </summary>
        private bool _Flowmeter1TestItemOfZeroErrorVisibility;

        /// <summary>
        /// 2# 外观完整性检查显示
        /// </summary>
        private bool _Flowmeter2TestItemOfAppearanceVisibility;

        /// <summary>
        /// 2# 零位误差检查显示
        /// </summary>
        private bool _Flowmeter2TestItemOfZeroErrorVisibility;

        /// <summary>
        /// 用于界面显示和保存，是否为敲击方式。
        /// </summary>
        private bool _IsTapping = true;

        /// <summary>
        /// Backs IsAutoSwitchPressureModule. It is false until InitCalProfile reads a non-empty
        /// AutoSwitchPressureModule value, and SaveCalProfile writes it back as "1" or "0";
        /// SaveStationSettings does not touch it.
        /// </summary>
        private bool _IsAutoSwitchPressureModule;

        /// <summary>
        /// 标识是否显示自动确定示值平稳度参考值配置项（计量软件-业务工作且Gen2读数方为电压表）
        /// </summary>
        private bool _IsShowAutoAudgmentIndicatorSmothnessConfig;

        /// <summary>
        /// 自动确定示值平稳度参考值标识
        /// </summary>
        private bool _AutoAudgmentIndicatorSmothness;

        /// <summary>
        /// 标准介质密度
        /// </summary>
        private FlowTransferMediumDensity _SMDensity;

        /// <summary>
        /// Ui显示
        /// </summary>
        [System.ComponentModel.Composition.Import]
        private IUIVisualizer _uiVisualizer = null;

        #endregion

        #region 构造方法

        /// <summary>
        /// 构造方法
        /// </summary>
        public PressureRegulatorWithFlowmeterStationModeConfigViewModel(
            bool isGen2Recognizer, TestProgramConfiguration configuration = null)
            : base(isGen2Recognizer, configuration)
        {
            // 第一版暂时关闭该调整类型
            this.AdjustTypeVisibility = Visibility.Collapsed;

            // The command calls FlowmeterCorrection, which uses _uiVisualizer. That field is
            // filled by MEF import and not by this constructor, so composition must have set it
            // before the command is executed.
            FlowmeterCorrectionCommand = new DelegateCommand(FlowmeterCorrection);
            // Hides the layout-method and station-number options. Like AdjustTypeVisibility above,
            // these are assigned after the base constructor returns, so they take precedence over
            // any value the base assigned.
            IsShowLayoutMethod = false;
            IsShowStationNumber = false;
        }

        #endregion

        #region 命令

        /// <summary>
        /// 流量计修正命令
        /// </summary>
        public IDelegateCommand FlowmeterCorrectionCommand { get; private set; }

        #endregion

        #region 公共属性

        public override string StationConfigFilePath
        {
            get
            {
                // Builds the path by plain string concatenation, unlike CalibrationConfigFilePath,
                // which uses Path.Combine. The base directory string must therefore already end
                // with a separator for the file to sit inside that directory. Every visibility key
                // in LoadStationSettings and SaveStationSettings is read and written through this
                // path.
                return Cal2FileSystem.Instance.UserCalCenterStationConfigPath + "PressureRegulatorWithFlowmeterStationConfig.ini";
            }
        }

        public override string CalibrationConfigFilePath
        {
            // Path.Combine adds a separator when CalibrationConfigPath has none. InitCalProfile
            // and SaveCalProfile both take their file from this property, so reads and writes
            // target the same file.
            get { return Path.Combine(Cal2FileSystem.Instance.CalibrationConfigPath, "PressureRegulatorWithFlowmeterCalibrationConfig.ini"); }
        }

        /// <summary>
        /// 设定值显示
        /// </summary>
        public bool SetPointVisibility
        {
            get { return _SetPointVisibility; }
            // SetPropertyValue gets the lambda so the change notification names this property;
            // every setter below uses the same pattern except IsTapping. On load this column uses
            // a != "0" test, so any stored value other than "0", an empty one included, shows it.
            set { SetPropertyValue(ref _SetPointVisibility, value, () => this.SetPointVisibility); }
        }

        /// <summary>
        /// 基准器显示值显示
        /// </summary>
        public bool ReferenceValueVisibility
        {
            get { return _ReferenceValueVisibility; }
            // Loaded with != "0", so it stays visible unless the station file stores exactly "0".
            set { SetPropertyValue(ref _ReferenceValueVisibility, value, () => this.ReferenceValueVisibility); }
        }

        /// <summary>
        /// 不敲击时示值显示
        /// </summary>
        public bool NotTappedIndicationVisibility
        {
            get { return _NotTappedIndicationVisibility; }
            // Follows the same != "0" rule, so the column stays visible unless "0" is stored.
            set { SetPropertyValue(ref _NotTappedIndicationVisibility, value, () => this.NotTappedIndicationVisibility); }
        }

        /// <summary>
        /// 允许误差显示
        /// </summary>
        public bool ToleranceVisibility
        {
            get { return _ToleranceVisibility; }
            // Loaded with == "1", the opposite default to SetPointVisibility. The column stays
            // hidden unless the station file holds exactly "1"; for example, "0", "true" or an
            // empty value all hide it.
            set { SetPropertyValue(ref _ToleranceVisibility, value, () => this.ToleranceVisibility); }
        }

        /// <summary>
        /// 示值误差显示
        /// </summary>
        public bool IndicationErrorVisibility
        {
            get { return _IndicationErrorVisibility; }
            // Hidden unless the stored value is exactly "1", like the tolerance column.
            set { SetPropertyValue(ref _IndicationErrorVisibility, value, () => this.IndicationErrorVisibility); }
        }

        /// <summary>
        /// 敲击变化值
        /// </summary>
        public bool TappingChangeValueVisibility
        {
            get { return _TappingChangeValueVisibility; }
            // Visible unless the stored value is "0".
            set { SetPropertyValue(ref _TappingChangeValueVisibility, value, () => this.TappingChangeValueVisibility); }
        }

        /// <summary>
        /// 回程误差
        /// </summary>
        public bool HysteresisErrorVisibility
        {
            get { return _HysteresisErrorVisibility; }
            // Hidden unless the stored value is "1", matching the tolerance and indication-error
            // columns. These three are the only main-pressure columns that default to hidden.
            set { SetPropertyValue(ref _HysteresisErrorVisibility, value, () => this.HysteresisErrorVisibility); }
        }

        /// <summary>
        /// 变差
        /// </summary>
        public bool TARVisibility
        {
            get { return _TARVisibility; }
            // Visible unless the stored value is "0".
            set { SetPropertyValue(ref _TARVisibility, value, () => this.TARVisibility); }
        }

        /// <summary>
        /// 低压设定值显示
        /// </summary>
        public bool LowSetPointVisibility
        {
            get { return _LowSetPointVisibility; }
            // The Low flags mirror the main set one for one. Their keys are the main keys prefixed
            // with Low, and each keeps the same default: the low tolerance, indication-error and
            // hysteresis columns need "1" to show, and the rest show unless "0".
            set { SetPropertyValue(ref _LowSetPointVisibility, value, () => this.LowSetPointVisibility); }
        }

        /// <summary>
        /// 低压基准器显示值显示
        /// </summary>
        public bool LowReferenceValueVisibility
        {
            get { return _LowReferenceValueVisibility; }
            // Visible unless "0", as with ReferenceValueVisibility.
            set { SetPropertyValue(ref _LowReferenceValueVisibility, value, () => this.LowReferenceValueVisibility); }
        }

        /// <summary>
        /// 低压不敲击时示值显示
        /// </summary>
        public bool LowNotTappedIndicationVisibility
        {
            get { return _LowNotTappedIndicationVisibility; }
            // Visible unless "0", as with NotTappedIndicationVisibility.
            set { SetPropertyValue(ref _LowNotTappedIndicationVisibility, value, () => this.LowNotTappedIndicationVisibility); }
        }

        /// <summary>
        /// 低压允许误差显示
        /// </summary>
        public bool LowToleranceVisibility
        {
            get { return _LowToleranceVisibility; }
            // Hidden unless exactly "1", as with ToleranceVisibility.
            set { SetPropertyValue(ref _LowToleranceVisibility, value, () => this.LowToleranceVisibility); }
        }

        /// <summary>
        /// 低压示值误差显示
        /// </summary>
        public bool LowIndicationErrorVisibility
        {
            get { return _LowIndicationErrorVisibility; }
            // Hidden unless exactly "1", as with IndicationErrorVisibility.
            set { SetPropertyValue(ref _LowIndicationErrorVisibility, value, () => this.LowIndicationErrorVisibility); }
        }

        /// <summary>
        /// 低压敲击变化值
        /// </summary>
        public bool LowTappingChangeValueVisibility
        {
            get { return _LowTappingChangeValueVisibility; }
            // Visible unless "0", as with TappingChangeValueVisibility.
            set { SetPropertyValue(ref _LowTappingChangeValueVisibility, value, () => this.LowTappingChangeValueVisibility); }
        }

        /// <summary>
        /// 低压回程误差
        /// </summary>
        public bool LowHysteresisErrorVisibility
        {
            get { return _LowHysteresisErrorVisibility; }
            // Hidden unless exactly "1", as with HysteresisErrorVisibility.
            set { SetPropertyValue(ref _LowHysteresisErrorVisibility, value, () => this.LowHysteresisErrorVisibility); }
        }

        /// <summary>
        /// 低压变差
        /// </summary>
        public bool LowTARVisibility
        {
            get { return _LowTARVisibility; }
            // Visible unless "0", as with TARVisibility.
            set { SetPropertyValue(ref _LowTARVisibility, value, () => this.LowTARVisibility); }
        }

        /// <summary>
        /// 1#设定值显示
        /// </summary>
        public bool Flowmeter1SetPointVisibility
        {
            get { return _Flowmeter1SetPointVisibility; }
            // The Flowmeter1 and Flowmeter2 groups have a test-value column where the pressure
            // groups have the not-tapped and tapping columns. Their defaults follow the same
            // split: tolerance, indication error and hysteresis need "1", and the others show
            // unless "0".
            set { SetPropertyValue(ref _Flowmeter1SetPointVisibility, value, () => this.Flowmeter1SetPointVisibility); }
        }

        /// <summary>
        /// 1#基准器显示值显示
        /// </summary>
        public bool Flowmeter1ReferenceValueVisibility
        {
            get { return _Flowmeter1ReferenceValueVisibility; }
            // Visible unless the stored value is "0".
            set { SetPropertyValue(ref _Flowmeter1ReferenceValueVisibility, value, () => this.Flowmeter1ReferenceValueVisibility); }
        }

        /// <summary>
        /// 1#实测值显示
        /// </summary>
        public bool Flowmeter1TestValueVisibility
        {
            get { return _Flowmeter1TestValueVisibility; }
            // Test value has no counterpart in the pressure groups. It shows unless the stored
            // value is "0".
            set { SetPropertyValue(ref _Flowmeter1TestValueVisibility, value, () => this.Flowmeter1TestValueVisibility); }
        }

        /// <summary>
        /// 1#允许误差显示
        /// </summary>
        public bool Flowmeter1ToleranceVisibility
        {
            get { return _Flowmeter1ToleranceVisibility; }
            // Hidden unless the stored value is exactly "1".
            set { SetPropertyValue(ref _Flowmeter1ToleranceVisibility, value, () => this.Flowmeter1ToleranceVisibility); }
        }

        /// <summary>
        /// 1#示值误差显示
        /// </summary>
        public bool Flowmeter1IndicationErrorVisibility
        {
            get { return _Flowmeter1IndicationErrorVisibility; }
            // Hidden unless the stored value is exactly "1".
            set { SetPropertyValue(ref _Flowmeter1IndicationErrorVisibility, value, () => this.Flowmeter1IndicationErrorVisibility); }
        }

        /// <summary>
        /// 1#回程误差显示
        /// </summary>
        public bool Flowmeter1HysteresisErrorVisibility
        {
            get { return _Flowmeter1HysteresisErrorVisibility; }
            // Hidden unless the stored value is exactly "1".
            set { SetPropertyValue(ref _Flowmeter1HysteresisErrorVisibility, value, () => this.Flowmeter1HysteresisErrorVisibility); }
        }

        /// <summary>
        /// 1#变差显示
        /// </summary>
        public bool Flowmeter1TARVisibility
        {
            get { return _Flowmeter1TARVisibility; }
            // Visible unless the stored value is "0".
            set { SetPropertyValue(ref _Flowmeter1TARVisibility, value, () => this.Flowmeter1TARVisibility); }
        }

        /// <summary>
        /// 2#设定值显示
        /// </summary>
        public bool Flowmeter2SetPointVisibility
        {
            get { return _Flowmeter2SetPointVisibility; }
            // Each Flowmeter2 flag has its own key, separate from Flowmeter1, so the two
            // flowmeters' columns are configured independently of each other.
            set { SetPropertyValue(ref _Flowmeter2SetPointVisibility, value, () => this.Flowmeter2SetPointVisibility); }
        }

        /// <summary>
        /// 2#基准器显示值显示
        /// </summary>
        public bool Flowmeter2ReferenceValueVisibility
        {
            get { return _Flowmeter2ReferenceValueVisibility; }
            // Visible unless the stored value is "0".
            set { SetPropertyValue(ref _Flowmeter2ReferenceValueVisibility, value, () => this.Flowmeter2ReferenceValueVisibility); }
        }

        /// <summary>
        /// 2#实测值显示
        /// </summary>
        public bool Flowmeter2TestValueVisibility
        {
            get { return _Flowmeter2TestValueVisibility; }
            // Visible unless the stored value is "0".
            set { SetPropertyValue(ref _Flowmeter2TestValueVisibility, value, () => this.Flowmeter2TestValueVisibility); }
        }

        /// <summary>
        /// 2#允许误差显示
        /// </summary>
        public bool Flowmeter2ToleranceVisibility
        {
            get { return _Flowmeter2ToleranceVisibility; }
            // Hidden unless the stored value is exactly "1".
            set { SetPropertyValue(ref _Flowmeter2ToleranceVisibility, value, () => this.Flowmeter2ToleranceVisibility); }
        }

        /// <summary>
        /// 2#示值误差显示
        /// </summary>
        public bool Flowmeter2IndicationErrorVisibility
        {
            get { return _Flowmeter2IndicationErrorVisibility; }
            // Hidden unless the stored value is exactly "1".
            set { SetPropertyValue(ref _Flowmeter2IndicationErrorVisibility, value, () => this.Flowmeter2IndicationErrorVisibility); }
        }
        /// <summary>
        /// 2#回程误差显示
        /// </summary>
        public bool Flowmeter2HysteresisErrorVisibility
        {
            get { return _Flowmeter2HysteresisErrorVisibility; }
            // Hidden unless the stored value is exactly "1".
            set { SetPropertyValue(ref _Flowmeter2HysteresisErrorVisibility, value, () => this.Flowmeter2HysteresisErrorVisibility); }
        }

        /// <summary>
        /// 2#变差显示
        /// </summary>
        public bool Flowmeter2TARVisibility
        {
            get { return _Flowmeter2TARVisibility; }
            // Visible unless the stored value is "0".
            set { SetPropertyValue(ref _Flowmeter2TARVisibility, value, () => this.Flowmeter2TARVisibility); }
        }

        /// <summary>
        /// 密封性检查显示
        /// </summary>
        public bool CommonTestItemOfSealingVisibility
        {
            get { return _CommonTestItemOfSealingVisibility; }
            // Test-item flags are kept in a separate INI section from the column flags. Every
            // test-item flag shows unless the stored value is "0".
            set { SetPropertyValue(ref _CommonTestItemOfSealingVisibility, value, () => this.CommonTestItemOfSealingVisibility); }
        }

        /// <summary>
        /// 安全阀溢压性能显示
        /// </summary>
        public bool CommonTestItemOfSafetyValveVisibility
        {
            get { return _CommonTestItemOfSafetyValveVisibility; }
            // Visible unless the stored value is "0"; it is read from the test-item section.
            set { SetPropertyValue(ref _CommonTestItemOfSafetyValveVisibility, value, () => this.CommonTestItemOfSafetyValveVisibility); }
        }

        /// <summary>
        /// 附加误差检查显示
        /// </summary>
        public bool CommonTestItemOfAdditionalVisibility
        {
            get { return _CommonTestItemOfAdditionalVisibility; }
            // Visible unless the stored value is "0"; it is read from the test-item section.
            set { SetPropertyValue(ref _CommonTestItemOfAdditionalVisibility, value, () => this.CommonTestItemOfAdditionalVisibility); }
        }

        /// <summary>
        /// 示值平稳性检查显示
        /// </summary>
        public bool TestItemOfIndicatorSmothnessVisibility
        {
            get { return _TestItemOfIndicatorSmothnessVisibility; }
            // Visible unless the stored value is "0". The low-pressure counterpart has its own
            // key.
            set { SetPropertyValue(ref _TestItemOfIndicatorSmothnessVisibility, value, () => this.TestItemOfIndicatorSmothnessVisibility); }
        }

        /// <summary>
        /// 零位误差检查显示
        /// </summary>
        public bool TestItemOfZeroErrorVisibility
        {
            get { return _TestItemOfZeroErrorVisibility; }
            // Visible unless the stored value is "0". The low-pressure and flowmeter counterparts
            // each have their own key.
            set { SetPropertyValue(ref _TestItemOfZeroErrorVisibility, value, () => this.TestItemOfZeroErrorVisibility); }
        }

        /// <summary>
        /// 低压示值平稳性检查显示
        /// </summary>
        public bool LowTestItemOfIndicatorSmothnessVisibility
        {
            get { return _LowTestItemOfIndicatorSmothnessVisibility; }
            // Visible unless the stored value is "0".
            set { SetPropertyValue(ref _LowTestItemOfIndicatorSmothnessVisibility, value, () => this.LowTestItemOfIndicatorSmothnessVisibility); }
        }

        /// <summary>
        /// 低压零位误差检查显示
        /// </summary>
        public bool LowTestItemOfZeroErrorVisibility
        {
            get { return _LowTestItemOfZeroErrorVisibility; }
            // Visible unless the stored value is "0".
            set { SetPropertyValue(ref _LowTestItemOfZeroErrorVisibility, value, () => this.LowTestItemOfZeroErrorVisibility); }
        }

        /// <summary>
        /// 1# 外观完整性检查显示
        /// </summary>
        public bool Flowmeter1TestItemOfAppearanceVisibility
        {
            get { return _Flowmeter1TestItemOfAppearanceVisibility; }
            // Loaded and saved in the test-item section like the common items, and visible unless
            // "0" is stored.
            set { SetPropertyValue(ref _Flowmeter1TestItemOfAppearanceVisibility, value, () => this.Flowmeter1TestItemOfAppearanceVisibility); }
        }

        /// <summary>
        /// 1# 零位误差检查显示
        /// </summary>
        public bool Flowmeter1TestItemOfZeroErrorVisibility
        {
            get { return _Flowmeter1TestItemOfZeroErrorVisibility; }
            // Independent of the pressure zero-error flags; it has its own key in the test-item
            // section.
            set { SetPropertyValue(ref _Flowmeter1TestItemOfZeroErrorVisibility, value, () => this.Flowmeter1TestItemOfZeroErrorVisibility); }
        }

        /// <summary>
        /// 2# 外观完整性检查显示
        /// </summary>
        public bool Flowmeter2TestItemOfAppearanceVisibility
        {
            get { return _Flowmeter2TestItemOfAppearanceVisibility; }
            // Visible unless the stored value is "0".
            set { SetPropertyValue(ref _Flowmeter2TestItemOfAppearanceVisibility, value, () => this.Flowmeter2TestItemOfAppearanceVisibility); }
        }

        /// <summary>
        /// 2# 零位误差检查显示
        /// </summary>
        public bool Flowmeter2TestItemOfZeroErrorVisibility
        {
            get { return _Flowmeter2TestItemOfZeroErrorVisibility; }
            // The last flag that LoadStationSettings reads and SaveStationSettings writes in the
            // test-item section.
            set { SetPropertyValue(ref _Flowmeter2TestItemOfZeroErrorVisibility, value, () => this.Flowmeter2TestItemOfZeroErrorVisibility); }
        }

        /// <summary>
        /// 是否为敲击方式
        /// </summary>
        public bool IsTapping
        {
            get { return _IsTapping; }
            // Unlike the other setters, this one passes the name as a string. Renaming the
            // property without changing "IsTapping" would send notifications under the old name.
            // The field starts as true, and InitCalProfile keeps that value when the Tapping key
            // reads empty.
            set { SetPropertyValue(ref _IsTapping, value, "IsTapping"); }
        }

        /// <summary>
        /// 压力模块自动切换
        /// </summary>
        public bool IsAutoSwitchPressureModule
        {
            get { return _IsAutoSwitchPressureModule; }
            // Persisted only by SaveCalProfile, in the calibration file, not in the station file.
            set { SetPropertyValue(ref _IsAutoSwitchPressureModule, value, () => this.IsAutoSwitchPressureModule); }
        }

        /// <summary>
        /// 标识是否显示自动确定示值平稳度参考值配置项（计量软件-业务工作且Gen2读数方为电压表）
        /// </summary>
        public bool IsShowAutoAudgmentIndicatorSmothnessConfig
        {
            get { return _IsShowAutoAudgmentIndicatorSmothnessConfig; }
            // Computed in InitCalProfile as IsGen2Recognizer && IsConSTSoftware on each load,
            // never read from a file and not written by either save method here.
            set { SetPropertyValue(ref _IsShowAutoAudgmentIndicatorSmothnessConfig, value, () => this.IsShowAutoAudgmentIndicatorSmothnessConfig); }
        }

        /// <summary>
        /// 自动确定示值平稳度参考值标识
        /// </summary>
        public bool AutoAudgmentIndicatorSmothness
        {
            get { return _AutoAudgmentIndicatorSmothness; }
            // Defaults to true when the calibration file has no value for it. Tapping and
            // AutoSwitchPressureModule instead keep their prior value in that case.
            set { SetPropertyValue(ref _AutoAudgmentIndicatorSmothness, value, () => this.AutoAudgmentIndicatorSmothness); }
        }

        /// <summary>
        /// 标准介质密度
        /// </summary>
        public FlowTransferMediumDensity SMDensity
        {
            get { return _SMDensity; }
            // Set from the medium name in the calibration file by InitCalProfile, and replaced by
            // FlowmeterCorrection when its dialog is confirmed. SaveCalProfile stores
            // SMDensity.Medium, so a round trip depends on GetgInstanceByName accepting that same
            // name.
            set { SetPropertyValue(ref _SMDensity, value, () => this.SMDensity); }
        }

        #endregion

        #region 操作方法
        /// <summary>
        /// Invoked by FlowmeterCorrectionCommand. It blocks until the dialog closes and only then
        /// decides whether to keep the selection.
        /// </summary>
        public void FlowmeterCorrection()
        {
            // The dialog view model is seeded with the current density, so the dialog starts from
            // the present selection.
            FlowmeterCorrectionViewModel mode = new FlowmeterCorrectionViewModel(SMDensity);
            // Opens the view registered under this key modally, with MyViewWindow as owner.
            // ShowDialog returns a nullable bool.
            bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_FlowmeterCorrectionView", mode, this.MyViewWindow);
            // Only an explicit true applies the choice. False or null, for a dialog closed without
            // a result, leaves SMDensity unchanged.
            if (dialogResult.HasValue && dialogResult == true)
            {
                // Assigning through the property raises change notification. The new density
                // reaches the calibration file only when SaveCalProfile runs.
                this.SMDensity = mode.SelectSMMediumDensity;
            }
        }
        #endregion

        #region 重写方法
        /// <summary>
        /// 初始化校准参数
        /// </summary>
        protected override void InitCalProfile()
        {
            // 初始化校准参数
            base.InitCalProfile();

            //判断是否需要弹出智能数显表IP检测
            IsJudgeIntelligentReaderExist = true;

            // Both display flags are derived again on each load. With a Gen2 recognizer and
            // IsConSTSoftware true, the auto-smoothness option is shown and calibration is hidden.
            // With a Gen2 recognizer and the flag false, both are hidden. Without a Gen2
            // recognizer, the auto-smoothness option is hidden and calibration is shown.
            IsShowAutoAudgmentIndicatorSmothnessConfig = IsGen2Recognizer && IsConSTSoftware;
            IsShowCalibration = !this.IsGen2Recognizer;

            // Read once, so every key below comes from the same file.
            string calibrationConfigPath = CalibrationConfigFilePath;
            string text = string.Empty;

            //敲击方式
            text = INIFile.ReadINIValue(calibrationConfigPath, "CalibritionProcessParam", "Tapping");
            // Only "1" selects tapping, and any other non-empty value clears it. An empty read
            // leaves the field initializer's true in place. This must run before
            // InitCustomBusinessConfigurations, which takes IsTapping as an argument.
            if (!string.IsNullOrEmpty(text))
                IsTapping = text == "1" ? true : false;
            //其他校准参数
            base.InitCustomBusinessConfigurations(calibrationConfigPath, IsTapping);

            // 自动切换压力模块
            text = INIFile.ReadINIValue(calibrationConfigPath, "CalibritionProcessParam", "AutoSwitchPressureModule");
            // Uses the same "1" test. When the value is empty, the previous value is kept, which
            // is false on a new instance.
            if (!string.IsNullOrEmpty(text))
                IsAutoSwitchPressureModule = text == "1" ? true : false;

            //是否进行反向校准
            bool isSolutionContainReverse = TestConfiguration.TestSolution.IsContainReverseCalibrationDevice();

            //反向校准
            text = INIFile.ReadINIValue(calibrationConfigPath, "CalibritionProcessParam", "ReverseCalibrationMethod");
            // A solution containing a reverse-calibration device forces reverse calibration on and
            // ignores the file; otherwise the file decides, and an empty value gives false. For
            // example, file "0" with such a device gives true, file "1" without one gives true,
            // and an empty file value without one gives false.
            if (!string.IsNullOrEmpty(text) && !isSolutionContainReverse)
                IsConverselyCalibration = text == "1" ? true : false;
            else
                IsConverselyCalibration = isSolutionContainReverse;

            // 自动确定示值平稳度参考值
            text = INIFile.ReadINIValue(calibrationConfigPath, "CalibritionProcessParam", "AutoAudgmentIndicatorSmothness");
            // An empty value defaults to true. Any non-empty value other than "1" gives false.
            if (!string.IsNullOrEmpty(text))
                AutoAudgmentIndicatorSmothness = text == "1" ? true : false;
            else
                AutoAudgmentIndicatorSmothness = true;

            // 自动判断标准器稳定	
            if (CanPressureControllerGetStable)
            {
                // The key read depends on whether an intelligent reader is detected. Recognizer
                // setups and plain reference setups therefore keep separate stable-judgement
                // settings in the JudgeStable section.
                bool isRecoginzerExist = IsIntelligentReaderExist();
                text = INIFile.ReadINIValue(calibrationConfigPath, "JudgeStable", (isRecoginzerExist ? "IsRecognizerReferenceJudgeStable" : "IsReferenceJudgeStable"));
                if (!string.IsNullOrEmpty(text))
                {
                    // A strict "1" test, so a value such as "true" reads as false.
                    IsReferenceJudgeStable = text == "1";
                }
                else
                {
                    // With no stored value, stable judgement is on exactly when a reader exists.
                    IsReferenceJudgeStable = isRecoginzerExist;
                }
            }
            else
            {
                // When the pressure controller cannot report stability, stable judgement is
                // switched on here whatever the file holds, and the file is not read.
                IsReferenceJudgeStable = true;
            }

            // The JudgeStable numbers below share one pattern. Empty text sets a fixed default,
            // text that parses sets the parsed value, and text that fails to parse leaves the
            // property as it was.
            text = INIFile.ReadINIValue(calibrationConfigPath, "JudgeStable", "StabilityParameter");

            //稳定性参数
            if (!string.IsNullOrEmpty(text))
            {
                // The NaN seed is overwritten by the out argument, and it is never assigned to the
                // property.
                double dValue = Double.NaN;
                // The property is assigned only on a successful parse. A value the converter
                // rejects keeps the previous StabilityParameter and does not fall back to 0.5.
                if (DataConverter.ICStringToDouble(text, out dValue))
                    StabilityParameter = dValue;
            }
            else
            {
                // Default used only when the key reads empty.
                StabilityParameter = 0.5;
            }

            text = INIFile.ReadINIValue(calibrationConfigPath, "JudgeStable", "AllowDeviationParameter");

            //允许偏离范围
            if (!string.IsNullOrEmpty(text))
            {
                double dValue = Double.NaN;
                // Same parse-or-keep rule as StabilityParameter. A value that fails to parse keeps
                // the earlier AllowDeviationParameter.
                if (DataConverter.ICStringToDouble(text, out dValue))
                    AllowDeviationParameter = dValue;
            }
            else
            {
                // Default used only when the key reads empty.
                AllowDeviationParameter = 1;
            }

            // Only "1" enables a separate negative-direction deviation range. Empty and any other
            // value disable it.
            text = INIFile.ReadINIValue(calibrationConfigPath, "JudgeStable", "IsEnableNegativeAllowDeviationParameter");
            //是否使用不同的方向偏离范围
            if (!string.IsNullOrEmpty(text))
                IsEnableNegativeAllowDeviationParameter = text == "1" ? true : false;
            else
                IsEnableNegativeAllowDeviationParameter = false;

            text = INIFile.ReadINIValue(calibrationConfigPath, "JudgeStable", "NegativeAllowDeviationParameter");

            //允许偏离范围(负方向)
            if (!string.IsNullOrEmpty(text))
            {
                double dValue = Double.NaN;
                // The negative-direction range is read whether or not it is enabled, so its stored
                // value is in place when the flag is turned on. Text that fails to parse keeps the
                // previous value.
                if (DataConverter.ICStringToDouble(text, out dValue))
                    NegativeAllowDeviationParameter = dValue;
            }
            else
            {
                // Default used only when the key reads empty.
                NegativeAllowDeviationParameter = 0.5;
            }

            text = INIFile.ReadINIValue(calibrationConfigPath, "JudgeStable", "LimitDataSize");

            //数据采集点数
            if (!string.IsNullOrEmpty(text))
            {
                int result;
                // int.TryParse rejects decimals such as "9.5", leaving LimitDataSize as it was.
                // Only an empty value falls back to 9.
                if (int.TryParse(text, out result))
                    LimitDataSize = result;
            }
            else
            {
                LimitDataSize = 9;
            }

            text = INIFile.ReadINIValue(calibrationConfigPath, "JudgeStable", "LimitCollectionTime");

            //采集时间上限
            if (!string.IsNullOrEmpty(text))
            {
                int result;
                // Same integer rule for the collection-time limit: text that fails to parse keeps
                // the previous value.
                if (int.TryParse(text, out result))
                {
                    LimitCollectionTime = result;
                }
            }
            else
            {
                // Default used only when the key reads empty.
                LimitCollectionTime = 3;
            }
            //流量计修正
            text = INIFile.ReadINIValue(calibrationConfigPath, "FlowmeterCorrection", "RhoSMName");
            // Looked up by medium name on every load without an empty check, so whatever
            // GetgInstanceByName returns for the text read becomes SMDensity.
            SMDensity = FlowTransferMediumDensity.GetgInstanceByName(text);
        }

        /// <summary>
        /// 保存校准参数
        /// </summary>
        /// <returns></returns>
        protected override bool SaveCalProfile()
        {
            // The base save runs first. If it reports failure, none of the keys below are written
            // and its false is returned.
            bool hasSucceeded = base.SaveCalProfile();
            if (hasSucceeded)
            {
                //保存其他校准参数
                try
                {
                    // Targets the same file InitCalProfile reads, and each key written below is
                    // one InitCalProfile reads back under the same section and key.
                    string calibrationConfigPath = CalibrationConfigFilePath;

                    //敲击方式
                    INIFile.WriteINIValue(calibrationConfigPath, "CalibritionProcessParam", "Tapping", IsTapping ? "1" : "0");

                    // 自动切换压力模块
                    INIFile.WriteINIValue(calibrationConfigPath, "CalibritionProcessParam", "AutoSwitchPressureModule", IsAutoSwitchPressureModule ? "1" : "0");
                    // 自动确定示值平稳度参考值
                    INIFile.WriteINIValue(calibrationConfigPath, "CalibritionProcessParam", "AutoAudgmentIndicatorSmothness", AutoAudgmentIndicatorSmothness ? "1" : "0");
                    //反向校准
                    INIFile.WriteINIValue(calibrationConfigPath, "CalibritionProcessParam", "ReverseCalibrationMethod", IsConverselyCalibration ? "1" : "0");

                    //流量计修正
                    INIFile.WriteINIValue(calibrationConfigPath, "FlowmeterCorrection", "RhoSMName", SMDensity.Medium);
                    // Booleans are written as "1" or "0", matching the "1" tests on load. For
                    // example, IsTapping false is written as "0" and reads back as false.
                    return true;
                }
                catch (Exception ex)
                {
                    // Any exception from a write, such as one from reading SMDensity.Medium, is
                    // passed to ExceptionHelper. Writes that already completed stay in the file.
                    ExceptionHelper.HandleException(ex);
                    // False tells the caller the calibration profile was not fully saved, even
                    // though the base part succeeded.
                    return false;
                }
            }
            else
                return hasSucceeded;
        }

        /// <summary>
        /// 将当前站的设置更新到领域实体
        /// </summary>
        protected override void GetDomainStationSetting()
        {
            // This copies every visibility flag that the singleton holds (it has none for the
            // flowmeter 1# and 2# test items). A new flag must also be added here, in
            // LoadStationSettings and in SaveStationSettings, or it will not reach the singleton
            // or persist.
            PressureRegulatorWithFlowmeterStationSetting.Instance.BusinessTypeVisibility = this.BusinessTypeVisibility;// 检定类型显示
            // Besides visibility flags, the singleton also receives the business type and the
            // permission to set the adjust type at the station, both taken from base-class
            // properties.
            PressureRegulatorWithFlowmeterStationSetting.Instance.GlobalConfigBusinessType = this.GlobalConfigBusinessType;// 检定类型
            PressureRegulatorWithFlowmeterStationSetting.Instance.EnableSettingAdjustTypeAtStation = this.EnableSettingAdjustTypeAtStation;
            PressureRegulatorWithFlowmeterStationSetting.Instance.WorkMediumVisibility = this.WorkMediumVisibility;// 工作介质显示
            PressureRegulatorWithFlowmeterStationSetting.Instance.IsCalPlaceDisplayOnToolbar = this.IsCalPlaceDisplayOnToolbar;//检定地点显示

            // From here on, each flag is copied to a singleton property of the same name, so the
            // two can be compared one by one.
            PressureRegulatorWithFlowmeterStationSetting.Instance.SetPointVisibility = this.SetPointVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.ReferenceValueVisibility = this.ReferenceValueVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.NotTappedIndicationVisibility = this.NotTappedIndicationVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.ToleranceVisibility = this.ToleranceVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.IndicationErrorVisibility = this.IndicationErrorVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.TappingChangeValueVisibility = this.TappingChangeValueVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.HysteresisErrorVisibility = this.HysteresisErrorVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.TARVisibility = this.TARVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.LowSetPointVisibility = this.LowSetPointVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.LowReferenceValueVisibility = this.LowReferenceValueVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.LowNotTappedIndicationVisibility = this.LowNotTappedIndicationVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.LowToleranceVisibility = this.LowToleranceVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.LowIndicationErrorVisibility = this.LowIndicationErrorVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.LowTappingChangeValueVisibility = this.LowTappingChangeValueVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.LowHysteresisErrorVisibility = this.LowHysteresisErrorVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.LowTARVisibility = this.LowTARVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.Flowmeter1SetPointVisibility = this.Flowmeter1SetPointVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.Flowmeter1ReferenceValueVisibility = this.Flowmeter1ReferenceValueVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.Flowmeter1TestValueVisibility = this.Flowmeter1TestValueVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.Flowmeter1ToleranceVisibility = this.Flowmeter1ToleranceVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.Flowmeter1IndicationErrorVisibility = this.Flowmeter1IndicationErrorVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.Flowmeter1HysteresisErrorVisibility = this.Flowmeter1HysteresisErrorVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.Flowmeter1TARVisibility = this.Flowmeter1TARVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.Flowmeter2SetPointVisibility = this.Flowmeter2SetPointVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.Flowmeter2ReferenceValueVisibility = this.Flowmeter2ReferenceValueVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.Flowmeter2TestValueVisibility = this.Flowmeter2TestValueVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.Flowmeter2ToleranceVisibility = this.Flowmeter2ToleranceVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.Flowmeter2IndicationErrorVisibility = this.Flowmeter2IndicationErrorVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.Flowmeter2HysteresisErrorVisibility = this.Flowmeter2HysteresisErrorVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.Flowmeter2TARVisibility = this.Flowmeter2TARVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.CommonTestItemOfSealingVisibility = this.CommonTestItemOfSealingVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.CommonTestItemOfSafetyValveVisibility = this.CommonTestItemOfSafetyValveVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.CommonTestItemOfAdditionalVisibility = this.CommonTestItemOfAdditionalVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.TestItemOfIndicatorSmothnessVisibility = this.TestItemOfIndicatorSmothnessVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.TestItemOfZeroErrorVisibility = this.TestItemOfZeroErrorVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.LowTestItemOfIndicatorSmothnessVisibility = this.LowTestItemOfIndicatorSmothnessVisibility;
            PressureRegulatorWithFlowmeterStationSetting.Instance.LowTestItemOfZeroErrorVisibility = this.LowTestItemOfZeroErrorVisibility;
        }

        /// <summary>
        /// 设置静态类被测件显示项
        /// </summary>
        protected override void SetGlobalDUTFiledSetting()
        {
            // Copies only the IsVisible value of each DUT field config to the DUTFiledSetting
            // singleton; no other part of the configs is transferred.
            DUTFiledSetting.Instance.DUTCategoryVisibility = this.DUTCategoryFieldConfig.IsVisible;
            DUTFiledSetting.Instance.DUTNameVisibility = this.DUTNameFieldConfig.IsVisible;
            DUTFiledSetting.Instance.CustomerVisibility = this.CustomerFieldConfig.IsVisible;
            DUTFiledSetting.Instance.ConsignationNoVisibility = this.ConsignationNoFieldConfig.IsVisible;
            DUTFiledSetting.Instance.DUTModelVisibility = this.DUTModelFieldConfig.IsVisible;
            DUTFiledSetting.Instance.DUTNoVisibility = this.DUTNoFieldConfig.IsVisible;
            DUTFiledSetting.Instance.FactoryNoVisibility = this.FactoryNoFieldConfig.IsVisible;
            DUTFiledSetting.Instance.ManufacturerVisibility = this.ManufacturerFieldConfig.IsVisible;
            DUTFiledSetting.Instance.ServiceConditionVisibility = this.ServiceConditionFieldConfig.IsVisible;
            DUTFiledSetting.Instance.CalFeeVisibility = this.CalFeeFieldConfig.IsVisible;
            DUTFiledSetting.Instance.ReserveNoOneVisibility = this.ReserveNoOneFieldConfig.IsVisible;
            DUTFiledSetting.Instance.ReserveNoTwoVisibility = this.ReserveNoTwoFieldConfig.IsVisible;
            DUTFiledSetting.Instance.SampleNoVisibility = this.SampleNoFieldConfig.IsVisible;
            DUTFiledSetting.Instance.DUTInstallLocationVisibility = this.DUTInstallLocationFieldConfig.IsVisible;
            DUTFiledSetting.Instance.DUTInstallModeVisibility = this.DUTInstallModeFieldConfig.IsVisible;
            DUTFiledSetting.Instance.ConnectionTypeVisibility = this.ConnectionTypeFieldConfig.IsVisible;
            // A field config added later needs a line here too, or its visibility never reaches
            // DUTFiledSetting.
            DUTFiledSetting.Instance.OtherInformationVisibility = this.OtherInformationFieldConfig.IsVisible;
        }

        /// <summary>
        /// 加载站配置
        /// </summary>
        protected override void LoadStationSettings()
        {
            // Loads the base settings first, then the query-field settings, then this screen's
            // flags. GetDomainStationSetting runs last, so the singleton receives the values just
            // read, including those it takes from base-class properties.
            base.LoadStationSettings();

            //加载查询字段的设置
            LoadQueryFieldSettings();

            // 设定值
            SetPointVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "SetPointVisibility") != "0";
            // 基准器显示值
            ReferenceValueVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "ReferenceValueVisibility") != "0";
            // 不敲击时示值
            NotTappedIndicationVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "NotTappedIndicationVisibility") != "0";
            // 允许误差
            ToleranceVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "ToleranceVisibility") == "1";
            // 示值误差
            IndicationErrorVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "IndicationErrorVisibility") == "1";
            // 敲击变化值
            TappingChangeValueVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "TappingChangeValueVisibility") != "0";
            // 回程误差
            HysteresisErrorVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "HysteresisErrorVisibility") == "1";
            // 变差
            TARVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "TARVisibility") != "0";
            // 低压设定值
            LowSetPointVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "LowSetPointVisibility") != "0";
            // 低压基准器显示值
            LowReferenceValueVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "LowReferenceValueVisibility") != "0";
            // 低压不敲击时示值
            LowNotTappedIndicationVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "LowNotTappedIndicationVisibility") != "0";
            // 低压允许误差
            LowToleranceVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "LowToleranceVisibility") == "1";
            // 低压示值误差
            LowIndicationErrorVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "LowIndicationErrorVisibility") == "1";
            // 低压敲击变化值
            LowTappingChangeValueVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "LowTappingChangeValueVisibility") != "0";
            // 低压回程误差
            LowHysteresisErrorVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "LowHysteresisErrorVisibility") == "1";
            // 低压变差
            LowTARVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "LowTARVisibility") != "0";
            // 1#设定值显示
            Flowmeter1SetPointVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "Flowmeter1SetPointVisibility") != "0";
            // 1#基准器显示值显示
            Flowmeter1ReferenceValueVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "Flowmeter1ReferenceValueVisibility") != "0";
            // 1#实测值显示
            Flowmeter1TestValueVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "Flowmeter1TestValueVisibility") != "0";
            // 1#允许误差显示
            Flowmeter1ToleranceVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "Flowmeter1ToleranceVisibility") == "1";
            // 1#示值误差显示
            Flowmeter1IndicationErrorVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "Flowmeter1IndicationErrorVisibility") == "1";
            // 1#回程误差显示
            Flowmeter1HysteresisErrorVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "Flowmeter1HysteresisErrorVisibility") == "1";
            // 1#变差显示
            Flowmeter1TARVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "Flowmeter1TARVisibility") != "0";
            // 2#设定值显示
            Flowmeter2SetPointVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "Flowmeter2SetPointVisibility") != "0";
            // 2#基准器显示值显示
            Flowmeter2ReferenceValueVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "Flowmeter2ReferenceValueVisibility") != "0";
            // 2#实测值显示
            Flowmeter2TestValueVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "Flowmeter2TestValueVisibility") != "0";
            // 2#允许误差显示
            Flowmeter2ToleranceVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "Flowmeter2ToleranceVisibility") == "1";
            // 2#示值误差显示
            Flowmeter2IndicationErrorVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "Flowmeter2IndicationErrorVisibility") == "1";
            // 2#回程误差显示
            Flowmeter2HysteresisErrorVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "Flowmeter2HysteresisErrorVisibility") == "1";
            // 2#变差显示
            Flowmeter2TARVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "Flowmeter2TARVisibility") != "0";

            // 密封性检查
            CommonTestItemOfSealingVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "CommonTestItemOfSealingVisibility") != "0";
            // 安全阀溢压性能
            CommonTestItemOfSafetyValveVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "CommonTestItemOfSafetyValveVisibility") != "0";
            // 附加误差检查
            CommonTestItemOfAdditionalVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "CommonTestItemOfAdditionalVisibility") != "0";
            // 示值平稳性检查
            TestItemOfIndicatorSmothnessVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfIndicatorSmothnessVisibility") != "0";
            // 零位误差检查
            TestItemOfZeroErrorVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfZeroErrorVisibility") != "0";
            // 低压示值平稳性检查
            LowTestItemOfIndicatorSmothnessVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "LowTestItemOfIndicatorSmothnessVisibility") != "0";
            // 低压零位误差检查
            LowTestItemOfZeroErrorVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "LowTestItemOfZeroErrorVisibility") != "0";
            // 1# 外观完整性检查
            Flowmeter1TestItemOfAppearanceVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "Flowmeter1TestItemOfAppearanceVisibility") != "0";
            // 1# 零位误差检查
            Flowmeter1TestItemOfZeroErrorVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "Flowmeter1TestItemOfZeroErrorVisibility") != "0";
            // 2# 外观完整性检查
            Flowmeter2TestItemOfAppearanceVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "Flowmeter2TestItemOfAppearanceVisibility") != "0";
            // 2# 零位误差检查
            Flowmeter2TestItemOfZeroErrorVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "Flowmeter2TestItemOfZeroErrorVisibility") != "0";
            // Runs after every read, so no half-loaded set of flags is copied. Apart from this
            // call, this method does not touch the singleton.
            GetDomainStationSetting();
        }

        /// <summary>
        /// 保存站配置
        /// </summary>
        protected override bool SaveStationSettings()
        {
            // The base result is not checked, so the value returned here depends only on the steps
            // in the try block.
            base.SaveStationSettings();

            // Every flag is written as "1" or "0", whether or not it changed. The != "0" and ==
            // "1" tests in LoadStationSettings read these values back to the same booleans.
            try
            {
                // 设定值
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "SetPointVisibility", SetPointVisibility ? "1" : "0");

                // 基准器显示值
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "ReferenceValueVisibility", ReferenceValueVisibility ? "1" : "0");

                // 不敲击时示值
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "NotTappedIndicationVisibility", NotTappedIndicationVisibility ? "1" : "0");

                // 允许误差
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "ToleranceVisibility", ToleranceVisibility ? "1" : "0");

                // 示值误差
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "IndicationErrorVisibility", IndicationErrorVisibility ? "1" : "0");

                // 敲击变化值
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "TappingChangeValueVisibility", TappingChangeValueVisibility ? "1" : "0");

                // 回程误差
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "HysteresisErrorVisibility", HysteresisErrorVisibility ? "1" : "0");

                // 变差
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "TARVisibility", TARVisibility ? "1" : "0");

                // 低压设定值
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "LowSetPointVisibility", LowSetPointVisibility ? "1" : "0");

                // 低压基准器显示值
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "LowReferenceValueVisibility", LowReferenceValueVisibility ? "1" : "0");

                // 低压不敲击时示值
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "LowNotTappedIndicationVisibility", LowNotTappedIndicationVisibility ? "1" : "0");

                // 低压允许误差
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "LowToleranceVisibility", LowToleranceVisibility ? "1" : "0");

                // 低压示值误差
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "LowIndicationErrorVisibility", LowIndicationErrorVisibility ? "1" : "0");

                // 低压敲击变化值
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "LowTappingChangeValueVisibility", LowTappingChangeValueVisibility ? "1" : "0");

                // 低压回程误差
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "LowHysteresisErrorVisibility", LowHysteresisErrorVisibility ? "1" : "0");

                // 低压变差
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "LowTARVisibility", LowTARVisibility ? "1" : "0");

                // 1#设定值显示
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "Flowmeter1SetPointVisibility", Flowmeter1SetPointVisibility ? "1" : "0");

                // 1#基准器显示值显示
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "Flowmeter1ReferenceValueVisibility", Flowmeter1ReferenceValueVisibility ? "1" : "0");

                // 1#实测值显示
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "Flowmeter1TestValueVisibility", Flowmeter1TestValueVisibility ? "1" : "0");

                // 1#允许误差显示
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "Flowmeter1ToleranceVisibility", Flowmeter1ToleranceVisibility ? "1" : "0");

                // 1#示值误差显示
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "Flowmeter1IndicationErrorVisibility", Flowmeter1IndicationErrorVisibility ? "1" : "0");

                // 1#回程误差显示
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "Flowmeter1HysteresisErrorVisibility", Flowmeter1HysteresisErrorVisibility ? "1" : "0");

                // 1#变差显示
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "Flowmeter1TARVisibility", Flowmeter1TARVisibility ? "1" : "0");

                // 2#设定值显示
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "Flowmeter2SetPointVisibility", Flowmeter2SetPointVisibility ? "1" : "0");

                // 2#基准器显示值显示
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "Flowmeter2ReferenceValueVisibility", Flowmeter2ReferenceValueVisibility ? "1" : "0");

                // 2#实测值显示
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "Flowmeter2TestValueVisibility", Flowmeter2TestValueVisibility ? "1" : "0");

                // 2#允许误差显示
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "Flowmeter2ToleranceVisibility", Flowmeter2ToleranceVisibility ? "1" : "0");

                // 2#示值误差显示
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "Flowmeter2IndicationErrorVisibility", Flowmeter2IndicationErrorVisibility ? "1" : "0");

                // 2#回程误差显示
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "Flowmeter2HysteresisErrorVisibility", Flowmeter2HysteresisErrorVisibility ? "1" : "0");

                // 2#变差显示
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "Flowmeter2TARVisibility", Flowmeter2TARVisibility ? "1" : "0");

                // 密封性检查
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "CommonTestItemOfSealingVisibility", CommonTestItemOfSealingVisibility ? "1" : "0");

                // 安全阀溢压性能
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "CommonTestItemOfSafetyValveVisibility", CommonTestItemOfSafetyValveVisibility ? "1" : "0");
                // 附加误差检查
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "CommonTestItemOfAdditionalVisibility", CommonTestItemOfAdditionalVisibility ? "1" : "0");

                // 示值平稳性检查
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfIndicatorSmothnessVisibility", TestItemOfIndicatorSmothnessVisibility ? "1" : "0");
                // 零位误差检查
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfZeroErrorVisibility", TestItemOfZeroErrorVisibility ? "1" : "0");

                // 低压示值平稳性检查
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "LowTestItemOfIndicatorSmothnessVisibility", LowTestItemOfIndicatorSmothnessVisibility ? "1" : "0");
                // 低压零位误差检查
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "LowTestItemOfZeroErrorVisibility", LowTestItemOfZeroErrorVisibility ? "1" : "0");
                // 1# 外观完整性检查
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "Flowmeter1TestItemOfAppearanceVisibility", Flowmeter1TestItemOfAppearanceVisibility ? "1" : "0");
                // 1# 零位误差检查
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "Flowmeter1TestItemOfZeroErrorVisibility", Flowmeter1TestItemOfZeroErrorVisibility ? "1" : "0");
                // 2# 外观完整性检查
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "Flowmeter2TestItemOfAppearanceVisibility", Flowmeter2TestItemOfAppearanceVisibility ? "1" : "0");
                // 2# 零位误差检查
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "Flowmeter2TestItemOfZeroErrorVisibility", Flowmeter2TestItemOfZeroErrorVisibility ? "1" : "0");

                //保存查询字段的设置
                SaveQueryFieldSettings();
                //获取站配置设置
                GetDomainStationSetting();

                // Reached only after the query fields are saved and the singleton is refreshed, so
                // true means all three steps ran.
                return true;
            }
            catch (Exception ex)
            {
                // An exception stops the sequence. Flags already written stay in the file, while
                // the query fields and singleton are not updated by this call.
                ExceptionHelper.HandleException(ex);
                // The caller receives false even if some keys were already written.
                return false;
            }
        }
        #endregion
    }
}
