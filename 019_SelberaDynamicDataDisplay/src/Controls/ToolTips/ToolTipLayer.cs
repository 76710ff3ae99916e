/*
 * A hover overlay for a ChartPlotter: a dashed vertical cursor line and a templated tooltip box on
 * a Canvas that the layer places over the plotter's central grid. Each mouse move converts the
 * pointer to data coordinates and, in snap mode, moves X to the nearest data point across all
 * visible LineGraphs. It then collects each described series' Y value at that X into a CursorInfo,
 * which becomes the tooltip's content. Point lists are enumerated once per data source, sorted by
 * X, and cached until the source raises DataChanged or the layer detaches. Mouse handling starts
 * only after OnPlotterAttached subscribes to the grid's events.
 */
using Microsoft.Research.DynamicDataDisplay;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Input;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.Charts.Axes;

namespace Selbera.DynamicDataDisplay.Controls.ToolTips {
  public class SeriesHoverData {
    public string SeriesName { get; set; }

    public double Value { get; set; }

    public Brush SeriesColor { get; set; }

    /// <summary>
    /// Formats up to five decimals and drops trailing zeros, e.g. Value 3.14159265 gives "Name:
    /// 3.14159" and 2.5 gives "Name: 2.5".
    /// </summary>
    public string DisplayText => $"{SeriesName}: {Value:0.#####}";
  }
  /// <summary>
  /// The object handed to the tooltip template; ToolTipLayer fills XText and one SeriesData entry
  /// per listed series.
  /// </summary>
  public class CursorInfo {
    public double XValue { get; set; }

    public string XText { get; set; }

    public List<SeriesHoverData> SeriesData { get; set; } = new List<SeriesHoverData>();
  }

  public class ToolTipLayer : ContentControl, IPlotterElement {
    private ChartPlotter _plotter;
    private Line _verticalLine;
    private ContentControl _toolTipContainer;
    private TranslateTransform _toolTipTransform;
    /// <summary>
    /// Points are cached per data source and dropped when the source raises DataChanged or on
    /// detach.
    /// </summary>
    private Dictionary<IPointDataSource, List<Point>> _dataCache = new Dictionary<IPointDataSource, List<Point>>();

    /// <summary>
    /// The line and the box both start collapsed and appear only after the first mouse move over
    /// the grid.
    /// </summary>
    public ToolTipLayer() {
      _verticalLine = new Line {
        Stroke = Brushes.Gray,
        StrokeThickness = 1,
        StrokeDashArray = new DoubleCollection() { 4, 2 },
        VerticalAlignment = VerticalAlignment.Stretch,
        Visibility = Visibility.Collapsed
      };

      // IsHitTestVisible is false so the box does not take mouse input from the grid beneath it.
      _toolTipContainer = new ContentControl {
        Visibility = Visibility.Collapsed,
        VerticalAlignment = VerticalAlignment.Top,
        HorizontalAlignment = HorizontalAlignment.Left,
        IsHitTestVisible = false
      };
      // The box is moved by this transform on each mouse move instead of by Canvas position.
      _toolTipTransform = new TranslateTransform();
      _toolTipContainer.RenderTransform = _toolTipTransform;

      Content = null;
      Canvas content = new Canvas();
      content.Children.Add(_verticalLine);
      content.Children.Add(_toolTipContainer);
      Content = content;
    }

    /// <summary>
    /// A resource reference resolves the key through the element tree's resources and follows later
    /// changes to that resource.
    /// </summary>
    public void SetToolTipTemplate(string resourceKey) {
      _toolTipContainer.SetResourceReference(ContentControl.ContentTemplateProperty, resourceKey);
    }

    /// <summary>
    /// Expects a ChartPlotter: any other plotter makes the as-cast yield null and the next line
    /// throw.
    /// </summary>
    public void OnPlotterAttached(Plotter plotter) {
      _plotter = plotter as ChartPlotter;
      _plotter.CentralGrid.MouseMove += OnPlotterMouseMove;
      _plotter.CentralGrid.MouseLeave += OnPlotterMouseLeave;

      if(!_plotter.CentralGrid.Children.Contains(this)) {
        _plotter.CentralGrid.Children.Add(this);
      }

      // A z-index of 100 draws the layer above the grid's children that have a lower z-index.
      Panel.SetZIndex(this, 100);

      // 确保ToolTipLayer填充整个Plotter区域
      this.HorizontalAlignment = HorizontalAlignment.Stretch;
      this.VerticalAlignment = VerticalAlignment.Stretch;

    }

