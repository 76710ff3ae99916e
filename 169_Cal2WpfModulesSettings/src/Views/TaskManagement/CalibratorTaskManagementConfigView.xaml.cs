/*
 * Code-behind for CalibratorTaskManagementConfigView, a MetroWindow tagged with ExportUIVisualizer
 * under its key string; it holds no logic beyond loading its XAML layout.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

using Cal2.DomainModel.TestConfiguration;
using Cal2.Metro.Controls;
using Cal2.Wpf.Business.Base;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.Settings.Views.TaskManagement
{
    [ExportUIVisualizer("Cal2UI_Settings_TaskManagement_CalibratorTaskManagementConfigView")]
    public partial class CalibratorTaskManagementConfigView : MetroWindow
    {
        public CalibratorTaskManagementConfigView()
        {
            // Creates the XAML-declared window content.
            this.InitializeComponent();
        }
        
    }
}
