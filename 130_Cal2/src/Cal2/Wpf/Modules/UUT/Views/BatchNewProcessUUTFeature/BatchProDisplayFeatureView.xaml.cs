/*
 * Code-behind for a WPF UserControl whose constructor loads its BatchProDisplayFeatureView XAML
 * and does nothing more.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.BatchNewProcessUUTFeature
{
    /// <summary>
    /// BatchProDisplayFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class BatchProDisplayFeatureView : UserControl
    {
        public BatchProDisplayFeatureView()
        {
            InitializeComponent();
        }
    }
}
