/*
 * Builds the editing state for an atmospheric pressure sensor calibration profile. The constructor
 * adapts or clones the incoming profile, then sets its set-point count from global parameters, the
 * default configuration for the UUT's type and a pressure range built from the UUT's input limits,
 * and hands it to InitNewCalibrationProfileViewModel. That method decides whether the
 * division-method list is shown and generates points when the profile has none. The two overrides
 * regenerate Points when the set-point count or mode changes, and the mode handler reads the
 * Configuration stored during initialisation, so initialisation must run first.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using System;
using System.Linq;

namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    /// <summary>
    /// 大气压传感器校准表征试图模型
    /// </summary>
    public class AtmosphericPressureSensorCalibrationProfileViewModel : PressureCalibrationProfileViewModel {

        /// <summary>
        /// Assigned only in InitNewCalibrationProfileViewModel from the profile's UUTConfiguration,
        /// and passed to point division by OnSetPointModeChanged.
        /// </summary>
        private UUTConfiguration Configuration { get; set; }

        /// <summary>
        /// 大气压传感器校准表征试图模型构造函数
        /// </summary>
        /// <param name="UUT"></param>
        /// <param name="profile">校准表征</param>
        /// <param name="isCanSave">是否可保存</param>
        public AtmosphericPressureSensorCalibrationProfileViewModel(DomainModel.UUT UUT, DomainModel.Calibration.Profiles.CalibrationProfileBase profile, bool isCanSave)
            : base(UUT, profile, isCanSave) {
            // Profile here is whatever the base constructor stored; the cast gives null for any
            // other profile type, which selects the conversion branch below.
            var p = Profile as AtmosphericPressureSensorCalibrationProfile;
            // Both ends use the UUT's input unit string; reading .Value throws if the UUT's lower
            // or upper input value is null.
            MetrologyBase.PressureRange range = new MetrologyBase.PressureRange(new MetrologyBase.Pressure(UUT.InputSignalLRV.Value, UUT.InputSignalUnitObject.ToString()),
                new MetrologyBase.Pressure(UUT.InputSignalURV.Value, UUT.InputSignalUnitObject.ToString()));
            if (p == null) {
                p = new AtmosphericPressureSensorCalibrationProfile(Profile);
                var m = p.DivisionMethod;
                // An ID of 0 means no division method was chosen, so a converted profile defaults
                // to symmetric division.
                if (p.DivisionMethod.ID == 0)
                    p.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            } else {
                // An existing atmospheric profile is replaced by its Clone() result rather than
                // edited in place.
                p = p.Clone() as AtmosphericPressureSensorCalibrationProfile;
            }
            // The set-point count always comes from global parameters, whatever the incoming
            // profile held.
            p.SetPointNumber = GlobalParam.Instance.AtmosphericPressureSensor.SetPointNumber;
            UUTConfiguration config = DataAccess.Config.UUTProfileDAO.GetDefaultUUTProfile(UUT.CurrentUUTType);
            p.UUTConfiguration = config;
            p.Range = range;
            // Called last because it may generate points, which depend on the range, set-point
            // count and configuration assigned above.
            InitNewCalibrationProfileViewModel(p);
        }

        /// <summary>
        /// 初始化大气压传感器表征视图模型
        /// </summary>
        /// <param name="profile"></param>
        public void InitNewCalibrationProfileViewModel(PressureCalibrationProfile profile) {
            PointDivisionMethodList = new System.Collections.ObjectModel.ObservableCollection<DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod>(DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.GetDataNew());
            Configuration = profile.UUTConfiguration;
            // With no configuration or a JJG standard, division is forced to symmetric and the
            // selector is hidden; other standards let the user choose.
            if (Configuration == null || Configuration.StandardType == MetrologyBase.IndustryStandardType.JJG) {
                profile.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                IsShowDivisionMethodList = false;
            } else {
                IsShowDivisionMethodList = true;
            }
            this.Profile = profile;
            // Points are generated only for a null or empty list, so a profile that already has
            // points keeps them.
            if (Profile.Points == null || !(Profile.Points.Count > 0))
                OnSetPointModeChanged();
        }

        /// <summary>
        /// 校准点更改命令
        /// </summary>
        public override void OnSetPointNumberChanged() {
            if (Profile != null) {
                var p = Profile as AtmosphericPressureSensorCalibrationProfile;
                // Unlike the mode handler, this calls AutoDivideSetPoints without the stored
                // Configuration.
                p.Points = p.AutoDivideSetPoints();
            }
        }

        /// <summary>
        /// 校准点模式更改后
        /// </summary>
        public override void OnSetPointModeChanged() {
            if (Profile != null) {
                var p = Profile as AtmosphericPressureSensorCalibrationProfile;
                if (p != null) {
                    p.Points = p.AutoDivideSetPoints(Configuration);
                } else {
                    // For other profile types, points are divided, reordered from highest set
                    // point to lowest, and then passed to SequencingService before being stored.
                    var points = Profile.AutoDivideSetPoints(Configuration);
                    points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>(points.OrderByDescending(p1 => p1.SetPoint));
                    Cal2.Core.Services.SequencingService.SetCollectionSequence<CalibrationPointInfo>(points);
                    Profile.Points = points;
                }
            }
        }
    }
}
