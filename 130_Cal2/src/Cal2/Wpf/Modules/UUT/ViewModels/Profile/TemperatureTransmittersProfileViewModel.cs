/*
 * Builds the editable calibration profile for a temperature transmitter and exposes it to a WPF
 * view, along with cycle bounds, mode flags and cold-junction visibility. The constructor either
 * creates a ProcessTransmittersCalibrationProfile from gauge info or uses the Clone() result of
 * the one passed in. It picks a JJG or ISO17025 UUTConfiguration by tolerance type and sets
 * IsADTMode to match, then calls InitNewCalibrationProfileViewModel to assign Profile and fill in
 * missing set points. Afterwards it copies the unit's input signal type onto the profile and
 * collapses the thermocouple-only controls. Save parses each point's text into a number before
 * closing with true, and Cancel closes with false.
 */
using System;
using System.Linq;
using System.Text;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.Profiles;
using System.Windows.Controls;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel;

namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// 温度变送器校准参数 ViewModel 类
    /// </summary>
    public class TemperatureTransmittersProfileViewModel : CalibrationProfileBaseViewModel, ICJCChanged
    {
        /// <summary>
        /// 设置点, 主要用于设定区域
        /// </summary>
        private int _Minimum;

        /// <summary>
        /// 用于区分 ADT 模式还是 JJF 模式
        /// </summary>
        private bool _IsADTMode;

        /// <summary>
        /// Backing flag for IsTCType; the property setter keeps IsTCTypeVisiblity in step with it.
        /// </summary>
        private bool _IsTCType;

        /// <summary>
        /// Follows IsTCType: Visible for true, Collapsed for false.
        /// </summary>
        private Visibility _IsTCTypeVisiblity;
        public Visibility IsTCTypeVisiblity
        {
            get { return _IsTCTypeVisiblity; }
            set { SetPropertyValue(ref _IsTCTypeVisiblity, value, () => IsTCTypeVisiblity); }
        }

        /// <summary>
        /// 配置, 用于获取 UUT 的最大值和最小值
        /// </summary>
        private UUTConfiguration Configuration { get; set; }

        /// <summary>
        /// 设置点
        /// </summary>
        public int Minimum
        {
            get { return _Minimum; }
            set { SetPropertyValue(ref _Minimum, value, "Minimum"); }
        }

        /// <summary>
        /// 循环次数的最小取值
        /// </summary>
        private int _CycleMinimum = 1;
        /// <summary>
        /// 循环次数的最小取值
        /// </summary>
        public int CycleMinimum
        {
            get { return _CycleMinimum; }
            set { SetPropertyValue(ref _CycleMinimum, value, "CycleMinimum"); }
        }

        /// <summary>
        /// 循环次数的最大取值
        /// </summary>
        private int _CycleMaximum = 3;
        /// <summary>
        /// 循环次数的最大取值
        /// </summary>
        public int CycleMaximum
        {
            get { return _CycleMaximum; }
            set { SetPropertyValue(ref _CycleMaximum, value, "CycleMaximum"); }
        }

        /// <summary>
        /// 是否为 ADT 模式, 用于界面判断
        /// </summary>
        public bool IsADTMode
        {
            // The constructor sets this to true on the ISO17025 path and false on the JJG path.
            get { return _IsADTMode; }
            set { SetPropertyValue(ref _IsADTMode, value, () => IsADTMode); }
        }

        /// <summary>
        /// 是否为 TCType
        /// </summary>
        public bool IsTCType
        {
            get { return _IsTCType; }
            set
            {
                // The visibility is updated before the flag itself is stored.
                if (value) { IsTCTypeVisiblity = Visibility.Visible; }
                else { IsTCTypeVisiblity = Visibility.Collapsed; }
                SetPropertyValue(ref _IsTCType, value, () => IsTCType);

            }
        }

        /// <summary>
        /// CJCModeSelectionChanged命令
        /// </summary>
        public IDelegateCommand CJCModeSelectionChangedCommand { get; set; }

        /// <summary>
        /// The constructor writes this field directly, while OnCJCModeChanged goes through the
        /// property.
        /// </summary>
        private Visibility _IsCJCVlaueVisible = Visibility.Collapsed;
        /// <summary>
        /// CJCValue是否可见
        /// </summary>
        public Visibility IsCJCVlaueVisible
        {
            get { return _IsCJCVlaueVisible; }
            set { SetPropertyValue(ref _IsCJCVlaueVisible, value, "IsCJCVlaueVisible"); }
        }

        /// <summary>
        /// 是否是内部接线方式
        /// </summary>
        private bool _IsInnerMode;

        /// <summary>
        /// 是否是内部接线方式
        /// </summary>
        public bool IsInnerMode
        {
            get { return _IsInnerMode; }
            set { SetPropertyValue(ref _IsInnerMode, value, () => IsInnerMode); }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="UUT">当前 UUT</param>
        /// <param name="profile">校准参数</param>
        /// <param name="isCanSave">是否可保存</param>
        public TemperatureTransmittersProfileViewModel(UUT UUT, CalibrationProfileBase profile, bool isCanSave)
        {
            // ViewKey names the view resolved for this view model.
            this.ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.TemperatureTransmitterProfileView";
            IsEnableSave = isCanSave;

            // Anything other than a ProcessTransmittersCalibrationProfile, null included, is
            // replaced with a new profile from the unit. Otherwise the Clone() result is edited
            // instead of the caller's reference.
            if (profile as ProcessTransmittersCalibrationProfile == null) { profile = InitializeProfile(UUT); }
            else { profile = profile.Clone() as CalibrationProfileBase; }

            //根据选择精度不同, 获取不同标准的 UUTConfiguration, 实现 ADT 模式和 JJF 模式的混搭
            if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
            {
                // VerificationLevel takes the first JJG configuration and turns ADT mode off.
                // FirstOrDefault gives null when none matches.
                profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == IndustryStandardType.JJG).FirstOrDefault();
                IsADTMode = false;
            }
            else
            {
                // Every other tolerance type takes the first ISO17025 configuration and turns ADT
                // mode on.
                profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == IndustryStandardType.ISO17025).FirstOrDefault();
                IsADTMode = true;
            }

            // A cloned profile keeps its stored up and down values here; only a new one takes them
            // from gauge info.
            InitNewCalibrationProfileViewModel(profile as ProcessTransmittersCalibrationProfile, profile.UUTConfiguration);

            CJCModeSelectionChangedCommand = new DelegateCommand(OnCJCModeChanged);
            // Profile must implement ITC_Compensate, or the cast yields null and the member access
            // throws. The value is shown when the mode equals CJCMode_Fixed. Writing the field
            // directly raises no change notification.
            if ((Profile as ITC_Compensate).CJCModeSelected.Equals(CJCMode.CJCMode_Fixed) && (Profile as ITC_Compensate).CJCValue != float.NaN)
            {
                _IsCJCVlaueVisible = Visibility.Visible;
            }
            else
            {
                _IsCJCVlaueVisible = Visibility.Collapsed;
            }

            (profile as ProcessTransmittersCalibrationProfile).InputSignalTypeID = UUT.InputSignalTypeID;
            (profile as ProcessTransmittersCalibrationProfile).SignalTypeSeleted = UUT.Pro_InputSignalTypeObject;
            // The signal type fields just above are written on the same object that was handed to
            // InitNewCalibrationProfileViewModel. Setting IsTCType last makes the
            // thermocouple-only controls start collapsed.
            IsTCType = false;
        }

        /// <summary>
        /// 初始化分度参数
        /// </summary>
        /// <param name="UUT">当前 UUT</param>
        /// <returns>初始化完成的分度参数</returns>
        private ProcessTransmittersCalibrationProfile InitializeProfile(UUT UUT)
        {
            // A new profile starts at one cycle, spanning DownValue to UpValue in the gauge info's
            // selected unit.
            ProcessTransmittersGaugeInfo gaugeInfo = new ProcessTransmittersGaugeInfo(UUT);

            ProcessTransmittersCalibrationProfile profile = new ProcessTransmittersCalibrationProfile();
            profile.Cycles = 1;
            profile.UpValue = gaugeInfo.UpValue;
            profile.DownValue = gaugeInfo.DownValue;
            profile.ValueUnit = gaugeInfo.UnitSelected.Display;

            return profile;
        }

        /// <summary>
        /// 变送器的智能设点
        /// </summary>
        private void ChangeRange(ProcessTransmittersCalibrationProfile pProfile, UUT UUT)
        {
            // Rewrites range and unit on an existing profile from the unit's current gauge info.
            ProcessTransmittersGaugeInfo gaugeInfo = new ProcessTransmittersGaugeInfo(UUT);
            pProfile.UpValue = gaugeInfo.UpValue;
            pProfile.DownValue = gaugeInfo.DownValue;
            pProfile.ValueUnit = gaugeInfo.UnitSelected.Display;
        }

        /// <summary>
        /// 初始化分度参数 ViewModel 的新实例
        /// </summary>
        /// <param name="profile">温度变送器的分度参数</param>
        /// <param name="config">UUT 配置</param>
        public void InitNewCalibrationProfileViewModel(ProcessTransmittersCalibrationProfile profile, UUTConfiguration config)
        {
            Configuration = config;
            // Any division method the profile carried is replaced by Symmetric.
            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            //顺序要求, 程序加载
            Profile = profile;
            // Configuration is set before this call because the regeneration passes it to
            // AutoDivideSetPoints. Non-empty point lists are kept.
            if (Profile.Points == null || !(Profile.Points.Count > 0)) OnSetPointModeChanged();
            // Minimum is fixed at 2 on every initialization.
            Minimum = 2;
            // Rounding applies to kept and regenerated points alike.
            Profile.RoundSetPoint(Profile.Points);

        }

        /// <summary>
        /// 当设定点数量发生更改时触发
        /// </summary>
        public override void OnSetPointNumberChanged()
        {
            if (Profile != null)
            {
                // Each change in count regenerates the full list, replacing points entered
                // earlier.
                Profile.Points = Profile.AutoDivideSetPoints(Configuration);
            }
            // Rounds the new points the same way initialization does.
            Profile.RoundSetPoint(Profile.Points);
        }

        /// <summary>
        /// 当设定点发生更改时触发
        /// </summary>
        /// <param name="e"></param>
        public override void OnSetPointChanged(SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// 当设定点数量模式发生更改时触发
        /// </summary>
        public override void OnSetPointModeChanged()
        {
            // Replaces the points with an automatic division, without rounding.
            Profile.Points = Profile.AutoDivideSetPoints(Configuration);
        }

        /// <summary>
        /// 保存已输入的参数
        /// </summary>
        public override void Save()
        {
            // Points are parsed in list order. For example, "20" becomes 20.0, while "x1" shows
            // the localized set-point error containing "x1" and returns with the dialog still
            // open.
            foreach (CalibrationPointInfo item in Profile.Points)
            {
                double val = double.NaN;
                if (double.TryParse(item.BindingSetPoint, out val) == false)
                {
                    ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), item.BindingSetPoint));
                    return;
                }
                // Points before a failing one keep the value stored here.
                item.SetPoint = val;
            }
            // The dialog closes with true only after every point has parsed.
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// 退出窗口
        /// </summary>
        public override void Cancel()
        {
            // Closes with false without parsing any point text.
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// Target of CJCModeSelectionChangedCommand: Visible for CJCMode_Fixed, Collapsed for any
        /// other mode.
        /// </summary>
        public void OnCJCModeChanged()
        {
            if ((Profile as ITC_Compensate).CJCModeSelected.Equals(CJCMode.CJCMode_Fixed))
            {
                IsCJCVlaueVisible = Visibility.Visible;
            }
            else
            {
                IsCJCVlaueVisible = Visibility.Collapsed;
            }
        }
    }
}
