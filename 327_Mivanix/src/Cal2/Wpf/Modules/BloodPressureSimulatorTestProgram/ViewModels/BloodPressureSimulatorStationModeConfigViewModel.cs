/*
 * Holds the station-mode settings for the blood pressure simulator test program and stores them in
 * two INI files. InitCalProfile reads the CalibritionProcessParam and JudgeStable sections of the
 * calibration-config file, giving each key a fallback when it is missing or will not parse.
 * SaveCalProfile writes only the CalibritionProcessParam keys back. LoadStationSettings and
 * SaveStationSettings read and write column and test-item visibility flags in the station file.
 * Both then copy those flags into the shared BloodPressureSimulatorStationStationSetting singleton
 * through GetDomainStationSetting. SetGlobalDUTFiledSetting copies each device-field visibility
 * flag into the shared DUTFiledSetting singleton.
 */
using Cal2.Util;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.BloodPressureSimulatorTestProgram;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Wpf.ModuleBase;
using System;
using System.ComponentModel.Composition;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Modules.BloodPressureSimulatorTestProgram.Domain;
using System.Collections.ObjectModel;

namespace Cal2.Wpf.Modules.BloodPressureSimulatorTestProgram.ViewModels
{
    /// <summary>
    /// Extends the pressure station-mode base view model; each load and save override below calls
    /// its base version first and then handles this program's own keys.
    /// </summary>
    public class BloodPressureSimulatorStationModeConfigViewModel : PressureStationModeConfigBaseViewModel
    {
        #region fields
        /// <summary>
        /// Filled by the constructor; it is null when the configuration's profile is not a
        /// BloodPressureSimulatorCalibrationProfile, because the constructor uses an as cast.
        /// </summary>
        private CalibrationProfileBase _Profile;
        private bool _SetPointVisibility;
        private bool _ReferenceValueVisibility;
        private bool _ToleranceVisibility;
        private bool _IndicationErrorVisibility;
        private bool _TestItemOfAppearanceVisibility;
        private bool _TestItemOfStaticRangeCheckVisibility;
        /// <summary>
        /// These two durations have no initializer; InitCalProfile sets them to 1 and 2 before
        /// reading the INI, so those are their effective defaults.
        /// </summary>
        private double _AirTightnessStableDuration;
        private double _AirTightnessTestDuration;
        /// <summary>
        /// Of all the flags InitCalProfile reads, this is the only one that defaults to on when its
        /// INI key is missing or empty.
        /// </summary>
        private bool _IsElectricalSignalAmplitude;
        /// <summary>
        /// InitCalProfile falls back to 0.0 for this lower value, 5.0 for the upper value and "V"
        /// for the unit when a key is missing or unparsable.
        /// </summary>
        private double _ElectricalSignalAmplitudeRangeLrv;
        private double _ElectricalSignalAmplitudeRangeUrv;
        private string _ElectricalSignalAmplitudeRangeUnit;
        #endregion

        #region properties
        public CalibrationProfileBase Profile
        {
            get { return _Profile; }
            set { this.SetPropertyValue(ref _Profile, value, () => this.Profile); }
        }

        /// <summary>
        /// 设定站ini文件路径
        /// </summary>
        public override string StationConfigFilePath
        {
            // The file name is joined by plain concatenation, not Path.Combine, so
            // UserCalCenterStationConfigPath must already end with a directory separator for the
            // path to resolve.
            get { return Cal2FileSystem.Instance.UserCalCenterStationConfigPath + "BloodPressureSimulatorStationConfig.ini"; }
        }
        /// <summary>
        /// 校准项配置文件路径
        /// </summary>
        public override string CalibrationConfigFilePath
        {
            // Built with Path.Combine, so the directory needs no trailing separator; every
            // CalibritionProcessParam and JudgeStable key in this class is read from this file.
            get { return System.IO.Path.Combine(Cal2FileSystem.Instance.CalibrationConfigPath, "BloodPressureSimulatorCalibrationConfig.ini"); }
        }

