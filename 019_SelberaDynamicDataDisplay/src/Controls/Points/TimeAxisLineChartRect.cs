/*
 * Describes a chart rectangle as a bottom-left point plus a size whose width is a TimeSpan and
 * whose height is a Y difference. Static Union overloads build the smallest rectangle around
 * rectangles or points. A zero-size rectangle lets a single point join a union. Edge accessors
 * derive the right and top sides from Location plus Size. Export and import go through RectData,
 * which nests the point and size records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.DynamicDataDisplay.Controls.ElementData;
using Selbera.DynamicDataDisplay.Controls.Interfaces;
using Selbera.DynamicDataDisplay.Controls.Points;

namespace Selbera.DynamicDataDisplay.Controls.Points
{
    /// <summary>
    /// Represents a TimeAxisLineChart, which is defined with a Location-Item and a Size-Item，and implements interface IDataExportable
    /// </summary>
    public class TimeAxisLineChartRect : IDataExportable
    {
        /// <summary>
        /// Creats a rect by joining rectangles
        /// </summary>
        /// <param name="rects"></param>
        public static TimeAxisLineChartRect Union(IEnumerable<TimeAxisLineChartRect> rects)
        {
            // A null sequence gives null, but an empty one gives the shared Empty rectangle, so
            // callers must handle both results.
            if (rects == null)
            {
                return null;
            }

            // Count(), followed by the Min and Max passes, enumerates the sequence several times,
            // and every rect in it must be non-null because the selectors read its properties.
            if (rects.Count() == 0)
            {
                return TimeAxisLineChartRect.Empty;
            }

            // DateTime values are compared through their Ticks, and the result is rebuilt from the
            // smallest left edge and the largest right edge.
            var left = new DateTime(rects.Min(r => r.LeftTimeAt.Ticks));
            var right = new DateTime(rects.Max(r => r.RightTimeAt.Ticks));
            var leftLong = new TimeSpan(rects.Min(r => r.LeftTimeLong.Ticks));
            var rightLong = new TimeSpan(rects.Min(r => r.RightTimeLong.Ticks));
            // Example: rects spanning Y 1..4 and Y -2..3 give a bottom of -2, a top of 4 and a
            // height of 6.
            var bottom = rects.Min(r => r.BottomValue);
            var top = rects.Max(r => r.TopValue);

            var location = new TimeAxisLineChartPoint()
            {
                TimeAt = left, TimeLong = leftLong, YValue = bottom
            };

            // The width spans only the TimeAt axis. TimeLong enters only through the location's
            // leftLong.
            var size = new TimeAxisLineChartSize()
            {
                Width = right - left, Height = top - bottom
            };

            var rect = new TimeAxisLineChartRect(location, size);

            return rect;
        }

        /// <summary>
        /// Creats a rect by joining two given rectangles
        /// </summary>
        /// <param name="rect1"></param>
        /// <param name="rect2"></param>
        public static TimeAxisLineChartRect Union(TimeAxisLineChartRect rect1, TimeAxisLineChartRect rect2)
        {
            // Both arguments go into the sequence overload, so its null and empty rules apply here
            // too.
            return Union(new[] { rect1, rect2 });
        }

        public static TimeAxisLineChartRect Union(TimeAxisLineChartRect rect, TimeAxisLineChartPoint point)
        {
            // The point becomes a zero-width, zero-height rectangle at its own position, so the
            // union grows just enough to include it.
            return Union(rect, new TimeAxisLineChartRect(point, TimeAxisLineChartSize.Zero));
        }

        /// <summary>
        /// Creats a rect enclosing the given points
        /// </summary>
        /// <param name="points"></param>
        public static TimeAxisLineChartRect Union(IEnumerable<TimeAxisLineChartPoint> points)
        {
            // The same null and empty rules apply as in the rectangle overload.
            if (points == null)
            {
                return null;
            }

            if (points.Count() == 0)
            {
                return TimeAxisLineChartRect.Empty;
            }

            // Example: points at 10:00 (y 2), 10:05 (y 5) and 10:02 (y -1) give left 10:00, right
            // 10:05, bottom -1 and top 5.
            var left = new DateTime(points.Min(p => p.TimeAt.Ticks));
            var right = new DateTime(points.Max(p => p.TimeAt.Ticks));
            var leftLong = new TimeSpan(points.Min(p => p.TimeLong.Ticks));
            var rightLong = new TimeSpan(points.Max(p => p.TimeLong.Ticks));
            var bottom = points.Min(p => p.YValue);
            var top = points.Max(p => p.YValue);

            var location = new TimeAxisLineChartPoint()
            {
                TimeAt = left, TimeLong = leftLong, YValue = bottom
            };

            // Continuing the example, the size is 5 minutes by 6, placed at the location (10:00,
            // -1).
            var size = new TimeAxisLineChartSize()
            {
                Width = right - left, Height = top - bottom
            };

            var rect = new TimeAxisLineChartRect(location, size);

            return rect;
        }

        /// <summary>
        /// Create a new instance for TimeAxisLineChartRect
        /// </summary>
        public TimeAxisLineChartRect()
        { }

        public TimeAxisLineChartRect(TimeAxisLineChartPoint location, TimeAxisLineChartSize size)
        {
            // Both references are stored without copying, so later changes to the point or size
            // move this rectangle.
            this.Location = location;
            this.Size = size;
        }

        /// <summary>
        /// The Left-Bottom-Point for a charting rectangle
        /// </summary>
        public TimeAxisLineChartPoint Location { get; private set; }

        /// <summary>
        /// The Width and Height for a charting rectangle
        /// </summary>
        public TimeAxisLineChartSize Size { get; private set; }

        /// <summary>
        /// Determines whether current instance is empty
        /// </summary>
        public bool IsEmpty => this.Size == null
                               || this.Size.Height < 0
                               || this.Size.Width < TimeSpan.Zero;

        /// <summary>
        /// Get TimeAt for the left point
        /// </summary>
        public DateTime LeftTimeAt => this.Location.TimeAt;

        /// <summary>
        /// Like the other edge accessors, this throws if Location is null, as it is after the
        /// parameterless constructor.
        /// </summary>
        public TimeSpan LeftTimeLong => this.Location.TimeLong;

        /// <summary>
        /// Get YValue for the bottom point
        /// </summary>
        public double BottomValue => this.Location.YValue;

        /// <summary>
        /// Get TimeAt for the right point
        /// </summary>
        public DateTime RightTimeAt => this.Location.TimeAt + this.Size.Width;

        /// <summary>
        /// The elapsed-time right edge reuses the same Size.Width as the TimeAt axis.
        /// </summary>
        public TimeSpan RightTimeLong => this.Location.TimeLong + this.Size.Width;

        /// <summary>
        /// Get YValue for the top point
        /// </summary>
        public double TopValue => this.Location.YValue + this.Size.Height;

        /// <summary>
        /// Location sits at the maximum values and Size is TimeAxisLineChartSize.Empty with
        /// negative extents, so IsEmpty is true for this instance.
        /// </summary>
        public static TimeAxisLineChartRect Empty { get; private set; } = new TimeAxisLineChartRect
        {
            Location = new TimeAxisLineChartPoint
            {
                YValue = double.PositiveInfinity,
                TimeAt = DateTime.MaxValue,
                TimeLong = TimeSpan.MaxValue
            },
            Size = TimeAxisLineChartSize.Empty
        };

        public override string ToString() => $"({this.Location}) -> {this.Size}";

        #region Implements Interface of IDataExportable - ExportData() / ImportData()

        /// <summary>
        /// A null Location or Size is exported as null rather than as an empty record.
        /// </summary>
        public IChartElementData ExportData()
        {
            return new RectData
            {
                Location = this.Location?.ExportData(),
                Size = this.Size?.ExportData(),
            };
        }

        /// <summary>
        /// Only the parts present in the record are replaced, so a record missing its Size keeps
        /// the current Size.
        /// </summary>
        public void ImportData(IChartElementData chartElementData)
        {
            if (chartElementData is RectData rectData)
            {
                if (rectData.Location != null)
                {
                    this.Location = new TimeAxisLineChartPoint();
                    this.Location.ImportData(rectData.Location);
                }
                if (rectData.Size != null)
                {
                    this.Size = new TimeAxisLineChartSize();
                    this.Size.ImportData(rectData.Size);
                }
            }
        }

        #endregion
    }
}
