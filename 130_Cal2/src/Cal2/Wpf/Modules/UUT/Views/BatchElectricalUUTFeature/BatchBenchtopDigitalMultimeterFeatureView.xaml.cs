/*
 * Code-behind for a WPF UserControl; its only work is the constructor loading the paired
 * BatchBenchtopDigitalMultimeterFeatureView XAML markup into this instance.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.BatchElectricalUUTFeature
{
    /// <summary>
    /// BatchBenchtopDigitalMultimeterFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class BatchBenchtopDigitalMultimeterFeatureView : UserControl
    {
        public BatchBenchtopDigitalMultimeterFeatureView()
        {
            // Must run first, before any named element from the XAML is touched, or those fields
            // stay null.
            InitializeComponent();
        }
    }
}
