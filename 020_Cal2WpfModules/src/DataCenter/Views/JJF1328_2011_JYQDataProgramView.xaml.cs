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
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_JJF1328_2011_JYQDataProgramView")]
    public partial class JJF1328_2011_JYQDataProgramView : MetroWindow
    {
        public JJF1328_2011_JYQDataProgramView()
        {
            // Builds the window from its XAML, which wires the two handlers below.
            InitializeComponent();
        }
        /// <summary>
        /// Handles PreviewMouseWheel on both ScrollViewers and raises a bubbling MouseWheel from
        /// the scroll viewer itself, so the wheel movement is passed on to the enclosing area. The
        /// preview is marked handled, so the viewer scrolls once, not again for the original event.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A new args object is built because the incoming one is tied to the preview event.
            // Copying the device, timestamp and delta keeps the scroll distance and direction,
            // e.g. Delta 120 stays 120.
            e.Handled = true;
            var e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            e2.RoutedEvent = MouseWheelEvent;
            // Source is set to the scroll viewer so the raised event appears to come from it
            // rather than from the inner control under the cursor.
            e2.Source = sender;
            (sender as UIElement).RaiseEvent(e2);
        }
        /// <summary>
        /// Despite its name, the XAML wires this to IsHitTestVisibleChanged, so child controls
        /// follow the panel's hit-test visibility, not its IsEnabled value.
        /// </summary>
        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Acts only on a boolean new value. Any other value leaves the children unchanged.
            if (e.NewValue is bool)
            {
                bool _val = (bool)(e.NewValue);
                Util.UIHelper.SetUIElementChildrenEnable(sender, _val);
            }
        }
    }
}
