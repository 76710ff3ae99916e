/*
 * Code-behind for a window, tagged with ExportUIVisualizer under a string key, whose constructor
 * only loads the XAML layout through InitializeComponent; the dialog's behaviour lives in its view
 * model.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.DataCenter.Controls {
    /// <summary>
    /// NewPressureRegulatorCalibrationProfileView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_SystemConfiguration_DataCenter_NewPressureRegulatorCalibrationProfileView")]
    public partial class NewPressureRegulatorCalibrationProfileView : MetroWindow {
        public NewPressureRegulatorCalibrationProfileView() {
            InitializeComponent();
        }
    }
}
