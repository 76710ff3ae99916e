/*
 * WPF UserControl code-behind; constructing it loads the BatchMechanicalFeatureView markup, and
 * nothing else runs here.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.BatchThermohygrometerUUTFeature
{
    /// <summary>
    /// BatchMechanicalFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class BatchMechanicalFeatureView : UserControl
    {
        public BatchMechanicalFeatureView()
        {
            InitializeComponent();
        }
    }
}
