/*
 * A calibration profile that divides calibration points over an electrical output range instead of
 * a pressure range. IsEmpty guards every division entry point, so a missing or zero-width range
 * yields an empty list. Both AutoDivideSetPoints overloads build two lists from
 * GetOneWayCalibrationPoints. The recorded points go to Points, and the full run sequence goes to
 * TestProgramPoints. Both lists are numbered from 1 and rounded before returning. ToString renders
 * the cycle count and point list with localized labels.
 */
using System;
using System.Text;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase;
using Selbera.Domain;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.Profiles
{
    /// <summary>
    /// 压力变送器校准信息
    /// </summary>
    [Serializable]
    public class IPConvertersCalibrationProfile : PressureCalibrationProfile
    {
        /// <summary>
        /// Output range whose LRV, URV and Unit drive every point division in this class.
        /// </summary>
        private Signal _ElectricRange;
        /// <summary>
        /// 输出范围
        /// </summary>
        public Signal ElectricRange
        {
            get { return _ElectricRange; }
            set { _ElectricRange = value; }
        }

        public bool IsEmpty()
        {
            // A range is treated as empty when it is missing or when its lower and upper values
            // are equal, for example 4 to 4.
            return ElectricRange == null || ElectricRange.LRV == ElectricRange.URV;
        }

        /// <summary>
        /// 按照配置信息自动分点
        /// </summary>
        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints(UUTConfiguration config)
        {
            if (IsEmpty())
                return new ObservableCollection<CalibrationPointInfo>();
            // One-way, round-trip and non-JJG symmetric division go to the parameterless overload.
            // The local branch handles symmetric division when the config is null or uses JJG, and
            // also any other division method. For any other method, Points and TestProgramPoints
            // both end up empty.
            if (DivisionMethod == CalibrationPointDivisionMethod.OneWay ||
                (DivisionMethod == CalibrationPointDivisionMethod.RoundTrip) 
                || (DivisionMethod == CalibrationPointDivisionMethod.Symmetric
                    && config != null && config.StandardType != IndustryStandardType.JJG))
            {
                return AutoDivideSetPoints();
            }
            else
            {
                // Symmetric division under JJG or with no config: the recorded points are one
                // ascending pass. TestProgramPoints holds that pass followed by a second list in
                // reverse order.
                var result = new ObservableCollection<CalibrationPointInfo>();
                TestProgramPoints = new ObservableCollection<CalibrationPointInfo>();
                if (DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
                {
                    // The second list is generated from the same range and count as the first, so
                    // it holds its own point objects with the same values.
                    var p = GetOneWayCalibrationPoints(ElectricRange.LRV, ElectricRange.URV, ElectricRange.Unit,
                     SetPointNumber);
                    var n = GetOneWayCalibrationPoints(ElectricRange.LRV, ElectricRange.URV, ElectricRange.Unit,
                     SetPointNumber);
                    foreach (var item in p)
                    {
                        result.Add(item);
                        TestProgramPoints.Add(item);
                    }

                    // Reversed from the last element, so the program runs back down from URV to
                    // LRV.
                    for (int i = n.Count - 1; i >= 0; i--)
                    {
                        TestProgramPoints.Add(n[i]);
                    }
                }
                // Numbering TestProgramPoints first and then result means that, for point objects
                // in both lists, the number from result is the one that remains.
                for (int i = 0; i < TestProgramPoints.Count; i++)
                {
                    TestProgramPoints[i].SequenceNumber = i + 1;
                }
                for (int i = 0; i < result.Count; i++)
                {
                    result[i].SequenceNumber = i + 1;
                }

                // Rounding applies only to the recorded list. Points then stores that same
                // collection, which is also the value returned.
                RoundSetPoint(result);
                Points = result;
                return result;
            }
        }
        
        /// <summary>
        /// 按照配置信息自动分点
        /// </summary>
        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints()
        {
            if (IsEmpty())
                return new ObservableCollection<CalibrationPointInfo>();
            // Both lists are rebuilt on every call. Any point objects from earlier calls are no
            // longer referenced here.
            var result = new ObservableCollection<CalibrationPointInfo>();
            TestProgramPoints = new ObservableCollection<CalibrationPointInfo>();
            if (DivisionMethod == CalibrationPointDivisionMethod.OneWay)
            {
                var pressurePoints = GetOneWayCalibrationPoints(ElectricRange.LRV, ElectricRange.URV, ElectricRange.Unit,
                 SetPointNumber);
                foreach (var item in pressurePoints)
                {
                    result.Add(item);
                    TestProgramPoints.Add(item);
                }
            }
            else if (DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
            {
                var p = GetOneWayCalibrationPoints(ElectricRange.LRV, ElectricRange.URV, ElectricRange.Unit,
                 SetPointNumber);
                var n = GetOneWayCalibrationPoints(ElectricRange.LRV, ElectricRange.URV, ElectricRange.Unit,
                 SetPointNumber);
                foreach (var item in p)
                {
                    result.Add(item);
                    TestProgramPoints.Add(item);
                }

                for (int i = n.Count - 1; i >= 0; i--)
                {
                    TestProgramPoints.Add(n[i]);
                }
            }
            else if (DivisionMethod == CalibrationPointDivisionMethod.RoundTrip)
            {
                var p = GetOneWayCalibrationPoints(ElectricRange.LRV, ElectricRange.URV, ElectricRange.Unit,
                 SetPointNumber);
                var n = GetOneWayCalibrationPoints(ElectricRange.LRV, ElectricRange.URV, ElectricRange.Unit,
                 SetPointNumber);
                foreach (var item in p)
                {
                    result.Add(item);
                    TestProgramPoints.Add(item);
                }

                // Starting at Count - 2 skips the top point, so URV is not repeated at the turn.
                // With range 4 to 20 and SetPointNumber 5, the pass 4, 8, 12, 16, 20 is followed
                // by 16, 12, 8, 4, which gives 9 points in both lists.
                for (int i = n.Count - 2; i >= 0; i--)
                {
                    result.Add(n[i]);
                    TestProgramPoints.Add(n[i]);
                }
            }

            // Every point in result here also sits at the same index in TestProgramPoints, so both
            // numbering loops give each point the same SequenceNumber.
            for (int i = 0; i < TestProgramPoints.Count; i++)
            {
                TestProgramPoints[i].SequenceNumber = i + 1;
            }
            for (int i = 0; i < result.Count; i++)
            {
                result[i].SequenceNumber = i + 1;
            }
            RoundSetPoint(result);
            Points = result;
            return result;
        }


        /// <summary>
        /// 按照单程分点
        /// </summary>
        /// <returns></returns>
        public override ObservableCollection<CalibrationPointInfo> GetOneWayCalibrationPoints(double electricMin, double electricMax, string unit, int pointCount)
        {
            var result = new ObservableCollection<CalibrationPointInfo>();
            if (pointCount >=2 )
            {
                // Points are spaced evenly, including both ends. With LRV 4, URV 20 and pointCount
                // 5, the interval is 16 / 4 = 4, giving 4, 8, 12, 16, 20. Only the inner points
                // are rounded to 4 decimals; the ends keep the exact range limits.
                double interval = (electricMax - electricMin) / (pointCount - 1);
                result.Add(new CalibrationPointInfo(PhysicalQuantity.CreateRightInstance(electricMin, Unit.Parse(unit))));
                for (int i = 1; i < pointCount - 1; i++)
                {
                    var point = Math.Round(electricMin + interval * i, 4);
                    result.Add(new CalibrationPointInfo(PhysicalQuantity.CreateRightInstance(point, Unit.Parse(unit))));
                }
                result.Add(new CalibrationPointInfo(PhysicalQuantity.CreateRightInstance(electricMax, Unit.Parse(unit)))); //最后一点取输出上限
            }
            else
            {
                // A pointCount below 2, including zero or a negative value, still yields the two
                // range ends.
                result.Add(new CalibrationPointInfo(PhysicalQuantity.CreateRightInstance(electricMin, Unit.Parse(unit))));
                result.Add(new CalibrationPointInfo(PhysicalQuantity.CreateRightInstance(electricMax, Unit.Parse(unit))));
            }
            return result;
        }
        public override string ToString()
        {
            // With no points, or with Cycles equal to zero, the text is empty.
            if (Points==null||Points.Count==0 || Cycles == 0)
                return string.Empty;

            var pointString = string.Empty;
            for (var i = 0; i < Points.Count; i++)
            {
                if(i==0)
                    pointString = Points[i].ToString();
                else
                    pointString = pointString + ", " + Points[i];
            }

            var result = string.Empty;
            // For example, Cycles 2 with points a and b yields "<cycles label>:2;   <setpoints
            // label>:a, b", with three spaces after the semicolon.
            result += string.Format("{0}:{1};   {2}:{3}", LanguageHelper.Instance.GetString("LANG_PROFILE_CYCLES"), Cycles, LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTS"), pointString);
            return result;
        }
    }
}
