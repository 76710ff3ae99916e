/*
 * Code-behind for the lab monitoring device view, whose constructor loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.Environment.Views
{
    public partial class MyLabMonitoringDeviceView
    {
        public MyLabMonitoringDeviceView()
        {
            InitializeComponent();
        }
    }
}
