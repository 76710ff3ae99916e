/*
 * Code-behind for the digital thermometer feature view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.TemperatureFeature
{
    public partial class DigitalThermometerFeatureView : UserControl
    {
        public DigitalThermometerFeatureView()
        {
            InitializeComponent();
        }
    }
}
