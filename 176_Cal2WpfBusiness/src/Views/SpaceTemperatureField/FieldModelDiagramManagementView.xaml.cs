/*
 * Code-behind for the field model diagram management window, exported under a string key; the
 * constructor only loads the XAML layout, and no behaviour is added here.
 */
using System.Windows;
using Cal2.Metro.Controls;
using Cal2.Wpf.Business.ViewModels.SpaceTemperatureField;


namespace Cal2.Wpf.Business.Views.SpaceTemperatureField
{
    /// <summary>
    /// Interaction logic for FieldModelDiagramManagementView.xaml
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizerAttribute("Cal2UI_Space_Temperature_Field_Model_Diagram_Management_View")]
    public partial class FieldModelDiagramManagementView : MetroWindow
    {
        public FieldModelDiagramManagementView()
        {
            InitializeComponent();
        }
    }
}
