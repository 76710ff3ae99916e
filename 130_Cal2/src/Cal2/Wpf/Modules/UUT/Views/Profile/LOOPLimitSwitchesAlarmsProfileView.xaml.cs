/*
 * Builds the LOOPLimitSwitchesAlarms profile view from markup; its ExportUIVisualizer string
 * repeats the full type name and must track any rename or move.
 */
#region

using Cal2.Windows.UI;
using System.Windows.Controls;

#endregion

namespace Cal2.Wpf.Modules.UUT.Views.Profile
{
    [ExportUIVisualizer("Cal2.Wpf.Modules.UUT.Views.Profile.LOOPLimitSwitchesAlarmsProfileView")]
    public partial class LOOPLimitSwitchesAlarmsProfileView 
    {
        #region Constructors

        public LOOPLimitSwitchesAlarmsProfileView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
