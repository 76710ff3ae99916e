/*
 * Tags a dial pressure gauge card edit view with a string visualizer key, and its constructor only
 * loads the XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// DialPressureGaugeCardEidtView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UIDialPressureGaugeCardEidtView")]
    public partial class DialPressureGaugeCardEidtView 
    {
        public DialPressureGaugeCardEidtView()
        {
            // Builds the element tree from XAML.
            InitializeComponent();
        }
    }
}
