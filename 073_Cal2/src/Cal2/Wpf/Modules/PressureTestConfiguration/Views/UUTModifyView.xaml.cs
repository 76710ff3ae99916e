/*
 * Declares the UUTSearchView window, a MetroWindow with the ExportUIVisualizer key
 * Cal2UITestConfigurationUUTSearchView. Its constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;
using Cal2.Metro.Controls;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.DomainModel;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    [ExportUIVisualizer("Cal2UITestConfigurationUUTSearchView")]
    public partial class UUTSearchView : MetroWindow
    {
        public UUTSearchView()
        {
            InitializeComponent();
        }
    }
}
