/*
 * Module view that loads its XAML and handles one date-picker event. While the date-type combo box
 * sits at index 0, the handler opens its drop-down; at any other index it does nothing.
 */
using Cal2.Wpf.ModuleBase;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.LabDevices.Views
{
    /// <summary>
    /// Interaction logic for LabDeviceReminderView.xaml
    /// </summary>
    public partial class LabDeviceReminderView : ModuleViewBase
    {
        public LabDeviceReminderView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 當選擇日期查詢時，需降ComboBox彈出，以便選擇.
        /// </summary>
        private void DatePicker_NoticeDateType(object sender, RoutedEventArgs e)
        {
            // Index 0 is the combo box's first entry; with any later entry the event passes
            // through untouched.
            if (this.cbDateType.SelectedIndex == 0)
            {
                this.cbDateType.IsDropDownOpen = true;
                // The event is marked handled only when the args carry a routed event; otherwise
                // it is left as it is.
                if (e.RoutedEvent != null)
                    e.Handled = true;
            }
        }
    }
}
