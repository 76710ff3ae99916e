/*
 * Code-behind for a user control that only loads its XAML layout in the constructor and adds no
 * properties or logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationData
{
    /// <summary>
    /// 热电阻
    /// </summary>
    public partial class CalibrationThermistorData : UserControl
    {
        public CalibrationThermistorData()
        {
            InitializeComponent();
        }
    }
}
