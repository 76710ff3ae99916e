/*
 * Code-behind for a Metro-styled window tagged with the "Module_NewUserCalSpecification"
 * visualizer key; it adds no logic beyond loading its XAML.
 */
using Cal2.Windows.UI;
using Cal2.Metro.Controls;
using System.Windows;
using System.Windows.Controls;
namespace Cal2.Wpf.Modules.UserCalSpecifications.Views
{
    [ExportUIVisualizerAttribute("Module_NewUserCalSpecification")]
    public partial class NewUserCalSpecificationView : MetroWindow
    {
        public NewUserCalSpecificationView()
        {
            InitializeComponent();
        }
    }
}
