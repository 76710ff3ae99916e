/*
 * Code-behind for a list-view control with its own ExportUserControl key and MEF NonShared policy,
 * so it is created anew on each request. The class holds only a constructor. Everything else comes
 * from UcTemperatureTestProgramBase and the XAML.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.TC;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views.TC
{
    /// <summary>
    /// UcGeneralTCRepeatabilityTestProgramListView.xaml 的交互逻辑
    /// </summary>
  

    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportUserControl("Cal2UI_TemperatureTestProgram_General_TC_Repeatability_TestProgramUserControl_ListView")]
    public partial class UcGeneralTCRepeatabilityTestProgramListView : UcTemperatureTestProgramBase
    {
       
        public UcGeneralTCRepeatabilityTestProgramListView()
        {
            // Loads the XAML-defined layout; nothing else is initialised.
            InitializeComponent();                  
        }
       

      
    }
}
