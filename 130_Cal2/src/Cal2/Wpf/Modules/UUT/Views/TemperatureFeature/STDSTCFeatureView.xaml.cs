/*
 * Code-behind for a WPF user control whose content comes only from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Cal2.Wpf.Modules.UUT.Views.TemperatureFeature
{
    /// <summary>
    /// STDSTCFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class STDSTCFeatureView : UserControl
    {
        public STDSTCFeatureView()
        {
            // Builds the markup-defined elements when the control is constructed.
            InitializeComponent();
        }
    }
}
