/*
 * Wraps a named list of SetPointMeasurement points in a data source for plotting, with Error on
 * the Y axis and either Setpoint or time on the X axis.
 */
namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    using Microsoft.Research.DynamicDataDisplay.DataSources;
    using System.Collections.Generic;

    public class LineSeriesViewModel
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public EnumerableDataSource<SetPointMeasurement> DataSource { get; set; }
        public bool IsDateAxis { get; set; }

        /// <summary>
        /// Reserved series names that D3Bridge recognizes and styles as tolerance or range-helper
        /// series.
        /// </summary>
        public const string TolerancePositive = "Tolerance+";
        public const string ToleranceNegative = "Tolerance-";
        public const string RangeHelperPositive = "RangeHelper+";
        public const string RangeHelperNegative = "RangeHelper-";

        public LineSeriesViewModel(string name, List<SetPointMeasurement> data, bool isDateAxis, string displayName = null)
        {
            Name = name;
            DisplayName = displayName ?? name;
            IsDateAxis = isDateAxis;

            var ds = new EnumerableDataSource<SetPointMeasurement>(data);
            if (isDateAxis)
                ds.SetXMapping(m => m.Time.Ticks / 1e10);
            else
                ds.SetXMapping(m => m.Setpoint);

            ds.SetYMapping(m => m.Error);
            DataSource = ds;
        }
    }
}
