/*
 * Code-behind for a view derived from UcTemperatureTestProgramBase. ExportUserControl tags it with
 * a string key ending in _ListView, and NonShared gives each import a separate instance. It only
 * loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Cal2.DomainModel.TestProgram;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls;
using System.ComponentModel.Composition;
using Cal2.Windows.UI;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views.RTD
{
    /// <summary>
    /// UcRTDRepeatabilityTestProgramListView.xaml 的交互逻辑
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_RTD_Repeatability_TestProgramUserControl_ListView"), PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcRTDRepeatabilityTestProgramListView : UcTemperatureTestProgramBase
    {
        public UcRTDRepeatabilityTestProgramListView()
        {
            InitializeComponent();
        }
    }
}
