/*
 * Code-behind for the bimetal thermometer list view, a UcTemperatureTestProgramBase control with a
 * string export key, created anew for each request under MEF's NonShared policy.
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
    /// UcBimetalThermometerTestProgramListView.xaml 的交互逻辑
    /// 双金属温度计  列表
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_BimetalThermometer_TestProgramUserControl_ListView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcBimetalThermometerTestProgramListView : UcTemperatureTestProgramBase
    {
        public UcBimetalThermometerTestProgramListView()
        {
            // Loads this control's XAML markup; its named elements exist only after this call.
            InitializeComponent();
        }
    }
    
    
}
