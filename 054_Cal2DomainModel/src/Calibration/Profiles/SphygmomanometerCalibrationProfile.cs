/*
 * Builds set points for a sphygmomanometer calibration profile, starting from an evenly spaced
 * one-way list. The symmetric method also builds a calibration list, stored in Points, and a
 * separate TestProgramPoints sequence that adds the outward and return legs. The one-way and
 * round-trip methods, and the symmetric method under a non-JJG standard, go to the parameterless
 * AutoDivideSetPoints. The keep-pressure settings decide whether the first point needs a hold.
 */
using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.Profiles
{
    [Serializable]
    public class SphygmomanometerCalibrationProfile : PressureCalibrationProfile
    {
        /// <summary>
        /// Defaults are two cycles, no hold, a hold duration of 60 and as-found saving switched on.
        /// </summary>
        public SphygmomanometerCalibrationProfile()
        {
            this.Points = new ObservableCollection<CalibrationPointInfo>();
            this.TestProgramPoints = new ObservableCollection<CalibrationPointInfo>();
            base.Cycles = 2;
            IsKeepPressure = false;
            KeepDuration = 60D;
            IsAsFoundSaveOption = true;
        }

        private bool _IsKeepPressure;

        public bool IsKeepPressure
        {
            get { return _IsKeepPressure; }
            set { SetPropertyValue(ref _IsKeepPressure, value, () => IsKeepPressure); }
        }

        private double _KeepDuration;

        public double KeepDuration
        {
            get { return _KeepDuration; }
            set { SetPropertyValue(ref _KeepDuration, value, () => KeepDuration); }
        }

        public override ObservableCollection<CalibrationPointInfo> GetOneWayCalibrationPoints(double pressureMin, double pressureMax, string unit, int pointCount)
        {
            // Swapping when both ends are non-positive makes the list start at the more negative
            // end, as it starts at the larger end for positive ranges: -40 to 0 becomes max -40
            // and min 0.
            if (pressureMin <= 0 && pressureMax <= 0 && pressureMin < pressureMax)
            {
                double temp = pressureMin;
                pressureMin = pressureMax;
                pressureMax = temp;
            }

            ObservableCollection<CalibrationPointInfo> calibrationPoints = new ObservableCollection<CalibrationPointInfo>();
            if (pointCount >= 2)
            {
                // Points run from pressureMax to pressureMin in equal steps: 0 to 100 with five
                // points gives 100, 75, 50, 25, 0; after the swap, -40 to 0 with three points
                // gives -40, -20, 0.
                double deltaPressure = (pressureMax - pressureMin) / (pointCount - 1);
                calibrationPoints.Add(new CalibrationPointInfo(new Pressure(pressureMax, unit)));
                for (int i = 1; i < pointCount - 1; i++)
                {
                    double value = pressureMax - deltaPressure * i;
                    // Only inner points are rounded to four decimals; the two ends keep their
                    // given values.
                    value = Math.Round(value, 4);
                    calibrationPoints.Add(new CalibrationPointInfo(new Pressure(value, unit)));
                }
                calibrationPoints.Add(new CalibrationPointInfo(new Pressure(pressureMin, unit)));
            }
            else
            {
                // A count below two, zero or negative included, still yields both ends with max
                // first.
                calibrationPoints.Add(new CalibrationPointInfo(new Pressure(pressureMax, unit)));
                calibrationPoints.Add(new CalibrationPointInfo(new Pressure(pressureMin, unit)));
            }
            return calibrationPoints;
        }

        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints(UUTConfiguration config)
        {
            // An empty range returns an empty list and leaves Points and TestProgramPoints
            // unchanged.
            if (this.Range.IsEmpty())
                return new ObservableCollection<CalibrationPointInfo>();
            if (this.DivisionMethod == CalibrationPointDivisionMethod.OneWay
                || this.DivisionMethod == CalibrationPointDivisionMethod.RoundTrip
                || (this.DivisionMethod == CalibrationPointDivisionMethod.Symmetric && config != null && config.StandardType != IndustryStandardType.JJG))
            {
                return AutoDivideSetPoints();
            }

            ObservableCollection<CalibrationPointInfo> calibrationPoints = new ObservableCollection<CalibrationPointInfo>();

            // TestProgramPoints is replaced before branching, so a division method matched by
            // neither branch leaves it, the returned list and Points all empty.
            TestProgramPoints = new ObservableCollection<CalibrationPointInfo>();
            if (this.DivisionMethod == CalibrationPointDivisionMethod.Symmetric)//JJG,双向和双向往返合并成对称
            {
                if (Range.RangeType == PressureRangeType.Differential)
                {
                    // A null config is handled here like JJG.
                    if (config == null || config.StandardType == IndustryStandardType.JJG)
                    {
                        // Each run is built separately so the calibration list and the test
                        // program hold distinct CalibrationPointInfo objects, and numbering one
                        // list below cannot renumber the other. With Down -40, Up 100 and three
                        // points per side, the test program is -40, -20, -20, -40, 100, 50, 0, 0,
                        // 50, 100 and the calibration list is -20, -40, 100, 50, 0.
                        ObservableCollection<CalibrationPointInfo> calibrationPoints_Absolute0Neg = GetOneWayCalibrationPoints(Range.Down.P, 0, Range.Down.SUnit, NegativeSetPointNumber);
                        ObservableCollection<CalibrationPointInfo> downCalibrationPoints_Absolute0Neg = GetOneWayCalibrationPoints(Range.Down.P, 0, Range.Down.SUnit, NegativeSetPointNumber);

                        ObservableCollection<CalibrationPointInfo> calibrationPoints_Absolute0Pos = GetOneWayCalibrationPoints(0, Range.Up.P, Range.Up.SUnit, SetPointNumber);
                        ObservableCollection<CalibrationPointInfo> upCalibrationPoints_Absolute0Neg = GetOneWayCalibrationPoints(0, Range.Up.P, Range.Up.SUnit, SetPointNumber);

                        ObservableCollection<CalibrationPointInfo> calDownPoints_Absolute0Neg = GetOneWayCalibrationPoints(Range.Down.P, 0, Range.Down.SUnit, NegativeSetPointNumber);
                        ObservableCollection<CalibrationPointInfo> calUpPoints_Absolute0Pos = GetOneWayCalibrationPoints(0, Range.Up.P, Range.Up.SUnit, SetPointNumber);

                        // Drops the last point of each negative run; given the swap above this is
                        // zero, so zero is not taken twice.
                        calibrationPoints_Absolute0Neg.RemoveAt(calibrationPoints_Absolute0Neg.Count - 1);
                        downCalibrationPoints_Absolute0Neg.RemoveAt(downCalibrationPoints_Absolute0Neg.Count - 1);
                        calDownPoints_Absolute0Neg.RemoveAt(calDownPoints_Absolute0Neg.Count - 1);

                        for (int i = 0; i < calibrationPoints_Absolute0Neg.Count; i++)
                        {
                            TestProgramPoints.Add(calibrationPoints_Absolute0Neg[i]);
                        }
                        // The calibration list runs from next to 0 out to the negative end, then 0 up to
                        // the positive end; the test program wraps that with the outward and
                        // return legs.
                        for (int i = downCalibrationPoints_Absolute0Neg.Count - 1; i >= 0; i--)
                        {
                            calibrationPoints.Add(calDownPoints_Absolute0Neg[i]);
                            TestProgramPoints.Add(downCalibrationPoints_Absolute0Neg[i]);
                        }

                        for (int i = 0; i < calibrationPoints_Absolute0Pos.Count; i++)
                        {
                            calibrationPoints.Add(calUpPoints_Absolute0Pos[i]);
                            TestProgramPoints.Add(calibrationPoints_Absolute0Pos[i]);
                        }
                        for (int i = upCalibrationPoints_Absolute0Neg.Count - 1; i >= 0; i--)
                        {
                            TestProgramPoints.Add(upCalibrationPoints_Absolute0Neg[i]);
                        }
                    }
                }
                else
                {
                    // With Down 0, Up 100 and three points, the calibration list is 100, 50, 0 and
                    // the test program is 0, 50, 100, built from separate objects.
                    ObservableCollection<CalibrationPointInfo> downCalibrationPoints = GetOneWayCalibrationPoints(Range.Down.P, Range.Up.P, Range.Down.SUnit, SetPointNumber);
                    ObservableCollection<CalibrationPointInfo> upCalibrationPoints = GetOneWayCalibrationPoints(Range.Down.P, Range.Up.P, Range.Down.SUnit, SetPointNumber);
                    foreach (CalibrationPointInfo item in downCalibrationPoints)
                    {
                        calibrationPoints.Add(item);
                    }
                    for (int i = upCalibrationPoints.Count - 1; i >= 0; i--)
                    {
                        TestProgramPoints.Add(upCalibrationPoints[i]);
                    }
                }
            }

            // Each list is numbered from 1 in its own order.
            for (int i = 0; i < TestProgramPoints.Count; i++)
            {
                TestProgramPoints[i].SequenceNumber = i + 1;
            }

            for (int i = 0; i < calibrationPoints.Count; i++)
            {
                calibrationPoints[i].SequenceNumber = i + 1;
            }

            // RoundSetPoint runs on the calibration list alone, which then becomes Points;
            // TestProgramPoints is not passed to it.
            RoundSetPoint(calibrationPoints);
            Points = calibrationPoints;
            return calibrationPoints;
        }

        public bool RequiredExecuteKeepPressureOfJJG(int pointIndex)
        {
            // Only index 0 asks for a hold, and only while IsKeepPressure is on; KeepDuration is
            // not consulted here.
            if (IsKeepPressure == false)
                return false;
            if (pointIndex == 0)//双向的第一个点需要保压
                return true;

            return false;
        }
    }
}
