/*
 * Code-behind for a WPF user control with no logic beyond loading its XAML layout.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.ElectricalInstrumentFeature
{
    /// <summary>
    /// DigitalMultimeterFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class DigitalMultimeterFeatureView : UserControl
    {
        public DigitalMultimeterFeatureView()
        {
            // Creates the declared elements; must run first in the constructor.
            InitializeComponent();
        }
    }
}
