/*
 * A window exported under a visualizer key with a NonShared creation policy, so each import gets
 * its own instance; it registers with the application's messenger and forwards mouse wheel events.
 */
using Cal2.Windows.UI;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Cal2.Metro.Controls;
using System.Windows;
using System.Windows.Input;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Views
{
    /// <summary>
    /// TemperatureMulitFunctionChannelSettingWithScanView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UITemperatureMulitFunctionChannelSettingWithScanView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class TemperatureMulitFunctionChannelSettingWithScanView : MetroWindow
    {
        public TemperatureMulitFunctionChannelSettingWithScanView()
        {
            // Once the XAML is loaded, the window registers itself with the Messager of the
            // current application cast to IApp.
            InitializeComponent();
            (Application.Current as IApp).Messager.Register(this);
        }

        /// <summary>
        /// Marks the original event handled and re-raises a copy as the bubbling MouseWheel event
        /// from sender, so the wheel reaches sender's ancestors.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs new_e = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            new_e.RoutedEvent = MouseWheelEvent;
            new_e.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(new_e);
        }
    }
}
