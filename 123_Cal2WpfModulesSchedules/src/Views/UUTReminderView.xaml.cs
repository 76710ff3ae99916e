/*
 * Code-behind for a module view with no logic of its own; construction only loads its XAML layout.
 */
namespace Cal2.Wpf.Modules.Schedules.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;

    using Cal2.Windows.UI;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Metro.Controls;


    public partial class UUTReminderView : ModuleViewBase
    {
        public UUTReminderView()
        {
            this.InitializeComponent();
        }
    }
}
