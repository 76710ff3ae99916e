/*
 * Produces calibration points for a profile whose range runs from DownValue to UpValue in
 * ValueUnit. GetOneWayCalibrationPoints spreads a given number of points evenly across a range,
 * including both ends. The two AutoDivideSetPoints overloads store its results in Points and
 * number them from 1. The overload without parameters builds a rising pass and then the same
 * values falling; the overload taking a configuration builds the rising pass only.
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
    public class RTDTransmittersCalibrationProfiles : ProcessCalibrationProfile
    {

        /// <summary>
        /// NaN marks a bound as not set. Both bounds start as NaN, so Range returns its stored text
        /// until both hold numbers.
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
                // Rebuilds the text only when both bounds are set and the unit is non-empty.
                // Otherwise it returns the last stored text, which may be null or a value given to
                // the setter. Once the condition holds, a value given to the setter is replaced on
                // the next read.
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
            this.Points.Clear();
            ObservableCollection<CalibrationPointInfo> positivePoint = GetOneWayCalibrationPoints(this.DownValue, this.UpValue, this.ValueUnit, this.SetPointNumber);
            // A second call, rather than reusing positivePoint, gives separate objects for the
            // falling pass. The renumbering below can then give the two passes their own sequence
            // numbers.
            ObservableCollection<CalibrationPointInfo> upnegativePoint = GetOneWayCalibrationPoints(this.DownValue, this.UpValue, this.ValueUnit, this.SetPointNumber);
            foreach (CalibrationPointInfo point in positivePoint)
            {
                // Points is cleared first, so repeated calls do not grow the list. Points must
                // not be null.
                this.Points.Add(point);
            }
            // Adds the second list in reverse. Example: down 0, up 100 and SetPointNumber 3 give
            // 0, 50, 100 and then 100, 50, 0, numbered 1 to 6.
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
            // Points is replaced with a new collection that gets only the rising pass, so the same
            // example gives 0, 50, 100, numbered 1 to 3.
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
            // When both bounds are zero or below, they are swapped so the points run outward from
            // the bound nearer zero. For example, min -100 and max 0 become 0 to -100, and 3
            // points give 0, -50, -100.
            if (pressureMin <= 0 && pressureMax <= 0 && pressureMin < pressureMax)
            {
                double lowpressure = pressureMin;
                pressureMin = pressureMax;
                pressureMax = lowpressure;
            }

            ObservableCollection<CalibrationPointInfo> ret = new ObservableCollection<CalibrationPointInfo>();
            // Both ends are added unrounded, while interior points are rounded to 4 decimals by
            // Math.Round, which rounds midpoints to even. Bounds still at NaN give NaN points.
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
                // A pointCount below 2, including 0 or a negative number, still yields two points:
                // the min and the max.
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
