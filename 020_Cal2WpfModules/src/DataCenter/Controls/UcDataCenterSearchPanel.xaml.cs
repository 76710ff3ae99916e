using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Cal2.Wpf.Modules.DataCenter.Controls
{
	/// <summary>
	/// Interaction logic for UcDataCenterSearchPanel.xaml
	/// </summary>
	public partial class UcDataCenterSearchPanel : UserControl
	{
		public UcDataCenterSearchPanel()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Open the date type list when a date picker is used while no date type is chosen
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DatePicker_NoticeDateType(object sender, RoutedEventArgs e)
		{
			// Index 0 means no date kind is chosen yet, so the date type list opens first; any
			// other index lets the picker work as usual.
			if (cbDateType.SelectedIndex == 0)
			{
				cbDateType.IsDropDownOpen = true;
				if (e.RoutedEvent != null)
				{
					// Only mark handled when there is a routed event, so the key press or calendar
					// action is consumed until a date kind is picked.
					e.Handled = true;
				}
			}
		}
	}
}
