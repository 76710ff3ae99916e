using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TestProgramBase.Views
{
    /// <summary>
    /// The verification profile panel of the digital multimeter station (its code and XAML stand nowhere; plainest form).
    /// </summary>
    public partial class DigitalMultimeterProfileStationView : UserControl
    {
        public DigitalMultimeterProfileStationView()
        {
            InitializeComponent();
        }
    }
}
