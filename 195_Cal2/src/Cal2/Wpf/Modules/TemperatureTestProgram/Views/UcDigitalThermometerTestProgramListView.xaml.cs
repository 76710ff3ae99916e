/*
 * Code-behind for the digital thermometer list view; MEF's NonShared policy makes every import of
 * its string key get a separate instance.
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
    /// UcDigitalThermometerTestProgramListView.xaml 的交互逻辑
    /// 数字温度计 列表
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_DigitalThermometer_TestProgramUserControl_ListView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcDigitalThermometerTestProgramListView : UcTemperatureTestProgramBase
    {
        public UcDigitalThermometerTestProgramListView()
        {
            // Builds the element tree declared in the paired XAML file; it must run before any
            // named element is touched.
            InitializeComponent();
        }
    }


}
