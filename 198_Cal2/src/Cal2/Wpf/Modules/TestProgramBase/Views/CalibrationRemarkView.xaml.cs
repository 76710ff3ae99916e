/*
 * Code-behind for a MetroWindow that is exported as a UI visualizer under the key
 * Cal2UI_TestProgram_CalibrationRemarkView. Its constructor only loads the XAML-defined content,
 * so the window's layout and behaviour come from the markup and from whatever DataContext is
 * assigned.
 */
#pragma warning disable 1591

namespace Cal2.Wpf.Modules.TestProgramBase.Views {
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
    using Cal2.Windows.UI;
    using Cal2.Metro.Controls;
    using Cal2.DomainModel.TestConfiguration.TestProgram;
    using Cal2.Windows.Interfaces;
    using Cal2.Core.Services;
    using Cal2.Wpf.Modules.TestProgramBase.Controls;
    using Cal2.Wpf.ModuleBase;

    /// <summary>
    /// CalibrationRemarkView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_TestProgram_CalibrationRemarkView")]
    public partial class CalibrationRemarkView : MetroWindow
    {
        public CalibrationRemarkView()
        {
            InitializeComponent();
        }       

    }
}
