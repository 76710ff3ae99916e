/*
 * Edits a sphygmomanometer calibration profile. The constructor builds a pressure range from the
 * UUT's input signal limits and unit, takes the default configuration for the UUT type, and
 * creates or clones the profile. It then fixes the negative point count, point count and cycles
 * before InitNewCalibrationProfileViewModel. That method sets visibility and division defaults
 * from the configuration's standard type and generates points when needed. Save parses each point,
 * collects any that fall outside the range, and saves and closes only when none do.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.UUT.ViewModels.Profile;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase;

using System.Windows;

using System.Windows.Controls;


namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    using Environment = System.Environment;
    /// <summary>
    /// 新定义的一个Profile,用于处理血压计外部通用页面ViewModel
    /// </summary>
    public class SphygmomanometerCalibrationProfileViewModel : CalibrationProfileBaseViewModel
    {
        #region member

        /// <summary>
        /// True only for a compound range, one spanning negative and positive pressure, where the
        /// user may pick the point count.
        /// </summary>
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
        /// Holds the default configuration for the UUT type and is passed to AutoDivideSetPoints
        /// when points are regenerated.
        /// </summary>
        private UUTConfiguration Configuration { get; set; }

        private bool _IsTapping;
        public bool IsTapping
        {
            get { return _IsTapping; }
            set { SetPropertyValue(ref _IsTapping, value, "IsTapping"); }
        }

        /// <summary>
        /// Set to false whenever a configuration exists and never set to true in this class.
        /// </summary>
        private bool _IsShowTapped;
        public bool IsShowTapped
        {
            get { return _IsShowTapped; }
            set { SetPropertyValue(ref _IsShowTapped, value, "IsShowTapped"); }
        }
        #endregion


        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="UUT">可能是UUT也可能是Standard</param>
        /// <param name="isCanSave">判断此页能做编辑</param>
        public SphygmomanometerCalibrationProfileViewModel(Cal2.DomainModel.UUT UUT, CalibrationProfileBase profile, bool isCanSave)
        {
            ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.NewSphygmomanometerCalibrationProfileView";
            this.IsEnableSave = isCanSave;
            PressureRange range = new PressureRange(new Pressure((double)UUT.InputSignalLRV.Value, UUT.InputSignalUnitObject.ToString()),
            new Pressure((double)UUT.InputSignalURV.Value, UUT.InputSignalUnitObject.ToString()));
            SphygmomanometerCalibrationProfile p = profile as SphygmomanometerCalibrationProfile;
            // The default configuration replaces whatever configuration a passed-in profile
            // carried.
            UUTConfiguration config = UUTProfileDAO.GetDefaultUUTProfile(UUT.CurrentUUTType);//给一个血压计默认的config
            // 如果Profile为null，则新建profile
            if (p == null)
            {
                p = new SphygmomanometerCalibrationProfile();
                if (
                    p.DivisionMethod == CalibrationPointDivisionMethod.Empty
                    || p.DivisionMethod.ID == 0
                    )
                    p.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;//分点方式默认是对称方式（且保存前不在这个界面，如果有人设置为默认[]的方式就在这做默认）
                // Only new profiles get IsKeepPressure reset; clones keep their own value.
                p.IsKeepPressure = false;
            }
            else //这里Clone防止有被其他地方引用clone下创建新的profile
                p = p.Clone() as SphygmomanometerCalibrationProfile;

            // 关键代码，绑定配置属性
            p.NegativeSetPointNumber = 0;
            // Overrides the point count even for a cloned profile, so the global setting always
            // wins over a saved count.
            p.SetPointNumber =   GlobalParam.Instance.Sphygmomanometer.SetPointNumber;
            p.Cycles = 2;
            // Because NegativeSetPointNumber was just set to 0, a compound range always gets one
            // extra point; for example, a global count of 5 becomes 6.
            if (range.RangeType == PressureRangeType.Compound)
                p.SetPointNumber = p.SetPointNumber - p.NegativeSetPointNumber + 1;


            p.UUTConfiguration = config;
            p.Range = range;
            InitNewCalibrationProfileViewModel(p, p.UUTConfiguration);
        }
        /// <summary>
        /// 创建一个新的PressureCalibrationProfile的ViewModel
        /// </summary>
        public void InitNewCalibrationProfileViewModel(PressureCalibrationProfile profile, UUTConfiguration config)
        {
            PointDivisionMethodList = new ObservableCollection<CalibrationPointDivisionMethod>(CalibrationPointDivisionMethod.GetDataNew());
            Configuration = config;
            //配置如果为空的话，处理为医用的默认配置。
            if (Configuration == null || Configuration.StandardType == IndustryStandardType.JJG)
            {
                // A null configuration is treated like the JJG medical default: symmetric
                // division, hidden method list and tapping enabled.
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                IsShowDivisionMethodList = false;
                profile.IsTapping = true;
            }
            else
            {
                // Other standards let the user choose the division method and keep the profile's
                // existing method and tapping flag.
                IsShowDivisionMethodList = true;
            }
            Profile = profile;
            
            // Points are generated only if none exist yet, so saved points from a cloned profile
            // survive.
            if (Profile.Points == null || !(Profile.Points.Count > 0))
                this.OnSetPointModeChanged();
            //如果是负压+正压，用户有选取检定点个数，供测试程序自动分点。其他两种模式不可选。SetPointNumber从测试程序获取。
            this.IsNegRangeAndPosRangeExist = (profile.Range.RangeType == PressureRangeType.Compound);

            // With a null configuration IsShowTapped keeps its prior value.
            if (Configuration != null)
            {
                IsShowTapped = false;
            }

          
            // Rounds both generated points and points kept from a clone.
            Profile.RoundSetPoint(Profile.Points);

        }
        /// <summary>
        /// Sets neither ViewKey nor Configuration, so later regeneration passes a null
        /// configuration, and a null profile leaves Profile unassigned.
        /// </summary>
        public SphygmomanometerCalibrationProfileViewModel(PressureCalibrationProfile profile)
        {
            if (profile == null) { }
            else Profile = profile;
        }


        /// <summary>
        /// Regenerates the point list without rounding it, so manual point edits are replaced.
        /// </summary>
        public override void OnSetPointNumberChanged()
        {
            if (Profile != null)
            {
                Profile.Points = Profile.AutoDivideSetPoints(this.Configuration);
            }
        }

        public override void OnSetPointChanged(SelectionChangedEventArgs e)
        {
            base.OnSetPointChanged(e);
        }

        public override void OnSetPointModeChanged()
        {
            Profile.Points = Profile.AutoDivideSetPoints(this.Configuration);            
        }

        /// <summary>
        /// Leaves the page open on any error. Points checked before a failure keep their updated
        /// SetPoint.
        /// </summary>
        public override void Save()
        {
            if (!CanSave()) return;
            UpdateProfilePoints();

            List<string> invalidPoints = new List<string>();
            foreach (var pt in Profile.Points)
            {
                double value = Double.NaN;
                bool bSucc = Double.TryParse(pt.BindingSetPoint, out value);
                // TryParse accepts the text "NaN", so the extra IsNaN check is what rejects it.
                if (!bSucc || Double.IsNaN(value))
                {
                    string strMessage = String.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), pt.BindingSetPoint);
                    ACalMessageBox.ShowError(strMessage);
                    return;
                }
                pt.SetPoint = value;
                // The range check is skipped for a null or empty range. Each value is read in the
                // range's own unit, so with a 0 to 40 kPa range the text 45 is listed as invalid.
                if ((Profile as PressureCalibrationProfile).Range != null && !(Profile as PressureCalibrationProfile).Range.IsEmpty())
                {
                    string unit = (Profile as PressureCalibrationProfile).Range.Unit.ToString();
                    if (!(Profile as PressureCalibrationProfile).Range.Contains(new Pressure(pt.SetPoint, unit)))
                        invalidPoints.Add(pt.BindingSetPoint);
                }                
            }
            // All out-of-range points are shown together, separated by commas, under the localized
            // message, and nothing is saved.
            if (invalidPoints.Count > 0)
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTLISTOUTRANGE") + Environment.NewLine + String.Join(",", invalidPoints));
            else
            {
                // The point view model is updated first so that SavePointProfile stores the values
                // just parsed.
                this.PointProfileVM.UpdateBindingSetPoint(this.Profile.Points);
                this.SavePointProfile();
                this.RaiseCloseRequest(true);
            }
        }

        public override void Cancel()
        {
            // Closes without parsing or saving any points.
            this.RaiseCloseRequest(false);
        }

        
    }
}
