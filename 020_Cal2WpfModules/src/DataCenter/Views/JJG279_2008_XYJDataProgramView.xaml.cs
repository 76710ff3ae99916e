using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Resources;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Business.Base;
using Cal2.Windows.UI;
using System.Windows.Controls.Primitives;
using Cal2.Util;
using Cal2.Metro.Controls;
using Cal2.Device.Base;

namespace Cal2.Wpf.Modules.DataCenter.Views
{
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_JJG270_2008_XYJDataProgramView")]
    public partial class JJG279_2008_XYJDataProgramView : MetroWindow
    {
        public JJG279_2008_XYJDataProgramView()
        {
            // Builds the window from its XAML, which wires the two handlers below.
            InitializeComponent();
        }
        /// <summary>
        /// Passes wheel input on as a bubbling MouseWheel raised from the scroll viewer, with the
        /// original delta.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            e2.RoutedEvent = MouseWheelEvent;
            e2.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(e2);
        }
        /// <summary>
        /// Wired to IsHitTestVisibleChanged on the row panels and the left GroupBox. Children
        /// follow that value.
        /// </summary>
        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool)
            {
                bool _val = (bool)(e.NewValue);
                Util.UIHelper.SetUIElementChildrenEnable(sender, _val);
            }
        }
    }
}
