/*
 * Code-behind for the tolerance manager window, exported with a string key through the visualizer
 * attribute; the constructor only loads the XAML-defined layout, and this class adds no fields,
 * handlers or other behaviour.
 */
using System.Windows;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Business.ViewModels.SpaceTemperatureField;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Business.Views.SpaceTemperatureField
{
    /// <summary>
    /// Interaction logic for SpaceTemperatureFieldToleranceManagerView.xaml
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizerAttribute("Cal2UI_SpaceTemperatureField_SpaceTemperatureFieldToleranceManagerView")]
    public partial class SpaceTemperatureFieldToleranceManagerView : MetroWindow
    {
        public SpaceTemperatureFieldToleranceManagerView()
        {
            InitializeComponent();
        }
    }
}
