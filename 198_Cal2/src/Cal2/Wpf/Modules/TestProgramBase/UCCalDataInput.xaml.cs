/*
 * Code-behind for a data entry control whose list box scrolls its selected item into view while
 * the view model reports the data input panel as open.
 */
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;

namespace Cal2.Wpf.Modules.TestProgramBase
{
    /// <summary>
    /// UCCalDataInput.xaml 的交互逻辑
    /// </summary>
    public partial class UcCalDataInput : System.Windows.Controls.UserControl
    {
        public UcCalDataInput()
        {
            InitializeComponent();
        }
        public TextBox TxtDataInputPanelFocus => txtDataInputPanelFocus;

        /// <summary>
        /// Does nothing unless the DataContext is a PressureTestProgramBaseViewModel with the panel
        /// open; any exception while scrolling is swallowed.
        /// </summary>
        private void listBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(DataContext is PressureTestProgramBaseViewModel)) return;
                var vm = DataContext as PressureTestProgramBaseViewModel;
                if (!vm.IsOpenDataInputPanel) return;

                var lb = (ListBox)sender;
                if (lb.SelectedItem != null)
                    lb.ScrollIntoView(lb.SelectedItem);
            }
            catch
            {
            }
        }
    }
}
