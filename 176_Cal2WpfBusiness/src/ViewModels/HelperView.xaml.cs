/*
 * Code-behind for a Metro-styled window that only initializes its XAML and is tagged with the
 * "HelperView" key.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using System.Windows;

namespace Cal2.Wpf.Business.ViewModels
{
    [ExportUIVisualizer("HelperView")]
    public partial class HelperView : MetroWindow
    {
        public HelperView()
        {
            InitializeComponent();
        }
    }
}
