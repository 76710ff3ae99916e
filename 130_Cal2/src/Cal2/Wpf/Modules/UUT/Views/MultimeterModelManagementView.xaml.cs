/*
 * Code-behind for a MetroWindow tagged with an ExportUIVisualizer key; the constructor only loads
 * the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using Cal2.DomainModel;
using Cal2.Device.Base;

namespace Cal2.Wpf.Modules.UUT.Views
{
	/// <summary>
	/// Interaction logic for MultimeterModelManagementView.xaml
	/// </summary>
	[ExportUIVisualizer("Cal2UI_UUT_MultimeterModelManagementView")]
	public partial class MultimeterModelManagementView : MetroWindow
	{
		public MultimeterModelManagementView()
		{
			// All content and bindings come from the XAML loaded here; the class adds no logic of
			// its own.
			this.InitializeComponent();
		}
	}//end class
}
