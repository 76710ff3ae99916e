/*
 * Code-behind for a user control that only calls InitializeComponent to load its XAML layout and
 * defines no state or logic.
 */
using System.Windows;
using System.Windows.Controls;



namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationData
{
    /// <summary>
    /// CalibrationSTCRepeatabilityData.xaml 的交互逻辑
    /// </summary>
    public partial class CalibrationSTCRepeatabilityData : UserControl
    {
        public CalibrationSTCRepeatabilityData()
        {
            InitializeComponent();
        }




      
    }
}
