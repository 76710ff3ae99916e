/*
 * Code-behind for a view derived from UcTemperatureTestProgramBase. ExportUserControl tags it with
 * a key matching its list-view sibling's key without the _ListView suffix. NonShared gives each
 * import a fresh instance, and it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Cal2.DomainModel.TestProgram;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls;
using System.ComponentModel.Composition;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views.MultiChannelSwitches
{
    /// <summary>
    /// UcChannelCollectDifferenceTestProgramView.xaml 的交互逻辑
    /// </summary>
    [ExportUserControl("Cal2UI_TemperatureTestProgram_ChannelCollectDifference_TestProgramUserControl"), PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class UcChannelCollectDifferenceTestProgramView : UcTemperatureTestProgramBase
    {
        public UcChannelCollectDifferenceTestProgramView()
        {
            InitializeComponent();
        }
    }
}