        /// <summary>
        /// 设定点显示
        /// </summary>
        public bool SetPointVisibility
        {
            get { return _SetPointVisibility; }
            // Loaded from the station file, where any value other than "0" shows the column, so an
            // empty read leaves it visible.
            set { this.SetPropertyValue(ref _SetPointVisibility, value, () => this.SetPointVisibility); }
        }
        /// <summary>
        /// 设备值显示
        /// </summary>
        public bool ReferenceValueVisibility
        {
            get { return _ReferenceValueVisibility; }
            // Like SetPointVisibility, only a stored "0" hides this column; an empty read shows
            // it.
            set { this.SetPropertyValue(ref _ReferenceValueVisibility, value, () => this.ReferenceValueVisibility); }
        }
        /// <summary>
        /// 允差显示
        /// </summary>
        public bool ToleranceVisibility
        {
            get { return _ToleranceVisibility; }
            // Opposite default to the two columns above: only a stored "1" shows it, so an empty
            // read hides it.
            set { this.SetPropertyValue(ref _ToleranceVisibility, value, () => this.ToleranceVisibility); }
        }
        /// <summary>
        /// 校准偏差项显示
        /// </summary>
        public bool IndicationErrorVisibility
        {
            get { return _IndicationErrorVisibility; }
            // Shown only when the station file holds "1"; any other value, an empty one included,
            // hides it.
            set { this.SetPropertyValue(ref _IndicationErrorVisibility, value, () => this.IndicationErrorVisibility); }
        }
        /// <summary>
        /// 外观检定项显示
        /// </summary>
        public bool TestItemOfAppearanceVisibility
        {
            get { return _TestItemOfAppearanceVisibility; }
            // Hidden only by a stored "0" under the test-item visibility section; an empty read
            // shows it.
            set { this.SetPropertyValue(ref _TestItemOfAppearanceVisibility, value, () => this.TestItemOfAppearanceVisibility); }
        }
        /// <summary>
        /// 静态和标称范围内展览性检定项显示
        /// </summary>
        public bool TestItemOfStaticRangeCheckVisibility
        {
            get { return _TestItemOfStaticRangeCheckVisibility; }
            set { this.SetPropertyValue(ref _TestItemOfStaticRangeCheckVisibility, value, () => this.TestItemOfStaticRangeCheckVisibility); }
        }

