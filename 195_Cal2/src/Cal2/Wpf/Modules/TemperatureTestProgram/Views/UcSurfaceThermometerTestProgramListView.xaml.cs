/*
 * Code-behind for the surface thermometer list view, exported with a string key and not shared, so
 * every host receives its own UcTemperatureTestProgramBase instance.
 */
using System.ComponentModel.Composition;
using System.Windows;  
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls;
using Cal2.Windows.UI;
using Selbera.Domain;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views
{
    /// <summary>
    /// UcSurfaceThermometerTestProgramListView.xaml 的交互逻辑
    /// 表面温度计 列表
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_SurfaceThermometer_TestProgramUserControl_ListView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcSurfaceThermometerTestProgramListView : UcTemperatureTestProgramBase
    {
        public UcSurfaceThermometerTestProgramListView()
        {
            // Loads the markup from the paired XAML file.
            InitializeComponent();
        }
    }


}
