/*
 * Code-behind for a Metro window exported under a diagram edit key; the constructor only loads its
 * XAML layout and adds no behaviour.
 */
using System.Windows;
using Cal2.Metro.Controls;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Business.Views.SpaceTemperatureField
{
    /// <summary>
    /// Interaction logic for NewFieldModelDiagramView.xaml
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizerAttribute("Cal2UI_Space_Temperature_Field_Model_Diagram_Edit_View")]
    public partial class NewFieldModelDiagramView : MetroWindow
    {
        public NewFieldModelDiagramView()
        {
            InitializeComponent();
        }

    }
}
