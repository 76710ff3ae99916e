/*
 * Code-behind for the test data station view. It keeps the tbTestItems tab control on a visible
 * tab and opens allowed-range popups on demand.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Cal2.Wpf.Modules.BloodPressureSimulatorTestProgram.Controls
{
    /// <summary>
    /// UcBloodPressureSimulatorTestDataStationView.xaml 的交互逻辑
    /// </summary>
    public partial class UcBloodPressureSimulatorTestDataStationView : UserControl
    {
        public UcBloodPressureSimulatorTestDataStationView()
        {
            InitializeComponent();
            
        }

        /// <summary>
        /// When the selected tab becomes collapsed, selection moves to the first visible tab in
        /// tbTestItems. If no tab is visible, the selection is left as it is. Tabs that are not
        /// selected are ignored.
        /// </summary>
        private void TabItem_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TabItem item = sender as TabItem;
            if (item.Visibility == Visibility.Collapsed && item.IsSelected)
            {
                var firstItem = tbTestItems.Items.OfType<TabItem>().FirstOrDefault(t => t.Visibility == Visibility.Visible);
                if (firstItem != null)
                {
                    firstItem.IsSelected = true;
                }
            }
        }

        //显示允许范围按钮响应事件
        private void popupAction_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if (btn != null)
            {
                var sp = btn.Parent as StackPanel;
                if (sp != null)
                {
                    // Opens only the first Popup among the button's StackPanel siblings. A button
                    // outside a StackPanel does nothing.
                    foreach (var item in sp.Children)
                    {
                        var popup = item as Popup;
                        if (popup != null)
                        {
                            popup.IsOpen = true; break;
                        }
                    }
                }
            }

        }
    }
}
