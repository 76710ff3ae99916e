/*
 * Window code-behind with the same wheel-forwarding and enabled-state handlers as the other views,
 * plus a button handler that opens a note popup declared in the markup.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Windows.UI;
using System.Windows;
using System.Windows.Input;
using Cal2.Util;
using Cal2;

namespace Cal2.Wpf.Modules.PressureDataProgram.Views
{
    /// <summary>
    /// JJG 875-2005
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_JJG875_2005_YLJDataProgramView")]
    public partial class JJG875_2005_YLJDataProgramView : MetroWindow
    {
        public JJG875_2005_YLJDataProgramView()
        {
            // InitializeComponent assigns markup-named fields such as popupGeneralTestItemNote,
            // and Button_Click relies on it having run.
            InitializeComponent();
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs arg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            arg.RoutedEvent = MouseWheelEvent;
            arg.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(arg);
        }
        

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool)
            {
                bool value = (bool)e.NewValue;
                // Passes sender, which is the element whose property changed, together with its
                // new state.
                UIHelper.SetUIElementChildrenEnable(sender, value);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // This handler only ever sets IsOpen to true and never closes the popup.
            popupGeneralTestItemNote.IsOpen = true;
        }
    }
}
