using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUTProfiles.Views
{
    /// <summary>
    /// The tagged template import dialog the user template center (<c>CustomTemplateViewModel</c>)
    /// opens under this key with an <see cref="ViewModels.EditUserTemplateInfoViewModel"/>; it only
    /// loads its XAML, the view model picks the file and imports it.
    /// </summary>
    [ExportUIVisualizer("Cal2ModuleEditUserTemplateInfoView")]
    public partial class EditUserTemplateInfoView : MetroWindow
    {
        public EditUserTemplateInfoView()
        {
            InitializeComponent();
        }
    }
}
