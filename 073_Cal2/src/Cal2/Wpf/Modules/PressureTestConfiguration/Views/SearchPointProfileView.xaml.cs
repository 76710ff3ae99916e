/*
 * MetroWindow code-behind tagged with the ExportUIVisualizer key Cal2UISearchPointProfileView. Its
 * constructor only loads the XAML.
 */
using System.Windows;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    [ExportUIVisualizer("Cal2UISearchPointProfileView")]
    public partial class SearchPointProfileView : MetroWindow
    {
        public SearchPointProfileView()
        {
            InitializeComponent();
        }
    }
}
