// Stand-in for DynamicDataDisplay's ColorHelper: random, clearly visible line colours.
using System;
using System.Windows.Media;

namespace Microsoft.Research.DynamicDataDisplay
{
    /// <summary>
    /// Colour helpers for chart lines.
    /// </summary>
    public static class ColorHelper
    {
        private static readonly Random _random = new Random();

        /// <summary>
        /// A fully saturated colour of random hue and a brightness between 0.6 and 0.9.
        /// </summary>
        public static Color RandomColor
        {
            get
            {
                double hue;
                double brightness;
                lock (_random)
                {
                    hue = _random.NextDouble() * 360d;
                    brightness = 0.6 + _random.NextDouble() * 0.3;
                }
                return FromHsb(hue, 1d, brightness);
            }
        }

        private static Color FromHsb(double hue, double saturation, double brightness)
        {
            double c = brightness * saturation;
            double x = c * (1 - Math.Abs(hue / 60d % 2 - 1));
            double m = brightness - c;
            double r, g, b;
            if (hue < 60) { r = c; g = x; b = 0; }
            else if (hue < 120) { r = x; g = c; b = 0; }
            else if (hue < 180) { r = 0; g = c; b = x; }
            else if (hue < 240) { r = 0; g = x; b = c; }
            else if (hue < 300) { r = x; g = 0; b = c; }
            else { r = c; g = 0; b = x; }
            return Color.FromRgb((byte)((r + m) * 255), (byte)((g + m) * 255), (byte)((b + m) * 255));
        }
    }
}
