/*
 * Provides a user control for viewing a device-under-test's test data, with dependency properties
 * the XAML can bind: a flag for the combined-result view, the data object, an editing command and
 * extra DataGrid columns. For scrolling, the tab control's preview wheel handler finds the nearest
 * ScrollViewer above the sender, scrolls it itself and marks the event handled, while the other
 * handler raises a copy of the wheel event on its sender.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram.Controls
{
    /// <summary>
    /// UcTestDataView.xaml 的交互逻辑
    /// </summary>
    public partial class UcTestDataView : UserControl
    {
        public UcTestDataView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 是否显示综合结果的数据视图
        /// </summary>
        public bool IsShowFinalResultDataView
        {
            // The property is registered without a default value, so this reads false until
            // something sets it.
            get { return (bool)GetValue(IsShowFinalResultDataViewProperty); }
            set { SetValue(IsShowFinalResultDataViewProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsShowFinalResultDataView.
        public static readonly DependencyProperty IsShowFinalResultDataViewProperty =
            DependencyProperty.Register("IsShowFinalResultDataView", typeof (bool), typeof (UcTestDataView),
                                        new PropertyMetadata());

        /// <summary>
        /// DUT被测试数据
        /// </summary>
        public object DUTTestData
        {
            // Typed as object, so any data can be bound; null until set.
            get { return GetValue(DUTTestDataProperty); }
            set { SetValue(DUTTestDataProperty, value); }
        }

        // Using a DependencyProperty as the backing store for DUTTestData.
        public static readonly DependencyProperty DUTTestDataProperty =
            DependencyProperty.Register("DUTTestData", typeof (object), typeof (UcTestDataView),
                                        new PropertyMetadata());

        /// <summary>
        /// 编辑校准数据的命令
        /// </summary>
        public IDelegateCommand CalDataEdittingCommand
        {
            get { return (IDelegateCommand)GetValue(CalDataEdittingCommandProperty); }
            set { SetValue(CalDataEdittingCommandProperty, value); }
        }

        // Using a DependencyProperty as the backing store for CalDataEdittingCommand.
        public static readonly DependencyProperty CalDataEdittingCommandProperty =
            DependencyProperty.Register("CalDataEdittingCommand", typeof(IDelegateCommand), typeof(UcTestDataView),
                                        new PropertyMetadata());

        /// <summary>
        /// DataGrid动态添加的列
        /// </summary>
        public IEnumerable<DataGridColumn> ColumnsSource
        {
            get { return (IEnumerable<DataGridColumn>)GetValue(ColumnsSourceProperty); }
            set { SetValue(ColumnsSourceProperty, value); }
        }

        /// <summary>
        /// No change callback is registered, so setting this changes no DataGrid from this
        /// code-behind.
        /// </summary>
        public static readonly DependencyProperty ColumnsSourceProperty =
            DependencyProperty.Register("ColumnsSource", typeof(IEnumerable<DataGridColumn>),
                                        typeof(UcTestDataView), new PropertyMetadata());

        private void TabControl_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The search starts at the sender's parent, so the sender itself never matches; if no
            // ScrollViewer is found, the event keeps its normal routing.
            var dataGrid = FindParent<ScrollViewer>(sender as DependencyObject);
            if (dataGrid != null)
            {
                // With a standard 120-unit wheel notch, Delta/3.0 moves 40 pixels; a positive
                // delta (wheel up) lowers the offset, toward the top.
                dataGrid.ScrollToVerticalOffset(dataGrid.VerticalOffset - e.Delta / 3.0);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Walks up the visual tree recursively and returns the first ancestor of type T, or null
        /// once the root is passed.
        /// </summary>
        private T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            var parentObject = VisualTreeHelper.GetParent(child);
            if (parentObject == null) return default(T);

            var parent = parentObject as T;

            return parent ?? FindParent<T>(parentObject);
        }

        /// <summary>
        /// Builds a new MouseWheel event with the same device, timestamp and delta and the sender
        /// as source; the original event is not marked handled.
        /// </summary>
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                               {
                                   RoutedEvent = MouseWheelEvent,
                                   Source = sender
                               };
            (sender as UIElement).RaiseEvent(eventArg);
        }
    }
}
