/*
 * Code-behind for the pressure calibration profile control; it only loads its XAML-defined layout,
 * so all behavior comes from the markup and whatever data context it receives.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Controls
{
    /// <summary>
    /// UcPressureCalibrationProfileView.xaml 的交互逻辑
    /// </summary>
    public partial class UcPressureCalibrationProfileView : UserControl
    {
        public UcPressureCalibrationProfileView()
        {
            InitializeComponent();
        }
    }
}
