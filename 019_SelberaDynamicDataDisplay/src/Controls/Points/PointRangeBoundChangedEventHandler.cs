/*
 * Handler for a point range bound change, carrying old and new values.
 */
using System.Windows;

namespace Selbera.DynamicDataDisplay.Controls.Points
{
    public delegate void PointRangeBoundChangedEventHandler<TPoint>(object sender, RoutedPropertyChangedEventArgs<TPoint> e);
}
