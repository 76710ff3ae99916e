/*
 * Declares a line collection that inherits all of its behaviour from
 * TimeAxisLineChartElementCollection and only restricts its elements to INameable types.
 */
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Selbera.DynamicDataDisplay.Controls.Charts;
using Selbera.DynamicDataDisplay.Controls.ElementData;
using Selbera.DynamicDataDisplay.Controls.Interfaces;
using Selbera.DynamicDataDisplay.Controls.Common;

namespace Selbera.DynamicDataDisplay.Controls.Lines
{
    public class TimeAxisLineChartLineCollection<TLine> : TimeAxisLineChartElementCollection<TLine>
        where TLine : INameable
    {
    }
}
