/*
 * Lets the user reorder MultimeterGear items in the LBoxSort list by drag and drop, writing the
 * new order into the view model's SortedGears collection. A mouse move with the left button down
 * starts a drag carrying the selected gear. A drop finds the gear under the cursor and moves the
 * dragged gear to that gear's index. Utils.FindVisualParent climbs from the hit element to its
 * ListBoxItem container.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Cal2.DomainModel.Multimeter;
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.UUT.ViewModels;

namespace Cal2.Wpf.Modules.UUT.Views
{
	/// <summary>
	/// MultimeterGearsView.xaml 的交互逻辑
	/// </summary>
	[ExportUIVisualizer("MultimeterGearsView")]
	public partial class MultimeterGearsView : MetroWindow
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MultimeterGearsView"/> class.
		/// </summary>
		public MultimeterGearsView()
		{
			InitializeComponent();
		}

		private void LBoxSort_OnPreviewMouseMove(object sender, MouseEventArgs e)
		{
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				Point targetPoint = e.GetPosition(LBoxSort);
				HitTestResult par = VisualTreeHelper.HitTest(LBoxSort, targetPoint);

				if (par == null)
				{
					return;
				}

				ListBoxItem t = Utils.FindVisualParent<ListBoxItem>(par.VisualHit);

				// A drag starts only from the row that is already selected, so a press on another
				// row selects it first.
				if (t == null || t.Content != LBoxSort.SelectedItem)
				{
					return;
				}

				// The gear object itself is the payload, and LBoxSort_OnDrop reads it back by its
				// type.
				DragDrop.DoDragDrop(LBoxSort, t.Content, DragDropEffects.Move);
			}
		}

		private void LBoxSort_OnDrop(object sender, DragEventArgs e)
		{
			Point point = e.GetPosition(LBoxSort);
			HitTestResult par = VisualTreeHelper.HitTest(LBoxSort, point);

			if (par == null)
			{
				return;
			}

			MultimeterGear gear = null;

			if (e.Data.GetDataPresent(typeof(MultimeterGear)))
				gear = e.Data.GetData(typeof(MultimeterGear)) as MultimeterGear;

			if (gear == null)
			{
				return;
			}

			ListBoxItem t = Utils.FindVisualParent<ListBoxItem>(par.VisualHit);

			if (t == null)
			{
				return;
			}

			MultimeterGear targetmg = t.Content as MultimeterGear;

			// Dropping a gear onto itself leaves the order unchanged.
			if (targetmg == gear)
			{
				return;
			}

			MultimeterGearsViewModel vm = DataContext as MultimeterGearsViewModel;

			if (vm != null)
			{
				// The index is taken before removal. With [A,B,C,D], dragging A onto C gives index
				// 2 and then [B,C,A,D]; dragging D onto B gives index 1 and then [A,D,B,C].
				int index = vm.SortedGears.IndexOf(targetmg);
				vm.SortedGears.Remove(gear);
				vm.SortedGears.Insert(index, gear);
			}
		}
	}

	static class Utils
	{
		/// <summary>
		/// Returns obj itself if it is already T, otherwise the nearest visual ancestor of type T,
		/// or null if there is none.
		/// </summary>
		public static T FindVisualParent<T>(DependencyObject obj) where T : class
		{
			while (obj != null)
			{
				if (obj is T) return obj as T;

				obj = VisualTreeHelper.GetParent(obj);
			}

			return null;
		}
	}
}
