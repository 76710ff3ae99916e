/*
 * Builds set points for a transmitter calibration profile over InputSignalLRV to InputSignalURV in
 * InputSignalUnit. AutoDivideSetPoints fills two lists: Points, which is rounded and kept on the
 * profile, and TestProgramPoints, the full run order. DivisionMethod decides how the up and down
 * legs go into each list. The UUTConfiguration overload either delegates to it or builds the
 * symmetric lists itself. A display-value check flag adds a line to ToString.
 */
#region
using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Collections.ObjectModel;
using Cal2.DomainModel.TestConfiguration;
using System.Xml.Serialization;
using Cal2.Wpf.ModuleBase;
#endregion

namespace Cal2.DomainModel.Calibration.Profiles.Process {
    [Serializable]
    public class Pro_TransmittersCalibrationProfile : ProcessCalibrationProfile, ITC_Compensate {
        
        bool _IsCheckDisplayValue = false;
        public bool IsCheckDisplayValue {
            get {
                // For one company value from ACalProductInfo the getter ignores the stored flag
                // and returns true, so setting false has no visible effect there.
                if (ACalProductInfo.Company == CompanyName.RALDAVEX) {
                    return true;
                }
                else {
                    return _IsCheckDisplayValue;
                }
            }
            set {
                SetPropertyValue(ref _IsCheckDisplayValue, value, () => IsCheckDisplayValue);
            }
        }
        public bool IsShowCheckDisplayValue {
            get {
                // True only for a single company value from ACalProductInfo.
                return ACalProductInfo.Company == CompanyName.Lorrara;
            }
        }

        /// <summary>
        /// Always true for this profile, whatever the base class returns.
        /// </summary>
        public override bool IsShowCollectionTimes {
            get {
                return true;
            }
        }

