/*
 * Holds one barometer calibration record: an atmospheric pressure, a difference value and a
 * calibration date. Whether a record is empty is judged from the atmospheric pressure alone.
 * ToString turns a non-empty record into a comma-separated line and takes the unit text from
 * UnitIDConverter.UnitStringDictionary. Both Equals overloads go through the == operator, which
 * compares only the atmospheric pressure and the calendar date.
 */
using System;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.MPC
{
    /// <summary>
    /// 标准表标定数据
    /// </summary>
    [Serializable]
    public class BarometerCalData
    {
        public BarometerCalData(Pressure diff, Pressure atmos, DateTime calDate)
        {
            _diff = diff;
            _atmos = atmos;
            _calDate = calDate;
        }

        /// <summary>
        /// Diff is set to Pressure.Empty and the date to the local time at construction, so only
        /// Atmos carries supplied data.
        /// </summary>
        public BarometerCalData(Pressure atmos)
            : this(Pressure.Empty, atmos, DateTime.Now)
        {
        }

        private Pressure _diff;
        /// <summary>
        /// 差值
        /// </summary>
        public Pressure Diff
        {
            get { return _diff; }
            set { _diff = value; }
        }

        private Pressure _atmos;
        /// <summary>
        /// 大气压
        /// </summary>
        public Pressure Atmos
        {
            get { return _atmos; }
            set { _atmos = value; }
        }

        private DateTime _calDate;
        /// <summary>
        /// 标定日期
        /// </summary>
        public DateTime CalDate
        {
            get { return _calDate; }
            set { _calDate = value; }
        }

        public static BarometerCalData Empty
        {
            // A new instance is built on every read and stamped with the current time, so no
            // shared object is handed out.
            get { return new BarometerCalData(Pressure.Empty); }
        }

        public bool IsEmpty()
        {
            // Diff and CalDate play no part here: a record with an empty Atmos counts as empty
            // whatever its other values are.
            return _atmos.IsEmpty();
        }

        public static bool IsEmpty(BarometerCalData data)
        {
            // Calls the instance method, so a null argument throws NullReferenceException rather
            // than counting as empty.
            return data.IsEmpty();
        }

        public override string ToString()
        {
            if (!this.IsEmpty())
            {
                string strUnit = string.Empty;

                // A unit missing from the table yields an empty string for the whole record, not a
                // line with a blank unit.
                if (UnitIDConverter.UnitStringDictionary.ContainsKey(_atmos.Unit))
                    strUnit = UnitIDConverter.UnitStringDictionary[_atmos.Unit];
                else
                    return string.Empty;

                // For an Atmos of 101.325 in kPa this gives "101.325,KPA," followed by year, month
                // and day as plain integers, with no zero padding on month or day.
                return string.Format("{0},{1},{2},{3},{4}", _atmos.Value, strUnit, _calDate.Year, _calDate.Month, _calDate.Day);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 判断当前实例是否与指定对象有相同的值。
        /// </summary>
        /// <param name="obj">指定的对象</param>
        /// <returns>如果参数 obj 和该实例相同，则为 true；否则为 false</returns>
        public bool Equals(BarometerCalData obj)
        {
            return obj == this;
        }

        /// <summary>
        /// 判断当前实例是否与指定对象有相同的值。
        /// </summary>
        /// <param name="obj">指定的对象</param>
        /// <returns>如果参数 obj 和该实例的类型相同，并具有相同的值，则为 true；否则为 false。</returns>
        public override bool Equals(object obj)
        {
            if (obj is BarometerCalData)
                return (BarometerCalData)obj == this;
            else
                return false;
        }

        /// <summary>
        /// 检索该实例的哈希代码。
        /// </summary>
        /// <returns>32 位带符号整数，它是该实例的哈希代码。</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// 判断两个将 BarometerCalData 指定为其类型的实例是否为不同的值方面不相等。
        /// </summary>
        /// <param name="left">一个实例</param>
        /// <param name="right">另一个实例</param>
        /// <returns>如果 left 与 right 具有不等的值，则为 true；否则为 false。</returns>
        public static bool operator !=(BarometerCalData left, BarometerCalData right)
        {
            return !(left == right);
        }

        /// <summary>
        /// 判断两个将 BarometerCalData 指定为其类型的实例是否为同一值。
        /// </summary>
        /// <param name="left">一个实例</param>
        /// <param name="right">另一个实例</param>
        /// <returns>如果 left 与 right 具有同等的值，则为 true，否则为 false。</returns>
        public static bool operator ==(BarometerCalData left, BarometerCalData right)
        {
            // ReferenceEquals keeps this test from calling the overloaded == on itself; two nulls
            // are equal, and null against non-null is not.
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
                return ReferenceEquals(left, right);

            // Any empty operand makes the result false, so an empty record is not equal even to
            // itself.
            if (left.IsEmpty() || right.IsEmpty()) return false;

            // Diff is not compared, and .Date drops the time of day, so two records with the same
            // Atmos taken on the same day are equal.
            return left.Atmos == right.Atmos
                && left.CalDate.Date==right.CalDate.Date;
        }
    }
}
