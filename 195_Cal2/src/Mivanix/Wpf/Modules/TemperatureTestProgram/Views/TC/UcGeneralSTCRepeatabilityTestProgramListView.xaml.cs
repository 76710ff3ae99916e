using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using Mivanix.Windows.UI;
using Mivanix.Wpf.ModuleBase;
using Mivanix.Wpf.ModuleBase.Services;
using Mivanix.Wpf.ModuleBase.ModuleBase;
using Mivanix.Domain.Topic;
using Mivanix.Wpf.Modules.TemperatureTestProgram.ViewModels.STC;
using System.Windows.Controls.DataVisualization;
using Mivanix.Wpf.ModuleBase.Services.DataTemplate.Repository;
using Mivanix.Wpf.ModuleBase.Command;
using Mivanix.Interface.UI;
using Dto.ThermalSimulation;
using Mivanix.Wpf.Modules.TemperatureCalBase;
using Mivanix.Wpf.Modules.TemperatureCalBase.Configs;
using Mivanix.Wpf.Modules.TemperatureCalBase.Controls;
using Mivanix.Wpf.Modules.TemperatureCalBase.ViewModel.Calibrator;
using Mivanix.Wpf.Modules.TemperatureCalBase.ViewModelModule;

namespace Mivanix.Wpf.Modules.TemperatureTestProgram.Views.TC
{
    /// <summary>
    /// UcGeneralSTCRepeatabilityTestProgramListView.xaml 的交互逻辑
    /// </summary>

    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportUserControl("Cal2UI_TemperatureTestProgram_General_STC_Repeatability_TestProgramUserControl_ListView")]
    public partial class UcGeneralSTCRepeatabilityTestProgramListView : UcTemperatureTestProgramBase
    {
       
        /// <summary>
        /// List-layout variant of the STC repeatability view. It is exported under its own
        /// "_ListView" name, and the layout carries no code-behind logic.
        /// </summary>
        public UcGeneralSTCRepeatabilityTestProgramListView()
        {
            InitializeComponent();                  
        }
       
      
    }
}