        /// <summary>
        /// 自动产生设定点
        /// </summary>
        /// <returns></returns>
        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints() {
            // An empty profile gets a fresh empty list, and Points and TestProgramPoints are left
            // as they were.
            if (IsEmpty()) {
                return new ObservableCollection<CalibrationPointInfo>();
            }
            var points = new ObservableCollection<CalibrationPointInfo>();
            TestProgramPoints = new ObservableCollection<CalibrationPointInfo>();
            if (DivisionMethod == CalibrationPointDivisionMethod.OneWay) {
                // OneWay puts the same objects in both lists, e.g. 3 points over 4..20 give
                // 4,12,20.
                var list = GetOneWayCalibrationPoints(InputSignalLRV, InputSignalURV, InputSignalUnit, SetPointNumber);
                foreach (var item in list) {
                    points.Add(item);
                    TestProgramPoints.Add(item);
                }
            }
            else if (DivisionMethod == CalibrationPointDivisionMethod.Symmetric) {
                // Points gets only the up leg, while TestProgramPoints also gets the whole down
                // leg reversed: 4,12,20 becomes 4,12,20,20,12,4 with the top value repeated.
                var up = GetOneWayCalibrationPoints(InputSignalLRV, InputSignalURV, InputSignalUnit, SetPointNumber);
                var down = GetOneWayCalibrationPoints(InputSignalLRV, InputSignalURV, InputSignalUnit, SetPointNumber);
                foreach (var item in up) {
                    points.Add(item);
                    TestProgramPoints.Add(item);
                }
                for (int i = down.Count - 1; i >= 0; i--) {
                    TestProgramPoints.Add(down[i]);
                }
            }
            else if (DivisionMethod == CalibrationPointDivisionMethod.RoundTrip) {
                var up = GetOneWayCalibrationPoints(InputSignalLRV, InputSignalURV, InputSignalUnit, SetPointNumber);
                var down = GetOneWayCalibrationPoints(InputSignalLRV, InputSignalURV, InputSignalUnit, SetPointNumber);
                foreach (var item in up) {
                    points.Add(item);
                    TestProgramPoints.Add(item);
                }
                // Starting at Count-2 skips the top value so the peak is not repeated: 4,12,20
                // becomes 4,12,20,12,4 in both lists.
                for (int i = down.Count - 2; i >= 0; i--) {
                    points.Add(down[i]);
                    TestProgramPoints.Add(down[i]);
                }
            }
            // Up-leg objects sit in both lists at the same positions, so numbering Points after
            // TestProgramPoints gives them the same numbers either way.
            for (int i = 0; i < TestProgramPoints.Count; i++) {
                TestProgramPoints[i].SequenceNumber = i + 1;
            }
            for (int i = 0; i < points.Count; i++) {
                points[i].SequenceNumber = i + 1;
            }
            // Only Points goes to RoundSetPoint, and with a DivisionMethod outside these three it
            // is empty.
            RoundSetPoint(points);
            Points = points;
            return points;
        }
        /// <summary>
        /// 自动产生设定点可以根据行业标准的不同有不同的方法
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints(UUTConfiguration config) {
            if (IsEmpty()) {
                return new ObservableCollection<CalibrationPointInfo>();
            } else {
                // && binds tighter than ||, so this means OneWay, or RoundTrip, or Symmetric with
                // a config whose standard is not JJG; all of these use the overload without
                // arguments.
                if (DivisionMethod == CalibrationPointDivisionMethod.OneWay || DivisionMethod == CalibrationPointDivisionMethod.RoundTrip
                    || DivisionMethod == CalibrationPointDivisionMethod.Symmetric && config != null && config.StandardType != IndustryStandardType.JJG
                     ) {
                    return AutoDivideSetPoints();
                }
                // Reached for Symmetric with a null config or a JJG standard, or for any other
                // DivisionMethod, in which case both lists stay empty.
                var points = new ObservableCollection<CalibrationPointInfo>();
                TestProgramPoints = new ObservableCollection<CalibrationPointInfo>();
                if (DivisionMethod == CalibrationPointDivisionMethod.Symmetric) {
                    var up = GetOneWayCalibrationPoints(InputSignalLRV, InputSignalURV, InputSignalUnit, SetPointNumber);
                    var down = GetOneWayCalibrationPoints(InputSignalLRV, InputSignalURV, InputSignalUnit, SetPointNumber);
                    foreach (var item in up) {
                        points.Add(item);
                        TestProgramPoints.Add(item);
                    }
                    for (int i = down.Count - 1; i >= 0; i--) {
                        TestProgramPoints.Add(down[i]);
                    }

                }
                for (int i = 0; i < TestProgramPoints.Count; i++) {
                    TestProgramPoints[i].SequenceNumber = i + 1;
                }
                for (int i = 0; i < points.Count; i++) {
                    points[i].SequenceNumber = i + 1;
                }
                RoundSetPoint(points);
                Points = points;
                return points;
            }
        }
        /// <summary>
        /// 大部分压力都是单程
        /// </summary>
        /// <param name="pressureMin"></param>
        /// <param name="pressureMax"></param>
        /// <param name="unit"></param>
        /// <param name="pointCount">设定的点数,单程最少为2</param>
        /// <returns></returns>
        public override ObservableCollection<CalibrationPointInfo> GetOneWayCalibrationPoints(double pressureMin, double pressureMax,
            string unit, int pointCount) {
            // Two non-positive bounds with min the smaller are swapped so the points start nearer
            // zero, e.g. -10 and 0 with 3 points give 0,-5,-10.
            if (pressureMin <= 0 && pressureMax <= 0 && pressureMin < pressureMax) {
                double temp = pressureMin;
                pressureMin = pressureMax;
                pressureMax = temp;
            }
            ObservableCollection<CalibrationPointInfo> points = new ObservableCollection<CalibrationPointInfo>();
            if (pointCount >= 2) {
                // 4..20 with 5 points gives step 4 and points 4,8,12,16,20, with inner points
                // rounded to 4 decimals.
                double step = (pressureMax - pressureMin) / (pointCount - 1);
                points.Add(new CalibrationPointInfo(pressureMin, unit));
                for (int i = 1; i < pointCount - 1; i++) {
                    double pressure = Math.Round(pressureMin + step * i, 4);
                    points.Add(new CalibrationPointInfo(pressure, unit));
                }
                points.Add(new CalibrationPointInfo(pressureMax, unit));
            } else {
                // A count below 2 still yields the two end points.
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
            ObservableCollection<TestItemCalibrationPointSettings> items=base.GetSetPointItemList();

            return items;
        }
        /// <summary>
        /// Puts the localized display-value line on a new line after the base summary whenever
        /// IsCheckDisplayValue is true, including the case where a company value forces it.
        /// </summary>
        override public string ToString() {
            string result = base.ToString();
            if (IsCheckDisplayValue) {
                result += ("\r\n" + LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_CALCUATEDISPLAYVALUE"));
            }
            return result;
        }
    }
}
