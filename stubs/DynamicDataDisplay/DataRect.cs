// Stand-in for DynamicDataDisplay's DataRect: a rectangle in data coordinates, Y growing upwards.
using System;
using System.Globalization;
using System.Windows;

namespace Microsoft.Research.DynamicDataDisplay
{
    /// <summary>
    /// A rectangle in data space, given by its lower-left corner, width and height.
    /// </summary>
    [Serializable]
    public struct DataRect : IEquatable<DataRect>
    {
        private readonly double _xMin;
        private readonly double _yMin;
        private readonly double _width;
        private readonly double _height;

        public DataRect(double xMin, double yMin, double width, double height)
        {
            if (width < 0 || height < 0)
                throw new ArgumentException("Width and height must not be negative.");
            _xMin = xMin;
            _yMin = yMin;
            _width = width;
            _height = height;
        }

        private DataRect(bool empty)
        {
            _xMin = double.PositiveInfinity;
            _yMin = double.PositiveInfinity;
            _width = double.NegativeInfinity;
            _height = double.NegativeInfinity;
        }

        /// <summary>
        /// The rectangle that holds no point.
        /// </summary>
        public static DataRect Empty
        {
            get { return new DataRect(true); }
        }

        public double XMin { get { return _xMin; } }

        public double YMin { get { return _yMin; } }

        public double Width { get { return _width; } }

        public double Height { get { return _height; } }

        public double XMax { get { return _xMin + _width; } }

        /// <summary>The lower Y bound, as Rect.Top is the lower Y of a Rect.</summary>
        public double Top { get { return _yMin; } }

        /// <summary>The upper Y bound, as Rect.Bottom is the upper Y of a Rect.</summary>
        public double Bottom { get { return _yMin + _height; } }

        public double YMax { get { return _yMin + _height; } }

        public bool IsEmpty
        {
            get { return _width < 0; }
        }

        /// <summary>
        /// The smallest rectangle that holds the corners given in any order.
        /// </summary>
        public static DataRect Create(double x1, double y1, double x2, double y2)
        {
            return new DataRect(Math.Min(x1, x2), Math.Min(y1, y2), Math.Abs(x2 - x1), Math.Abs(y2 - y1));
        }

        /// <summary>
        /// The smallest rectangle that holds both rectangles; an empty one adds nothing.
        /// </summary>
        public static DataRect Union(DataRect a, DataRect b)
        {
            if (a.IsEmpty)
                return b;
            if (b.IsEmpty)
                return a;
            return Create(Math.Min(a.XMin, b.XMin), Math.Min(a.YMin, b.YMin), Math.Max(a.XMax, b.XMax), Math.Max(a.YMax, b.YMax));
        }

        public static implicit operator Rect(DataRect rect)
        {
            return rect.IsEmpty ? Rect.Empty : new Rect(rect.XMin, rect.YMin, rect.Width, rect.Height);
        }

        public static implicit operator DataRect(Rect rect)
        {
            return rect.IsEmpty ? Empty : new DataRect(rect.X, rect.Y, rect.Width, rect.Height);
        }

        public static bool operator ==(DataRect a, DataRect b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(DataRect a, DataRect b)
        {
            return !a.Equals(b);
        }

        public bool Equals(DataRect other)
        {
            if (IsEmpty || other.IsEmpty)
                return IsEmpty == other.IsEmpty;
            return _xMin.Equals(other._xMin) && _yMin.Equals(other._yMin) && _width.Equals(other._width) && _height.Equals(other._height);
        }

        public override bool Equals(object obj)
        {
            return obj is DataRect && Equals((DataRect)obj);
        }

        public override int GetHashCode()
        {
            return IsEmpty ? 0 : _xMin.GetHashCode() ^ _yMin.GetHashCode() ^ _width.GetHashCode() ^ _height.GetHashCode();
        }

        public override string ToString()
        {
            return IsEmpty ? "Empty" : string.Format(CultureInfo.InvariantCulture, "{0};{1};{2};{3}", _xMin, _yMin, _width, _height);
        }
    }
}
