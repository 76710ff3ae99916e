using System;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.MetroCategory;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.CalibrationPointProfile.LocomotivePressureGauge
{
    /// <summary>
    ///  JJG170-2011-DZ机车用压力表 压力定制点检定点配置模版
    /// </summary>
    [Serializable]
    public class LocomotivePressureCalibrationPointProfile: CalibrationPointProfileBase
    {
        /// <summary>
        /// Points offered as the regular points of this template. Unlike the selection below, this
        /// list is part of the serialized template.
        /// </summary>
        private ObservableCollection<CalibrationPointInfo> _CommonPoints = new ObservableCollection<CalibrationPointInfo>();

        /// <summary>
        /// 常规点
        /// </summary>
        public ObservableCollection<CalibrationPointInfo> CommonPoints
        {
            get { return _CommonPoints; }
            set { SetPropertyValue(ref _CommonPoints, value, () => CommonPoints); }
        }

        /// <summary>
        /// Left out of binary serialization, so after deserialization this field is null rather
        /// than a fresh empty point. It only holds the UI selection.
        /// </summary>
        [NonSerialized]
        private CalibrationPointInfo _SelectedCommonPoint = new CalibrationPointInfo();

        /// <summary>
        /// 常规点 选择的
        /// </summary>
        public CalibrationPointInfo SelectedCommonPoint
        {
            get { return _SelectedCommonPoint; }
            set { SetPropertyValue(ref _SelectedCommonPoint, value, () => SelectedCommonPoint); }
        }

        /// <summary>
        /// Regular points spread over intervals. Per its own summary, these are used when no
        /// regular point is chosen.
        /// </summary>
        private ObservableCollection<CalibrationPointInfo> _CommonIntervalPoints = new ObservableCollection<CalibrationPointInfo>();

        /// <summary>
        ///  常规点 - 区间分布(不选常规点）
        /// </summary>
        public ObservableCollection<CalibrationPointInfo> CommonIntervalPoints
        {
            get { return _CommonIntervalPoints; }
            set { SetPropertyValue(ref _CommonIntervalPoints, value, () => CommonIntervalPoints); }
        }


    }
}
