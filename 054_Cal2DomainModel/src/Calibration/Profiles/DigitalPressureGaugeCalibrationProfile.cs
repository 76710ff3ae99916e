/*
 * A digital pressure gauge calibration profile with a stability test item. The copy constructor
 * builds one from any existing profile. It copies the general settings, and also the
 * pressure-specific ones when the source is a pressure profile. CreateProfile picks the profile
 * type from the test program's configuration ID and reuses the given profile where its type
 * already fits. InitializeTestItems binds a UUT configuration and, on its first call only, creates
 * the stability result item. That item's check flag and status come from the matching calibration
 * item for the device's service condition.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Wpf.Helpers;

namespace Cal2.DomainModel.Calibration.Profiles
{
    /// <summary>
    /// 数字压力表作业项
    /// </summary>
    [Serializable]
    public class DigitalPressureGaugeCalibrationProfile : PressureCalibrationProfile
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DigitalPressureGaugeCalibrationProfile()
        {
            // The copy constructor chains here through this(), so ShowStability is already true
            // before any copied value is assigned.
            ShowStability = true;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public DigitalPressureGaugeCalibrationProfile(CalibrationProfileBase profile) : this()
        {
            // A null source leaves a default profile whose only set value is ShowStability.
            // CreateProfile relies on this when it wraps a null profile.
            if (profile == null)
                return;
            AtmosphereUnit = profile.AtmosphereUnit;
            AtmosphereValue = profile.AtmosphereValue;
            EnvitonmentAtmosphereRange = profile.EnvitonmentAtmosphereRange;
            EnvitonmentHumidityRange = profile.EnvitonmentHumidityRange;
            EnvitonmentTemperatureRange = profile.EnvitonmentTemperatureRange;
            CalibrationDate = profile.CalibrationDate;
            CalPlace = profile.CalPlace;
            Cycles = profile.Cycles;
            DivisionMethod = profile.DivisionMethod;
            EnableExercise = profile.EnableExercise;
            ExerciseCount = profile.ExerciseCount;
            Humidity = profile.Humidity;
            IsAsFoundAsLeftSaveOption = profile.IsAsFoundAsLeftSaveOption;
            IsAsFoundSaveOption = profile.IsAsFoundSaveOption;
            IsAsLeftSaveOption = profile.IsAsLeftSaveOption;
            MaximunSetPointNumber = profile.MaximunSetPointNumber;
            MinimumSetPointNumber = profile.MinimumSetPointNumber;
            Points = profile.Points;
            SetPointNumber = profile.SetPointNumber;
            Temperature = profile.Temperature;
            TemperatureUnit = profile.TemperatureUnit;
            IsEnvironmentRange = profile.IsEnvironmentRange;
            TestProgramPoints = profile.TestProgramPoints;
            UUTConfiguration = profile.UUTConfiguration;
            Verifier = profile.Verifier;
            WorkMedium = profile.WorkMedium;

            // Pressure-only settings are copied only from pressure profiles. From any other base
            // profile they keep their defaults.
            if (profile is PressureCalibrationProfile)
            {
                var pressProfile = profile as PressureCalibrationProfile;
                DeltaH = pressProfile.DeltaH;
                GravityAcceleration = pressProfile.GravityAcceleration;
                IsCheckStability = pressProfile.IsCheckStability;
                IsConverselyCalibration = pressProfile.IsConverselyCalibration;
                IsDefaultDescEqualAsc = pressProfile.IsDefaultDescEqualAsc;
                IsEnableAltitudeCorrection = pressProfile.IsEnableAltitudeCorrection;
                IsGasMediume = pressProfile.IsGasMediume;
                IsOverPressure = pressProfile.IsOverPressure;
                IsPositiveVerify = pressProfile.IsPositiveVerify;
                IsReferenceJudgeStable = pressProfile.IsReferenceJudgeStable;
                IsTapping = pressProfile.IsTapping;
                LimitCountCapacity = pressProfile.LimitCountCapacity;
                LimitTimeCapacity = pressProfile.LimitTimeCapacity;
                MediumDensity = pressProfile.MediumDensity;
                NegativeSetPointNumber = pressProfile.NegativeSetPointNumber;
                OverDuration = pressProfile.OverDuration;
                OverPercent = pressProfile.OverPercent;
                PressureControlAccuracy = pressProfile.PressureControlAccuracy;
                Range = pressProfile.Range;
                RelativeMolecularMass = pressProfile.RelativeMolecularMass;
                Stability = pressProfile.Stability;
            }
        }
        /// <summary>
        /// Backing field for the stability result item. It stays null until the first
        /// InitializeTestItems call, and later calls reuse it rather than replace it.
        /// </summary>
        private TestResultItemBase _TestItemOfStability;
        public TestResultItemBase TestItemOfStability { 
            get { return _TestItemOfStability; }
            set { SetPropertyValue(ref _TestItemOfStability, value, () => TestItemOfStability); }
        }

        
        /// <summary>
        /// 测试方法信息设置
        /// </summary>
        public void InitializeTestItems(TestProgramConfiguration testProgramConfiguration, UUTBaseInfo dutInfo)
        {
            // A missing program configuration or device info makes the call do nothing, so
            // UUTConfiguration and the stability item stay as they were.
            if(testProgramConfiguration==null||dutInfo==null)
                return;
            InitializeTestItems(testProgramConfiguration.Configuration,dutInfo.ServiceCondition);
        }

        /// <summary>
        /// 测试方法信息设置
        /// </summary>
        public void InitializeTestItems(UUTConfiguration configuration,ServiceConditionType serviceConditionType)
        {
            // The configuration is stored on every call, even when the stability item already
            // exists. It is not null-checked, and the Where on its item list below needs it to be
            // non-null.
            UUTConfiguration = configuration;

            // Only calibration items whose service condition equals the device's are searched for
            // the stability item's code.
            var calibrationItems = new ObservableCollection<CalibrationItem>(configuration.CalibrationItemList.Where(t => t.ServiceCondition == serviceConditionType));
            // The stability item is built with IsCheck true and status InCalibration. Those
            // defaults stand when no calibration item with its code exists for this service
            // condition.
            if (TestItemOfStability == null)
            {
                TestItemOfStability = new TestResultItemBase("Stability")
                    {
                        IsCheck = true,
                        TestItemStatus = CalibrationRecordTestItemStatus.InCalibration
                    };
                // The lookup uses the code that the newly built "Stability" item reports.
                // FirstOrDefault takes the first match when several items share that code.
                var calibrationItem = calibrationItems.Where(t => t.Code == TestItemOfStability.CalibrationItemCode).FirstOrDefault();
                if (calibrationItem != null)
                {
                    // The item is checked only when the configured status's StatusID equals that
                    // of InCalibration. Every other status unchecks it.
                    if (calibrationItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                    {
                        TestItemOfStability.IsCheck = true;
                    }
                    else
                    {
                        TestItemOfStability.IsCheck = false;
                    }
                    // The configured status is translated into a record status by the private
                    // mapping below.
                    TestItemOfStability.TestItemStatus = this.CalibrationItemConfigToCalibrationRecordTestItemStatus(calibrationItem.SelectedStatus);
                }
            }
        }
        
        /// <summary>
        /// Maps configuration choices onto record statuses: JoinCalibration gives InCalibration,
        /// AlwaysPass gives Pass, NeverCalibration gives NotCalibration. Any other value falls back
        /// to the InCalibration default set at the start.
        /// </summary>
        private CalibrationRecordTestItemStatus CalibrationItemConfigToCalibrationRecordTestItemStatus(CalibrationItemConfig calibrationItemConfig)
        {
            var result = CalibrationRecordTestItemStatus.InCalibration;
            if (calibrationItemConfig == CalibrationItemConfig.JoinCalibration)
            {
                result = CalibrationRecordTestItemStatus.InCalibration;
            }
            else if (calibrationItemConfig == CalibrationItemConfig.AlwaysPass)
            {
                result = CalibrationRecordTestItemStatus.Pass;
            }
            else if (calibrationItemConfig == CalibrationItemConfig.NeverCalibration)
            {
                result = CalibrationRecordTestItemStatus.NotCalibration;
            }

            return result;
        }

        public static CalibrationProfileBase CreateProfile(CalibrationProfileBase profile, TestProgramConfiguration testConfiguration)
        {
            var result = profile;
            // Only a configuration with this exact ID gets a digital profile. A null
            // configuration, or a null inner Configuration, fails the comparison and takes the
            // else branch. A profile that is already digital is returned unchanged; any other
            // profile, null included, is wrapped by the copy constructor.
            if (testConfiguration?.Configuration?.ID == "9D6C2F834ECD44E1819269782368E521")
            {
                var digitalProfile = result as DigitalPressureGaugeCalibrationProfile ?? new DigitalPressureGaugeCalibrationProfile(result);
                result = digitalProfile;
            }
            else
            {
                // Any pressure profile, a digital one included, is returned as is. Other profile
                // types, and null, are replaced by a fresh default pressure profile that keeps
                // none of their settings.
                result = result as PressureCalibrationProfile ?? new PressureCalibrationProfile();
            }
            return result;
        }
    }
}
