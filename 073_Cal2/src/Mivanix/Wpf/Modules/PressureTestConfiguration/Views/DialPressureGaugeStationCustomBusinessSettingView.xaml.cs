using System.Windows.Controls;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// The custom business settings panel of the dial pressure gauge station (its code and XAML stand nowhere; plainest form).
    /// </summary>
    public partial class DialPressureGaugeStationCustomBusinessSettingView : UserControl
    {
        public DialPressureGaugeStationCustomBusinessSettingView()
        {
            InitializeComponent();
        }
    }
}
