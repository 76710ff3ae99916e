/*
 * Code-behind for a Metro-style dialog window exported to the UI visualizer under a fixed key. Its
 * constructor only loads the XAML-defined layout.
 */
using Cal2.Windows.UI;
using Cal2.Metro.Controls;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.DataCenter.Controls
{
    /// <summary>
    /// EditToleranceOfDifferentialGapView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_SystemConfiguration_DataCenter_EditToleranceOfDifferentialGapView")]
    public partial class EditToleranceOfDifferentialGapView : MetroWindow
    {
        public EditToleranceOfDifferentialGapView()
        {
            InitializeComponent();
        }
    }
}
