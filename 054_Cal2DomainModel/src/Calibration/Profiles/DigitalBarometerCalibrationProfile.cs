/*
 * Builds a digital barometer calibration profile that post-processes the base division. When the
 * range unit is hPa, each interior point is snapped to the nearest multiple of 10 if the result
 * stays strictly inside the range, and then RoundSetPoint runs. The points are then sorted from
 * highest to lowest into a new collection and passed to SequencingService.SetCollectionSequence.
 * The copy constructor takes the shared settings from any profile and the pressure settings only
 * from a PressureCalibrationProfile.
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
    public class DigitalBarometerCalibrationProfile : PressureCalibrationProfile
    {
        #region .ctors

        public DigitalBarometerCalibrationProfile() { }

        /// <summary>
        /// A null source yields a default profile. A source that is not a pressure profile yields
        /// the shared settings only.
        /// </summary>
        public DigitalBarometerCalibrationProfile(CalibrationProfileBase profile)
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
        /// Snapping runs on the base order, before sorting, so index 0 and the last index are the
        /// base's first and last points, not the highest and lowest after sorting. The descending
        /// sort then fixes the final order used for sequencing.
        /// </summary>
        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints()
        {
            ObservableCollection<CalibrationPointInfo> mergePoints = base.AutoDivideSetPoints();


            ModDivisionPoints(mergePoints);

            mergePoints =
            new ObservableCollection<CalibrationPointInfo>(
            mergePoints.OrderByDescending(p => p.SetPoint));

            SequencingService.SetCollectionSequence(mergePoints);

            return mergePoints;
        }

        /// <summary>
        /// Same snap, sort and sequence steps, applied to the points the base derives from the
        /// given configuration.
        /// </summary>
        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints(UUTConfiguration config)
        {
            ObservableCollection<CalibrationPointInfo> mergePoints = base.AutoDivideSetPoints(config);

            ModDivisionPoints(mergePoints);

            mergePoints =
            new ObservableCollection<CalibrationPointInfo>(
            mergePoints.OrderByDescending(p => p.SetPoint));

            SequencingService.SetCollectionSequence(mergePoints);
            return mergePoints;
        }

        #endregion

        /// <summary>
        /// Changes points in place and only for hPa ranges. Other units pass through unchanged.
        /// Math.Round with no mode rounds halves to even. For example, 1013.7 becomes 1010, and
        /// 1025 gives 102.5, which rounds to 102 and so becomes 1020.
        /// </summary>
        internal void ModDivisionPoints(ObservableCollection<CalibrationPointInfo> mergePoints)
        {
            if(Range.Unit==PressureUnit.HPa)
            {
                // The first and last points are skipped, so the range ends keep their exact
                // values.
                for (int i = 1; i < mergePoints.Count-1; i++)
                {
                    double mod = 10 * Math.Round((mergePoints[i].SetPoint / 10), 0);
                    // A snapped value on or beyond either range bound is rejected, and the point
                    // keeps its unsnapped value.
                    if(mod > Range.Down.P && mod < Range.Up.P)
                    {
                        mergePoints[i].SetPoint = mod; 
                    }
                }
                // RoundSetPoint runs only on the hPa path, after snapping.
                RoundSetPoint(mergePoints);
            }
        }
    }
}
