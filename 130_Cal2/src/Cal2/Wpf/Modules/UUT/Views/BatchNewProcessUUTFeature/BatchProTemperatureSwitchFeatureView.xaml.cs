/*
 * WPF UserControl code-behind whose constructor only loads BatchProTemperatureSwitchFeatureView
 * XAML, so its content comes entirely from markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.BatchNewProcessUUTFeature
{
    /// <summary>
    /// BatchProTemperatureSwitchFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class BatchProTemperatureSwitchFeatureView : UserControl
    {
        public BatchProTemperatureSwitchFeatureView()
        {
            InitializeComponent();
        }
    }
}
