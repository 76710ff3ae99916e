/*
 * Code-behind for a search user control. When a date picker event reaches it while the date-type
 * combo box is still on its first entry, the handler opens that combo box's drop-down.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.BaseData.View
{
    /// <summary>
    /// UcUUTSearchView.xaml 的交互逻辑
    /// </summary>
    public partial class UcUUTSearchView : UserControl
    {
        public UcUUTSearchView()
        {
            InitializeComponent();
        }

        private void DatePicker_NoticeDateType(object sender, RoutedEventArgs e)
        {
            if (cbDateType.SelectedIndex == 0)
            {
                cbDateType.IsDropDownOpen = true;
                // The event is marked handled, which stops further routing, only when a routed
                // event is attached to the arguments.
                if (e.RoutedEvent != null)
                {
                    e.Handled = true;
                }
            }
        }
    }
}
