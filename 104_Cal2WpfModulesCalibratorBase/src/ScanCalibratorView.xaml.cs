/*
 * Code-behind for the MetroWindow exported under TASKMANAGEMENT_SCAN_CALIBRATOR_VIEW, which is the
 * key SendToCalibratorViewModelBase.ScanCalibrator passes to ShowDialog; its constructor only
 * loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.CalibratorBase
{
    /// <summary>
    /// ScanCalibratorView.xaml 的互動邏輯
    /// </summary>
    [ExportUIVisualizer(ModuleInventory.TASKMANAGEMENT_SCAN_CALIBRATOR_VIEW)]
    public partial class ScanCalibratorView : Cal2.Metro.Controls.MetroWindow
    {
        public ScanCalibratorView()
        {
            InitializeComponent();
        }
    }
}
