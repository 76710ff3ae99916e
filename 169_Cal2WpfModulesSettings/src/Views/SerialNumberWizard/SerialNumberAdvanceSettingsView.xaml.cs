/*
 * Code-behind for SerialNumberAdvanceSettingsView, a MetroWindow tagged with ExportUIVisualizer
 * under its key string; apart from the attribute, the class only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;

using Cal2.Wpf.Modules.Settings.ViewModels;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;
using System.Windows.Controls.Primitives;

namespace Cal2.Wpf.Modules.Settings.Views.SerialNumberWizard
{
    /// <summary>
    /// SerialNumberAdvanceSettingsView.xaml 的交互逻辑
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2_Settings_SerialNumber_AdvanceSettings")]
    public partial class SerialNumberAdvanceSettingsView : MetroWindow
    {
        public SerialNumberAdvanceSettingsView()
        {
            // Creates the controls declared in the paired XAML file.
            InitializeComponent();
        }
    }
}
