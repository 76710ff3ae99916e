/*
 * Hosts a WPF user control that is defined entirely in XAML, so this class only constructs it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Cal2.Wpf.Modules.UUT.Views.SpaceTemperatureFieldFeature
{
    /// <summary>
    /// ThermalTreatmentFurnaceFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class ThermalTreatmentFurnaceFeatureView : UserControl
    {
        public ThermalTreatmentFurnaceFeatureView()
        {
            // Creates the child elements declared in the XAML; omitting it leaves an empty
            // control.
            InitializeComponent();
        }
    }
}
