/*
 * View model that edits I/P converter calibration points over an
 * IPConvertsPressureCalibrationPointProfile. It copies the electric range from the calibration
 * profile when constructed. It builds a single auto-divide range entry spanning that electric
 * range, and new points start in its unit.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Windows.Mvvm;
using System;
using System.Linq;

namespace Cal2.DomainModel.Calibration.CalibrationPointProfile.IPConvertsPressureGauge
{
    /// <summary>
    /// I/P转换器压力表(JJG270-2008)的检定点配置模版
    /// </summary>
    public class IPConvertsPressureCalibrationPointProfileViewModel: CalibrationPointProfileBaseViewModel
    {
        private CalibrationPointProfileBase _PointProfile = new IPConvertsPressureCalibrationPointProfile();

        /// <summary>
        /// Storing a new profile also calls GetPoints. IPConvertsPointProfile is null when the
        /// assigned profile is of another type.
        /// </summary>
        public override CalibrationPointProfileBase PointProfile
        {
            get { return _PointProfile; }
            set
            {
                SetPropertyValue(ref _PointProfile, value, () => PointProfile);
                GetPoints();
            }
        }

        public IPConvertsPressureCalibrationPointProfile IPConvertsPointProfile
        {
            get { return _PointProfile as IPConvertsPressureCalibrationPointProfile; }
        }

        /// <summary>
        /// After the base constructor runs, the electric range is copied only when the profile is
        /// an IPConvertersCalibrationProfile; otherwise ElectricRange keeps its prior value.
        /// </summary>
        public IPConvertsPressureCalibrationPointProfileViewModel(CalibrationProfileBase profile)
            :base(profile)
        {
            GetElectricRange(profile);
        }

        /// <summary>
        /// 初始化  电信号范围
        /// </summary>
        public void GetElectricRange(CalibrationProfileBase profile)
        {
            IPConvertersCalibrationProfile ipProfile = profile as IPConvertersCalibrationProfile;
            if (ipProfile != null)
            {
                IPConvertsPointProfile.ElectricRange = ipProfile.ElectricRange;
            }
        }

        /// <summary>
        /// 初始化自动分割量程工具
        /// </summary>
        public override void InitAutoDividRangeTools(CalibrationProfileBase profile)
        {
            IPConvertersCalibrationProfile ipProfile = profile as IPConvertersCalibrationProfile;

            // Clearing first leaves exactly one entry after the Add below, however often this
            // runs.
            IPConvertsPointProfile.AutoDividRangeInfos.Clear();

            // Counts points whose set point is 0 or more; set points 0, 4 and -1 give 2. A null or
            // empty point list falls back to SetPointNumber.
            int setPointNum = (ipProfile.Points != null && ipProfile.Points.Count > 0) ?
                ipProfile.Points.Where(t => t.SetPoint >= 0).Count() : ipProfile.SetPointNumber;
            // One entry spanning LRV to URV of the electric range, in its unit, divided by the
            // count of valid set points, or the profile's set-point number when it has no points.
            PointProfile.AutoDividRangeInfos.Add(new AutoDividRangeInfo(ipProfile.ElectricRange.LRV, ipProfile.ElectricRange.URV,
                setPointNum, ipProfile.ElectricRange.Unit, ipProfile.ElectricRange.URV, ipProfile.ElectricRange.LRV, true));
            AutoDividRangeToolChanged();
        }

        /// <summary>
        /// 增加一个点
        /// </summary>
        public override void AddPoint()
        {
            CalibrationPointInfo newModel = null;
            if (PointProfile.Points.Count > 0)
            {
                // A new point copies the last one, so it starts with the same settings. With no
                // points, it starts at 0 in the electric range unit, with its binding text set to
                // match.
                newModel = PointProfile.Points.LastOrDefault().Clone() as CalibrationPointInfo;
            }
            else
            {
                newModel = new CalibrationPointInfo(0, IPConvertsPointProfile.ElectricRange.Unit);
                newModel.BindingSetPoint = newModel.SetPoint.ToString();
            }

            PointProfile.Points.Add(newModel);

            PointProfile.SelectedPoint = newModel;
            // Renumbers after the add so the sequence numbers cover the new point.
            UpdatePointsSequenceNumber();
        }
    }

    
}
