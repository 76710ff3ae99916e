/*
 * Builds the LOOPIndicators profile view from markup; its ExportUIVisualizer string repeats the
 * full type name and must change with any rename.
 */
#region

using Cal2.Windows.UI;
using System.Windows.Controls;

#endregion

namespace Cal2.Wpf.Modules.UUT.Views.Profile
{
    [ExportUIVisualizer("Cal2.Wpf.Modules.UUT.Views.Profile.LOOPIndicatorsProfileView")]
    public partial class LOOPIndicatorsProfileView
    {
        #region Constructors

        public LOOPIndicatorsProfileView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
