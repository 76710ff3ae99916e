/*
 * Holds the settings for calibrating a pressure transmitter: everything from
 * PressureCalibrationProfile plus the transmitter subtype, a HART selection and power-supply
 * options. Setting PressureTransmitterType derives IsHART, which has no other setter in this
 * class, and setting PowerSupplyType recomputes ShowPowerSupplyValue. The copy constructor builds
 * a transmitter profile from any CalibrationProfileBase. It copies the common fields and, when the
 * source is a pressure profile, the pressure fields too. ToString renders the cycles, the set
 * points and, for HART types, the chosen HART value as one localized summary line.
 */
using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.Profiles
{
    /// <summary>
    /// 压力变送器校准存储配置（状态基本信息+压力校准配置）
    /// </summary>
    [Serializable]
    public class PressureTransmitterCalibrationProfile : PressureCalibrationProfile
    {
        /// <summary>
        /// Starts at the subtype looked up by id 10030010, with IsHART false to match, because
        /// field initializers bypass the property setter that would otherwise derive the flag.
        /// </summary>
        private UUTType _PressureTransmitterType = UUTTypeHelper.GetUUTSubType(10030010);
        private bool _IsHART = false;

        /// <summary>
        /// Kept and serialized whatever IsHART is, but ToString includes it only when IsHART is
        /// true.
        /// </summary>
        private HART _SelectedHART = default(HART);

        private PressureTransmitterSupplyType _PowerSupplyType;
        /// <summary>
        /// Excluded from serialization, so after deserialization it reads false until
        /// PowerSupplyType is assigned again through its setter.
        /// </summary>
        [NonSerialized]
        private bool _ShowPowerSupplyValue;
        private double _PowerSupplyValue;
        #region 压力变送器属性
        public UUTType PressureTransmitterType
        {
            get { return _PressureTransmitterType; }
            set
            {
                SetPropertyValue(ref _PressureTransmitterType, value, "PressureTransmitterType");
                // Recomputed on every assignment, even when SetPropertyValue finds the type
                // unchanged; it is true only for subtype id 10030020.
                this.IsHART = _PressureTransmitterType.UUTTypeID == 10030020;
            }
        }

        public bool IsHART
        {
            get { return _IsHART; }
            private set
            {
                SetPropertyValue(ref _IsHART, value, "IsHART");
            }
        }

        public HART SelectedHART
        {
            get { return _SelectedHART; }
            set
            {
                SetPropertyValue(ref _SelectedHART, value, "SelectedHART");
            }
        }
        /// <summary>
        /// 电源方式，请参考PressureTransmitterSupplyType定义
        /// </summary>
        public PressureTransmitterSupplyType PowerSupplyType
        {
            get { return _PowerSupplyType; }
            set
            {
                // The display flag is updated before the new value is stored, so listeners of
                // ShowPowerSupplyValue are notified ahead of PowerSupplyType. It is true only for
                // VoltageOutputSuppluy and is left as it was when value is null.
                if (value != null)
                {
                    this.ShowPowerSupplyValue = (value == PressureTransmitterSupplyType.VoltageOutputSuppluy);
                }
                SetPropertyValue(ref _PowerSupplyType, value, () => PowerSupplyType);
            }
        }

        public string PowerSupplyUnit
        {
            get
            {
                // Fixed unit for PowerSupplyValue, with no setter and no change notification.
                return "V";
            }
        }
        /// <summary>
        /// 是否显示电源数值
        /// </summary>
        public bool ShowPowerSupplyValue
        {
            get { return _ShowPowerSupplyValue; }
            set
            {
                SetPropertyValue(ref _ShowPowerSupplyValue, value, () => ShowPowerSupplyValue);
            }
        }
        /// <summary>
        /// 电源值
        /// </summary>
        public double PowerSupplyValue
        {
            get { return _PowerSupplyValue; }
            set
            {
                SetPropertyValue(ref _PowerSupplyValue, value, () => PowerSupplyValue);
            }
        }
        #endregion


        public PressureTransmitterCalibrationProfile()
            : base()
        {
        }

        public PressureTransmitterCalibrationProfile(CalibrationProfileBase profile)
            : this()
        {
            // A null source yields a profile with only the constructor defaults.
            if (profile == null) return;

            #region CalibrationProfileBase
            // Common fields go through their property setters, so each one raises its change
            // notification. The transmitter-specific fields (type, HART, power supply) are not
            // taken from the source and keep their defaults, even when the source is itself a
            // transmitter profile.
            this.AtmosphereUnit = profile.AtmosphereUnit;
            this.AtmosphereValue = profile.AtmosphereValue;
            this.EnvitonmentAtmosphereRange = profile.EnvitonmentAtmosphereRange;
            this.EnvitonmentHumidityRange = profile.EnvitonmentHumidityRange;
            this.EnvitonmentTemperatureRange = profile.EnvitonmentTemperatureRange;
            this.CalibrationDate = profile.CalibrationDate;
            this.CalPlace = profile.CalPlace;
            this.Cycles = profile.Cycles;
            this.DivisionMethod = profile.DivisionMethod;
            this.EnableExercise = profile.EnableExercise;
            this.ExerciseCount = profile.ExerciseCount;
            this.Humidity = profile.Humidity;
            this.IsAsFoundAsLeftSaveOption = profile.IsAsFoundAsLeftSaveOption;
            this.IsAsFoundSaveOption = profile.IsAsFoundSaveOption;
            this.IsAsLeftSaveOption = profile.IsAsLeftSaveOption;
            this.MaximunSetPointNumber = profile.MaximunSetPointNumber;
            this.MinimumSetPointNumber = profile.MinimumSetPointNumber;
            this.Points = profile.Points;
            this.SetPointNumber = profile.SetPointNumber;
            this.Temperature = profile.Temperature;
            this.TemperatureUnit = profile.TemperatureUnit;
            this.IsEnvironmentRange = profile.IsEnvironmentRange;
            this.TestProgramPoints = profile.TestProgramPoints;
            this.UUTConfiguration = profile.UUTConfiguration;
            this.Verifier = profile.Verifier;
            this.WorkMedium = profile.WorkMedium;
            #endregion

            #region PressureCalibrationProfile
            // A source that is not a pressure profile stops here, leaving the pressure-specific
            // fields at their defaults.
            PressureCalibrationProfile temp = profile as PressureCalibrationProfile;
            if (temp == null)
                return;

            this.DeltaH = temp.DeltaH;
            this.GravityAcceleration = temp.GravityAcceleration;
            this.IsCheckStability = temp.IsCheckStability;
            this.IsConverselyCalibration = temp.IsConverselyCalibration;
            this.IsDefaultDescEqualAsc = temp.IsDefaultDescEqualAsc;
            this.IsEnableAltitudeCorrection = temp.IsEnableAltitudeCorrection;
            this.IsGasMediume = temp.IsGasMediume;
            this.IsOverPressure = temp.IsOverPressure;
            this.IsPositiveVerify = temp.IsPositiveVerify;
            this.IsReferenceJudgeStable = temp.IsReferenceJudgeStable;
            this.IsTapping = temp.IsTapping;
            this.LimitCountCapacity = temp.LimitCountCapacity;
            this.LimitTimeCapacity = temp.LimitTimeCapacity;
            this.MediumDensity = temp.MediumDensity;
            this.NegativeSetPointNumber = temp.NegativeSetPointNumber;
            this.OverDuration = temp.OverDuration;
            this.OverPercent = temp.OverPercent;
            this.PressureControlAccuracy = temp.PressureControlAccuracy;
            this.Range = temp.Range;
            this.RelativeMolecularMass = temp.RelativeMolecularMass;
            this.Stability = temp.Stability;
            #endregion
        }

        public override string ToString()
        {
            // Returns an empty string when there is nothing to summarize: no points, no division
            // method, or zero cycles.
            if (Points == null || Points.Count == 0
                || DivisionMethod == null || Cycles == 0) return string.Empty;

            string pointString = string.Empty;
            // Joins the points with ", " and leaves no trailing separator; e.g. points "0" and
            // "50" with Cycles 3 give "<cycles label>:3;   <set points label>:0, 50".
            for (int i = 0; i < Points.Count; i++)
            {
                if (i == 0)
                    pointString = Points[i].ToString();
                else
                    pointString += ", " + Points[i].ToString();
            }

            string msg = string.Empty;
            msg = string.Format("{0}:{1};   {2}:{3}",
                        LanguageHelper.Instance.GetString("LANG_PROFILE_CYCLES"), Cycles,
                        LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTS"), pointString);
            // The HART part is appended only for HART transmitters, after a further ";   "
            // separator.
            if (IsHART)
            {
                msg += string.Format(";   {0}:{1}", LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETHART"), this.SelectedHART.ToString());
            }
            return msg;
        }
    }
}
