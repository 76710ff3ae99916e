/*
 * Holds one pressure calibration point: a calibration item, a standard reading and a measured
 * reading that share one unit. Standard and Measure wrap the raw doubles in new Pressure values on
 * each read. NaN readings mark the Empty value, which IsEmpty detects. Equality goes through the
 * == operator, which compares the item and unit exactly and both readings within a tolerance.
 */
using System;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.DPGW
{
    [Serializable]
    public struct PressureCalData : IEquatable<PressureCalData>
    {
        PressureCalItem _calItem;
        double _standardValue;
        double _measureValue;
        /// <summary>
        /// One unit applies to both readings, so changing it changes how both are read without
        /// converting the stored numbers.
        /// </summary>
        Unit _unit;

        public PressureCalData(PressureCalItem item, double standardValue, double measureValue, Unit unit)
        {
            _calItem = item;
            _standardValue = standardValue;
            _measureValue = measureValue;
            _unit = unit;
        }

        public PressureCalItem CalItem
        {
            get { return _calItem; }
            set { _calItem = value; }
        }

        public double StandardValue
        {
            get { return _standardValue; }
            set { _standardValue = value; }
        }

        public double MeasureValue
        {
            get { return _measureValue; }
            set { _measureValue = value; }
        }

        public Unit Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        public Pressure Standard
        {
            get { return new Pressure(_standardValue, _unit); }
        }

        public Pressure Measure
        {
            get { return new Pressure(_measureValue, _unit); }
        }

        public static PressureCalData Empty
        {
            get
            {
                // NaN in both readings makes IsEmpty true for this value, whatever Unit.IsEmpty
                // reports for Unit.unknown.
                return new PressureCalData(PressureCalItem.Unknown, Double.NaN, Double.NaN, Unit.unknown);
            }
        }

        public bool IsEmpty()
        {
            return Double.IsNaN(_standardValue) || Double.IsNaN(_measureValue) || Unit.IsEmpty(_unit);
        }

        public static bool IsEmpty(PressureCalData data)
        {
            return data.IsEmpty();
        }

        public override string ToString()
        {
            return String.Format("CalItem:{0}, STD:{1}, MEA:{2}", _calItem, Standard, Measure);
        }

        #region IEquatable<PressureCalData> Members

        public bool Equals(PressureCalData obj)
        {
            PressureCalData data = obj;
            // Delegates to ==, so the same tolerance rules apply here.
            return data == this;
        }

        public override bool Equals(object obj)
        {
            if (obj is PressureCalData)
            {
                PressureCalData data = ((PressureCalData)obj);
                return (data == this);
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion

        public static bool operator !=(PressureCalData left, PressureCalData right)
        {
            return !(left == right);
        }

        public static bool operator ==(PressureCalData left, PressureCalData right)
        {
            // Readings match when their difference is below 1e-6 plus 0.01% of the left operand's
            // magnitude. For example, a left value of 100 gives a limit of 0.010001, so 100.005
            // matches but 100.02 does not. A NaN reading never matches, so two Empty values
            // compare unequal.
            return left.CalItem == right.CalItem
                && left.Unit == right.Unit
                && Math.Abs(left.StandardValue - right.StandardValue) < (1e-6 + Math.Abs(left.StandardValue) * 0.0001)
                && Math.Abs(left.MeasureValue - right.MeasureValue) < (1e-6 + Math.Abs(left.MeasureValue) * 0.0001);
        }
    }
}
