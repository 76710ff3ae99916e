// What a temperature-field run's chart touches of PresentationCore: InitializeChart gives each
// channel a line (314's Cal2Chart2DLine) with a pen of its colour; the DynamicDataDisplay stub's
// graphs and markers take pens, brushes and a typeface when created, and ask to be drawn again
// (InvalidateVisual) as AddChartPoint adds points. Nothing is drawn.
namespace System.Windows.Media
{
    /// <summary>WPF's pen: the brush a line is drawn with (its width is not kept).</summary>
    public sealed class Pen : System.Windows.Media.Animation.Animatable
    {
        public Pen(Brush brush, double thickness)
        {
            Brush = brush;
        }

        public Brush Brush { get; set; }

        protected override Freezable CreateInstanceCore()
        {
            return new Pen(null, 0);
        }
    }

    /// <summary>WPF's typeface, by family name (the stub's text marker); nothing is read.</summary>
    public class Typeface
    {
        public Typeface(string typefaceName)
        {
        }
    }
}

namespace System.Windows
{
    /// <summary>WPF's element: whether it shows (a last-point marker); InvalidateVisual draws nothing.</summary>
    public partial class UIElement : System.Windows.Media.Visual
    {
        public Visibility Visibility { get; set; }

        public void InvalidateVisual()
        {
        }
    }
}
