/*
 * Code-behind for a MetroWindow laid out in XAML and tagged with ExportUIVisualizer under the name
 * Cal2UIProcessProfileView; it adds no behaviour.
 */
using System.Windows;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    ///     过程仪表方案窗体视图
    /// </summary>
    [ExportUIVisualizer("Cal2UIProcessProfileView")]
    public partial class ProcessProfileView : MetroWindow
    {
        /// <summary>
        ///     默认构造
        /// </summary>
        public ProcessProfileView()
        {
            // Loads the window's controls from its XAML markup.
            InitializeComponent();
        }
    }
}
