/*
 * Builds and maintains the calibration point list for dial pressure gauges, with one special rule.
 * The rule applies only when the global vacuum-direction check is enabled and the profile is a
 * compound-vacuum qualitative-check-only profile. In that case, negative set points and
 * auto-divide ranges with a non-positive upper bound are dropped, and a marked check point at the
 * configured control pressure is inserted first. When the rule does not apply, the marker is
 * cleared from existing points. The rule is enforced when a profile is assigned, when points are
 * initialised from a profile, and when points are generated, and each of these ends by
 * resequencing.
 */
using System.Collections.ObjectModel;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.CalibrationPointProfile
{
    /// <summary>
    /// 表压表检定测试点设置界面的Viewmodel
    /// </summary>
    public class DialPressureGaugeCalibrationPointProfileViewModel : CalibrationPointProfileBaseViewModel
    {
        /// <summary>
        /// InnerID value that tags the inserted vacuum-direction check point, so later passes can
        /// find it and clear its tag.
        /// </summary>
        private const string VacuumDirectionCheckInnerId = "JJG52_2013_VacuumDirectionCheckPoint";

        #region 属性

        /// <summary>
        /// 检定测试点方案
        /// </summary>
        public override CalibrationPointProfileBase PointProfile
        {
            set
            {
                // Normalising before the base setter stores the value means the stored profile
                // already reflects the rule.
                NormalizePointProfile(value);
                base.PointProfile = value;
            }
            get
            {
                return base.PointProfile;
            }
        }  

        #endregion

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="profile">检定方案</param>
        public DialPressureGaugeCalibrationPointProfileViewModel(CalibrationProfileBase profile)
            : base(profile)
        {
        }

        #region 方法

        public override void InitAutoDividRangeTools(CalibrationProfileBase profile)
        {
            base.InitAutoDividRangeTools(profile);

            if (!ShouldApplyCompoundVacuumQualitativeCheckRule())
            {
                return;
            }

            // The loop runs in reverse so RemoveAt does not shift entries not yet visited; with Up
            // values -0.1, 0 and 1.6, only the 1.6 range remains.
            for (var i = PointProfile.AutoDividRangeInfos.Count - 1; i >= 0; i--)
            {
                if (PointProfile.AutoDividRangeInfos[i].Up <= 0)
                {
                    PointProfile.AutoDividRangeInfos.RemoveAt(i);
                }
            }

            // Signals the change after the list has been pruned.
            AutoDividRangeToolChanged();
        }

        /// <summary>
        /// 获取检定点数据
        /// </summary>
        public override void GetPoints()
        {
            base.GetPoints();
            // The rule runs on the generated points before markers are cleared and numbers are
            // assigned, so the check point inserted at index 0 is numbered first.
            ApplyCompoundVacuumQualitativeCheckRule(AutoDividPoints);
            RemoveVacuumDirectionCheckPointIfNotApplied(AutoDividPoints);
            UpdateBindingSetPoint(AutoDividPoints);
            AutoDividPoints = SequencingService.SetCollectionSequence<CalibrationPointInfo>(AutoDividPoints);
        }

        /// <summary>
        /// 初始化检定点显示数据
        /// </summary>
        /// <param name="profile">检定方案</param>
        public override void InitPointProfilePoints(CalibrationProfileBase profile)
        {
            base.InitPointProfilePoints(profile);

            if (!ShouldApplyCompoundVacuumQualitativeCheckRule())
            {
                // With the rule off, points loaded from a profile may still carry the marker, so
                // it is cleared but the points are kept.
                ClearVacuumDirectionCheckPointInnerID(PointProfile.Points);
                UpdateBindingSetPoint(PointProfile.Points);
            }
            else
            {
                ApplyCompoundVacuumQualitativeCheckRule(PointProfile.Points);
                UpdateBindingSetPoint(PointProfile.Points);
            }

            UpdatePointsSequenceNumber();
        }

        public void NormalizePointProfile(CalibrationPointProfileBase pointProfile)
        {
            // Returns without changes when the profile or its point list is null.
            if (pointProfile?.Points == null)
            {
                return;
            }

            if (ShouldApplyCompoundVacuumQualitativeCheckRule())
            {
                ApplyCompoundVacuumQualitativeCheckRule(pointProfile.Points);
            }
            else
            {
                ClearVacuumDirectionCheckPointInnerID(pointProfile.Points);
            }

            UpdateBindingSetPoint(pointProfile.Points);
            // SetCollectionSequence returns a collection, which is assigned back to the profile.
            pointProfile.Points = SequencingService.SetCollectionSequence<CalibrationPointInfo>(pointProfile.Points);
        }

        private bool ShouldApplyCompoundVacuumQualitativeCheckRule()
        {
            // The global switch is checked first; the profile's own test is reached only when the
            // switch is on.
            if (!GlobalParam.Instance.DialPressureGauge.IsEnableVacuumDirectionCheck)
            {
                return false;
            }

            var profile = _CalibrationProfile as DialPressureGaugeCalibrationProfile;
            return profile != null && profile.IsCompoundVacuumQualitativeCheckOnly();
        }

        private void ApplyCompoundVacuumQualitativeCheckRule(ObservableCollection<CalibrationPointInfo> points)
        {
            if (!ShouldApplyCompoundVacuumQualitativeCheckRule() || points == null)
            {
                return;
            }

            // Existing markers are cleared before insertion, so the point added below ends up as
            // the only one with the marker.
            ClearVacuumDirectionCheckPointInnerID(points);

            for (var i = points.Count - 1; i >= 0; i--)
            {
                // Only strictly negative set points are removed; a point at 0 is kept.
                if (points[i].SetPoint < 0)
                {
                    points.RemoveAt(i);
                }
            }

            InsertVacuumDirectionCheckPoint(points);
        }

        private void RemoveVacuumDirectionCheckPointIfNotApplied(ObservableCollection<CalibrationPointInfo> points)
        {
            if (ShouldApplyCompoundVacuumQualitativeCheckRule())
            {
                return;
            }

            ClearVacuumDirectionCheckPointInnerID(points);
        }

        private void ClearVacuumDirectionCheckPointInnerID(ObservableCollection<CalibrationPointInfo> points)
        {
            if (points == null)
            {
                return;
            }

            foreach (var point in points)
            {
                if (point?.InnerID == VacuumDirectionCheckInnerId)
                {
                    point.InnerID = null;
                }
            }
        }

        private void InsertVacuumDirectionCheckPoint(ObservableCollection<CalibrationPointInfo> points)
        {
            var profile = _CalibrationProfile as DialPressureGaugeCalibrationProfile;
            // Without a range unit, no check point is inserted, even though the negative points
            // have already been removed.
            if (points == null || profile?.Range?.Unit == null)
            {
                return;
            }

            var controlPressureMpa = GlobalParam.Instance.DialPressureGauge.VacuumDirectionCheckControlPressure;
            // The control pressure is stored in MPa and converted to the range unit; for example,
            // 0.1 MPa becomes 100 kPa on a kPa range.
            var controlPressure = Pressure.ConvertTo(new Pressure(controlPressureMpa, PressureUnit.MPa.Name), profile.Range.Unit);
            points.Insert(0, new CalibrationPointInfo(controlPressure)
            {
                InnerID = VacuumDirectionCheckInnerId
            });
        }

        #endregion
    }
}
