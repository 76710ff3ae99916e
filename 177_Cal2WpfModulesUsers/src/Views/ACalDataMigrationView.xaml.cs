/*
 * Window for ACalDataMigrationViewModel, exported under the key that its View property returns;
 * the constructor only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.Users.Views
{
    /// <summary>
    /// ACalDataMigrationView.xaml 的互動邏輯
    /// </summary>
    [ExportUIVisualizer("Cal2UI_ACalDataMigrationView")]
    public partial class ACalDataMigrationView : Cal2.Metro.Controls.MetroWindow
    {
        public ACalDataMigrationView()
        {
            InitializeComponent();
        }
    }
}