    /// <summary>
    /// Undoes the attach steps, and also releases the cached sources so none keeps a handler
    /// pointing at this layer.
    /// </summary>
    public void OnPlotterDetaching(Plotter plotter) {
      if(_plotter != null) {
        _plotter.CentralGrid.MouseMove -= OnPlotterMouseMove;
        _plotter.CentralGrid.MouseLeave -= OnPlotterMouseLeave;

        if(_plotter.CentralGrid.Children.Contains(this)) {
          _plotter.CentralGrid.Children.Remove(this);
        }
        _plotter = null;
        // Cached points are dropped here as well as when a source reports a change.
        foreach(var source in _dataCache.Keys) {
          // Each cached source was subscribed exactly once in GetPointsFromDataSource, so one
          // removal per key is enough.
          source.DataChanged -= OnDataSourceChanged;
        }
        _dataCache.Clear();
      }
    }

    public Plotter Plotter => _plotter;

    private void OnPlotterMouseLeave(object sender, MouseEventArgs e) {
      if(_verticalLine != null) _verticalLine.Visibility = Visibility.Collapsed;
      if(_toolTipContainer != null) _toolTipContainer.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Does nothing while detached or before the viewport has a transform.
    /// </summary>
    private void OnPlotterMouseMove(object sender, MouseEventArgs e) {
      if(_plotter == null || _verticalLine == null || _toolTipContainer == null) return;
      CoordinateTransform transform = _plotter.Viewport.Transform;
      if(transform == null) return;
      Point mousePos = e.GetPosition(_plotter.CentralGrid);

      // 获取鼠标的X数据坐标
      Point dataPoint = transform.ScreenToData(mousePos);
      double mouseX = dataPoint.X;
      double snapX = mouseX;
      // 查询当前图表的ToolTipHoverMode模式
      ToolTipHoverMode mode = ChartAssist.GetHoverMode(_plotter);
      string xText;
      CursorInfo cursorData;
      // For each visible graph, a binary search over its X-sorted points gives an insertion index,
      // and the points at index and index-1 are the two X-neighbours of the cursor. minDistance
      // spans all graphs, so the globally nearest X wins. E.g. points X = 1, 4, 9 and mouseX 5:
      // the search returns ~2, the distances are 4 for X=9 and 1 for X=4, so snapX = 4.
      if(mode == ToolTipHoverMode.SnapToNearestPoint) {
        // 锁定到离光标最近的曲线点
        double minDistance = double.MaxValue;
        bool foundSnap = false;

        // 遍历所有曲线图
        foreach(var graph in _plotter.Children.OfType<LineGraph>()) {
          if(graph.Visibility != Visibility.Visible) continue;

          IPointDataSource dataSource = graph.DataSource;
          if(dataSource == null) continue;

          // 使用PointDataSource获取所有点而非枚举器
          var points = GetPointsFromDataSource(dataSource, graph);
          if(points == null || points.Count == 0) continue;

          // 查找最近的点（使用二分查找加速）
          int index = points.BinarySearch(new Point(mouseX, 0), new PointXComparer());
          // A miss returns the complement of the first larger element's index, which can equal
          // Count when the cursor is right of every point.
          if(index < 0) index = ~index;

          // 检查所有附近的点
          if(index < points.Count) {
            double dist = Math.Abs(points[index].X - mouseX);
            if(dist < minDistance) {
              minDistance = dist;
              var nearest = points[index];
              snapX = nearest.X;
              foundSnap = true;
            }
          }
          if(index > 0) {
            var dist = Math.Abs(points[index - 1].X - mouseX);
            if(dist < minDistance) {
              minDistance = dist;
              var nearest = points[index - 1];
              snapX = nearest.X;
              foundSnap = true;
            }
          }
        }
        // 调整显示位置到曲线点上
        if(foundSnap) {
          // Only X is snapped; mousePos.Y stays at the pointer, so the tooltip still follows the
          // mouse vertically.
          mouseX = snapX;
          mousePos.X = transform.DataToScreen(new Point(snapX, 0)).X;
        }
      }

      // 更新垂直线
      _verticalLine.Visibility = Visibility.Visible;
      _verticalLine.Y1 = 0;
      // Spans the grid's full height as measured at this moment.
      _verticalLine.Y2 = _plotter.CentralGrid.ActualHeight;
      _verticalLine.X1 = mousePos.X;
      _verticalLine.X2 = mousePos.X;

      // 获取X轴显示文本
      xText = GetXDisplayText(_plotter, mouseX);

      // 创建tooltip数据对象
      cursorData = new CursorInfo { XText = xText };

      // 获取每个系列在当前X坐标上的Y值
      foreach(var graph in _plotter.Children.OfType<LineGraph>()) {
        // The same walk over visible graphs as the snap pass, reusing the cached sorted points;
        // only series whose Description renders to non-empty text end up in the tooltip, coloured
        // by LinePen's brush or black.
        if(graph.Visibility != Visibility.Visible) continue;

        IPointDataSource dataSource = graph.DataSource;
        if(dataSource == null) continue;

        // 获取所有点
        var points = GetPointsFromDataSource(dataSource, graph);
        // Each value is the Y of the last point with X at or below mouseX, a step lookup with no
        // interpolation; when snapping matched, the graph that supplied the snap reports exactly
        // that point.
        if(points == null || points.Count == 0) continue;

        // 在现有点中进行查找
        Point nearestPoint = points.LastOrDefault(p => p.X <= mouseX);

        // 如果当前鼠标X坐标左侧没有点，跳过
        if(nearestPoint == default(Point) && points.First().X > mouseX) {
          // LastOrDefault yields (0,0) when no point qualifies, and the series is then skipped
          // because its first point lies right of the cursor.
          continue;
        }

        // 添加到tooltip数据中
        if(graph.Description != null && !string.IsNullOrEmpty(graph.Description.ToString()))
          cursorData.SeriesData.Add(new SeriesHoverData {
            SeriesName = graph.Description != null ? graph.Description.ToString() : "Series",
            Value = nearestPoint.Y,
            SeriesColor = graph.LinePen != null ? graph.LinePen.Brush : Brushes.Black
          });
      }

      // 更新ToolTip容器
      _toolTipContainer.Content = cursorData;
      _toolTipContainer.Visibility = Visibility.Visible;

      // 计算tooltip位置，避开鼠标指针和可能的边界冲突
      double offsetX = mousePos.X + 15;
      // The box sits 15 px right of and below the pointer and flips to the left or above when 180
      // wide or 120 tall would pass the grid edge; e.g. with width 600 and pointer X 500, 515 +
      // 180 = 695 > 600, so offsetX becomes 320.
      double offsetY = mousePos.Y + 15;

      // 边界检查（简化版）
      if(offsetX + 180 > _plotter.CentralGrid.ActualWidth) offsetX = mousePos.X - 180;
      if(offsetY + 120 > _plotter.CentralGrid.ActualHeight) offsetY = mousePos.Y - 120;

      _toolTipTransform.X = offsetX;
      _toolTipTransform.Y = offsetY;
    }
    /// <summary>
    /// Chooses the format from the main horizontal axis type: TimeSpan as hours, minutes and
    /// seconds, DateTime as a full date and time, and otherwise two decimals, e.g. 3.14159 gives
    /// "3.14".
    /// </summary>
    private string GetXDisplayText(ChartPlotter plotter, double mouseX) {
      // 判断X轴类型
      string xText = "";
      GeneralAxis xAxis = _plotter.MainHorizontalAxis;

      if(xAxis is HorizontalTimeSpanAxis timeSpanAxis) {
        // 处理TimeSpan类型
        xText = timeSpanAxis.ConvertFromDouble(mouseX).ToString(@"hh\:mm\:ss");
      } else if(xAxis is HorizontalDateTimeAxis dateTimeAxis) {
        // 处理DateTime类型
        xText = dateTimeAxis.ConvertFromDouble(mouseX).ToString("yyyy-MM-dd HH:mm:ss");
      } else {
        // 处理数值类型
        xText = $"{mouseX:F2}";
      }
      return xText;
    }
    /// <summary>
    /// 从PointDataSource中获取所有点
    /// </summary>
    private List<Point> GetPointsFromDataSource(IPointDataSource dataSource, DependencyObject context) {
      // 如果已经缓存了这个数据源的点，直接返回
      if(_dataCache.ContainsKey(dataSource)) {
        // A cache hit returns the same list instance, so callers must not modify it.
        return _dataCache[dataSource];
      }
      // Reads every point through the context-specific enumerator, filling one reused Point by ref
      // and copying each into the list.
      List<Point> allPoints = new List<Point>();
      // 使用枚举器获取所有点
      using(var enumerator = dataSource.GetEnumerator(context)) {
        Point p = new Point();
        while(enumerator.MoveNext()) {
          enumerator.GetCurrent(ref p);
          allPoints.Add(p);
        }
      }

      // 按X坐标排序，确保二分查找有效
      var sortedPoints = allPoints.OrderBy(p => p.X).ToList();

      // 缓存结果
      _dataCache[dataSource] = sortedPoints;
      // Removing before adding keeps exactly one handler per source even when a source is cached
      // again after an eviction.
      dataSource.DataChanged -= OnDataSourceChanged;
      dataSource.DataChanged += OnDataSourceChanged;

      return sortedPoints;
    }

    private void OnDataSourceChanged(object sender, EventArgs e) {
      if(sender is IPointDataSource source) {
        // The first change unsubscribes and evicts the source; the next lookup re-reads it and
        // subscribes again.
        source.DataChanged -= OnDataSourceChanged;
        _dataCache.Remove(source);
      }
    }

    // 比较器用于二分查找
    private class PointXComparer : IComparer<Point> {
      /// <summary>
      /// Compares X only, so points with equal X compare equal and BinarySearch may return any of
      /// them.
      /// </summary>
      public int Compare(Point x, Point y) {
        return x.X.CompareTo(y.X);
      }
    }
  }
}
