/*
 * Code-behind for three WPF views, each exported under its own string key through
 * ExportUIVisualizer. All three classes carry the same three handlers with the same bodies: an
 * empty Loaded handler, a wheel handler that re-raises the wheel as a bubbling MouseWheel event,
 * and an enable handler that hands the new IsEnabled value to UIHelper for the sender. No class
 * keeps fields or shared state, so changing one copy leaves the others as they were.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Util;
using System.Windows.Input;
using System.ComponentModel.Composition;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.DataProgramBase;

namespace Cal2.Wpf.Modules.Process31XDataProgram.Views
{
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_RTDIndicator_WithJJG617_DataProgramView")]
    public partial class RTDIndicatorsView_WithJJG617
    {
        public RTDIndicatorsView_WithJJG617()
        {
            // InitializeComponent builds the element tree from the paired XAML and connects the
            // handlers named there, so it must run before the view is used.
            InitializeComponent();
        }

        void CalibrationBasicInfoView_Loaded(object sender, RoutedEventArgs e)
        {

        }


        /// <summary>
        /// Handles PreviewMouseWheel on a ScrollViewer and raises a fresh MouseWheel event on that
        /// same element, so the wheel also bubbles from the viewer up to its parents. The original
        /// event is marked handled, so the viewer does not scroll twice.
        /// </summary>
        void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs newEvent = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            // The new event is the plain MouseWheel event, not the preview one, so raising it does
            // not re-enter this handler; delta and timestamp are copied unchanged, so a notch of
            // 120 stays 120.
            newEvent.RoutedEvent = UIElement.MouseWheelEvent;
            // With the viewer as Source, parents see the viewer as the origin, not the inner
            // element the pointer was over.
            newEvent.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(newEvent);
        }

        void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The type test guards the unboxing cast below; a value that is not a bool leaves the
            // children untouched.
            if (e.NewValue is bool)
            {

                bool enable = (bool)e.NewValue;
                // Both transitions reach the helper, true when re-enabled as well as false when
                // disabled.
                UIHelper.SetUIElementChildrenEnable(sender, enable);
            }
        }
    }


    [ExportUIVisualizer("Cal2UI_PressureDataProgram_TCIndicator_WithJJG617_DataProgramView")]
    public partial class TCIndicatorsView_WithJJG617
    {
        public TCIndicatorsView_WithJJG617()
        {
            InitializeComponent();
        }

        void CalibrationBasicInfoView_Loaded(object sender, RoutedEventArgs e)
        {

        }


        void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Same re-raise as in RTDIndicatorsView_WithJJG617; a change here should be mirrored
            // in the other two copies.
            MouseWheelEventArgs newEvent = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            newEvent.RoutedEvent = UIElement.MouseWheelEvent;
            newEvent.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(newEvent);
        }

        void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool)
            {

                bool enable = (bool)e.NewValue;
                UIHelper.SetUIElementChildrenEnable(sender, enable);
            }
        }
    }

    [ExportUIVisualizer("Cal2UI_PressureDataProgram_FLOWDeltaPressureFlowmeters_DataProgramView")]
    public partial class FLOWDeltaPressureFlowmetersView
    {
        public FLOWDeltaPressureFlowmetersView()
        {
            InitializeComponent();
        }

        void CalibrationBasicInfoView_Loaded(object sender, RoutedEventArgs e)
        {

        }


        void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Same re-raise as in the two indicator views, kept identical to them.
            MouseWheelEventArgs newEvent = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            newEvent.RoutedEvent = UIElement.MouseWheelEvent;
            newEvent.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(newEvent);
        }

        void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool)
            {

                bool enable = (bool)e.NewValue;
                UIHelper.SetUIElementChildrenEnable(sender, enable);
            }
        }
    }

}
