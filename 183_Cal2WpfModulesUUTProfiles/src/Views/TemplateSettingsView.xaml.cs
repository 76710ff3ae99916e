using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUTProfiles.Views
{
    /// <summary>
    /// The template settings dialog the user template center (<c>CustomTemplateViewModel</c>)
    /// opens under this key with a <see cref="ViewModels.UserTemplateCenter.TemplateSettingsViewModel"/>;
    /// it only loads its XAML, the view model loads and saves the settings.
    /// </summary>
    [ExportUIVisualizer("Cal2UI_UserTemplateCenter_TemplateSettingsView")]
    public partial class TemplateSettingsView : MetroWindow
    {
        public TemplateSettingsView()
        {
            InitializeComponent();
        }
    }
}
