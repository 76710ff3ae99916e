/*
 * Code-behind for a module view; its one handler opens the cbDateType dropdown whenever that box's
 * first entry is selected.
 */
namespace Cal2.Wpf.Modules.Schedules.Views
{
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Threading;
    using System.Windows.Controls;
    using Cal2.Metro.Controls;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.Modules.Schedules.ViewModels;

    public partial class UUTCalScheduleView : ModuleViewBase
    {
        public UUTCalScheduleView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Index 0 opens the dropdown and marks a routed event handled, so later handlers on its
        /// route are skipped; index 1 or -1 (nothing selected) does nothing.
        /// </summary>
        private void DatePicker_NoticeDateType(object sender, RoutedEventArgs e)
        {
            if (this.cbDateType.SelectedIndex == 0)
            {
                this.cbDateType.IsDropDownOpen = true;
                if (e.RoutedEvent != null)
                {
                    e.Handled = true;
                }
            }
        }
    }
}
