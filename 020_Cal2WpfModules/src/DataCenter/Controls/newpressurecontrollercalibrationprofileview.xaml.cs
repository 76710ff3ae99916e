/*
 * Code-behind for a window, tagged with ExportUIVisualizer under a string key, whose constructor
 * only loads its XAML layout; the dialog's behaviour lives in its view model.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.DataCenter.Controls {
    /// <summary>
    /// PressureControllerCalibrationProfileView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_SystemConfiguration_DataCenter_NewPressureControllerCalibrationProfileView")]
    public partial class NewPressureControllerCalibrationProfileView : MetroWindow {
        public NewPressureControllerCalibrationProfileView() {
            InitializeComponent();
        }
    }
}
