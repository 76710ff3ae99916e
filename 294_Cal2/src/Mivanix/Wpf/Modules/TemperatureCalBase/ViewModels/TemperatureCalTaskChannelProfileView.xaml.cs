/*
 * Code-behind for a Metro-styled window with no visualizer attribute; after loading its XAML, the
 * constructor makes the window borderless, transparency-capable and 95% opaque.
 */
using Cal2.Metro.Controls;
using System.Windows;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    /// <summary>
    /// TemperatureCalTaskChannelProfileView.xaml 的交互逻辑
    /// </summary>
    public partial class TemperatureCalTaskChannelProfileView : MetroWindow
    {
        public TemperatureCalTaskChannelProfileView()
        {
            InitializeComponent();

            this.AllowsTransparency = true;
            this.WindowStyle = System.Windows.WindowStyle.None;
            this.Opacity = 0.95;
        }
    }
}
