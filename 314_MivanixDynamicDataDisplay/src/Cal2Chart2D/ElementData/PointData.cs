/*
 * Serializable record of one exported point: a Y value, a DateTime and a TimeSpan.
 */
using Cal2.DynamicDataDisplay.Interfaces;
using System;

namespace Cal2.DynamicDataDisplay.Cal2Chart2D.ElementData
{
    [Serializable]
    public class PointData : IChartElementData
    {
        public double YValue;

        public DateTime TimeAt;

        public TimeSpan TimeLong;
    }
}
