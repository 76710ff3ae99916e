/*
 * Code-behind for a MetroWindow exported as a UI visualizer under a string key; the constructor
 * loads its XAML. Two handlers, wired from that markup, re-raise mouse wheel input and forward
 * enabled-state changes to UIHelper.
 */
using Cal2.Metro.Controls;
using Cal2.Util;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace Cal2.Wpf.Modules.DataCenter.Views
{
    /// <summary>
    /// JJG1107_2015_KZQDataProgramView.xaml 的交互逻辑
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_PressureDataProgram_JJG1107_2015_KZQDataProgramView")]
    public partial class JJG1107_2015_KZQDataProgramView : MetroWindow
    {
        public JJG1107_2015_KZQDataProgramView()
        {
            InitializeComponent();
        }

        #region 解决ScrollViewer无法响应窗口事件的问题
        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A fresh copy starts out unhandled, so raising it from sender lets it bubble up to
            // ancestor elements even when the original was already marked handled.
            MouseWheelEventArgs ws = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            ws.RoutedEvent = UIElement.MouseWheelEvent;
            ws.Source = sender;
            (sender as UIElement).RaiseEvent(ws);
        }
        #endregion

        #region 改变元素状态
        private void IsEnabledChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is typed as object, so a non-bool value is ignored here rather than
            // throwing on the cast below.
            if (!(e.NewValue is bool)) return;
            bool newValue = (bool)e.NewValue;
            UIHelper.SetUIElementChildrenEnable(sender, newValue);
        }
        #endregion
    }
}
