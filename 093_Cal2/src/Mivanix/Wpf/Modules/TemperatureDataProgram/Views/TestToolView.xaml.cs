using System.Windows;
using System.Windows.Controls;
using Mivanix.Windows.UI;
using System.ComponentModel.Composition;
using Mivanix.Wpf.ModuleBase;
using Mivanix.Wpf.ModuleBase.EventArgs;
using System.Windows.Threading;
using Mivanix.Wpf.ModuleBase.Localization;

using Mivanix.DomainModel.Calibration.TestData;
using Mivanix.Core.Runtime;
using Mivanix.DataAccess.Resource;
using Mivanix.DomainModel.Calibration;
using Mivanix.Device.Base;
using Mivanix.Util;
using Mivanix.Device.Temperatures;
using Mivanix.Wpf.ModuleBase.CheckPointOfUncertainty;
using Mivanix.Wpf.ModuleBase.TestDataMeasureBase;
using Mivanix.DomainModel.Calibration.UUTInfo;
using Mivanix.Wpf.Modules.UncertaintyCenter.ViewModels;
using Mivanix.Wpf.Business.Advanced.Temperatures;
using Mivanix.Wpf.Modules.TemperatureDataProgram.ViewModels;
using Mivanix.DomainModel.Calibration.SetPointData.Temperatures;
using Mivanix.DomainModel.Calibration.SetPointData.Base;
using Mivanix.Wpf.Modules.TemperatureDataProgram.ViewModels.ItemSummaryViewModel;
using Mivanix.Wpf.Modules.TemperatureDataProgram.ViewModels.DataMain;
namespace Mivanix.Wpf.Modules.TemperatureDataProgram.Views
{
    /// <summary>
    /// TestToolView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_DataProgram_TestToolView")]
    public partial class TestToolView : Mivanix.Metro.Controls.MetroWindow
    {
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public TestToolView()
        {
            // The window only loads its XAML; it has no logic of its own.
            InitializeComponent();
        }
        #endregion
    }
}
