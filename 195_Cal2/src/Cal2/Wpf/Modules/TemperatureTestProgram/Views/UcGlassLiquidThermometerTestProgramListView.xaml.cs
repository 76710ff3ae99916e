/*
 * Code-behind for the glass liquid thermometer list view; its attributes give a string export key
 * and a NonShared policy, so every request gets a separate instance.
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
    /// UcGlassLiquidThermometerTestProgramListView.xaml 的交互逻辑
    /// 玻璃液体温度计 列表
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_GlassLiquidThermometer_TestProgramUserControl_ListView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcGlassLiquidThermometerTestProgramListView : UcTemperatureTestProgramBase
    {
        public UcGlassLiquidThermometerTestProgramListView()
        {
            // Instantiates the XAML-declared content; the layout lives in markup.
            InitializeComponent();
        }
    }


}