        /// <summary>
        /// 是否为升压方式进行模拟血压测试
        /// </summary>
        public bool IsSimulationRisePressure
        {
            // Saved as "1" or "0"; on load only "1" gives true, so a value such as "true" reads as
            // false.
            get { return _IsSimulationRisePressure; }
            set { this.SetPropertyValue(ref _IsSimulationRisePressure, value, () => this.IsSimulationRisePressure); }
        }
        /// <summary>
        /// 由人工判定模拟血压结果（旧设计）
        /// </summary>
        public bool IsManuallyDeterminedSimulatedBloodResult
        {
            get { return _IsManuallyDeterminedSimulatedBloodResult; }
            set { this.SetPropertyValue(ref _IsManuallyDeterminedSimulatedBloodResult, value, () => this.IsManuallyDeterminedSimulatedBloodResult); }
        }
        /// <summary>
        /// 压力稳定控制系统误差
        /// </summary>
        public double ControlDiffOfStable
        {
            // InitCalProfile leaves this unchanged when its key is missing or unparsable, so it
            // keeps 0.150 on a fresh instance or the last value it held.
            get { return _ControlDiffOfStable; }
            set { this.SetPropertyValue(ref _ControlDiffOfStable, value, () => this.ControlDiffOfStable); }
        }
        /// <summary>
        /// 时间间隔
        /// </summary>
        public int SamplePeriodOfStable
        {
            // Integer value; InitCalProfile resets it to 2 when the key is missing or not a whole
            // number.
            get { return _SamplePeriodOfStable; }
            set { this.SetPropertyValue(ref _SamplePeriodOfStable, value, () => this.SamplePeriodOfStable); }
        }
        /// <summary>
        /// 设置后，标准器的升压速度会取这个数
        /// </summary>
        public double CustomSlewrate
        {
            // Like ControlDiffOfStable, this keeps its current value (0.2 initially) when the INI
            // value is missing or unparsable.
            get { return _CustomSlewrate; }
            set { this.SetPropertyValue(ref _CustomSlewrate, value, () => this.CustomSlewrate); }
        }
        /// <summary>
        /// 血压计MCU测量误差(kPa)
        /// </summary>
        public double BloodPressureOffset
        {
            // Keeps its current value (1.3 initially) when the INI value is missing or unparsable.
            get { return _BloodPressureOffset; }
            set { this.SetPropertyValue(ref _BloodPressureOffset, value, () => this.BloodPressureOffset); }
        }
        /// <summary>
        /// 脉率误差检验时间(S)
        /// </summary>
        public double PulseRateErrorTestTime
        {
            // InitCalProfile sets 30 before reading, so 30 is the result for a missing or
            // unparsable key.
            get { return _PulseRateErrorTestTime; }
            set { this.SetPropertyValue(ref _PulseRateErrorTestTime, value, () => this.PulseRateErrorTestTime); }
        }
        /// <summary>
        /// 气密性检查项稳定时间
        /// </summary>
        public double AirTightnessStableDuration
        {
            get { return _AirTightnessStableDuration; }
            set { this.SetPropertyValue(ref _AirTightnessStableDuration, value, () => this.AirTightnessStableDuration); }
        }
        /// <summary>
        /// 气密性检查项测试时间
        /// </summary>
        public double AirTightnessTestDuration
        {
            get { return _AirTightnessTestDuration; }
            set { this.SetPropertyValue(ref _AirTightnessTestDuration, value, () => this.AirTightnessTestDuration); }
        }
        /// <summary>
        /// 气密性检查项由仪器判断
        /// </summary>
        public bool AirTightnessTestByDUT
        {
            // Defaults to false when its INI key is missing; only "1" turns it on.
            get { return _AirTightnessTestByDUT; }
            set { this.SetPropertyValue(ref _AirTightnessTestByDUT, value, () => this.AirTightnessTestByDUT); }
        }
        /// <summary>
        /// 是不是启用电信号幅值检定
        /// </summary>
        public bool IsElectricalSignalAmplitude
        {
            get { return _IsElectricalSignalAmplitude; }
            set { this.SetPropertyValue(ref _IsElectricalSignalAmplitude, value, () => this.IsElectricalSignalAmplitude); }
        }
        /// <summary>
        /// 获取或设置电信号幅值量程的下限
        /// </summary>
        public double ElectricalSignalAmplitudeRangeLrv
        {
            get { return _ElectricalSignalAmplitudeRangeLrv; }
            set { this.SetPropertyValue(ref _ElectricalSignalAmplitudeRangeLrv, value, () => this.ElectricalSignalAmplitudeRangeLrv); }
        }
        /// <summary>
        /// 获取或设置电信号幅值量程的上限
        /// </summary>
        public double ElectricalSignalAmplitudeRangeUrv
        {
            get { return _ElectricalSignalAmplitudeRangeUrv; }
            set { this.SetPropertyValue(ref _ElectricalSignalAmplitudeRangeUrv, value, () => this.ElectricalSignalAmplitudeRangeUrv); }
        }
        /// <summary>
        /// 获取或设置电信号幅值量程的单位
        /// </summary>
        public string ElectricalSignalAmplitudeRangeUnit
        {
            get { return _ElectricalSignalAmplitudeRangeUnit; }
            set { this.SetPropertyValue(ref _ElectricalSignalAmplitudeRangeUnit, value, () => this.ElectricalSignalAmplitudeRangeUnit); }
        }
        /// <summary>
        /// 电信号单位集合
        /// </summary>
        public ObservableCollection<string> ElectricSignalUnits
        {
            // Starts with "V" and "mV"; the unit fallback "V" used by InitCalProfile is the first
            // entry.
            get { return _ElectricSignalUnits; }
            set { this.SetPropertyValue(ref _ElectricSignalUnits, value, () => this.ElectricSignalUnits); }
        }
        #endregion

        #region fields
        /// <summary>
        /// Filled by MEF composition through the Import attribute; it stays null until composition
        /// runs.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Starting values for a new instance. InitCalProfile always overwrites
        /// IsSimulationRisePressure, IsManuallyDeterminedSimulatedBloodResult,
        /// SamplePeriodOfStable, PulseRateErrorTestTime and AirTightnessTestByDUT. It keeps
        /// ControlDiffOfStable, CustomSlewrate and BloodPressureOffset when their keys are missing
        /// or unparsable.
        /// </summary>
        private bool _IsSimulationRisePressure = false;
        private bool _IsManuallyDeterminedSimulatedBloodResult = false;
        private double _ControlDiffOfStable = 0.150;
        private int _SamplePeriodOfStable = 2;
        private double _CustomSlewrate = 0.2;
        private double _BloodPressureOffset = 1.3;
        private double _PulseRateErrorTestTime = 30;
        private bool _AirTightnessTestByDUT = false;
        private ObservableCollection<string> _ElectricSignalUnits = new ObservableCollection<string> { "V", "mV" };
        #endregion

