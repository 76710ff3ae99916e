/*
 * Code-behind for a MetroWindow tagged with an ExportUIVisualizer key; its constructor only loads
 * the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Business.Base.Views
{
    /// <summary>
    /// Interaction logic for ACalDataMigrationView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_ACalDataMigrationView")]
    public partial class ACalDataMigrationView : MetroWindow
    {
        public ACalDataMigrationView()
        {
            InitializeComponent();
        }
    }
}
