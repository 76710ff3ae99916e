/*
 * Code-behind whose markup is loaded in the constructor. When the window closes, it clears
 * IsAnalyzing on its DataAnalysisViewModel.
 */
using System;
using System.Windows;
using Cal2.Metro.Controls;
using Cal2.Wpf.Business.ViewModels;
namespace Cal2.Wpf.Business.Views
{
	[Cal2.Windows.UI.ExportUIVisualizer("DataAnalysisView")]
	public partial class DataAnalysisView
	{
		public DataAnalysisView()
		{
			this.InitializeComponent();

		}

		private void MetroWindow_Closed(object sender, EventArgs e)
		{
			// Any failure here is logged instead of being thrown from the Closed event.
			try
			{
				DataAnalysisViewModel viewModel = this.DataContext as DataAnalysisViewModel;
				// If DataContext is not a DataAnalysisViewModel, the cast gives null and the catch
				// below logs the exception.
				viewModel.IsAnalyzing = false;
			}
			catch (Exception ex)
			{
				Cal2Logger.Instance.Exception(ex);
			}
		}


	
	}
}
