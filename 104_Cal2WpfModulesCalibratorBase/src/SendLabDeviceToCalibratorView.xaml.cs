/*
 * Code-behind for a MetroWindow exported to the UI visualizer under the
 * TASKMANAGEMENT_SENDLABDEVICETOCALIBRATOR_VIEW key; it holds no logic beyond loading its XAML in
 * the constructor.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.CalibratorBase
{
    /// <summary>
    /// SendLabDeviceToCalibratorView.xaml 的互動邏輯
    /// </summary>
    [ExportUIVisualizer(Cal2.Wpf.ModuleBase.ModuleInventory.TASKMANAGEMENT_SENDLABDEVICETOCALIBRATOR_VIEW)]
    public partial class SendLabDeviceToCalibratorView : Cal2.Metro.Controls.MetroWindow
    {
        public SendLabDeviceToCalibratorView()
        {
            InitializeComponent();
        }
    }
}
