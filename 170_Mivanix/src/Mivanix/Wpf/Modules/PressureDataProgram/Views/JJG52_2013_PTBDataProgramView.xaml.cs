/*
 * Code-behind for a MetroWindow registered under a UI visualizer key. Apart from construction, its
 * only logic re-raises mouse-wheel input from a control as a new MouseWheelEvent that starts at
 * that control.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Windows.UI;
using System.Windows;
using System.Windows.Input;

using Cal2.Util;
using Cal2.Wpf.Modules.PressureTestConfiguration.Views;
using Cal2;
using Cal2.Wpf.Business.Base;

namespace Cal2.Wpf.Modules.PressureDataProgram.Views
{
    /// <summary>
    /// JJG 52-2013
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_JJG52_2013_PTBDataProgramView")]
    public partial class JJG52_2013_PTBDataProgramView : MetroWindow
    {
        public JJG52_2013_PTBDataProgramView()
        {
            InitializeComponent();
        }


        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs arg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            arg.RoutedEvent = MouseWheelEvent;
            arg.Source = sender;
            // Marking the original handled ends its route. The copy raised next starts again at
            // sender and bubbles to its ancestors, so outer containers still get the wheel delta.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(arg);
        }
    }
}
