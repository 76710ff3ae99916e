/*
 * Sets up a digital barometer calibration profile on top of the pressure profile view model base.
 * The constructor takes the profile the base produced, converting or cloning it into a barometer
 * profile. It then applies the global barometer set-point count, the default configuration for the
 * unit type and the range from the unit's barometer info. InitNewCalibrationProfileViewModel then
 * sets the division options and generates points when none exist, and later regeneration reads the
 * stored Configuration.
 */
using Cal2.Core.Services;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    public class DigitalBarometerCalibrationProfileViewModel : PressureCalibrationProfileViewModel
    {
        /// <summary>
        /// 准备在UUT分配表格之后转换为压力表，暂时请勿使用
        /// </summary>
        /// <param name="UUT"></param>
        /// <param name="profile"></param>
        /// <param name="isCanSave"></param>
        public DigitalBarometerCalibrationProfileViewModel(Cal2.DomainModel.UUT UUT, CalibrationProfileBase profile, bool isCanSave)
            : base(UUT, profile, isCanSave)
        {
            // This local variable hides the inherited property; the converted profile becomes the
            // view model's Profile only when InitNewCalibrationProfileViewModel assigns it.
            DigitalBarometerCalibrationProfile Profile = base.Profile as DigitalBarometerCalibrationProfile;
            DigitalBarometerInfo info = UUTBaseInfo.CreateInstance(UUT) as DigitalBarometerInfo;
            if (Profile == null)
            {
                Profile = new DigitalBarometerCalibrationProfile(base.Profile);

                if (Profile.DivisionMethod.ID == 0) Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }
            else
            {
                Profile = Profile.Clone() as DigitalBarometerCalibrationProfile;
            }
            Profile.SetPointNumber = GlobalParam.Instance.DigitalBarometer.SetPointNumber;

            #region 标准器配置
            var config = UUTProfileDAO.GetDefaultUUTProfile(UUT.CurrentUUTType);
            Profile.UUTConfiguration = config;
            #endregion
            // The range comes from the barometer info created from the unit, not from the profile
            // passed in.
            Profile.Range = info.Range;
            InitNewCalibrationProfileViewModel(Profile);
        }

        public void InitNewCalibrationProfileViewModel(PressureCalibrationProfile profile)
        {
            PointDivisionMethodList = new ObservableCollection<CalibrationPointDivisionMethod>(CalibrationPointDivisionMethod.GetDataNew());

            Configuration = profile.UUTConfiguration;
            // A missing configuration or a JJG standard forces Symmetric division and hides the
            // choice; other standards keep whatever division the profile already has, including an
            // ID of 0.
            if (Configuration == null || Configuration.StandardType == MetrologyBase.IndustryStandardType.JJG)
            {
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                IsShowDivisionMethodList = false;
            }
            else
            {
                IsShowDivisionMethodList = true;
            }
            Profile = profile;
            if (Profile.Points == null || !(Profile.Points.Count > 0)) OnSetPointModeChanged(); //此分支用于解决：当校准点数为1时，点确定按钮无效的bug
        }

        private UUTConfiguration Configuration
        {
            get;
            set;
        }

        /// <summary>
        /// Unlike OnSetPointModeChanged, this uses the AutoDivideSetPoints overload without
        /// Configuration and does not renumber the points.
        /// </summary>
        public override void OnSetPointNumberChanged()
        {
            if (Profile != null)
            {
                var profile = Profile as DigitalBarometerCalibrationProfile;
                profile.Points = profile.AutoDivideSetPoints();
            }
        }

        public override void OnSetPointModeChanged()
        {
            if (Profile != null)
            {
                var profile = Profile as DigitalBarometerCalibrationProfile;
                if(profile !=null)
                {
                    profile.Points = profile.AutoDivideSetPoints(Configuration);
                }
                else
                {
                    // For a profile that is not a barometer profile, points are sorted from
                    // highest to lowest set point, for example 100, 50, 0, and are then sequenced
                    // before being assigned.
                    var points = Profile.AutoDivideSetPoints(Configuration);
                    ObservableCollection<CalibrationPointInfo> tmPoints = new ObservableCollection<CalibrationPointInfo>(points.OrderByDescending((CalibrationPointInfo p) => p.SetPoint));
                    SequencingService.SetCollectionSequence(tmPoints);
                    Profile.Points = tmPoints;
                }
            }
        }
    }
}
