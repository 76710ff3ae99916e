using System.Windows.Controls;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// The station settings panel of the dial pressure gauge station (its code and XAML stand nowhere; plainest form).
    /// </summary>
    public partial class DialPressureGaugeStationSettingView : UserControl
    {
        public DialPressureGaugeStationSettingView()
        {
            InitializeComponent();
        }
    }
}
