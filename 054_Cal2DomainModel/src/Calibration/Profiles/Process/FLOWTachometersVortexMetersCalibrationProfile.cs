/*
 * Stores a flow range, a lower value, an upper value and a unit, on a process calibration profile
 * and derives set points from it. Both AutoDivideSetPoints overloads call
 * GetOneWayCalibrationPoints with DownValue as start, UpValue as end and SetPointNumber as count.
 * They then replace Points and number the result from 1. Range is a display string rebuilt from
 * those three properties once all are set.
 */
#region
using System;
using Cal2.DomainModel.TestConfiguration;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.MetrologyBase;
#endregion

namespace Cal2.DomainModel.Calibration.Profiles.Process {
    [Serializable]
    public class FLOWTachometersVortexMetersCalibrationProfile : ProcessCalibrationProfile {

        /// <summary>
        /// NaN stands for an unset bound, and Range is not rebuilt while either bound is NaN.
        /// </summary>
        private double _UpValue = double.NaN;
        public double UpValue {
            get {return _UpValue;
            }
            set{SetPropertyValue<double>(ref _UpValue, value, "UpValue");}
        }
        private double _DownValue = double.NaN;
        public double DownValue {
            get {
                return _DownValue;
            }
            set { SetPropertyValue<double>(ref _DownValue, value, "DownValue"); }
        }

        private string _ValueUnit;
        public string ValueUnit {
            get { return _ValueUnit; }
            set { SetPropertyValue<string>(ref _ValueUnit, value, "ValueUnit"); }
        }
        private string _Range;
        public string Range {
            get {
                // Rebuilt only with both bounds numeric and a non-empty unit, e.g. 0, 3000 and rpm
                // give (0～3000)rpm, with the numbers formatted in the current culture.
                if (!(double.IsNaN(UpValue) || double.IsNaN(DownValue)) && !string.IsNullOrEmpty(ValueUnit)) {
                    _Range = "(" + DownValue.ToString() + "～" + UpValue.ToString() + ")" + ValueUnit;
                }
                // If a part is missing, the last built or assigned text is returned, null until
                // one exists.
                return _Range;
            }
            set{ SetPropertyValue<string>(ref _Range, value, "Range"); }
        }
        private double _SetPointCount = double.NaN;
       
        

        /// <summary>
        /// 自动产生设定点（流量的设定点和一般表的设定点有些区别，「流量累计仪表」一般不要求上升和下降的点，就是说设定点就一组，所以这里只处理一种情况）
        /// </summary>
        /// <returns></returns>
        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints() {
            // Points is replaced, first the up leg and then a separate reversed down leg. With 3
            // points over 0..10 this gives 0,5,10,10,5,0, numbered 1 to 6.
            Points = new ObservableCollection<CalibrationPointInfo>();
            var upPoints = GetOneWayCalibrationPoints(DownValue, UpValue, ValueUnit, SetPointNumber);
            var downPoints = GetOneWayCalibrationPoints(DownValue, UpValue, ValueUnit, SetPointNumber);
            foreach (var item in upPoints) {
                Points.Add(item);
            }
            // Reversing a separately built list gives the down leg its own objects, so each point
            // carries its own SequenceNumber after renumbering.
            for (int i = downPoints.Count - 1; i >= 0; i--) {
                Points.Add(downPoints[i]);
            }
            for (int i = 0; i < Points.Count; i++) {
                Points[i].SequenceNumber = i + 1;
            }
            return Points;
        }
        /// <summary>
        /// Only the up leg is kept here, e.g. 3 points over 0..10 give 0,5,10 numbered 1 to 3, and
        /// config is not read.
        /// </summary>
        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints(UUTConfiguration config) {
            Points = new ObservableCollection<CalibrationPointInfo>();
            var upPoints = GetOneWayCalibrationPoints(DownValue, UpValue, ValueUnit, SetPointNumber);
            var downPoints = GetOneWayCalibrationPoints(DownValue, UpValue, ValueUnit, SetPointNumber);
            foreach (var item in upPoints) {
                Points.Add(item);
            }
            for (int i = 0; i < Points.Count; i++) {
                Points[i].SequenceNumber = i + 1;
            }
            return Points;
        }
        /// <summary>
        /// 大部分压力都是单程
        /// </summary>
        /// <param name="pressureMin"></param>
        /// <param name="pressureMax"></param>
        /// <param name="unit"></param>
        /// <param name="pointCount">设定的点数,单程最少为2</param>
        /// <returns></returns>
        virtual public ObservableCollection<CalibrationPointInfo> GetOneWayCalibrationPoints(double pressureMin, double pressureMax,
            string unit, int pointCount) {
            // If both bounds are zero or below and min is the smaller, they are swapped so the
            // points begin at the end nearer zero, e.g. -10 and 0 with 3 points give 0,-5,-10.
            if (pressureMin <= 0 && pressureMax <= 0 && pressureMin < pressureMax) {
                double temp = pressureMin;
                pressureMin = pressureMax;
                pressureMax = temp;
            }
            ObservableCollection<CalibrationPointInfo> points = new ObservableCollection<CalibrationPointInfo>();
            if (pointCount >= 2) {
                // The range is split into pointCount-1 equal gaps: 0..10 with 5 points gives step
                // 2.5 and points 0,2.5,5,7.5,10.
                double step = (pressureMax - pressureMin) / (pointCount - 1);
                points.Add(new CalibrationPointInfo(pressureMin, unit));
                for (int i = 1; i < pointCount - 1; i++) {
                    // Only inner points are rounded to 4 decimals, and the ends keep their exact
                    // values.
                    double pressure = Math.Round(pressureMin + step * i, 4);
                    points.Add(new CalibrationPointInfo(pressure, unit));
                }
                points.Add(new CalibrationPointInfo(pressureMax, unit));
            } else {
                // Any count below 2, zero or negative included, still gives the two end points.
                points.Add(new CalibrationPointInfo(pressureMin, unit));
                points.Add(new CalibrationPointInfo(pressureMax, unit));
            }
            return points;
        }
        /// <summary>
        /// 压力变送器的设定点一般先获取默认值
        /// 如果设定点需要特殊，写在子类中，通过子类的ApplyCommand
        /// </summary>
        /// <returns></returns>
        public override ObservableCollection<TestItemCalibrationPointSettings> GetSetPointItemList() {
            // Returns the base class's list unchanged.
            ObservableCollection<TestItemCalibrationPointSettings> items = base.GetSetPointItemList();
            return items;
        }
    }
}
