/*
 * Code-behind for a view marked with ExportUIVisualizer and a key string; it keeps no state of its
 * own and only reacts to events wired up in the XAML. MouseWheel swallows a wheel event and raises
 * a fresh copy from the sender so an outer container receives it. IsEnabledChanged hands each new
 * enabled state to UIHelper.
 */
using System.Diagnostics.CodeAnalysis;
using Cal2.Windows.UI;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.ProcessDataProgram.ViewModels;
using System.Windows.Controls.Primitives;
using Cal2.Util;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.ProcessDataProgram.Views
{
    [ExportUIVisualizer("Cal2UI_ProcessDataProgram_ISO_TemperatureDisplay_DataProgramView")]
    public partial class ISO_TemperatureDisplayDataProgramView
    {
        public ISO_TemperatureDisplayDataProgramView()
        {
            InitializeComponent();
        }
      

        private void CalibrationBasicInfoView_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// scrollviewer不响应滚轮事件
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            //将MouseWheelEventArgs包装成一个新的System.Windows.Input.MouseWheelEventArgs对象
            System.Windows.Input.MouseWheelEventArgs eventArg = new System.Windows.Input.MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);

            //激发的事件类型需为：System.Windows.Input.MouseWheelEvent
            eventArg.RoutedEvent = System.Windows.UIElement.MouseWheelEvent;
            // Setting Source to the sender makes handlers further up see the forwarding control as
            // the origin of the copied event.
            eventArg.Source = sender;

            // Marking the original handled stops handlers that skip handled events from acting on
            // it, so the ancestors see only the re-raised copy.
            e.Handled = true;

            //最后，由sender重新激发该消息
            (sender as UIElement).RaiseEvent(eventArg);

            //上层容器ScrollViewer就能捕获到消息，执行响应的操作
        }

        
        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Guards the unboxing cast below; a value that is not a bool leaves the children
            // untouched.
            if (e.NewValue is bool)
            {
                bool isEditEnabled = (bool)e.NewValue;
                Util.UIHelper.SetUIElementChildrenEnable(sender, isEditEnabled);
            }
        }
    }
}
