/*
 * Contract for a point series: the X and Y mapping delegates turn each point into plotted
 * coordinates, and points are added singly with a dispatcher or in batches.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace Selbera.DynamicDataDisplay.Controls.Interfaces
{
    public interface IChartPointSeries<TPoint> where TPoint : IChartPoint
    {
        Func<TPoint, double> XMapping { get; set; }

        Func<TPoint, double> YMapping { get; set; }

        void AppendPointAsync(Dispatcher dispatcher, TPoint point);

        void AppendPoints(IEnumerable<TPoint> points);
    }
}
