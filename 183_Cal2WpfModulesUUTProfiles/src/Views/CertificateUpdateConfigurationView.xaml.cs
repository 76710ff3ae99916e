using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUTProfiles.Views
{
    /// <summary>
    /// The certificate upload settings dialog the calibration settings (169) open under this key with a
    /// <see cref="ViewModels.CertificateUpdateConfigurationViewModel"/>; it only loads its XAML, the view
    /// model loads and saves the settings.
    /// </summary>
    [ExportUIVisualizer("Cal2ModuleCertificateUpdateConfigurationView")]
    public partial class CertificateUpdateConfigurationView : MetroWindow
    {
        public CertificateUpdateConfigurationView()
        {
            InitializeComponent();
        }
    }
}
