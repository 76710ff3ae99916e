using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.UUTProfiles.Views
{
    /// <summary>
    /// The user's UUT profile settings (Modules.xml's <c>Module_MyProfileSettingsView</c>, which the
    /// home page and 074's calibration specifications open through 176's <c>QuickModuleNavigator</c>),
    /// bound to 183's <c>MyProfileSettingsViewModel</c> (<c>Cal2ModuleMyProfileSettingsViewVM</c>); it
    /// only loads its XAML, the view model does the rest.
    /// </summary>
    public partial class MyProfileSettingsView : ModuleViewBase
    {
        public MyProfileSettingsView()
        {
            InitializeComponent();
        }
    }
}
