// Stand-in for DynamicDataDisplay's ElementMarkerPointsGraph, the points graph whose markers are UI
// elements. The callers only tell it apart from the other graphs of a plotter (to remove the
// marker graphs), so it carries no marker of its own and draws nothing.
using System.Windows.Media;

namespace Microsoft.Research.DynamicDataDisplay.PointMarkers
{
    /// <summary>
    /// A points graph that marks its points with UI elements.
    /// </summary>
    public class ElementMarkerPointsGraph : PointsGraphBase
    {
        protected override void OnRenderCore(DrawingContext drawingContext, CoordinateTransform transform)
        {
        }
    }
}
