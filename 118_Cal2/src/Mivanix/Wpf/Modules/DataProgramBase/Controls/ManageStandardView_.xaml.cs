/*
 * Code-behind for the standard management window. The attribute registers it with the UI
 * visualizer under its key, so it can be opened as a dialog by that key, and the constructor only
 * loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.DataProgramBase.Controls
{
    /// <summary>
    /// Interaction logic for ManageStandardView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_SystemConfiguration_DataCenter_ManageStandardView")]
    public partial class ManageStandardView : MetroWindow
    {
        public ManageStandardView()
        {
            InitializeComponent();
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
