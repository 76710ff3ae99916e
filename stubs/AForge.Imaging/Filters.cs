// Stand-in for the image filters of AForge.Imaging.Filters that the code calls (AForge.NET, not
// served by any registry here): greyscale conversion, Canny edge detection, 3x3 dilatation and
// thresholding, each computed here on the bitmap's pixels.
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace AForge.Imaging.Filters
{
    /// <summary>
    /// Converts a 24 or 32 bpp colour image to 8 bpp greyscale as a weighted sum of R, G and B.
    /// </summary>
    public class Grayscale
    {
        /// <summary>
        /// Initializes the filter with the weights of the red, green and blue channels.
        /// </summary>
        public Grayscale(double cr, double cg, double cb)
        {
            RedCoefficient = cr;
            GreenCoefficient = cg;
            BlueCoefficient = cb;
        }

        /// <summary>
        /// Weight of the red channel.
        /// </summary>
        public double RedCoefficient { get; }

        /// <summary>
        /// Weight of the green channel.
        /// </summary>
        public double GreenCoefficient { get; }

        /// <summary>
        /// Weight of the blue channel.
        /// </summary>
        public double BlueCoefficient { get; }

        /// <summary>
        /// Returns a new 8 bpp greyscale image of the source.
        /// </summary>
        public Bitmap Apply(Bitmap image)
        {
            int bytesPerPixel;
            switch (image.PixelFormat)
            {
                case PixelFormat.Format24bppRgb:
                    bytesPerPixel = 3;
                    break;
                case PixelFormat.Format32bppRgb:
                case PixelFormat.Format32bppArgb:
                case PixelFormat.Format32bppPArgb:
                    bytesPerPixel = 4;
                    break;
                default:
                    throw new ArgumentException("The filter takes 24 or 32 bpp colour images only.");
            }

            int width = image.Width;
            int height = image.Height;
            byte[] source = GrayImage.ReadRows(image, bytesPerPixel);
            var gray = new byte[width * height];
            for (int i = 0, p = 0; i < gray.Length; i++, p += bytesPerPixel)
            {
                // Pixels are stored B, G, R(, A).
                gray[i] = (byte)(RedCoefficient * source[p + 2] + GreenCoefficient * source[p + 1] + BlueCoefficient * source[p]);
            }
            return GrayImage.Create(width, height, gray);
        }
    }

    /// <summary>
    /// Canny edge detector on an 8 bpp greyscale image: Gaussian blur, gradient, non-maximum
    /// suppression and hysteresis between the low and high thresholds; edges come out white (255).
    /// </summary>
    public class CannyEdgeDetector
    {
        private const double GaussianSigma = 1.4;
        private const int GaussianSize = 5;

        /// <summary>
        /// Initializes the detector with its low and high thresholds.
        /// </summary>
        public CannyEdgeDetector(byte lowThreshold, byte highThreshold)
        {
            LowThreshold = lowThreshold;
            HighThreshold = highThreshold;
        }

        /// <summary>
        /// Edge pixels weaker than this are dropped.
        /// </summary>
        public byte LowThreshold { get; }

        /// <summary>
        /// Edge pixels at least this strong are kept; weaker ones only next to a strong one.
        /// </summary>
        public byte HighThreshold { get; }

        /// <summary>
        /// Returns a new 8 bpp image with the edges of the source in white on black.
        /// </summary>
        public Bitmap Apply(Bitmap image)
        {
            int width = image.Width;
            int height = image.Height;
            byte[] blurred = Blur(GrayImage.Read(image), width, height);

            var magnitude = new double[width * height];
            var orientation = new byte[width * height];
            double maxMagnitude = 0;
            for (int y = 1; y < height - 1; y++)
            {
                for (int x = 1; x < width - 1; x++)
                {
                    int i = y * width + x;
                    int gx = blurred[i - width + 1] + 2 * blurred[i + 1] + blurred[i + width + 1]
                           - blurred[i - width - 1] - 2 * blurred[i - 1] - blurred[i + width - 1];
                    int gy = blurred[i - width - 1] + 2 * blurred[i - width] + blurred[i - width + 1]
                           - blurred[i + width - 1] - 2 * blurred[i + width] - blurred[i + width + 1];
                    magnitude[i] = Math.Sqrt(gx * gx + gy * gy);
                    if (magnitude[i] > maxMagnitude)
                    {
                        maxMagnitude = magnitude[i];
                    }
                    orientation[i] = Direction(gx, gy);
                }
            }

            // Non-maximum suppression along the gradient direction, scaled to 0..255.
            var edges = new byte[width * height];
            double scale = maxMagnitude > 0 ? 255.0 / maxMagnitude : 0;
            for (int y = 1; y < height - 1; y++)
            {
                for (int x = 1; x < width - 1; x++)
                {
                    int i = y * width + x;
                    double left, right;
                    switch (orientation[i])
                    {
                        case 0:
                            left = magnitude[i - 1];
                            right = magnitude[i + 1];
                            break;
                        case 45:
                            left = magnitude[i + width - 1];
                            right = magnitude[i - width + 1];
                            break;
                        case 90:
                            left = magnitude[i + width];
                            right = magnitude[i - width];
                            break;
                        default:
                            left = magnitude[i + width + 1];
                            right = magnitude[i - width - 1];
                            break;
                    }
                    if (magnitude[i] >= left && magnitude[i] >= right)
                    {
                        edges[i] = (byte)(magnitude[i] * scale);
                    }
                }
            }

            // Hysteresis: strong pixels stay, weak ones stay only beside a strong one.
            var result = new byte[width * height];
            for (int y = 1; y < height - 1; y++)
            {
                for (int x = 1; x < width - 1; x++)
                {
                    int i = y * width + x;
                    byte v = edges[i];
                    if (v == 0 || v < LowThreshold)
                    {
                        continue;
                    }
                    if (v >= HighThreshold || HasStrongNeighbour(edges, i, width))
                    {
                        result[i] = 255;
                    }
                }
            }
            return GrayImage.Create(width, height, result);
        }

        private bool HasStrongNeighbour(byte[] edges, int i, int width)
        {
            return edges[i - width - 1] >= HighThreshold || edges[i - width] >= HighThreshold || edges[i - width + 1] >= HighThreshold
                || edges[i - 1] >= HighThreshold || edges[i + 1] >= HighThreshold
                || edges[i + width - 1] >= HighThreshold || edges[i + width] >= HighThreshold || edges[i + width + 1] >= HighThreshold;
        }

        /// <summary>
        /// The gradient direction rounded to 0, 45, 90 or 135 degrees.
        /// </summary>
        private static byte Direction(int gx, int gy)
        {
            double angle = Math.Atan2(gy, gx) * 180.0 / Math.PI;
            if (angle < 0)
            {
                angle += 180;
            }
            if (angle < 22.5 || angle >= 157.5)
            {
                return 0;
            }
            if (angle < 67.5)
            {
                return 45;
            }
            if (angle < 112.5)
            {
                return 90;
            }
            return 135;
        }

        /// <summary>
        /// A 5x5 Gaussian blur (sigma 1.4); pixels near the border use the kernel part inside.
        /// </summary>
        private static byte[] Blur(byte[] pixels, int width, int height)
        {
            int r = GaussianSize / 2;
            var kernel = new double[GaussianSize, GaussianSize];
            for (int ky = -r; ky <= r; ky++)
            {
                for (int kx = -r; kx <= r; kx++)
                {
                    kernel[ky + r, kx + r] = Math.Exp(-(kx * kx + ky * ky) / (2 * GaussianSigma * GaussianSigma));
                }
            }

            var result = new byte[pixels.Length];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    double sum = 0;
                    double weight = 0;
                    for (int ky = -r; ky <= r; ky++)
                    {
                        int yy = y + ky;
                        if (yy < 0 || yy >= height)
                        {
                            continue;
                        }
                        for (int kx = -r; kx <= r; kx++)
                        {
                            int xx = x + kx;
                            if (xx < 0 || xx >= width)
                            {
                                continue;
                            }
                            double k = kernel[ky + r, kx + r];
                            sum += k * pixels[yy * width + xx];
                            weight += k;
                        }
                    }
                    result[y * width + x] = (byte)Math.Round(sum / weight);
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Dilatation with a 3x3 square: each pixel of an 8 bpp greyscale image becomes the largest
    /// value around it.
    /// </summary>
    public class Dilatation3x3
    {
        /// <summary>
        /// Returns a new 8 bpp image, the dilatation of the source.
        /// </summary>
        public Bitmap Apply(Bitmap image)
        {
            int width = image.Width;
            int height = image.Height;
            byte[] pixels = GrayImage.Read(image);
            var result = new byte[pixels.Length];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    byte max = 0;
                    for (int yy = Math.Max(0, y - 1); yy <= Math.Min(height - 1, y + 1); yy++)
                    {
                        for (int xx = Math.Max(0, x - 1); xx <= Math.Min(width - 1, x + 1); xx++)
                        {
                            byte v = pixels[yy * width + xx];
                            if (v > max)
                            {
                                max = v;
                            }
                        }
                    }
                    result[y * width + x] = max;
                }
            }
            return GrayImage.Create(width, height, result);
        }
    }

    /// <summary>
    /// Binarization of an 8 bpp greyscale image: pixels at or above the threshold become white
    /// (255), the others black.
    /// </summary>
    public class Threshold
    {
        /// <summary>
        /// Initializes the filter with its threshold.
        /// </summary>
        public Threshold(int threshold)
        {
            ThresholdValue = threshold;
        }

        /// <summary>
        /// The threshold.
        /// </summary>
        public int ThresholdValue { get; }

        /// <summary>
        /// Returns a new black and white 8 bpp image.
        /// </summary>
        public Bitmap Apply(Bitmap image)
        {
            byte[] pixels = GrayImage.Read(image);
            var result = new byte[pixels.Length];
            for (int i = 0; i < pixels.Length; i++)
            {
                result[i] = pixels[i] >= ThresholdValue ? (byte)255 : (byte)0;
            }
            return GrayImage.Create(image.Width, image.Height, result);
        }
    }
}
