/*
 * Code-behind for a MetroWindow exported as a UI visualizer; it only loads its XAML and holds no
 * logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.DigitalMultimeterTestProgram.Views
{
    [Cal2.Windows.UI.ExportUIVisualizer("ReCalibrationGearConfigView")]
    /// <summary>
    /// ReCalibrationGearConfigView.xaml 的交互逻辑
    /// </summary>
    public partial class ReCalibrationGearConfigView : Cal2.Metro.Controls.MetroWindow
    {
        public ReCalibrationGearConfigView()
        {
            InitializeComponent();
        }
    }
}
