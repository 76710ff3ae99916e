/*
 * Holds a rectangle's extent: a TimeSpan width along the time axis and a double height along Y. It
 * converts to and from SizeData, and offers Empty and Zero presets used by TimeAxisLineChartRect.
 */
using System;
using Selbera.DynamicDataDisplay.Controls.Interfaces;
using Selbera.DynamicDataDisplay.Controls.ElementData;

namespace Selbera.DynamicDataDisplay.Controls.Points
{
    /// <summary>
    /// Represents a xy-plotter chart size, which defined with width and height, and implements interface IDataExportable
    /// </summary>
    public class TimeAxisLineChartSize : IDataExportable
    {
        /// <summary>
        /// The negative width and negative-infinity height make any rectangle using this size
        /// report IsEmpty.
        /// </summary>
        public static TimeAxisLineChartSize Empty { get; private set; } = new TimeAxisLineChartSize
        {
            Width = TimeSpan.MinValue,
            Height = double.NegativeInfinity,
        };

        /// <summary>
        /// Union uses this preset to turn a single point into a rectangle with no extent.
        /// </summary>
        public static TimeAxisLineChartSize Zero { get; private set; } = new TimeAxisLineChartSize
        {
            Width = TimeSpan.Zero,
            Height = 0
        };

        /// <summary>
        /// Time Width
        /// </summary>
        public TimeSpan Width { get; set; }

        /// <summary>
        /// YValue of chart height
        /// </summary>
        public double Height { get; set; }

        public override string ToString() => $"{this.Width}*{this.Height}";

        #region Implements Interface of IDataExportable - ExportData() / ImportData()

        public IChartElementData ExportData()
        {
            return new SizeData
            {
                Width = this.Width,
                Height = this.Height
            };
        }

        public void ImportData(IChartElementData chartElementData)
        {
            // Other data types are ignored, and the current width and height stay unchanged.
            if (chartElementData is SizeData sizeData)
            {
                this.Width = sizeData.Width;
                this.Height = sizeData.Height;
            }
        }

        #endregion
    }
}
