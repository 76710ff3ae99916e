/*
 * A window whose code-behind swaps each mouse-wheel event it handles for a copy raised on the
 * sending element, so scrolling routes from there rather than along the original event's path.
 */
using Cal2.Metro.Controls;
using Cal2.Util;
using Cal2.Windows.UI;
using Cal2.Wpf.ModuleBase.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.PressureDataProgram.Views
{
    /// <summary>
    /// JJF329_2022_PressureScannerDataProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_JJF329_2022_PressureScannerDataProgramView")]
    public partial class JJF329_2022_PressureScannerDataProgramView : MetroWindow
    {
        public JJF329_2022_PressureScannerDataProgramView()
        {
            InitializeComponent();
        }
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            e2.RoutedEvent = UIElement.MouseWheelEvent;
            e2.Source = sender;
            var parent = sender as UIElement;
            // Setting Handled stops the original here. The copy keeps its delta, so the scroll
            // distance is unchanged.
            e.Handled = true;
            parent.RaiseEvent(e2);
        }
    }
}
