/*
 * Serializable snapshot of plotter settings: last-point and time-axis flags, header, footer and
 * axis titles with their visibility, cursor-coordinate and auto-trace flags, nested data for one
 * further element, collections of exported lines and mark lines, and two viewport rectangles.
 */
using Cal2.DynamicDataDisplay.Interfaces;
using Microsoft.Research.DynamicDataDisplay;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Cal2.DynamicDataDisplay.Cal2Chart2D.ElementData
{
    [Serializable]
    public class PlotterData : IChartElementData
    {
        public bool IsLastPointVisible;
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

        public IEnumerable<IChartElementData> Lines_DataCollection;
        public IEnumerable<IChartElementData> MarkLines_DataCollection;

        public DataRect Viewport_Visible;
        public DataRect Viewport_RealTimeVisible;
    }
}
