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
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_JJG193_2007_JCBDataProgramView")]
    public partial class JJG193_2007_JCBDataProgramView : MetroWindow
    {
        public JJG193_2007_JCBDataProgramView()
        {
            // Builds the window from its XAML, which wires the two handlers below.
            InitializeComponent();
        }
        /// <summary>
        /// Passes wheel input from either scroll viewer on as a bubbling MouseWheel raised from the
        /// scroll viewer itself.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A fresh args object keeps the original delta and timestamp.
            var e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            e2.RoutedEvent = MouseWheelEvent;
            e2.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(e2);
        }
        /// <summary>
        /// Wired to IsHitTestVisibleChanged in the XAML. Children are switched on or off to match
        /// the panel's hit-test visibility.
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
