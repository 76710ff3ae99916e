/*
 * Code-behind for a navigation menu control; its constructor only loads the XAML layout and adds
 * no logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.Controls
{
    /// <summary>
    /// Interaction logic for NavigationMenu.xaml
    /// </summary>
    public partial class NavigationMenu : UserControl
    {
        public NavigationMenu()
        {
            InitializeComponent();
        }
    }
}
