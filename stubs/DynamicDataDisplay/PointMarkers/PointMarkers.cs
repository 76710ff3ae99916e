// Stand-in for DynamicDataDisplay's point markers: PointMarker, ShapePointMarker,
// CirclePointMarker, CenteredTextMarker and CompositePointMarker. A marker draws itself at a
// screen point; a change of any of its properties raises Changed so its graph draws again.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay.DataSources;

namespace Microsoft.Research.DynamicDataDisplay.PointMarkers
{
    /// <summary>
    /// Draws something at a point of a graph.
    /// </summary>
    public abstract class PointMarker : DependencyObject
    {
        /// <summary>
        /// Raised when a property of the marker changes.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// The plotter the marker's graph is in, while attached.
        /// </summary>
        public Plotter Plotter { get; set; }

        public abstract void Render(DrawingContext dc, Point screenPoint);

        public virtual void OnPlotterAttached(Plotter plotter)
        {
            Plotter = plotter;
        }

        public virtual void OnPlotterDetaching(Plotter plotter)
        {
            Plotter = null;
        }

        internal virtual void ApplyMappings(IPointEnumerator enumerator)
        {
            enumerator.ApplyMappings(this);
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            RaiseChanged();
        }

        protected void RaiseChanged()
        {
            EventHandler handler = Changed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// A marker drawn as a filled and outlined shape of a given size.
    /// </summary>
    public abstract class ShapePointMarker : PointMarker
    {
        public static readonly DependencyProperty SizeProperty =
            DependencyProperty.Register("Size", typeof(double), typeof(ShapePointMarker), new PropertyMetadata(5d));

        public static readonly DependencyProperty FillProperty =
            DependencyProperty.Register("Fill", typeof(Brush), typeof(ShapePointMarker), new PropertyMetadata(Brushes.Red));

        public static readonly DependencyProperty PenProperty =
            DependencyProperty.Register("Pen", typeof(Pen), typeof(ShapePointMarker), new PropertyMetadata(null));

        /// <summary>
        /// The diameter in screen units.
        /// </summary>
        public double Size
        {
            get { return (double)GetValue(SizeProperty); }
            set { SetValue(SizeProperty, value); }
        }

        public Brush Fill
        {
            get { return (Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }

        public Pen Pen
        {
            get { return (Pen)GetValue(PenProperty); }
            set { SetValue(PenProperty, value); }
        }
    }

    /// <summary>
    /// A circle centred on the point.
    /// </summary>
    public class CirclePointMarker : ShapePointMarker
    {
        public override void Render(DrawingContext dc, Point screenPoint)
        {
            double radius = Size / 2;
            dc.DrawEllipse(Fill, Pen, screenPoint, radius, radius);
        }
    }

    /// <summary>
    /// A text placed at the point, by default centred on it; with a viewport the text is kept
    /// inside the plot area.
    /// </summary>
    public class CenteredTextMarker : PointMarker
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(CenteredTextMarker), new PropertyMetadata(string.Empty));

        public CenteredTextMarker()
        {
            Culture = CultureInfo.CurrentCulture;
            FlowDirection = FlowDirection.LeftToRight;
            Typeface = new Typeface("Arial");
            FontSize = 12d;
            Foreground = Brushes.Black;
            HorizontalAlignment = HorizontalAlignment.Center;
            VerticalAlignment = VerticalAlignment.Center;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public CultureInfo Culture { get; set; }

        public FlowDirection FlowDirection { get; set; }

        public Typeface Typeface { get; set; }

        public double FontSize { get; set; }

        public Brush Foreground { get; set; }

        public HorizontalAlignment HorizontalAlignment { get; set; }

        public VerticalAlignment VerticalAlignment { get; set; }

        /// <summary>
        /// The distance kept between the point and the text.
        /// </summary>
        public Thickness Margin { get; set; }

        /// <summary>
        /// When set, the text is moved inside this viewport's plot area.
        /// </summary>
        public Viewport2D Viewport { get; set; }

        public override void Render(DrawingContext dc, Point screenPoint)
        {
            string text = Text;
            if (string.IsNullOrEmpty(text))
                return;
            var formatted = new FormattedText(text, Culture ?? CultureInfo.CurrentCulture, FlowDirection,
                Typeface ?? new Typeface("Arial"), FontSize, Foreground ?? Brushes.Black);

            double x;
            switch (HorizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    x = screenPoint.X + Margin.Left;
                    break;
                case HorizontalAlignment.Right:
                    x = screenPoint.X - formatted.Width - Margin.Right;
                    break;
                default:
                    x = screenPoint.X - formatted.Width / 2;
                    break;
            }
            double y;
            switch (VerticalAlignment)
            {
                case VerticalAlignment.Top:
                    y = screenPoint.Y + Margin.Top;
                    break;
                case VerticalAlignment.Bottom:
                    y = screenPoint.Y - formatted.Height - Margin.Bottom;
                    break;
                default:
                    y = screenPoint.Y - formatted.Height / 2;
                    break;
            }

            if (Viewport != null)
            {
                Rect output = Viewport.Output;
                x = Math.Max(output.Left, Math.Min(x, output.Right - formatted.Width));
                y = Math.Max(output.Top, Math.Min(y, output.Bottom - formatted.Height));
            }
            dc.DrawText(formatted, new Point(x, y));
        }
    }

    /// <summary>
    /// Several markers drawn one over the other at each point.
    /// </summary>
    public class CompositePointMarker : PointMarker
    {
        public CompositePointMarker(params PointMarker[] markers)
            : this((IEnumerable<PointMarker>)markers)
        {
        }

        public CompositePointMarker(IEnumerable<PointMarker> markers)
        {
            Markers = new ObservableCollection<PointMarker>();
            Markers.CollectionChanged += (s, e) =>
            {
                if (e.OldItems != null)
                    foreach (PointMarker marker in e.OldItems)
                        marker.Changed -= Marker_Changed;
                if (e.NewItems != null)
                    foreach (PointMarker marker in e.NewItems)
                        marker.Changed += Marker_Changed;
                RaiseChanged();
            };
            if (markers != null)
            {
                foreach (var marker in markers)
                {
                    Markers.Add(marker);
                }
            }
        }

        public ObservableCollection<PointMarker> Markers { get; private set; }

        /// <summary>
        /// The graph that draws this marker.
        /// </summary>
        public PointsGraphBase PointsGraph { get; set; }

        public override void Render(DrawingContext dc, Point screenPoint)
        {
            foreach (var marker in Markers)
            {
                marker.Render(dc, screenPoint);
            }
        }

        public override void OnPlotterAttached(Plotter plotter)
        {
            base.OnPlotterAttached(plotter);
            foreach (var marker in Markers)
                marker.OnPlotterAttached(plotter);
        }

        public override void OnPlotterDetaching(Plotter plotter)
        {
            foreach (var marker in Markers)
                marker.OnPlotterDetaching(plotter);
            base.OnPlotterDetaching(plotter);
        }

        internal override void ApplyMappings(IPointEnumerator enumerator)
        {
            foreach (var marker in Markers)
            {
                marker.ApplyMappings(enumerator);
            }
        }

        private void Marker_Changed(object sender, EventArgs e)
        {
            RaiseChanged();
        }
    }
}
