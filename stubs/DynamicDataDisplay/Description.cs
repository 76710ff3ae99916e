// Stand-in for DynamicDataDisplay's Description, PenDescription, LegendItem and Legend: the texts
// a graph shows in the plotter's legend, the legend entries, and the legend itself.
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Research.DynamicDataDisplay.Charts;

namespace Microsoft.Research.DynamicDataDisplay
{
    /// <summary>
    /// What a graph is called: a short text for the legend, a full text for its tooltip.
    /// </summary>
    public abstract class Description
    {
        /// <summary>
        /// The element this description belongs to, set when the description is given to a graph.
        /// </summary>
        public UIElement ViewportElement { get; private set; }

        public abstract string Brief { get; }

        public abstract string Full { get; }

        /// <summary>
        /// Makes the legend entry of this description.
        /// </summary>
        public LegendItem CreateLegendItem()
        {
            return CreateLegendItemCore();
        }

        protected virtual LegendItem CreateLegendItemCore()
        {
            var item = new LegendItem(this);
            var text = new TextBlock();
            text.SetBinding(TextBlock.TextProperty, new Binding("Description.Brief") { Source = item });
            item.Content = text;
            return item;
        }

        internal void Attach(UIElement element)
        {
            ViewportElement = element;
        }

        public override string ToString()
        {
            return Brief;
        }
    }

    /// <summary>
    /// A description whose legend entry shows a sample of the graph's line pen.
    /// </summary>
    public class PenDescription : Description
    {
        private readonly string _description;

        public PenDescription(string description)
        {
            _description = description ?? string.Empty;
        }

        public override string Brief
        {
            get { return _description; }
        }

        public override string Full
        {
            get { return _description; }
        }

        protected override LegendItem CreateLegendItemCore()
        {
            var item = new LegendItem(this);
            var panel = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 1, 0, 1) };
            var graph = ViewportElement as LineGraph;
            Pen pen = graph != null ? graph.LinePen : null;
            if (pen != null)
            {
                panel.Children.Add(new Line
                {
                    X1 = 3,
                    X2 = 21,
                    Stroke = pen.Brush,
                    StrokeThickness = pen.Thickness,
                    VerticalAlignment = VerticalAlignment.Center
                });
            }
            panel.Children.Add(new TextBlock { Text = Brief, Margin = new Thickness(5, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center });
            panel.ToolTip = Full;
            item.Content = panel;
            return item;
        }
    }

    /// <summary>
    /// One entry of a legend.
    /// </summary>
    public class LegendItem : ContentControl
    {
        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof(Description), typeof(LegendItem), new PropertyMetadata(null));

        public LegendItem()
        {
        }

        public LegendItem(Description description)
        {
            Description = description;
        }

        public Description Description
        {
            get { return (Description)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }
    }

    /// <summary>
    /// The list of the plotter's line graphs, in the top right corner of the plot area.
    /// </summary>
    public class Legend : ItemsControl
    {
        public static readonly DependencyProperty VisibleInLegendProperty =
            DependencyProperty.RegisterAttached("VisibleInLegend", typeof(bool), typeof(Legend),
                new PropertyMetadata(true, OnVisibleInLegendChanged));

        private readonly Plotter _plotter;

        internal Legend(Plotter plotter)
        {
            _plotter = plotter;
            HorizontalAlignment = HorizontalAlignment.Right;
            VerticalAlignment = VerticalAlignment.Top;
            Margin = new Thickness(10);
            Background = new SolidColorBrush(Color.FromArgb(0xCC, 0xFF, 0xFF, 0xFF));
            BorderBrush = Brushes.Gray;
            BorderThickness = new Thickness(1);
            Padding = new Thickness(4);
            IsHitTestVisible = false;
            Panel.SetZIndex(this, 1000);
            Visibility = Visibility.Collapsed;
        }

        public static bool GetVisibleInLegend(DependencyObject element)
        {
            return (bool)element.GetValue(VisibleInLegendProperty);
        }

        public static void SetVisibleInLegend(DependencyObject element, bool value)
        {
            element.SetValue(VisibleInLegendProperty, value);
        }

        /// <summary>
        /// Rebuilds the entries from the plotter's line graphs: a graph's Description makes its
        /// entry, else its NewLegend description text does; graphs with neither, or not visible in
        /// the legend, get none.
        /// </summary>
        internal void Refresh()
        {
            Items.Clear();
            foreach (var graph in _plotter.Children.OfType<LineGraph>())
            {
                if (!GetVisibleInLegend(graph))
                    continue;
                if (graph.Description != null)
                {
                    if (!string.IsNullOrEmpty(graph.Description.Brief))
                        Items.Add(graph.Description.CreateLegendItem());
                }
                else
                {
                    var text = NewLegend.GetDescription(graph) as string;
                    if (!string.IsNullOrEmpty(text))
                        Items.Add(new LegendItem { Content = text });
                }
            }
            Visibility = Items.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        private static void OnVisibleInLegendChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RefreshLegendOf(d);
        }

        internal static void RefreshLegendOf(DependencyObject element)
        {
            var plotterElement = element as IPlotterElement;
            var chart = plotterElement != null ? plotterElement.Plotter as ChartPlotter : null;
            if (chart != null)
            {
                chart.Legend.Refresh();
            }
        }
    }
}
