/*
 * Shows two animated GIFs for a multimeter's start and end gear positions, read from the window's
 * view model. When the window loads, it builds one GifImage per path, places each in its content
 * control and starts it. The constructor hooks Closing so both animations are stopped when the
 * window shuts.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Windows.UI;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.UUT.Views
{
	/// <summary>
	/// MultimeterGearsPositionView.xaml 的交互逻辑
	/// </summary>
	[ExportUIVisualizer("MultimeterGearsPositionView")]
	public partial class MultimeterGearsPositionView : MetroWindow
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MultimeterGearsPositionView"/> class.
		/// </summary>
		public MultimeterGearsPositionView()
		{
			InitializeComponent();
			// Closing is hooked here, so the animations stop whenever the window closes by any
			// route.
			Closing += MainWindow_Closing;
		}

		/// <summary>
		/// The `as` casts and `?.` make this a no-op if a control's content is not a GifImage, for
		/// example if the window closes before loading.
		/// </summary>
		private void MainWindow_Closing(object sender, CancelEventArgs e)
		{
			(StartGearImage.Content as GifImage)?.StopAnimate();
			(EndGearImage.Content as GifImage)?.StopAnimate();
		}

		private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
		{
			// DataContext must already be a MultimeterGearsPositionViewModel here; otherwise `as`
			// gives null and reading the path throws.
			GifImage startGearImage = new GifImage((DataContext as MultimeterGearsPositionViewModel).StartGearImagePath);
			GifImage endGearImage = new GifImage((DataContext as MultimeterGearsPositionViewModel).EndGearImagePath);
			StartGearImage.Content = startGearImage;
			EndGearImage.Content = endGearImage;
			startGearImage.StartAnimate();
			endGearImage.StartAnimate();
		}
	}
}
