// The brushes of PresentationCore that the library's own non-view code sets on a tested path: a
// test program's instrument panel colours its reading's background (UUTTestPanelViewModelBase and
// the dial gauge panel: white, dark sea green once confirmed).
namespace System.Windows.Media
{
    /// <summary>An sRGB colour with its alpha.</summary>
    public struct Color
    {
        public byte A { get; set; }

        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }

        public static Color FromRgb(byte r, byte g, byte b)
        {
            return FromArgb(255, r, g, b);
        }
    }

    /// <summary>A brush of one colour.</summary>
    public class SolidColorBrush : Brush
    {
        public SolidColorBrush()
        {
        }

        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }

        /// <summary>As WPF writes it, #AARRGGBB (InitializeChart keeps a channel's colour so).</summary>
        public override string ToString()
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", Color.A, Color.R, Color.G, Color.B);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new SolidColorBrush();
        }
    }

    /// <summary>
    /// WPF's named brushes that the library's code names, one shared brush each (WPF freezes them;
    /// Mono's Freezable does not implement freezing).
    /// </summary>
    public static class Brushes
    {
        private static readonly SolidColorBrush white = new SolidColorBrush(Color.FromRgb(0xFF, 0xFF, 0xFF));
        private static readonly SolidColorBrush darkSeaGreen = new SolidColorBrush(Color.FromRgb(0x8F, 0xBC, 0x8F));

        public static SolidColorBrush Black { get; } = new SolidColorBrush(Color.FromRgb(0, 0, 0));
        public static SolidColorBrush Blue { get; } = new SolidColorBrush(Color.FromRgb(0, 0, 0xFF));
        public static SolidColorBrush Green { get; } = new SolidColorBrush(Color.FromRgb(0, 0x80, 0));
        public static SolidColorBrush LightGreen { get; } = new SolidColorBrush(Color.FromRgb(0x90, 0xEE, 0x90));
        public static SolidColorBrush Red { get; } = new SolidColorBrush(Color.FromRgb(0xFF, 0, 0));

        public static SolidColorBrush White
        {
            get { return white; }
        }

        public static SolidColorBrush DarkSeaGreen
        {
            get { return darkSeaGreen; }
        }
    }
}
