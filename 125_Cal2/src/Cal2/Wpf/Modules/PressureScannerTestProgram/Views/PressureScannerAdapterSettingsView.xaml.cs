/*
 * Code-behind for an adapter settings window, with handlers that forward mouse-wheel scrolling and
 * open or close popups. Settings logic lives in the bound view model.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram.Views
{
    [ExportUIVisualizer("Cal2UI_TestProgram_PressureScannerAdapterSettingsView")]
    public partial class PressureScannerAdapterSettingsView : MetroWindow
    {
        public PressureScannerAdapterSettingsView()
        {
            this.InitializeComponent();
        }

        private void MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // Copies device, timestamp and delta into a new event tagged as MouseWheelEvent with
            // the sender as source, then raises it on the sender so it routes upward as a fresh
            // event.
            System.Windows.Input.MouseWheelEventArgs e2 = new System.Windows.Input.MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            e2.RoutedEvent = MouseWheelEvent;
            e2.Source = sender;

            UIElement parent = sender as UIElement;
            parent.RaiseEvent(e2);
        }

        ///按键事件
        private void popupAction_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
            {
                // Only a button whose direct parent is a StackPanel has any effect; the first
                // Popup among its siblings is opened and the rest are ignored.
                StackPanel stackParent = btn.Parent as StackPanel;
                if (stackParent != null)
                {
                    foreach (var obj in stackParent.Children)
                    {
                        Popup cpop = obj as Popup;
                        if (cpop != null)
                        {
                            cpop.IsOpen = true;
                            break;
                        }
                    }
                }
            }
        }

        //选中参数Popup
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Closes the XAML element named popup, which need not be the popup that
            // popupAction_Click opened.
            popup.IsOpen = false;
        }
    }
}
