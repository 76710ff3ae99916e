/*
 * Code-behind for a WPF user control that has no logic beyond building its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;



namespace Cal2.Wpf.Modules.UUT.Views.TemperatureFeature
{
    /// <summary>
    /// RTDFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class RTDFeatureView : UserControl
    {

        public RTDFeatureView()
        {
            // Creates the XAML-declared elements for this control.
            InitializeComponent();
        }
    }
}
