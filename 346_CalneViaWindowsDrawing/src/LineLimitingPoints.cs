/*
 * Holds the four extreme points of a set of lines; Fit and Map pass one instance by ref to
 * Line.GetLimitingPoints for each visible line, then read the X span from Left and Right and the Y
 * span from Top and Bottom.
 */
using System.Drawing;

namespace CalneVia.Windows.Drawing
{
    class LineLimitingPoints
    {
        #region Properties
        public PointF Left
        {
            get { return _LeftPoint; }
            set { _LeftPoint = value; }
        }
        public PointF Right
        {
            get { return _RightPoint; }
            set { _RightPoint = value; }
        }
        public PointF Top
        {
            get { return _TopPoint; }
            set { _TopPoint = value; }
        }
        public PointF Bottom
        {
            get { return _BottomPoint; }
            set { _BottomPoint = value; }
        }
        #endregion

        #region Default Properties
        /// <summary>
        /// All four start at (float.MinValue, float.MinValue) until a line reports its points.
        /// </summary>
        PointF _LeftPoint = new PointF(float.MinValue, float.MinValue);
        PointF _RightPoint = new PointF(float.MinValue, float.MinValue);
        PointF _TopPoint = new PointF(float.MinValue, float.MinValue);
        PointF _BottomPoint = new PointF(float.MinValue, float.MinValue);
        #endregion
    }
}
