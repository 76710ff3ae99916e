/*
 * Holds one multimeter calibration record for a MeasureItem: three calibration points, the three
 * actual readings taken at them, and a date. A record is complete only when both lists hold
 * exactly three values. ToString and the == operator check this first and read indexes 0 to 2 only
 * after the check passes. The three-argument constructor starts with an empty Actuals list, so
 * actual values are filled in after construction. Equality compares the item, the point count,
 * each point and each actual within a small tolerance, and the calendar date.
 */
using System;
using System.Collections.Generic;

namespace Selbera.Comm.Data.MPC
{
    /// <summary>
    /// 万用表标定数据
    /// </summary>
    [Serializable]
    public struct MultimeterCalData
    {
        /// <summary>
        /// 默认构造函数
        /// </summary>
        /// <param name="item">Control-DCV或DMM-DCV</param>
        /// <param name="count">标定点的数目</param>
        /// <param name="calPoints">标定点</param>
        /// <param name="actuals">实际值</param>
        /// <param name="calDate">标定时间</param>
        public MultimeterCalData(MeasureItem item, int count, List<double> calPoints, List<double> actuals, DateTime calDate)
        {
            _item = item;
            // The point count is fixed at 3 whatever count is passed, in line with IsEmpty,
            // ToString and ==, which all work on exactly three entries.
            _calPointCount = 3;
            _calPoints = calPoints;
            _actuals = actuals;
            _calDate = calDate;
        }

        /// <summary>
        /// 此构造函数需要在后期手工输入实际值
        /// </summary>
        /// <param name="item">Control-DCV或DMM-DCV</param>
        /// <param name="count">标定点的数目</param>
        /// <param name="calPoints">标定点</param>
        public MultimeterCalData(MeasureItem item, int count, List<double> calPoints)
            : this(item, count, calPoints, new List<double>(count), DateTime.Now)
        {

        }

        private MeasureItem _item;
        /// <summary>
        /// 数据来源
        /// </summary>
        public MeasureItem Item
        {
            get { return _item; }
            private set { _item = value; }
        }

        private int _calPointCount;
        /// <summary>
        /// 校准点的数目,默认是3
        /// </summary>
        public int CalPointCount
        {
            get { return _calPointCount; }
            private set { _calPointCount = value; }
        }

        private List<double> _calPoints;
        /// <summary>
        /// 校准点集合
        /// </summary>
        public List<double> CalPoints
        {
            get { return _calPoints; }
            private set { _calPoints = value; }
        }

        private List<double> _actuals;
        /// <summary>
        /// 实际值集合
        /// </summary>
        public List<double> Actuals
        {
            get { return _actuals; }
            // Actuals has a public setter and CalPoints does not, so readings can be replaced
            // after the points are fixed; the record stays empty until this list holds three
            // values.
            set { _actuals = value; }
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

        public static MultimeterCalData Empty
        {
            get
            {
                // new List<double>(3) only reserves capacity and has Count 0, so both lists here
                // are empty and IsEmpty returns true; the three-argument constructor builds
                // Actuals the same way.
                return new MultimeterCalData(MeasureItem.UnKnown, 3, new List<double>(3));
            }
        }

        public bool IsEmpty()
        {
            // Exactly three entries in each list are needed: two or four entries also count as
            // empty.
            return (_calPoints.Count != 3 || _actuals.Count != 3);
        }

        public static bool IsEmpty(MultimeterCalData data)
        {
            return data.IsEmpty();
        }

        public override string ToString()
        {
            if (!this.IsEmpty())
            {
                // Ten fields in order: the item, the three points, the three actuals, then year,
                // month and day.
                return string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9}", _item, _calPoints[0], _calPoints[1], _calPoints[2], _actuals[0], _actuals[1], _actuals[2], _calDate.Year, _calDate.Month, _calDate.Day);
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
        public bool Equals(MultimeterCalData obj)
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
            if (obj is MultimeterCalData)
                return (MultimeterCalData)obj == this;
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
        /// 判断两个将 MultimeterCalData 指定为其类型的实例是否为不同的值方面不相等。
        /// </summary>
        /// <param name="left">一个实例</param>
        /// <param name="right">另一个实例</param>
        /// <returns>如果 left 与 right 具有不等的值，则为 true；否则为 false。</returns>
        public static bool operator !=(MultimeterCalData left, MultimeterCalData right)
        {
            return !(left == right);
        }

        /// <summary>
        /// 判断两个将 MultimeterCalData 指定为其类型的实例是否为同一值。
        /// </summary>
        /// <param name="left">一个实例</param>
        /// <param name="right">另一个实例</param>
        /// <returns>如果 left 与 right 具有同等的值，则为 true，否则为 false。</returns>
        public static bool operator ==(MultimeterCalData left, MultimeterCalData right)
        {
            // A struct has no null case; instead any operand without three points and three
            // actuals compares unequal, even an empty value with itself.
            if (left.IsEmpty() || right.IsEmpty()) return false;

            // Each value matches when |left - right| < 0.000001 + |left * 0.0001|; the fixed term
            // covers values near zero and the scaled term covers larger ones. For a left value of
            // 10.0 the limit is 0.001001, so 10.0009 matches and 10.0011 does not. The limit is
            // taken from the left operand only.
            double ep = 0.000001;
            double a, b;
            return left.Item == right.Item
                && left.CalPointCount == right.CalPointCount
                && // ref: C#语言规范 4.1.6 实值运算符 和 4.1.7 十进制运算符

                /*epsilon表达式分为两部分：第一部分，采用了一个固定的相对误差部分（由绝对值较大的值算得），
                 * 也就是任何大于机器epsilon 的值的相对误差。epsilon 隐含了机器精度的概念（在这种情况下，
                 * 即为任何大于 1 的正实数，与大数相近的实数相对应）。 */
                Math.Abs(left.CalPoints[0] - right.CalPoints[0]) < (ep + Math.Abs(a = left.CalPoints[0] * 1.0E-4))
                && Math.Abs(left.CalPoints[1] - right.CalPoints[1]) < (ep + Math.Abs(b = left.CalPoints[1] * 1.0E-4))
                && Math.Abs(left.CalPoints[2] - right.CalPoints[2]) < (ep + Math.Abs(b = left.CalPoints[2] * 1.0E-4))

                && Math.Abs(left.Actuals[0] - right.Actuals[0]) < (ep + Math.Abs(a = left.Actuals[0] * 1.0E-4))
                && Math.Abs(left.Actuals[1] - right.Actuals[1]) < (ep + Math.Abs(b = left.Actuals[1] * 1.0E-4))
                && Math.Abs(left.Actuals[2] - right.Actuals[2]) < (ep + Math.Abs(b = left.Actuals[2] * 1.0E-4))

                && left.CalDate.Date == right.CalDate.Date;
        }
    }
}
