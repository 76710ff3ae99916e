/*
 * Builds the aneroid barometer feature view from its markup on construction; no other behaviour
 * lives here.
 */
#region

using System.Windows.Controls;

#endregion

namespace Cal2.Wpf.Modules.UUT.Views.PressureGaugeFeature
{
    public partial class AneroidBarometerFeatureView
    {
        #region Constructors

        public AneroidBarometerFeatureView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
