// Stand-in for BitmapSourceConverter of OpenCvSharp.Extensions (the OpenCvSharp 3 add-on
// assembly that no registry here serves). The Mat comes from the served OpenCvSharp4; this
// copies its pixels into a frozen WPF BitmapSource.
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace OpenCvSharp.Extensions
{
    /// <summary>
    /// Converts a Mat to a WPF BitmapSource.
    /// </summary>
    public static class BitmapSourceConverter
    {
        /// <summary>
        /// Copies an 8-bit Mat with 1 (grey), 3 (BGR) or 4 (BGRA) channels into a frozen
        /// BitmapSource at 96 dpi.
        /// </summary>
        public static BitmapSource ToBitmapSource(this Mat src)
        {
            if (src == null)
            {
                throw new ArgumentNullException(nameof(src));
            }
            if (src.Empty())
            {
                throw new ArgumentException("The Mat is empty.", nameof(src));
            }
            if (src.Depth() != MatType.CV_8U)
            {
                throw new NotSupportedException("Only 8-bit Mats can be converted.");
            }

            PixelFormat format;
            switch (src.Channels())
            {
                case 1:
                    format = PixelFormats.Gray8;
                    break;
                case 3:
                    format = PixelFormats.Bgr24;
                    break;
                case 4:
                    format = PixelFormats.Bgra32;
                    break;
                default:
                    throw new NotSupportedException("Only 1, 3 or 4 channels can be converted.");
            }

            byte[] pixels = MatPixels.ToPackedArray(src, out int stride);
            BitmapSource source = BitmapSource.Create(src.Width, src.Height, 96, 96, format, null, pixels, stride);
            source.Freeze();
            return source;
        }
    }
}
