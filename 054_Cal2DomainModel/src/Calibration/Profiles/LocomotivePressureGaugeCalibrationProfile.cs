/*
 * A pressure calibration profile that adds a change-notified collection of common interval points,
 * starting empty, and keeps the inherited one-way point division.
 */
using System;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.DomainModel.Calibration.Profiles
{
    /// <summary>
    /// 机车压力表校准设置
    /// </summary>
    [Serializable]
    public class LocomotivePressureGaugeCalibrationProfile : PressureCalibrationProfile
    {
        /// <summary>
        /// 公共分度点
        /// </summary>
        public ObservableCollection<CalibrationPointInfo> CommonIntervalPoints { get => _CommonIntervalPoints;
            set => SetPropertyValue(ref _CommonIntervalPoints, value, () => CommonIntervalPoints); }

        /// <summary>
        /// 按照单程分点
        /// </summary>
        /// <returns></returns>
        public override ObservableCollection<CalibrationPointInfo> GetOneWayCalibrationPoints(double pressureMin, double pressureMax, string unit, int pointCount)
        {
            // Delegates unchanged, so the division matches PressureCalibrationProfile exactly.
            return base.GetOneWayCalibrationPoints(pressureMin, pressureMax, unit, pointCount);
        }

        /// <summary>
        /// Starts as an empty collection, so a new profile never returns null for
        /// CommonIntervalPoints.
        /// </summary>
        private ObservableCollection<CalibrationPointInfo> _CommonIntervalPoints = new ObservableCollection<CalibrationPointInfo>();
    }
}
