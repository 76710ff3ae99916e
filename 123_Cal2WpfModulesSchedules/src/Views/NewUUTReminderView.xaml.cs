/*
 * Code-behind for a Metro-style window tagged with its own UI-visualizer key string; it has no
 * logic beyond loading its XAML layout.
 */
namespace Cal2.Wpf.Modules.Schedules.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;

    using Cal2.Windows.UI;

    using Cal2.Metro.Controls;

    [ExportUIVisualizer("Cal2UI_Schedules_NewUUTReminderView")]
    public partial class NewUUTReminderView : MetroWindow
    {
        public NewUUTReminderView()
        {
            this.InitializeComponent();
        }
    }
}
