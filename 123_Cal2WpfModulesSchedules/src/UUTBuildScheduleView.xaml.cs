/*
 * Code-behind for a Metro-style window tagged with a UI-visualizer key string; its constructor
 * only loads the window's XAML layout.
 */
namespace Cal2.Wpf.Modules.Schedules
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using Cal2.Windows.UI;

    using Cal2.Metro.Controls;

    [ExportUIVisualizer("Cal2UI_Schedules_UUTBuildScheduleView")]
    public partial class UUTBuildScheduleView : MetroWindow
    {
        public UUTBuildScheduleView()
        {
            this.InitializeComponent();
        }
    }
}
