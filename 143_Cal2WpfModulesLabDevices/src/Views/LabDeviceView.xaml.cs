/*
 * Module view that loads its XAML and handles one date-picker event. While the date-type combo box
 * is on its first entry, the handler opens the box's drop-down for a choice.
 */
using Cal2.Wpf.ModuleBase;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.LabDevices.Views
{
    public partial class LabDeviceView : ModuleViewBase
    {
        public LabDeviceView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 當選擇日期查詢時，需降ComboBox彈出，以便選擇.
        /// </summary>
        private void DatePicker_NoticeDateType(object sender, RoutedEventArgs e)
        {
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
