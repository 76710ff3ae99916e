/*
 * Code-behind for a module view based on ModuleViewBase; it only loads its XAML, so its behavior
 * comes from markup and bindings.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2;
using Cal2.DomainModel;

namespace Cal2.Wpf.Modules.UUT.Views
{
	/// <summary>
	/// Interaction logic for DutModelManagementView.xaml
	/// </summary>
	public partial class DutModelManagementView : ModuleViewBase
	{
		public DutModelManagementView()
		{
			this.InitializeComponent();
		}

	}
}
