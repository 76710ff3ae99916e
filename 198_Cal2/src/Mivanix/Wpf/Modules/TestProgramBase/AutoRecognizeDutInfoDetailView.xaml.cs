/*
 * Keeps a grid in this view visible after it grows. When a Grid inside the view gets both wider
 * and taller after loading, the scroll viewer is moved just far enough to bring that grid back on
 * screen.
 */
namespace Cal2.Wpf.Modules.TestProgramBase
{
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;

    using Cal2.Windows.UI;


    /// <summary>
    /// Interaction logic for AutoRecognizeDutInfoDetailView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_SoftwareBusiness_AutoRecognizeDutInfoDetailView")]
    public partial class AutoRecognizeDutInfoDetailView
    {
        public AutoRecognizeDutInfoDetailView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only growth in both dimensions counts; shrinking, or growing in one direction only, is
        /// ignored.
        /// </summary>
        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (IsLoaded == false)
            {
                return;
            }

            if (e.NewSize.Width <= e.PreviousSize.Width)
            {
                return;
            }

            if (e.NewSize.Height <= e.PreviousSize.Height)
            {
                return;
            }

            var autoReaderSetting = sender as Grid;

            if (autoReaderSetting == null)
            {
                return;
            }

            // The position is measured relative to this view, so a negative y means the grid's top
            // is scrolled above the visible area.
            var y = autoReaderSetting.TranslatePoint(new Point(0, 0), this).Y;

            if (y < 0)
            {
                AutoReadersScrollViewer.ScrollToVerticalOffset(AutoReadersScrollViewer.ContentVerticalOffset + y);
                return;
            }

            // Example: with y 300, grid height 200 and view height 400, the offset grows by 100 so
            // the grid's bottom edge meets the view's bottom.
            if ((y + autoReaderSetting.ActualHeight) > this.ActualHeight)
            {
                AutoReadersScrollViewer.ScrollToVerticalOffset(
                    AutoReadersScrollViewer.ContentVerticalOffset + y + autoReaderSetting.ActualHeight -
                    this.ActualHeight);
            }
        }
    }
}
