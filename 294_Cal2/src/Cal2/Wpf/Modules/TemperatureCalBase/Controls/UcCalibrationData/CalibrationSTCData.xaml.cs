/*
 * Code-behind for a user control whose constructor only loads its XAML layout through
 * InitializeComponent; it adds no state, properties or event handling of its own.
 */
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.Business.Base;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Common;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;



namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationData
{
    /// <summary>
    /// CalibrationSTCData.xaml 的交互逻辑
    /// </summary>
    public partial class CalibrationSTCData : UserControl
    {
        public CalibrationSTCData()
        {
            InitializeComponent();
        }


      
    }
}
