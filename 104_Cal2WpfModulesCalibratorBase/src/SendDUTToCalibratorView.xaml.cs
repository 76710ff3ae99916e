/*
 * Code-behind for a MetroWindow exported to the UI visualizer under the
 * TASKMANAGEMENT_SENDDUTTOCALIBRATOR_VIEW key; it holds no logic beyond loading its XAML in the
 * constructor.
 */
using Cal2.Windows.UI;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.CalibratorBase
{
    /// <summary>
    /// SendDUTToCalibratorView.xaml 的互動邏輯
    /// </summary>
    [ExportUIVisualizer(Cal2.Wpf.ModuleBase.ModuleInventory.TASKMANAGEMENT_SENDDUTTOCALIBRATOR_VIEW)]
    public partial class SendDUTToCalibratorView : Cal2.Metro.Controls.MetroWindow
    {
        public SendDUTToCalibratorView()
        {
            InitializeComponent();
        }
    }
}
