/*
 * MetroWindow code-behind carrying the ExportUIVisualizer key Cal2UI_UUT_NewBatchUUT. It declares
 * no members besides a constructor that builds the window from its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views.TestConfigurationBaseViews
{
    /// <summary>
    /// NewBatchUUTView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_UUT_NewBatchUUT")]
    public partial class NewBatchUUTView : MetroWindow
    {
        public NewBatchUUTView()
        {
            InitializeComponent();
        }

    }
}
