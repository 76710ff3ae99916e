/*
 * Builds the ThermohygrometerCalibration profile view from markup; its ExportUIVisualizer string
 * repeats the full type name and must track any rename or move.
 */
using Cal2.Windows.UI;
using System.CodeDom.Compiler;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.Profile
{
    [ExportUIVisualizer("Cal2.Wpf.Modules.UUT.Views.Profile.ThermohygrometerCalibrationProfileView")]
    public partial class ThermohygrometerCalibrationProfileView
    {
        #region Constructors

        public ThermohygrometerCalibrationProfileView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
