/*
 * Code-behind for the MetroWindow exported under the
 * TASKMANAGEMENT_CONFIGCALIBRATORCOMMUNICATION_VIEW key, which is the key
 * VerifyCalibratorCommunicationViewModel.Config passes to ShowDialog; its constructor only loads
 * its XAML.
 */
using Cal2.Windows.UI;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.CalibratorBase
{
    /// <summary>
    /// ConfigCalibratorCommunicationView.xaml 的互動邏輯
    /// </summary>
    [ExportUIVisualizer(Cal2.Wpf.ModuleBase.ModuleInventory.TASKMANAGEMENT_CONFIGCALIBRATORCOMMUNICATION_VIEW)]
    public partial class ConfigCalibratorCommunicationView : Cal2.Metro.Controls.MetroWindow
    {
        public ConfigCalibratorCommunicationView()
        {
            InitializeComponent();
        }
    }
}
