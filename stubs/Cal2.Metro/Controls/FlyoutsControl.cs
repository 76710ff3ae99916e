// Stand-in for Cal2.Metro.Controls.FlyoutsControl: the container that holds a window's or a
// view's flyouts, laid one over the other (Themes/Generic.xaml gives it a Grid panel).
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Metro.Controls
{
    /// <summary>
    /// An items control whose items are flyouts.
    /// </summary>
    public class FlyoutsControl : ItemsControl
    {
        static FlyoutsControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FlyoutsControl), new FrameworkPropertyMetadata(typeof(FlyoutsControl)));
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is Flyout;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new Flyout();
        }
    }
}
