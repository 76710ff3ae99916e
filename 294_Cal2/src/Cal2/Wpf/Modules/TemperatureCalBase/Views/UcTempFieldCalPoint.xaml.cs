/*
 * A user control for a single calibration point whose code-behind only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Util;
using System.Windows.Threading;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.Device.Interfaces;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel;
using Cal2.Device;


namespace Cal2.Wpf.Modules.TemperatureCalBase.Views
{
    /// <summary>
    /// 温度校准中单个点的控件
    /// </summary>
    public partial class UcTempFieldCalPoint : UserControl
    {

        public UcTempFieldCalPoint()
        { 
            InitializeComponent();
        }
    }
}
