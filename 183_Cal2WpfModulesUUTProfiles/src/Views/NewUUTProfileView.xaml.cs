using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUTProfiles.Views
{
    /// <summary>
    /// The new/edit UUT profile dialog that <see cref="ViewModels.UUTProfilesViewModel"/> shows under
    /// this key (<c>ModuleInventory.UUTPROFILE_NEWUUTPROFILE_VIEW</c>) with a
    /// <see cref="ViewModels.NewUUTProfileViewModel"/>; it only loads its XAML, the view model saves
    /// the profile and closes it.
    /// </summary>
    [ExportUIVisualizer("Cal2ModuleConfigNewUUTProfileView")]
    public partial class NewUUTProfileView : MetroWindow
    {
        public NewUUTProfileView()
        {
            InitializeComponent();
        }
    }
}
