/*
 * Serializable record of one exported mark line: name, exported mark point, orientation as an
 * integer, pen brush text and thickness, dash pattern text and offset, mark text and its text
 * shift.
 */
using Cal2.DynamicDataDisplay.Interfaces;
using System;
using System.Windows;

namespace Cal2.DynamicDataDisplay.Cal2Chart2D.ElementData
{
    [Serializable]
    public class MarkLineData : IChartElementData
    {
        public string Name;

        public IChartElementData MarkPoint_Data;
        public int LineOrientation_Int;
        public string LinePen_Brush_String;
        public double LinePen_Thickness;
        public string LinePen_DashStyle_Dashes_String;
        public double LinePen_DashStyle_Offset;
        public string MarkText;
        public Vector MarkTextLocationShift;
    }
}
