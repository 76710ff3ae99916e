using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUTProfiles.Views
{
    /// <summary>
    /// The template tag dialog the user template center (<c>CustomTemplateViewModel</c>) opens
    /// under this key with a <see cref="ViewModels.TemplateTagManagementViewModel"/>; it only loads
    /// its XAML, the view model adds, renames and deletes the tags.
    /// </summary>
    [ExportUIVisualizer("Cal2ModuleTemplateTagManagementView")]
    public partial class TemplateTagManagementView : MetroWindow
    {
        public TemplateTagManagementView()
        {
            InitializeComponent();
        }
    }
}
