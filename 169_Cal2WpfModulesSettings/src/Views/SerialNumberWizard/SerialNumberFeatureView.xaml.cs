/*
 * Code-behind for SerialNumberFeatureView, a MetroWindow exported through ExportUIVisualizer under
 * a key distinct from the advance-settings window; the constructor just loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;

using Cal2.Wpf.Modules.Settings.ViewModels;
using Cal2.Windows.UI;
using System.Windows.Controls.Primitives;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.Settings.Views.SerialNumberWizard
{
    /// <summary>
    /// SerialNumberFeatureView.xaml 的交互逻辑
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2_Settings_NewSerialNumber")]
    public partial class SerialNumberFeatureView : MetroWindow
    {
        public SerialNumberFeatureView()
        {
            // Builds the XAML-declared content.
            InitializeComponent();
        }
    }
}
