/*
 * Code-behind for a list-view control exported under its own ExportUserControl key. The NonShared
 * policy means every request gets a distinct instance. All behaviour beyond loading the XAML comes
 * from UcTemperatureTestProgramBase.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views.TC
{
    /// <summary>
    /// UcGeneralSTCUncertaintyTestProgramListView.xaml 的交互逻辑
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportUserControl("Cal2UI_TemperatureTestProgram_General_STC_Uncertainty_TestProgramUserControl_ListView")]
    public partial class UcGeneralSTCUncertaintyTestProgramListView : UcTemperatureTestProgramBase
    {
       
        public UcGeneralSTCUncertaintyTestProgramListView()
        {
            // Builds the controls declared in the matching XAML.
            InitializeComponent();                  
        }

      
    }
}
