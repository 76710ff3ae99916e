/*
 * Code-behind for a Metro window that only loads its XAML. The window is exported under the key
 * Cal2UI_App_LanguageSettingsView so it can be looked up by that name.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.Services;
using Cal2.Windows.UI;

namespace Cal2.Wpf.App.Views
{
    /// <summary>
    /// Interaction logic for LanguageSettingsView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_App_LanguageSettingsView")]
    public partial class LanguageSettingsView : Metro.Controls.MetroWindow
    {
        public LanguageSettingsView()
        {
            InitializeComponent();
        }
    }
}
