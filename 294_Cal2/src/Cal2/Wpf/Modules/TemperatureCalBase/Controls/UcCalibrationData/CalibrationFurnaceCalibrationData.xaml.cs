/*
 * Code-behind with no logic of its own; the constructor only builds the control's visual content
 * from its markup by calling InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationData
{
    /// <summary>
    /// CalibrationFurnaceCalibrationData.xaml 的交互逻辑
    /// </summary>
    public partial class CalibrationFurnaceCalibrationData : UserControl
    {
        public CalibrationFurnaceCalibrationData()
        {
            InitializeComponent();
        }
    }
}
