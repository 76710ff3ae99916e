/*
 * Code-behind for a MetroWindow exported through ExportUIVisualizer under the key in its
 * attribute, so it can be found by that key; construction only loads its XAML.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.DataCenter.Views.TaskManagement
{
    /// <summary>
    /// 扫描检定器窗口
    /// </summary>
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_TaskManagement_ScanCalibratorView")]
    public partial class ScanCalibratorView : MetroWindow
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public ScanCalibratorView()
        {
            InitializeComponent();
        }
    }
}
