/*
 * Code-behind that only loads the control's XAML layout in its constructor; it holds no state or
 * logic.
 */
using System.Windows;
using System.Windows.Controls;



namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationData
{
    /// <summary>
    /// CalibrationSPRTData.xaml 的交互逻辑
    /// </summary>
    public partial class CalibrationSPRTData : UserControl
    {
        public CalibrationSPRTData()
        {
            InitializeComponent();
        }




      
    }
}
