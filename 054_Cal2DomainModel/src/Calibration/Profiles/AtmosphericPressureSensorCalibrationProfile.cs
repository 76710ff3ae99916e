/*
 * Builds a pressure calibration profile whose automatic set-point division returns the points from
 * highest to lowest. The copy constructor takes the shared profile settings from any
 * CalibrationProfileBase, and takes the pressure-specific settings only when the source is itself
 * a PressureCalibrationProfile. Both AutoDivideSetPoints overloads let the base class produce the
 * points. Each then sorts them in descending SetPoint order into a new collection and passes that
 * collection to SequencingService.SetCollectionSequence before returning it.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.Profiles
{
    [Serializable]
    public class AtmosphericPressureSensorCalibrationProfile : PressureCalibrationProfile
    {
        #region .ctors

        public AtmosphericPressureSensorCalibrationProfile() { }

        /// <summary>
        /// Converts an existing profile into this type. A null source leaves every property at its
        /// default instead of throwing, so callers receive an empty profile rather than an error.
        /// </summary>
        public AtmosphericPressureSensorCalibrationProfile(CalibrationProfileBase profile)
        {
            if (profile == null)
            {
                return;
            }

            //引入基类数据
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

            // A source that is only a CalibrationProfileBase stops here with just the shared
            // settings. Pressure fields such as Range, DeltaH and MediumDensity then keep their
            // defaults. This set copies IsConverselyCalibration but not CalibrationMethod.
            PressureCalibrationProfile pp = profile as PressureCalibrationProfile;
            if (pp == null)
            {
                return;
            }

            this.DeltaH = pp.DeltaH;
            this.GravityAcceleration = pp.GravityAcceleration;
            this.IsCheckStability = pp.IsCheckStability;
            this.IsConverselyCalibration = pp.IsConverselyCalibration;
            this.IsDefaultDescEqualAsc = pp.IsDefaultDescEqualAsc;
            this.IsEnableAltitudeCorrection = pp.IsEnableAltitudeCorrection;
            this.IsGasMediume = pp.IsGasMediume;
            this.IsOverPressure = pp.IsOverPressure;
            this.IsPositiveVerify = pp.IsPositiveVerify;
            this.IsReferenceJudgeStable = pp.IsReferenceJudgeStable;
            this.IsTapping = pp.IsTapping;
            this.LimitCountCapacity = pp.LimitCountCapacity;
            this.LimitTimeCapacity = pp.LimitTimeCapacity;
            this.MediumDensity = pp.MediumDensity;
            this.NegativeSetPointNumber = pp.NegativeSetPointNumber;
            this.OverDuration = pp.OverDuration;
            this.OverPercent = pp.OverPercent;
            this.PressureControlAccuracy = pp.PressureControlAccuracy;
            this.Range = pp.Range;
            this.RelativeMolecularMass = pp.RelativeMolecularMass;
            this.Stability = pp.Stability;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sorting happens before SetCollectionSequence, so whatever ordering it records follows
        /// the descending set points. For example, base points 0, 50, 100 come back as 100, 50, 0.
        /// The returned collection is a new instance, not the one the base produced.
        /// </summary>
        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints()
        {
            ObservableCollection<CalibrationPointInfo> mergePoints = base.AutoDivideSetPoints();
            mergePoints =
                new ObservableCollection<CalibrationPointInfo>(
                    mergePoints.OrderByDescending(p => p.SetPoint));
            SequencingService.SetCollectionSequence(mergePoints);
            return mergePoints;
        }

        /// <summary>
        /// Same descending reorder and sequencing as the parameterless overload, applied to the
        /// points the base derives from the given UUT configuration.
        /// </summary>
        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints(UUTConfiguration config)
        {
            ObservableCollection<CalibrationPointInfo> mergePoints = base.AutoDivideSetPoints(config);
            mergePoints =
                new ObservableCollection<CalibrationPointInfo>(
                    mergePoints.OrderByDescending(p => p.SetPoint));
            SequencingService.SetCollectionSequence(mergePoints);
            return mergePoints;
        }

        #endregion
    }
}
