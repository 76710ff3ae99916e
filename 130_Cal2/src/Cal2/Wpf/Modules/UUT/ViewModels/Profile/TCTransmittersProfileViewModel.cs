/*
 * Builds the editable calibration profile for a thermocouple transmitter unit under test and
 * exposes it to a WPF view, along with point-division choices, cycle bounds and cold-junction
 * display state. The constructor either builds a new TCTransmittersCalibrationProfile from the
 * unit's gauge info or works on the Clone() result of the one passed in. It then attaches a
 * UUTConfiguration chosen by tolerance type, reloads range and unit, and hands off to
 * InitNewCalibrationProfileViewModel, which fills in set points when none exist. Save turns every
 * point's text into a number before closing with true, and Cancel closes with false.
 */
using System;
using System.Linq;
using System.Text;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.Profiles;
using System.Windows.Controls;
using Cal2.Wpf.Business.Helper;
using System.Collections.ObjectModel;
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
    /// 热电偶校准参数 ViewModel 类
    /// </summary>
    public class TCTransmittersProfileViewModel : CalibrationProfileBaseViewModel, ICJCChanged
    {
        /// <summary>
        /// 是否存在负范围和正范围, 通过这个布尔值控制界面表格的显示
        /// </summary>
        private bool _IsNegRangeAndPosRangeExist;

        /// <summary>
        /// 点设定的方式
        /// </summary>
        private ObservableCollection<CalibrationPointDivisionMethod> _PointDivisionMethodList;

        /// <summary>
        /// 是否显示分度方式的控件
        /// </summary>
        private bool _IsShowDivisionMethodList;

        /// <summary>
        /// 是否存在负范围和正范围, 通过这个布尔值控制界面表格的显示
        /// </summary>
        public bool IsNegRangeAndPosRangeExist
        {
            get { return _IsNegRangeAndPosRangeExist; }
            set { SetPropertyValue(ref _IsNegRangeAndPosRangeExist, value, "IsNegRangeAndPosRangeExist"); }
        }

        /// <summary>
        /// 点设定的方式
        /// </summary>
        public ObservableCollection<CalibrationPointDivisionMethod> PointDivisionMethodList
        {
            get { return _PointDivisionMethodList; }
            set { SetPropertyValue(ref _PointDivisionMethodList, value, "PointDivisionMethodList"); }
        }

        /// <summary>
        /// 是否显示分度方式的控件
        /// </summary>
        public bool IsShowDivisionMethodList
        {
            get { return _IsShowDivisionMethodList; }
            set { SetPropertyValue(ref _IsShowDivisionMethodList, value, "IsShowDivisionMethodList"); }
        }

        /// <summary>
        /// 配置, 用于获取 UUT 的最大值和最小值
        /// </summary>
        private UUTConfiguration Configuration { get; set; }

        /// <summary>
        /// 设置点
        /// </summary>
        private int _Minimum;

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
        /// 是否为日本仪器, 如果是 JP2, JP2K, JP2S, JP3, JP3K, JP3S, JP3E , 则将标签改成 &"转接线头校准" , 如果不是则恢复之前标签
        /// </summary>
        private bool _IsShowTapped;

        /// <summary>
        /// 是否为日本仪器, 如果是 JP2, JP2K, JP2S, JP3, JP3K, JP3S, JP3E , 则将标签改成 &"转接线头校准" , 如果不是则恢复之前标签
        /// </summary>
        public bool IsShowTapped
        {
            get { return _IsShowTapped; }
            set { SetPropertyValue(ref _IsShowTapped, value, "IsShowTapped"); }
        }

        /// <summary>
        /// CJCModeSelectionChanged命令
        /// </summary>
        public IDelegateCommand CJCModeSelectionChangedCommand { get; set; }

        /// <summary>
        /// Backing field for the cold-junction value's visibility. The constructor writes it
        /// directly, while OnCJCModeChanged goes through the property.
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
        /// 构造函数
        /// </summary>
        /// <param name="UUT">当前 UUT</param>
        /// <param name="profile">校准参数</param>
        /// <param name="isCanSave">是否可保存</param>
        public TCTransmittersProfileViewModel(UUT UUT, CalibrationProfileBase profile, bool isCanSave)
        {
            // ViewKey names the view resolved for this view model; here it holds the
            // TCIndicatorProfileView type name.
            this.ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.TCIndicatorProfileView";
            IsEnableSave = isCanSave;
            // Any profile that is not a TCTransmittersCalibrationProfile, null included, is
            // replaced with a new one built from the unit. The later casts to that type rely on
            // this.
            if (profile as TCTransmittersCalibrationProfile == null)
            {
                profile = InitializeProfile(UUT);
                // A new profile whose division method is missing or has ID 0 gets Symmetric.
                // InitNewCalibrationProfileViewModel assigns Symmetric again afterwards.
                if (profile.DivisionMethod == null || profile.DivisionMethod.ID == 0) profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }
            else
            {
                // Later steps edit the object returned by Clone(), not the reference the caller
                // passed in.
                profile = profile.Clone() as CalibrationProfileBase;
            }

            //根据选择精度不同, 获取不同标准的 UUTConfiguration, 实现 ADT 模式和 JJF 模式的混搭
            if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
            {
                // VerificationLevel tolerance takes the first configuration with the JJG standard,
                // and any other tolerance type takes the first ISO17025 one. FirstOrDefault leaves
                // UUTConfiguration null when none matches.
                profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == IndustryStandardType.JJG).FirstOrDefault();
            }
            else
                profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == IndustryStandardType.ISO17025).FirstOrDefault();
            // Up value, down value and display unit are reloaded from the unit's gauge info even
            // for a cloned profile, so the range follows the current unit before set points are
            // generated.
            ChangeRange(profile as TCTransmittersCalibrationProfile, UUT);
            // The configuration passed here is the one just stored on the profile, so
            // Configuration and profile.UUTConfiguration refer to the same object.
            InitNewCalibrationProfileViewModel(profile as TCTransmittersCalibrationProfile, profile.UUTConfiguration);

            CJCModeSelectionChangedCommand = new DelegateCommand(OnCJCModeChanged);
            // Profile must implement ITC_Compensate, or the cast yields null and the member access
            // throws. The value is shown when the mode equals CJCMode_Fixed. Because the field is
            // written directly, no property-change notification is raised here.
            if ((Profile as ITC_Compensate).CJCModeSelected.Equals(CJCMode.CJCMode_Fixed) && (Profile as ITC_Compensate).CJCValue != float.NaN)
            {
                _IsCJCVlaueVisible = Visibility.Visible;
            }
            else
            {
                _IsCJCVlaueVisible = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 初始化分度参数
        /// </summary>
        /// <param name="UUT">当前 UUT</param>
        /// <returns>初始化完成的分度参数</returns>
        private TCTransmittersCalibrationProfile InitializeProfile(UUT UUT)
        {
            // A new profile starts at one cycle, spanning DownValue to UpValue in the gauge info's
            // selected unit.
            TCTransmittersGaugeInfo gaugeInfo = new TCTransmittersGaugeInfo(UUT);

            TCTransmittersCalibrationProfile profile = new TCTransmittersCalibrationProfile();
            profile.Cycles = 1;
            profile.UpValue = gaugeInfo.UpValue;
            profile.DownValue = gaugeInfo.DownValue;
            profile.ValueUnit = gaugeInfo.UnitSelected.Display;

            return profile;
        }

        /// <summary>
        /// 变送器的智能设点
        /// </summary>
        private void ChangeRange(TCTransmittersCalibrationProfile pProfile, UUT UUT)
        {
            // Overwrites the same three values InitializeProfile sets, using the unit's current
            // gauge info.
            TCTransmittersGaugeInfo gaugeInfo = new TCTransmittersGaugeInfo(UUT);
            pProfile.UpValue = gaugeInfo.UpValue;
            pProfile.DownValue = gaugeInfo.DownValue;
            pProfile.ValueUnit = gaugeInfo.UnitSelected.Display;
        }

        /// <summary>
        /// 初始化分度参数 ViewModel 的新实例
        /// </summary>
        /// <param name="profile">热电偶变送器的分度参数</param>
        /// <param name="config">UUT 配置</param>
        public void InitNewCalibrationProfileViewModel(TCTransmittersCalibrationProfile profile, UUTConfiguration config)
        {
            // The division method list is rebuilt from GetDataNew on every call.
            PointDivisionMethodList = new ObservableCollection<CalibrationPointDivisionMethod>(CalibrationPointDivisionMethod.GetDataNew());
            Configuration = config;
            // Any division method the profile carried is replaced by Symmetric.
            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            //顺序要求, 程序加载
            Profile = profile;
            // Configuration is assigned before this call because OnSetPointModeChanged passes it
            // to AutoDivideSetPoints. Existing points are kept; only a null or empty list is
            // regenerated.
            if (Profile.Points == null || !(Profile.Points.Count > 0)) OnSetPointModeChanged();
            Minimum = 2;

            if (Configuration != null)
            {
                // True when the configuration's UUTTypeID matches one of the five listed pressure
                // gauge or regulator constants, false otherwise. When the configuration is null,
                // the flag keeps its earlier value.
                IsShowTapped = config.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE || config.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE || config.UUTTypeID == UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE || config.UUTTypeID == UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE || config.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR ? true : false;
            }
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
                // Each change in count regenerates the whole point list from the configuration,
                // replacing any points entered earlier.
                Profile.Points = Profile.AutoDivideSetPoints(Configuration);
            }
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
            // Replaces the points with an automatic division. Unlike OnSetPointNumberChanged, it
            // does not round them.
            Profile.Points = Profile.AutoDivideSetPoints(Configuration);
        }

        /// <summary>
        /// 保存已输入的参数
        /// </summary>
        public override void Save()
        {
            // Each point's text is parsed into SetPoint in list order. For example, "12.5" becomes
            // 12.5, while "abc" shows the localized set-point error containing "abc" and returns
            // with the dialog still open.
            foreach (CalibrationPointInfo item in Profile.Points)
            {
                double val = double.NaN;
                if (double.TryParse(item.BindingSetPoint, out val) == false)
                {
                    ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), item.BindingSetPoint));
                    return;
                }
                // Points before a failing one keep the value stored here when the loop returns
                // early.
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

        //CJC模式更改时更新CJCValue的可见性
        public void OnCJCModeChanged()
        {
            // Runs from CJCModeSelectionChangedCommand. Visibility depends only on the mode:
            // Visible for CJCMode_Fixed, Collapsed for any other mode.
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
