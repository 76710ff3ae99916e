// Stand-in for the C# wrapper of OpenCV's C interface (namespace OpenCV, class cvlib), which no
// registry here serves. The calls the code makes are done here in managed code: images are
// allocated in unmanaged memory (rows aligned to 4 bytes, as OpenCV does), grey is expanded to
// BGR, and images are saved through System.Drawing.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace OpenCV
{
    /// <summary>
    /// An image of the OpenCV C interface.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct IplImage
    {
        /// <summary>Width in pixels.</summary>
        public int width;

        /// <summary>Height in pixels.</summary>
        public int height;

        /// <summary>Bits per channel (8).</summary>
        public int depth;

        /// <summary>Channels per pixel (1 or 3).</summary>
        public int nChannels;

        /// <summary>Bytes per row, a multiple of 4.</summary>
        public int widthStep;

        /// <summary>Bytes of pixel data.</summary>
        public int imageSize;

        /// <summary>The pixel data.</summary>
        public IntPtr imageData;

        /// <summary>
        /// A copy of the image as a bitmap.
        /// </summary>
        public static explicit operator Bitmap(IplImage image)
        {
            return cvlib.ToBitmap(image);
        }
    }

    /// <summary>
    /// A size in pixels.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CvSize
    {
        /// <summary>Width.</summary>
        public int width;

        /// <summary>Height.</summary>
        public int height;

        /// <summary>
        /// Initializes the size.
        /// </summary>
        public CvSize(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    /// <summary>
    /// Up to four channel values (B, G, R, A for colours).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CvScalar
    {
        /// <summary>Channel 0.</summary>
        public double val0;

        /// <summary>Channel 1.</summary>
        public double val1;

        /// <summary>Channel 2.</summary>
        public double val2;

        /// <summary>Channel 3.</summary>
        public double val3;

        /// <summary>
        /// Initializes the four values.
        /// </summary>
        public CvScalar(double val0, double val1, double val2, double val3)
        {
            this.val0 = val0;
            this.val1 = val1;
            this.val2 = val2;
            this.val3 = val3;
        }
    }

    /// <summary>
    /// The OpenCV C functions the code calls.
    /// </summary>
    public static class cvlib
    {
        /// <summary>
        /// Colour conversion code: grey to BGR.
        /// </summary>
        public const int CV_GRAY2BGR = 8;

        /// <summary>
        /// Allocates an image of 8-bit channels.
        /// </summary>
        public static IplImage CvCreateImage(CvSize size, int depth, int channels)
        {
            if (depth != 8)
            {
                throw new NotSupportedException("Only 8-bit images are supported.");
            }
            if (channels != 1 && channels != 3)
            {
                throw new NotSupportedException("Only 1 or 3 channels are supported.");
            }
            int widthStep = (size.width * channels + 3) & ~3;
            var image = new IplImage
            {
                width = size.width,
                height = size.height,
                depth = depth,
                nChannels = channels,
                widthStep = widthStep,
                imageSize = widthStep * size.height,
            };
            image.imageData = Marshal.AllocHGlobal(image.imageSize);
            return image;
        }

        /// <summary>
        /// Converts the colours of src into dst; only grey to BGR is supported.
        /// </summary>
        public static void CvCvtColor(ref IplImage src, ref IplImage dst, int code)
        {
            if (code != CV_GRAY2BGR || src.nChannels != 1 || dst.nChannels != 3)
            {
                throw new NotSupportedException("Only grey to BGR conversion is supported.");
            }
            if (src.width != dst.width || src.height != dst.height)
            {
                throw new ArgumentException("The images differ in size.");
            }
            var grey = new byte[src.width];
            var bgr = new byte[src.width * 3];
            for (int y = 0; y < src.height; y++)
            {
                Marshal.Copy(src.imageData + y * src.widthStep, grey, 0, grey.Length);
                for (int x = 0; x < grey.Length; x++)
                {
                    bgr[3 * x] = bgr[3 * x + 1] = bgr[3 * x + 2] = grey[x];
                }
                Marshal.Copy(bgr, 0, dst.imageData + y * dst.widthStep, bgr.Length);
            }
        }

        /// <summary>
        /// Saves the image; the format follows the extension (.bmp, .png, .jpg). Returns 1.
        /// </summary>
        public static int CvSaveImage(string filename, ref IplImage image)
        {
            using (var bitmap = ToBitmap(image))
            {
                bitmap.Save(filename, FormatOf(filename));
            }
            return 1;
        }

        /// <summary>
        /// A copy of the image as a bitmap; a grey image gets a grey palette.
        /// </summary>
        internal static Bitmap ToBitmap(IplImage image)
        {
            PixelFormat format = image.nChannels == 1 ? PixelFormat.Format8bppIndexed : PixelFormat.Format24bppRgb;
            var bitmap = new Bitmap(image.width, image.height, format);
            if (image.nChannels == 1)
            {
                ColorPalette palette = bitmap.Palette;
                for (int i = 0; i < 256; i++)
                {
                    palette.Entries[i] = Color.FromArgb(i, i, i);
                }
                bitmap.Palette = palette;
            }
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, image.width, image.height), ImageLockMode.WriteOnly, format);
            try
            {
                var row = new byte[image.width * image.nChannels];
                for (int y = 0; y < image.height; y++)
                {
                    Marshal.Copy(image.imageData + y * image.widthStep, row, 0, row.Length);
                    Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
                }
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
            return bitmap;
        }

        /// <summary>
        /// Frees the image's pixel data.
        /// </summary>
        public static void CvReleaseImage(ref IplImage image)
        {
            if (image.imageData != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(image.imageData);
            }
            image = default(IplImage);
        }

        private static ImageFormat FormatOf(string filename)
        {
            switch (Path.GetExtension(filename).ToLowerInvariant())
            {
                case ".png":
                    return ImageFormat.Png;
                case ".jpg":
                case ".jpeg":
                    return ImageFormat.Jpeg;
                default:
                    return ImageFormat.Bmp;
            }
        }
    }
}
