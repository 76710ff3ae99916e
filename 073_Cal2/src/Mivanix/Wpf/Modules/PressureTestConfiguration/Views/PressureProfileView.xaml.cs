/*
 * Code-behind for a Metro-styled window that is exported through ExportUIVisualizer under a fixed
 * string key.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// PressureProfileView.xaml 的交互逻辑
    /// </summary>
     [ExportUIVisualizer("Cal2UIPressureProfileView")]
    public partial class PressureProfileView : Cal2.Metro.Controls.MetroWindow
    {
        public PressureProfileView()
        {
            // Loads the window's XAML; named elements are null until this call returns.
            InitializeComponent();
        }
    }
}
