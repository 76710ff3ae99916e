/*
 * Code-behind for the transformer oil thermometer list view, a UcTemperatureTestProgramBase
 * control under a string export key, created anew for each request.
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
    /// UcTransformerOilThermometerTestProgramListView.xaml 的交互逻辑
    /// 变压器油温度计 列表
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_TOT_TestProgramUserControl_ListView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcTransformerOilThermometerTestProgramListView : UcTemperatureTestProgramBase
    {
        public UcTransformerOilThermometerTestProgramListView()
        {
            // Loads the XAML markup; it must run before any named element is accessed.
            InitializeComponent();
        }
    }
    
    
}
