/*
 * Code-behind for a user control with no behaviour of its own. The constructor just loads the
 * layout defined in its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Controls
{
    /// <summary>
    /// Interaction logic for PressureRegulatorCalibrationProfileView.xaml
    /// </summary>
    public partial class PressureRegulatorCalibrationProfileView : UserControl
    {
        public PressureRegulatorCalibrationProfileView()
        {
            InitializeComponent();

        }
    }
}
