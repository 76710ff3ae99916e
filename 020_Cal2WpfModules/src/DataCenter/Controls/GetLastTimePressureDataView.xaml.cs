/*
 * Code-behind for a Metro-style window exported to the UI visualizer under a fixed key. The
 * constructor only loads the XAML layout, and the class adds no behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.UI;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Wpf.Modules.DataCenter;
using Cal2.DomainModel.Calibration;
using Cal2.Metro.Controls;


namespace Cal2.Wpf.Modules.DataCenter.Controls
{
    /// <summary>
    /// GetLastTimePressureDataView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_SystemConfiguration_DataCenter_GetLastTimePressureData")]
    public partial class GetLastTimePressureDataView : MetroWindow
    {
        public GetLastTimePressureDataView()
        {
            InitializeComponent();
        }
    }
}
