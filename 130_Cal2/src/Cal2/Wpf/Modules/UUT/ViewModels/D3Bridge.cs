/*
 * Keeps a DynamicDataDisplay ChartPlotter's child graphs in step with a bound collection of
 * LineSeriesViewModel items through the SeriesSource attached property. Setting the property
 * subscribes to the collection's change events and stores the handler in a private attached
 * property on the plotter, so that handler can be detached when the source is replaced. Every
 * change re-runs UpdateSeries over the whole collection. UpdateSeries reuses or creates one
 * LineGraph, and where needed one MarkerPointsGraph, for each item, matched by Tag against the
 * item name. It styles tolerance and range-helper series specially, then leaves removal of stale
 * graphs and a symmetric Y rescale to the dispatcher.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Collections.Generic;
namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    public static class D3Bridge
    {
        public static readonly DependencyProperty SeriesSourceProperty =
            DependencyProperty.RegisterAttached(
                "SeriesSource",
                typeof(IEnumerable),
                typeof(D3Bridge),
                new PropertyMetadata(null, OnSeriesSourceChanged));

        /// <summary>
        /// Holds the handler attached to the current source, so OnSeriesSourceChanged can later
        /// unsubscribe exactly that delegate; a new lambda would not match it.
        /// </summary>
        private static readonly DependencyProperty CollectionHandlerProperty =
            DependencyProperty.RegisterAttached(
                "CollectionHandler",
                typeof(NotifyCollectionChangedEventHandler),
                typeof(D3Bridge),
                new PropertyMetadata(null));

        public static IEnumerable GetSeriesSource(DependencyObject obj)
            => (IEnumerable)obj.GetValue(SeriesSourceProperty);
        public static void SetSeriesSource(DependencyObject obj, IEnumerable value)
            => obj.SetValue(SeriesSourceProperty, value);

        private static void OnSeriesSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var plotter = d as ChartPlotter;
            // Only ChartPlotter targets are handled; on any other element the value is stored but
            // has no effect.
            if (plotter == null) return;

            // Detaching needs both the old collection and the stored handler. When the new value
            // is null, UpdateSeries does not run and the old graphs stay in place.
            if (e.OldValue is INotifyCollectionChanged oldCollection
                && plotter.GetValue(CollectionHandlerProperty) is NotifyCollectionChangedEventHandler oldHandler)
            {
                oldCollection.CollectionChanged -= oldHandler;
                plotter.ClearValue(CollectionHandlerProperty);
            }

            if (e.NewValue is IEnumerable newEnumerable)
            {
                if (newEnumerable is INotifyCollectionChanged newCollection)
                {
                    // The handler rebuilds from the sender, so any add, remove, replace or reset
                    // resynchronizes the whole plot instead of applying only the change.
                    NotifyCollectionChangedEventHandler handler = (s, args) => UpdateSeries(plotter, s as IEnumerable);
                    plotter.SetValue(CollectionHandlerProperty, handler);
                    newCollection.CollectionChanged += handler;
                }
                // Initial sync. A plain IEnumerable without change notification is drawn once and
                // is redrawn only when the property is set again.
                UpdateSeries(plotter, newEnumerable);
            }
        }

        private static void UpdateSeries(ChartPlotter plotter, IEnumerable source)
        {
            var lineSeries = new List<LineGraph>();
            var markerSeries = new List<MarkerPointsGraph>();
            // Collects the graphs left by earlier runs. LineGraphs whose Tag gives no string, such
            // as the untagged split line, are skipped, so they are never matched or removed.
            for (int i = plotter.Children.Count - 1; i >= 0; i--)
            {
                var child = plotter.Children[i];
                if (child is LineGraph lg && lg.Tag?.ToString() != null)
                    lineSeries.Add(lg);
                if (child is MarkerPointsGraph mg)
                    markerSeries.Add(mg);
            }

            // Only ordinary series cycle through this palette: the eleventh such series has
            // colorIdx 10, which wraps to 10 % 10 = 0 and reuses red.
            var colors = new Color[]
            {
            Color.FromRgb(255, 0, 0),
            Color.FromRgb(0, 208, 0),
            Color.FromRgb(176, 0, 255),
            Color.FromRgb(255, 142, 0),
            Color.FromRgb(0, 191, 255),
            Color.FromRgb(0, 0, 0),
            Color.FromRgb(255, 215, 0),
            Color.FromRgb(0, 204, 153),
            Color.FromRgb(165, 42, 42),
            Color.FromRgb(128, 128, 128)
            };
            int colorIdx = 0;

            List<string> dataNames = new List<string>();

            // Each item must be a LineSeriesViewModel, or the cast in the foreach throws. The
            // names are collected to decide afterwards which old graphs are stale.
            foreach (LineSeriesViewModel item in source)
            {
                dataNames.Add(item.Name);

                bool isTolerance = item.Name == LineSeriesViewModel.TolerancePositive
                                || item.Name == LineSeriesViewModel.ToleranceNegative;

                bool isRange = item.Name == LineSeriesViewModel.RangeHelperPositive ||
                               item.Name == LineSeriesViewModel.RangeHelperNegative;

                Color lineColor;
                // Tolerance and range-helper series are always blue and do not advance colorIdx,
                // so ordinary series keep their colors whatever helpers are present.
                if (isTolerance || isRange)
                {
                    lineColor = Colors.Blue;
                }
                else
                {
                    lineColor = colors[colorIdx % colors.Length];
                    colorIdx++;
                }

                Brush brush = new SolidColorBrush(lineColor);

                // Reuses the graph whose Tag equals the item name, so it keeps its position among
                // the plotter children; only new graphs are inserted further down.
                var lg = lineSeries.FirstOrDefault(c => c.Tag.ToString() == item.Name);
                bool isNewLG = lg == null;
                if (lg == null) lg = new LineGraph();
                lg.DataSource = item.DataSource;
                var stroke = new Pen(brush, 2);

                if (isTolerance)
                {
                    stroke.DashStyle = new DashStyle(new DoubleCollection { 4, 4 }, 0);
                }

                // Range helpers get a transparent stroke, so they stay in the plot without a
                // visible line.
                if (isRange)
                {
                    stroke.Brush = Brushes.Transparent;
                    lg.Visibility = Visibility.Visible;
                }

                lg.LinePen = stroke;

                // Only the positive tolerance gets a legend entry, with a dashed sample from
                // DashedPenDescription. The negative tolerance and the range helpers are hidden,
                // so one label covers the tolerance pair.
                if (isRange)
                {
                    lg.Description = new PenDescription("");
                    Legend.SetVisibleInLegend(lg, false);
                }
                else if (isTolerance)
                {
                    if (item.Name== LineSeriesViewModel.TolerancePositive)
                    {
                        string sp = LanguageHelper.Instance.GetString("LANG_COMMON_CHART_TOLERANCE_UPPER");
                        lg.Description = new DashedPenDescription(sp,lg.LinePen);
                    }
                    else
                    {
                        lg.Description = new PenDescription("");
                        Legend.SetVisibleInLegend(lg, false);
                    }
                }
                else
                {
                    lg.Description = new PenDescription(item.DisplayName);
                }

                // Later runs match on this Tag, and the deferred removal compares it with the
                // source names.
                lg.Tag = item.Name;

                // A new tolerance or range graph goes straight after the first untagged LineGraph
                // when one exists. Other new graphs, and helpers when no such line exists, are
                // appended.
                if (isNewLG)
                {
                    var splitLine = plotter.Children
                        .OfType<LineGraph>()
                        .FirstOrDefault(graph => graph.Tag == null);

                    int splitIndex = splitLine != null ? plotter.Children.IndexOf(splitLine) : -1;
                    if (splitIndex != -1 && (isTolerance || isRange))
                    {
                        plotter.Children.Insert(splitIndex + 1, lg);
                    }
                    else
                    {
                        plotter.Children.Add(lg);
                    }
                }
                else
                {
                    if (isTolerance || isRange)
                    {
                        var splitLine = plotter.Children
                        .OfType<LineGraph>()
                        .FirstOrDefault(graph => graph.Tag == null);

                        int splitIndex = splitLine != null ? plotter.Children.IndexOf(splitLine) : -1;
                        if (splitIndex != -1)
                        {
                            int currentIndex = plotter.Children.IndexOf(lg);
                            // An existing helper that has drifted more than five places past the
                            // split line is moved back. With the split line at index 2, a helper
                            // at index 8 (over 7) is reinserted at index 3, while one at index 7
                            // stays.
                            if (currentIndex > splitIndex + 5)
                            {
                                plotter.Children.RemoveAt(currentIndex);
                                plotter.Children.Insert(splitIndex + 1, lg);
                            }
                        }
                    }
                }

                if (!isRange)
                {
                    // Ordinary series always get markers. A tolerance series gets them only when
                    // all its points coincide, with the same X by Ticks or Setpoint and the same
                    // Error within 1e-7, because such a line collapses to one point. An empty
                    // tolerance series gets no markers.
                    bool shouldDrawMarkers = !isTolerance;
                    if (isTolerance)
                    {
                        var ds = item.DataSource;
                        if (ds != null)
                        {
                            // Lấy ra list điểm
                            var data = ds.Data.Cast<SetPointMeasurement>().ToList();
                            if (data.Any())
                            {
                                var first = data[0];
                                // So sánh tất cả điểm còn lại với điểm đầu tiên
                                bool allSameX = item.IsDateAxis
                                    ? data.All(m => m.Time.Ticks == first.Time.Ticks)
                                    : data.All(m => Math.Abs(m.Setpoint - first.Setpoint) < 1e-7);

                                if (allSameX && data.All(m => Math.Abs(m.Error - first.Error) < 1e-7))
                                {
                                    shouldDrawMarkers = true;
                                }
                            }
                        }
                    }

                    if (shouldDrawMarkers)
                    {
                        // Marker graphs are matched and reused by name just like the line graphs;
                        // new ones are appended at the end of the children.
                        var mlg = markerSeries.FirstOrDefault(c => c.Tag.ToString() == item.Name);
                        isNewLG = mlg == null;
                        if (mlg == null) mlg = new MarkerPointsGraph();
                        mlg.DataSource = item.DataSource;
                        mlg.Marker = new CirclePointMarker { Fill = brush, Size = 8 };
                        mlg.Tag = item.Name;
                        if (isNewLG)
                            plotter.Children.Add(mlg);
                    }
                }
            }

            // Graphs from earlier runs whose name is absent from this source become candidates for
            // removal.
            var removedLS = lineSeries.Where(c => !dataNames.Contains(c.Tag.ToString())).ToList();
            var removedMS = markerSeries.Where(c => !dataNames.Contains(c.Tag.ToString())).ToList();

            // Removal and rescaling run later, at Loaded priority. By then the source may have
            // changed again, so the current SeriesSource is read afresh and any candidate whose
            // name is back in it is kept.
            plotter.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                IEnumerable srcEnum = GetSeriesSource(plotter);

                var currentSourceNames = new HashSet<string>();
                if (srcEnum != null)
                {
                    foreach (var obj in srcEnum)
                    {
                        if (obj is LineSeriesViewModel model)
                            currentSourceNames.Add(model.Name);
                    }
                }

                foreach (var line in removedLS)
                {
                    if (line.Tag != null && currentSourceNames.Contains(line.Tag.ToString()))
                    {
                        continue;
                    }

                    plotter.Children.Remove(line);
                }

                foreach (var marker in removedMS)
                {
                    if (marker.Tag != null && currentSourceNames.Contains(marker.Tag.ToString()))
                    {
                        continue;
                    }

                    plotter.Children.Remove(marker);
                }

                plotter.Viewport.FitToView();
                var rect = plotter.Viewport.Visible;
                // Makes the Y range symmetric about zero. For example, a fitted range of -2 to 5
                // gives maxAbsY 5 and a visible range of -5 to 5, with X unchanged. If both Y
                // bounds are zero, the fitted range is kept.
                double maxAbsY = Math.Max(Math.Abs(rect.YMin), Math.Abs(rect.YMin + rect.Height));
                if (maxAbsY > 0)
                {
                    plotter.Viewport.Visible = new DataRect(rect.XMin, -maxAbsY, rect.Width, maxAbsY * 2);
                }

                // Forces a new layout and redraw after the children and the viewport have changed.
                plotter.InvalidateMeasure();
                plotter.InvalidateArrange();
                plotter.InvalidateVisual();
            }));
        }
    }
}
