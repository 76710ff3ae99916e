using System.Windows.Controls;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// The station settings panel of the blood pressure simulator station (its code and XAML stand nowhere; plainest form).
    /// </summary>
    public partial class BloodPressureSimulaterStationSettingView : UserControl
    {
        public BloodPressureSimulaterStationSettingView()
        {
            InitializeComponent();
        }
    }
}
