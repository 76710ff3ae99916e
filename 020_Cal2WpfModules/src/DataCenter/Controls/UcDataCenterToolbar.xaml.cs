/*
 * Code-behind for a toolbar user control whose only job is loading its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Cal2.Wpf.Modules.DataCenter.Controls
{
	/// <summary>
	/// Interaction logic for UcDataCenterToolbar.xaml
	/// </summary>
	public partial class UcDataCenterToolbar : UserControl
	{
		public UcDataCenterToolbar()
		{
			// Loads the compiled XAML markup; without this call the control renders empty.
			this.InitializeComponent();
		}
	}
}
