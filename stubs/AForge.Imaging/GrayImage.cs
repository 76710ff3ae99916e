// Stand-in helper for the image filters of AForge.Imaging (AForge.NET, not served by any registry
// here): reads and writes the 8 bpp greyscale bitmaps that the filters work on.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace AForge.Imaging.Filters
{
    /// <summary>
    /// Pixel access for 8 bpp greyscale and 24/32 bpp colour bitmaps.
    /// </summary>
    internal static class GrayImage
    {
        /// <summary>
        /// The pixels of an 8 bpp greyscale bitmap, row by row (width * height bytes).
        /// </summary>
        public static byte[] Read(Bitmap image)
        {
            if (image.PixelFormat != PixelFormat.Format8bppIndexed)
            {
                throw new ArgumentException("The filter takes 8 bpp greyscale images only.");
            }
            return ReadRows(image, 1);
        }

        /// <summary>
        /// The rows of a bitmap, bytesPerPixel * width bytes each, packed.
        /// </summary>
        public static byte[] ReadRows(Bitmap image, int bytesPerPixel)
        {
            int width = image.Width;
            int height = image.Height;
            int rowBytes = width * bytesPerPixel;
            var pixels = new byte[rowBytes * height];
            BitmapData data = image.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, image.PixelFormat);
            try
            {
                for (int y = 0; y < height; y++)
                {
                    Marshal.Copy(new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), pixels, y * rowBytes, rowBytes);
                }
            }
            finally
            {
                image.UnlockBits(data);
            }
            return pixels;
        }

        /// <summary>
        /// A new 8 bpp bitmap with a greyscale palette holding the pixels.
        /// </summary>
        public static Bitmap Create(int width, int height, byte[] pixels)
        {
            var image = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
            ColorPalette palette = image.Palette;
            for (int i = 0; i < 256; i++)
            {
                palette.Entries[i] = Color.FromArgb(i, i, i);
            }
            image.Palette = palette;

            BitmapData data = image.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
            try
            {
                for (int y = 0; y < height; y++)
                {
                    Marshal.Copy(pixels, y * width, new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), width);
                }
            }
            finally
            {
                image.UnlockBits(data);
            }
            return image;
        }
    }
}
