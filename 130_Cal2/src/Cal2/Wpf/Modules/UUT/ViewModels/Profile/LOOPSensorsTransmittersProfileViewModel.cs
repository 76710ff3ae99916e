/*
 * Edits the calibration profile for a loop sensor or transmitter UUT. The set points span the
 * UUT's input range, not an output range. The constructor builds a new profile from gauge info or
 * clones the given one, and picks the JJG or ISO17025 configuration by tolerance type. ChangeRange
 * copies the UUT's current input range onto the profile, and InitNewCalibrationProfileViewModel
 * stores the configuration, rebuilds empty point lists and decides whether the tapped option
 * shows. Set-point changes rebuild and round the points, and Save parses every point's text before
 * requesting a close.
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
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    public class LOOPSensorsTransmittersProfileViewModel : CalibrationProfileBaseViewModel
    {

        #region 检定配置属性
        private bool _IsNegRangeAndPosRangeExist;
        /// <summary>
        /// 量程是否是正负量程
        /// </summary>
        public bool IsNegRangeAndPosRangeExist
        {
            get { return _IsNegRangeAndPosRangeExist; }
            set { SetPropertyValue(ref _IsNegRangeAndPosRangeExist, value, "IsNegRangeAndPosRangeExist"); }
        }

        /// <summary>
        /// Filled in InitNewCalibrationProfileViewModel with the choices from GetDataNew.
        /// </summary>
        private ObservableCollection<CalibrationPointDivisionMethod> _PointDivisionMethodList;
        /// <summary>
        /// 点扩展方式列表集合
        /// </summary>
        public ObservableCollection<CalibrationPointDivisionMethod> PointDivisionMethodList
        {
            get { return _PointDivisionMethodList; }
            set { SetPropertyValue(ref _PointDivisionMethodList, value, () => PointDivisionMethodList); }
        }
        private bool _IsShowDivisionMethodList;
        public bool IsShowDivisionMethodList
        {
            get { return _IsShowDivisionMethodList; }
            set { SetPropertyValue(ref _IsShowDivisionMethodList, value, () => IsShowDivisionMethodList); }
        }
        /// <summary>
        /// 检定配置
        /// </summary>
        private UUTConfiguration Configuration { get; set; }
        #endregion

        /// <summary>
        /// Set to 2 during initialisation.
        /// </summary>
        private int _Minimum;

        public int Minimum
        {
            get { return _Minimum; }
            set { SetPropertyValue(ref _Minimum, value, () => Minimum); }
        }

        /// <summary>
        /// Cycle count limits of 1 and 3; nothing in this class changes them.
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
        /// True only for the five pressure-gauge and regulator UUT type IDs tested in
        /// InitNewCalibrationProfileViewModel.
        /// </summary>
        private bool _IsShowTapped;

        public bool IsShowTapped
        {
            get { return _IsShowTapped; }
            set { SetPropertyValue(ref _IsShowTapped, value, () => IsShowTapped); }
        }



        /// <summary>
        /// 回路巡检类型传感器/变送器检定项目的ViewModel带点参数的构造函数
        /// </summary>
        /// <param name="UUT">UUT实体</param> 
        /// <param name="profile">检定项目实体</param>
        /// <param name="isCanSave">是否可以保存修改后的检定点检定项目实体</param> 
        public LOOPSensorsTransmittersProfileViewModel(DomainModel.UUT UUT, CalibrationProfileBase profile, bool isCanSave)
        {
            this.ViewKey = @"Cal2.Wpf.Modules.UUT.Views.Profile.LOOPSensorsTransmittersProfileView";

            this.IsEnableSave = isCanSave;
            // A profile of any other type becomes null and is replaced by InitializeProfile's
            // result.
            profile = profile as LOOPSensorsTransmittersCalibrationProfile;
            if (profile == null)
            {
                profile = InitializeProfile(UUT);
                // An ID of 0 counts as an unset division method and defaults to Symmetric.
                if ((profile as LOOPSensorsTransmittersCalibrationProfile).DivisionMethod.ID == 0)
                    (profile as LOOPSensorsTransmittersCalibrationProfile).DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }
            else
            {
                // Edits go to the clone, not to the caller's instance.
                profile = profile.Clone() as CalibrationProfileBase;
            }
            // VerificationLevel selects JJG and any other tolerance type selects ISO17025;
            // FirstOrDefault gives null when nothing matches.
            if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
            {
                profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == IndustryStandardType.JJG).FirstOrDefault();
            }
            else
            {
                profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == IndustryStandardType.ISO17025).FirstOrDefault();
            }

            // Applied to new and cloned profiles alike, so a stored profile's range is replaced by
            // the UUT's current input range.
            ChangeRange(profile as LOOPSensorsTransmittersCalibrationProfile, UUT);
            InitNewCalibrationProfileViewModel(profile as LOOPSensorsTransmittersCalibrationProfile, profile.UUTConfiguration);
        }

        /// <summary>
        /// 初始化回路巡检类型传感器/变送器检定项目的相关参数
        /// </summary>
        private LOOPSensorsTransmittersCalibrationProfile InitializeProfile(DomainModel.UUT UUT)
        {
            // Sets one cycle and takes the value range and unit from the UUT's input signal.
            // SetPointNumber keeps whatever value the new profile starts with.
            DomainModel.Calibration.UUTInfo.Process.LOOPSensorsTransmittersGaugeInfo info = new DomainModel.Calibration.UUTInfo.Process.LOOPSensorsTransmittersGaugeInfo(UUT);
            LOOPSensorsTransmittersCalibrationProfile profile = new LOOPSensorsTransmittersCalibrationProfile();

            profile.Cycles = 1;
            profile.UpValue = info.InputUpValue;
            profile.DownValue = info.InputDownValue;
            profile.ValueUnit = info.InputUnitStr;
            return profile;
        }

        /// <summary>
        /// 将检定项目的量程改变为UUT的当前量程
        /// </summary>
        /// <param name="pProfile">检定项目实体</param>
        private void ChangeRange(LOOPSensorsTransmittersCalibrationProfile pProfile, DomainModel.UUT UUT)
        {
            // Overwrites only the value range and unit; the points and set-point count are left as
            // they were.
            DomainModel.Calibration.UUTInfo.Process.LOOPSensorsTransmittersGaugeInfo info = new DomainModel.Calibration.UUTInfo.Process.LOOPSensorsTransmittersGaugeInfo(UUT);
            pProfile.UpValue = info.InputUpValue;
            pProfile.DownValue = info.InputDownValue;
            pProfile.ValueUnit = info.InputUnitStr;
        }
        /// <summary>
        /// 初始化控制器切换点检定项目
        /// </summary> 
        /// <param name="profile">检定项目实体</param>
        /// <param name="config">UUT配置</param>
        public void InitNewCalibrationProfileViewModel(LOOPSensorsTransmittersCalibrationProfile profile, UUTConfiguration config)
        {
            PointDivisionMethodList = new ObservableCollection<CalibrationPointDivisionMethod>(CalibrationPointDivisionMethod.GetDataNew());
            Configuration = config;
            // Symmetric is always forced, whatever method the profile had.
            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            Profile = profile;
            // Rebuilds only when the list is null or empty, using the current SetPointNumber. Kept
            // points are not checked against a new range or unit.
            if (Profile.Points == null || Profile.Points.Count <= 0)
                this.OnSetPointModeChanged();

            Minimum = 2;
            // With a null configuration, IsShowTapped is left at its current value.
            if (Configuration != null)
            {
                // Any of these five type IDs shows the tapped option, and every other type hides
                // it.
                if (config.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE || config.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE || config.UUTTypeID == UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE || config.UUTTypeID == UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE || config.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR)
                {
                    IsShowTapped = true;
                }
                else
                {
                    IsShowTapped = false;
                }
            }
            // Rounds the kept or rebuilt points.
            Profile.RoundSetPoint(Profile.Points);
        }
        /// <summary>
        /// 设定点个数inputnumber文本框发送了改变事件/设定点个数combox发送了改变事件时响应并重置检定点集合
        /// </summary>
        public override void OnSetPointNumberChanged()
        {
            if (Profile != null)
            {
                // Replaces all points, discarding edits, then rounds the new list.
                Profile.Points = Profile.AutoDivideSetPoints(Configuration);
            }
            Profile.RoundSetPoint(Profile.Points);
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
            // Rebuilt points are not rounded here; InitNewCalibrationProfileViewModel rounds them
            // afterwards.
            Profile.Points = Profile.AutoDivideSetPoints(Configuration);
        }
        /// <summary>
        /// 检定点保存按钮方法
        /// </summary>
        public override void Save()
        {
            // Stops at the first unparsable text and shows an error without closing; earlier
            // points keep their newly assigned SetPoint values.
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

            // Reached only after every point parsed, including an empty list.
            this.RaiseCloseRequest(true);
        }
        public override void Cancel()
        {

            // Requests a close with false so the caller can discard the edits.
            this.RaiseCloseRequest(false);
        }
    }
}
