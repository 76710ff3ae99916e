// Stand-in for DynamicDataDisplay's axes: GeneralAxis and the numeric, time-span and date-time
// axes, their tick label provider, LabelTickInfo and AxisControl. An axis sits beside the plot area and draws
// ticks at round values of the visible range (with minor ticks between them), labelled through its label provider.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace Microsoft.Research.DynamicDataDisplay.Charts.Axes
{
    /// <summary>
    /// The side of the plot area an axis is on.
    /// </summary>
    public enum AxisPlacement
    {
        Left,
        Right,
        Top,
        Bottom
    }

    /// <summary>
    /// A tick to be labelled.
    /// </summary>
    public class LabelTickInfo<T>
    {
        public T Tick { get; set; }

        /// <summary>
        /// The position of the tick among the ticks shown, from 0.
        /// </summary>
        public int Index { get; set; }
    }

    /// <summary>
    /// Turns ticks into label texts: by a custom formatter when one is set, else by the value's
    /// own text form.
    /// </summary>
    public class LabelProvider<T>
    {
        private Func<LabelTickInfo<T>, string> _customFormatter;

        internal event EventHandler Changed;

        public void SetCustomFormatter(Func<LabelTickInfo<T>, string> formatter)
        {
            _customFormatter = formatter;
            EventHandler handler = Changed;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public string GetLabelText(LabelTickInfo<T> tickInfo)
        {
            if (_customFormatter != null)
                return _customFormatter(tickInfo);
            return Convert.ToString(tickInfo.Tick, CultureInfo.CurrentCulture);
        }
    }

    /// <summary>
    /// How an axis draws its ticks: minor ticks between the labelled ones, and whether a label
    /// that would overlap the one before it is left out.
    /// </summary>
    public class AxisControl
    {
        private readonly UIElement _owner;
        private bool _showMinorTicks = true;
        private bool _isCheckLabelsArrangementEnable = true;

        internal AxisControl(UIElement owner)
        {
            _owner = owner;
        }

        public bool ShowMinorTicks
        {
            get { return _showMinorTicks; }
            set { _showMinorTicks = value; _owner.InvalidateVisual(); }
        }

        public bool IsCheckLabelsArrangementEnable
        {
            get { return _isCheckLabelsArrangementEnable; }
            set { _isCheckLabelsArrangementEnable = value; _owner.InvalidateVisual(); }
        }
    }

    /// <summary>
    /// An axis of a plotter.
    /// </summary>
    public abstract class GeneralAxis : FrameworkElement, IPlotterElement
    {
        private Plotter2D _plotter;

        protected GeneralAxis(AxisPlacement placement)
        {
            AxisControl = new AxisControl(this);
            Placement = placement;
            if (IsHorizontal)
                Height = 26;
            else
                Width = 56;
        }

        public AxisPlacement Placement { get; private set; }

        public AxisControl AxisControl { get; private set; }

        public Plotter Plotter
        {
            get { return _plotter; }
        }

        protected bool IsHorizontal
        {
            get { return Placement == AxisPlacement.Bottom || Placement == AxisPlacement.Top; }
        }

        public void OnPlotterAttached(Plotter plotter)
        {
            _plotter = (Plotter2D)plotter;
            switch (Placement)
            {
                case AxisPlacement.Bottom:
                    plotter.BottomPanel.Children.Insert(0, this);
                    break;
                case AxisPlacement.Top:
                    plotter.TopPanel.Children.Add(this);
                    break;
                case AxisPlacement.Left:
                    plotter.LeftPanel.Children.Add(this);
                    break;
                case AxisPlacement.Right:
                    plotter.RightPanel.Children.Insert(0, this);
                    break;
            }
            _plotter.Viewport.PropertyChanged += Viewport_PropertyChanged;
            InvalidateVisual();
        }

        public void OnPlotterDetaching(Plotter plotter)
        {
            _plotter.Viewport.PropertyChanged -= Viewport_PropertyChanged;
            plotter.BottomPanel.Children.Remove(this);
            plotter.TopPanel.Children.Remove(this);
            plotter.LeftPanel.Children.Remove(this);
            plotter.RightPanel.Children.Remove(this);
            _plotter = null;
        }

        /// <summary>
        /// The label of the tick at the given axis value.
        /// </summary>
        protected abstract string GetLabel(double value, int index);

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (_plotter == null)
                return;
            CoordinateTransform transform = _plotter.Viewport.Transform;
            Rect screen = transform.ScreenRect;
            if (screen.Width <= 0 || screen.Height <= 0)
                return;
            DataRect visible = transform.ViewportRect;
            double min = IsHorizontal ? visible.XMin : visible.YMin;
            double max = IsHorizontal ? visible.XMax : visible.YMax;
            var pen = new Pen(Brushes.Black, 1);
            int index = 0;
            double? previousTick = null;
            double lastLabelEnd = double.NegativeInfinity;
            foreach (double tick in GetTicks(min, max, IsHorizontal ? screen.Width / 90 : screen.Height / 40))
            {
                if (AxisControl.ShowMinorTicks && previousTick != null)
                {
                    // Four minor ticks split the gap to the previous labelled tick into fifths.
                    double minorStep = (tick - previousTick.Value) / 5;
                    for (int i = 1; i < 5; i++)
                    {
                        double minor = previousTick.Value + minorStep * i;
                        DrawTick(drawingContext, pen, transform.DataToScreen(new Point(minor, minor)), 2);
                    }
                }
                previousTick = tick;
                var formatted = new FormattedText(GetLabel(tick, index++), CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                    new Typeface("Segoe UI"), 11, Brushes.Black);
                Point onScreen = transform.DataToScreen(new Point(tick, tick));
                DrawTick(drawingContext, pen, onScreen, 4);
                // Labels are met in rising value order: left to right, or bottom to top.
                double labelStart = IsHorizontal ? onScreen.X - formatted.Width / 2 : -(onScreen.Y + formatted.Height / 2);
                if (AxisControl.IsCheckLabelsArrangementEnable && labelStart < lastLabelEnd)
                    continue;
                lastLabelEnd = labelStart + (IsHorizontal ? formatted.Width : formatted.Height);
                if (IsHorizontal)
                {
                    double textY = Placement == AxisPlacement.Bottom ? 6 : ActualHeight - 6 - formatted.Height;
                    drawingContext.DrawText(formatted, new Point(onScreen.X - formatted.Width / 2, textY));
                }
                else
                {
                    double textX = Placement == AxisPlacement.Left ? ActualWidth - 6 - formatted.Width : 6;
                    drawingContext.DrawText(formatted, new Point(textX, onScreen.Y - formatted.Height / 2));
                }
            }
            if (IsHorizontal)
            {
                double y = Placement == AxisPlacement.Bottom ? 0 : ActualHeight;
                drawingContext.DrawLine(pen, new Point(0, y), new Point(ActualWidth, y));
            }
            else
            {
                double x = Placement == AxisPlacement.Left ? ActualWidth : 0;
                drawingContext.DrawLine(pen, new Point(x, 0), new Point(x, ActualHeight));
            }
        }

        /// <summary>
        /// Draws a tick of the given length from the axis line towards the labels.
        /// </summary>
        private void DrawTick(DrawingContext drawingContext, Pen pen, Point onScreen, double length)
        {
            if (IsHorizontal)
            {
                double y = Placement == AxisPlacement.Bottom ? 0 : ActualHeight;
                double direction = Placement == AxisPlacement.Bottom ? 1 : -1;
                drawingContext.DrawLine(pen, new Point(onScreen.X, y), new Point(onScreen.X, y + length * direction));
            }
            else
            {
                double x = Placement == AxisPlacement.Left ? ActualWidth : 0;
                double direction = Placement == AxisPlacement.Left ? -1 : 1;
                drawingContext.DrawLine(pen, new Point(x, onScreen.Y), new Point(x + length * direction, onScreen.Y));
            }
        }

        /// <summary>
        /// Round values (1, 2 or 5 times a power of ten apart) inside [min, max], about the wanted
        /// number of them.
        /// </summary>
        private static IEnumerable<double> GetTicks(double min, double max, double wanted)
        {
            if (double.IsNaN(min) || double.IsNaN(max) || double.IsInfinity(min) || double.IsInfinity(max) || max <= min)
                yield break;
            double rough = (max - min) / Math.Max(1d, wanted);
            double magnitude = Math.Pow(10, Math.Floor(Math.Log10(rough)));
            double step = magnitude;
            foreach (double factor in new[] { 1d, 2d, 5d, 10d })
            {
                step = factor * magnitude;
                if (step >= rough)
                    break;
            }
            double first = Math.Ceiling(min / step) * step;
            for (double tick = first; tick <= max + step * 1e-9; tick += step)
            {
                yield return Math.Abs(tick) < step * 1e-9 ? 0d : tick;
            }
        }

        private void Viewport_PropertyChanged(object sender, EventArgs e)
        {
            InvalidateVisual();
        }
    }

    /// <summary>
    /// An axis whose values of type T are shown through a conversion to and from double.
    /// </summary>
    public abstract class AxisBase<T> : GeneralAxis
    {
        protected AxisBase(AxisPlacement placement)
            : base(placement)
        {
            LabelProvider = new LabelProvider<T>();
            LabelProvider.Changed += (s, e) => InvalidateVisual();
        }

        public LabelProvider<T> LabelProvider { get; private set; }

        public abstract double ConvertToDouble(T value);

        public abstract T ConvertFromDouble(double value);

        protected override string GetLabel(double value, int index)
        {
            return LabelProvider.GetLabelText(new LabelTickInfo<T> { Tick = ConvertFromDouble(value), Index = index });
        }
    }

    /// <summary>
    /// A numeric axis under the plot area.
    /// </summary>
    public class HorizontalAxis : AxisBase<double>
    {
        public HorizontalAxis()
            : base(AxisPlacement.Bottom)
        {
        }

        public override double ConvertToDouble(double value)
        {
            return value;
        }

        public override double ConvertFromDouble(double value)
        {
            return value;
        }
    }

    /// <summary>
    /// A numeric axis left of the plot area.
    /// </summary>
    public class VerticalAxis : AxisBase<double>
    {
        public VerticalAxis()
            : base(AxisPlacement.Left)
        {
        }

        public override double ConvertToDouble(double value)
        {
            return value;
        }

        public override double ConvertFromDouble(double value)
        {
            return value;
        }
    }

    /// <summary>
    /// A time-span axis under the plot area; one unit is 10^10 ticks (1000 seconds).
    /// </summary>
    public class HorizontalTimeSpanAxis : AxisBase<TimeSpan>
    {
        private const double TicksPerUnit = 1e10;

        public HorizontalTimeSpanAxis()
            : base(AxisPlacement.Bottom)
        {
        }

        public override double ConvertToDouble(TimeSpan value)
        {
            return value.Ticks / TicksPerUnit;
        }

        public override TimeSpan ConvertFromDouble(double value)
        {
            return TimeSpan.FromTicks((long)Math.Round(value * TicksPerUnit));
        }
    }

    /// <summary>
    /// A date-time axis under the plot area; one unit is 10^10 ticks (1000 seconds).
    /// </summary>
    public class HorizontalDateTimeAxis : AxisBase<DateTime>
    {
        private const double TicksPerUnit = 1e10;

        public HorizontalDateTimeAxis()
            : base(AxisPlacement.Bottom)
        {
        }

        public override double ConvertToDouble(DateTime value)
        {
            return value.Ticks / TicksPerUnit;
        }

        public override DateTime ConvertFromDouble(double value)
        {
            long ticks = (long)Math.Round(value * TicksPerUnit);
            ticks = Math.Max(DateTime.MinValue.Ticks, Math.Min(DateTime.MaxValue.Ticks, ticks));
            return new DateTime(ticks);
        }
    }
}
