using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.UUTProfiles.Views
{
    /// <summary>
    /// The system UUT profiles (Modules.xml's <c>Module_SystemProfiles_UUTProfiles</c>), bound to
    /// 183's <c>UUTProfilesViewModel</c> (<c>Cal2ModuleUUTProfilesViewModelVM</c>); it only loads its
    /// XAML, the view model does the rest.
    /// </summary>
    public partial class UUTProfilesView : ModuleViewBase
    {
        public UUTProfilesView()
        {
            InitializeComponent();
        }
    }
}
