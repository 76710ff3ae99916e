/*
 * Shows a QR code for a station barcode string and lets the user save it as a PNG. The constructor
 * renders the code once through GetBarcode, at 500 by 500 pixels with no margin, and turns the
 * result into the WPF BitmapImage held in Image. DownloadBarcode later re-encodes that same Image,
 * so the saved file matches what is displayed. CancelCommand closes the dialog with false.
 */
using Cal2.Core.Extensions;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using ZXing;
using ZXing.Common;

namespace Cal2.DomainModel.ViewModels
{
    public class PressureStationBarcodePreviewViewModel : ViewModel
    {
        public IDelegateCommand DownloadBarcodeCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }

        private BitmapImage _Image;
        public BitmapImage Image
        {
            get { return _Image; }
            set { SetPropertyValue(ref _Image, value, () => Image); }
        }


        private string _BarcodeContent;

        public string BarcodeContent
        {
            get { return _BarcodeContent; }
            set { SetPropertyValue(ref _BarcodeContent, value, () => BarcodeContent); }
        }

        public PressureStationBarcodePreviewViewModel(string barcodeContent)
        {
            BarcodeContent = barcodeContent;

            Image = ConvertBitmapToBitmapImage(GetBarcode(barcodeContent, 500, 500, 0, BarcodeFormat.QR_CODE));
            DownloadBarcodeCommand = new DelegateCommand(DownloadBarcode);
            CancelCommand = new DelegateCommand(Cancel);
        }

        private void Cancel()
        {
            RaiseCloseRequest(false);
        }
        /// <summary>
        /// 通过内容生成条码
        /// </summary>
        /// <param name="content">内容</param>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        /// <param name="margin">外边距/空白区域</param>
        /// <param name="format">条码格式</param>
        /// <returns>条码Bitmap实例 调用者必须释放资源</returns>
        public static System.Drawing.Bitmap GetBarcode(string content, int width, int height, int margin, BarcodeFormat format = BarcodeFormat.QR_CODE)
        {
            // ZXing's BarcodeWriter renders the content into a System.Drawing bitmap sized by the
            // encoding options. Margin sets the blank border around the code.
            var writer = new BarcodeWriter
            {
                Format = format,
                Options = new EncodingOptions
                {
                    Height = height,
                    Width = width,
                    Margin = margin
                }
            };

            System.Drawing.Bitmap drawingBitmap = writer.Write(content);

            return drawingBitmap;
        }

        /// <summary>
        /// 下载条码图片
        /// </summary>
        private void DownloadBarcode()
        {

            try
            {
                System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
                folderBrowserDialog.ShowNewFolderButton = true;
                folderBrowserDialog.Description = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_CONFIG_EXPORT_STATION_BARCODE");
                // Cancelling the folder dialog, or choosing a path that is empty or no longer
                // exists, ends the download silently.
                if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                    return;

                string savePath = folderBrowserDialog.SelectedPath;

                if (string.IsNullOrEmpty(savePath) || !Directory.Exists(savePath))
                    return;

                // The file is named after the barcode content, so content ST01 gives ST01.png.
                // File.WriteAllBytes replaces any existing file of that name.
                string filePath = Path.Combine(savePath, $"{BarcodeContent}.png");

                using (MemoryStream ms = new MemoryStream())
                {
                    // The PNG is built in memory from the displayed Image and written in one call,
                    // so an encoding failure happens before any file is created.
                    PngBitmapEncoder encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(Image));
                    encoder.Save(ms);

                    File.WriteAllBytes(filePath, ms.ToArray());
                }

                // Opens the chosen folder after saving. Any exception in the whole sequence goes
                // to ExceptionHelper instead of escaping the command.
                System.Diagnostics.Process.Start(folderBrowserDialog.SelectedPath);

            }
            catch (System.Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Bridges System.Drawing to WPF by writing the bitmap as PNG into a memory stream and
        /// loading that stream into a BitmapImage.
        /// </summary>
        public BitmapImage ConvertBitmapToBitmapImage(System.Drawing.Bitmap drawingBitmap)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                // 使用OnLoad缓存模式，在流释放之前同步加载完成
                drawingBitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
                // After Save the stream position sits at the end, so without this rewind the
                // decoder would read no data.
                memory.Seek(0, SeekOrigin.Begin);

                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memory;
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                return bitmapImage;
            }
        }
    }
}
