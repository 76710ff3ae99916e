/*
 * Holds no behaviour beyond construction; the constructor calls InitializeComponent, which creates
 * the elements and bindings declared in the control's markup.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationData
{
    /// <summary>
    /// CalibrationTransmitterData.xaml 的交互逻辑
    /// </summary>
    public partial class CalibrationTransmitterData
    {
        public CalibrationTransmitterData()
        {
            InitializeComponent();
        }
    }
}
