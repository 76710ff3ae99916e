/*
 * Edits the calibration profile for a loop limit switch or alarm UUT. The constructor starts from
 * a default-constructed profile or a clone of the given one, and picks the JJG or ISO17025
 * configuration by tolerance type. It copies the UUT's input signal range and unit into the
 * profile's IPro_Range fields, then calls InitNewCalibrationProfileViewModel. That method keeps at
 * least one set point, rebuilds empty point lists, and sets the JJG switch and work-pressure
 * flags. The label properties build their text from localized strings and the profile's range unit
 * each time they are read. Save parses the point texts before requesting a close.
 */
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.CodeDom;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    /// <summary>
    /// 回路巡检类型开关报警器检定项目的ViewModel
    /// </summary>
    public class LOOPLimitSwitchesAlarmsProfileViewModel : CalibrationProfileBaseViewModel
    {

        /// <summary>
        /// Filled in InitNewCalibrationProfileViewModel with the choices from GetDataNew.
        /// </summary>
        private ObservableCollection<CalibrationPointDivisionMethod> _PointDivisionMethodList;
        /// <summary>
        /// 检测点列表集合
        /// </summary>
        public ObservableCollection<CalibrationPointDivisionMethod> PointDivisionMethodList
        {
            get { return _PointDivisionMethodList; }
            set { SetPropertyValue(ref _PointDivisionMethodList, value, () => PointDivisionMethodList); }
        }


        /// <summary>
        /// 检定配置
        /// </summary>
        private UUTConfiguration Configuration { get; set; }

        /// <summary>
        /// Set to 1 in InitNewCalibrationProfileViewModel, matching the floor that method applies
        /// to SetPointNumber.
        /// </summary>
        private int _Minimum;

        public int Minimum
        {
            get { return _Minimum; }
            set { SetPropertyValue(ref _Minimum, value, () => Minimum); }
        }

        /// <summary>
        /// The cycle count limits start at 1 and 3, and nothing in this class changes them.
        /// </summary>
        private int _CycleMinimum = 1;

        public int CycleMinimum
        {
            get { return _CycleMinimum; }
            set { SetPropertyValue(ref _CycleMinimum, value, () => CycleMinimum); }
        }

        private int _CycleMaximum = 3;

        public int CycleMaximum
        {
            get { return _CycleMaximum; }
            set { SetPropertyValue(ref _CycleMaximum, value, () => CycleMaximum); }
        }
        /// <summary>
        /// Becomes false only when a configuration exists and its standard is ISO17025; otherwise
        /// it is true.
        /// </summary>
        private bool _IsJJGSwitch = false;

        public bool IsJJGSwitch
        {
            get { return _IsJJGSwitch; }
            set { SetPropertyValue(ref _IsJJGSwitch, value, () => IsJJGSwitch); }
        }
        private string _SetPointTitle;

        public string SetPointTitle
        {
            get
            {
                // The getter ignores the backing field and builds the text on every read from the
                // profile's ProRangeUnit. For example, a unit of kPa gives the localized set-point
                // caption followed by " (kPa)". Assigning a value only updates the field and
                // raises change notification.
                IPro_Range newProfile = this.Profile as IPro_Range;
                string unitStr = newProfile.ProRangeUnit;
                return string.Format("{0} ({1})", LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINT"), unitStr);

            }
            set { SetPropertyValue(ref _SetPointTitle, value, () => SetPointTitle); }
        }

        private string _ChangeRateLowText;

        public string ChangeRateLowText
        {
            get
            {
                // Built like SetPointTitle but uses the low change-rate caption.
                IPro_Range newProfile = this.Profile as IPro_Range;
                string unitStr = newProfile.ProRangeUnit;
                return string.Format("{0} ({1})", LanguageHelper.Instance.GetString("LANG_PROFILE_SWITCH_CHANGERATELOW"), unitStr);
            }
            set { SetPropertyValue(ref _ChangeRateLowText, value, () => ChangeRateLowText); }
        }

        private string _ChangeRateHighText;

        public string ChangeRateHighText
        {
            get
            {
                // Built like SetPointTitle but uses the high change-rate caption.
                IPro_Range newProfile = this.Profile as IPro_Range;
                string unitStr = newProfile.ProRangeUnit;
                return string.Format("{0} ({1})", LanguageHelper.Instance.GetString("LANG_PROFILE_SWITCH_CHANGERATEHIGH"), unitStr);
            }
            set { SetPropertyValue(ref _ChangeRateHighText, value, () => ChangeRateHighText); }
        }

        private string _WorkPressureText;

        public string WorkPressureText
        {
            get
            {
                // Built like SetPointTitle but uses the work-pressure caption.
                IPro_Range newProfile = this.Profile as IPro_Range;
                string unitStr = newProfile.ProRangeUnit;
                return string.Format("{0} ({1})", LanguageHelper.Instance.GetString("LANG_PROFILE_SWITCH_WORKPRESSURE"), unitStr);
            }
            set { SetPropertyValue(ref _WorkPressureText, value, () => WorkPressureText); }
        }

        /// <summary>
        /// Copied from the global pressure switch setting IsControlWorkPressure during
        /// initialisation.
        /// </summary>
        private bool _IsWorkPressureVisibility = false;

        public bool IsWorkPressureVisibility
        {
            get { return _IsWorkPressureVisibility; }
            set { SetPropertyValue(ref _IsWorkPressureVisibility, value, () => IsWorkPressureVisibility); }
        }

        /// <summary>
        /// 回路巡检类型开关/报警器检定项目的ViewModel带点参数的构造函数
        /// </summary>
        /// <param name="UUT">UUT实体</param> 
        /// <param name="profile">检定项目实体</param>
        /// <param name="isCanSave">是否可以保存修改后的检定点检定项目实体</param> 
        public LOOPLimitSwitchesAlarmsProfileViewModel(DomainModel.UUT UUT, CalibrationProfileBase profile, bool isCanSave)
        {
            // This profile is shown with the process switches view rather than a loop-specific
            // view.
            this.ViewKey = @"Cal2.Wpf.Modules.UUT.Views.Profile.ProcessSwitchesProfileView";
            this.IsEnableSave = isCanSave;
            // Any profile that is not a LOOPLimitSwitchesAlarmsCalibrationProfile becomes null
            // here and is replaced by a new default one.
            profile = profile as LOOPLimitSwitchesAlarmsCalibrationProfile;
            if (profile == null)
            {
                // Unlike the other loop profiles, a new profile is not filled from gauge info; its
                // range comes only from the IPro_Range assignments below.
                profile = new LOOPLimitSwitchesAlarmsCalibrationProfile();
                // An ID of 0 counts as no division method and defaults to Symmetric.
                if ((profile as LOOPLimitSwitchesAlarmsCalibrationProfile).DivisionMethod.ID == 0)
                    (profile as LOOPLimitSwitchesAlarmsCalibrationProfile).DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }
            else
            {
                // Edits go to the clone, not to the instance the caller passed in.
                profile = profile.Clone() as CalibrationProfileBase;
            }
            // VerificationLevel selects JJG and any other tolerance type selects ISO17025;
            // FirstOrDefault leaves null when nothing matches.
            if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
            {
                profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == IndustryStandardType.JJG).FirstOrDefault();
            }
            else
            {
                profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == IndustryStandardType.ISO17025).FirstOrDefault();
            }

            (profile as IPro_Range).ProRangeUp = (double)UUT.InputSignalURV;
            (profile as IPro_Range).ProRangeDown = (double)UUT.InputSignalLRV;
            (profile as IPro_Range).ProRangeUnit = UUT.InputSignalUnit;

            // Before this call, the IPro_Range upper value, lower value and unit take the UUT's
            // input signal URV, LRV and unit, converted to double. This gives both new and cloned
            // profiles the current range for the labels and the point division.
            InitNewCalibrationProfileViewModel(profile as LOOPLimitSwitchesAlarmsCalibrationProfile, profile.UUTConfiguration);
        }

        /// <summary>
        /// 初始化控制器切换点检定项目
        /// </summary> 
        /// <param name="profile">检定项目实体</param>
        /// <param name="config">UUT配置</param>
        public void InitNewCalibrationProfileViewModel(LOOPLimitSwitchesAlarmsCalibrationProfile profile, UUTConfiguration config)
        {
            PointDivisionMethodList = new ObservableCollection<CalibrationPointDivisionMethod>(CalibrationPointDivisionMethod.GetDataNew());
            Configuration = config;
            // Symmetric is always forced, even on a cloned profile that had another method.
            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            Profile = profile;
            // Raises a zero or negative count to 1 so that point division never runs with no set
            // points.
            if (Profile.SetPointNumber < 1) Profile.SetPointNumber = 1;
            // Only a missing or empty point list is rebuilt, and then with exactly one set point.
            // Existing points are kept even if the range changed.
            if (Profile.Points == null || Profile.Points.Count <= 0)
            {
                Profile.SetPointNumber = 1;
                this.OnSetPointModeChanged();
            }
            Minimum = 1;
            // A null configuration, or any standard other than ISO17025, yields true; only
            // ISO17025 yields false.
            if (Configuration != null)
            {
                if (config.StandardType == IndustryStandardType.ISO17025)
                {
                    IsJJGSwitch = false;
                }
                else
                {
                    IsJJGSwitch = true;
                }
            }
            else
            {
                IsJJGSwitch = true;
            }
            // Rounds whichever points remain, rebuilt or kept.
            Profile.RoundSetPoint(Profile.Points);
            IsWorkPressureVisibility = GlobalParam.Instance.PressureSwitch.IsControlWorkPressure;
        }
        /// <summary>
        /// 设定点个数inputnumber文本框发送了改变事件/设定点个数combox发送了改变事件时响应并重置检定点集合
        /// </summary>
        public override void OnSetPointNumberChanged()
        {
            if (Profile != null)
            {
                // Points rebuilt here are not passed through RoundSetPoint.
                Profile.Points = Profile.AutoDivideSetPoints(Configuration);
            }
        }

        /// <summary>
        /// Selection changes in the set-point list need no handling here.
        /// </summary>
        public override void OnSetPointChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
        }


        /// <summary>
        /// 设定点方式切换的调用
        /// </summary>
        public override void OnSetPointModeChanged()
        {
            // Also used by initialisation to create the single default point when the list is
            // empty.
            Profile.Points = Profile.AutoDivideSetPoints(Configuration);
        }
        /// <summary>
        /// 检定点保存按钮方法
        /// </summary>
        public override void Save()
        {
            // Stops at the first unparsable text: an error is shown and the dialog stays open, but
            // earlier points keep the SetPoint values already assigned.
            foreach (CalibrationPointInfo point in Profile.Points)
            {
                double parsePoint = double.NaN;
                if (double.TryParse(point.BindingSetPoint, out parsePoint))
                {
                    parsePoint = double.Parse(point.BindingSetPoint);
                }
                else
                {
                    ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), point.BindingSetPoint));
                    return;
                }
                point.SetPoint = parsePoint;
            }

            string setpoint = string.Empty;
            for (int i = 0; i < Profile.Points.Count; i++)
            {
                if (i == 0)
                    setpoint = Profile.Points[i].BindingSetPoint.ToString();
                else
                    setpoint = setpoint + "," + Profile.Points[i].BindingSetPoint.ToString();
            }
            // Reached only after every point parsed.
            this.RaiseCloseRequest(true);
        }
        public override void Cancel()
        {
            // Requests a close with false so the caller can discard the edits.
            this.RaiseCloseRequest(false);
        }
    }
}
