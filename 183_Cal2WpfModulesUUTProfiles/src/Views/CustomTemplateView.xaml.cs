using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.UUTProfiles.Views
{
    /// <summary>
    /// The user template center (Modules.xml's <c>Module_CustomCertTemplate</c>), bound to
    /// <c>CustomTemplateViewModel</c> (<c>Cal2ModuleCustomTemplateViewModel</c>); the home page,
    /// the main window and the user calibration specifications navigate to it through 176's
    /// <c>QuickModuleNavigator</c>. It only loads its XAML, the view model does the rest.
    /// </summary>
    public partial class CustomTemplateView : ModuleViewBase
    {
        public CustomTemplateView()
        {
            InitializeComponent();
        }
    }
}
