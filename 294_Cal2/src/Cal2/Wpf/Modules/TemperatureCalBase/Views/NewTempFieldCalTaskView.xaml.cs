/*
 * Code-behind for a WPF view tagged with an ExportUIVisualizer name string; its constructor only
 * builds the XAML-defined content through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Views
{
    /// <summary>
    /// Interaction logic for NewTempFieldCalTaskView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UINewTempFieldCalTaskView")]
    public partial class NewTempFieldCalTaskView
    {
        public NewTempFieldCalTaskView()
        {
            InitializeComponent();
        }
    }



}
