/*
 * MetroWindow subclass, exported under a string key, whose constructor only builds the content
 * declared in its XAML.
 */
using Cal2.Windows.UI;
using System.ComponentModel.Composition;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.Uncertainty.Views
{
    [ExportUIVisualizer("Cal2UI_Uncertainty_Management_View")]
    public partial class UncertaintyManagementView : MetroWindow
    {
      	public UncertaintyManagementView() : base()
		{
			// Without this call, the controls declared in the XAML are never created.
			InitializeComponent();
        }
    }
}
