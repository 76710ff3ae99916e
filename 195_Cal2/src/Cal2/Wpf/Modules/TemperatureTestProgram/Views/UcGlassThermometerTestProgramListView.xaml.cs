/*
 * Code-behind for the glass thermometer list view, derived from UcTemperatureTestProgramBase, with
 * a new instance for each import because of the NonShared policy.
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
    /// UcGlassThermometerTestProgramListView.xaml 的交互逻辑
    /// 玻璃温度计 列表
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_GlassThermometer_TestProgramUserControl_ListView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcGlassThermometerTestProgramListView : UcTemperatureTestProgramBase
    {
        public UcGlassThermometerTestProgramListView()
        {
            // Loads the paired XAML file, so named elements are usable afterwards.
            InitializeComponent();
        }
    }


}
