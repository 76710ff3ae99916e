/*
 * Backs a dialog that edits a pressure-regulator calibration profile holding two set-point lists:
 * Points for the high-pressure gauge and Points2 for the low-pressure gauge. The constructor wires
 * the commands and uses the UUT configuration to decide whether division methods and the tapping
 * checkbox are offered. It regenerates both lists when either is empty and then rounds their set
 * points. The count and mode commands ask the profile to re-divide one list each, using
 * Configuration. Save parses every displayed set point into its numeric value, asks the user to
 * confirm a summary of both lists, and raises a close request whose flag is true only on a Yes
 * answer.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Collections.ObjectModel;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Windows.UI;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.DataCenter.Controls {
    public class NewPressureRegulatorCalibrationProfileViewModel : ViewModel {
        #region 属性

        /// <summary>
        /// Typed view of the profile passed to the constructor; every command reads or replaces its
        /// Points and Points2 lists.
        /// </summary>
        private PressureRegulatorCalibrationProfile _Profile;
        /// <summary>
        /// 校准表
        /// </summary>
        public PressureRegulatorCalibrationProfile Profile {
            get { return _Profile; }
            set { SetPropertyValue(ref _Profile, value, () => Profile); }
        }

        private bool _IsNegRangeAndPosRangeExist;
        /// <summary>
        /// 是否存在双向量程
        /// </summary>
        public bool IsNegRangeAndPosRangeExist {
            get { return _IsNegRangeAndPosRangeExist; }
            set { SetPropertyValue(ref _IsNegRangeAndPosRangeExist, value, () => IsNegRangeAndPosRangeExist); }
        }
        /// <summary>
        /// Set once in the constructor from isCompoundRange2, independently of
        /// IsNegRangeAndPosRangeExist.
        /// </summary>
        private bool _IsNegRangeAndPosRangeExist2;
        /// <summary>
        /// 是否存在双向量程
        /// </summary>
        public bool IsNegRangeAndPosRangeExist2
        {
            get { return _IsNegRangeAndPosRangeExist2; }
            set { SetPropertyValue(ref _IsNegRangeAndPosRangeExist2, value, () => IsNegRangeAndPosRangeExist2); }
        }

        /// <summary>
        /// Filled in the constructor from CalibrationPointDivisionMethod.GetData(); this class does
        /// not change its contents afterwards.
        /// </summary>
        private ObservableCollection<CalibrationPointDivisionMethod> _PointDivisionMethodList;
        /// <summary>
        /// 设定点划分方式集合
        /// </summary>
        public ObservableCollection<CalibrationPointDivisionMethod> PointDivisionMethodList {
            get { return _PointDivisionMethodList; }
            set { SetPropertyValue(ref _PointDivisionMethodList, value, () => PointDivisionMethodList); }
        }

        /// <summary>
        /// False when no configuration was passed or its standard is JJG; in that case the
        /// constructor also forces the profile's DivisionMethod to Symmetric.
        /// </summary>
        private bool _IsShowDivisionMethodList;
        /// <summary>
        /// 是否显示设定点划分方式（仅规程不为JJG下可选）
        /// </summary>
        public bool IsShowDivisionMethodList {
            get { return _IsShowDivisionMethodList; }
            set { SetPropertyValue(ref _IsShowDivisionMethodList, value, () => IsShowDivisionMethodList); }
        }
        /// <summary>
        /// 表单配置规程
        /// </summary>
        private UUTConfiguration Configuration { get; set; }


        /// <summary>
        /// Both minimums are written only by the constructor: Minimum always ends at 2, while
        /// NegativeMinimum becomes 2 only when a configuration was passed and otherwise stays at
        /// its default of 0.
        /// </summary>
        private int _Minimum;
        private int _NegativeMinimum;
        /// <summary>
        /// 设定点个数/档位设定点个数最低值
        /// </summary>
        public int Minimum {
            get { return _Minimum; }
            set { SetPropertyValue(ref _Minimum, value, () => Minimum); }
        }

        /// <summary>
        /// 设定点个数/档位设定点个数最低值 负压力
        /// </summary>
        public int NegativeMinimum {
            get { return _NegativeMinimum; }
            set { SetPropertyValue(ref _NegativeMinimum, value, () => NegativeMinimum); }
        }

        /// <summary>
        /// The cycle bounds start at 1 and 3, and nothing in this class changes them.
        /// </summary>
        private int _CycleMinimum = 1;
        /// <summary>
        /// 循环次数最小值
        /// </summary>
        public int CycleMinimum {
            get { return _CycleMinimum; }
            set { SetPropertyValue(ref _CycleMinimum, value, () => CycleMinimum); }
        }

        private int _CycleMaximum = 3;
        /// <summary>
        /// 循环次数最大值
        /// </summary>
        public int CycleMaximum {
            get { return _CycleMaximum; }
            set { SetPropertyValue(ref _CycleMaximum, value, () => CycleMaximum); }
        }

        /// <summary>
        /// Starts false; this class never assigns it.
        /// </summary>
        private bool _IsTapping;
        /// <summary>
        /// 三个切除点检定
        /// </summary>
        public bool IsTapping {
            get { return _IsTapping; }
            set { SetPropertyValue(ref _IsTapping, value, () => IsTapping); }
        }
        /// <summary>
        /// True only when a configuration exists and its standard is not JJG; otherwise it keeps
        /// its default of false.
        /// </summary>
        private bool _IsShowTapped;
        /// <summary>
        /// 是否显示复选框
        /// </summary>
        public bool IsShowTapped {
            get { return _IsShowTapped; }
            set { SetPropertyValue(ref _IsShowTapped, value, () => IsShowTapped); }
        }

        /// <summary>
        /// 设定点个数修改命令
        /// </summary>
        public IDelegateCommand SetPointNumberChangedCommand {
            get;
            private set;
        }

        public IDelegateCommand SelectionChangedCommand {
            get;
            private set;
        }

        /// <summary>
        /// 设定点档位修改命令
        /// </summary>
        public IDelegateCommand SetPointModeSelectionChangedCommand {
            get;
            private set;
        }

        /// <summary>
        /// 低压表设定点个数修改命令
        /// </summary>
        public IDelegateCommand SetPointNumberChangedLowCommand {
            get;
            private set;
        }

        public IDelegateCommand SelectionChangedLowCommand {
            get;
            private set;
        }

        /// <summary>
        /// 低压表设定点档位修改命令
        /// </summary>
        public IDelegateCommand SetPointModeSelectionChangedLowCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 确定
        /// </summary>
        public IDelegateCommand OKCommand {
            get;
            private set;
        }

        /// <summary>
        /// 取消
        /// </summary>
        public IDelegateCommand CancelCommand {
            get;
            private set;
        }

        [Import]
        private IUIVisualizer _uiVisualizer = null;

        #endregion

        #region 构造函数

        public NewPressureRegulatorCalibrationProfileViewModel(CalibrationProfileBase profile,bool isCompoundRange,bool isCompoundRange2,UUTConfiguration config) {
            SetPointNumberChangedCommand = new DelegateCommand(OnSetPointNumberChanged);
            SelectionChangedCommand = new DelegateCommand<System.Windows.Controls.SelectionChangedEventArgs>(OnSetPointChanged);
            SetPointModeSelectionChangedCommand = new DelegateCommand(OnSetPointModeChanged);

            SetPointNumberChangedLowCommand = new DelegateCommand(OnSetPointNumberChangedLow);
            SelectionChangedLowCommand = new DelegateCommand<System.Windows.Controls.SelectionChangedEventArgs>(OnSetPointChangedLow);
            SetPointModeSelectionChangedLowCommand = new DelegateCommand(OnSetPointModeChangedLow);

            OKCommand = new DelegateCommand(Save);
            CancelCommand = new DelegateCommand(Cancel);
            PointDivisionMethodList = new ObservableCollection<CalibrationPointDivisionMethod>(CalibrationPointDivisionMethod.GetData());
            Configuration = config;
            // A null configuration takes the same path as JJG: Symmetric is written into the
            // incoming profile before the cast below, and the method list is hidden.
            if (Configuration == null || Configuration.StandardType == IndustryStandardType.JJG)
            {
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                this.IsShowDivisionMethodList = false;
            }
            else
                this.IsShowDivisionMethodList = true;

            this.Profile = profile as PressureRegulatorCalibrationProfile;
            // If either list is empty, both Points and Points2 are regenerated here.
            if (this.Profile.Points == null || this.Profile.Points.Count == 0 || Profile.Points2 == null || Profile.Points2.Count == 0)
            {
                // The high list is regenerated first, then the low one; both read Configuration,
                // so it has to be assigned above before these calls.
                this.OnSetPointModeChanged();
                this.OnSetPointModeChangedLow();
            }
            IsNegRangeAndPosRangeExist = isCompoundRange;
            IsNegRangeAndPosRangeExist2 = isCompoundRange2;
            this.Minimum = 2;
            // The tapping checkbox is shown only for a non-JJG configuration; with a null
            // configuration the && stops before config is read.
            if (Configuration != null && config.StandardType != IndustryStandardType.JJG)
            {
                this.IsShowTapped = true;
            }
            if (Configuration != null)
            {
                this.Minimum = 2;
                this.NegativeMinimum = 2;
            }

            // Rounding runs last, so it applies both to lists that came with the profile and to
            // lists regenerated above.
            this.Profile.RoundSetPoint(Profile.Points);
            this.Profile.RoundSetPoint(Profile.Points2);
        }

        #endregion

        #region 命令处理

        /// <summary>
        /// 设定点个数修改
        /// </summary>
        private void OnSetPointNumberChanged() {
            // The count command and the mode command rebuild the high list the same way, so
            // changing either setting swaps the current Points object for the one
            // AutoDivideSetPoints returns.
            if (Profile != null) {
                Profile.Points = Profile.AutoDivideSetPoints(Configuration);
            }
        }

        /// <summary>
        /// 设定点修改
        /// </summary>
        private void OnSetPointChanged(System.Windows.Controls.SelectionChangedEventArgs e) {
        }

        /// <summary>
        /// 设定点档位修改
        /// </summary>
        private void OnSetPointModeChanged() {
            Profile.Points = Profile.AutoDivideSetPoints(Configuration);
        }

        /// <summary>
        /// 低压表设定点个数修改
        /// </summary>
        private void OnSetPointNumberChangedLow()
        {
            if (Profile != null)
            {
                // The low-gauge list is rebuilt through its own division method, which also
                // receives Configuration, and replaces Points2 as a whole.
                Profile.Points2 = Profile.AutoDivideLowPressureGaugeSetPoints(Configuration);
            }
        }

        /// <summary>
        /// 低压表设定点修改
        /// </summary>
        private void OnSetPointChangedLow(System.Windows.Controls.SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// 低压表设定点档位修改
        /// </summary>
        private void OnSetPointModeChangedLow()
        {
            Profile.Points2 = Profile.AutoDivideLowPressureGaugeSetPoints(Configuration);
        }

        /// <summary>
        /// 保存
        /// </summary>
        private void Save() {
            // Each high-gauge entry's BindingSetPoint text is parsed with the current culture. On
            // the first failure an error naming the high-pressure gauge and the bad text is shown,
            // and Save returns without a close request; entries before it already have their new
            // SetPoint.
            foreach (CalibrationPointInfo pointInfo in Profile.Points)
            {
                double setpoint = double.NaN;
                if (!double.TryParse(pointInfo.BindingSetPoint, out setpoint))
                {
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTHIGHPRESSUREGAUGE") + string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), pointInfo.BindingSetPoint));
                    return;
                }
                pointInfo.SetPoint = setpoint;
            }
            // The same check for the low-gauge list runs only after every high-gauge entry has
            // parsed.
            foreach (CalibrationPointInfo pointInfo in Profile.Points2)
            {
                double setpoint = double.NaN;
                if (!double.TryParse(pointInfo.BindingSetPoint, out setpoint))
                {
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTLOWPRESSUREGAUGE") + string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), pointInfo.BindingSetPoint));
                    return;
                }
                pointInfo.SetPoint = setpoint;
            }

            // Builds a comma-separated summary from the text values; for example, entries "0",
            // "50" and "100" give "0,50,100", and an empty list leaves the empty string.
            string ps = string.Empty;
            for (int j = 0; j < this.Profile.Points.Count; j++) {
                if (j == 0)
                    ps = this.Profile.Points[j].BindingSetPoint.ToString();
                else
                    ps = ps + "," + this.Profile.Points[j].BindingSetPoint.ToString() + "";
            }
            string ps2 = string.Empty;
            for (int i = 0; i < this.Profile.Points2.Count; i++)
            {
                if (i == 0)
                    ps2 = this.Profile.Points2[i].BindingSetPoint.ToString();
                else
                    ps2 = ps2 + "," + this.Profile.Points2[i].BindingSetPoint.ToString() + "";
            }

            // The message has two parts, one per gauge, each made of the gauge label, the shared
            // confirmation prompt and that gauge's summary, separated by a CRLF.
            string confirm = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTHIGHPRESSUREGAUGE") + ":" + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURETOALTERCALPOINT") + ps +"\r\n" + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTLOWPRESSUREGAUGE") + ":" + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURETOALTERCALPOINT") + ps2;

            // Any answer other than Yes still closes the dialog, but with false; the SetPoint
            // values parsed above stay written to the profile either way.
            if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), confirm) == MessageBoxResult.Yes) {
                this.RaiseCloseRequest(true);
            }
            else {
                this.RaiseCloseRequest(false);
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        private void Cancel() {
            this.RaiseCloseRequest(false);
        }

        #endregion
    }
}
