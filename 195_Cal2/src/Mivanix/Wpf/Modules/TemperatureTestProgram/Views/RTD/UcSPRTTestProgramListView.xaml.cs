/*
 * Code-behind for a view derived from UcTemperatureTestProgramBase. ExportUserControl tags it with
 * a key ending in _ListView, and NonShared means a new instance per import. It only loads its
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Cal2.DomainModel.TestProgram;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls;
using System.ComponentModel.Composition;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views.RTD
{
    /// <summary>
    /// UcSPRTTestProgramListView.xaml 的交互逻辑
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_SPRT_TestProgramUserControl_ListView"), PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public partial class UcSPRTTestProgramListView : UcTemperatureTestProgramBase
    {
        public UcSPRTTestProgramListView()
        {
            InitializeComponent();
        }
    }
}
