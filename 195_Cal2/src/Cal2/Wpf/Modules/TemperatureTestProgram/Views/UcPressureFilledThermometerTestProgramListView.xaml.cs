/*
 * Code-behind for the pressure-filled thermometer list view; each request for its string export
 * key yields a separate instance of this UcTemperatureTestProgramBase control.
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
    /// UcPressureFilledThermometerTestProgramListView.xaml 的交互逻辑
    /// 压力式温度计 列表
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_PressureFilledThermometer_TestProgramUserControl_ListView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcPressureFilledThermometerTestProgramListView : UcTemperatureTestProgramBase
    {
        public UcPressureFilledThermometerTestProgramListView()
        {
            // Builds the XAML-declared tree; named elements are null until it has run.
            InitializeComponent();
        }
    }
    
    
}
