/*
 * Holds the editable settings of a pressure transmitter calibration profile for one test
 * configuration. The constructor makes sure a profile exists. InitializeCurrentViewModelData then
 * builds one HART entry per transmitter under test and fills the profile from one of three
 * sources: the profile of a continued record, the calibration INI file on top of existing profile
 * data, or configuration defaults followed by the INI file. Set-point edits on compound, symmetric
 * ranges copy the removed value to its mirrored point. The three dialog commands write their
 * results back to the inherited Profile only when the dialog returns true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.Windows.Mvvm;
using System.Linq.Expressions;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.MetrologyBase;
using Cal2.DataAccess;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.Modules.PressureTestConfiguration.Controls;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Util;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    /// <summary>
    /// Most members read or replace the inherited Profile and TestConfiguration. Casts to
    /// PressureCalibrationProfile assume that the profile is a pressure profile, and the
    /// constructor's default profile is one.
    /// </summary>
    public class PressureTransmitterProfileViewModel : ProfileInfoBaseViewModel
    {
        /// <summary>
        /// Backing field for IsLinearChecked. The constructor sets it to true on every new
        /// instance, so a fresh view model always starts with linearity checked.
        /// </summary>
        private bool _IsLinearChecked;

        /// <summary>
        /// 是否线性度
        /// </summary>
        public bool IsLinearChecked
        {
            get { return _IsLinearChecked; }
            set { this.SetPropertyValue(ref _IsLinearChecked, value, () => IsLinearChecked); }
        }

        /// <summary>
        /// Holds the full list of HART process items. InitializeCurrentViewModelData replaces it on
        /// every run with the list from HART.GetHARTProcessTypeItems.
        /// </summary>
        private ObservableCollection<Cal2.DomainModel.HART> _HARTList;

        /// <summary>
        /// HARTList
        /// </summary>
        public ObservableCollection<Cal2.DomainModel.HART> HARTList
        {
            get { return _HARTList; }
            set { this.SetPropertyValue(ref _HARTList, value, () => HARTList); }
        }

        /// <summary>
        /// Holds one entry per pressure transmitter among the UUTs, in UUT order.
        /// InitializeCurrentViewModelData swaps in a new collection instead of clearing this one,
        /// so bindings see a property change and not item removals.
        /// </summary>
        private ObservableCollection<HARTProcessItem> _DUTHARTList = new ObservableCollection<HARTProcessItem>();

        /// <summary>
        /// DUTHARTList
        /// </summary>
        public ObservableCollection<HARTProcessItem> DUTHARTList
        {
            get { return _DUTHARTList; }
            set { this.SetPropertyValue(ref _DUTHARTList, value, () => DUTHARTList); }
        }

        /// <summary>
        /// Becomes true once any transmitter in the loop has HART type ID 10030020. Every
        /// initialization run resets it to false first.
        /// </summary>
        private bool _IsHaveHART = false;

        /// <summary>
        /// 是否有通讯模块
        /// </summary>
        public bool IsHaveHART
        {
            get { return _IsHaveHART; }
            set { this.SetPropertyValue(ref _IsHaveHART, value, () => IsHaveHART); }
        }

        /// <summary>
        /// Becomes true once any transmitter has type ID 10030010. It is reset to false at the
        /// start of each initialization run.
        /// </summary>
        private bool _IsHaveGeneralTransmitter = false;

        /// <summary>
        /// 是否有一般变送器
        /// </summary>
        public bool IsHaveGeneralTransmitter
        {
            get { return _IsHaveGeneralTransmitter; }
            set { this.SetPropertyValue(ref _IsHaveGeneralTransmitter, value, () => IsHaveGeneralTransmitter); }
        }

        /// <summary>
        /// Field initializers run before the base constructor, so this copies the global setting
        /// once, when the view model is created. Later changes to GlobalParam are not picked up.
        /// </summary>
        private bool _IsAutomatic = GlobalParam.Instance.IsStableByPressureController;

        /// <summary>
        /// 自动
        /// </summary>
        public bool IsAutomatic
        {
            get { return _IsAutomatic; }
            set { this.SetPropertyValue(ref _IsAutomatic, value, () => IsAutomatic); }
        }

        /// <summary>
        /// This is also a snapshot taken at construction. Initialization reads it to decide whether
        /// IsReferenceJudgeStable comes from the INI file or is forced to true.
        /// </summary>
        private bool _CanPressureControllerGetStable = GlobalParam.Instance.CanPressureControllerGetStable;

        /// <summary>
        /// 是否可由压力静压源给出稳定判断
        /// </summary>
        public bool CanPressureControllerGetStable
        {
            get { return _CanPressureControllerGetStable; }
            set { this.SetPropertyValue(ref _CanPressureControllerGetStable, value, () => CanPressureControllerGetStable); }
        }

        /// <summary>
        /// 设定点标题
        /// </summary>
        public string SetPointTitle
        {
            get
            {
                // The localized set-point label is joined with the unit name of the profile's
                // range. For a range in kPa, the title becomes "<label> (kPa)". This getter needs
                // a pressure profile whose Range and Unit are set.
                string unit = (this.Profile as PressureCalibrationProfile).Range.Unit.Name;
                return string.Format("{0} ({1})", LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINT"), unit);
            }
        }

        /// <summary>
        /// Filled once in the constructor. The same list is passed to the power-supply selection
        /// dialog as its choices.
        /// </summary>
        private List<PressureTransmitterSupplyType> _SupplyTypeList;

        /// <summary>
        /// 电源类型列表
        /// </summary>
        public List<PressureTransmitterSupplyType> SupplyTypeList
        {
            get { return _SupplyTypeList; }
            set { this.SetPropertyValue(ref _SupplyTypeList, value, () => SupplyTypeList); }
        }  

        /// <summary>
        /// Bound to the UI and created in the constructor. It opens the power-supply selection
        /// dialog through EditPressureTransimitterPowerSupplyType.
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand EditPressureTransimitterPowerSupplyTypeCommand { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PressureTransmitterProfileViewModel"/> class.
        /// </summary>
        public PressureTransmitterProfileViewModel(TestProgramConfiguration testConfiguration)
            : base(testConfiguration)
        {
            // The command is created before any profile work, so it exists even while Profile is
            // still being set up below.
            this.EditPressureTransimitterPowerSupplyTypeCommand = new DelegateCommand(this.EditPressureTransimitterPowerSupplyType);

            // The supply-type list is loaded before the profile is built, so it is ready when the
            // power-supply dialog opens later.
            this.SupplyTypeList = PressureTransmitterSupplyType.GetNewSupplyType();
            // The base constructor may already have supplied a profile from the test
            // configuration. A default profile is built only when it did not.
            if (this.Profile == null)
            {
                // Default profile: an empty range, symmetric division, the set-point count used
                // for 0.1 accuracy, two negative set points and one cycle.
                // InitializeCurrentViewModelData may later change the count and the range.
                PressureCalibrationProfile profile = new PressureCalibrationProfile();
                profile.Range = PressureRange.Empty;
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                profile.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber;
                profile.NegativeSetPointNumber = 2;
                profile.Cycles = 1;

                // Environment readings are loaded into the new profile before the date and
                // verifier are stamped on it.
                GlobalDAO.GetEnvironmentInfo(profile);
                profile.CalibrationDate = DateTime.Now;
                // The verifier is the full name of the user who is logged in when the view model
                // is created.
                profile.Verifier = GlobalParam.Instance.LoginUser.FullName;

                // Assigning through the Profile property, not a field, lets the base class handle
                // the new profile in the same way as one passed in.
                this.Profile = profile;
            }

            // This runs after the profile is settled, so it applies to new and existing profiles
            // alike.
            this.IsLinearChecked = true;
        }
        /// <summary>
        /// 初始化当前ViewModel数据,主要是跟CalibrationProfile相关的
        /// </summary>
        internal override void InitializeCurrentViewModelData()
        {
            //如果是JJG标准,只支持对称的点设定方式
            if (this.TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
            {
                // With the set-point mode hidden, the user cannot switch away from symmetric
                // division. The config branch further down skips reading DivisionMethodID for JJG
                // for the same reason.
                this.IsSetPointModeVisible = false;
                this.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }

            ///获取HART模块初始数据
            HARTList = HART.GetHARTProcessTypeItems();

            // Both flags and DUTHARTList are reset before the loop, so calling this method again
            // rebuilds them from the current UUTs and does not add to the old values.
            IsHaveHART = false;

            IsHaveGeneralTransmitter = false;

            DUTHARTList = new ObservableCollection<HARTProcessItem>();


            // With no UUTs, none of the code below runs. The HART list stays empty and the profile
            // is neither loaded nor rounded.
            if (this.TestConfiguration.UUTObjects != null && this.TestConfiguration.UUTObjects.Count > 0)
            {
                //HART模块类型
                for (int i = 0; i < this.TestConfiguration.UUTObjects.Count; i++)
                {
                    // UUTs that are not pressure transmitters get no HART entry. As a result,
                    // DUTHARTList can be shorter than UUTObjects.
                    PressureTransmitterInfo transmitter = this.TestConfiguration.UUTObjects[i] as PressureTransmitterInfo;
                    if (transmitter == null)
                    { continue; }

                    // An ID of 10030010 only raises IsHaveGeneralTransmitter. It does not change
                    // this UUT's HART entry.
                    if (transmitter.TransmitterType.UUTTypeID == 10030010)
                        IsHaveGeneralTransmitter = true;

                    HARTProcessItem hirProcessItem = new HARTProcessItem();
                    // The display name uses the original UUT index, not the position in
                    // DUTHARTList. If UUT 0 is skipped and UUT 1 is a transmitter, the first entry
                    // is named "<UUT label>2".
                    hirProcessItem.DUTName = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_UUT") + (i + 1).ToString();
                    // Only an ID of 10030020 marks the entry as HART. IsHaveHART is raised from
                    // this flag after the entry is added.
                    hirProcessItem.IsHART = transmitter.TransmitterType.UUTTypeID == 10030020;


                    // The transmitter's stored HART process item becomes the entry's initial
                    // selection, so earlier choices appear again in the list.
                    hirProcessItem.SelectedItem = (this.TestConfiguration.UUTObjects[i] as PressureTransmitterInfo).HARTProcessItem;

                    this.DUTHARTList.Add(hirProcessItem);

                    if (hirProcessItem.IsHART)
                        IsHaveHART = true;
                };

                // Only the first UUT drives the profile settings below. If it is not a pressure
                // transmitter, the method returns here, and the HART list built above is kept.
                var uutObject = this.TestConfiguration.UUTObjects[0] as PressureTransmitterInfo;
                //注意！
                //先不考虑混合类型的！
                if (uutObject == null)
                    return;

                // If Profile is not a pressure profile, the method also returns before loading or
                // rounding anything.
                var profileData = this.Profile as PressureCalibrationProfile;
                if (profileData == null)
                    return;

                // In the continued-record case, no INI values are read. profileData now points to
                // the configuration's profile, while this.Profile itself is not replaced; only the
                // rounding step below uses the points from profileData.
                if (this.TestConfiguration.CalibrationRecords != null)//如果TestConfig里面有record信息，说明是续表，续表的话设置页面的数据根据record里面的数据来
                    profileData = this.TestConfiguration.Profile as PressureCalibrationProfile;
                else if (this.TestConfiguration.UUTObjects != null && this.TestConfiguration.UUTObjects.Count > 0
                    && this.TestConfiguration.UUTObjects[0].UUT.CalProfileData != null
                    && !profileData.Range.IsEmpty())//兼容PSY6.x的配置文件
                {
                    // This branch runs for a new test whose first UUT carries its own calibration
                    // profile data and whose current profile range is not empty. The INI file then
                    // overlays the process, stability, business-type, environment and power-supply
                    // settings. Range and set-point count are left as they are.
                    string iniValue = string.Empty;
                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "CalibritionProcessParam", "OverPressure");
                    // Boolean keys are true only when the value is exactly "1". Any other
                    // non-empty text sets false, and a missing or empty key leaves the existing
                    // value.
                    if (!string.IsNullOrEmpty(iniValue))
                        profileData.IsOverPressure = (iniValue == "1" ? true : false);

                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "CalibritionProcessParam", "Exercise");
                    if (!string.IsNullOrEmpty(iniValue))
                        profileData.EnableExercise = (iniValue == "1" ? true : false);

                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "CalibritionProcessParam", "ExerciseCount");
                    if (!string.IsNullOrEmpty(iniValue))
                    {
                        // A value that does not parse as an int leaves ExerciseCount unchanged. It
                        // does not reset it to a default.
                        int newValue; ;
                        if (int.TryParse(iniValue, out newValue))
                            profileData.ExerciseCount = newValue;
                    }

                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "CalibritionProcessParam", "OverDuration");
                    if (!string.IsNullOrEmpty(iniValue))
                    {
                        // For doubles, a failed conversion also leaves the current value. Only a
                        // missing or empty key triggers the default, and this key has no default
                        // at all.
                        double newValue = double.NaN;
                        if (DataConverter.ICStringToDouble(iniValue, out newValue))
                            profileData.OverDuration = newValue;
                    }

                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "CalibritionProcessParam", "OverPercent");
                    if (!string.IsNullOrEmpty(iniValue))
                    {
                        double newValue = double.NaN;
                        if (DataConverter.ICStringToDouble(iniValue, out newValue))
                            profileData.OverPercent = newValue;
                    }

                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "CalibritionProcessParam", "IsDefaultDescEqualAsc");
                    if (!string.IsNullOrEmpty(iniValue))
                        profileData.IsDefaultDescEqualAsc = (iniValue == "1" ? true : false);

                    // When the pressure controller can judge stability, the INI flag decides and a
                    // missing key means false. When it cannot, reference-based judging is forced
                    // on whatever the file says.
                    if (this.CanPressureControllerGetStable)
                    {
                        iniValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                        "JudgeStable", "IsReferenceJudgeStable");
                        if (!string.IsNullOrEmpty(iniValue))
                        {
                            profileData.IsReferenceJudgeStable = (iniValue == "1" ? true : false);
                        }
                        else
                        {
                            profileData.IsReferenceJudgeStable = false;
                        }
                    }
                    else
                    {
                        profileData.IsReferenceJudgeStable = true;
                    }

                    // The stability keys that follow have fixed fallbacks used only when the key
                    // is missing or empty: 0.025, 1, false, 0.025, 9 and 3 in order.
                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "JudgeStable", "StabilityParameter");
                    if (!string.IsNullOrEmpty(iniValue))
                    {
                        double newValue = double.NaN;
                        if (DataConverter.ICStringToDouble(iniValue, out newValue))
                            profileData.StabilityParameter = newValue;
                    }
                    else
                    {
                        // This default applies only when the key is absent. A value that is
                        // present but unparsable keeps whatever StabilityParameter the profile
                        // already had.
                        profileData.StabilityParameter = 0.025;
                    }


                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "JudgeStable", "AllowDeviationParameter");
                    if (!string.IsNullOrEmpty(iniValue))
                    {
                        double newValue = double.NaN;
                        if (DataConverter.ICStringToDouble(iniValue, out newValue))
                            profileData.AllowDeviationParameter = newValue;
                    }
                    else
                    {
                        profileData.AllowDeviationParameter = 1;
                    }

                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "JudgeStable", "IsEnableNegativeAllowDeviationParameter");
                    // When the key is absent, this flag is explicitly false, so a negative
                    // deviation limit is off unless the file turns it on.
                    if (!string.IsNullOrEmpty(iniValue))
                        profileData.IsEnableNegativeAllowDeviationParameter = (iniValue == "1" ? true : false);
                    else
                        profileData.IsEnableNegativeAllowDeviationParameter = false;

                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "JudgeStable", "NegativeAllowDeviationParameter");
                    if (!string.IsNullOrEmpty(iniValue))
                    {
                        double newValue = double.NaN;
                        if (DataConverter.ICStringToDouble(iniValue, out newValue))
                            profileData.NegativeAllowDeviationParameter = newValue;
                    }
                    else
                    {
                        profileData.NegativeAllowDeviationParameter = 0.025;
                    }

                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "JudgeStable", "LimitDataSize");
                    if (!string.IsNullOrEmpty(iniValue))
                    {
                        int newValue;
                        if (int.TryParse(iniValue, out newValue))
                            profileData.LimitDataSize = newValue;
                    }
                    else
                    {
                        // With no key, the stability check is limited to 9 readings. The next key
                        // defaults to 3 in the same way.
                        profileData.LimitDataSize = 9;
                    }

                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "JudgeStable", "LimitCollectionTime");
                    if (!string.IsNullOrEmpty(iniValue))
                    {
                        int newValue;
                        if (int.TryParse(iniValue, out newValue))
                            profileData.LimitCollectionTime = newValue;
                    }
                    else
                    {
                        profileData.LimitCollectionTime = 3;
                    }

                    // Altitude-correction keys are read only in this branch, not in the
                    // config-defaults branch. None of these five keys has a fallback, so a missing
                    // key keeps the profile's value.
                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "AltitudeCorrection", "IsEnableAltitudeCorrection");
                    if (!string.IsNullOrEmpty(iniValue))
                        profileData.IsEnableAltitudeCorrection = (iniValue == "1" ? true : false);

                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "AltitudeCorrection", "IsGasMediume");
                    if (!string.IsNullOrEmpty(iniValue))
                        profileData.IsGasMediume = (iniValue == "1" ? true : false);

                    iniValue = INIFile.ReadINIValue(
                Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                "AltitudeCorrection", "DeltaH");
                    if (!string.IsNullOrEmpty(iniValue))
                    {
                        double newValue = double.NaN;
                        if (DataConverter.ICStringToDouble(iniValue, out newValue))
                            profileData.DeltaH = newValue;
                    }

                    iniValue = INIFile.ReadINIValue(
                Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                "AltitudeCorrection", "GravityAcceleration");
                    if (!string.IsNullOrEmpty(iniValue))
                    {
                        double newValue = double.NaN;
                        if (DataConverter.ICStringToDouble(iniValue, out newValue))
                            profileData.GravityAcceleration = newValue;
                    }

                    iniValue = INIFile.ReadINIValue(
                Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                "AltitudeCorrection", "MediumDensity");
                    if (!string.IsNullOrEmpty(iniValue))
                    {
                        double newValue = double.NaN;
                        if (DataConverter.ICStringToDouble(iniValue, out newValue))
                            profileData.MediumDensity = newValue;
                    }

                    iniValue = INIFile.ReadINIValue(
                Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                "AltitudeCorrection", "RelativeMolecularMass");
                    if (!string.IsNullOrEmpty(iniValue))
                    {
                        int newValue;
                        if (int.TryParse(iniValue, out newValue))
                            profileData.RelativeMolecularMass = newValue;
                    }

                    #region 业务类型
                    // Business type is chosen in order: a non-zero integer from the INI file, then
                    // the configuration's BusinessTypeID, then Verification. An INI value of "0"
                    // or text that is not a number falls through to the next source.
                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "BusinessType", "Type");
                    // This is the out target of TryParse. The != 0 test in the condition below
                    // treats zero the same as a missing key.
                    int businessTypeID = 0;
                    if (!string.IsNullOrEmpty(iniValue)
                        && int.TryParse(iniValue, out businessTypeID)
                        && businessTypeID != 0)
                    {
                        this.BusinessType = BusinessType.Parse(businessTypeID);
                    }
                    else if (this.TestConfiguration.Configuration != null
                        && this.TestConfiguration.Configuration.BusinessTypeID.HasValue)
                    {

                        this.BusinessType = BusinessType.Parse(this.TestConfiguration.Configuration.BusinessTypeID.Value);
                    }
                    else
                    {
                        this.BusinessType = BusinessType.Verification;
                    }

                    // If BusinessTypeList is null, the ?. yields null and null == false is false,
                    // so the chosen type stands. If the list lacks the type, the first entry is
                    // used, or the default value if the list is empty.
                    if (this.BusinessTypeList?.Contains(this.BusinessType) == false)
                    {
                        this.BusinessType = this.BusinessTypeList.FirstOrDefault();
                    }
                    #endregion

                    #region 环境参数
                    // The environment alarm bounds have fallbacks used only for missing keys:
                    // atmosphere 50 to 110, humidity 0 to 85 and temperature 19 to 21. A key that
                    // is present but unparsable keeps the old bound.
                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm");
                    if (!string.IsNullOrEmpty(iniValue))
                        profileData.IsEnableEnvironmentInfoOverRangeAlarm = (iniValue == "1" ? true : false);

                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower");
                    if (!string.IsNullOrEmpty(iniValue))
                    {
                        double newValue = double.NaN;
                        if (DataConverter.ICStringToDouble(iniValue, out newValue))
                            profileData.AtmosphereAlarmLower = newValue;
                    }
                    else
                    {
                        profileData.AtmosphereAlarmLower = 50;
                    }

                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper");
                    if (!string.IsNullOrEmpty(iniValue))
                    {
                        double newValue = double.NaN;
                        if (DataConverter.ICStringToDouble(iniValue, out newValue))
                            profileData.AtmosphereAlarmUpper = newValue;
                    }
                    else
                    {
                        profileData.AtmosphereAlarmUpper = 110;
                    }

                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "EnvironmentOverRangeAlarm", "HumidityAlarmLower");
                    if (!string.IsNullOrEmpty(iniValue))
                    {
                        double newValue = double.NaN;
                        if (DataConverter.ICStringToDouble(iniValue, out newValue))
                            profileData.HumidityAlarmLower = newValue;
                    }
                    else
                    {
                        profileData.HumidityAlarmLower = 0;
                    }

                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "EnvironmentOverRangeAlarm", "HumidityAlarmUpper");
                    if (!string.IsNullOrEmpty(iniValue))
                    {
                        double newValue = double.NaN;
                        if (DataConverter.ICStringToDouble(iniValue, out newValue))
                            profileData.HumidityAlarmUpper = newValue;
                    }
                    else
                    {
                        profileData.HumidityAlarmUpper = 85;
                    }

                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "EnvironmentOverRangeAlarm", "TemperatureAlarmLower");
                    if (!string.IsNullOrEmpty(iniValue))
                    {
                        double newValue = double.NaN;
                        if (DataConverter.ICStringToDouble(iniValue, out newValue))
                            profileData.TemperatureAlarmLower = newValue;
                    }
                    else
                    {
                        profileData.TemperatureAlarmLower = 19;
                    }

                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper");
                    if (!string.IsNullOrEmpty(iniValue))
                    {
                        double newValue = double.NaN;
                        if (DataConverter.ICStringToDouble(iniValue, out newValue))
                            profileData.TemperatureAlarmUpper = newValue;
                    }
                    else
                    {
                        profileData.TemperatureAlarmUpper = 21;
                    }

                    // Power-supply settings apply only when the profile is the
                    // transmitter-specific subtype. Other pressure profiles skip this block.
                    var profileData2 = profileData as PressureTransmitterCalibrationProfile;
                    if (profileData2 != null)
                    {
                        iniValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                        "PowerSupply", "PowerSupplyType");
                        int supplyType = 0;
                        // The supply type is reset to manual before the INI is consulted, so a
                        // missing, non-numeric or small value always ends as manual. For example,
                        // "12" fails the > 40 test and stays manual, and so does an ID that Parse
                        // cannot match.
                        profileData2.PowerSupplyType = PressureTransmitterSupplyType.ManualPowerSupply;
                        if (!string.IsNullOrEmpty(iniValue)
                            && int.TryParse(iniValue, out supplyType) && supplyType>40 )
                        {
                            var selectedType=PressureTransmitterSupplyType.Parse(supplyType);
                            if(selectedType!=null)
                            {
                                profileData2.PowerSupplyType = selectedType;
                            }
                        }

                        iniValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                        "PowerSupply", "PowerSupplyValue");
                        // The supply value is reset to 24 first. It is replaced only when the INI
                        // value converts to a double.
                        profileData2.PowerSupplyValue= 24;
                        if (!string.IsNullOrEmpty(iniValue))
                        {
                            double newValue = double.NaN;
                            if (DataConverter.ICStringToDouble(iniValue, out newValue))
                                profileData2.PowerSupplyValue = newValue;
                        }
                    }
                    #endregion
                }
                else
                {//使用config中的配置
                    //1.点个数
                    if (uutObject.Accuracy.FSPercent >= 0.2)
                    {
                        // At an accuracy of 0.2 %FS or worse (for example 0.25), the 0.2-accuracy
                        // count is used. For 0.1 or anything below 0.2, the 0.1-accuracy count is
                        // used. This overrides any count already in the profile.
                        profileData.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointTwoAccuracySetPointNumber;
                    }
                    else
                    {
                        profileData.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber;
                    }

                    //设定点划分方式
                    string iniValue = string.Empty;
                    // For JJG, symmetric division was already forced at the top of the method, so
                    // the INI division setting is not read. For other standards, a present value
                    // is parsed as an integer ID.
                    if (this.TestConfiguration.Configuration.StandardType != IndustryStandardType.JJG)
                    {
                        iniValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                        "SetPoint", "DivisionMethodID");
                        if (!string.IsNullOrEmpty(iniValue))
                            profileData.DivisionMethod = CalibrationPointDivisionMethod.Parse(int.Parse(iniValue));
                    }

                    // From here the branch repeats the same process, stability, environment,
                    // business-type and power-supply keys and defaults as the branch above. It
                    // does not read the altitude-correction keys.
                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "CalibritionProcessParam", "OverPressure");
                    if (!string.IsNullOrEmpty(iniValue))
                        profileData.IsOverPressure = (iniValue == "1" ? true : false);

                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "CalibritionProcessParam", "Exercise");
                    if (!string.IsNullOrEmpty(iniValue))
                        profileData.EnableExercise = (iniValue == "1" ? true : false);

                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "CalibritionProcessParam", "ExerciseCount");
                    if (!string.IsNullOrEmpty(iniValue))
                    {
                        int newValue; ;
                        if (int.TryParse(iniValue, out newValue))
                            profileData.ExerciseCount = newValue;
                    }

                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "CalibritionProcessParam", "OverDuration");
                    if (!string.IsNullOrEmpty(iniValue))
                    {
                        double newValue = double.NaN;
                        if (DataConverter.ICStringToDouble(iniValue, out newValue))
                            profileData.OverDuration = newValue;
                    }

                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "CalibritionProcessParam", "OverPercent");
                    if (!string.IsNullOrEmpty(iniValue))
                    {
                        double newValue = double.NaN;
                        if (DataConverter.ICStringToDouble(iniValue, out newValue))
                            profileData.OverPercent = newValue;
                    }

                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "CalibritionProcessParam", "IsDefaultDescEqualAsc");
                    if (!string.IsNullOrEmpty(iniValue))
                        profileData.IsDefaultDescEqualAsc = (iniValue == "1" ? true : false);

                    // This uses the same stability rule as the other branch: the INI value counts
                    // only when the controller can judge stability, and otherwise reference
                    // judging is forced to true.
                    if (this.CanPressureControllerGetStable)
                    {
                        iniValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                        "JudgeStable", "IsReferenceJudgeStable");
                        if (!string.IsNullOrEmpty(iniValue))
                        {
                            profileData.IsReferenceJudgeStable = (iniValue == "1" ? true : false);
                        }
                        else
                        {
                            profileData.IsReferenceJudgeStable = false;
                        }
                    }
                    else
                    {
                        profileData.IsReferenceJudgeStable = true;
                    }


                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "JudgeStable", "StabilityParameter");
                    if (!string.IsNullOrEmpty(iniValue))
                    {
                        double newValue = double.NaN;
                        if (DataConverter.ICStringToDouble(iniValue, out newValue))
                            profileData.StabilityParameter = newValue;
                    }
                    else
                    {
                        profileData.StabilityParameter = 0.025;
                    }


                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "JudgeStable", "AllowDeviationParameter");
                    if (!string.IsNullOrEmpty(iniValue))
                    {
                        double newValue = double.NaN;
                        if (DataConverter.ICStringToDouble(iniValue, out newValue))
                            profileData.AllowDeviationParameter = newValue;
                    }
                    else
                    {
                        profileData.AllowDeviationParameter = 1;
                    }

                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "JudgeStable", "IsEnableNegativeAllowDeviationParameter");
                    if (!string.IsNullOrEmpty(iniValue))
                        profileData.IsEnableNegativeAllowDeviationParameter = (iniValue == "1" ? true : false);
                    else
                        profileData.IsEnableNegativeAllowDeviationParameter = false;

                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "JudgeStable", "NegativeAllowDeviationParameter");
                    if (!string.IsNullOrEmpty(iniValue))
                    {
                        double newValue = double.NaN;
                        if (DataConverter.ICStringToDouble(iniValue, out newValue))
                            profileData.NegativeAllowDeviationParameter = newValue;
                    }
                    else
                    {
                        profileData.NegativeAllowDeviationParameter = 0.025;
                    }

                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "JudgeStable", "LimitDataSize");
                    if (!string.IsNullOrEmpty(iniValue))
                    {
                        int newValue;
                        if (int.TryParse(iniValue, out newValue))
                            profileData.LimitDataSize = newValue;
                    }
                    else
                    {
                        profileData.LimitDataSize = 9;
                    }

                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "JudgeStable", "LimitCollectionTime");
                    if (!string.IsNullOrEmpty(iniValue))
                    {
                        int newValue;
                        if (int.TryParse(iniValue, out newValue))
                            profileData.LimitCollectionTime = newValue;
                    }
                    else
                    {
                        profileData.LimitCollectionTime = 3;
                    }


                    #region 环境参数
                    // The environment alarm keys and defaults here match the other branch. Edits
                    // to one copy need to be made to the other to keep the two paths consistent.
                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm");
                    if (!string.IsNullOrEmpty(iniValue))
                        profileData.IsEnableEnvironmentInfoOverRangeAlarm = (iniValue == "1" ? true : false);

                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower");
                    if (!string.IsNullOrEmpty(iniValue))
                    {
                        double newValue = double.NaN;
                        if (DataConverter.ICStringToDouble(iniValue, out newValue))
                            profileData.AtmosphereAlarmLower = newValue;
                    }
                    else
                    {
                        profileData.AtmosphereAlarmLower = 50;
                    }

                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper");
                    if (!string.IsNullOrEmpty(iniValue))
                    {
                        double newValue = double.NaN;
                        if (DataConverter.ICStringToDouble(iniValue, out newValue))
                            profileData.AtmosphereAlarmUpper = newValue;
                    }
                    else
                    {
                        profileData.AtmosphereAlarmUpper = 110;
                    }

                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "EnvironmentOverRangeAlarm", "HumidityAlarmLower");
                    if (!string.IsNullOrEmpty(iniValue))
                    {
                        double newValue = double.NaN;
                        if (DataConverter.ICStringToDouble(iniValue, out newValue))
                            profileData.HumidityAlarmLower = newValue;
                    }
                    else
                    {
                        profileData.HumidityAlarmLower = 0;
                    }

                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "EnvironmentOverRangeAlarm", "HumidityAlarmUpper");
                    if (!string.IsNullOrEmpty(iniValue))
                    {
                        double newValue = double.NaN;
                        if (DataConverter.ICStringToDouble(iniValue, out newValue))
                            profileData.HumidityAlarmUpper = newValue;
                    }
                    else
                    {
                        profileData.HumidityAlarmUpper = 85;
                    }

                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "EnvironmentOverRangeAlarm", "TemperatureAlarmLower");
                    if (!string.IsNullOrEmpty(iniValue))
                    {
                        double newValue = double.NaN;
                        if (DataConverter.ICStringToDouble(iniValue, out newValue))
                            profileData.TemperatureAlarmLower = newValue;
                    }
                    else
                    {
                        profileData.TemperatureAlarmLower = 19;
                    }

                    iniValue = INIFile.ReadINIValue(
                    Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                    "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper");
                    if (!string.IsNullOrEmpty(iniValue))
                    {
                        double newValue = double.NaN;
                        if (DataConverter.ICStringToDouble(iniValue, out newValue))
                            profileData.TemperatureAlarmUpper = newValue;
                    }
                    else
                    {
                        profileData.TemperatureAlarmUpper = 21;
                    }

                    #region 业务类型
                    // Business type is chosen with the same order of sources and the same
                    // BusinessTypeList check as in the other branch.
                    iniValue = INIFile.ReadINIValue(
                   Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                   "BusinessType", "Type");
                    int businessType = 0;
                    if (!string.IsNullOrEmpty(iniValue)
                        && int.TryParse(iniValue, out businessType)
                        && businessType != 0)
                    {
                        this.BusinessType = BusinessType.Parse(businessType);
                    }
                    else if (this.TestConfiguration.Configuration != null
                        && this.TestConfiguration.Configuration.BusinessTypeID.HasValue)
                    {

                        this.BusinessType = BusinessType.Parse(this.TestConfiguration.Configuration.BusinessTypeID.Value);
                    }
                    else
                    {
                        this.BusinessType = BusinessType.Verification;
                    }

                    // As above, a null list leaves the chosen type. A list that lacks the type
                    // falls back to its first entry.
                    if (this.BusinessTypeList?.Contains(this.BusinessType) == false)
                    {
                        this.BusinessType = this.BusinessTypeList.FirstOrDefault();
                    }
                    #endregion



                    // Power supply follows the same rules: reset to manual and 24 first, then
                    // replaced only by a parsed type ID above 40 that Parse matches, or a value
                    // that converts to a double.
                    var profileData2 = profileData as PressureTransmitterCalibrationProfile;
                    if (profileData2 != null)
                    {
                        iniValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                        "PowerSupply", "PowerSupplyType");
                        int supplyType = 0;
                        profileData2.PowerSupplyType = PressureTransmitterSupplyType.ManualPowerSupply;
                        if (!string.IsNullOrEmpty(iniValue)
                            && int.TryParse(iniValue, out supplyType) && supplyType > 40)
                        {
                            var selectedType = PressureTransmitterSupplyType.Parse(supplyType);
                            if (selectedType != null)
                            {
                                profileData2.PowerSupplyType = selectedType;
                            }
                        }

                        iniValue = INIFile.ReadINIValue(
                        Cal2FileSystem.Instance.CalibrationConfigPath + "PressureTransmitterCalibrationConfig.ini",
                        "PowerSupply", "PowerSupplyValue");
                        profileData2.PowerSupplyValue = 24;
                        if (!string.IsNullOrEmpty(iniValue))
                        {
                            double newValue = double.NaN;
                            if (DataConverter.ICStringToDouble(iniValue, out newValue))
                                profileData2.PowerSupplyValue = newValue;
                        }
                    }
                    #endregion

                    // The profile's range is set from the first UUT. It is assigned only when
                    // missing or different, which avoids reassigning an equal range.
                    if (profileData.Range == null || profileData.Range != uutObject.Range)
                        profileData.Range = uutObject.Range;
                }

                // This runs for all three paths once a pressure profile is in hand. The points
                // passed in come from profileData, which on a continued record belongs to the
                // configuration's profile.
                this.Profile.RoundSetPoint(profileData.Points);
            }
        }

        /// <summary>
        /// The removed item in e is the point whose value was changed away. On a compound,
        /// symmetric range, its value is written to the matching point on the other side of the
        /// sequence.
        /// </summary>
        internal override void OnSetPointChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The cast is not checked, so this handler relies on Profile being a pressure profile
            // with a range.
            PressureCalibrationProfile profile = this.Profile as PressureCalibrationProfile;
            // Only a compound range with symmetric division skips the base handling. Every
            // other range type goes to the base class, and a compound range with another
            // division method does nothing here.
            if (profile.Range.RangeType == PressureRangeType.Compound)
            {
                if (profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
                {
                    try
                    {
                        // A selection change with nothing removed has no old value to copy, so
                        // nothing is done.
                        if (e.RemovedItems.Count < 1)
                            return;
                        var removedPoint = (CalibrationPointInfo)e.RemovedItems[0];
                        // The mirror index is 2*(SetPointNumber + NegativeSetPointNumber - 1) -
                        // SequenceNumber. With 5 positive and 2 negative points, this gives 12 -
                        // SequenceNumber, so sequence 3 maps to index 9 and sequence 0 maps to 12.
                        int index = 2 * (profile.SetPointNumber + profile.NegativeSetPointNumber - 1) - removedPoint.SequenceNumber;
                        // Only the SetPoint value is copied. The mirrored point keeps its other
                        // fields. Any exception from the cast or the index is caught below, and
                        // the change is dropped without a message.
                        profile.Points[index].SetPoint = removedPoint.SetPoint;
                    }
                    catch
                    {

                    }
                }
            }
            else
            {
                // Every range type except compound goes through the base set-point handling.
                base.OnSetPointChanged(e);
            }
        }


        /// <summary>
        /// 新建高度差修正
        /// </summary>
        public override void NewAltitudeDifferenceCorrection()
        {
            // The dialog edits a clone, so cancelling leaves the current profile untouched.
            var profileData = this.Profile.Clone() as PressureCalibrationProfile;
            // The six current altitude-correction values seed the dialog.
            AltitudeDifferenceCorrectionViewModel vm
                = new AltitudeDifferenceCorrectionViewModel(profileData.IsEnableAltitudeCorrection, profileData.DeltaH
                    , profileData.GravityAcceleration, profileData.MediumDensity, profileData.RelativeMolecularMass, profileData.IsGasMediume, true);
            // The dialog result is a nullable bool. Only an explicit true applies the edits, and
            // closing the dialog yields false or null.
            var uiShowResult = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", vm);
            if (uiShowResult.HasValue && uiShowResult.Value == true)
            {
                profileData.IsEnableAltitudeCorrection = vm.IsEnableAltitudeCorrection;
                profileData.DeltaH = vm.DeltaH;
                profileData.GravityAcceleration = vm.GravityAcceleration;
                profileData.RelativeMolecularMass = vm.RelativeMolecularMass;
                profileData.IsGasMediume = vm.IsGasMediume;
                profileData.MediumDensity = vm.MediumDensity;
                // The edited clone replaces Profile as a whole, so every other profile field comes
                // from the copy taken when the dialog opened.
                this.Profile = profileData;
            }
        }

        /// <summary>
        /// 参考表位稳定性判断
        /// </summary>
        public override void ReferenceStableConfig()
        {
            // Unlike the altitude dialog, this one is given the live profile rather than a clone.
            var vm = new StableConditionConfigViewModel(this.Profile as PressureCalibrationProfile);
            var uiShowResult = _uiVisualizer.ShowDialog("Cal2UIPressureProfileStableConditionConfigView", vm);
            // The six stability values are copied onto the current profile only on an explicit
            // true result. On any other result, this method writes nothing.
            if (uiShowResult.HasValue && uiShowResult.Value == true)
            {
                (this.Profile as PressureCalibrationProfile).StabilityParameter = vm.StabilityParameter;
                (this.Profile as PressureCalibrationProfile).AllowDeviationParameter = vm.AllowDeviationParameter;
                (this.Profile as PressureCalibrationProfile).IsEnableNegativeAllowDeviationParameter = vm.IsEnableNegativeAllowDeviationParameter;
                (this.Profile as PressureCalibrationProfile).NegativeAllowDeviationParameter = vm.NegativeAllowDeviationParameter;
                (this.Profile as PressureCalibrationProfile).LimitDataSize = vm.LimitDataSize;
                (this.Profile as PressureCalibrationProfile).LimitCollectionTime = vm.LimitCollectionTime;
            }
        }


        /// <summary>
        /// Handler for EditPressureTransimitterPowerSupplyTypeCommand. It does nothing when the
        /// profile is not the transmitter-specific subtype.
        /// </summary>
        private void EditPressureTransimitterPowerSupplyType()
        {
            var profileData=this.Profile as PressureTransmitterCalibrationProfile;
            if(profileData!=null)
            {
                // The dialog receives the current supply type and the list loaded in the
                // constructor as its choices.
                var vm = new PressureTransimitterPowerSupplySelectionViewModel(profileData.PowerSupplyType,this.SupplyTypeList);
                var uiShowResult = _uiVisualizer.ShowDialog("Cal2UI_PowerSupplySelectionView", vm);
                if (uiShowResult.HasValue && uiShowResult.Value == true)
                {
                    // Only the selected type is written back. PowerSupplyValue is not changed by
                    // this dialog.
                    profileData.PowerSupplyType = vm.SelectedSupplyType;
                }
            }
        }
    }
}
