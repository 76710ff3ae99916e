/*
 * Code-behind for a Metro-styled window exported as the UI visualizer
 * "Cal2UI_DataProgram_TestToolView", so other code can find it by that key rather than by its
 * type.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;
using System.ComponentModel.Composition;
using Cal2.Wpf.ModuleBase;
using System.Windows.Threading;
using Cal2.Wpf.ModuleBase.Localization;

using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration;
using Cal2.Device.Base;
using Cal2.Util;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.Modules.UncertaintyCenter.ViewModels;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
namespace Cal2.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// TestToolView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_DataProgram_TestToolView")]
    public partial class TestToolView : Cal2.Metro.Controls.MetroWindow
    {
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public TestToolView()
        {
            // Loads the elements declared in the XAML; construction does nothing more.
            InitializeComponent();
        }
        #endregion
    }
}
