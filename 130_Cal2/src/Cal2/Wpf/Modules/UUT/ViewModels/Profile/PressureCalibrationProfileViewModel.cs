/*
 * Builds and edits a pressure calibration profile for one unit under test, then validates and
 * stores its set points. The constructor derives the pressure range from the unit's lower and
 * upper input values and starts from either a fresh profile or a clone of the given one. It then
 * picks set-point count and cycles from global per-type settings and attaches the default
 * configuration for the unit type. InitNewCalibrationProfileViewModel finishes the setup: division
 * method, visibility flags and, if none exist yet, generated points. Save parses every bound set
 * point, checks each against the range, and only then saves the point profile and closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Collections.ObjectModel;
using Cal2.DomainModel.TestConfiguration;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    /// <summary>
    /// Backs the pressure profile editor view named by ViewKey; Configuration is shared by the
    /// constructor and the point-generation handlers.
    /// </summary>
    public class PressureCalibrationProfileViewModel : CalibrationProfileBaseViewModel
    {

        #region private field

        /// <summary>
        /// True when the range is bipolar, so the view can offer negative set points as well.
        /// </summary>
        private bool _IsNegRangeAndPosRangeExist;

        private ObservableCollection<CalibrationPointDivisionMethod>
            _PointDivisionMethodList;

        private bool _IsShowDivisionMethodList;

        private bool _IsTapping;

        private bool _IsShowTapped;

        #endregion

        #region Properties:字段

        public bool IsNegRangeAndPosRangeExist
        {
            get { return _IsNegRangeAndPosRangeExist; }
            set { SetPropertyValue(ref _IsNegRangeAndPosRangeExist, value); }
        }

        /// <summary>
        /// 点检定项目数据源
        /// </summary>
        public ObservableCollection<CalibrationPointDivisionMethod> PointDivisionMethodList
        {
            get
            {
                return _PointDivisionMethodList;
            }
            set
            {
                SetPropertyValue(ref _PointDivisionMethodList, value);
            }
        }

        /// <summary>
        /// 是否显示点检定项目
        /// </summary>
        public bool IsShowDivisionMethodList
        {
            get
            {
                return _IsShowDivisionMethodList;
            }
            set
            {
                SetPropertyValue(ref _IsShowDivisionMethodList, value);
            }
        }

        /// <summary>
        /// UUT配置
        /// </summary>
        UUTConfiguration Configuration { get; set; }

        public bool IsTapping
        {
            get
            {
                return _IsTapping;
            }
            set
            {
                SetPropertyValue(ref _IsTapping, value);
            }
        }

        public bool IsShowTapped
        {
            get
            {
                return _IsShowTapped;
            }
            set
            {
                SetPropertyValue(ref _IsShowTapped, value);
            }
        }


        #endregion

        #region Loaded

        /// <summary>
        /// Runs all profile setup in order: range, profile source, set-point count per unit type,
        /// bipolar adjustment, configuration, then InitNewCalibrationProfileViewModel. Set-point
        /// count must be settled before the init call, because that call may generate points from
        /// it.
        /// </summary>
        public PressureCalibrationProfileViewModel(DomainModel.UUT UUT, CalibrationProfileBase profile,
            bool isCanSave)
        {

            ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.NewPressureCalibrationProfileView";


            IsEnableSave = isCanSave;

            // Both ends use the unit's input signal unit, so Range.Unit later matches the values
            // typed into the set points.
            PressureRange UUTPressureRange = new PressureRange(new Pressure(UUT.InputSignalLRV.Value, UUT.InputSignalUnitObject.ToString()),
                                                new Pressure(UUT.InputSignalURV.Value, UUT.InputSignalUnitObject.ToString()));
            UUTConfiguration UUTConfig = null;
            // Captured before profile is replaced, because the bipolar reduction below applies to
            // every new profile but only to some existing ones.
            bool isNewProfile = profile == null;

            // A new profile gets the symmetric division method if its method has ID 0, and two
            // cycles for the atmospheric pressure sensor type.
            if (profile == null)
            {
                profile = new PressureCalibrationProfile();
                if (profile.DivisionMethod.ID == 0) profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                if (UUT.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR)
                {
                    profile.Cycles = 2;//大气压传感器–2周期
                }
            }
            else
            {
                // This repair is made on the caller's object before cloning; every later change
                // goes to the object returned by Clone.
                if (profile.DivisionMethod.ID == 0) profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                profile = profile.Clone() as CalibrationProfileBase;
            }

            (profile as PressureCalibrationProfile).NegativeSetPointNumber = 3;

            //判断当前数据项，设定初始设定点 数量
            if (UUT.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE)     //机车压力表
            {
                profile.SetPointNumber = GlobalParam.Instance.LocomotivePressureGauge.SetPointNumber;
            }
            else if (UUT.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE)   //压力表
            {
                // Dial gauge: the global count is the default, replaced by the number of generated
                // scale points when verification-level tolerance yields any.
                profile.SetPointNumber = GlobalParam.Instance.DialPressureGauge.SetPointNumber;

                //压力表校准设备参考电耳修改以后参考误差会传入，如果是参考误差这里重新生成点
                if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
                {
                    // A NaN or zero level falls back to 1.6, which becomes 0.016 after the 0.01
                    // factor passed to CalScales.
                    var toleranclevel = UUT.ToleranceLevelSelectedItem;
                    if (double.IsNaN(toleranclevel) || toleranclevel == 0)
                    {
                        toleranclevel = 1.6;
                    }
                    //读取大小
                    profile.AutoGeneratedPoints =
                        UUTPointProfileHelper.Entity.CalScales(UUT.InputSignalLRV.Value, UUT.InputSignalURV.Value,
                                                               toleranclevel * 0.01);

                    // If CalScales returns null or an empty list, SetPointNumber keeps the global
                    // value set above.
                    if (profile.AutoGeneratedPoints?.Count > 0)
                    {
                        profile.SetPointNumber = profile.AutoGeneratedPoints.Count;
                    }
                }
            }
            else if (UUT.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE)   //精密压力表
            {
                profile.SetPointNumber = GlobalParam.Instance.PrecisionPressureGauge.SetPointNumber;

                //精密压力表校准设备参考电耳修改以后参考误差会传入，如果是参考误差这里重新生成点
                if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
                {
                    var toleranclevel = UUT.ToleranceLevelSelectedItem;
                    if (double.IsNaN(toleranclevel) || toleranclevel == 0)
                    {
                        // Same scheme as the dial gauge, with a fallback of 0.16, so 0.0016
                        // reaches CalScales.
                        toleranclevel = 0.16;
                    }
                    //读取大小 这里设定千分之1.6
                    profile.AutoGeneratedPoints =
                        UUTPointProfileHelper.Entity.CalScales(UUT.InputSignalLRV.Value, UUT.InputSignalURV.Value,
                                                               toleranclevel * 0.01);

                    if (profile.AutoGeneratedPoints?.Count > 0)
                    {
                        profile.SetPointNumber = profile.AutoGeneratedPoints.Count;
                    }
                }
            }
            else if (UUT.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE) //数字
            {
                if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
                {

                    // Levels of 0.1 or more use the 0.1-accuracy settings, lower ones the
                    // 0.05-accuracy settings; cycles are changed only when the product's company
                    // setting matches one value. A NaN level compares false and takes the 0.05
                    // branch.
                    if (UUT.ToleranceLevelSelectedItem >= 0.1)
                    {
                        profile.SetPointNumber = GlobalParam.Instance.DigitalPressureGauge.ZeroPointOneAccuracySetPointNumber;

                        if (ACalProductInfo.Company == CompanyName.XMAS)
                        {
                            profile.Cycles = GlobalParam.Instance.DigitalPressureGauge.ZeroPointOneAccuracyCycles;
                        }
                    }
                    else
                    {
                        profile.SetPointNumber = GlobalParam.Instance.DigitalPressureGauge.ZeroPointZeroFiveAccuracySetPointNumber;
                        if (ACalProductInfo.Company == CompanyName.XMAS)
                        {
                            profile.Cycles = GlobalParam.Instance.DigitalPressureGauge.ZeroPointZeroFiveAccuracyCycles;
                        }
                    }
                }
                else if (UUT.SelectedToleranceType == AccuracyType.FullSpan)
                {
                    if (UUT.ToleranceFullSpan >= 0.1)
                    {
                        profile.SetPointNumber = GlobalParam.Instance.DigitalPressureGauge.ZeroPointOneAccuracySetPointNumber;
                        if (ACalProductInfo.Company == CompanyName.XMAS)
                        {
                            profile.Cycles = GlobalParam.Instance.DigitalPressureGauge.ZeroPointOneAccuracyCycles;
                        }
                    }
                    else
                    {
                        profile.SetPointNumber = GlobalParam.Instance.DigitalPressureGauge.ZeroPointZeroFiveAccuracySetPointNumber;
                        if (ACalProductInfo.Company == CompanyName.XMAS)
                        {
                            profile.Cycles = GlobalParam.Instance.DigitalPressureGauge.ZeroPointZeroFiveAccuracyCycles;
                        }
                    }
                }
            }
            else if (UUT.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_SENSOR)     //压力传感器
            {
                // Pressure sensor: same 0.1 threshold as the digital gauge, but only the set-point
                // count changes.
                if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
                {
                    if (UUT.ToleranceLevelSelectedItem >= 0.1)
                        profile.SetPointNumber = GlobalParam.Instance.PressureSensor.ZeroPointOneAccuracySetPointNumber;
                    else
                        profile.SetPointNumber = GlobalParam.Instance.PressureSensor.ZeroPointZeroFiveAccuracySetPointNumber;
                }
                else if (UUT.SelectedToleranceType == AccuracyType.FullSpan)
                {
                    if (UUT.ToleranceFullSpan >= 0.1)
                        profile.SetPointNumber = GlobalParam.Instance.PressureSensor.ZeroPointOneAccuracySetPointNumber;
                    else
                        profile.SetPointNumber = GlobalParam.Instance.PressureSensor.ZeroPointZeroFiveAccuracySetPointNumber;
                }
            }
            else if (UUT.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_SPHYGMOMANOMETER)     //血压计
            {
                profile.SetPointNumber = GlobalParam.Instance.Sphygmomanometer.SetPointNumber;
            }
            else if (UUT.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_DIGITAL_BAROMETER)       //数字气压
            {
                profile.SetPointNumber = GlobalParam.Instance.DigitalBarometer.SetPointNumber;
                // One cycle for levels of 0.1 or more, otherwise two; a NaN level also gives two
                // cycles.
                if (UUT.ToleranceLevelSelectedItem >= 0.1)
                profile.Cycles = 1;
                else
                profile.Cycles = 2;
            }
            else if (UUT.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR)       //大气压传感器
            {
                profile.SetPointNumber = GlobalParam.Instance.AtmosphericPressureSensor.SetPointNumber;
            }

            int uutTypeId = UUT.CurrentUUTType.UUTTypeID;
            // True for a fixed list of type IDs, and for two more IDs only when the tolerance type
            // is verification level or full span. It decides whether an existing profile's count
            // is reduced like a new one.
            bool isSetPointNumberReset = uutTypeId == 1001000 || uutTypeId == 100100 || uutTypeId == 100110 || uutTypeId == 100800 || uutTypeId == 1001210 || uutTypeId == 1001400
                || ((uutTypeId == 100200 || uutTypeId == 100600) && (UUT.SelectedToleranceType == AccuracyType.VerificationLevel || UUT.SelectedToleranceType == AccuracyType.FullSpan));
            // For a bipolar range the count is cut by the negative count minus one.
            // NegativeSetPointNumber was forced to 3 above, so a count of 6 becomes 6 − 3 + 1 = 4.
            if (UUTPressureRange.RangeType == PressureRangeType.Bipolar && (isNewProfile || isSetPointNumberReset))
                profile.SetPointNumber = profile.SetPointNumber - (profile as PressureCalibrationProfile).NegativeSetPointNumber + 1;
            // Configuration is always reloaded as the type's default, replacing whatever the
            // cloned profile carried.
            UUTConfig = UUTProfileDAO.GetDefaultUUTProfile(UUT.CurrentUUTType);
            profile.UUTConfiguration = UUTConfig;

            (profile as PressureCalibrationProfile).Range = UUTPressureRange;



            // The cast is assumed to succeed: both branches above produce a pressure profile from
            // a PressureCalibrationProfile source.
            InitNewCalibrationProfileViewModel(profile as PressureCalibrationProfile, profile.UUTConfiguration);

        }


        /// <summary>
        /// Sets up list and flag state for the view and assigns Profile. Points are generated only
        /// when the profile has none, so loaded points survive reopening.
        /// </summary>
        public void InitNewCalibrationProfileViewModel(PressureCalibrationProfile profile,
                                                       DomainModel.TestConfiguration.UUTConfiguration config)
        {
            // A new collection is built on every call from GetDataNew.
            PointDivisionMethodList =
                    new ObservableCollection<CalibrationPointDivisionMethod>(
                        CalibrationPointDivisionMethod.GetDataNew());

            Configuration = config;

            // With no configuration or a JJG standard, the division method is fixed to symmetric,
            // its selector is hidden, and tapping is turned on.
            if (Configuration == null || Configuration.StandardType == IndustryStandardType.JJG)
            {
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                IsShowDivisionMethodList = false;
                profile.IsTapping = true;
            }
            else
            {
                IsShowDivisionMethodList = true;
            }

            Profile = profile;


            // Generation must run after Profile is assigned, since OnSetPointModeChanged reads
            // Profile and Configuration.
            if (Profile.Points == null || !(Profile.Points.Count > 0))
                OnSetPointModeChanged();

            IsNegRangeAndPosRangeExist = profile.Range.RangeType == PressureRangeType.Bipolar;
            // IsShowTapped is set only with a configuration and only for the listed gauge and
            // regulator types; with none it keeps its previous value.
            if (Configuration != null)
            {
                //显示敲击
                IsShowTapped = config.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE || config.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE || config.UUTTypeID == UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE || config.UUTTypeID == UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE || config.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR;
            }
            // Rounding is applied to both loaded and newly generated points.
            Profile.RoundSetPoint(Profile.Points);
        }
        #endregion

        #region Loaded

        public PressureCalibrationProfileViewModel(PressureCalibrationProfile profile)
        {
            if (profile == null)
            {

                return;
            }

            Profile = profile;
        }

        #endregion

        #region Command Implement

        public override void OnSetPointNumberChanged()
        {
            // Replaces the whole point list from the current count and division method, discarding
            // manually edited values.
            if (Profile != null)
            {
                Profile.Points = Profile.AutoDivideSetPoints(Configuration);
            }
        }

        public override void OnSetPointChanged(SelectionChangedEventArgs e)
        {
            base.OnSetPointChanged(e);
        }

        public override void OnSetPointModeChanged()
        {
            // Unlike OnSetPointNumberChanged, this has no null check, so Profile must already be
            // assigned.
            Profile.Points = Profile.AutoDivideSetPoints(Configuration);
        }

        /// <summary>
        /// Validation runs in two passes over the points. A parse failure stops Save at once. Range
        /// failures are collected so that all of them are reported together.
        /// </summary>
        public override void Save()
        {
            if (!CanSave()) return;
            UpdateProfilePoints();

            List<string> output_stepRange = new List<string>(); //输出不在量程内的阶跃点
            // Each point is parsed from its bound text into SetPoint; points before a failing one
            // keep their new SetPoint even though Save aborts.
            foreach (var item in Profile.Points)
            {
                double d = double.NaN;
                // double.TryParse uses the current culture, so the decimal separator follows
                // system settings.
                if (!double.TryParse(item.BindingSetPoint, out d) || double.IsNaN(d))
                {
                    ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), item.BindingSetPoint));
                    return;
                }
                else
                {
                    item.SetPoint = d;

                    // Range checking is skipped when the range is null or empty; values are
                    // compared in the range's own unit.
                    if ((Profile as PressureCalibrationProfile).Range != null && !(Profile as PressureCalibrationProfile).Range.IsEmpty())
                    {
                        string unit = (Profile as PressureCalibrationProfile).Range.Unit.ToString();
                        if ((Profile as PressureCalibrationProfile).Range.Contains(new Pressure(item.SetPoint, unit)) == false)
                            output_stepRange.Add(item.BindingSetPoint);
                    }
                }

            }

            // Nothing is saved if any point lies outside the range; the message lists the
            // offending texts joined with commas.
            if (output_stepRange.Count > 0)
            {
                ACalMessageBox.ShowError(
           LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTLISTOUTRANGE") + System.Environment.NewLine +
           string.Join(
               ",",
               output_stepRange
               ));
                return;
            }

            // Saving runs only after every point has parsed and fit the range, and the dialog then
            // closes with a true result.
            PointProfileVM.UpdateBindingSetPoint(Profile.Points);

            SavePointProfile();

            RaiseCloseRequest(true);
        }


        /// <summary>
        /// Closes with a false result and does not write the edited clone back.
        /// </summary>
        public override void Cancel()
        {
            RaiseCloseRequest(false);
        }
        #endregion
    }
}
