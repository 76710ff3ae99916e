/*
 * Code-behind for a data program view marked with ExportUIVisualizer and a key string. It keeps no
 * state: MouseWheel turns a wheel event into a fresh MouseWheelEvent raised from the sender so an
 * enclosing container can scroll, and IsEnabledChanged passes each new boolean enabled state with
 * the sender to UIHelper.SetUIElementChildrenEnable.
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
	[ExportUIVisualizer("Cal2UI_ProcessDataProgram_CircuitDetector_DataProgramView")]
    public partial class Pro_CircuitDetectorDataProgramView
    {
        /// <summary>
        /// <see cref="Pro_CircuitDetectorDataProgramView"/> instance initialization.
        /// </summary>
        public Pro_CircuitDetectorDataProgramView()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// CalibrationBasicInfoView构建好后的event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void CalibrationBasicInfoView_Loaded(object sender, RoutedEventArgs e)
        {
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
            // The copy keeps the original device, timestamp and delta, so the receiver scrolls by
            // the same amount, while Source names the forwarding control. Marking the original
            // handled below stops ordinary handlers from processing the same wheel turn twice.
            eventArg.Source = sender;

            //最后，由sender重新激发该消息
            e.Handled = true;
            (sender as UIElement).RaiseEvent(eventArg);

            //上层容器ScrollViewer就能捕获到消息，执行响应的操作
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Guards the unboxing cast below; a value that is not a bool leaves the children as
            // they are.
            if (e.NewValue is bool)
            {
                bool isEditEnabled = (bool)e.NewValue;
                Util.UIHelper.SetUIElementChildrenEnable(sender, isEditEnabled);
            }
        }
    }
}
