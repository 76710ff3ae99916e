/*
 * Code-behind for a toolbar user control with no logic of its own. The constructor only loads the
 * markup-defined layout.
 */
using System.Windows.Controls;
using Cal2.DomainModel.Calibration.Profiles;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Controls
{
    /// <summary>
    /// Interaction logic for PressureRegulatorEditPointsToolBar.xaml
    /// </summary>
    public partial class PressureRegulatorEditPointsToolBar : UserControl
    {
        public PressureRegulatorEditPointsToolBar()
        {
            InitializeComponent();

        }
    }
}
