/*
 * Converts a circle point marker's settings to and from a CircleMarkerData record, and builds the
 * drawable CirclePointMarker from those settings. ExportData turns the pen's brush, the dash array
 * and the fill brush into strings. ImportData parses those same strings back into a new Pen and
 * Brush, so the two methods must stay in step field by field. CreatePointMarker reads Radius,
 * BorderPen and FillBrush at call time, so changes made after a marker is built do not reach that
 * marker.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using Selbera.DynamicDataDisplay.Controls.ElementData;
using Selbera.DynamicDataDisplay.Controls.Interfaces;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;

namespace Selbera.DynamicDataDisplay.Controls.Lines.PointMarkers
{
    public class CircleMarkerWrapper : PointMarkerWrapper
    {
        public double Radius { get; set; }
        public Pen BorderPen { get; set; }
        public Brush FillBrush { get; set; }

        public override DependencyObject CreatePointMarker(PointsGraphBase pointsGraph)
        {
            CirclePointMarker pointMarker = new CirclePointMarker();
            // Size is a diameter, so a Radius of 5 gives a marker 10 units across.
            pointMarker.Size = Radius * 2;
            pointMarker.Pen = BorderPen;
            pointMarker.Fill = FillBrush;
            return pointMarker;
        }

        /// <summary>
        /// 判断可否转换
        /// </summary>
        /// <param name="chartElementData"></param>
        /// <returns></returns>
        protected override bool CanImportData(IChartElementData chartElementData)
        {
            bool b = chartElementData is CircleMarkerData;
            return b;
        }

        public override IChartElementData ExportData()
        {
            CircleMarkerData circleMarkerData = new CircleMarkerData();
            circleMarkerData.Radius = Radius;
            circleMarkerData.BorderPen_Brush_String = BorderPen.Brush.ToString();
            circleMarkerData.BorderPen_Thickness = BorderPen.Thickness;
            // When there is no dash array, no string is stored, and ImportData then builds the
            // dash style with no dashes.
            if (BorderPen.DashStyle.Dashes != null)
            {
                   // The invariant culture keeps the decimal separator fixed, so
                   // DoubleCollection.Parse on import reads the same numbers whatever the
                   // machine's locale.
                   circleMarkerData.BorderPen_DashStyle_Dashes_String = BorderPen.DashStyle.Dashes.ToString(CultureInfo.InvariantCulture);
            }
            circleMarkerData.BorderPen_DashStyle_Offset = BorderPen.DashStyle.Offset;
            circleMarkerData.FillBrush_String = FillBrush.ToString();
            return circleMarkerData;
        }

        public override void ImportData(IChartElementData chartElementData)
        {
            CircleMarkerData circleMarkerData = chartElementData as CircleMarkerData;
            if (circleMarkerData != null)
            {
                this.Radius = circleMarkerData.Radius;
                // Parses the string that ExportData wrote with Brush.ToString, so a brush survives
                // a round trip only if BrushConverter accepts its text form.
                Brush brush_bp = (Brush)new BrushConverter().ConvertFromString(circleMarkerData.BorderPen_Brush_String);
                double d_bp = circleMarkerData.BorderPen_Thickness;
                DoubleCollection dc = null;
                if (circleMarkerData.BorderPen_DashStyle_Dashes_String != null)
                {
                    dc = DoubleCollection.Parse(circleMarkerData.BorderPen_DashStyle_Dashes_String);
                }
                double offset_d = circleMarkerData.BorderPen_DashStyle_Offset;
                // A fresh Pen is built rather than editing the current one, so any marker created
                // earlier keeps its old pen.
                DashStyle ds = new DashStyle(dc, offset_d);
                Pen pen_bp = new Pen(brush_bp, d_bp);
                pen_bp.DashStyle = ds;
                this.BorderPen = pen_bp;

                Brush brush_f = (Brush)new BrushConverter().ConvertFromString(circleMarkerData.FillBrush_String);
                this.FillBrush = brush_f;
            }
        }

    }
}
