/*
 * Code-behind for SystemPolicySettingView, a MetroWindow tagged with ExportUIVisualizer under a
 * key string; the class only loads its XAML layout.
 */
#region Using Directives

using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.Settings.ViewModels;
using Cal2.Windows.UI;
using System.Windows.Controls.Primitives;
using Cal2.Metro.Controls;

#endregion

namespace Cal2.Wpf.Modules.Settings
{
    [ExportUIVisualizer("Cal2UI_Settings_SystemPolicySettingView")]
    public partial class SystemPolicySettingView :MetroWindow
    {
        public SystemPolicySettingView()
        {
            // Builds the XAML-defined content, so named elements are unset before this call.
            this.InitializeComponent();
        }
    }
}
