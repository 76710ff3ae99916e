/*
 * Code-behind for a UserControl laid out in XAML; it adds no behaviour of its own beyond loading
 * that markup.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    ///     温度指示仪工位设置视图
    /// </summary>
    public partial class TemperatureIndicatorsStationSettingView : UserControl
    {
        /// <summary>
        ///     默认构造
        /// </summary>
        public TemperatureIndicatorsStationSettingView()
        {
            // Loads the controls declared in the paired XAML markup.
            InitializeComponent();
        }
    }
}
