/*
 * MetroWindow code-behind tagged with the key Cal2UI_PressureTestProgram_TestConfigurationView.
 * Its one click handler sets a true result.
 */
using System.Windows;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// Interaction logic for TestConfigurationView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureTestProgram_TestConfigurationView")]
    public partial class TestConfigurationView : MetroWindow
    {
        public TestConfigurationView()
        {
            InitializeComponent();
        }
        

        /// <summary>
        /// Setting DialogResult closes a window opened with ShowDialog, making that call return
        /// true. WPF throws if the window was not shown modally.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
