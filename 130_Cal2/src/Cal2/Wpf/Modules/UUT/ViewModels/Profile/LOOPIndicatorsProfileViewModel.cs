/*
 * Edits the calibration profile for a loop indicator UUT. The constructor either builds a new
 * profile from the UUT's gauge info or takes a clone of the profile it is given. It then picks the
 * JJG or ISO17025 UUT configuration by tolerance type, copies the UUT's current input and output
 * ranges onto the profile, and finishes in InitNewCalibrationProfileViewModel. That method stores
 * the configuration used by every later AutoDivideSetPoints call and rebuilds the points when they
 * are missing or stale. Save turns each point's text into its numeric set point before requesting
 * a close with true, and Cancel requests a close with false.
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
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    /// <summary>
    /// 回路巡检类型指示器检定项目的ViewModel
    /// </summary>
    public class LOOPIndicatorsProfileViewModel : CalibrationProfileBaseViewModel
    {
        /// <summary>
        /// Assigned to ViewKey in the constructor to name the view that shows this view model.
        /// </summary>
        private const string LOOPINDICATORSPROFILEVIEW = @"Cal2.Wpf.Modules.UUT.Views.Profile.LOOPIndicatorsProfileView";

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
        /// 回路巡检类型指示器检定项目的ViewModel带点参数的构造函数
        /// </summary>
        /// <param name="UUT">UUT实体</param> 
        /// <param name="profile">检定项目实体</param>
        /// <param name="isCanSave">是否可以保存修改后的检定点检定项目实体</param> 
        public LOOPIndicatorsProfileViewModel(DomainModel.UUT UUT, CalibrationProfileBase profile, bool isCanSave)
        {
            this.ViewKey = LOOPINDICATORSPROFILEVIEW;
            this.IsEnableSave = isCanSave;
            // The as-cast yields null for a profile of any other type, so such a profile is
            // replaced by a freshly initialised one instead of being cloned.
            profile = profile as LOOPIndicatorsCalibrationProfile;
            if (profile == null)
            {
                profile = InitializeProfile(UUT);
                // A division method with ID 0 is treated as unset and defaults to Symmetric;
                // InitNewCalibrationProfileViewModel later assigns Symmetric again in every case.
                if ((profile as LOOPIndicatorsCalibrationProfile).DivisionMethod.ID == 0)
                {
                    (profile as LOOPIndicatorsCalibrationProfile).DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                }
            }
            else
            {
                // Later edits go to the object returned by Clone, not to the instance the caller
                // passed in.
                profile = profile.Clone() as CalibrationProfileBase;
            }
            // VerificationLevel selects the JJG configuration and every other tolerance type
            // selects ISO17025; FirstOrDefault gives null when no configuration matches, and that
            // null is then stored as Configuration.
            if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
            {
                profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == IndustryStandardType.JJG).FirstOrDefault();
            }
            else
            {
                profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where(t => t.StandardType == IndustryStandardType.ISO17025).FirstOrDefault();
            }

            // Runs for new and cloned profiles alike, so a stored profile always takes the UUT's
            // current ranges; for a new profile it rewrites the same values InitializeProfile
            // already set.
            ChangeRange(profile as LOOPIndicatorsCalibrationProfile, UUT);
            InitNewCalibrationProfileViewModel(profile as LOOPIndicatorsCalibrationProfile, profile.UUTConfiguration);
        }
        /// <summary>
        /// 设定点个数inputnumber文本框发送了改变事件/设定点个数combox发送了改变事件时响应并重置检定点集合
        /// </summary>
        public override void OnSetPointNumberChanged()
        {
            if (Profile != null)
            {
                // Regenerates the whole point list from the profile's current settings and the
                // stored configuration, discarding any edited points.
                Profile.Points = Profile.AutoDivideSetPoints(Configuration);
            }
            // Rounding runs after regeneration so the new points are rounded too.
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
            // Also called from InitNewCalibrationProfileViewModel when the points must be rebuilt,
            // after SetPointNumber has been reset.
            Profile.Points = Profile.AutoDivideSetPoints(Configuration);
        }
        /// <summary>
        /// 检定点保存按钮方法
        /// </summary>
        public override void Save()
        {
            // Points are parsed in list order. At the first text that fails to parse, an error is
            // shown and the method returns without closing, and points earlier in the list keep
            // the SetPoint values they were just given.
            foreach (CalibrationPointInfo point in Profile.Points)
            {
                double parsePoint = double.NaN;
                // Parses using the current culture, so text such as "1,5" may fail under a culture
                // whose decimal separator is a point.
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

            // Reached only when every point parsed, including when the list is empty.
            this.RaiseCloseRequest(true);
        }
        public override void Cancel()
        {

            this.RaiseCloseRequest(false);
        }




        /// <summary>
        /// 初始化回路巡检类型指示器检定项目的相关参数
        /// </summary>
        private LOOPIndicatorsCalibrationProfile InitializeProfile(DomainModel.UUT UUT)
        {
            // Builds a default profile with one cycle and five set points. The UUT's output range
            // and unit become the profile's value range, and its input range becomes the input
            // signal LRV, URV and unit.
            DomainModel.Calibration.UUTInfo.Process.LOOPIndicatorsGaugeInfo info = new DomainModel.Calibration.UUTInfo.Process.LOOPIndicatorsGaugeInfo(UUT);
            LOOPIndicatorsCalibrationProfile profile = new LOOPIndicatorsCalibrationProfile();

            profile.Cycles = 1;
            profile.SetPointNumber = 5;

            profile.UpValue = info.OutputUpValue;
            profile.DownValue = info.OutputDownValue;
            profile.ValueUnit = info.OutputUnitStr;
            profile.InputSignalLRV = info.InputDownValue;
            profile.InputSignalURV = info.InputUpValue;
            profile.InputSignalUnit = info.InputUnitStr;
            return profile;
        }

        /// <summary>
        /// 将检定项目的量程改变为UUT的当前量程
        /// </summary>
        /// <param name="profile">检定项目实体</param>
        private void ChangeRange(LOOPIndicatorsCalibrationProfile profile, DomainModel.UUT UUT)
        {
            // Repeats the range assignments of InitializeProfile so that a cloned profile also
            // matches the UUT's present ranges.
            DomainModel.Calibration.UUTInfo.Process.LOOPIndicatorsGaugeInfo info = new DomainModel.Calibration.UUTInfo.Process.LOOPIndicatorsGaugeInfo(UUT);

            profile.UpValue = info.OutputUpValue;
            profile.DownValue = info.OutputDownValue;
            profile.ValueUnit = info.OutputUnitStr;
            profile.InputSignalLRV = info.InputDownValue;
            profile.InputSignalURV = info.InputUpValue;
            profile.InputSignalUnit = info.InputUnitStr;
        }

        /// <summary>
        /// 初始化控制器切换点检定项目
        /// </summary> 
        /// <param name="profile">检定项目实体</param>
        /// <param name="config">UUT配置</param>
        public void InitNewCalibrationProfileViewModel(LOOPIndicatorsCalibrationProfile profile, UUTConfiguration config)
        {
            // A null profile leaves Profile, Configuration and the division method list untouched.
            if (profile == null) return;

            // Builds the division method choices from CalibrationPointDivisionMethod.GetDataNew.
            PointDivisionMethodList = new ObservableCollection<CalibrationPointDivisionMethod>(CalibrationPointDivisionMethod.GetDataNew());
            Configuration = config;
            // Symmetric is forced here whatever method the profile carried.
            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            this.Profile = profile;
            // The points are rebuilt with five set points when they are null or empty, or when the
            // first point's unit differs from ValueUnit. For example, points stored in mA for a
            // UUT whose output unit is now V are rebuilt.
            var index = Profile.Points;
            if (index == null || index.Count == 0 || index[0].Unit != profile.ValueUnit)
            {
                Profile.SetPointNumber = 5;
                this.OnSetPointModeChanged();
            }
            // Rounds the kept or rebuilt points so they display consistently.
            Profile.RoundSetPoint(Profile.Points);
        }
    }
}
