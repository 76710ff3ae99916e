using System.Windows.Controls;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// The station settings panel of the pressure transmitter station (its code and XAML stand nowhere; plainest form).
    /// </summary>
    public partial class PressureTransmitterStationSettingView : UserControl
    {
        public PressureTransmitterStationSettingView()
        {
            InitializeComponent();
        }
    }
}
