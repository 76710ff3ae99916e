/*
 * A MetroWindow marked with an ExportUIVisualizer attribute and string key; its constructor holds
 * only the InitializeComponent call for the XAML content.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Base.Views
{
    /// <summary>
    /// NewCustomTemperatureToleranceView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Temperature_NewCustomTemperatureToleranceView")]
    public partial class NewCustomTemperatureToleranceView : MetroWindow
    {
        public NewCustomTemperatureToleranceView()
        {
            InitializeComponent();
        }
    }
}
