/*
 * Holds the text style settings for a CenteredTextMarker and turns them into a new marker each
 * time one is requested. CreatePointMarker builds a fresh marker and copies the wrapper's current
 * values onto it. ExportData flattens those values into a TextMarkerData, and ImportData restores
 * them from one. A plotter can persist its markers by calling ExportData and later rebuild them by
 * calling ImportData on a new wrapper.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay;
using Selbera.DynamicDataDisplay.Controls.Interfaces;
using Selbera.DynamicDataDisplay.Controls.ElementData;

namespace Selbera.DynamicDataDisplay.Controls.Lines.PointMarkers
{
    /// <summary>
    /// Text marker
    /// </summary>
    public class TextMarkerWrapper : PointMarkerWrapper
    {
        /// <summary>
        /// Gets or sets the culture.
        /// </summary>
        public CultureInfo Culture
        {
            get { return culture; }
            set { culture = value; }
        }
        /// <summary>
        /// The default is taken from the thread that constructs the wrapper, not the thread that
        /// later creates markers.
        /// </summary>
        CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;


        /// <summary>
        /// Gets or sets the direction of flow, Left to Right or Right to Left.
        /// </summary>
        public FlowDirection FlowDirection
        {
            get { return flowDirection; }
            set { flowDirection = value; }
        }
        FlowDirection flowDirection = FlowDirection.LeftToRight;


        /// <summary>
        /// Gets or sets the typeface for text marker.
        /// </summary>
        public Typeface Typeface
        {
            get { return typeface; }
            set { typeface = value; }
        }
        /// <summary>
        /// Only the family is set, so style, weight and stretch keep their Typeface defaults.
        /// </summary>
        Typeface typeface = new Typeface("Arial");


        /// <summary>
        /// Gets or sets the fonts size.
        /// </summary>
        public double FontSize
        {
            get { return fontSize; }
            set { fontSize = value; }
        }
        double fontSize = 12.0;


        /// <summary>
        /// Gets or sets the text brush.
        /// </summary>
        public Brush Foreground
        {
            // Unlike the other settings this has no default, so it stays null until it is assigned
            // or imported.
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the horizontal alignment.
        /// </summary>
        public HorizontalAlignment HorizontalAlignment
        {
            get { return horizontalAlignment; }
            set { horizontalAlignment = value; }
        }
        HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left;


        /// <summary>
        /// Gets or sets the vertical alignment.
        /// </summary>
        public VerticalAlignment VerticalAlignment
        {
            get { return verticalAlignment; }
            set { verticalAlignment = value; }
        }
        VerticalAlignment verticalAlignment = VerticalAlignment.Top;

        /// <summary>
        /// Gets or sets the margin.
        /// </summary>
        public Thickness Margin
        {
            get { return margin; }
            set { margin = value; }
        }
        /// <summary>
        /// A uniform Thickness of 10 gives 10 on the left, top, right and bottom.
        /// </summary>
        Thickness margin = new Thickness(10);


        /// <summary>
        /// Each call builds a new marker and copies every setting onto it, so changes made to the
        /// wrapper afterwards apply only to markers created later.
        /// </summary>
        public override DependencyObject CreatePointMarker(Microsoft.Research.DynamicDataDisplay.PointsGraphBase pointsGraph)
        {
            Microsoft.Research.DynamicDataDisplay.PointMarkers.CenteredTextMarker textMarker = new Microsoft.Research.DynamicDataDisplay.PointMarkers.CenteredTextMarker();
            textMarker.Culture = Culture;
            textMarker.FlowDirection = FlowDirection;
            textMarker.Typeface = Typeface;
            textMarker.FontSize = FontSize;
            textMarker.Foreground = Foreground;
            textMarker.HorizontalAlignment = HorizontalAlignment;
            textMarker.VerticalAlignment = VerticalAlignment;
            textMarker.Margin = Margin;
            return textMarker;
        }

        /// <summary>
        /// The check is on the exact type family: TextPointData derives from PointData, so it is
        /// rejected.
        /// </summary>
        protected override bool CanImportData(IChartElementData chartElementData)
        {
            return chartElementData is TextMarkerData;
        }

        public override IChartElementData ExportData()
        {
            TextMarkerData data = new TextMarkerData();
            // CultureInfo.Name gives a string such as "en-US", which ImportData turns back into a
            // culture with GetCultureInfo.
            data.Culture_Name = this.Culture.Name;
            data.FlowDirection_Int = (int)this.FlowDirection;
            // Only the font family source is stored, for example "Arial" from the default
            // typeface, so any other typeface details are lost on a round trip.
            data.Typeface_Name = this.Typeface.FontFamily.Source;
            data.FontSize = this.FontSize;
            // For a SolidColorBrush this gives text such as "#FFFF0000" for red, which
            // BrushConverter can parse back on import.
            data.Foreground_String = this.Foreground.ToString();
            // Enums are stored by their numeric value, so Left becomes 0, and ImportData casts the
            // number back.
            data.HorizontalAlignment_Int = (int)this.HorizontalAlignment;
            data.VerticalAlignment_Int = (int)this.VerticalAlignment;
            data.Margin_Left = this.Margin.Left;
            data.Margin_Top = this.Margin.Top;
            data.Margin_Right = this.Margin.Right;
            data.Margin_Bottom = this.Margin.Bottom;
            return data;
        }

        /// <summary>
        /// Data of any other type makes the cast return null, so the call then does nothing and the
        /// current settings stay as they are.
        /// </summary>
        public override void ImportData(IChartElementData chartElementData)
        {
            TextMarkerData data = chartElementData as TextMarkerData;
            if (data != null)
            {
                this.Culture = CultureInfo.GetCultureInfo(data.Culture_Name);
                this.FlowDirection = (FlowDirection)data.FlowDirection_Int;
                // The typeface is rebuilt from the family name alone, using the default style,
                // weight and stretch.
                this.Typeface = new Typeface(data.Typeface_Name);
                this.FontSize = data.FontSize;
                var brushConverter = new BrushConverter();
                // BrushConverter parses the string that Brush.ToString wrote during export.
                Brush foreground = (Brush)brushConverter.ConvertFromString(data.Foreground_String);
                this.Foreground = foreground;
                this.HorizontalAlignment = (HorizontalAlignment)data.HorizontalAlignment_Int;
                this.VerticalAlignment = (VerticalAlignment)data.VerticalAlignment_Int;
                double left = data.Margin_Left;
                double top = data.Margin_Top;
                double right = data.Margin_Right;
                double bottom = data.Margin_Bottom;
                // The four stored sides are put back together into a single Thickness, so an
                // exported 10, 10, 10, 10 becomes the default margin again.
                this.Margin = new Thickness(left, top, right, bottom);
            }
        }
    }
}
