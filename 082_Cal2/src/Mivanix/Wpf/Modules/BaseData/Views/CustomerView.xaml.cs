/*
 * Code-behind for a module view with a date picker handler. While the date-type combo box is on
 * its first entry, the handler opens its drop-down.
 */
using System.Windows;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.BaseData.Views
{
    /// <summary>
    /// CustomerView.xaml 的交互逻辑
    /// </summary>
    public partial class CustomerView : ModuleViewBase
    {
        public CustomerView()
        {
            InitializeComponent();
        }

        private void DatePicker_NoticeDateType(object sender, RoutedEventArgs e)
        {
            // Index 0 triggers the drop-down. Any other selection lets the date picker event pass
            // unchanged.
            if (cbDateType.SelectedIndex == 0)
            {
                cbDateType.IsDropDownOpen = true;
                // The event is marked handled only when a routed event is attached to the
                // arguments.
                if (e.RoutedEvent != null)
                {
                    e.Handled = true;
                }
            }
        }
    }
}
