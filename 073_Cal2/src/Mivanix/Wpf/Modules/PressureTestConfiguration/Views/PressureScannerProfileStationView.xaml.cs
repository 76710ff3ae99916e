using System.Windows.Controls;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// The verification profile panel of the pressure scanner station (its code and XAML stand nowhere; plainest form).
    /// </summary>
    public partial class PressureScannerProfileStationView : UserControl
    {
        public PressureScannerProfileStationView()
        {
            InitializeComponent();
        }
    }
}