        /// <summary>
        /// Passes the recognizer flag and configuration to the base constructor, then takes the
        /// profile from that configuration.
        /// </summary>
        public BloodPressureSimulatorStationModeConfigViewModel(bool isGen2Recognizer, TestProgramConfiguration configuration = null, BloodPressureSimulatorTestProgramViewModel bloodPressureSimulatorTestProgramViewModel = null)
            : base(isGen2Recognizer, configuration)
        {
            // The as cast yields null for any profile of another type instead of throwing, so
            // Profile may be null afterwards.
            this.Profile = configuration.Profile as BloodPressureSimulatorCalibrationProfile;
        }

        /// <summary>
        /// Runs after the base initialisation, so values assigned here replace any the base set for
        /// the same properties, such as IsConverselyCalibration and the JudgeStable parameters.
        /// </summary>
        protected override void InitCalProfile()
        {
            base.InitCalProfile();
            // Forces IsShowCalibration off after the base call, overriding whatever the base
            // chose.
            this.IsShowCalibration = false;
            string calibratedDataFile = CalibrationConfigFilePath;
            string value = String.Empty;
            // Boolean keys follow one pattern: "1" is true, and any other non-empty text or an
            // empty read is false. For example, "yes" reads as false.
            value = INIFile.ReadINIValue(calibratedDataFile, "CalibritionProcessParam", "IsSimulationRisePressure");
            if (!String.IsNullOrEmpty(value))
                this.IsSimulationRisePressure = (value == "1" ? true : false);
            else
                this.IsSimulationRisePressure = false;
            value = INIFile.ReadINIValue(calibratedDataFile, "CalibritionProcessParam", "IsManuallyDeterminedSimulatedBloodResult");
            if (!String.IsNullOrEmpty(value))
                this.IsManuallyDeterminedSimulatedBloodResult = (value == "1" ? true : false);
            else
                this.IsManuallyDeterminedSimulatedBloodResult = false;
            // There is no else branch, so a missing or unparsable value leaves the current
            // ControlDiffOfStable in place. Double.TryParse uses the current culture, matching the
            // culture-dependent ToString in SaveCalProfile.
            value = INIFile.ReadINIValue(calibratedDataFile, "CalibritionProcessParam", "ControlDiffOfStable");
            double controlDiff;
            if (!String.IsNullOrEmpty(value) && Double.TryParse(value, out controlDiff))
                this.ControlDiffOfStable = controlDiff;
            // Unlike the double keys without fallbacks, a failed integer parse resets this to 2;
            // for example "2.5" fails int.TryParse and gives 2.
            value = INIFile.ReadINIValue(calibratedDataFile, "CalibritionProcessParam", "SamplePeriodOfStable");
            int samplePeriod;
            if (!String.IsNullOrEmpty(value) && int.TryParse(value, out samplePeriod))
                this.SamplePeriodOfStable = samplePeriod;
            else
                this.SamplePeriodOfStable = 2;
            // No fallback branch: an unreadable CustomSlewrate keeps the current value.
            value = INIFile.ReadINIValue(calibratedDataFile, "CalibritionProcessParam", "CustomSlewrate");
            double customSlewrate;
            if (!String.IsNullOrEmpty(value) && Double.TryParse(value, out customSlewrate))
                this.CustomSlewrate = customSlewrate;
            // No fallback branch: an unreadable BloodPressureOffset keeps the current value.
            value = INIFile.ReadINIValue(calibratedDataFile, "CalibritionProcessParam", "BloodPressureOffset");
            double bloodPressureOffset;
            if (!String.IsNullOrEmpty(value) && Double.TryParse(value, out bloodPressureOffset))
                this.BloodPressureOffset = bloodPressureOffset;
            // Assigning 30 before the read makes 30 the result for a missing or bad value, instead
            // of keeping a value from an earlier load.
            this.PulseRateErrorTestTime = 30;
            value = INIFile.ReadINIValue(calibratedDataFile, "CalibritionProcessParam", "PulseRateErrorTestTime");
            double pulseRateErrorTestTime;
            if (!String.IsNullOrEmpty(value) && Double.TryParse(value, out pulseRateErrorTestTime))
                this.PulseRateErrorTestTime = pulseRateErrorTestTime;
            // The same reset-then-read pattern, with 1 as the stable-duration fallback.
            this.AirTightnessStableDuration = 1;
            value = INIFile.ReadINIValue(calibratedDataFile, "CalibritionProcessParam", "AirTightnessStableDuration");
            double airTightnessStableDuration;
            if (!String.IsNullOrEmpty(value) && Double.TryParse(value, out airTightnessStableDuration))
                this.AirTightnessStableDuration = airTightnessStableDuration;
            // The same reset-then-read pattern, with 2 as the test-duration fallback.
            this.AirTightnessTestDuration = 2;
            value = INIFile.ReadINIValue(calibratedDataFile, "CalibritionProcessParam", "AirTightnessTestDuration");
            double airTightnessTestDuration;
            if (!String.IsNullOrEmpty(value) && Double.TryParse(value, out airTightnessTestDuration))
                this.AirTightnessTestDuration = airTightnessTestDuration;
            value = INIFile.ReadINIValue(calibratedDataFile, "CalibritionProcessParam", "AirTightnessTestByDUT");
            if (!String.IsNullOrEmpty(value))
                this.AirTightnessTestByDUT = (value == "1" ? true : false);
            else
                this.AirTightnessTestByDUT = false;
            // The fallback here is true, unlike the other boolean keys, so a new calibration file
            // enables the amplitude check.
            value = INIFile.ReadINIValue(calibratedDataFile, "CalibritionProcessParam", "IsElectricalSignalAmplitude");
            if (!String.IsNullOrEmpty(value))
                this.IsElectricalSignalAmplitude = (value == "1" ? true : false);
            else
                this.IsElectricalSignalAmplitude = true;
            // A missing or unparsable lower value becomes 0.0.
            value = INIFile.ReadINIValue(calibratedDataFile, "CalibritionProcessParam", "ElectricalSignalAmplitudeRangeLrv");
            double electricalSignalAmplitudeRangeLrv;
            if (!String.IsNullOrEmpty(value) && Double.TryParse(value, out electricalSignalAmplitudeRangeLrv))
                this.ElectricalSignalAmplitudeRangeLrv = electricalSignalAmplitudeRangeLrv;
            else
                this.ElectricalSignalAmplitudeRangeLrv = 0.0;
            // A missing or unparsable upper value becomes 5.0.
            value = INIFile.ReadINIValue(calibratedDataFile, "CalibritionProcessParam", "ElectricalSignalAmplitudeRangeUrv");
            double electricalSignalAmplitudeRangeUrv;
            if (!String.IsNullOrEmpty(value) && Double.TryParse(value, out electricalSignalAmplitudeRangeUrv))
                this.ElectricalSignalAmplitudeRangeUrv = electricalSignalAmplitudeRangeUrv;
            else
                this.ElectricalSignalAmplitudeRangeUrv = 5.0;
            // Any non-empty text is taken as the unit exactly as written.
            value = INIFile.ReadINIValue(calibratedDataFile, "CalibritionProcessParam", "ElectricalSignalAmplitudeRangeUnit");
            if (!String.IsNullOrEmpty(value))
                this.ElectricalSignalAmplitudeRangeUnit = value;
            else
                this.ElectricalSignalAmplitudeRangeUnit = "V";
            // If the test solution contains a reverse calibration device, IsConverselyCalibration
            // is forced true whatever the INI says. Otherwise "1" gives true and anything else, or
            // an empty read, gives false. For example, with such a device and a stored "0", the
            // result is still true.
            bool isReverseCalibrationDevice = this.TestConfiguration.TestSolution.IsContainReverseCalibrationDevice();
            value = INIFile.ReadINIValue(calibratedDataFile, "CalibritionProcessParam", "ReverseCalibrationMethod");
            if (!String.IsNullOrEmpty(value) && !isReverseCalibrationDevice)
                this.IsConverselyCalibration = (value == "1" ? true : false);
            else
                this.IsConverselyCalibration = isReverseCalibrationDevice;
            // When the pressure controller can report stability, the INI decides (empty means
            // false); when it cannot, reference-based stability judging is forced on.
            if (this.CanPressureControllerGetStable)
            {
                value = INIFile.ReadINIValue(calibratedDataFile, "JudgeStable", "IsReferenceJudgeStable");
                if (!String.IsNullOrEmpty(value))
                {
                    this.IsReferenceJudgeStable = (value == "1" ? true : false);
                }
                else
                {
                    this.IsReferenceJudgeStable = false;
                }
            }
            else
            {
                this.IsReferenceJudgeStable = true;
            }

            // In the JudgeStable section, an empty read applies the default (0.05 here), but a
            // present value that DataConverter.ICStringToDouble cannot convert leaves
            // StabilityParameter unchanged.
            value = INIFile.ReadINIValue(calibratedDataFile, "JudgeStable", "StabilityParameter");
            if (!String.IsNullOrEmpty(value))
            {
                double stabilityParameter = double.NaN;

                if (DataConverter.ICStringToDouble(value, out stabilityParameter))
                    this.StabilityParameter = stabilityParameter;
            }
            else
            {
                this.StabilityParameter = 0.05;
            }

            // Same rule: an empty read gives 1, and an unconvertible value keeps the current
            // AllowDeviationParameter.
            value = INIFile.ReadINIValue(calibratedDataFile, "JudgeStable", "AllowDeviationParameter");
            if (!String.IsNullOrEmpty(value))
            {
                double allowDeviationParameter = double.NaN;

                if (DataConverter.ICStringToDouble(value, out allowDeviationParameter))
                    this.AllowDeviationParameter = allowDeviationParameter;
            }
            else
            {
                this.AllowDeviationParameter = 1;
            }

            // Only "1" enables the negative deviation limit; any other value, or an empty read,
            // disables it.
            value = INIFile.ReadINIValue(calibratedDataFile, "JudgeStable", "IsEnableNegativeAllowDeviationParameter");
            if (!String.IsNullOrEmpty(value))
                this.IsEnableNegativeAllowDeviationParameter = (value == "1" ? true : false);
            else
                this.IsEnableNegativeAllowDeviationParameter = false;

            // An empty read gives 0.05; an unconvertible value keeps the current
            // NegativeAllowDeviationParameter.
            value = INIFile.ReadINIValue(calibratedDataFile, "JudgeStable", "NegativeAllowDeviationParameter");
            if (!String.IsNullOrEmpty(value))
            {
                double negativeAllowDeviationParameter = double.NaN;

                if (DataConverter.ICStringToDouble(value, out negativeAllowDeviationParameter))
                    this.NegativeAllowDeviationParameter = negativeAllowDeviationParameter;
            }
            else
            {
                this.NegativeAllowDeviationParameter = 0.05;
            }
            // An empty read gives 9; a non-integer such as "9.5" fails int.TryParse and keeps the
            // current LimitDataSize.
            value = INIFile.ReadINIValue(calibratedDataFile, "JudgeStable", "LimitDataSize");
            if (!String.IsNullOrEmpty(value))
            {
                int limitDataSize;

                if (int.TryParse(value, out limitDataSize))
                    this.LimitDataSize = limitDataSize;
            }
            else
            {
                this.LimitDataSize = 9;
            }

            // An empty read gives 3; a non-integer keeps the current LimitCollectionTime.
            value = INIFile.ReadINIValue(calibratedDataFile, "JudgeStable", "LimitCollectionTime");
            if (!String.IsNullOrEmpty(value))
            {
                int limitCollectionTime;

                if (int.TryParse(value, out limitCollectionTime))
                    this.LimitCollectionTime = limitCollectionTime;
            }
            else
            {
                this.LimitCollectionTime = 3;
            }
        }

