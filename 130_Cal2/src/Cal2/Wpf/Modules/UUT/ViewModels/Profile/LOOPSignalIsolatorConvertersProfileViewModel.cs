/*
 * Edits the calibration profile of a loop signal isolator or converter. The constructor either
 * builds a fresh profile from the UUT's gauge info or clones the one passed in. It then picks a
 * configuration by tolerance type, copies the gauge's output range into both the output and input
 * signal ranges, and hands off to InitNewCalibrationProfileViewModel. That method forces symmetric
 * division, generates points when there are none, and decides IsShowTapped from the
 * configuration's UUT type. Save turns each point's text into a number and closes with success, or
 * stops at the first point that does not parse.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.UUT.ViewModels.Profile;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    public class LOOPSignalIsolatorConvertersProfileViewModel : CalibrationProfileBaseViewModel
    {
        #region member
        private bool _IsNegRangeAndPosRangeExist;
        public bool IsNegRangeAndPosRangeExist
        {
            get { return _IsNegRangeAndPosRangeExist; }
            set { SetPropertyValue(ref _IsNegRangeAndPosRangeExist, value, "IsNegRangeAndPosRangeExist"); }
        }
        private ObservableCollection<CalibrationPointDivisionMethod> _PointDivisionMethodList;
        
        public ObservableCollection<CalibrationPointDivisionMethod> PointDivisionMethodList
        {
            get
            {
                return _PointDivisionMethodList;
            }
            set
            {
                SetPropertyValue(ref _PointDivisionMethodList, value, "PointDivisionMethodList");
            }
        }
        private bool _IsShowDivisionMethodList;

        public bool IsShowDivisionMethodList
        {
            get
            {
                return _IsShowDivisionMethodList;
            }
            set
            {
                SetPropertyValue(ref _IsShowDivisionMethodList, value, "IsShowDivisionMethodList");
            }
        }
        /// <summary>
        /// Passed to AutoDivideSetPoints whenever points are regenerated; it can be null when no
        /// configuration of the required standard type exists.
        /// </summary>
        private UUTConfiguration Configuration { get; set; }
        private int _Minimum;
        public int Minimum
        {
            get { return _Minimum; }
            set { SetPropertyValue(ref _Minimum, value, "Minimum"); }
        }
        /// <summary>
        /// The defaults 1 and 3 are never changed in this class.
        /// </summary>
        private int _CycleMinimum = 1;
        public int CycleMinimum
        {
            get { return _CycleMinimum; }
            set { SetPropertyValue(ref _CycleMinimum, value, "CycleMinimum"); }
        }
        private int _CycleMaximum = 3;
        public int CycleMaximum
        {
            get { return _CycleMaximum; }
            set { SetPropertyValue(ref _CycleMaximum, value, "CycleMaximum"); }
        }
        /// <summary>
        /// Set only from the UUT type switch in InitNewCalibrationProfileViewModel, and only when a
        /// configuration was found.
        /// </summary>
        private bool _IsShowTapped;
        public bool IsShowTapped
        {
            get { return _IsShowTapped; }
            set { SetPropertyValue(ref _IsShowTapped, value, "IsShowTapped"); }
        }
        #endregion
        #region ctor
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="UUT">可能是UUT也可能是Standard</param>
        /// <param name="isCanSave">判断此页能做编辑</param>
        public LOOPSignalIsolatorConvertersProfileViewModel(DomainModel.UUT UUT, CalibrationProfileBase profile, bool isCanSave)
        {
            ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.LOOPSignalIsolatorConvertersProfileView";
            this.IsEnableSave = isCanSave;
            
            // 如果Profile为null，则新建profile
            if (profile as LOOPSignalIsolatorConvertersCalibrationProfile == null)
            {
                // Reached when the argument is null or not a
                // LOOPSignalIsolatorConvertersCalibrationProfile, so a profile of another type is
                // replaced rather than reused.
                profile = InitializeProfile(UUT);
                if (
                    profile.DivisionMethod == CalibrationPointDivisionMethod.Empty
                    || profile.DivisionMethod.ID == 0
                    )
                    profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;//分点方式默认是对称方式（且保存前不在这个界面，如果有人设置为默认[]的方式就在这做默认）

            }
            else //这里Clone防止有被其他地方引用clone下创建新的profile
                profile = profile.Clone() as CalibrationProfileBase;
            // Verification level selects the JJG configuration and every other tolerance type
            // selects ISO17025; FirstOrDefault leaves UUTConfiguration null when none matches.
            if (UUT.SelectedToleranceType == Cal2.MetrologyBase.AccuracyType.VerificationLevel)
            {
                profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true)
                    .Where(t => t.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG).FirstOrDefault();
            }
            else
            {
                profile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true)
                   .Where(t => t.StandardType == Cal2.MetrologyBase.IndustryStandardType.ISO17025).FirstOrDefault();
            }
            // Runs after cloning, so the caller's profile keeps its own ranges while this copy
            // always takes the current gauge ranges, even when loading a saved profile.
            this.ChangeRange(profile as LOOPSignalIsolatorConvertersCalibrationProfile, UUT);
            // The division method chosen above is overwritten to Symmetric inside this call
            // regardless of which branch ran.
            InitNewCalibrationProfileViewModel(profile as LOOPSignalIsolatorConvertersCalibrationProfile, profile.UUTConfiguration);
        }

        /// <summary>
        /// 初始化Profile
        /// </summary>
        private LOOPSignalIsolatorConvertersCalibrationProfile InitializeProfile(DomainModel.UUT UUT)
        {
            // Cycles is fixed at 1, and the up, down and unit values come from the gauge's output
            // side; ChangeRange writes the same values again right after.
            LOOPSignalIsolatorConvertersGaugeInfo tempgaugeInfo = new LOOPSignalIsolatorConvertersGaugeInfo(UUT);

            LOOPSignalIsolatorConvertersCalibrationProfile tempProfileInfo = new LOOPSignalIsolatorConvertersCalibrationProfile();
            tempProfileInfo.Cycles = 1;
            tempProfileInfo.UpValue = tempgaugeInfo.OutputUpValue;
            tempProfileInfo.DownValue = tempgaugeInfo.OutputDownValue;
            tempProfileInfo.ValueUnit = tempgaugeInfo.OutputUnitStr;
            return tempProfileInfo;
        }


        /// <summary>
        /// Input signal URV, LRV and unit are set to the gauge's output values, so the input range
        /// always equals the output range; for example, an output of 4 to 20 mA also gives an input
        /// of 4 to 20 mA.
        /// </summary>
        private void ChangeRange(LOOPSignalIsolatorConvertersCalibrationProfile pProfile, DomainModel.UUT UUT)
        {
            LOOPSignalIsolatorConvertersGaugeInfo tempgaugeInfo = new LOOPSignalIsolatorConvertersGaugeInfo(UUT);

            pProfile.UpValue = tempgaugeInfo.OutputUpValue;
            pProfile.DownValue = tempgaugeInfo.OutputDownValue;
            pProfile.ValueUnit = tempgaugeInfo.OutputUnitStr;

            pProfile.InputSignalURV = tempgaugeInfo.OutputUpValue;
            pProfile.InputSignalLRV = tempgaugeInfo.OutputDownValue;
            pProfile.InputSignalUnit = tempgaugeInfo.OutputUnitStr;


        }

        /// <summary>
        /// 创建一个新的LOOPSignalIsolatorConvertersCalibrationProfile的ViewModel
        /// </summary>
        public void InitNewCalibrationProfileViewModel(LOOPSignalIsolatorConvertersCalibrationProfile profile, UUTConfiguration config)
        {
            PointDivisionMethodList = new ObservableCollection<CalibrationPointDivisionMethod>(CalibrationPointDivisionMethod.GetDataNew());
            Configuration = config;
            // Any division method already stored on the profile is discarded here.
            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            Profile = profile;

            // Points are generated only when the list is null or empty, so a cloned profile keeps
            // its saved points.
            if (Profile.Points == null || !(Profile.Points.Count > 0))
                this.OnSetPointModeChanged();
            Minimum = 2;


            // With a null configuration IsShowTapped is not touched and keeps its previous value,
            // which is false on a new instance.
            if (Configuration != null)
            {

                // Five UUT type IDs turn IsShowTapped on and every other ID turns it off.
                switch (config.UUTTypeID)
                {
                    case UUTTypeConstant.P_DIAL_PRESSURE_GAUGE://阀门定位器 防爆型电气阀门定位器 不带阀 带标尺
                    case UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE://阀门定位器 DC4～20mA输入不带电压输出 带标尺
                    case UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE://阀门定位器 DC4～20mA输入带2～10v电压输出 带标尺
                    case UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE://阀门定位器 0~10V 带标尺
                        IsShowTapped = true;
                        break;

                    case UUTTypeConstant.P_PRESSURE_REGULATOR://电流-气动电子式转换器 DC4～20~20mA输出 不带电压输出 

                        IsShowTapped = true;
                        break;
                    default:
                        IsShowTapped = false;
                        break;
                }

            }


            // Rounds both freshly generated points and points kept from a cloned profile.
            Profile.RoundSetPoint(Profile.Points);

        }
        #endregion

        /// <summary>
        /// Regenerates the whole point list from the profile's settings and the configuration, then
        /// rounds it, so manual edits to points are lost.
        /// </summary>
        public override void OnSetPointNumberChanged()
        {
            if (Profile != null)
            {
                Profile.Points = Profile.AutoDivideSetPoints(this.Configuration);
            }

            Profile.RoundSetPoint(Profile.Points);
        }

        /// <summary>
        /// Does not call the base implementation, so selection changes in the point list have no
        /// effect here.
        /// </summary>
        public override void OnSetPointChanged(SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Unlike OnSetPointNumberChanged, this does not round the regenerated points.
        /// </summary>
        public override void OnSetPointModeChanged()
        {
            Profile.Points = Profile.AutoDivideSetPoints(this.Configuration);

        }

        /// <summary>
        /// There is no range check. Points parsed before a failing one keep their new SetPoint,
        /// even though the page stays open.
        /// </summary>
        public override void Save()
        {
            foreach (var pt in Profile.Points)
            {
                double value = Double.NaN;
                // Double.TryParse uses the current culture, so the decimal separator the user must
                // type depends on the system settings.
                if (!Double.TryParse(pt.BindingSetPoint, out value))
                {
                    string strMessage = String.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), pt.BindingSetPoint);
                    ACalMessageBox.ShowError(strMessage);
                    return;
                }
                pt.SetPoint = value;
            }
            this.RaiseCloseRequest(true);
        }

        public override void Cancel()
        {
            // Closes without writing any point text back to SetPoint.
            this.RaiseCloseRequest(false);
        }


    }
}
