/*
 * Window code-behind that only loads its XAML layout; the class is tagged with a string key
 * through the ExportUIVisualizer attribute.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.Mvvm;
using Cal2.Windows.UI;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.LabDevices.Views
{
    /// <summary>
    /// Interaction logic for NewLabDeviceReminderView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Schedules_NewLabDeviceReminderView")]
    public partial class NewLabDeviceReminderView : MetroWindow
    {
        public NewLabDeviceReminderView()
        {
            InitializeComponent();

        }

    }
}
