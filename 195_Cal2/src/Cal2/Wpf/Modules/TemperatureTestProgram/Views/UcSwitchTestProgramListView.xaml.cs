/*
 * Code-behind for the multi-point switch list view; the NonShared policy gives each request a
 * separate instance of this UcTemperatureTestProgramBase control.
 */
using System.ComponentModel.Composition;
using System.Windows;  
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls;
using Cal2.Windows.UI;
using Selbera.Domain;
using Cal2.Util;
using Cal2.DomainModel;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views
{
    /// <summary>
    /// UcSwitchTestProgramListView.xaml 的交互逻辑
    /// 多点切换开关    列表
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_Switch_TestProgramUserControl_ListView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcSwitchTestProgramListView : UcTemperatureTestProgramBase
    {
        public UcSwitchTestProgramListView()
        {
            // Creates the content declared in XAML; the control adds no code of its own.
            InitializeComponent();
        }
    }
    
  
}
