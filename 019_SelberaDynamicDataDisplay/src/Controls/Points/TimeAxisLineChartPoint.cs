/*
 * Holds one chart sample: a Y value plus two time-based X candidates, an absolute DateTime and an
 * elapsed TimeSpan. It converts to and from a PointData record for export and import, and compares
 * by value.
 */
using System;
using Selbera.DynamicDataDisplay.Controls.ElementData;
using Selbera.DynamicDataDisplay.Controls.Interfaces;

namespace Selbera.DynamicDataDisplay.Controls.Points
{
    public class TimeAxisLineChartPoint : IChartPoint, IDataExportable, IEquatable<TimeAxisLineChartPoint>
    {
        /// <summary>
        /// Gives a point fixed at Y = 0, 1 January 2000 and zero elapsed time, so callers get a
        /// known starting value instead of DateTime.MinValue.
        /// </summary>
        public static TimeAxisLineChartPoint CreateDefaultInstance()
        {
            TimeAxisLineChartPoint tmp = new TimeAxisLineChartPoint()
            {
                YValue = 0,
                TimeAt = new DateTime(2000, 1, 1),
                TimeLong = TimeSpan.Zero
            };
            return tmp;
        }

        /// <summary>
        /// Value for Y Axis.
        /// </summary>
        public double YValue { get; set; }

        /// <summary>
        /// TimeAt for X Axis.
        /// </summary>
        public DateTime TimeAt { get; set; }

        /// <summary>
        /// TimeLong for X Axis.
        /// </summary>
        public TimeSpan TimeLong { get; set; }

        /// <summary>
        /// Formats as "TimeAt|TimeLong;YValue", and TimeAt uses the current culture's date format.
        /// </summary>
        public override string ToString() => $"{TimeAt}|{TimeLong};{YValue}";

        #region Implements Interface of IDataExportable - ExportData() / ImportData()

        public virtual IChartElementData ExportData()
        {
            return new PointData
            {
                YValue = this.YValue,
                TimeAt = this.TimeAt,
                TimeLong = this.TimeLong,
            };
        }

        public virtual void ImportData(IChartElementData chartElementData)
        {
            // Any other kind of data is ignored, so the point keeps its current values.
            if (chartElementData is PointData pointData)
            {
                this.YValue = pointData.YValue;
                this.TimeAt = pointData.TimeAt;
                this.TimeLong = pointData.TimeLong;
            }
        }

        #endregion

        #region Implements IEquatable<TimeAxisLineChartPoint>

        public bool Equals(TimeAxisLineChartPoint other)
        {
            // Compares the doubles exactly, so two NaN Y values never count as equal.
            return  other != null
                    && this.YValue == other.YValue
                    && this.TimeAt == other.TimeAt
                    && this.TimeLong == other.TimeLong;
        }

        #endregion
    }
}
