// Stand-in for DynamicDataDisplay's viewport restrictions used by the charts: the
// gradually-follow restriction of live charts, and the conjunction modes of linked charts.
using System;

namespace Microsoft.Research.DynamicDataDisplay.ViewportRestrictions
{
    /// <summary>
    /// Which directions of the visible area linked charts share.
    /// </summary>
    public enum ViewportConjunctionMode
    {
        None = 0,
        X = 1,
        Y = 2,
        XY = 3
    }

    /// <summary>
    /// Keeps a live chart on its newest data: a content wider than DefaultWidth is shown by its
    /// last DefaultWidth; a content lower than DefaultHeight is shown at least DefaultHeight high
    /// around its middle.
    /// </summary>
    public class GraduallyFollowRestriction : ViewportRestriction
    {
        public double DefaultWidth { get; set; }

        public double DefaultHeight { get; set; }

        public override DataRect Apply(DataRect previous, DataRect proposed, Viewport2D viewport)
        {
            if (proposed.IsEmpty)
                return proposed;
            double xMin = proposed.XMin;
            double width = proposed.Width;
            if (DefaultWidth > 0 && width > DefaultWidth)
            {
                xMin = proposed.XMax - DefaultWidth;
                width = DefaultWidth;
            }
            double yMin = proposed.YMin;
            double height = proposed.Height;
            if (DefaultHeight > 0 && height < DefaultHeight)
            {
                yMin = proposed.YMin + height / 2 - DefaultHeight / 2;
                height = DefaultHeight;
            }
            return new DataRect(xMin, yMin, Math.Max(width, 0), Math.Max(height, 0));
        }
    }
}
