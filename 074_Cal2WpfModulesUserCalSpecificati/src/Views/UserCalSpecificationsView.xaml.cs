/*
 * Code-behind for a module view built on ModuleViewBase; its constructor only builds the content
 * declared in XAML.
 */
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase;
namespace Cal2.Wpf.Modules.UserCalSpecifications.Views
{
    public partial class UserCalSpecificationsView : ModuleViewBase
    {
        public UserCalSpecificationsView()
        {
            InitializeComponent();
        }
    }
}
