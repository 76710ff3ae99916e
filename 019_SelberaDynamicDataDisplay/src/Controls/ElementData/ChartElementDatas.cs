/*
 * Serializable plain data classes that hold chart element state as simple field values, so it can
 * be stored and restored apart from the live WPF objects. Pens, brushes and fills are flattened
 * into strings and numbers, enum settings into ints, and margins into four separate doubles.
 * Elements nest by referring to other element data through IChartElementData fields or
 * collections, with PlotterData at the top. TextMarkerWrapper.ExportData fills a TextMarkerData
 * from a live marker, and ImportData reads one back.
 */
using System;
using System.Collections.Generic;
using Selbera.DynamicDataDisplay.Controls.Interfaces;
using System.Windows;

namespace Selbera.DynamicDataDisplay.Controls.ElementData
{
    /// <summary>
    /// One line series: its name, its points as a collection of element data, its pen as a brush
    /// string plus thickness, and the optional last-point label and legend text.
    /// </summary>
    [Serializable]
    public class LineData : IChartElementData
    {
        public string Name;
        public IEnumerable<IChartElementData> DataSource_DataCollection;
        public string LinePen_Brush_String;
        public double LinePen_Thickness;
        public bool IsLastPointVisible;
        public string LastPointText;
        public string LegendDescription;
    }

    [Serializable]
    public class MarkLineData : IChartElementData
    {
        public string Name;
        /// <summary>
        /// The single point data that fixes where the mark line is drawn.
        /// </summary>
        public IChartElementData MarkPoint_Data;
        /// <summary>
        /// Orientation is kept as an enum cast to int, in the same way TextMarkerWrapper stores
        /// FlowDirection and the alignments.
        /// </summary>
        public int LineOrientation_Int;
        public string LinePen_Brush_String;
        public double LinePen_Thickness;
        /// <summary>
        /// The dash pattern is held as one string, with its offset kept separately.
        /// </summary>
        public string LinePen_DashStyle_Dashes_String;
        public double LinePen_DashStyle_Offset;
        public string MarkText;
        public Vector MarkTextLocationShift;
    }

    [Serializable]
    public class MarkRangeData : IChartElementData
    {
        public string Name;
        /// <summary>
        /// Holds the same kinds of fields as MarkLineData, plus a fill string for the marked area.
        /// </summary>
        public int RangeOrientation_Int;
        public IChartElementData MarkRange_Data;
        public string RangeStrokePen_Brush_String;
        public double RangeStrokePen_Thickness;
        public string RangeStrokePen_DashStyle_Dashes_String;
        public double RangeStrokePen_DashStyle_Offset;
        public string RangeFill_String;
        public string MarkText;
        public Vector MarkTextLocationShift;
    }

    /// <summary>
    /// Top-level state for a whole plotter, holding visibility flags, titles, viewports, cultures,
    /// legend XAML and the collections of child element data.
    /// </summary>
    [Serializable]
    public class PlotterData : IChartElementData
    {
        public bool IsLastPointVisible;
        /// <summary>
        /// Horizontal values are time based here, which matches PointData carrying both a DateTime
        /// and a TimeSpan.
        /// </summary>
        public bool IsDateTimeOrTimeSpanHorizontalAxis;
        public bool IsHeaderVisible;
        public string HeaderText;
        public bool IsFooterVisible;
        public string FooterText;
        public bool IsBottomTitleVisible;
        public string BottomTitleText;
        public bool IsLeftTitleVisible;
        public string LeftTitleText;
        public bool IsCursorCoordinateVisible;
        public bool IsAutoTrace;
        public IChartElementData FollowSize_Data;
        /// <summary>
        /// Each collection holds the exported data of one kind of child element.
        /// </summary>
        public IEnumerable<IChartElementData> Lines_DataCollection;
        public IEnumerable<IChartElementData> MarkLines_DataCollection;
        public IEnumerable<IChartElementData> MarkRanges_DataCollection;
        public IEnumerable<IChartElementData> ScatterLines_DataCollection;
        /// <summary>
        /// The visible viewports use the library's DataRect, while Domain uses the WPF Rect.
        /// </summary>
        public Microsoft.Research.DynamicDataDisplay.DataRect Viewport_Visible;
        public Microsoft.Research.DynamicDataDisplay.DataRect Viewport_RealTimeVisible;
        public Rect Domain;
        public System.Globalization.CultureInfo Culture;
        public System.Globalization.CultureInfo UICulture;
        public bool IsLegendVisible;
        /// <summary>
        /// The legend style and panel template are kept as XAML text.
        /// </summary>
        public string LegendStyleXaml;
        public string LegendPanelTemplateXaml;
        public bool IsToolBarVisible;
    }

    [Serializable]
    public class PointData : IChartElementData
    {
        /// <summary>
        /// One value point that holds both a point in time and a duration, so it can describe
        /// either kind of time axis.
        /// </summary>
        public double YValue;
        public DateTime TimeAt;
        public TimeSpan TimeLong;
    }

    [Serializable]
    public class CircleMarkerData : IChartElementData
    {
        public double Radius;
        public string BorderPen_Brush_String;
        public double BorderPen_Thickness;
        public string BorderPen_DashStyle_Dashes_String;
        public double BorderPen_DashStyle_Offset;
        public string FillBrush_String;
    }

    [Serializable]
    public class PointRangeData : IChartElementData
    {
        public IChartElementData Lower;
        public IChartElementData Upper;
    }

    [Serializable]
    public class RectData : IChartElementData
    {
        public IChartElementData Location;
        public IChartElementData Size;
    }

    [Serializable]
    public class ScatterLineData : IChartElementData
    {
        public string Name;
        public IEnumerable<IChartElementData> DataSource_DataCollection;
        public IEnumerable<IChartElementData> PointMarkers_DataCollection;
    }

    [Serializable]
    public class SizeData : IChartElementData
    {
        /// <summary>
        /// Width is a TimeSpan because it runs along the time axis, while Height is a plain double
        /// value.
        /// </summary>
        public TimeSpan Width;
        public double Height;
    }

    [Serializable]
    public class TextMarkerData : IChartElementData
    {
        /// <summary>
        /// The formats here are the ones TextMarkerWrapper writes: a culture name, enums cast to
        /// int, a font family source, a brush string and four margin sides.
        /// </summary>
        public string Culture_Name;
        public int FlowDirection_Int;
        public string Typeface_Name;
        public double FontSize;
        public string Foreground_String;
        public int HorizontalAlignment_Int;
        public int VerticalAlignment_Int;
        public double Margin_Left;
        public double Margin_Top;
        public double Margin_Right;
        public double Margin_Bottom;
    }

    /// <summary>
    /// This derives from PointData and not from TextMarkerData, so TextMarkerWrapper.CanImportData
    /// returns false for it.
    /// </summary>
    [Serializable]
    public class TextPointData : PointData
    {
        public string Text;
        public Func<Object, string> TextMapping;
        public Dictionary<Object, Object> ExtraFields;
    }
}
