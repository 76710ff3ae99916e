/*
 * Code-behind for a data program view marked with ExportUIVisualizer and a key string, holding no
 * state. MouseWheel re-raises a wheel event from the sender so an enclosing container handles it,
 * and IsEnabledChanged forwards each new boolean enabled state with the sender to
 * UIHelper.SetUIElementChildrenEnable.
 */
using System.Diagnostics.CodeAnalysis;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.ProcessDataProgram.ViewModels;
using System.Windows;

namespace Cal2.Wpf.Modules.ProcessDataProgram.Views
{
    /// <summary>
	/// A window for displaying data program.
	/// </summary>
	[ExportUIVisualizer("Cal2UI_ProcessDataProgram_MeasurementRecorder_DataProgramView")]
    public partial class Pro_MeasurementRecorderDataProgramView
    {
        /// <summary>
        /// <see cref="Pro_MeasurementRecorderDataProgramView"/> instance initialization.
        /// </summary>
        public Pro_MeasurementRecorderDataProgramView()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// scrollviewer不响应滚轮
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            //将MouseWheelEventArgs包装成一个新的System.Windows.Input.MouseWheelEventArgs对象
            System.Windows.Input.MouseWheelEventArgs eventArg = new System.Windows.Input.MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);

            //激发的事件类型需为：System.Windows.Input.MouseWheelEvent
            eventArg.RoutedEvent = System.Windows.UIElement.MouseWheelEvent;
            // The new event carries the same device, timestamp and delta as the original, so the
            // outer receiver sees an identical wheel turn coming from the sender.
            eventArg.Source = sender;

            //最后，由sender重新激发该消息
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);

            //上层容器ScrollViewer就能捕获到消息，执行响应的操作
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a boxed bool is passed on; any other value is ignored, so the unboxing cast
            // below cannot fail.
            if (e.NewValue is bool)
            {
                bool isEditEnabled = (bool)e.NewValue;
                Util.UIHelper.SetUIElementChildrenEnable(sender, isEditEnabled);
            }
        }
    }
}
