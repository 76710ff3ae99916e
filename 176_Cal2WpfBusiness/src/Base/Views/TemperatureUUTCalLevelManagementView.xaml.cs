/*
 * A MetroWindow marked with an ExportUIVisualizer key, whose only code is the constructor call
 * that builds its layout from XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Base.Views
{
    /// <summary>
    /// TemperatureUUTCalLevelManagementView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Temperature_UUTCalLevel_Management_View")]
    public partial class TemperatureUUTCalLevelManagementView : MetroWindow
    {
        public TemperatureUUTCalLevelManagementView()
        {
            InitializeComponent();
        }
    }
}
