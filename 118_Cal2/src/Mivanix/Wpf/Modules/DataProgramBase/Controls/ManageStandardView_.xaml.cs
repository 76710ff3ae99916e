using System.Windows;
using System.Windows.Controls;
using Mivanix.Windows.UI;
using Mivanix.Metro.Controls;

namespace Mivanix.Wpf.Modules.DataProgramBase.Controls
{
    /// <summary>
    /// Interaction logic for ManageStandardView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_SystemConfiguration_DataCenter_ManageStandardView")]
    public partial class ManageStandardView : MetroWindow
    {
        /// <summary>
        /// Window for managing standards, opened through the UI visualizer by the key in its
        /// attribute.
        /// </summary>
        public ManageStandardView()
        {
            InitializeComponent();
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
