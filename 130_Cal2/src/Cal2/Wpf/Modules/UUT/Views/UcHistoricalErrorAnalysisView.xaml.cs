/*
 * Handles mouse and close events for a control that hosts a ChartPlotter of historical errors. A
 * left double-click fits the chart and then makes the vertical range symmetric about zero. The
 * close button closes whichever window hosts the control.
 */
using Cal2.Wpf.Modules.UUT.ViewModels;
using Microsoft.Research.DynamicDataDisplay;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.UUT.Views
{
	/// <summary>
	/// UcHistoricalErrorAnalysisView.xaml 的交互逻辑
	/// </summary>
	public partial class UcHistoricalErrorAnalysisView : UserControl
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UcHistoricalErrorAnalysisView"/> class.
		/// </summary>
		public UcHistoricalErrorAnalysisView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The body is empty and Handled is never set, so wheel events keep routing to the plotter.
		/// </summary>
		private void Plotter_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
		}

		private void Plotter_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (e.ChangedButton == MouseButton.Left)
			{
				ChartPlotter chart = sender as ChartPlotter;
				if (chart != null)
				{
					chart.FitToView();
					DataRect dataRect = chart.Viewport.Visible;
					// For visible Y from -3 to 5 (YMin -3, Height 8), dis = max(3, 5) = 5, and the
					// new range is -5 to 5.
					double dis = System.Math.Max(System.Math.Abs(dataRect.YMin), System.Math.Abs(dataRect.YMin + dataRect.Height));
					// When dis is zero, the range would have zero height, so the fitted view is
					// kept.
					if (dis > 0.0)
					{
						chart.Viewport.Visible = new DataRect(dataRect.XMin, -dis, dataRect.Width, dis * 2D);
					}
				}
			}
		}

		private void CloseButton_Click(object sender, RoutedEventArgs e)
		{
			// GetWindow returns null if the control is not hosted in a window, hence the `?.`.
			Window window = Window.GetWindow(this);
			window?.Close();
		}
	}
}
