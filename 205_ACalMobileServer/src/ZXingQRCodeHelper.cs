/*
 * Converts between text and QR code images for WPF. The generators build a ZXing BarcodeWriter
 * with UTF-8 text, error correction Q unless another level is given, and a GDI+ BitmapRenderer.
 * They then round-trip the resulting System.Drawing bitmap through PNG into a frozen BitmapSource.
 * The decoders go the other way: they copy the BitmapSource's pixels as Bgra32 into a 32-bit ARGB
 * bitmap and read it with TryHarder. Blank text or a null image gives null; the decoders also
 * return null on any exception, while the generators catch only failures in the PNG conversion.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;
using ZXing.QrCode.Internal;
using ZXing.Rendering;

namespace ACalMobileServer
{
    /// <summary>
    /// ZXing.Net 二维码工具类
    /// 用于生成和解码二维码，专门用于配置传输
    /// </summary>
    public static class ZXingQRCodeHelper
    {
        /// <summary>
        /// 生成二维码 BitmapSource（用于WPF显示）
        /// </summary>
        /// <param name="text">二维码内容</param>
        /// <param name="width">二维码宽度</param>
        /// <param name="height">二维码高度</param>
        /// <param name="margin">边距</param>
        /// <param name="errorCorrection">容错级别</param>
        /// <returns>二维码图像</returns>
        public static BitmapSource Generate(
            string text, 
            int width = 300, 
            int height = 300, 
            int margin = 2,
            ErrorCorrectionLevel errorCorrection = null)
        {
            // Blank or whitespace-only text yields null rather than an empty code.
            if (string.IsNullOrWhiteSpace(text))
                return null;

            // ErrorCorrectionLevel is a class, so the default parameter can only be null and Q is
            // substituted here. With DisableECI the text is still encoded as UTF-8, but no ECI
            // marker is written, so readers must assume UTF-8 themselves.
            var writer = new BarcodeWriter
            {
                Format = BarcodeFormat.QR_CODE,
                Options = new QrCodeEncodingOptions
                {
                    Width = width,
                    Height = height,
                    Margin = margin,
                    CharacterSet = "UTF-8",
                    ErrorCorrection = errorCorrection ?? ErrorCorrectionLevel.Q,
                    DisableECI = true // 禁用扩展通道，确保兼容性
                },
                Renderer = new BitmapRenderer
                {
                    // 确保黑白分明
                    Foreground = System.Drawing.Color.Black,
                    Background = System.Drawing.Color.White
                }
            };

            var bitmap = writer.Write(text);
            return ConvertBitmapToBitmapSource(bitmap);
        }

        /// <summary>
        /// 生成自定义前景色和背景色的二维码
        /// 注意：深色配色可能影响扫描成功率，建议使用白底黑码
        /// </summary>
        /// <param name="text">二维码内容</param>
        /// <param name="foreground">前景色（数据点颜色）</param>
        /// <param name="background">背景色</param>
        /// <param name="size">边长</param>
        /// <param name="margin">边距</param>
        /// <param name="errorCorrection">容错级别</param>
        /// <returns>二维码图像</returns>
        public static BitmapSource GenerateColored(
            string text,
            System.Drawing.Color foreground,
            System.Drawing.Color background,
            int size = 300,
            int margin = 2,
            ErrorCorrectionLevel errorCorrection = null)
        {
            if (string.IsNullOrWhiteSpace(text))
                return null;

            var writer = new BarcodeWriter
            {
                Format = BarcodeFormat.QR_CODE,
                Options = new QrCodeEncodingOptions
                {
                    Width = size,
                    Height = size,
                    Margin = margin,
                    CharacterSet = "UTF-8",
                    ErrorCorrection = errorCorrection ?? ErrorCorrectionLevel.Q,
                    DisableECI = true
                },
                Renderer = new BitmapRenderer
                {
                    // 确保颜色值是有效的 RGB
                    Foreground = System.Drawing.Color.FromArgb(foreground.A, foreground.R, foreground.G, foreground.B),
                    Background = System.Drawing.Color.FromArgb(background.A, background.R, background.G, background.B)
                }
            };

            var bitmap = writer.Write(text);
            return ConvertBitmapToBitmapSource(bitmap);
        }

        /// <summary>
        /// 解码二维码图像（用于测试验证）
        /// </summary>
        /// <param name="bitmapSource">二维码图像</param>
        /// <returns>解码后的文本，失败返回null</returns>
        public static string Decode(BitmapSource bitmapSource)
        {
            if (bitmapSource == null)
                return null;

            try
            {
                // 转换为 Bitmap
                using var bitmap = ConvertBitmapSourceToBitmap(bitmapSource);
                if (bitmap == null)
                    return null;

                // TryHarder trades speed for a more thorough search of the image; CharacterSet
                // tells the reader to interpret byte data as UTF-8, matching the generators.
                var reader = new BarcodeReader
                {
                    Options = new DecodingOptions
                    {
                        TryHarder = true,  // 更努力地尝试解码
                        CharacterSet = "UTF-8"
                    }
                };

                var result = reader.Decode(bitmap);
                // A null result means no code was found and becomes a null string.
                return result?.Text;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 解码二维码图像并返回详细结果
        /// </summary>
        public static Result DecodeWithDetails(BitmapSource bitmapSource)
        {
            if (bitmapSource == null)
                return null;

            try
            {
                using var bitmap = ConvertBitmapSourceToBitmap(bitmapSource);
                if (bitmap == null)
                    return null;

                var reader = new BarcodeReader
                {
                    Options = new DecodingOptions
                    {
                        TryHarder = true,
                        CharacterSet = "UTF-8"
                    }
                };

                // Unlike Decode, returns the whole ZXing Result, which carries the format and
                // detected points besides the text.
                return reader.Decode(bitmap);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 生成方形二维码（用于配置传输，确保兼容性）
        /// </summary>
        public static BitmapSource GenerateSquare(string text, int size = 300)
        {
            // Uses Generate's defaults: margin 2 and error correction Q.
            return Generate(text, size, size);
        }

        #region 私有辅助方法

        /// <summary>
        /// 将 System.Drawing.Bitmap 转换为 WPF BitmapSource
        /// </summary>
        private static BitmapSource ConvertBitmapToBitmapSource(System.Drawing.Bitmap bitmap)
        {
            if (bitmap == null)
                return null;

            try
            {
                using var memory = new System.IO.MemoryStream();
                // Saving to PNG and decoding it back moves the GDI+ pixels into WPF without
                // platform interop.
                bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
                memory.Position = 0;

                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memory;
                // OnLoad makes EndInit read the whole stream now; without it the image would read
                // lazily from a stream the using block has already disposed.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                // Freezing makes the image read-only and usable from threads other than the one
                // that created it.
                bitmapImage.Freeze();

                return bitmapImage;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 将 WPF BitmapSource 转换为 System.Drawing.Bitmap
        /// </summary>
        private static System.Drawing.Bitmap ConvertBitmapSourceToBitmap(BitmapSource bitmapSource)
        {
            if (bitmapSource == null)
                return null;

            try
            {
                // Normalising to Bgra32 fixes four bytes per pixel, whose B, G, R, A byte order
                // matches Format32bppArgb in memory.
                BitmapSource source = bitmapSource.Format == System.Windows.Media.PixelFormats.Bgra32
                    ? bitmapSource
                    : new FormatConvertedBitmap(bitmapSource, System.Windows.Media.PixelFormats.Bgra32, null, 0);

                int width = source.PixelWidth;
                int height = source.PixelHeight;
                // Bytes per pixel are rounded up from bits: for Bgra32 (32+7)/8 = 4, so a
                // 300-pixel-wide image gives a stride of 1200 and a 360000-byte buffer for 300
                // rows.
                int stride = width * ((source.Format.BitsPerPixel + 7) / 8);
                byte[] pixels = new byte[height * stride];
                source.CopyPixels(pixels, stride, 0);

                // 创建Bitmap
                var bitmap = new System.Drawing.Bitmap(width, height, 
                    System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                var bitmapData = bitmap.LockBits(
                    new Rectangle(0, 0, width, height),
                    System.Drawing.Imaging.ImageLockMode.WriteOnly,
                    System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                // Copies the buffer in one block, which relies on the locked data having the same
                // stride as the packed buffer; at four bytes per pixel GDI+ rows need no padding.
                Marshal.Copy(pixels, 0, bitmapData.Scan0, pixels.Length);
                bitmap.UnlockBits(bitmapData);

                // The caller owns and must dispose the returned bitmap; both decoders do so with
                // using.
                return bitmap;
            }
            catch
            {
                return null;
            }
        }

        #endregion
    }
}
