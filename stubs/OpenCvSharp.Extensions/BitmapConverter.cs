// Stand-in for BitmapConverter of OpenCvSharp.Extensions (the OpenCvSharp 3 add-on assembly that
// no registry here serves). The Mat comes from the served OpenCvSharp4; this copies its pixels
// into a System.Drawing bitmap.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace OpenCvSharp.Extensions
{
    /// <summary>
    /// Converts a Mat to a System.Drawing bitmap.
    /// </summary>
    public static class BitmapConverter
    {
        /// <summary>
        /// Copies an 8-bit Mat with 1, 3 (BGR) or 4 (BGRA) channels into a new bitmap of the same
        /// size.
        /// </summary>
        public static Bitmap ToBitmap(this Mat src)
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
                    format = PixelFormat.Format8bppIndexed;
                    break;
                case 3:
                    format = PixelFormat.Format24bppRgb;
                    break;
                case 4:
                    format = PixelFormat.Format32bppArgb;
                    break;
                default:
                    throw new NotSupportedException("Only 1, 3 or 4 channels can be converted.");
            }

            var bitmap = new Bitmap(src.Width, src.Height, format);
            if (format == PixelFormat.Format8bppIndexed)
            {
                ColorPalette palette = bitmap.Palette;
                for (int i = 0; i < 256; i++)
                {
                    palette.Entries[i] = Color.FromArgb(i, i, i);
                }
                bitmap.Palette = palette;
            }

            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, src.Width, src.Height), ImageLockMode.WriteOnly, format);
            try
            {
                MatPixels.CopyRows(src, data.Scan0, data.Stride);
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
            return bitmap;
        }
    }

    /// <summary>
    /// Row copies out of a Mat.
    /// </summary>
    internal static class MatPixels
    {
        /// <summary>
        /// Copies each row of the Mat (width * channels bytes) to the destination rows.
        /// </summary>
        public static void CopyRows(Mat src, IntPtr destination, int destinationStride)
        {
            int rowBytes = src.Width * src.Channels();
            long srcStep = src.Step();
            var row = new byte[rowBytes];
            for (int y = 0; y < src.Height; y++)
            {
                Marshal.Copy(new IntPtr(src.Data.ToInt64() + y * srcStep), row, 0, rowBytes);
                Marshal.Copy(row, 0, new IntPtr(destination.ToInt64() + (long)y * destinationStride), rowBytes);
            }
        }

        /// <summary>
        /// Returns the Mat's pixels as one packed buffer, rows of width * channels bytes.
        /// </summary>
        public static byte[] ToPackedArray(Mat src, out int stride)
        {
            stride = src.Width * src.Channels();
            var buffer = new byte[stride * src.Height];
            long srcStep = src.Step();
            for (int y = 0; y < src.Height; y++)
            {
                Marshal.Copy(new IntPtr(src.Data.ToInt64() + y * srcStep), buffer, y * stride, stride);
            }
            return buffer;
        }
    }
}
