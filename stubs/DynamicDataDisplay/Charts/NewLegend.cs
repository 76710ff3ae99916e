// Stand-in for DynamicDataDisplay's NewLegend: the legend text attached to a graph.
using System.Windows;

namespace Microsoft.Research.DynamicDataDisplay.Charts
{
    /// <summary>
    /// Attaches a legend description to a graph.
    /// </summary>
    public static class NewLegend
    {
        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.RegisterAttached("Description", typeof(object), typeof(NewLegend),
                new PropertyMetadata(null, (d, e) => Legend.RefreshLegendOf(d)));

        public static object GetDescription(DependencyObject element)
        {
            return element.GetValue(DescriptionProperty);
        }

        public static void SetDescription(DependencyObject element, object value)
        {
            element.SetValue(DescriptionProperty, value);
        }
    }
}
