/*
 * Code-behind for the subscription view, registered with the UI visualizer as
 * Cal2UI_SystemProfiles_TestSolutionSubScriptionView; besides loading its XAML it raises mouse
 * wheel events again.
 */
using Cal2.Windows.UI;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.TestSolutions.Views
{
    /// <summary>
    /// TestSolutionSubscriptionView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_SystemProfiles_TestSolutionSubScriptionView")]
    public partial class TestSolutionSubscriptionView
    {
        #region 构造
        
        /// <summary>
        /// 构造
        /// </summary>
        public TestSolutionSubscriptionView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Copies the wheel event's device, timestamp and delta into a new event and raises it on
        /// the sender, which becomes its source.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs args = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            args.RoutedEvent = MouseWheelEvent;
            args.Source = sender;
            (sender as UIElement).RaiseEvent(args);
        }
        #endregion
    }
}
