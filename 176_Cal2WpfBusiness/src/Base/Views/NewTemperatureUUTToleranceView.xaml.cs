/*
 * Code-behind for a MetroWindow tagged with an ExportUIVisualizer key, whose constructor does
 * nothing but load the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Base.Views
{
    /// <summary>
    /// NewTemperatureUUTToleranceView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Temperature_UUTCalLevel_Tolerance_View")]
    public partial class NewTemperatureUUTToleranceView : MetroWindow
    {
        public NewTemperatureUUTToleranceView()
        {
            InitializeComponent();
        }
    }
}
