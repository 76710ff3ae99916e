/*
 * Builds the TemperatureCalibration profile view from markup; its ExportUIVisualizer string spells
 * out the full type name, so a rename or namespace move must update it as well.
 */
using Cal2.Metro;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using System.CodeDom.Compiler;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.Profile
{
    [ExportUIVisualizer("Cal2.Wpf.Modules.UUT.Views.Profile.TemperatureCalibrationProfileView")]
    public partial class TemperatureCalibrationProfileView
    {
        #region Constructors

        public TemperatureCalibrationProfileView()
        {
            InitializeComponent();
        }

        #endregion

    }
}
