/*
 * Point profile for I/P converter pressure gauges: the base point profile plus an electric signal
 * range, which the view model copies from the calibration profile.
 */
using System;
using Cal2.DomainModel.Calibration.Profiles;
using System.Windows;
using Cal2.Util;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.DomainModel.Calibration.CalibrationPointProfile.IPConvertsPressureGauge
{
    /// <summary>
    /// I/P转换器压力表(JJG270-2008) 压力定制点检定点配置模版
    /// </summary>
    [Serializable]
    public class IPConvertsPressureCalibrationPointProfile: CalibrationPointProfileBase
    {
        private Signal _ElectricRange;
        public Signal ElectricRange
        {
            get { return _ElectricRange; }
            set { SetPropertyValue(ref _ElectricRange, value, () => ElectricRange); }
        }
    }
}
