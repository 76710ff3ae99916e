/*
 * Builds the TemperatureTransmitter profile view from markup; its ExportUIVisualizer string
 * repeats the full type name and must track any rename or move.
 */
#region

using Cal2.Windows.UI;
using System.Windows.Controls;

#endregion

namespace Cal2.Wpf.Modules.UUT.Views.Profile
{
    [ExportUIVisualizer("Cal2.Wpf.Modules.UUT.Views.Profile.TemperatureTransmitterProfileView")]
    public partial class TemperatureTransmitterProfileView
    {
        #region Constructors

        public TemperatureTransmitterProfileView() 
        {
            InitializeComponent();
        }

        #endregion
    }
}
