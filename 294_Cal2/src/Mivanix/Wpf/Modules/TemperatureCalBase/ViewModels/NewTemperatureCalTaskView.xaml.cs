/*
 * Code-behind for a Metro-styled window registered as a UI visualizer; after loading its XAML, the
 * constructor sets WindowStyle to None, which removes the standard title bar.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    /// <summary>
    /// NewTemperatureCalTaskView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UINewTemperatureCalTaskView")]
    public partial class NewTemperatureCalTaskView : MetroWindow
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public NewTemperatureCalTaskView()
        {
            InitializeComponent();
            this.WindowStyle = System.Windows.WindowStyle.None;
        }
    }
}
