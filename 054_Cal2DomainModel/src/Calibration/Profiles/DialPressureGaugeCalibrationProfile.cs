/*
 * Builds a dial pressure gauge calibration profile. After the base class divides the set points,
 * it can apply a vacuum-direction check rule. The rule applies when the global DialPressureGauge
 * switch is on and the range is a compound gauge running from -0.1 MPa up to at least a configured
 * positive threshold. Then negative points are removed from both the merged points and
 * TestProgramPoints, and one check point tagged with VacuumDirectionCheckPointInnerID is inserted
 * at the front. Otherwise only that tag is cleared. Either way the merged points become Points,
 * and both collections are renumbered from 1.
 */
using System;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.Profiles
{
    [Serializable]
    public class DialPressureGaugeCalibrationProfile : PressureCalibrationProfile
    {
        /// <summary>
        /// Marker stored in CalibrationPointInfo.InnerID. It is how the inserted check point is
        /// recognised again so that its tag can be cleared on the next division.
        /// </summary>
        public const string VacuumDirectionCheckPointInnerID = "JJG52_2013_VacuumDirectionCheckPoint";
        #region .ctors

        public DialPressureGaugeCalibrationProfile() { }

        /// <summary>
        /// Copies the shared and pressure settings like the sibling profiles. A null source leaves
        /// defaults. This set carries over CalibrationMethod and not IsConverselyCalibration.
        /// </summary>
        public DialPressureGaugeCalibrationProfile(CalibrationProfileBase profile)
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

            this.CalibrationMethod = pp.CalibrationMethod;
            this.DeltaH = pp.DeltaH;
            this.GravityAcceleration = pp.GravityAcceleration;
            this.IsCheckStability = pp.IsCheckStability;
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
        /// True only for a range of the listed RangeType whose lower end converts to -0.1 MPa
        /// within 1e-8 and whose upper end is at least the threshold. For example, -100 to 300 kPa
        /// converts to -0.1 and 0.3 MPa, so with a threshold of 0.3 it qualifies. With an upper end
        /// of 0.15 MPa it does not. The 1e-8 slack absorbs rounding from unit conversion.
        /// </summary>
        public bool IsCompoundVacuumQualitativeCheckOnly()
        {
            if (Range == null  || Range.RangeType != PressureRangeType.V负压表和压力真空表量程)
                return false;
            var testPoint = Range.GetLowerPressure();
            double points = UnitConverter.TransferUnit(testPoint.P, testPoint.Unit, PressureUnit.MPa);
            if (Math.Abs(points - (-0.1)) > 1e-8)
                return false;
            var testPoint2 = Range.GetHigherPressure();
            double points2 = UnitConverter.TransferUnit(testPoint2.P, testPoint2.Unit, PressureUnit.MPa);
            double limit = GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckPositiveUpperLimitThreshold;
            // An unusable configured threshold (NaN, infinite or negative) falls back to 0.3 MPa.
            if (double.IsNaN(limit) || double.IsInfinity(limit) || limit < 0)
            {
                limit = 0.3;
            }
            return points2 >= limit - 1e-8;
        }

        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints()
        {
            var mergePoints = base.AutoDivideSetPoints();
            ApplyCompoundVacuumQualitativeCheckRule(mergePoints);
            ResetPointSequence(mergePoints);
            return mergePoints;
        }

        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints(UUTConfiguration config)
        {
            var mergePoints = base.AutoDivideSetPoints(config); 
            ApplyCompoundVacuumQualitativeCheckRule(mergePoints);
            ResetPointSequence(mergePoints);
            return mergePoints;
        }

        #endregion

        /// <summary>
        /// When the rule does not apply, stale check-point tags are still cleared from both
        /// collections so a point from an earlier division is no longer treated as the check point.
        /// The reference comparison keeps the same collection from being processed twice, which on
        /// the active path would insert two check points.
        /// </summary>
        private void ApplyCompoundVacuumQualitativeCheckRule(ObservableCollection<CalibrationPointInfo> mergePoints)
        {
            if (!(GlobalParam.Instance.DialPressureGauge.IsEnableVacuumDirectionCheck && IsCompoundVacuumQualitativeCheckOnly()))
            {
                this.ClearVacuumDirectionCheckPointInnerID(mergePoints);
                if (mergePoints != this.TestProgramPoints) this.ClearVacuumDirectionCheckPointInnerID(this.TestProgramPoints);
                this.Points = mergePoints;
                return;
            }
            // Order matters here. Negative points are removed before the check point is inserted,
            // so the check point survives even if its converted pressure is negative.
            this.ClearVacuumDirectionCheckPointInnerID(mergePoints);
            this.RemoveNegativePoints(mergePoints);
            this.InsertVacuumDirectionCheckPoint(mergePoints);
            if (mergePoints != this.TestProgramPoints)
            {
                this.ClearVacuumDirectionCheckPointInnerID(this.TestProgramPoints);
                this.RemoveNegativePoints(this.TestProgramPoints);
                this.InsertVacuumDirectionCheckPoint(this.TestProgramPoints);
            }
            this.Points = mergePoints;
        }
        /// <summary>
        /// The configured control pressure is given in MPa and converted into the range unit before
        /// insertion. Index 0 makes it the first point, so ResetPointSequence later numbers it 1.
        /// Without a range unit, nothing is inserted.
        /// </summary>
        private void InsertVacuumDirectionCheckPoint(ObservableCollection<CalibrationPointInfo> points)
        {
            if (points == null || this.Range == null || this.Range.Unit == null)
                return;
            var vacuumCheckPressureMpa = GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckControlPressure;
            var pressure = Pressure.ConvertTo(new Pressure(vacuumCheckPressureMpa, PressureUnit.MPa.Name), Range.Unit);
            points.Insert(0, new CalibrationPointInfo(pressure)
            {
                InnerID = VacuumDirectionCheckPointInnerID
            });
        }

        /// <summary>
        /// Only the tag is reset to null. The point itself stays in the collection, and null
        /// elements are skipped.
        /// </summary>
        private void ClearVacuumDirectionCheckPointInnerID(ObservableCollection<CalibrationPointInfo> points) { if (points == null) return; foreach (var point in points) { if (point?.InnerID == VacuumDirectionCheckPointInnerID) point.InnerID = null; } }

        private void RemoveNegativePoints(ObservableCollection<CalibrationPointInfo> points)
        {
            if (points == null)
                return;
            // The loop walks backwards so that RemoveAt does not shift points that have not yet
            // been visited. For example, in [-0.1, -0.05, 0.3] index 1 is removed first, then
            // index 0.
            for (int i = points.Count - 1; i >= 0; i--)
            {
                if (points[i].SetPoint < 0d)
                    points.RemoveAt(i);
            }
        }

        /// <summary>
        /// Numbers both collections 1..n in their current order. When they are the same instance,
        /// the second loop simply writes the same values again.
        /// </summary>
        private void ResetPointSequence(ObservableCollection<CalibrationPointInfo> mergePoints)
        {
            if (this.TestProgramPoints != null)
            {
                for (int i = 0; i < this.TestProgramPoints.Count; i++)
                {
                    this.TestProgramPoints[i].SequenceNumber = i + 1;
                }
            }
            if (mergePoints != null)
            {
                for (int j = 0; j < mergePoints.Count; j++)
                {
                    mergePoints[j].SequenceNumber = j + 1;
                }
            }
        }

    }
}
