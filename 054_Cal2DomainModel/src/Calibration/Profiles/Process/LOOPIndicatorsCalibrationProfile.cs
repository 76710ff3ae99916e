/*
 * Keeps a measuring range as a lower value, an upper value and a unit, shows it as bracketed text,
 * and builds calibration set points from it. AutoDivideSetPoints asks GetOneWayCalibrationPoints
 * for evenly spaced points between DownValue and UpValue, stores them in the inherited Points
 * collection and numbers them from 1. The parameterless overload walks the range up and back down,
 * while the overload taking a configuration keeps only the upward pass. Range and the point
 * builder read the same three values, so these must be set before either gives a useful result.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using System.Collections.ObjectModel;


namespace Cal2.DomainModel.Calibration.Profiles.Process
{
    /// <summary>
    /// 环路模拟量指示仪表
    /// </summary>
    [Serializable]
    public class LOOPIndicatorsCalibrationProfile : ProcessCalibrationProfile
    {
        /// <summary>
        /// Hides the base property with a field that starts as NaN, so Range can tell an unset
        /// bound; code holding a ProcessCalibrationProfile reference reads the base member, not
        /// this one.
        /// </summary>
        public new double UpValue
        {
            get { return _UpValue; }
            set { SetPropertyValue<double>(ref _UpValue, value, "UpValue"); }
        }

        public new double DownValue
        {
            get { return _DownValue; }
            set { SetPropertyValue<double>(ref _DownValue, value, "DownValue"); }
        }
        /// <summary>
        /// Holds the last range text, either assigned through the setter or built by the Range
        /// getter.
        /// </summary>
        string _ValueUnit;
        string _Range;
        public new string ValueUnit
        {
            get { return _ValueUnit; }
            set { SetPropertyValue<string>(ref _ValueUnit, value, "ValueUnit"); }
        }

        /// <summary>
        /// Rebuilds the text only when both bounds are numbers and a unit is given, e.g. DownValue
        /// 4, UpValue 20 and ValueUnit "mA" give "(4～20)mA"; otherwise it returns whatever _Range
        /// last held, which may be null. Numbers are formatted with the current culture.
        /// </summary>
        public new string Range
        {
            get
            {
                if (!double.IsNaN(UpValue)
                    && !double.IsNaN(DownValue)
                    && !string.IsNullOrEmpty(ValueUnit))
                    _Range = "(" + DownValue.ToString() + "～" + UpValue.ToString() + ")" + ValueUnit;
                return _Range;
            }
            set { SetPropertyValue<string>(ref _Range, value, "Range"); }
        }

        /// <summary>
        /// Replaces Points on each call.
        /// The result runs up and back down, e.g. 0..100 with 3 points gives 0, 50, 100, 100, 50,
        /// 0, numbered 1 to 6.
        /// </summary>
        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints()
        {
            Points = new ObservableCollection<CalibrationPointInfo>();
            ObservableCollection<CalibrationPointInfo> OneWayCalibrationPoints = GetOneWayCalibrationPoints(DownValue, UpValue, ValueUnit, SetPointNumber);
            // A second, separate call gives fresh point objects for the downward pass, so
            // renumbering them below leaves the sequence numbers of the upward points intact.
            ObservableCollection<CalibrationPointInfo> TwoWayCalibrationPoints = GetOneWayCalibrationPoints(DownValue, UpValue, ValueUnit, SetPointNumber);
            foreach (CalibrationPointInfo calibrationPointInfo in OneWayCalibrationPoints)
            {
                Points.Add(calibrationPointInfo);
            }
            // Adding the second list backwards makes the run go from the top of the range back to
            // the bottom.
            for (int i = TwoWayCalibrationPoints.Count - 1; i >= 0; i--)
            {
                Points.Add(TwoWayCalibrationPoints[i]);
            }
            for (int i = 0; i < Points.Count; i++)
            {
                Points[i].SequenceNumber = i + 1;
            }
            return Points;
        }

        /// <summary>
        /// Builds the same points as the parameterless overload but returns only the upward pass,
        /// numbered 1 to n.
        /// </summary>
        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints(UUTConfiguration config)
        {
            Points = new ObservableCollection<CalibrationPointInfo>();
            ObservableCollection<CalibrationPointInfo> OneWayCalibrationPoints = GetOneWayCalibrationPoints(DownValue, UpValue, ValueUnit, SetPointNumber);
            ObservableCollection<CalibrationPointInfo> TwoWayCalibrationPoints = GetOneWayCalibrationPoints(DownValue, UpValue, ValueUnit, SetPointNumber);
            foreach (CalibrationPointInfo calibrationPointInfo in OneWayCalibrationPoints)
            {
                Points.Add(calibrationPointInfo);
            }
            for (int i = 0; i < Points.Count; i++)
            {
                Points[i].SequenceNumber = i + 1;
            }
            return Points;
        }

        /// <summary>
        /// Spreads pointCount points evenly from pressureMin to pressureMax, with both ends
        /// included. When both bounds are zero or negative and given in rising order they are
        /// swapped, so the list starts at the value nearest zero: -100..0 with 3 points gives 0,
        /// -50, -100. A pointCount below 2 still gives two points, the two bounds, so the
        /// up-and-down list then holds four.
        /// </summary>
        public virtual ObservableCollection<CalibrationPointInfo> GetOneWayCalibrationPoints(double pressureMin, double pressureMax, string unit, int pointCount)
        {
            ObservableCollection<CalibrationPointInfo> workPressures;
            if (pressureMin <= 0 && pressureMax <= 0 && pressureMin < pressureMax)
            {
                double temp = pressureMin;
                pressureMin = pressureMax;
                pressureMax = temp;
            }
            workPressures = new ObservableCollection<CalibrationPointInfo>();
            if (pointCount >= 2)
            {
                // Uses pointCount - 1 gaps, e.g. 0..10 with 4 points gives a step of 3.3333…;
                // equal bounds give a step of 0 and repeated points.
                double everyMarkDistance = (pressureMax - pressureMin) / (pointCount - 1);
                workPressures.Add(new CalibrationPointInfo(pressureMin, unit));
                for (int i = 1; i < pointCount - 1; i++)
                {
                    // Only the inner points are rounded, to 4 decimals with Math.Round's default
                    // round-to-even rule at a midpoint, giving 3.3333 and 6.6667 in the example;
                    // the two end points keep their exact values.
                    double displayPressure = Math.Round((double)(pressureMin + everyMarkDistance * i), 4);
                    workPressures.Add(new CalibrationPointInfo(displayPressure, unit));
                }
                workPressures.Add(new CalibrationPointInfo(pressureMax, unit));
            }
            else
            {
                workPressures.Add(new CalibrationPointInfo(pressureMin, unit));
                workPressures.Add(new CalibrationPointInfo(pressureMax, unit));
            }
            return workPressures;
        }

        /// <summary>
        /// NaN stands for a bound that has not been set, which the Range getter checks before
        /// building text.
        /// </summary>
        private double _UpValue = double.NaN;
        private double _DownValue = double.NaN;
        private double _SetPointCount = double.NaN;

        /// <summary>
        /// Adds nothing to the list the base class builds.
        /// </summary>
        public override ObservableCollection<TestItemCalibrationPointSettings> GetSetPointItemList()
        {
            return base.GetSetPointItemList();
        }
    }
}
