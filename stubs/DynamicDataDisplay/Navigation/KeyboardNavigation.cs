// Stand-in for DynamicDataDisplay's KeyboardNavigation screenshot commands: copying a picture of
// the plotter to the clipboard and saving it as a PNG file.
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;

namespace Microsoft.Research.DynamicDataDisplay.Navigation
{
    /// <summary>
    /// The screenshot commands of a plotter.
    /// </summary>
    public class KeyboardNavigation
    {
        private readonly Plotter _plotter;

        internal KeyboardNavigation(Plotter plotter)
        {
            _plotter = plotter;
        }

        /// <summary>
        /// Puts a picture of the plotter on the clipboard.
        /// </summary>
        public void CopyScreenshotExecute(object sender, ExecutedRoutedEventArgs e)
        {
            BitmapSource picture = CreateScreenshot();
            if (picture != null)
            {
                Clipboard.SetImage(picture);
            }
        }

        /// <summary>
        /// Asks for a file name and saves a picture of the plotter there as PNG.
        /// </summary>
        public void SaveScreenshotExecute(object sender, ExecutedRoutedEventArgs e)
        {
            BitmapSource picture = CreateScreenshot();
            if (picture == null)
                return;
            var dialog = new SaveFileDialog
            {
                Filter = "PNG (*.png)|*.png",
                DefaultExt = ".png",
                AddExtension = true
            };
            if (dialog.ShowDialog() != true)
                return;
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(picture));
            using (var stream = File.Create(dialog.FileName))
            {
                encoder.Save(stream);
            }
        }

        private BitmapSource CreateScreenshot()
        {
            int width = (int)_plotter.ActualWidth;
            int height = (int)_plotter.ActualHeight;
            if (width <= 0 || height <= 0)
                return null;
            var bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            var visual = new DrawingVisual();
            using (DrawingContext context = visual.RenderOpen())
            {
                context.DrawRectangle(Brushes.White, null, new Rect(0, 0, width, height));
                context.DrawRectangle(new VisualBrush(_plotter), null, new Rect(0, 0, width, height));
            }
            bitmap.Render(visual);
            bitmap.Freeze();
            return bitmap;
        }
    }
}
