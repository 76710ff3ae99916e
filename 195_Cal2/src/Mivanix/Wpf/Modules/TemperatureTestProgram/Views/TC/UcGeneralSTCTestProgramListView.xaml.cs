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
    /// UcGeneralSTCTestProgramListView.xaml 的交互逻辑
    /// </summary>

    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportUserControl("Cal2UI_TemperatureTestProgram_General_STC_TestProgramUserControl_ListView")]
    public partial class UcGeneralSTCTestProgramListView : UcTemperatureTestProgramBase
    {
       
        /// <summary>
        /// List-layout variant of the general STC view. It is selected by its "_ListView" export
        /// name and has no logic beyond loading the XAML.
        /// </summary>
        public UcGeneralSTCTestProgramListView()
        {

            InitializeComponent();
            
                   
        }
       
      
    }
}
