using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using Mivanix.Windows.UI;
using Mivanix.Wpf.ModuleBase;
using Mivanix.Wpf.ModuleBase.Services;
using Mivanix.Wpf.ModuleBase.ModuleBase;
using Mivanix.Domain.Topic;
using Mivanix.Wpf.Modules.TemperatureTestProgram.ViewModels.TC;
using System.Windows.Controls.DataVisualization;
using Mivanix.Wpf.ModuleBase.Services.DataTemplate.Repository;
using Mivanix.Wpf.ModuleBase.Command;
using Mivanix.Interface.UI;
using Mivanix.Wpf.Modules.TemperatureCalBase;
using Mivanix.Wpf.Modules.TemperatureCalBase.Configs;
using Mivanix.Wpf.Modules.TemperatureCalBase.Controls;
using Mivanix.Wpf.Modules.TemperatureCalBase.ViewModel.Calibrator;
using Mivanix.Wpf.Modules.TemperatureCalBase.ViewModelModule;
using Mivanix.Wpf.Modules.TemperatureTestProgram.ViewModels.STC;
using TC = Mivanix.Wpf.Modules.TemperatureCalBase.Configs.TC;

namespace Mivanix.Wpf.Modules.TemperatureTestProgram.Views.TC
{
    /// <summary>
    /// UcGeneralTCRepeatabilityTestProgramListView.xaml 的交互逻辑
    /// </summary>
  

    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportUserControl("Cal2UI_TemperatureTestProgram_General_TC_Repeatability_TestProgramUserControl_ListView")]
    public partial class UcGeneralTCRepeatabilityTestProgramListView : UcTemperatureTestProgramBase
    {
       
        /// <summary>
        /// List-layout variant of the TC repeatability view, exported under a separate "_ListView"
        /// name so hosts can choose the layout.
        /// </summary>
        public UcGeneralTCRepeatabilityTestProgramListView()
        {
            InitializeComponent();                  
        }
       

      
    }
}
