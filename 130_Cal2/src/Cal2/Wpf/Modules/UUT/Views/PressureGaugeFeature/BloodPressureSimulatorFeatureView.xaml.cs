/*
 * Builds the blood pressure simulator feature view from its markup on construction and adds no
 * further behaviour.
 */
#region

using System.Windows.Controls;

#endregion

namespace Cal2.Wpf.Modules.UUT.Views.PressureGaugeFeature
{
    public partial class BloodPressureSimulatorFeatureView
    {
        #region Constructors

        public BloodPressureSimulatorFeatureView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
