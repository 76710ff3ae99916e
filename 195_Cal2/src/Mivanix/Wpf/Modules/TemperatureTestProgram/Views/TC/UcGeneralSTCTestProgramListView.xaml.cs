/*
 * Code-behind for a list-view control exported under its own key. The NonShared creation policy
 * gives each request a new instance. It adds no logic to UcTemperatureTestProgramBase.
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
    /// UcGeneralSTCTestProgramListView.xaml 的交互逻辑
    /// </summary>

    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportUserControl("Cal2UI_TemperatureTestProgram_General_STC_TestProgramUserControl_ListView")]
    public partial class UcGeneralSTCTestProgramListView : UcTemperatureTestProgramBase
    {
       
        public UcGeneralSTCTestProgramListView()
        {

            // Only loads the XAML content; no fields or handlers are set up here.
            InitializeComponent();
            
                   
        }
       
      
    }
}