        /// <summary>
        /// Writes this program's keys only after the base save reports success; a base failure
        /// returns false without touching CalibritionProcessParam.
        /// </summary>
        protected override bool SaveCalProfile()
        {
            var result = base.SaveCalProfile();
            if (result)
            {
                try
                {
                    //保存模拟校准的特殊配置
                    string configPath = this.CalibrationConfigFilePath;
                    // Writes back every CalibritionProcessParam key that InitCalProfile reads,
                    // using the "1"/"0" and ToString forms it parses. The JudgeStable keys are not
                    // written by this method.
                    INIFile.WriteINIValue(configPath, "CalibritionProcessParam", "IsSimulationRisePressure", this.IsSimulationRisePressure ? "1" : "0");
                    INIFile.WriteINIValue(configPath, "CalibritionProcessParam", "IsManuallyDeterminedSimulatedBloodResult", this.IsManuallyDeterminedSimulatedBloodResult ? "1" : "0");
                    // ToString uses the current culture, so 0.15 may be stored as "0.15" or
                    // "0,15"; Double.TryParse in InitCalProfile reads it back correctly under the
                    // same culture.
                    INIFile.WriteINIValue(configPath, "CalibritionProcessParam", "ControlDiffOfStable", this.ControlDiffOfStable.ToString());
                    INIFile.WriteINIValue(configPath, "CalibritionProcessParam", "SamplePeriodOfStable", this.SamplePeriodOfStable.ToString());
                    INIFile.WriteINIValue(configPath, "CalibritionProcessParam", "CustomSlewrate", this.CustomSlewrate.ToString());
                    INIFile.WriteINIValue(configPath, "CalibritionProcessParam", "BloodPressureOffset", this.BloodPressureOffset.ToString());
                    INIFile.WriteINIValue(configPath, "CalibritionProcessParam", "PulseRateErrorTestTime", this.PulseRateErrorTestTime.ToString());
                    INIFile.WriteINIValue(configPath, "CalibritionProcessParam", "AirTightnessStableDuration", this.AirTightnessStableDuration.ToString());
                    INIFile.WriteINIValue(configPath, "CalibritionProcessParam", "AirTightnessTestDuration", this.AirTightnessTestDuration.ToString());
                    INIFile.WriteINIValue(configPath, "CalibritionProcessParam", "AirTightnessTestByDUT", this.AirTightnessTestByDUT ? "1" : "0");
                    INIFile.WriteINIValue(configPath, "CalibritionProcessParam", "IsElectricalSignalAmplitude", this.IsElectricalSignalAmplitude ? "1" : "0");
                    INIFile.WriteINIValue(configPath, "CalibritionProcessParam", "ElectricalSignalAmplitudeRangeLrv", this.ElectricalSignalAmplitudeRangeLrv.ToString());
                    INIFile.WriteINIValue(configPath, "CalibritionProcessParam", "ElectricalSignalAmplitudeRangeUrv", this.ElectricalSignalAmplitudeRangeUrv.ToString());
                    INIFile.WriteINIValue(configPath, "CalibritionProcessParam", "ElectricalSignalAmplitudeRangeUnit", this.ElectricalSignalAmplitudeRangeUnit);
                    // Saved even when a reverse calibration device forced it true; on the next
                    // load that device overrides the stored value again.
                    INIFile.WriteINIValue(configPath, "CalibritionProcessParam", "ReverseCalibrationMethod", this.IsConverselyCalibration ? "1" : "0");
                    return true;
                }
                catch (System.Exception ex)
                {
                    // Any write exception goes to ExceptionHelper and the save reports false; keys
                    // already written before the failure are not rolled back by this method.
                    ExceptionHelper.HandleException(ex);
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Copies eleven values into the BloodPressureSimulatorStationStationSetting singleton so
        /// that code reading the singleton sees this screen's settings. WorkMediumVisibility and
        /// IsCalPlaceDisplayOnToolbar are not loaded in this class; they carry whatever value the
        /// view model holds.
        /// </summary>
        protected override void GetDomainStationSetting()
        {
            BloodPressureSimulatorStationStationSetting.Instance.BusinessTypeVisibility = this.BusinessTypeVisibility;
            BloodPressureSimulatorStationStationSetting.Instance.GlobalConfigBusinessType = this.GlobalConfigBusinessType;
            BloodPressureSimulatorStationStationSetting.Instance.EnableSettingAdjustTypeAtStation = this.EnableSettingAdjustTypeAtStation;
            BloodPressureSimulatorStationStationSetting.Instance.WorkMediumVisibility = this.WorkMediumVisibility;
            BloodPressureSimulatorStationStationSetting.Instance.IsCalPlaceDisplayOnToolbar = this.IsCalPlaceDisplayOnToolbar;
            BloodPressureSimulatorStationStationSetting.Instance.SetPointVisibility = this.SetPointVisibility;
            BloodPressureSimulatorStationStationSetting.Instance.ReferenceValueVisibility = this.ReferenceValueVisibility;
            BloodPressureSimulatorStationStationSetting.Instance.ToleranceVisibility = this.ToleranceVisibility;
            BloodPressureSimulatorStationStationSetting.Instance.IndicationErrorVisibility = this.IndicationErrorVisibility;
            BloodPressureSimulatorStationStationSetting.Instance.TestItemOfAppearanceVisibility = this.TestItemOfAppearanceVisibility;
            BloodPressureSimulatorStationStationSetting.Instance.TestItemOfStaticRangeCheckVisibility = this.TestItemOfStaticRangeCheckVisibility;
        }

        /// <summary>
        /// Copies the IsVisible flag of each of the sixteen device-field configs into the
        /// DUTFiledSetting singleton; this method reads and writes no INI file.
        /// </summary>
        protected override void SetGlobalDUTFiledSetting()
        {
            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.DUTCategoryVisibility = this.DUTCategoryFieldConfig.IsVisible;
            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.DUTNameVisibility = this.DUTNameFieldConfig.IsVisible;
            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.CustomerVisibility = this.CustomerFieldConfig.IsVisible;
            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.ConsignationNoVisibility = this.ConsignationNoFieldConfig.IsVisible;
            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.DUTModelVisibility = this.DUTModelFieldConfig.IsVisible;
            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.FactoryNoVisibility = this.FactoryNoFieldConfig.IsVisible;
            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.ManufacturerVisibility = this.ManufacturerFieldConfig.IsVisible;
            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.CalFeeVisibility = this.CalFeeFieldConfig.IsVisible;
            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.ReserveNoOneVisibility = this.ReserveNoOneFieldConfig.IsVisible;
            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.ReserveNoTwoVisibility = this.ReserveNoTwoFieldConfig.IsVisible;
            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.SampleNoVisibility = this.SampleNoFieldConfig.IsVisible;
            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.DUTNoVisibility = this.DUTNoFieldConfig.IsVisible;
            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.DUTInstallLocationVisibility = this.DUTInstallLocationFieldConfig.IsVisible;
            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.DUTInstallModeVisibility = this.DUTInstallModeFieldConfig.IsVisible;
            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.ConnectionTypeVisibility = this.ConnectionTypeFieldConfig.IsVisible;
            Cal2.Wpf.Modules.UUT.Entities.DUTFiledSetting.Instance.OtherInformationVisibility = this.OtherInformationFieldConfig.IsVisible;
        }

        /// <summary>
        /// Order matters: the base settings and query-field settings load first, then this
        /// program's flags, and the singleton is refreshed last from the fully loaded values.
        /// </summary>
        protected override void LoadStationSettings()
        {
            base.LoadStationSettings();
            this.LoadQueryFieldSettings();
            // Keys compared with != "0" default to on when absent, because an empty read is not
            // "0"; this covers the business-type flags, the set-point and reference columns, and
            // both test items.
            this.BusinessTypeVisibility = INIFile.ReadINIValue(StationConfigFilePath, "Common", "BusinessTypeVisibility") != "0";
            this.GlobalConfigBusinessType = INIFile.ReadINIValue(StationConfigFilePath, "Common", "GlobalConfigBusinessType") != "0";
            // Keys compared with == "1" default to off when absent; this covers
            // EnableSettingAdjustTypeAtStation, ToleranceVisibility and IndicationErrorVisibility.
            this.EnableSettingAdjustTypeAtStation = INIFile.ReadINIValue(StationConfigFilePath, "Common", "EnableSettingAdjustTypeAtStation") == "1";
            this.SetPointVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "SetPointVisibility") != "0";
            this.ReferenceValueVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "ReferenceValueVisibility") != "0";
            this.ToleranceVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "ToleranceVisibility") == "1";
            this.IndicationErrorVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "IndicationErrorVisibility") == "1";
            this.TestItemOfAppearanceVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfAppearanceVisibility") != "0";
            this.TestItemOfStaticRangeCheckVisibility = INIFile.ReadINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfStaticRangeCheckVisibility") != "0";
            //将设置里面的参数全部保存到domain Setting中
            this.GetDomainStationSetting();
        }

