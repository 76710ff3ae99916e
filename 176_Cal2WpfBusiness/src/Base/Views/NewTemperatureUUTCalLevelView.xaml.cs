/*
 * A MetroWindow with an ExportUIVisualizer key; the constructor only calls InitializeComponent to
 * build the layout from XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Base.Views
{
    /// <summary>
    /// NewTemperatureUUTCalLevelView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Temperature_UUTCalLevel_Edit_View")]
    public partial class NewTemperatureUUTCalLevelView : MetroWindow
    {
        public NewTemperatureUUTCalLevelView()
        {
            InitializeComponent();
        }
    }
}
