/*
 * Code-behind for a styled WPF window; the ExportUIVisualizer attribute tags the class with a
 * string key, and construction only loads its XAML.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Cal2.Metro.Controls;
using Cal2.Windows;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUT.Views.DutImport
{
    /// <summary>
    /// DutImportView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2_EmbedToolView_DutImport")]
    public partial class DutImportView : MetroWindow
    {
        public DutImportView()
        {
            // Builds the window's content from XAML before it can be shown.
            InitializeComponent();
        }
    }
}
