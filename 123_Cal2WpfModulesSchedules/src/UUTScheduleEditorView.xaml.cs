/*
 * Code-behind for a Metro-style window tagged with a UI-visualizer key string; it only loads its
 * XAML layout.
 */
namespace Cal2.Wpf.Modules.Schedules
{
    using System.ComponentModel.Composition;
    using Cal2.Windows.UI;

    using Cal2.Metro.Controls;

    [ExportUIVisualizer("Cal2UI_Schedules_UUTScheduleEditorView")]
    public partial class UUTScheduleEditorView : MetroWindow
    {
        public UUTScheduleEditorView()
        {
            this.InitializeComponent();
        }
    }
}
