/*
 * Serializable record of one exported line: its name, exported points, pen brush text and
 * thickness, and the last-point marker's visibility and text.
 */
using Cal2.DynamicDataDisplay.Interfaces;
using System;
using System.Collections.Generic;

namespace Cal2.DynamicDataDisplay.Cal2Chart2D.ElementData
{
    [Serializable]
    public class LineData : IChartElementData
    {
        public string Name;

        public IEnumerable<IChartElementData> DataSource_DataCollection;

        public string LinePen_Brush_String;
        public double LinePen_Thickness;

        public bool IsLastPointVisible;
        public string LastPointText;
    }
}
