/*
 * Produces calibration points for a profile whose range runs from DownValue to UpValue in
 * ValueUnit. GetOneWayCalibrationPoints spreads a given number of points evenly over a range,
 * including both ends. Both AutoDivideSetPoints overloads put its output into a new Points
 * collection and number it from 1. The overload without parameters adds a falling pass after the
 * rising one, and the overload taking a configuration keeps only the rising pass. Range derives
 * its text from the bounds and unit.
 */
using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using System.Collections.ObjectModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Core.Services;

namespace Cal2.DomainModel.Calibration.Profiles.Process
{
    [Serializable]
    public class TCIndicatorCalibrationProfile : ProcessCalibrationProfile,ITC_Compensate
    {

        /// <summary>
        /// NaN means the bound is not set yet. Range keeps its stored text until both bounds hold
        /// numbers.
        /// </summary>
        private double _UpValue = double.NaN;
        public double UpValue
        {
            get
            {
                return _UpValue;
            }
            set
            {
                this.SetPropertyValue(ref _UpValue, value, "UpValue");
            }
        }
        private double _DownValue = double.NaN;
        public double DownValue
        {
            get
            {
                return _DownValue;
            }
            set
            {
                this.SetPropertyValue(ref _DownValue, value, "DownValue");
            }
        }
        private double _SetPointCount = double.NaN;
        private string _ValueUnit;
        public string ValueUnit
        {
            get
            {
                return _ValueUnit;
            }
            set
            {
                this.SetPropertyValue(ref _ValueUnit, value, "ValueUnit");
            }
        }
        private string _Range;
        public string Range
        {
            get
            {
                // Recomputes the text only when both bounds are numbers and the unit is non-empty.
                // Otherwise it returns whatever was stored last, possibly null.
                if (!double.IsNaN(this.UpValue) && !double.IsNaN(this.DownValue) && (!string.IsNullOrEmpty(this.ValueUnit)))
                {
                    _Range = "(" + this.DownValue.ToString() + "～" + this.UpValue.ToString() + ")" + this.ValueUnit;
                }
                return _Range;
            }
            set
            {
                this.SetPropertyValue(ref _Range, value, "Range");
            }
        }




        /// <summary>
        /// 根据量程的上限，下限和分度的点数 生成自动分度的分度点的集合。
        /// </summary>
        /// <returns></returns>
        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints()
        {
            ObservableCollection<CalibrationPointInfo> positivePoint = GetOneWayCalibrationPoints(this.DownValue, this.UpValue, this.ValueUnit, this.SetPointNumber);
            // A separate call gives distinct point objects for the falling pass, so numbering that
            // pass does not overwrite the rising pass's numbers.
            ObservableCollection<CalibrationPointInfo> upnegativePoint = GetOneWayCalibrationPoints(this.DownValue, this.UpValue, this.ValueUnit, this.SetPointNumber);
            // The new collection replaces Points after both lists are built, so a caller holding
            // the former collection keeps its old entries.
            this.Points = new ObservableCollection<CalibrationPointInfo>();
            foreach (CalibrationPointInfo point in positivePoint)
            {
                // Points is rebuilt on each call, so earlier entries are not kept.
                this.Points.Add(point);
            }
            // Appends the second list backwards. Down 0, up 100 and SetPointNumber 3 give 0, 50,
            // 100, 100, 50, 0, numbered 1 to 6.
            for (int i = upnegativePoint.Count - 1; i >= 0; i--)
            {
                this.Points.Add(upnegativePoint[i]);
            }
            for (int i = 0; i < this.Points.Count; i++)
            {
                this.Points[i].SequenceNumber = i + 1;
            }
            return this.Points;
        }

        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints(Cal2.DomainModel.TestConfiguration.UUTConfiguration config)
        {
            // Builds only the rising pass, so the same example gives 0, 50, 100, numbered 1 to 3.
            this.Points = new ObservableCollection<CalibrationPointInfo>();
            ObservableCollection<CalibrationPointInfo> positivePoint = GetOneWayCalibrationPoints(this.DownValue, this.UpValue, this.ValueUnit, this.SetPointNumber);
            ObservableCollection<CalibrationPointInfo> upnegativePoint = GetOneWayCalibrationPoints(this.DownValue, this.UpValue, this.ValueUnit, this.SetPointNumber);
            foreach (CalibrationPointInfo point in positivePoint)
            {
                this.Points.Add(point);
            }

            for (int i = 0; i < this.Points.Count; i++)
            {
                this.Points[i].SequenceNumber = i + 1;
            }
            return this.Points;
        }

        /// <summary>
        /// 根据规格要求，某一压力范围和校准点数，计算出来一套自动设定压点集合。
        /// 该函数固定不变
        /// </summary>
        /// <param name="pressureMin"></param>
        /// <param name="pressureMax"></param>
        /// <param name="pointCount"></param>
        /// <returns></returns>
        public virtual ObservableCollection<CalibrationPointInfo> GetOneWayCalibrationPoints(double pressureMin, double pressureMax, string unit, int pointCount)
        {
            // Swaps bounds that are both zero or below so the points start at the bound nearer
            // zero. For example, -100 to 0 with 3 points gives 0, -50, -100.
            if (pressureMin <= 0 && pressureMax <= 0 && pressureMin < pressureMax)
            {
                double lowpressure = pressureMin;
                pressureMin = pressureMax;
                pressureMax = lowpressure;
            }

            ObservableCollection<CalibrationPointInfo> ret = new ObservableCollection<CalibrationPointInfo>();
            // The two ends keep their exact values, and only interior points are rounded to 4
            // decimals. Math.Round rounds midpoints to even.
            if (pointCount >= 2)
            {
                double pressurespace = (pressureMax - pressureMin) / (pointCount - 1);
                ret.Add(new CalibrationPointInfo(pressureMin, unit));
                for (int i = 1; i < pointCount - 1; i++)
                {
                    double p = Math.Round(pressureMin + pressurespace * i, 4);
                    ret.Add(new CalibrationPointInfo(p, unit));
                }
                ret.Add(new CalibrationPointInfo(pressureMax, unit));
            }
            else
            {
                // Any pointCount below 2 still returns the min and the max as two points.
                ret.Add(new CalibrationPointInfo(pressureMin, unit));
                ret.Add(new CalibrationPointInfo(pressureMax, unit));

            }
            return ret;
        }

        public override ObservableCollection<TestItemCalibrationPointSettings> GetSetPointItemList()
        {
            return base.GetSetPointItemList();
        }
    }
}
