/*
 * Code-behind for a Metro-styled window exported through ExportUIVisualizer under a string key.
 * The constructor does nothing beyond loading the XAML. The handlers forward mouse-wheel input
 * from an inner control to its ancestors, and pass an element's enabled state down to its children
 * with UIHelper.
 */
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.Process31XDataProgram.Views
{
    using System;

    using Cal2.Metro.Controls;
    using Cal2.Wpf.Helpers;
    using Cal2.Wpf.Modules.TestProgramBase;
    using Cal2.Windows.UI;
    using Cal2.Util;

    /// <summary>
    /// RTDTransmittersView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_RTDTransmitters_DataProgramView")]
    public partial class RTDTransmittersView : MetroWindow
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public RTDTransmittersView()
        {
            InitializeComponent();
        }

        private void CalibrationBasicInfoView_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Handles the MouseWheel event of the dp control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseWheelEventArgs"/> instance containing the event data.</param>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The new event reuses device, timestamp and delta, so a scroll delta of 240 reaches
            // the ancestors as 240.
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            // Handling the original keeps the inner control from consuming it; the copy raised
            // from sender bubbles to the elements above.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Values that are not Boolean are dropped here, so the cast below never meets another
            // type.
            if (e.NewValue is Boolean)
            {
                var retVal = (Boolean)e.NewValue;
                UIHelper.SetUIElementChildrenEnable(sender, retVal);
            }
        }
    }
}
