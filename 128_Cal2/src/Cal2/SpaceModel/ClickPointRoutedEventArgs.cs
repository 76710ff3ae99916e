/*
 * Routed event arguments that carry the SpacePointPosition of a clicked point.
 */
namespace Cal2.SpaceModel
{
    using System.Windows;

    public class ClickPointRoutedEventArgs : RoutedEventArgs
    {
        public ClickPointRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {

        }
        public SpacePointPosition Position { get; set; }
    }
}
