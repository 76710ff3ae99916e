/*
 * Converts the plotter's whole state to and from a PlotterData object used by the binary file and
 * Excel exports. ExportData copies header, footer and title settings, the auto trace size, every
 * line and mark line, the viewport rectangles and the cursor and auto trace flags. ImportData
 * applies the same fields in nearly the same order, rebuilding lines through the collections so
 * the collection handlers put their graphs on the plotter.
 */
namespace Cal2.DynamicDataDisplay.Cal2Chart2D
{
    using System.Collections.Generic;
    using System.Windows;

    using Microsoft.Research.DynamicDataDisplay.Charts;
    using Microsoft.Research.DynamicDataDisplay.DataSources;
    using Microsoft.Research.DynamicDataDisplay.PointMarkers;

    using Cal2.DynamicDataDisplay.Cal2Chart2D.ElementData;
    using Cal2.DynamicDataDisplay.Cal2Chart2D.Point;
    using Cal2.DynamicDataDisplay.Cal2Chart2D.Line;
    using Cal2.DynamicDataDisplay.Interfaces;

    public partial class UcCal2Chart2DPlotter : IChartPlotter
    {
        /// <summary>
        /// Exposes Lines through the IChartPlotter interface type; the same collection is returned,
        /// not a copy.
        /// </summary>
        public IChartLineCollection<IChartLine<IChartPoint>> PlotterLines
        {
            get
            {
                return this.Lines;
            }
        }
        public IChartElementData ExportData()
        {
            PlotterData chartElementData = new PlotterData();
            chartElementData.IsLastPointVisible = this.IsLastPointVisible;
            chartElementData.IsDateTimeOrTimeSpanHorizontalAxis = this.IsDateTimeOrTimeSpanHorizontalAxis;
            chartElementData.IsHeaderVisible = this.IsHeaderVisible;
            chartElementData.HeaderText = this.HeaderText;
            chartElementData.IsFooterVisible = this.IsFooterVisible;
            chartElementData.FooterText = this.FooterText;
            chartElementData.IsBottomTitleVisible = this.IsBottomTitleVisible;
            chartElementData.BottomTitleText = this.BottomTitleText;
            chartElementData.IsLeftTitleVisible = this.IsLeftTitleVisible;
            chartElementData.LeftTitleText = this.LeftTitleText;
            if (this.AutoTraceViewSize != null)
            {
                var data = this.AutoTraceViewSize.ExportData();
                chartElementData.FollowSize_Data = data;
            }
            if (this.Lines != null)
            {
                List<IChartElementData> tempDataCollection = new List<IChartElementData>();
                foreach (Cal2Chart2DLine<Cal2Chart2DPoint> line in this.Lines)
                {
                    // A null entry in the collection becomes a null entry in the exported list, so
                    // the list keeps the same count and order as Lines.
                    IChartElementData serviceData = line?.ExportData();
                    tempDataCollection.Add(serviceData);
                }
                chartElementData.Lines_DataCollection = tempDataCollection;
            }
            if (this.MarkLines != null)
            {
                List<IChartElementData> tempDataCollection = new List<IChartElementData>();
                foreach (Cal2Chart2DMarkLine<Cal2Chart2DPoint> line in this.MarkLines)
                {
                    IChartElementData serviceData = line?.ExportData();
                    tempDataCollection.Add(serviceData);
                }
                chartElementData.MarkLines_DataCollection = tempDataCollection;
            }
            // Both the visible rectangle and the real-time visible rectangle are saved, so an
            // import restores the exact view.
            chartElementData.Viewport_Visible = this.plotter.Viewport.Visible;
            chartElementData.Viewport_RealTimeVisible = this.plotter.Viewport.RealTimeVisible;
            chartElementData.IsCursorCoordinateVisible = this.IsCursorCoordinateVisible;
            chartElementData.IsAutoTrace = this.IsAutoTrace;
            return chartElementData;
        }
        /// <summary>
        /// Input that is not PlotterData is ignored without error.
        /// </summary>
        public void ImportData(IChartElementData chartElementData)
        {
            PlotterData plotterData = chartElementData as PlotterData;
            if (plotterData != null)
            {
                this.IsLastPointVisible = plotterData.IsLastPointVisible;
                // Set early so the X mapping matches the saved axis mode before lines and the auto
                // trace size are rebuilt.
                this.IsDateTimeOrTimeSpanHorizontalAxis = plotterData.IsDateTimeOrTimeSpanHorizontalAxis;
                this.IsHeaderVisible = plotterData.IsHeaderVisible;
                this.HeaderText = plotterData.HeaderText;
                this.IsFooterVisible = plotterData.IsFooterVisible;
                this.FooterText = plotterData.FooterText;
                this.IsBottomTitleVisible = plotterData.IsBottomTitleVisible;
                this.BottomTitleText = plotterData.BottomTitleText;
                this.IsLeftTitleVisible = plotterData.IsLeftTitleVisible;
                this.LeftTitleText = plotterData.LeftTitleText;
                if (plotterData.FollowSize_Data != null)
                {
                    Cal2Chart2DPoint point = new Cal2Chart2DPoint();
                    point.ImportData(plotterData.FollowSize_Data);
                    this.AutoTraceViewSize = point;
                }
                if (plotterData.Lines_DataCollection != null)
                {
                    // Assigning a new collection runs OnLinesPropertyChanged, which subscribes the
                    // change handler before the Add calls below.
                    if (this.Lines == null)
                        this.Lines = new Cal2Chart2DLineCollection<Cal2Chart2DLine<Cal2Chart2DPoint>>();
                    // Clear empties the collection before the saved lines are added.
                    this.Lines.Clear();
                    foreach (var tempData in plotterData.Lines_DataCollection)
                    {
                        Cal2Chart2DLine<Cal2Chart2DPoint> line = new Cal2Chart2DLine<Cal2Chart2DPoint>();
                        // Adding to the collection first puts the empty line on the plotter and
                        // attaches it, then ImportData fills it with the saved points.
                        this.Lines.Add(line);
                        line.ImportData(tempData);
                    }
                }
                if (plotterData.MarkLines_DataCollection != null)
                {
                    if (this.MarkLines == null)
                        this.MarkLines = new Cal2Chart2DLineCollection<Cal2Chart2DMarkLine<Cal2Chart2DPoint>>();
                    this.MarkLines.Clear();
                    foreach (var tempData in plotterData.MarkLines_DataCollection)
                    {
                        Cal2Chart2DMarkLine<Cal2Chart2DPoint> line = new Cal2Chart2DMarkLine<Cal2Chart2DPoint>();
                        this.MarkLines.Add(line);
                        line.ImportData(tempData);
                    }
                }
                this.plotter.Viewport.Visible = plotterData.Viewport_Visible;
                this.plotter.Viewport.RealTimeVisible = plotterData.Viewport_RealTimeVisible;
                this.IsCursorCoordinateVisible = plotterData.IsCursorCoordinateVisible;
                // Auto trace is restored last, after the viewport rectangles, and its change
                // callback restarts the recovery timer.
                this.IsAutoTrace = plotterData.IsAutoTrace;
            }
        }
    }
}
