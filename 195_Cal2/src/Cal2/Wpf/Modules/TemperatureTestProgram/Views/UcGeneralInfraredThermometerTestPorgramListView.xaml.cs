/*
 * Code-behind for the general infrared thermometer list view, a UcTemperatureTestProgramBase
 * control exported under a string key and never shared between requests.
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
    /// UcGeneralInfraredThermometerTestPorgramListView.xaml 的交互逻辑
    ///通用红外温度计 列表
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_GeneralInfraredThermometer_TestProgramUserControl_ListView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcGeneralInfraredThermometerTestPorgramListView : UcTemperatureTestProgramBase
    {
        public UcGeneralInfraredThermometerTestPorgramListView()
        {
            // Loads the paired XAML markup, creating the controls and bindings it declares.
            InitializeComponent();
        }
    }


}
