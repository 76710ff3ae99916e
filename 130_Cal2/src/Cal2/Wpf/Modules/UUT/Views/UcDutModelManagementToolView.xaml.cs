using System.Windows.Controls;
using Cal2.DomainModel.Common;
using Cal2.Wpf.Modules.UUT.ViewModels;

namespace Cal2.Wpf.Modules.UUT.Views
{
	/// <summary>
	/// UcDutModelManagementToolView.xaml 的交互逻辑
	/// </summary>
	public partial class UcDutModelManagementToolView : UserControl
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="UcDutModelManagementToolView"/> class.
		/// </summary>
		public UcDutModelManagementToolView()
		{
			// A UserControl with no visualizer key; it is placed inside another view and takes its
			// DataContext from there.
			this.InitializeComponent();
		}
		#endregion
	}
}
