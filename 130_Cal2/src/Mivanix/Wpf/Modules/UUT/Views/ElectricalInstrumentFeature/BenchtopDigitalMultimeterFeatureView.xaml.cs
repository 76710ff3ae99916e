/*
 * Code-behind for a WPF user control whose content comes entirely from its paired XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.ElectricalInstrumentFeature
{
    /// <summary>
    /// BenchtopDigitalMultimeterFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class BenchtopDigitalMultimeterFeatureView : UserControl
    {
        public BenchtopDigitalMultimeterFeatureView()
        {
            // Without this call the control would render empty.
            InitializeComponent();
        }
    }
}
