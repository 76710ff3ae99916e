/*
 * Code-behind for a list-view control tagged with an ExportUserControl key. The MEF NonShared
 * policy gives each request its own instance. It adds nothing beyond UcTemperatureTestProgramBase
 * and loading its XAML.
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
    /// UcGeneralSTCRepeatabilityTestProgramListView.xaml 的交互逻辑
    /// </summary>

    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportUserControl("Cal2UI_TemperatureTestProgram_General_STC_Repeatability_TestProgramUserControl_ListView")]
    public partial class UcGeneralSTCRepeatabilityTestProgramListView : UcTemperatureTestProgramBase
    {
       
        public UcGeneralSTCRepeatabilityTestProgramListView()
        {
            // Loads the paired XAML, which holds the whole layout; this constructor does no other
            // setup.
            InitializeComponent();                  
        }
       
      
    }
}
