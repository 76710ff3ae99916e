/*
 * Code-behind for a Metro window marked with an export attribute under a string key; it only loads
 * its XAML-defined layout and adds no logic.
 */
using System.Windows;
using Cal2.Wpf.ModuleBase;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Business.Views.DBManager
{
    /// <summary>
    /// Interaction logic for DBConfigVerifyView.xaml
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizerAttribute("Cal2UI_Business_DBConfigVerifyView")]
    public partial class DBConfigVerifyView : MetroWindow
    {
        public DBConfigVerifyView()
        {
            InitializeComponent();
        }
    }
}