        /// <summary>
        /// The base save runs first, and the result returned here comes only from the writes in
        /// this method.
        /// </summary>
        protected override bool SaveStationSettings()
        {
            base.SaveStationSettings();
            try
            {
                // Only the six column and test-item flags are written here; the three Common keys
                // read in LoadStationSettings are not written by this method.
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "SetPointVisibility", this.SetPointVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "ReferenceValueVisibility", this.ReferenceValueVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "ToleranceVisibility", this.ToleranceVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_COLUMN_CONFIG_SECTION, "IndicationErrorVisibility", this.IndicationErrorVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfAppearanceVisibility", this.TestItemOfAppearanceVisibility ? "1" : "0");
                INIFile.WriteINIValue(StationConfigFilePath, STATION_CAL_DATA_TEST_ITEM_VISIBILITY_CONFIG_SECTION, "TestItemOfStaticRangeCheckVisibility", this.TestItemOfStaticRangeCheckVisibility ? "1" : "0");
                // Query-field settings are saved after the flags, and the singleton is refreshed
                // only once every write has succeeded.
                base.SaveQueryFieldSettings();
                this.GetDomainStationSetting();
                return true;
            }
            catch (System.Exception ex)
            {
                // On any exception the singleton is not refreshed, ExceptionHelper handles the
                // error and the method returns false.
                ExceptionHelper.HandleException(ex);
                return false;
            }
        }


    }
}
