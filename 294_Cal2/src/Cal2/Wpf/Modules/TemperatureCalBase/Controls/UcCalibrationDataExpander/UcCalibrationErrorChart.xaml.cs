/*
 * Code-behind for a chart panel of indication errors and correction values; the constructor only
 * loads its XAML, so plotting is defined by markup and bindings.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.DynamicDataDisplay;
using System.Windows.Ink;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationDataExpander
{
    /// <summary>
    /// 用户控件：误差（示值误差和修正值）绘图面板
    /// </summary>
    public partial class UcCalibrationErrorChart : UserControl
    {
        public UcCalibrationErrorChart()
        {
            this.InitializeComponent();
        }
    }
}
