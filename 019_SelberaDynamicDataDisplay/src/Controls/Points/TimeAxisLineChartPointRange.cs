/*
 * Holds a pair of chart points, Lower and Upper, and converts the pair to and from a
 * PointRangeData. ExportData hands each end to that point's own ExportData. ImportData creates new
 * TPoint instances through the new() constraint and lets each one import its part of the data.
 */
using System.Windows;
using Selbera.DynamicDataDisplay.Controls.ElementData;
using Selbera.DynamicDataDisplay.Controls.Interfaces;

namespace Selbera.DynamicDataDisplay.Controls.Points
{
    /// <summary>
    /// TimeAxisLineChartPointRange
    /// </summary>
    /// <typeparam name="TPoint"></typeparam>
    public class TimeAxisLineChartPointRange<TPoint> : IDataExportable
        where TPoint : IChartPoint, IDataExportable, new()
    {
        /// <summary>
        /// Lower
        /// </summary>
        public TPoint Lower { get; set; }

        /// <summary>
        /// Upper
        /// </summary>
        public TPoint Upper { get; set; }

        /// <summary>
        /// 导出单类 TimeAxisLineChartPointRange
        /// </summary>
        /// <returns></returns>
        public IChartElementData ExportData()
        {
            PointRangeData pointRange = new PointRangeData();
            // A missing end exports as null rather than as an empty point, so a range with only
            // Upper set yields Lower == null in the data.
            pointRange.Lower = Lower != null ? Lower.ExportData() : null;
            pointRange.Upper = Upper != null ? Upper.ExportData() : null;

            return pointRange;
        }

        /// <summary>
        /// 导入单类 TimeAxisLineChartPointRange
        /// </summary>
        /// <param name="chartElementData"></param>
        public void ImportData(IChartElementData chartElementData)
        {
            // Data of any other element type fails the cast and the whole import is a no-op.
            PointRangeData data = chartElementData as PointRangeData;
            if (data != null)
            {
                // An end that is null in the data leaves the current point untouched instead of
                // clearing it.
                if (data.Lower != null)
                {
                    // A fresh instance replaces any existing point, so imported values never merge
                    // into an old object.
                    this.Lower = new TPoint();
                    this.Lower.ImportData(data.Lower);
                }
                if (data.Upper != null)
                {
                    this.Upper = new TPoint();
                    this.Upper.ImportData(data.Upper);
                }
            }
        }
    }
}
