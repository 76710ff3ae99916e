/*
 * Code-behind for a Metro window exported under its own string key; the constructor only loads the
 * XAML layout, with no further logic.
 */
using System.Windows;
using Cal2.Wpf.ModuleBase;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Business.Views.DBManager
{
    /// <summary>
    /// Interaction logic for DBConfigView.xaml
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizerAttribute("Cal2UI_Business_DBConfigView")]
    public partial class DBConfigView : MetroWindow
    {
        public DBConfigView()
        {
            InitializeComponent();
        }
    }
}
