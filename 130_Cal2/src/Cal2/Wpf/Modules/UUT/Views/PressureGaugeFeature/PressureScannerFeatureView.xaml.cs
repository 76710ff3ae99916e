/*
 * Builds the pressure scanner feature view from its markup on construction and adds no further
 * behaviour.
 */
#region

using System.Windows.Controls;

#endregion

namespace Cal2.Wpf.Modules.UUT.Views.PressureGaugeFeature
{
    public partial class PressureScannerFeatureView
    {
        #region Constructors

        public PressureScannerFeatureView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
