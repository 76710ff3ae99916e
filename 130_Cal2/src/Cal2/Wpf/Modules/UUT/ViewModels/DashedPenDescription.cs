/*
 * Provides a chart legend description whose entry shows a fixed text beside a short line drawn
 * with a given pen's brush and thickness, dashed when the pen has a dash style.
 * DashedPenDescription returns the same string for Brief and Full and passes its pen to
 * DashedLegendItem. DashedLegendItem binds the text to Description.Brief and the tooltip to
 * Description.Full.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Research.DynamicDataDisplay;

namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    public sealed class DashedPenDescription : Description
    {
        private readonly string _description;
        private readonly Pen _pen;

        public DashedPenDescription(string description, Pen pen)
        {
            _description = description;
            _pen = pen;
        }

        public override string Brief => _description;
        public override string Full => _description;

        protected override LegendItem CreateLegendItemCore()
        {
            return new DashedLegendItem(this, _pen);
        }
    }

    public sealed class DashedLegendItem : LegendItem
    {
        public DashedLegendItem(Description description, Pen pen) : base(description)
        {
            var panel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Margin = new Thickness(0, 1, 0, 1)
            };

            panel.SetBinding(ToolTipProperty, new System.Windows.Data.Binding("Description.Full") { Source = this });

            // The sample line runs from X 3 to X 21, an 18-unit stroke, centered vertically next
            // to the text.
            var line = new Line
            {
                X1 = 3,
                X2 = 21,
                Y1 = 0,
                Y2 = 0,
                Stroke = pen.Brush,
                StrokeThickness = pen.Thickness,
                VerticalAlignment = VerticalAlignment.Center
            };

            // Any dash style gives the same fixed 2,2 pattern in the legend sample, whatever the
            // pen's own dashes are, such as the 4,4 tolerance pen.
            if (pen.DashStyle != null && pen.DashStyle.Dashes != null)
            {
                line.StrokeDashArray = new DoubleCollection { 2, 2 };
            }

            var textBlock = new TextBlock
            {
                Margin = new Thickness(5, 0, 0, 0),
                VerticalAlignment = VerticalAlignment.Center
            };
            textBlock.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("Description.Brief") { Source = this });

            panel.Children.Add(line);
            panel.Children.Add(textBlock);

            Content = panel;
        }
    }
}
