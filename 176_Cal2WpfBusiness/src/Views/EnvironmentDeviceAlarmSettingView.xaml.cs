/*
 * Code-behind for a MetroWindow whose content comes from XAML, tagged with the key
 * Cal2UI_SoftwareBusiness_EnvironmentDeviceAlarmSettingView through ExportUIVisualizer.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Views
{
    /// <summary>
    /// EnvironmentDeviceAlarmSettingView.xaml 的互動邏輯
    /// </summary>
    [ExportUIVisualizer("Cal2UI_SoftwareBusiness_EnvironmentDeviceAlarmSettingView")]
    public partial class EnvironmentDeviceAlarmSettingView : MetroWindow
    {
        public EnvironmentDeviceAlarmSettingView()
        {
            InitializeComponent();
        }
    }
}
