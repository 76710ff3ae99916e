/*
 * Code-behind for a Metro window exported as a UI visualizer. Apart from loading its XAML, its
 * only logic re-raises mouse-wheel events on the element that reported them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;

using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows;

namespace Cal2.Wpf.Modules.TestSolutions.Views
{
    /// <summary>
    /// MyTestSolutionsView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_SystemProfiles_MyTestSolutionBrowser")]
    public partial class MyTestSolutionsView : MetroWindow
    {
        public MyTestSolutionsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds a new MouseWheelEventArgs with the same device, timestamp and delta, tagged as
        /// MouseWheelEvent with the sender as source, and raises it on the sender itself.
        /// </summary>
        void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            (sender as UIElement).RaiseEvent(eventArg);
        }

    }
}
