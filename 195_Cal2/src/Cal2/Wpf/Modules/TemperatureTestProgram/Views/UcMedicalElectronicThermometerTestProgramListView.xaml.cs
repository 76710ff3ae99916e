/*
 * Code-behind for the medical electronic thermometer list view, a UcTemperatureTestProgramBase
 * control exported under a string key and created fresh for each request.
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
    /// UcMedicalElectronicThermometerTestProgramListView.xaml 的交互逻辑
    /// 医学电子体温计 列表
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_MedicalElectronicThermometer_TestProgramUserControl_ListView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcMedicalElectronicThermometerTestProgramListView : UcTemperatureTestProgramBase
    {
        public UcMedicalElectronicThermometerTestProgramListView()
        {
            // Loads the control's XAML markup; all visuals come from there, and none are built in
            // code.
            InitializeComponent();
        }
    }
    
  
}
